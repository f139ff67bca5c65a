using Newtonsoft.Json.Linq;

namespace Assets.Scripts.System.DataBase.Tools
{
    /// <summary>
    /// One persisted field of a data state, written to JSON under Key.
    /// Key names the saved entry; Serialize and Deserialize work with Json.NET tokens.
    /// </summary>
    public interface IDataAccessor
    {
        string Key { get; }

        bool HasValue { get; }

        JToken Serialize();

        void Deserialize(JToken value);

        void Clear();
    }
}
