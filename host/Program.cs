// The host program: the engine's part of the game, and no more (see ../shared/DESIGN.md, "The host").
// It registers each scene that the game's code loads with the root objects and the project's
// components that the scene holds, loads the first scene, runs the frame loop, and taps the
// buttons named on its command line. The game's types are looked up by name, so that a scene
// still builds while a part of the game stays out of the build (the README lists those).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;

namespace Host
{
    public static class Program
    {
        const int DefaultFrames = 1200;
        const string FirstScene = "Starter";

        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        /// <summary>The onClick listeners that the prefabs set in the inspector (the prefabs are not in the repository):
        /// the component, its field that holds the button's object, and the component's method that the button calls (with its argument).</summary>
        static readonly (string component, string field, string method, object[] arguments)[] s_prefabButtons =
        {
            ("Assets.Scripts.UI.Panel.MainMenu.MainMenu", "m_playButton", "OnPlayButtonClick", null),
            ("Assets.Scripts.UI.Panel.ScreenHistory.ScreenHistory", "m_right", "OnArrowClick", new object[] { 1 }),
            ("Assets.Scripts.UI.Panel.ScreenHistory.ScreenHistory", "m_left", "OnArrowClick", new object[] { -1 }),
            ("Assets.Scripts.UI.Panel.ScreenHistory.ScreenHistory", "m_buttonOk", "OnOkButtonClick", null),
        };

        static readonly HashSet<(Object, string)> s_wired = new HashSet<(Object, string)>();

        public static int Main(string[] args)
        {
            int frames = args.Length > 0 && int.TryParse(args[0], out int n) ? n : DefaultFrames;
            var taps = new Queue<string>(args.Skip(args.Length > 0 && int.TryParse(args[0], out _) ? 1 : 0));

            RegisterScenes();
            SceneManager.LoadScene(FirstScene);
            for (int frame = 0; frame < frames; frame++)
            {
                EngineLoop.RunFrame();
                WirePrefabButtons();
                if (taps.Count > 0 && Tap(taps.Peek()))
                    Debug.Log("Host: tapped " + taps.Dequeue());
            }
            foreach (string tap in taps)
                Debug.LogWarning("Host: no active button named " + tap + " showed");
            return 0;
        }

        /// <summary>The scenes that the code loads, each with the objects it holds.</summary>
        public static void RegisterScenes()
        {
            EngineLoop.RegisterScene(FirstScene, () => Root("Starter", "Starter"));
            EngineLoop.RegisterScene("main", () => Context(
                new[] { "ApplicationContainerInstaller", "ApplicationSceneInstaller" },
                new[] { "Assets.Scripts.ModelsData.DataModelsResource.DataModelsResource",
                    "Scripts.System.Tools.MapEventsPriority.Installers.MapEventsConfigInstaller",
                    "Scripts.System.Tools.SnakeOfferFeature.Installers.SnakeOfferFeatureConfigsInstaller" },
                () =>
                {
                    var camera = new GameObject("Main Camera") { tag = "MainCamera" };
                    camera.AddComponent<Camera>();
                    Root("ApplicationContainer", "Assets.Scripts.System.Application.ApplicationContainer",
                        "Assets.Scripts.Core.SpecialEvent.SpecialEventsHolder", "Assets.Scripts.Core.PartTimeEvents.PartTimeEventController");
                }));
            EngineLoop.RegisterScene("Map", () => Context(
                new[] { "MapSceneInstaller" }, new string[0],
                () => Root("MapController", "Assets.Scripts.Core.Map.MapController")));
            EngineLoop.RegisterScene("CoreGame", () => Context(
                new[] { "GameCoreInstaller" }, new[] { "DataModelsCoreGameInstaller" },
                () => { }));
            EngineLoop.RegisterScene("Pazzles", () => Context(
                new[] { "PazzleScenInstaller" }, new string[0],
                () => Root("PuzzleController", "Assets.Scripts.Core.Puzzle.PuzzleController")));
            EngineLoop.RegisterScene("StarBuilding", () => Context(
                new[] { "StarBuildingInstaller" }, new string[0],
                () => { }));
        }

        /// <summary>A scene context with its installers; the scene's other roots are built before it runs,
        /// so that it injects them before their Awake, as the scene's own context would.</summary>
        static void Context(string[] monoInstallers, string[] assetInstallers, Action roots)
        {
            var go = new GameObject("SceneContext");
            var context = go.AddComponent<SceneContext>();
            foreach (Type type in assetInstallers.Select(Find).Where(t => t != null))
                context.ScriptableObjectInstallers.Add((ScriptableObjectInstaller)Placeholders.CreateAsset(type));
            foreach (Type type in monoInstallers.Select(Find).Where(t => t != null))
                context.Installers.Add((MonoInstaller)Placeholders.AddFilledComponent(go, type));
            roots();
            context.Run();
        }

        /// <summary>A root object that carries the named components, their serialized references filled.</summary>
        static GameObject Root(string name, params string[] components)
        {
            var go = new GameObject(name);
            foreach (Type type in components.Select(Find).Where(t => t != null))
                Placeholders.AddFilledComponent(go, type);
            return go;
        }

        static Type Find(string name)
        {
            if (!s_types.TryGetValue(name, out Type type))
            {
                type = AppDomain.CurrentDomain.Load("Program").GetTypes().FirstOrDefault(t => t.FullName == name);
                if (type == null)
                    Debug.LogWarning("Host: the game's type " + name + " is not in the build");
                s_types[name] = type;
            }
            return type;
        }

        /// <summary>Gives each prefab button that has shown up its inspector listener.</summary>
        public static void WirePrefabButtons()
        {
            foreach (var (component, field, method, arguments) in s_prefabButtons)
            {
                Type type = Find(component);
                if (type == null)
                    continue;
                foreach (Object owner in Object.FindObjectsOfType(type))
                {
                    if (!s_wired.Add((owner, field)))
                        continue;
                    var target = (Component)type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner);
                    Button button = target.GetComponent<Button>() ?? target.gameObject.AddComponent<Button>();
                    MethodInfo call = type.GetMethod(method);
                    button.onClick.AddListener(() => call.Invoke(owner, arguments));
                }
            }
        }

        /// <summary>Invokes the onClick of the active, interactable button whose object has that name.</summary>
        public static bool Tap(string name)
        {
            Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name && b.isActiveAndEnabled && b.interactable);
            if (button == null)
                return false;
            try
            {
                button.onClick.Invoke();
            }
            catch (Exception e)
            {
                // as Unity's event system does: the exception of a click is logged, and the game goes on
                Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
            }
            return true;
        }
    }
}
