// Stand-in for Unity's web form (UnityEngine.WWWForm): keeps its fields; with no server here it is never sent anywhere.
using System.Collections.Generic;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
    }
}
