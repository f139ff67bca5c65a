// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are the roots that the host registered through EngineLoop.RegisterScene.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public enum UnloadSceneOptions { None = 0, UnloadAllEmbeddedSceneObjects = 1 }

    public struct Scene : IEquatable<Scene>
    {
        readonly int m_Handle;

        internal Scene(int handle) { m_Handle = handle; }

        internal SceneManager.SceneData Data => SceneManager.Get(m_Handle);

        public string name => Data?.Name;
        public int buildIndex => Data?.BuildIndex ?? -1;
        public bool isLoaded => Data?.Loaded ?? false;

        public GameObject[] GetRootGameObjects()
        {
            int handle = m_Handle;
            return GameObject.s_All.Where(g => g.m_SceneHandle == handle && g.m_Transform.m_Parent == null && !g.m_Destroyed).ToArray();
        }

        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
        public bool Equals(Scene other) => m_Handle == other.m_Handle;
        public override bool Equals(object other) => other is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
    }

    public static class SceneManager
    {
        internal sealed class SceneData
        {
            public int Handle;
            public string Name;
            public int BuildIndex;
            public bool Loaded;
        }

        static readonly List<(string name, Action build)> s_Registered = new List<(string, Action)>();
        static readonly Dictionary<int, SceneData> s_Scenes = new Dictionary<int, SceneData>();
        static readonly List<SceneData> s_Loaded = new List<SceneData>();
        static int s_NextHandle;
        static SceneData s_Active;
        static SceneData s_Building;
        static SceneData s_DontDestroy;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        internal static void Register(string name, Action build)
        {
            s_Registered.RemoveAll(r => r.name == name);
            s_Registered.Add((name, build));
        }

        internal static SceneData Get(int handle) => s_Scenes.TryGetValue(handle, out SceneData d) ? d : null;

        static SceneData NewScene(string name, int buildIndex)
        {
            var d = new SceneData { Handle = ++s_NextHandle, Name = name, BuildIndex = buildIndex, Loaded = true };
            s_Scenes[d.Handle] = d;
            return d;
        }

        // the scene that a new GameObject belongs to: the one being built, else the active one
        internal static int HandleForNewObjects
        {
            get
            {
                if (s_Building != null) return s_Building.Handle;
                if (s_Active == null)
                {
                    s_Active = NewScene("", -1);
                    s_Loaded.Add(s_Active);
                }
                return s_Active.Handle;
            }
        }

        internal static int DontDestroyScene => (s_DontDestroy ??= NewScene("DontDestroyOnLoad", -1)).Handle;

        public static int sceneCount => s_Loaded.Count;

        public static Scene GetActiveScene()
        {
            if (s_Active == null && s_Building != null) return new Scene(s_Building.Handle);
            int handle = HandleForNewObjects;
            return new Scene(s_Active?.Handle ?? handle);
        }

        public static bool SetActiveScene(Scene scene)
        {
            SceneData d = scene.Data;
            if (d == null || !d.Loaded || d == s_DontDestroy) return false;
            s_Active = d;
            return true;
        }

        public static Scene GetSceneAt(int index) => new Scene(s_Loaded[index].Handle);
        public static Scene GetSceneByName(string name) => new Scene(s_Loaded.FirstOrDefault(s => s.Name == name)?.Handle ?? 0);

        // ---- loading ----

        static int IndexOf(string name) => s_Registered.FindIndex(r => r.name == name);

        static bool CheckRegistered(int index, string what)
        {
            if (index >= 0 && index < s_Registered.Count) return true;
            Debug.LogError($"Scene '{what}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return false;
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            int index = IndexOf(sceneName);
            if (CheckRegistered(index, sceneName)) LoadLater(index, mode);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (CheckRegistered(sceneBuildIndex, sceneBuildIndex.ToString())) LoadLater(sceneBuildIndex, mode);
        }

        // the load completes at the frame's end, as in Unity (one asked between frames, by a tap, before the next frame);
        // the host's first scene at once
        static void LoadLater(int index, LoadSceneMode mode)
        {
            if (EngineLoop.InFrame || s_Loaded.Count > 0) EngineLoop.s_EndOfFrame.Add(() => Load(index, mode));
            else Load(index, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => LoadAsync(IndexOf(sceneName), sceneName, mode);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => LoadAsync(sceneBuildIndex, sceneBuildIndex.ToString(), mode);

        static AsyncOperation LoadAsync(int index, string what, LoadSceneMode mode)
        {
            if (!CheckRegistered(index, what)) return null;
            var op = new AsyncOperation();
            op.Begin(() =>
            {
                op.progress = 0.9f;
                if (!op.allowSceneActivation) return false;
                Load(index, mode);
                return true;
            });
            return op;
        }

        static void Load(int index, LoadSceneMode mode)
        {
            (string name, Action build) = s_Registered[index];
            if (mode == LoadSceneMode.Single)
                foreach (SceneData old in s_Loaded.ToArray()) Unload(old);
            SceneData scene = NewScene(name, index);
            s_Loaded.Add(scene);
            SceneData outer = s_Building;
            s_Building = scene;
            Lifecycle.Suspend();
            try { build?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { s_Building = outer; }
            Lifecycle.Resume(new Scene(scene.Handle).GetRootGameObjects());
            if (mode == LoadSceneMode.Single || s_Active == null) SetActiveScene(new Scene(scene.Handle));
            sceneLoaded?.Invoke(new Scene(scene.Handle), mode);
        }

        static void Unload(SceneData scene)
        {
            foreach (GameObject root in new Scene(scene.Handle).GetRootGameObjects()) Object.DestroyNow(root);
            scene.Loaded = false;
            s_Loaded.Remove(scene);
            if (s_Active == scene) s_Active = s_Loaded.FirstOrDefault();
            sceneUnloaded?.Invoke(new Scene(scene.Handle));
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadAsync(s_Loaded.FirstOrDefault(s => s.Name == sceneName));
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadAsync(s_Loaded.FirstOrDefault(s => s.BuildIndex == sceneBuildIndex));
        public static AsyncOperation UnloadSceneAsync(Scene scene) => UnloadAsync(scene.Data);
        /// <summary>
        /// The options are ignored here; in Unity, UnloadAllEmbeddedSceneObjects also unloads the
        /// scene's embedded assets.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName, UnloadSceneOptions options) => UnloadSceneAsync(sceneName);

        static AsyncOperation UnloadAsync(SceneData scene)
        {
            if (scene == null || !scene.Loaded || s_Loaded.Count < 2)
            {
                Debug.LogError("Scene to unload is invalid");   // Unity refuses to unload the last loaded scene too
                return null;
            }
            var op = new AsyncOperation();
            op.Begin(() =>
            {
                if (scene.Loaded) Unload(scene);
                return true;
            });
            return op;
        }
    }
}
