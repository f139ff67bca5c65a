/*
 * A debug console drawn with Unity's immediate-mode GUI over the top half of the screen, toggled
 * by the backtick or tilde key while the application container reports debug mode. Start maps
 * command names to handler delegates in a static dictionary. On Enter, ProcessKeyboard echoes the
 * typed line, stores it in history, and ExecuteCommand splits it on spaces and passes the whole
 * word array to the matching handler, whose returned string is logged. Most handlers reach game
 * systems through Singleton<ApplicationContainer>.Instance to raise events or change profile,
 * energy, camera, time and purchase state. Output lives in a capped queue, and text sent through
 * the static LOG before any instance exists is buffered until Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using Assets.Scripts.Core.GameEvents;
using Assets.Scripts.Core.Level;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.System.DataBase.Model.Profile;
using Assets.Scripts.System.DataBase.Models.UnlimBoosters;
using Assets.Scripts.System.Tools.Purchasing;
using Assets.Scripts.UI.Window;
using Object = UnityEngine.Object;

namespace Assets.Scripts.System.Application
{
    /// <summary>
    /// A MonoBehaviour whose static members (registry, visibility, pre-init log) are shared across
    /// instances, while output, input and history belong to the instance that Awake stored last in
    /// s_instance.
    /// </summary>
    public class Console : MonoBehaviour
    {
        /// <summary>
        /// Logged entries in arrival order, each ending in a newline added by Log; Log trims it to
        /// the newest 100 and ConsoleWindow concatenates it every GUI pass.
        /// </summary>
        private Queue<string> m_output = new Queue<string>();
        /// <summary>
        /// Text of the input field: GUI.TextField writes it back each GUI pass, and history
        /// navigation, Tab completion, Enter and hiding the console replace it.
        /// </summary>
        private string m_command = string.Empty;
        /// <summary>
        /// Executed command lines; ProcessKeyboard skips a line equal to the newest entry, so
        /// repeating a command does not add it twice.
        /// </summary>
        private List<string> m_commandHistory = new List<string>();
        private Vector2 m_scrollPosition;
        /// <summary>
        /// Cursor into m_commandHistory; after each execution it equals Count ("past the newest"),
        /// so the first Up arrow shows the latest entry. With 3 entries the anchor is 3, and Up
        /// moves it to 2.
        /// </summary>
        private int m_commandHistoryAnchor = 0;

        /// <summary>
        /// Text gathered by LOG while no instance exists; Awake enqueues all of it as a single
        /// output entry.
        /// </summary>
        private static string s_preinitLog = "";

        /// <summary>
        /// Static so Show, Hide and the visible property work without an instance reference; Update
        /// and OnGUI both read it.
        /// </summary>
        private static bool s_visible = false;

        public static bool visible
        {
            get { return s_visible; }
            set { s_visible = value; }
        }

        /// <summary>
        /// Shared command registry, filled through RegisterCommand. Dictionary.Add throws
        /// ArgumentException on a name already present, so each name can be registered only once
        /// per application run, including by a second Console running Start.
        /// </summary>
        private static Dictionary<string, ConsoleController.Command> m_registeredCommands = new Dictionary<string, ConsoleController.Command>();

        private static Console s_instance;

        /// <summary>
        /// Runs before any Start, so after this point LOG writes straight into this instance
        /// instead of the static buffer, and earlier buffered text becomes the first output entry.
        /// </summary>
        private void Awake()
        {
            s_instance = this;
            m_output.Enqueue(s_preinitLog);
        }

        /// <summary>
        /// Registers every console command. clr, exit, nosound and help are instance methods, so
        /// their delegates are bound to this object; the rest are static.
        /// </summary>
        private void Start()
        {
            RegisterCommand("winlevel", CommandWinLevel);
            RegisterCommand("loadlevel", CommandLoadLevel);
            RegisterCommand("addhint", CommandAddHint);
            RegisterCommand("addwatch", CommandAddWatch);
            RegisterCommand("closetutorial", CommandCloseTutorial);
            RegisterCommand("clr", CommandClr);
            RegisterCommand("exit", CommandExit);
            RegisterCommand("nosound", CommandNoSound);
            RegisterCommand("help", CommandHelp);
            RegisterCommand("currentresolution", CommandGetResolution);
            RegisterCommand("getscreensize", CommandGetScreenSize);
            RegisterCommand("getresolutions", CommandGetAllResolutions);
            RegisterCommand("setfps", CommandSetTargetFPS);
            RegisterCommand("hierarchy", CommandObjectsTree);
            RegisterCommand("setstarbuilding", CommandSetStarCountForStarBulding);
            RegisterCommand("testcharge", CommandTestCharge);
            RegisterCommand("restoreenergy", CommandRestoreEnergy);
            RegisterCommand("setenergy", CammandSetEnergy);
            RegisterCommand("addcrystal", CommandAddCrystal);
            RegisterCommand("spendAllcrystals", CommandSpendAllCrystal);
            RegisterCommand("loselevel", CommandLoseLevel);
            RegisterCommand("setminmaxzoom", CommandSetMinMaxZoom);
            RegisterCommand("setpanspeedxy", CommandSetPanSpeedXY);
            RegisterCommand("setzoomspeed", CommandSetZoomSpeed);
            RegisterCommand("setdeceleration", CommandSetDecelerationRate);
            RegisterCommand("halloween", CommandSetHelloweenOnOff);
            RegisterCommand("offer", CommandOffer);
            RegisterCommand("finishevents", FinishEvents);
            RegisterCommand("startevent", CommandStartEvent);
            RegisterCommand("stopevent", CommandStopEvent);
            RegisterCommand("removeState", CommandDeleteStateTutorialHeap);
            RegisterCommand("unlimenergy", CommandSetUnlimEnergy);
            RegisterCommand("group", CommandChangeExperimentGroup);
            RegisterCommand("adtest", CommandShowMediationDebugger);
            RegisterCommand("clearAllBoosters", CommandClearAllBoosters);
            RegisterCommand("poolwindow", CommandPoolWindow);
            RegisterCommand("testproduct", CommandTestPurchases);
            RegisterCommand("inter", CommandSwitchInterstitial);
            RegisterCommand("unlimaddtime", CommandUnlimAddTime);
            RegisterCommand("unlimmagnite", CommandUnlimMagnite);
            RegisterCommand("unlimwildcart", CommandUnlimWildCart);
            RegisterCommand("dayreset", CommandDayReset);
            RegisterCommand("shift", CommandShiftDays);

            // Screen metrics derived from the reported dpi, e.g. dpi 320 gives inch 160, fontSize
            // 160/3 ≈ 53.33 and textEditHeight 80. With dpi 0 the font size becomes 0, which a
            // GUIStyle treats as the default size.
            inch = Screen.dpi / 2f;
            fontSize = (int)inch / 3f;
            textEditHeight = inch / 2;

            RegisterCommand("getscore", CommandGetScore);
        }

        /// <summary>
        /// Starts a timed event of the numeric type given as the second word. A word that fails to
        /// parse leaves type at 0 because TryParse writes 0 on failure, so "startevent abc"
        /// schedules type 0.
        /// </summary>
        private static string CommandStartEvent(string[] commandInput)
        {
            int type = 0;
            if (commandInput.Length > 1)
            {
                int.TryParse(commandInput[1], out type);
            }
            else
            {
                return "USAGE: startevent [type_id]";
            }

            GameEventsHub eHub = Singleton<ApplicationContainer>.Instance.GameEventsHub;
            // Six hours expressed in ticks (10,000,000 per second), i.e. 216,000,000,000, is the
            // duration passed along with the hub's current timestamp for that type.
            TimeSpan timeSpan = TimeSpan.FromHours(6);
            eHub.ScheduleNewTimedEvent((GameEventType)type, eHub.GetCurrentTimestamp((GameEventType)type),
                timeSpan.Ticks, GameEventStatus.Scheduled);

            return "Executing StartEvent Command";
        }

        /// <summary>
        /// Force-finishes the active timed event of the given type. When none is active, nothing
        /// changes but the same confirmation text is returned.
        /// </summary>
        private static string CommandStopEvent(string[] commandInput)
        {
            int type = 0;
            if (commandInput.Length > 1)
            {
                int.TryParse(commandInput[1], out type);
            }
            else
            {
                return "USAGE: stopevent [type_id]";
            }

            GameEventsHub eventsHub = Singleton<ApplicationContainer>.Instance.GameEventsHub;
            ITimedGameEvent evt = eventsHub.FindActiveTimedEvent((GameEventType)type);
            if (evt != null)
            {
                eventsHub.ForceFinishTimedEvent(evt.Info.ID);
            }

            return "Executing StopEvent Command";
        }

        /// <summary>
        /// Takes no arguments; every timed event the hub tracks is forced to finish.
        /// </summary>
        private static string FinishEvents(string[] commandInput)
        {
            GameEventsHub eventsHub = Singleton<ApplicationContainer>.Instance.GameEventsHub;
            eventsHub.ForceFinishAllTimedEvents();
            return "Finishing Events";
        }

        /// <summary>
        /// With an argument, the same OnConsoleLoseLevel call that loselevel makes (here with 2f)
        /// is raised before the win with the parsed bonus, and an unparsable bonus becomes 0.
        /// Without an argument only the win is raised, with bonus 1500.
        /// </summary>
        private static string CommandWinLevel(string[] commandInput)
        {
            int levelBonus = 0;
            if (commandInput.Length > 1)
            {
                int.TryParse(commandInput[1], out levelBonus);
                Singleton<ApplicationContainer>.Instance.EventHolder.OnConsoleLoseLevel(2f);
                Singleton<ApplicationContainer>.Instance.EventHolder.OnWinNewLevelCommand(levelBonus);
            }
            else
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnWinNewLevelCommand(1500);
            }

            return "Executing WinLevel Command";
        }
        
        /// <summary>
        /// Requests the score for a level index, -1 when the argument is missing or not a number.
        /// Any result of the request is not shown here; only the fixed message is returned.
        /// </summary>
        private static string CommandGetScore(string[] commandInput)
        {
            int levelIndex = -1;
            if (commandInput.Length > 1)
            {
                int.TryParse(commandInput[1], out levelIndex);
            }

            Singleton<ApplicationContainer>.Instance.DataBaseHolder.PlayFabService.GetLevelScore(levelIndex);

            return "Executing GetScore Command";
        }

        /// <summary>
        /// Takes a 1-based level number and converts it to a 0-based index, so "loadlevel 5" loads
        /// index 4. The unload event is raised first, before the number is parsed and the model
        /// fetched.
        /// </summary>
        private static string CommandLoadLevel(string[] commandInput)
        {
            if (commandInput.Length < 2)
            {
                return "not enough arguments";
            }

            Singleton<ApplicationContainer>.Instance.EventHolder.OnUnloadLevel();
            LevelModel levelModel =
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelModel(
                    int.Parse(commandInput[1]) - 1);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnLevelLoad(int.Parse(commandInput[1]) - 1, levelModel, null,
                false);
            return "loading level: " + commandInput[1];
        }

        /// <summary>
        /// Closes the current tutorial step through the event holder; takes no arguments.
        /// </summary>
        private static string CommandCloseTutorial(string[] commandInput)
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCloseStepTutorial();
            return "closing current totorial step";
        }

        /// <summary>
        /// Passes the parsed count straight to the cheat handler; the reply echoes the raw word.
        /// </summary>
        private static string CommandAddHint(string[] commandInput)
        {
            if (commandInput.Length < 2)
            {
                return "not enough arguments";
            }

            Singleton<ApplicationContainer>.Instance.EventHolder.CheatAddHint(int.Parse(commandInput[1]));

            return "adding " + commandInput[1] + " hints";
        }

        /// <summary>
        /// Same shape as addhint, but the parsed count goes to OnAddWatch.
        /// </summary>
        private static string CommandAddWatch(string[] commandInput)
        {
            if (commandInput.Length < 2)
            {
                return "not enough arguments";
            }

            Singleton<ApplicationContainer>.Instance.EventHolder.OnAddWatch(int.Parse(commandInput[1]));

            return "adding " + commandInput[1] + " watches";
        }

        /// <summary>
        /// Resets boosters through the profiles container; takes no arguments.
        /// </summary>
        private static string CommandClearAllBoosters(string[] commandInput)
        {
            ProfilesContainer profileController = Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles;
            profileController.ResetAllBoosters();
            return "All Booster have been reseted";
        }

        /// <summary>
        /// Lists each pooled window by its ToString text, one per line, after a header line.
        /// </summary>
        private static string CommandPoolWindow(string[] commandInput)
        {
            string str = string.Empty;
            List<IBaseWindow> windows = Singleton<ApplicationContainer>.Instance.UIController.PoolWindowNew;
            foreach (var window in windows)
            {
                str += string.Format("<<< {0} >>> {1}", window, "\n");
            }

            return "Windows in pool: " + "\n" + str;
        }

        /// <summary>
        /// Reports the display's resolution, which can differ from the window or render size shown
        /// by getscreensize.
        /// </summary>
        private static string CommandGetResolution(string[] commandInput)
        {
            return string.Format("Resolution: W: {0}; H: {1}", Screen.currentResolution.width,
                Screen.currentResolution.height);
        }

        /// <summary>
        /// Reports the current screen width and height in pixels.
        /// </summary>
        private static string CommandGetScreenSize(string[] commandInput)
        {
            return string.Format("Size: W: {0}; H: {1}", Screen.width, Screen.height);
        }

        /// <summary>
        /// One line per resolution Unity reports as supported by the display.
        /// </summary>
        private static string CommandGetAllResolutions(string[] commandInput)
        {
            string str = string.Empty;
            Resolution[] resolutions = Screen.resolutions;
            foreach (var res in resolutions)
            {
                str += string.Format("W: {0}; H: {1} \n", res.width, res.height);
            }

            return str;
        }

        private static string CommandSetResolution(string[] commandInput)
        {
            int width, height;
            if (commandInput.Length < 2 || !int.TryParse(commandInput[1], out width) ||
                !int.TryParse(commandInput[2], out height))
            {
                return "invalid arguments";
            }

            Screen.SetResolution(width, height, Screen.fullScreen);
            return string.Format("set resolution {0}x{1}", width, height);
        }

        /// <summary>
        /// Sets the star count from the second word, parsed with int.Parse.
        /// </summary>
        private static string CommandSetStarCountForStarBulding(string[] commandInput)
        {
            if (commandInput.Length < 2)
            {
                return
                    "not enough arguments";
            }

            Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.SetStarCount(
                int.Parse(commandInput[1]));

            return "Executing SetStarCount Command";
        }


        /// <summary>
        /// "on" adds and "off" removes a testing charge for every value of MotivationTriggerType;
        /// the word is lower-cased first, so "ON" also works.
        /// </summary>
        private static string CommandTestCharge(string[] commandInput)
        {
            if (commandInput.Length < 2)
            {
                return "not enough arguments";
            }

            var mode = commandInput[1].ToLower();
            switch (mode)
            {
                case "on":
                    foreach (MotivationTriggerType _type in Enum.GetValues(typeof(MotivationTriggerType)))
                    {
                        Singleton<ApplicationContainer>.Instance.MotivationADSHolder
                            .MotivationTriggerAddTestingCharge(_type);
                    }

                    return "Testing charge is on";
                case "off":
                    foreach (MotivationTriggerType _type in Enum.GetValues(typeof(MotivationTriggerType)))
                    {
                        Singleton<ApplicationContainer>.Instance.MotivationADSHolder
                            .MotivationTriggerRemoveTestingCharge(_type);
                    }

                    return "Testing charge is off";
                default:
                    return "syntax error. Unknown word " + commandInput[1];
            }
        }

        /// <summary>
        /// Switches interstitial ads on or off; like testcharge, the mode word is case-insensitive
        /// and any other word is reported as unknown.
        /// </summary>
        private static string CommandSwitchInterstitial(string[] commandInput)
        {
            if (commandInput.Length < 2)
            {
                return "not enough arguments";
            }

            var mode = commandInput[1].ToLower();
            switch (mode)
            {
                case "on":
                    Singleton<ApplicationContainer>.Instance.ADSController.SwitchInterstitial(true);

                    return "Interstitial is on";
                case "off":
                    Singleton<ApplicationContainer>.Instance.ADSController.SwitchInterstitial(false);

                    return "Interstitial is off";
                default:
                    return "syntax error. Unknown word " + commandInput[1];
            }
        }

        /// <summary>
        /// Enables the unlimited add-time booster by passing 2 to SetTimeUnlimBoost; the unit of
        /// that value is defined by UnlimBoostHub.
        /// </summary>
        private static string CommandUnlimAddTime(string[] commandInput)
        {
            Singleton<ApplicationContainer>.Instance.UnlimBoostHub.SetTimeUnlimBoost<IUnlimAddTime>(2);
            return "Unlim Add Time Enable";
        }

        /// <summary>
        /// Same as unlimaddtime, for the IUnlimMagnet booster.
        /// </summary>
        private static string CommandUnlimMagnite(string[] commandInput)
        {
            Singleton<ApplicationContainer>.Instance.UnlimBoostHub.SetTimeUnlimBoost<IUnlimMagnet>(2);
            return "Unlim Magnite Enable";
        }

        /// <summary>
        /// Same as unlimaddtime, for the IUnlimWildCard booster.
        /// </summary>
        private static string CommandUnlimWildCart(string[] commandInput)
        {
            Singleton<ApplicationContainer>.Instance.UnlimBoostHub.SetTimeUnlimBoost<IUnlimWildCard>(2);
            return "Unlim WildCart Enable";
        }

        /// <summary>
        /// Deletes the stored last-visit key of the daily calendar reward from the game state.
        /// </summary>
        private static string CommandDayReset(string[] commandInput)
        {
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState
                .RemoveState(Singleton<ApplicationContainer>.Instance.GlobalConst.DAILY_CALENDAR_REWARD_LAST_VISIT_DATETIME_KEY);

            return "Daily rewards resetted";
        }

        /// <summary>
        /// Restores energy through the energy controller; takes no arguments.
        /// </summary>
        private static string CommandRestoreEnergy(string[] commandInput)
        {
            Singleton<ApplicationContainer>.Instance.EnergyController.RestoreEnergy();
            return "energy restored";
        }

        /// <summary>
        /// Reads the energy count from the second word with int.Parse and applies it as the new
        /// energy count.
        /// </summary>
        private static string CammandSetEnergy(string[] commandImput)
        {
            int setEnergy = int.Parse(commandImput[1]);
            Singleton<ApplicationContainer>.Instance.EnergyController.SetEnergyCount(setEnergy);
            return "set energy " + setEnergy.ToString();
        }

        /// <summary>
        /// Adds the parsed number of crystals to the profile.
        /// </summary>
        private static string CommandAddCrystal(string[] commandInput)
        {
            if (commandInput.Length < 2)
            {
                return
                    "not enough arguments";
            }

            Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.AddCrystal(int.Parse(commandInput[1]));

            return "Executing AddCrystal Command";
        }

        /// <summary>
        /// Reads the current profile's CristalCount and debits exactly that amount.
        /// </summary>
        private static string CommandSpendAllCrystal(string[] commandInput)
        {
            int cristalCount = Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.CristalCount;
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.DebitCrystal(cristalCount);

            return "Executing SpendAllCrystal Command";
        }

        /// <summary>
        /// Calls OnConsoleLoseLevel with 5f; the reply text describes it as 5 seconds until the
        /// level ends.
        /// </summary>
        private static string CommandLoseLevel(string[] commandInput)
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnConsoleLoseLevel(5f);
            return "Set 5s to end level.";
        }

        /// <summary>
        /// Needs two floats. The non-short-circuit &amp; runs both TryParse calls, and both must
        /// succeed: "setminmaxzoom 2 x" answers "Wrong input". float.TryParse uses the current
        /// culture, so the decimal separator accepted depends on the device locale.
        /// </summary>
        private static string CommandSetMinMaxZoom(string[] commandInput)
        {
            if (commandInput.Length < 3)
            {
                return "Not enough arguments";
            }

            float min;
            float max;

            if (float.TryParse(commandInput[1], out min) & float.TryParse(commandInput[2], out max))
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.SetCameraMinMaxZoom(min, max);
                return "Executing command";
            }
            else
            {
                return "Wrong input";
            }
        }

        /// <summary>
        /// Same parsing rules as setminmaxzoom; both speeds must parse before the camera is
        /// changed.
        /// </summary>
        private static string CommandSetPanSpeedXY(string[] commandInput)
        {
            if (commandInput.Length < 3)
            {
                return "Not enough arguments";
            }

            float x;
            float y;

            if (float.TryParse(commandInput[1], out x) & float.TryParse(commandInput[2], out y))
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.SetCameraPanSpeedXY(x, y);
                return "Executing command";
            }
            else
            {
                return "Wrong input";
            }
        }

        /// <summary>
        /// Single float argument parsed with the current culture; the camera is left unchanged when
        /// parsing fails.
        /// </summary>
        private static string CommandSetZoomSpeed(string[] commandInput)
        {
            if (commandInput.Length < 2)
            {
                return "Not enough arguments";
            }

            float speed;

            if (float.TryParse(commandInput[1], out speed))
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.SetCameraZoomSpeed(speed);
                return "Executing command";
            }
            else
            {
                return "Wrong input";
            }
        }

        /// <summary>
        /// Same pattern as setzoomspeed, applied to the camera deceleration rate.
        /// </summary>
        private static string CommandSetDecelerationRate(string[] commandInput)
        {
            if (commandInput.Length < 2)
            {
                return "Not enough arguments";
            }

            float value;

            if (float.TryParse(commandInput[1], out value))
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.SetCameraDecelerationRate(value);
                return "Executing command";
            }
            else
            {
                return "Wrong input";
            }
        }

        /// <summary>
        /// Passes the raw word to the handler and appends it with no space, so "halloween on"
        /// replies "Helloweenon".
        /// </summary>
        private static string CommandSetHelloweenOnOff(string[] commandInput)
        {
            if (commandInput.Length < 2)
            {
                return "Not enough arguments";
            }

            Singleton<ApplicationContainer>.Instance.EventHolder.OnHelloweenActive(commandInput[1]);

            return "Helloween" + commandInput[1];
        }

        /// <summary>
        /// Generates the requested number of personal offers one at a time, and after each reads
        /// back the stored last-offer JSON, separating entries with a blank line. A count of 0 or
        /// less returns an empty string.
        /// </summary>
        private static string CommandOffer(string[] commandInput)
        {
            if (commandInput.Length < 2)
            {
                return "Not enough arguments";
            }

            int amount = int.Parse(commandInput[1]);
            string output = "";

            for (int i = 0; i < amount; i++)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.GenerateNextPersonalOffer();
                output += Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState
                    .GetStateStringValue(Singleton<ApplicationContainer>.Instance.GlobalConst
                        .PERSONAL_OFFER_LAST_OFFER_JSON) + "\n\n";
            }

            return output;
        }

        /// <summary>
        /// Passes 5f to EnergyUnlimActivateInMinutes; takes no arguments.
        /// </summary>
        private static string CommandSetUnlimEnergy(string[] commandInput)
        {
            Singleton<ApplicationContainer>.Instance.EnergyController.EnergyUnlimActivateInMinutes(5f);
            return "Set Unlim Energy 5min";
        }

        /// <summary>
        /// Trims the group word and reports whether the feature config manager accepted it.
        /// </summary>
        private static string CommandChangeExperimentGroup(string[] commandInput)
        {
            if (commandInput.Length < 2)
            {
                return "Not enough arguments";
            }

            var group = commandInput[1].Trim();

            if (Singleton<ApplicationContainer>.Instance.FeatureConfigManager.ChangeExperimentGroup(group))
            {
                return "Changed experiment group to " + group;
            }
            else
            {
                return "Error. Group " + group + " was not found in available groups";
            }
        }

        // Debug command.
        private static string CommandTestPurchases(string[] commandInput)
        {
            // Products in this list are skipped by the chain below.
            var excludeProducts = new List<ProductID>
            {
                ProductID.HalloweenOffer,
                ProductID.HelloweenCrystalExclusiveOffer_1,
                ProductID.HelloweenCrystalExclusiveOffer_2,
                ProductID.HelloweenCrystalExclusiveOffer_3,
                ProductID.NewYearOffer,
                ProductID.NewYearCrystalExclusiveOffer_1,
                ProductID.NewYearCrystalExclusiveOffer_2,
                ProductID.NewYearCrystalExclusiveOffer_3
            };

            // Each action buys one product and passes the action for the next included product as
            // its callback, so the purchases form a chain started from the first entry.
            var buyFunctionsChain = new List<Action>();
            var products = Singleton<ApplicationContainer>.Instance.PurchaseController.ProductData;
            // The chain is empty on the first included product and First() on an empty list throws
            // InvalidOperationException; this flag gives that product a null callback instead.
            bool isFirstPurchaseResult = true;

            // Walking backwards and inserting at index 0 keeps the chain in product order. For
            // products A, B, C with B excluded: C gets callback null, then A gets the action for
            // C, giving [buy A→C, buy C].
            for (int i = products.Count - 1; i >= 0; i--)
            {
                if (!excludeProducts.Contains(products[i].ProductID))
                {
                    var elementAction = isFirstPurchaseResult ? null : buyFunctionsChain.First();
                    isFirstPurchaseResult = false;
                    // A for loop shares one i across all iterations, so the lambda needs its own
                    // copy or every action would read i's final value -1.
                    var cachedIndex = i;

                    buyFunctionsChain.Insert(0, () =>
                    {
                        Singleton<ApplicationContainer>.Instance.PurchaseService.BuyProductID(products[cachedIndex].ProductID,
                            elementAction, isTestMode: true);
                    });
                }
            }

            // With no included products the chain is empty and nothing is bought.
            if (buyFunctionsChain.Count > 0)
            {
                buyFunctionsChain.First().Invoke();
            }

            return "Products test executed";
        }

        private static string CommandShowMediationDebugger(string[] commandInput)
        {
            return "Showing mediation debugger";
        }

        /// <summary>
        /// Removes the game state entry stored under the double-heap tutorial key.
        /// </summary>
        private static string CommandDeleteStateTutorialHeap(string[] commandInput)
        {
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState
                .RemoveState(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_DOUBLEHEAP);
            return "Complete";
        }

        /// <summary>
        /// Shifts the server date by the given number of days, reading the server and daily-offer
        /// dates before and after, then raises OnDateShift so listeners see the already-shifted
        /// date. The time zone shown is the calendar's minute offset divided by 60.
        /// </summary>
        private static string CommandShiftDays(string[] commandInput)
        {
            if (commandInput.Length < 2)
            {
                return "Not enough arguments";
            }

            var days = int.Parse(commandInput[1]);

            var serverDateBefore = Singleton<ApplicationContainer>.Instance.NTPDate.Date;
            var dailyOfferBefore = Singleton<ApplicationContainer>.Instance.DailyRewardOfferController.CalendarRewardController.GetActualDate();
            var timeZone = Singleton<ApplicationContainer>.Instance.DailyRewardOfferController.CalendarRewardController.DateOffsetMins / 60;

            Singleton<ApplicationContainer>.Instance.NTPDate.SetDateShift(days);

            var serverDateAfter = Singleton<ApplicationContainer>.Instance.NTPDate.Date;
            var dailyOfferAfter = Singleton<ApplicationContainer>.Instance.DailyRewardOfferController.CalendarRewardController.GetActualDate();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnDateShift();

            return $"Shift actual date for {days} days.\n" +
                   $"Server date. before shift: {serverDateBefore}, after shift: {serverDateAfter} \n" +
                   $"Daily offer date. before shift: {dailyOfferBefore}, after shift: {dailyOfferAfter}. Local time zone: {timeZone} \n";
        }

        /// <summary>
        /// Does nothing outside debug mode. Input.inputString holds only this frame's typed
        /// characters, so the toggle fires only when a backtick or tilde is the sole character;
        /// hiding also discards half-typed input.
        /// </summary>
        public void Update()
        {
            if (!Singleton<ApplicationContainer>.Instance.IsDebugMode)
            {
                return;
            }
            // if you have other input system, you need to find the keycode of the tilde key
            if (Input.inputString == "`" || Input.inputString == "~")
            {
                s_visible = !s_visible;
                if (!s_visible)
                {
                    m_command = string.Empty;
                }
            }

            if (s_visible)
            {
                ProcessKeyboard();
            }
        }

        /// <summary>
        /// Only sets the static flag, and only while an instance exists; Update and OnGUI then show
        /// or hide it.
        /// </summary>
        public static void Show()
        {
            if (s_instance != null)
            {
                visible = true;
            }
        }

        /// <summary>
        /// Mirror of Show; the typed text is kept, unlike the key toggle in Update.
        /// </summary>
        public static void Hide()
        {
            if (s_instance != null)
            {
                visible = false;
            }
        }

        /// <summary>
        /// Reads keys while the console is visible. Enter runs the current line, and Up and Down
        /// walk the history. With history [a, b] and anchor 2: Up shows "b", Up again "a", a third
        /// Up does nothing, Down shows "b", and Down again clears the field.
        /// </summary>
        private void ProcessKeyboard()
        {
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                // GUILayout clamps the scroll offset to its content, so float.MaxValue scrolls the
                // output to the bottom.
                m_scrollPosition.y = float.MaxValue;

                // Only a completely empty line is ignored; a line of spaces still runs and splits
                // into empty words, giving "command not found".
                if (m_command != string.Empty)
                {
                    Log(m_command);
                    // добавляет ввод в историю команд(возможно потребуется отключить)
                    if (m_commandHistory.Count == 0 || m_commandHistory[m_commandHistory.Count - 1] != m_command)
                    {
                        m_commandHistory.Add(m_command);
                    }

                    // passing the command for processing
                    string executionResult = ExecuteCommand(m_command);
                    // The result is logged after the echoed command, so each call's reply appears
                    // under its input.
                    Log(executionResult);
                    m_command = string.Empty;

                    // Resets the anchor past the newest entry so the next Up starts from the
                    // latest command.
                    m_commandHistoryAnchor = m_commandHistory.Count;
                }
            }

            if (Input.GetKeyDown(KeyCode.UpArrow) && m_commandHistoryAnchor > 0)
            {
                m_commandHistoryAnchor--;
                m_command = m_commandHistory[m_commandHistoryAnchor];
            }

            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                m_commandHistoryAnchor++;
                // Moving past the newest entry clamps the anchor to Count and clears the field,
                // giving a blank prompt.
                if (m_commandHistoryAnchor >= m_commandHistory.Count)
                {
                    m_commandHistoryAnchor = m_commandHistory.Count;
                    m_command = "";
                }
                else
                {
                    m_command = m_commandHistory[m_commandHistoryAnchor];
                }
            }
        }

        /// <summary>
        /// Fetches the TextEditor state of the control with keyboard focus and moves its caret to
        /// the end, so typing continues after text replaced by Tab completion.
        /// </summary>
        private void _MoveCursorToEndOfLine()
        {
            TextEditor editor =
                (TextEditor)GUIUtility.GetStateObject(typeof(TextEditor), GUIUtility.keyboardControl);
            if (editor != null)
            {
                editor.MoveLineEnd();
            }
        }

        /// <summary>
        /// Returns false, so in OnGUI completion and caret moves are triggered only by the Tab key.
        /// </summary>
        private bool IsNeedMobileTextHint()
        {
            return false;
        }

        /// <summary>
        /// Draws the console only while visible.
        /// </summary>
        private void OnGUI()
        {
            if (!s_visible)
            {
                return;
            }

            // With this false, keys pressed while the text field has focus still reach
            // Input.GetKeyDown, which ProcessKeyboard needs for Enter and the arrows.
            Input.eatKeyPressOnTextFieldFocus = false;

            // Window 0 spans the full width and top half of the screen; its contents come from
            // ConsoleWindow.
            GUILayout.Window(0, new Rect(0, 0, Screen.width, Screen.height / 2), ConsoleWindow, "");

            // catch autocomplete when typing
            if (Input.GetKeyDown(KeyCode.Tab) || IsNeedMobileTextHint())
            {
                // Replaces the input with the first registered name, in dictionary enumeration
                // order, that starts with the lower-cased input, plus a trailing space. With names
                // enumerated in registration order, "set" becomes "setfps ", and an empty input
                // matches the first name.
                foreach (string command in m_registeredCommands.Keys)
                {
                    if (String.Compare(command, 0, m_command.ToLower(), 0, m_command.Length) == 0)
                    {
                        m_command = command + " ";
                        break;
                    }
                }
            }

            // The caret move is done on Tab release, after the completed text has been put into
            // the field.
            if (Input.GetKeyUp(KeyCode.Tab) || IsNeedMobileTextHint())
            {
                _MoveCursorToEndOfLine();
            }
        }

        /// <summary>
        /// Appends one line, scrolls to the bottom and drops the oldest entries beyond 100. A
        /// multi-line result such as help output counts as a single entry.
        /// </summary>
        public void Log(string str)
        {
            m_output.Enqueue(str + "\n");
            m_scrollPosition.y = float.MaxValue;

            while (m_output.Count > 100)
            {
                m_output.Dequeue();
            }
        }

        /// <summary>
        /// Static entry point: writes to the live console when one exists, else buffers for Awake.
        /// Each message is also sent to Unity's log with a "[Console] " prefix.
        /// </summary>
        public static void LOG(string str)
        {
            if (s_instance != null)
            {
                s_instance.Log(str);
            }
            else
            {
                s_preinitLog += (str + "\n");
            }

            Debug.Log("[Console] " + str);
        }

        /// <summary>
        /// Empties the output queue; history and input are not touched.
        /// </summary>
        public void Clear()
        {
            m_output.Clear();
        }

        /// <summary>
        /// Splits on single spaces, so "loadlevel  5" yields an empty second word. The first word
        /// is lower-cased and compared to every lower-cased key, so "SPENDALLCRYSTALS" matches
        /// "spendAllcrystals". Handlers receive the full array and read parameters from index 1;
        /// exceptions they throw are not caught here.
        /// </summary>
        private string ExecuteCommand(string commandString)
        {
            string[] args = commandString.Split(' ');
            string command = args[0].ToLower();

            foreach (string c in m_registeredCommands.Keys)
            {
                if (command == c.ToLower())
                {
                    return m_registeredCommands[c].handler(args);
                }
            }

            return "command not found";
        }

        /// <summary>
        /// Wraps the handler in a ConsoleController.Command and stores it under the exact name
        /// given; lookup case is handled later by ExecuteCommand.
        /// </summary>
        public static void RegisterCommand(string command, CommandHandler handler, string[] paramCandidates = null,
            bool multipleArgs = false)
        {
            ConsoleController.Command cmd = new ConsoleController.Command();
            cmd.handler = handler;
            m_registeredCommands.Add(command, cmd);
        }

        /// <summary>
        /// Clears the output. The empty string returned is still logged by ProcessKeyboard as one
        /// blank line.
        /// </summary>
        private string CommandClr(string[] commandParams)
        {
            m_output.Clear();

            return "";
        }

        /// <summary>
        /// Returns a message only; it does not close the console or the application.
        /// </summary>
        private string CommandExit(string[] commandParams)
        {
            return "exiting";
        }

        private string CommandNoSound(string[] commandParams)
        {
            return "";
        }

        /// <summary>
        /// Lists every registered name, one per line, in dictionary enumeration order.
        /// </summary>
        private string CommandHelp(string[] commandParams)
        {
            string helpSrt = "Registered commands:\n";
            foreach (string c in m_registeredCommands.Keys)
            {
                helpSrt += c + "\n";
            }

            return helpSrt;
        }

        /// <summary>
        /// "setfps -1" turns vSync back on and sets targetFrameRate to -1 (platform default). Any
        /// other number turns vSync off, because Unity ignores targetFrameRate while vSyncCount is
        /// above 0, so "setfps 30" aims for 30 frames per second.
        /// </summary>
        private static string CommandSetTargetFPS(string[] commandInput)
        {
            int fps = -1;
            if (int.TryParse(commandInput[1], out fps))
            {
                QualitySettings.vSyncCount = fps != -1 ? 0 : 1;
                UnityEngine.Application.targetFrameRate = fps;
            }
            else
            {
                return "Argument error";
            }

            return "Target FPS changed";
        }

        /// <summary>
        /// Lists every Transform Unity's FindObjectsOfType returns (active objects) whose depth
        /// does not exceed the argument. Root objects have depth 1, so "hierarchy 1" lists only
        /// roots, and 0 or a negative number lists nothing.
        /// </summary>
        private static string CommandObjectsTree(string[] commandInput)
        {
            string info = string.Empty;

            int depth = -1;
            if (int.TryParse(commandInput[1], out depth))
            {
                Object[] allTransforms = FindObjectsOfType(typeof(Transform));

                // Need stable order of the entries.
                SortedList<string, string> tree = new SortedList<string, string>();

                foreach (var transformObj in allTransforms)
                {
                    Transform localTransform = transformObj as Transform;

                    if (localTransform != null)
                    {
                        // Walks from the object up to its root. The key is built leaf first, e.g.
                        // "Button>Panel>Canvas", and the name gains one tab per level.
                        int localDepth = 0;
                        Transform parentTransform = localTransform;
                        string strFullName = string.Empty;
                        string strName = parentTransform.name;

                        do
                        {
                            localDepth++;  //Count depth

                            strFullName += ">" + parentTransform.name;
                            strName = '\t' + strName;

                            parentTransform = parentTransform.parent;

                        } while (parentTransform != null);

                        // Because keys start with the object's own name, sorting groups entries by
                        // that name, not by parent, so children are not printed under their
                        // parents.
                        if (depth >= localDepth)
                        {
                            strFullName = strFullName.Remove(0, 1); //Remove '>' in begin
                            strName = strName.Remove(0, 1); //Remove '\t' in begin

                            // Objects with the same name path share one entry, one line each. The
                            // sorted keys give the same output order on every call.
                            if (tree.ContainsKey(strFullName))
                            {
                                tree[strFullName] += '\n' + strName;
                            }
                            else
                            {
                                tree.Add(strFullName, strName);
                            }
                        }

                    }
                }

                foreach (var lineInfo in tree.Values)
                {
                    info += lineInfo + '\n';
                }
            }
            else
            {
                info = "Incorrect parameter, it must be positive integer";
            }

            return info;
        }

        /// <summary>
        /// Rebuilds the whole output text from the queue on every GUI pass, then lays out the
        /// scroll view, the label and the input field.
        /// </summary>
        private void ConsoleWindow(int windowID)
        {
            string text = "";

            foreach (string s in m_output.ToArray())
            {
                text += s;
            }

            // Scrollbar widths are 4% of the screen width, so the bar stays usable on touch
            // screens.
            GUI.skin.verticalScrollbar.fixedWidth = Screen.width * .04f;
            GUI.skin.verticalScrollbarThumb.fixedWidth = Screen.width * .04f;
            m_scrollPosition = GUILayout.BeginScrollView(m_scrollPosition,
                GUILayout.MaxWidth(Screen.width - 20),
                GUILayout.Height((Screen.height / 2) + 20));
            // Changes the shared skin's label style, so other IMGUI labels drawn with this skin
            // also become size 30 bold.
            GUIStyle labelStyle = GUI.skin.GetStyle("label");
            labelStyle.fontSize = 30;
            labelStyle.fontStyle = FontStyle.Bold;
            GUILayout.Label(text, GUILayout.MaxWidth(Screen.width - 20));
            GUILayout.EndScrollView();
            // Names the next control so FocusControl below can target the input field.
            GUI.SetNextControlName("consoleInputField");

            // Using style to show white text in input textField
            GUIStyle style = new GUIStyle(GUI.skin.textField);
            style.fontSize = (int)fontSize;
            style.normal.textColor = Color.white;

            // Placed 20 pixels above the bottom of the half-screen window. On a 1080x1920 screen
            // the rect is (10, 940, 1060, 960); the returned text becomes the new m_command.
            m_command = GUI.TextField(
                new Rect(10, Screen.height / 2 - 20,
                    Screen.width - 20,
                    (Screen.height / 2)), m_command, style);

            // Focusing the window and field on every pass keeps keystrokes going into the input
            // without a click.
            GUI.FocusWindow(windowID);
            GUI.FocusControl("consoleInputField");
        }

        private float inch;
        private float textEditHeight;
        /// <summary>
        /// Set from the screen dpi in Start and truncated to an int for the input field style.
        /// </summary>
        private float fontSize;
    }
}
