// Stand-in for the Unity engine (UnityEngine.Application): a player on a device on a local network, its data in the player-data folder the host names.
namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11 }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        /// <summary>
        /// Fixed at Android here, as the next three are fixed too; Unity reports the real platform
        /// and state.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static string version => "1.0.0";
        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>src/Assets, found like the Resources folder.</summary>
        public static string dataPath => System.IO.Path.GetDirectoryName(Resources.Root);

        public static string streamingAssetsPath => Resources.FindAssetsFolder("StreamingAssets");

        /// <summary>
        /// Only logs here, as Quit below does; Unity opens the URL and quits the player.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        public static void Quit() => Debug.Log("Application.Quit");

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        static string s_PersistentDataPath;

        /// <summary>The player-data folder: PLAYER_DATA in the environment, else .player-data/ under the working folder (created).</summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    string path = System.Environment.GetEnvironmentVariable("PLAYER_DATA");
                    if (string.IsNullOrEmpty(path)) path = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), ".player-data");
                    s_PersistentDataPath = System.IO.Path.GetFullPath(path);
                }
                System.IO.Directory.CreateDirectory(s_PersistentDataPath);
                return s_PersistentDataPath;
            }
        }

        internal static void RaiseLog(string text, LogType type)
        {
            if (logMessageReceived == null) return;
            string stack = type == LogType.Log ? "" : System.Environment.StackTrace;
            logMessageReceived(text, stack, type);
        }
    }
}
