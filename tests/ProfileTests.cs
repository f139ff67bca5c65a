using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>The profile: the options window, the profile window's avatars, and what the profile saves for the next run.</summary>
    public class ProfileTests
    {
        const int Frames = 900;

        [Fact]
        public void AnAvatarChosenInTheProfileWindowIsTheOneTheNextRunShowsChosen()
        {
            var first = new HostRun().Run(Frames);
            Assert.Empty(first.Exceptions);
            // the profile button of the options opens once the player has named himself (the enter-name tutorial's end saves it)
            SaveState(first.PlayerData, "EnterName_Tutorial", 1);

            var choosing = new HostRun(first.PlayerData).Run(Frames, "m_optionsButton", "m_changeProfileButton", "m_avatarButton#2", "m_confirmButton");

            Assert.Empty(choosing.Exceptions);
            Assert.Contains("Host: tapped m_confirmButton", choosing.Log);
            Assert.Equal("2", choosing.Saved["profile_avatar"]);

            // confirming without a tap saves the avatar that the window shows chosen: the saved one, or the first (0) if it was lost
            var next = new HostRun(first.PlayerData).Run(Frames, "m_optionsButton", "m_changeProfileButton", "m_confirmButton");

            Assert.Empty(next.Exceptions);
            Assert.Contains("Host: tapped m_confirmButton", next.Log);
            Assert.Equal("2", next.Saved["profile_avatar"]);
        }

        [Fact]
        public void MusicTurnedOffInTheOptionsIsSavedOnCloseAndTheNextRunShowsItOff()
        {
            var first = new HostRun().Run(Frames, "m_optionsButton", "m_musicEnabledButton", "m_closeWindowButton");

            Assert.Empty(first.Exceptions);
            Assert.Contains("Host: tapped m_closeWindowButton", first.Log);
            Assert.Equal(0f, float.Parse(first.Saved["profile_music_volume"], CultureInfo.InvariantCulture));

            // only the "music off" button shows, and turning it on again is saved as full volume
            var second = new HostRun(first.PlayerData).Run(Frames, "m_optionsButton", "m_musicDisabledButton", "m_closeWindowButton");

            Assert.Empty(second.Exceptions);
            Assert.Contains("Host: tapped m_closeWindowButton", second.Log);
            Assert.Equal(1f, float.Parse(second.Saved["profile_music_volume"], CultureInfo.InvariantCulture));
        }

        // a state of the current profile, under the key the game's GameState writes ("<profile id>_<key>"); the profile id
        // is the one the first launch saved its first entry under
        static void SaveState(string playerData, string key, int value)
        {
            const string entered = "_first_enter_datetime";
            string file = Path.Combine(playerData, "PlayerPrefs.json");
            JObject prefs = JObject.Parse(File.ReadAllText(file));
            string profile = prefs.Properties().Select(p => p.Name).Single(n => n.EndsWith(entered));
            prefs[profile.Substring(0, profile.Length - entered.Length) + "_" + key] = value;
            File.WriteAllText(file, prefs.ToString());
        }
    }
}
