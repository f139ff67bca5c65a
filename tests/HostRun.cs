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
/// screen's tip (the runtime finds the hook by this name, outside any namespace).</summary>
static class StartupHook
{
    public static void Initialize()
    {
        FieldInfo source = typeof(AudioController).GetField("m_musikSource", BindingFlags.NonPublic | BindingFlags.Instance);
        FieldInfo tips = typeof(LoadingScreen).GetField("m_tips", BindingFlags.NonPublic | BindingFlags.Instance);
        float volume = -1;
        string tip = null;
        EngineLoop.AfterLateUpdate += () =>
        {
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
