using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using Assets.Scripts.UI.Panel.LoadingScreen;
using AudioSource = UnityEngine.AudioSource;
using EngineLoop = UnityEngine.EngineLoop;
using ApplicationContainer = Assets.Scripts.System.Application.ApplicationContainer;

namespace Tests
{
    /// <summary>
    /// One run of the game as a player starts it: the host program in a process of its own, with a player-data folder
    /// of its own that a later run can take over, so that every run starts from a fresh engine.
    /// </summary>
    public sealed class HostRun
    {
        public string Log { get; private set; }
        public string PlayerData { get; }

        /// <summary>The run's settings (the environment's values that the host reads), such as DEBUG_BUILD.</summary>
        public Dictionary<string, string> Settings { get; } = new Dictionary<string, string>();

        public HostRun(string playerData = null)
        {
            PlayerData = playerData ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>A later session of the player whose data it copies.</summary>
        public static HostRun Later(string playerData)
        {
            var run = new HostRun();
            Directory.CreateDirectory(run.PlayerData);
            foreach (string file in Directory.GetFiles(playerData))
                File.Copy(file, Path.Combine(run.PlayerData, Path.GetFileName(file)));
            return run;
        }

        /// <summary>A later session of the player whose data it copies, with the given values saved in the profile (keys without
        /// the profile's prefix), as the game saves them.</summary>
        public static HostRun Later(string playerData, IEnumerable<(string key, object value)> saved)
        {
            var run = Later(playerData);
            string prefsFile = Path.Combine(run.PlayerData, "PlayerPrefs.json");
            JObject prefs = JObject.Parse(File.ReadAllText(prefsFile));
            string profile = prefs.Properties().First(p => p.Name.EndsWith("_count_enter_game")).Name.Substring(0, 33);
            foreach (var (key, value) in saved)
                prefs[profile + key] = JToken.FromObject(value);
            File.WriteAllText(prefsFile, prefs.ToString());
            return run;
        }

        /// <summary>The progress as the game saves it when the player has completed the levels from the first given up to the
        /// level count given, and sees the next one unlocked.</summary>
        public static IEnumerable<(string key, object value)> LevelsDone(int first, int levels) =>
            Enumerable.Range(first, levels - first)
                .SelectMany(i => new (string, object)[] { ("level_score_" + i, 1000f), ("lcomplete_score_" + i, 1000f), ("anim_anlock_played__" + i, 1) })
                .Concat(new (string, object)[] { ("anim_anlock_played__" + levels, 1), ("level_count_complite", levels), ("last_completed_level_index", levels - 1) });

        /// <summary>The first chapter's puzzle, its eleven pieces placed, and the second chapter begun (its map and story), as the
        /// game saves them.</summary>
        public static readonly (string key, object value)[] SecondChapterBegun = Enumerable.Range(0, 11).Select(i => "puzzle_placed_0_" + i)
            .Concat(new[] { "current_puzzle_complete_chapter0", "current_chapter_1", "current_map_1", "history_begin_1" })
            .Select(key => (key, (object)1)).Prepend(("puzzles_0", 11)).ToArray();

        /// <summary>The feature config that the game's server sends, as the game keeps a downloaded one in the player's data, with
        /// the given settings (each an attribute and its value).</summary>
        public HostRun WithServerFeatureConfig(params string[] settings) =>
            WithServerConfig("feature_config.xml", "<feature_config>\n  <setting configName=\"Experiment\"/>\n"
                + string.Concat(settings.Select(setting => "  <setting " + setting + "/>\n")) + "</feature_config>\n");

        /// <summary>A config file that the game's server sends, by its name, as the game keeps a downloaded one in the player's data.</summary>
        public HostRun WithServerConfig(string file, string text)
        {
            string configs = Directory.CreateDirectory(Path.Combine(PlayerData, "Scenario", "Configs", "Features", "Experiment", "NotPaying")).FullName;
            File.WriteAllText(Path.Combine(configs, file), text);
            return this;
        }

        /// <summary>Runs the given number of frames, tapping the named buttons in order, and keeps the log.</summary>
        public HostRun Run(int frames, params string[] taps)
        {
            string host = Path.Combine(AppContext.BaseDirectory, "Host.dll");
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false, WorkingDirectory = RepositoryRoot() };
            start.ArgumentList.Add(host);
            start.ArgumentList.Add(frames.ToString());
            foreach (string tap in taps)
                start.ArgumentList.Add(tap);
            start.Environment["PLAYER_DATA"] = PlayerData;
            start.Environment["PING_ADDRESS"] = "127.0.0.1";   // this machine answers the game's ping
            foreach (var setting in Settings)
                start.Environment[setting.Key] = setting.Value;
            using (Process process = Process.Start(start))
            {
                var error = process.StandardError.ReadToEndAsync();
                Log = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Log += error.Result;
            }
            return this;
        }

        // the game reads its data files from src/Assets under the working folder, as the README's start command runs it
        static string RepositoryRoot([CallerFilePath] string source = null) => Path.GetDirectoryName(Path.GetDirectoryName(source));

        public IEnumerable<string> Exceptions => Log.Split('\n').Where(l => l.StartsWith("Exception:") || l.StartsWith("Unhandled exception"));

        /// <summary>What the game saved in PlayerPrefs, by key without the profile's prefix.</summary>
        public Dictionary<string, string> Saved
        {
            get
            {
                string file = Path.Combine(PlayerData, "PlayerPrefs.json");
                var saved = new Dictionary<string, string>();
                if (!File.Exists(file))
                    return saved;
                foreach (var pair in JObject.Parse(File.ReadAllText(file)))
                    saved[pair.Key.IndexOf('_') == 32 ? pair.Key.Substring(33) : pair.Key] = pair.Value.ToString();
                return saved;
            }
        }
    }
}

/// <summary>Loaded into the host's process by the runtime's startup hook (DOTNET_STARTUP_HOOKS): writes to the log what a
/// player sees or hears and the host does not print, as a frame changes it: the engine's music volume and the loading
/// screen's tip (the runtime finds the hook by this name, outside any namespace). With the setting CONNECTION_LOST
/// ("text;frames"), the log line holding that text takes the connection away for that many frames: the game's ping goes
/// to the loopback's broadcast address, which no ping reaches.</summary>
static class StartupHook
{
    public static void Initialize()
    {
        FieldInfo source = typeof(AudioController).GetField("m_musikSource", BindingFlags.NonPublic | BindingFlags.Instance);
        FieldInfo tips = typeof(LoadingScreen).GetField("m_tips", BindingFlags.NonPublic | BindingFlags.Instance);
        float volume = -1;
        string tip = null;
        FieldInfo ping = typeof(ApplicationContainer).GetField("m_pingAddress", BindingFlags.NonPublic | BindingFlags.Instance);
        string[] lost = Environment.GetEnvironmentVariable("CONNECTION_LOST")?.Split(';');
        string address = null;
        int back = -1;
        UnityEngine.Application.logMessageReceived += (text, stack, type) =>
        {
            if (lost != null && back < 0 && text.Contains(lost[0]))
            {
                back = UnityEngine.Time.frameCount + int.Parse(lost[1]);
                address = (string)ping.GetValue(Singleton<ApplicationContainer>.Instance);
                ping.SetValue(Singleton<ApplicationContainer>.Instance, "127.255.255.255");
                UnityEngine.Debug.Log("Connection lost");
            }
        };
        EngineLoop.AfterLateUpdate += () =>
        {
            if (address != null && UnityEngine.Time.frameCount >= back)
            {
                ping.SetValue(Singleton<ApplicationContainer>.Instance, address);
                address = null;
                UnityEngine.Debug.Log("Connection back");
            }
            if (Singleton<ApplicationContainer>.Instance?.AudioController is AudioController audio && ((AudioSource)source.GetValue(audio)).volume != volume)
            {
                volume = ((AudioSource)source.GetValue(audio)).volume;
                UnityEngine.Debug.Log("Music volume: " + volume.ToString(CultureInfo.InvariantCulture));
            }
            if (UnityEngine.Object.FindObjectOfType<LoadingScreen>() is LoadingScreen screen && screen.gameObject.activeInHierarchy && ((TMPro.TextMeshProUGUI)tips.GetValue(screen)).text != tip)
            {
                tip = ((TMPro.TextMeshProUGUI)tips.GetValue(screen)).text;
                UnityEngine.Debug.Log("Loading tip: " + tip);
            }
        };
    }
}
