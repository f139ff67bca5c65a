// Stand-in for the Unity engine (SystemInfo, QualitySettings, Caching, Ping): a device on a local network.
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

    // an ICMP echo to the address; done when its reply comes (a ping that gets no reply is never done). The frames' clock
    // is not the wall's, so the echo is waited for here, up to the second of real time that a caller gives a ping.
    public sealed class Ping
    {
        readonly bool m_Done;

        public Ping(string address)
        {
            try
            {
                using (var ping = new System.Net.NetworkInformation.Ping())
                    m_Done = ping.Send(address, 1000).Status == System.Net.NetworkInformation.IPStatus.Success;
            }
            catch (System.Net.NetworkInformation.PingException) { }
        }

        public bool isDone => m_Done;

        public void DestroyPing() { }
    }
}
