// Stand-in for the Unity engine (UnityEngine.Resources): text assets come from src/Assets/Resources; prefabs and art are blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        static readonly string[] s_TextExtensions = { ".json", ".txt", ".bytes", ".csv", ".xml" };
        static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();
        static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
        static string s_Root;

        // src/Assets/Resources, found by walking up from the working folder and from the program's folder (UNITY_RESOURCES overrides)
        internal static string Root => s_Root ??= Environment.GetEnvironmentVariable("UNITY_RESOURCES") ?? FindAssetsFolder("Resources");

        internal static string FindAssetsFolder(string name)
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    string candidate = Path.Combine(d.FullName, "src", "Assets", name);
                    if (Directory.Exists(candidate)) return candidate;
                }
            return Path.Combine(Directory.GetCurrentDirectory(), "src", "Assets", name);
        }

        internal static string FindFile(string path)
        {
            foreach (string ext in s_TextExtensions)
            {
                string file = Path.Combine(Root, path + ext);
                if (File.Exists(file)) return file;
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type type) => Load(path, type, false);

        // ui: a prefab that a UI prefab's data names, itself a UI prefab
        internal static Object Load(string path, Type type, bool ui)
        {
            if (path == null) return null;
            if (type == typeof(Object))
            {
                // the asset at the path is the one an earlier typed Load gave, whatever its type
                foreach (var pair in s_Cache)
                    if (pair.Key.Item1 == path && pair.Value != null && !(pair.Value is TextAsset)) return pair.Value;
                type = FindFile(path) is string file && !IsPrefabData(file) ? typeof(TextAsset) : typeof(GameObject);
            }
            if (type == typeof(GameObject)) return Prefab(path, ui);
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = Prefab(path, ui);
                return prefab.GetComponent(type) ?? (type.IsAbstract || type.IsInterface ? null : Placeholders.AddFilledComponent(prefab, type));
            }
            if (s_Cache.TryGetValue((path, type), out Object cached) && cached != null) return cached;
            Object loaded = Create(path, type);
            if (loaded != null) s_Cache[(path, type)] = loaded;
            return loaded;
        }

        static Object Create(string path, Type type)
        {
            string file = FindFile(path);
            if (type == typeof(TextAsset))
                return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                string data = file != null && file.EndsWith(".json") ? File.ReadAllText(file) : null;
                // data that names the asset's type at its top ({"Full.Type.Name": {fields}}), as the engine's asset names its
                // script: the asset is of that type, whatever type (such as an abstract one) the load asks for
                var top = data == null ? null : Newtonsoft.Json.Linq.JToken.Parse(data) as Newtonsoft.Json.Linq.JObject;
                Type named = top != null && top.Count == 1 ? JsonUtility.FindType(top.Properties().First().Name) : null;
                if (named != null && type.IsAssignableFrom(named))
                {
                    type = named;
                    data = top.Properties().First().Value.ToString();
                }
                if (type.IsAbstract) return null;
                ScriptableObject so = Placeholders.CreateAsset(type);
                so.name = LastSegment(path);
                if (data != null) JsonUtility.FromJsonOverwrite(data, so);
                return so;
            }
            if (type.IsAbstract) return null;
            var placeholder = (Object)Activator.CreateInstance(type, true);
            placeholder.name = LastSegment(path);
            if (file != null && file.EndsWith(".json")) JsonUtility.FromJsonOverwrite(File.ReadAllText(file), placeholder);
            return placeholder;
        }

        // a prefab's data (README "Data files") names the prefab's components at its top: the asset at that path is the prefab
        static bool IsPrefabData(string file)
        {
            if (!file.EndsWith(".json")) return false;
            var top = Newtonsoft.Json.Linq.JToken.Parse(File.ReadAllText(file)) as Newtonsoft.Json.Linq.JObject;
            return top != null && top.Count > 0 && top.Properties().All(p => typeof(Component).IsAssignableFrom(JsonUtility.FindType(p.Name)));
        }

        static string LastSegment(string path) => path.Substring(path.LastIndexOf('/') + 1);

        // a blank placeholder prefab: a GameObject in no scene, the template that Instantiate copies; the root of a UI prefab
        // (the game keeps them under Prefabs/UI/) is a RectTransform, as the engine gives it
        static GameObject Prefab(string path, bool ui)
        {
            if (s_Prefabs.TryGetValue(path, out GameObject go) && go != null) return go;
            go = new GameObject(LastSegment(path), 0, ui || path.StartsWith("Prefabs/UI/")) { m_Placeholder = true };
            s_Prefabs[path] = go;
            string file = FindFile(path);
            if (file != null && file.EndsWith(".json")) JsonUtility.ApplyPrefabData(go, File.ReadAllText(file));
            return go;
        }

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));

        // completes on the next frame
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest();
            request.Begin(() =>
            {
                request.asset = Load(path, type);
                return true;
            });
            return request;
        }

        // a later Load gives a fresh object for an unloaded asset
        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var pair in s_Cache.Where(p => p.Value == assetToUnload).ToList()) s_Cache.Remove(pair.Key);
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Begin(() => true);
            return op;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();

        public static Object[] LoadAll(string path, Type type)
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return Array.Empty<Object>();
            bool text = type == typeof(TextAsset) || type == typeof(Object);
            bool data = typeof(ScriptableObject).IsAssignableFrom(type);
            if (!text && !data) return Array.Empty<Object>();
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
                .Where(f => data ? f.EndsWith(".json") : s_TextExtensions.Contains(Path.GetExtension(f)))
                .OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load(Path.GetRelativePath(Root, f).Replace('\\', '/').Substring(0, Path.GetRelativePath(Root, f).Length - Path.GetExtension(f).Length), data ? type : typeof(TextAsset)))
                .Where(o => o != null)
                .ToArray();
        }
    }
}
