using Newtonsoft.Json.Linq;

namespace Assets.Scripts.System.DataBase.Tools
{
    /// <summary>
    /// Key names the saved entry; Serialize and Deserialize work with Json.NET tokens.
    /// </summary>
    public interface IDataAccessor
    {
        string Key { get; }

        JToken Serialize();

        void Deserialize(JToken value);

        void Clear();
    }
}
