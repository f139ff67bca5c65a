// Stand-in for the Unity engine (SystemInfo, QualitySettings, Caching, Ping): a device with no network.
using System;
using System.IO;

namespace UnityEngine
{
    public static class SystemInfo
    {
        static string s_Id;

        public static string deviceModel => "Stand-in device";

        // a stable id, kept in the player-data folder
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_Id != null) return s_Id;
                string file = Path.Combine(Application.persistentDataPath, "device-id");
                if (File.Exists(file)) s_Id = File.ReadAllText(file).Trim();
                if (string.IsNullOrEmpty(s_Id))
                {
                    s_Id = Guid.NewGuid().ToString("N");
                    File.WriteAllText(file, s_Id);
                }
                return s_Id;
            }
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public struct Cache
    {
        public long spaceFree
        {
            get
            {
                try { return new DriveInfo(Application.persistentDataPath).AvailableFreeSpace; }
                catch (Exception) { return 0L; }
            }
        }
    }

    public static class Caching
    {
        public static Cache currentCacheForWriting => new Cache();
    }

    // with no network, a ping never answers
    public sealed class Ping
    {
        public Ping(string address) { }
        public bool isDone => false;
        public void DestroyPing() { }
    }
}
