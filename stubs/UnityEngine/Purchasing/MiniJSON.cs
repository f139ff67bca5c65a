// Stand-in for Unity In-App Purchasing's MiniJSON (UnityEngine.Purchasing.MiniJSON): a JSON reader handed on to Newtonsoft.Json.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing.MiniJSON
{
    public static class MiniJsonExtensions
    {
        /// <summary>Parses a JSON object into a dictionary of strings, numbers, bools, lists and dictionaries.</summary>
        public static Dictionary<string, object> HashtableFromJson(this string json)
        {
            using var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
            return JToken.ReadFrom(reader) is JObject o ? (Dictionary<string, object>)ToPlain(o) : null;
        }

        private static object ToPlain(JToken token)
        {
            switch (token)
            {
                case JObject o: return o.Properties().ToDictionary(p => p.Name, p => ToPlain(p.Value));
                case JArray a: return a.Select(ToPlain).ToList();
                case JValue v: return v.Value;
                default: return null;
            }
        }
    }
}
