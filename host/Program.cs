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
using UnityEngine.EventSystems;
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
        /// the component, its field that holds the button's object (null: the component's own object; a name that no field has: the
        /// component's child of that name, a button that the code never names), and the component's method that the button calls
        /// (with its argument); on a toggle, the method is its value-changed listener.</summary>
        static readonly (string component, string field, string method, object[] arguments)[] s_prefabButtons =
        {
            ("Assets.Scripts.UI.Panel.MainMenu.MainMenu", "m_playButton", "OnPlayButtonClick", null),
            ("Assets.Scripts.UI.Panel.MainMenu.MainMenu", "m_optionsButton", "OnSettingButtonClick", null),
            ("Assets.Scripts.UI.Panel.ScreenHistory.ScreenHistory", "m_right", "OnArrowClick", new object[] { 1 }),
            ("Assets.Scripts.UI.Panel.ScreenHistory.ScreenHistory", "m_left", "OnArrowClick", new object[] { -1 }),
            ("Assets.Scripts.UI.Panel.ScreenHistory.ScreenHistory", "m_buttonOk", "OnOkButtonClick", null),
            ("UI.Window.MainTasksWindow.TasksController.TaskElement", "m_claimButton", "OnClaimButtonClick", null),
            ("Assets.Scripts.UI.Window.ShopWindow.SmallCrystalShopWindowElement", null, "OnButtonClick", null),
            ("Assets.Scripts.UI.Window.SisonWindow.SeasonElement_1", "m_enter", "OnEnterCklick", null),
            ("Assets.Scripts.UI.Window.SisonWindow.SeasonElement_2", "m_enter", "OnEnterCklick", null),
            ("Assets.Scripts.UI.Panel.MainMenu.MainMenu", "m_profileButton", "OnProfileButtonClick", null),
            ("Assets.Scripts.UI.Window.ListPlayers.ListPlayers", "m_buttonNewProfile", "OnNewProfileClick", null),
            ("Assets.Scripts.UI.Window.ListPlayers.ListPlayers", "m_buttonOk", "OnOkButtonClick", null),
            ("Assets.Scripts.UI.Window.ListPlayers.ListPlayers", "m_buttonDeleteProfile", "OnDeleteButtonClick", null),
            ("Assets.Scripts.UI.Tools.ToggleTool", "m_toggle", "OnChangeToggle", null),
            ("Assets.Scripts.UI.Window.ShopWindow.FreeShopWindowElement", "m_button", "OnButtonClick", null),
            ("Assets.Scripts.UI.Window.ShopWindow.SmallBoostShopWindowElement", "m_button", "OnButtonClick", null),
            ("Assets.Scripts.UI.Window.ShopWindow.SmallEnergyShopWindowElement", "m_buyButtonTrue", "OnButtonClick", null),
            ("Assets.Scripts.UI.Window.ShopWindow.BigCrystalExclusiveShopWindowElement", null, "OnButtonClick", null),
            ("Assets.Scripts.UI.Window.ShopWindow.ShowMoreShopWindowElement", null, "OnButtonClick", null),
            ("Assets.Scripts.UI.Window.ShopWindow.BigBoostExclusiveShopWindowElement", null, "OnButtonClick", null),
        };

        /// <summary>The pointer listeners that the prefabs set on a scene object's EventTrigger: the component on that object,
        /// the pointer event and the component's method that it calls.</summary>
        static readonly (string component, EventTriggerType pointer, string method)[] s_prefabPointers =
        {
            ("Assets.Scripts.Core.Map.MapElement", EventTriggerType.PointerClick, "OnClick"),
            ("Assets.Scripts.Core.NewLevels.Items.LevelItem", EventTriggerType.PointerDown, "OnItemMouseDown"),
            ("Assets.Scripts.Core.NewLevels.Items.LevelItem", EventTriggerType.PointerUp, "OnItemMouseUp"),
            ("Assets.Scripts.Core.NewLevels.Items.MemoriesCard", EventTriggerType.PointerUp, "OnItemMouseUp"),
        };

        /// <summary>The values that the scenes set in the inspector on their objects' components (the scenes are not in the repository);
        /// a value read from the environment is a run's setting, and with none set the component keeps its own value; a reference to a
        /// prefab is its path, loaded as the engine loads the prefab that the inspector names.</summary>
        static readonly (string component, string field, object value)[] s_sceneValues =
        {
            ("Assets.Scripts.Core.PartTimeEvents.PartTimeEventController", "m_currentEvent", "Strongbox"),   // the one part-time event there is
            ("Assets.Scripts.System.Application.ApplicationContainer", "m_pingAddress", Setting("PING_ADDRESS")),   // the address that tells the game it is online
            ("Assets.Scripts.System.Application.ApplicationContainer", "m_isDebugMode", Setting("DEBUG_BUILD")),   // "true": a development build (the console)
            ("Assets.Scripts.Core.SpecialEvent.SpecialEventsHolder", "m_newYear", Setting("SEASONAL_BUILD") == "newyear" ? "true" : null),   // a seasonal build: New Year
            ("Assets.Scripts.Core.SpecialEvent.SpecialEventsHolder", "m_isHalloween", Setting("SEASONAL_BUILD") == "halloween" ? "true" : null),   // a seasonal build: Halloween
            ("Assets.Scripts.System.Application.ApplicationContainer", "m_achievementsManagerPrefab", "Prefabs/AchievementsManager"),   // the achievements' and chapter gifts' lists
        };

        /// <summary>The animation events that the prefabs' clips raise (the clips are art and are not in the repository): the component,
        /// its field that holds the animated object (a path through the plain objects it holds), the state of the object's animator
        /// (which a trigger of that name starts), the method that the clip's event calls on that object, and when, in seconds into
        /// the state (a clip's length where the code gives none, as the Spine stand-in's: 1 s).</summary>
        static readonly (string component, string field, string state, string method, float time)[] s_clipEvents =
        {
            ("Assets.Scripts.UI.Panel.LoadingScreen.PuzzleLoadingPanel", "m_lockAnimation", "unlock", "OnTimeTriggerAnim", 1f),   // the puzzle's lock opens
            ("Assets.Scripts.UI.Panel.LoadingScreen.PuzzleLoadingPanel", "m_doorAnimation", "Open", "OnTimeTriggerAnim", 1f),   // its door opens
            ("Assets.Scripts.UI.Panel.LoadingScreen.PuzzleLoadingPanel", "m_doorAnimation", "Close", "OnTimeTriggerAnim", 1f),   // its door closes
            ("Assets.Scripts.Core.Map.MapElement", "m_animUnlook", "unlock", "OnFinishAnim", 1f),   // a map level's lock breaks
            ("UI.Panel.InGamePanel.InGamePanel", "m_commonLevelViewModel.m_wildCardAnimationModel.m_wildcardAnimator", "Play", "OnTimeTriggerAnim", 1f),   // the wildcards' creation
        };

        // a run's setting: the environment's value, or null where it sets none
        static string Setting(string name) => Environment.GetEnvironmentVariable(name) is string value && value != "" ? value : null;

        static readonly HashSet<(Object, string)> s_wired = new HashSet<(Object, string)>();

        public static int Main(string[] args)
        {
            int frames = args.Length > 0 && int.TryParse(args[0], out int n) ? n : DefaultFrames;
            var taps = new Queue<string>(args.Skip(args.Length > 0 && int.TryParse(args[0], out _) ? 1 : 0));

            RegisterScenes();
            EngineLoop.ComponentsCreated += WirePrefabButtons;   // a prefab's copy has its listeners before the code that made it goes on
            SceneManager.LoadScene(FirstScene);
            int wait = 0; // a number among the taps: the frames to wait before the next tap
            for (int frame = 0; frame < frames; frame++)
            {
                EngineLoop.RunFrame();
                WirePrefabButtons();
                WireClipEvents();
                if (wait > 0)
                    wait--;
                else if (taps.Count > 0 && int.TryParse(taps.Peek(), out wait))
                    taps.Dequeue();
                else if (taps.Count > 0 && Tap(taps.Peek()))
                    Debug.Log("Host: tapped " + taps.Dequeue());
            }
            foreach (string tap in taps)
                Debug.LogWarning("Host: no active button named " + tap + " showed");
            EngineLoop.Quit();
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
                    Root("Console", "Assets.Scripts.System.Application.Console");
                }));
            EngineLoop.RegisterScene("Map", () => Context(
                new[] { "MapSceneInstaller" }, new string[0],
                () => Root("MapController", "Assets.Scripts.Core.Map.MapController")));
            EngineLoop.RegisterScene("CoreGame", () => Context(
                new[] { "GameCoreInstaller" }, new[] { "DataModelsCoreGameInstaller" },
                () => Root("Level", "Assets.Scripts.Core.NewLevels.LevelTypeService")));
            EngineLoop.RegisterScene("Pazzles", () => Context(
                new[] { "PazzleScenInstaller" }, new string[0],
                () => Root("PuzzleController", "Assets.Scripts.Core.Puzzle.PuzzleController")));
            EngineLoop.RegisterScene("StarBuilding", () => Context(
                new[] { "StarBuildingInstaller" }, new string[0],
                () => Root("StarBuildingController", "Assets.Scripts.Core.Level.Starbuilding.StarBuildingController")));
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
            // the inspector's values, on each of the root's components that they name (a filled reference holds one in a child)
            foreach (var (component, field, value) in s_sceneValues)
                if (value != null && Find(component) is Type type)
                    foreach (Component c in go.GetComponentsInChildren<Component>(true).Where(type.IsInstanceOfType))
                    {
                        FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                        info.SetValue(c, info.FieldType.IsEnum ? Enum.Parse(info.FieldType, (string)value)
                            : typeof(Object).IsAssignableFrom(info.FieldType) ? Resources.Load((string)value, info.FieldType) : Convert.ChangeType(value, info.FieldType));
                    }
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
        public static void WirePrefabButtons() => WirePrefabButtons(type => Object.FindObjectsOfType(type));

        // the buttons of a tree whose components came to be
        static void WirePrefabButtons(GameObject root)
        {
            Component[] components = root.GetComponentsInChildren<Component>(true);
            WirePrefabButtons(type => components.Where(type.IsInstanceOfType));
        }

        static void WirePrefabButtons(Func<Type, IEnumerable<Object>> owners)
        {
            foreach (var (component, field, method, arguments) in s_prefabButtons)
            {
                Type type = Find(component);
                if (type == null)
                    continue;
                foreach (Object owner in owners(type))
                {
                    if (!s_wired.Add((owner, field)))
                        continue;
                    FieldInfo info = field == null ? null : type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    var target = field == null ? (Component)owner   // no field: the button is on the component's own object
                        : info == null ? Child((Component)owner, field) : info.GetValue(owner) switch { GameObject button => button.transform, var value => (Component)value };
                    MethodInfo call = type.GetMethod(method);
                    if (target is Toggle toggle)   // a toggle (the field holds it) calls its listener on a change of value
                        toggle.onValueChanged.AddListener(_ => call.Invoke(owner, arguments));
                    else
                        (target.GetComponent<Button>() ?? target.gameObject.AddComponent<Button>()).onClick.AddListener(() => call.Invoke(owner, arguments));
                }
            }
            foreach (var (component, pointer, method) in s_prefabPointers)
            {
                Type type = Find(component);
                if (type == null)
                    continue;
                foreach (Component owner in owners(type))
                {
                    if (!s_wired.Add((owner, method)))
                        continue;
                    var entry = new EventTrigger.Entry { eventID = pointer };
                    MethodInfo call = type.GetMethod(method);
                    entry.callback.AddListener(_ => call.Invoke(owner, null));
                    (owner.GetComponent<EventTrigger>() ?? owner.gameObject.AddComponent<EventTrigger>()).triggers.Add(entry);
                }
            }
        }

        /// <summary>Gives the animator of each animated object that has shown up the events of its clips.</summary>
        static void WireClipEvents()
        {
            foreach (var (component, field, state, method, time) in s_clipEvents)
            {
                Type type = Find(component);
                if (type == null)
                    continue;
                foreach (Object owner in Object.FindObjectsOfType(type))
                {
                    if (!s_wired.Add((owner, field + "." + state)))
                        continue;
                    object value = owner;
                    foreach (string name in field.Split('.'))
                        value = value?.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(value);
                    ((value as Component)?.GetComponent<Animator>() ?? (value as GameObject)?.GetComponent<Animator>())?.AddClipEvent(state, method, time);
                }
            }
        }

        // the button of that name that the component's prefab holds
        static Component Child(Component owner, string name)
        {
            Transform child = owner.transform.Find(name);
            if (child == null)
            {
                child = new GameObject(name).transform;
                child.SetParent(owner.transform, false);
            }
            return child;
        }

        /// <summary>Invokes the onClick of the active, interactable button whose object has that name; with no such button,
        /// gives the active scene object of that name the pointer click that the engine delivers to it (the pointer handlers'
        /// down, up and click, and the mouse messages).</summary>
        public static bool Tap(string name)
        {
            if (name.StartsWith("key:"))   // "key:Escape": the key goes down in the next frame
            {
                Input.PressKey(Enum.Parse<KeyCode>(name.Substring(4)));
                return true;
            }
            if (name.StartsWith("text:"))   // "text:abc": the text is typed in the next frame
            {
                Input.TypeText(name.Substring(5));
                return true;
            }
            if (name.Contains('>'))
                return Drag(name.Substring(0, name.IndexOf('>')), name.Substring(name.IndexOf('>') + 1));
            Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name && b.isActiveAndEnabled && b.interactable);
            // "name#k": the k-th active object of that name, in the order they were made (level items share one name)
            string[] named = name.Split('#');
            GameObject target = button != null ? null : Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
                .Where(g => g.name == named[0] && g.activeInHierarchy).ElementAtOrDefault(named.Length > 1 ? int.Parse(named[1]) : 0);
            if (button == null && target == null)
                return false;
            try
            {
                if (button != null)
                    button.onClick.Invoke();
                else
                    Click(target);
            }
            catch (Exception e)
            {
                LogTapException(e);
            }
            return true;
        }

        // as Unity's event system does: the exception of a tap is logged, and the game goes on
        static void LogTapException(Exception e) =>
            Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);

        /// <summary>"name>x,y": presses the pointer on the active object of that name whose collider is enabled (the engine sends
        /// the mouse messages to a collider's object), moves it over a frame to the world point (x, y) and releases it there.</summary>
        static bool Drag(string name, string to)
        {
            GameObject target = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && c.name == name && c.gameObject.activeInHierarchy)
                .Select(c => c.gameObject).FirstOrDefault();
            if (target == null)
                return false;
            float[] point = to.Split(',').Select(v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            try
            {
                Input.mousePosition = Camera.main.WorldToScreenPoint(target.transform.position);
                target.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
                Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(point[0], point[1], 0));
                EngineLoop.RunFrame();
                target.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
            }
            catch (Exception e)
            {
                LogTapException(e);
            }
            return true;
        }

        static void Click(GameObject target)
        {
            var pointer = new PointerEventData();
            foreach (IPointerDownHandler handler in target.GetComponents<IPointerDownHandler>())
                handler.OnPointerDown(pointer);
            target.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
            foreach (IPointerUpHandler handler in target.GetComponents<IPointerUpHandler>())
                handler.OnPointerUp(pointer);
            target.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
            target.SendMessage("OnMouseUpAsButton", null, SendMessageOptions.DontRequireReceiver);
            foreach (IPointerClickHandler handler in target.GetComponents<IPointerClickHandler>())
                handler.OnPointerClick(pointer);
        }
    }
}
