// Stand-in for the Unity engine (UnityEngine.JsonUtility): Unity's rules (public fields and [SerializeField] private fields of [Serializable] types) over Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        sealed class UnityContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ScriptableObject)
                     && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializableType(f.FieldType))
                            members.Add(f);
                return members;
            }

            static bool IsSerializableType(Type type)
            {
                if (type.IsArray) return type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType());
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(type.GetGenericArguments()[0]);
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
                if (type.IsGenericType) return false;
                return type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type) && type.Namespace?.StartsWith("System") != true;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                p.ValueProvider = new NeverNull(p.ValueProvider, ((FieldInfo)member).FieldType);
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract c = base.CreateObjectContract(objectType);
                if (!objectType.IsValueType && objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                    c.DefaultCreator = () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(objectType);
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
                {
                    c.OnSerializingCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                    c.OnDeserializedCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                }
                return c;
            }
        }

        // Unity writes no nulls: a null string is "", a null array or list is empty, a null plain object has its defaults
        sealed class NeverNull : IValueProvider
        {
            readonly IValueProvider m_Inner;
            readonly Type m_Type;

            public NeverNull(IValueProvider inner, Type type)
            {
                m_Inner = inner;
                m_Type = type;
            }

            public void SetValue(object target, object value) => m_Inner.SetValue(target, value);

            public object GetValue(object target)
            {
                object value = m_Inner.GetValue(target);
                if (value != null || typeof(Object).IsAssignableFrom(m_Type)) return value;
                if (m_Type == typeof(string)) return "";
                if (m_Type.IsArray) return Array.CreateInstance(m_Type.GetElementType(), 0);
                if (m_Type.GetConstructor(Type.EmptyTypes) == null) return null;
                value = Activator.CreateInstance(m_Type);
                // prefab data goes into the object that a field holds: the field keeps the one made for it
                if (s_PrefabOwner != null) m_Inner.SetValue(target, value);
                return value;
            }
        }

        // a reference to an engine object is written as its instance id, and reading one leaves the field as it is;
        // a data file that the repository ships names a prefab as {"prefab": "Full.Component.TypeName"}: a blank placeholder prefab
        // carrying that component; art as {"asset": "name"}: a blank placeholder asset; and, inside prefab data (ApplyPrefabData),
        // {"child": "Full.Component.TypeName", "name": "...", "fields": {...}}: a child of the prefab carrying that component
        // (a name "Holder/Name": a child of the prefab's child Holder; "with": ["Full.Component.TypeName", ...]: more components on it;
        // "active": false: the child starts inactive)
        // (for a GameObject field, the child's object); {"self": "Full.Component.TypeName"}: that component on the object whose data it is
        sealed class ObjectReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("instanceID");
                writer.WriteValue(value is Object o && o != null ? o.GetInstanceID() : 0);
                writer.WriteEndObject();
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var data = reader.TokenType == JsonToken.StartObject ? Newtonsoft.Json.Linq.JObject.Load(reader) : null;
                if (data == null) reader.Skip();
                string prefab = (string)data?["prefab"], asset = (string)data?["asset"];
                if (asset != null) return Resources.Load(asset, objectType);
                string self = (string)data?["self"];
                if (self != null && s_PrefabOwner != null)
                {
                    Component c = ApplyComponent(s_PrefabOwner, FindType(self), data["fields"]?.ToString());
                    return objectType == typeof(GameObject) ? s_PrefabOwner : (object)c;
                }
                string child = (string)data?["child"];
                if (child != null && s_PrefabOwner != null)
                {
                    string name = (string)data["name"] ?? child.Substring(child.LastIndexOf('.') + 1);
                    // a name "Holder/Name": the child goes under the owner's child Holder (one that the data made before it, else a blank one)
                    Transform parent = s_PrefabOwner.transform;
                    if (name.Contains('/'))
                    {
                        string holder = name.Substring(0, name.LastIndexOf('/'));
                        parent = parent.Find(holder) ?? Placeholder(holder, parent);
                        name = name.Substring(name.LastIndexOf('/') + 1);
                    }
                    GameObject go = (existingValue as Component)?.gameObject ?? existingValue as GameObject;
                    if (go != null && go.m_Placeholder && go.transform.parent == parent)
                        go.name = name;   // the placeholder child that the field holds
                    else
                    {
                        if (go != null && go.m_Placeholder && go.transform.parent == s_PrefabOwner.transform)
                            Object.DestroyImmediate(go);   // the field's blank child: the data's child under its holder stands for it
                        go = Placeholder(name, parent).gameObject;
                    }
                    Component c = ApplyComponent(go, FindType(child), data["fields"]?.ToString());
                    foreach (JToken with in data["with"] ?? new JArray())   // the other components on the child's object
                        ApplyComponent(go, FindType((string)with), null);
                    if ((bool?)data["active"] == false)
                        go.SetActive(false);   // "active": false: a child that the prefab holds inactive
                    return objectType == typeof(GameObject) ? go : (object)c;   // a GameObject field holds the child's object
                }
                if (prefab == null) return existingValue;
                Type type = FindType(prefab);
                if (type == null) return existingValue;
                // a prefab where the placeholder had put a blank child: that child is not the prefab's
                GameObject stale = (existingValue as Component)?.gameObject ?? existingValue as GameObject;
                if (stale != null && stale.m_Placeholder && s_PrefabOwner != null && stale.transform.parent == s_PrefabOwner.transform)
                    Object.DestroyImmediate(stale);
                Object loaded = Resources.Load(prefab, type, s_PrefabOwner != null && s_PrefabOwner.transform is RectTransform);
                return objectType == typeof(GameObject) ? (loaded as Component)?.gameObject : loaded;   // a GameObject field holds the prefab's object
            }
        }

        // a blank child of the parent: a holder that the data names without making it, or the data's child
        static Transform Placeholder(string name, Transform parent)
        {
            var go = new GameObject(name, 0, parent is RectTransform) { m_Placeholder = true };
            go.transform.SetParentRaw(parent);
            return go.transform;
        }

        // the type of that full name, in whichever assembly holds it
        internal static Type FindType(string name) => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);

        [ThreadStatic] static GameObject s_PrefabOwner;

        /// <summary>A prefab's data that a job needs, shipped as src/Assets/Resources/(path).json, as
        /// {"Full.Component.TypeName": {serialized fields...}, ...}: the placeholder prefab carries those components, their
        /// fields set as the data says and the rest filled as Placeholders fills them.</summary>
        internal static void ApplyPrefabData(GameObject prefab, string json)
        {
            foreach (var pair in Newtonsoft.Json.Linq.JObject.Parse(json))
                ApplyComponent(prefab, FindType(pair.Key), pair.Value.ToString());
        }

        static Component ApplyComponent(GameObject go, Type type, string fields)
        {
            Component c = type == null ? null : go.GetComponent(type) ?? Placeholders.AddFilledComponent(go, type);
            if (c == null || fields == null) return c;
            GameObject outer = s_PrefabOwner;
            s_PrefabOwner = go;
            // the data goes over the filled placeholder: its plain objects and the children it names take the data, the rest stays filled
            try { JsonConvert.PopulateObject(fields, c, s_PrefabSettings); }
            finally { s_PrefabOwner = outer; }
            return c;
        }

        static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            Converters = { new ObjectReferenceConverter() },
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
        };

        static readonly JsonSerializerSettings s_PrefabSettings = new JsonSerializerSettings
        {
            Converters = { new ObjectReferenceConverter() },
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Auto,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
        };

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            Formatting formatting = prettyPrint ? Formatting.Indented : Formatting.None;
            if (!(obj is Object)) return JsonConvert.SerializeObject(obj, formatting, s_Settings);
            // an engine object itself is written field by field (only references to one are written as ids)
            var serializer = JsonSerializer.Create(s_Settings);
            var contract = (JsonObjectContract)serializer.ContractResolver.ResolveContract(obj.GetType());
            (obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            var json = new JObject();
            foreach (JsonProperty p in contract.Properties)
            {
                object value = p.ValueProvider.GetValue(obj);
                json[p.PropertyName] = value == null ? JValue.CreateNull() : JToken.FromObject(value, serializer);
            }
            return json.ToString(formatting);
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            return JsonConvert.DeserializeObject(json, type, s_Settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings);
        }
    }
}
