using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>The profile: the options window, the profile window's avatars and the name typed in the enter-name window, the
    /// players list (profiles created, chosen and deleted), and what the profile saves for the next run.</summary>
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

        [Fact]
        public void MusicTurnedOffWhileTheMenusMusicFadesInStaysOff()
        {
            var run = new HostRun();
            run.Settings["DOTNET_STARTUP_HOOKS"] = typeof(StartupHook).Assembly.Location;   // the music's volume in the log
            run.Run(600, "m_optionsButton", "m_musicEnabledButton", "m_closeWindowButton");

            Assert.Contains("Host: tapped m_closeWindowButton", run.Log);
            Assert.EndsWith("Music volume: 0", run.Log.Split('\n').Last(l => l.Contains("Music volume: ")));
        }

        [Fact]
        public void ANameTypedInTheEnterNameWindowIsCleanedAndSavedAndTheNextRunReadsItBackAnEmptyNameIsRefused()
        {
            // OK on the empty field does nothing (it stays off), so the window stays open for the name typed after it
            var naming = new HostRun().Run(Frames, "m_optionsButton", "m_changeProfileButton", "m_inputtext", "m_buttonOk", "text:Jo hn!", "m_buttonOk");

            Assert.Empty(naming.Exceptions);
            Assert.Contains("Host: tapped text:Jo hn!", naming.Log);
            Assert.Equal("John", naming.Saved["profile_name"]);   // the space and the "!" cleaned

            // confirming in the profile window saves the profile as the run read it
            var next = new HostRun(naming.PlayerData).Run(Frames, "m_optionsButton", "m_changeProfileButton", "m_confirmButton");

            Assert.Contains("Host: tapped m_confirmButton", next.Log);
            Assert.Equal("John", next.Saved["profile_name"]);
        }

        [Fact]
        public void TwoProfilesCreatedTheChosenOneStartsTheNextRunWhichDeletesTheOtherAndStaysOnTheChosenOneWithItsCrystals()
        {
            // the players list: "m_toggle#0" is the list's own template entry, #1 and #2 the profiles Test_0 and Test_1
            var creating = new HostRun().Run(600, "m_profileButton", "m_buttonNewProfile", "m_buttonNewProfile", "m_toggle#1", "m_buttonOk");

            Assert.Empty(creating.Exceptions);
            Assert.Equal("Test_0|Test_1", creating.Saved["name_profiles"]);
            Assert.Equal("Test_0", creating.Saved["last_profile_name"]);

            // each profile's crystals, under its own key
            string prefs = Path.Combine(creating.PlayerData, "PlayerPrefs.json");
            JObject saved = JObject.Parse(File.ReadAllText(prefs));
            saved["Test_0_CrystalsCount"] = 50;
            saved["Test_1_CrystalsCount"] = 40;
            File.WriteAllText(prefs, saved.ToString());

            // the list opens with the current profile's entry on: Delete with no other pick deletes Test_0
            var unpicked = HostRun.Later(creating.PlayerData).Run(600, "m_profileButton", "m_buttonDeleteProfile", "m_yesButton", "m_buttonOk");

            Assert.Contains("Host: tapped m_buttonOk", unpicked.Log);
            Assert.Equal("Test_1", unpicked.Saved["name_profiles"]);

            var deleting = new HostRun(creating.PlayerData).Run(600, "m_profileButton", "m_toggle#2", "m_buttonDeleteProfile", "m_yesButton", "m_buttonOk");

            Assert.Empty(deleting.Exceptions);
            Assert.True(deleting.Saved.ContainsKey("Test_0_first_enter_datetime"));   // the run started on Test_0
            Assert.False(deleting.Saved.ContainsKey("Test_1_first_enter_datetime"));
            Assert.Equal("Test_0", deleting.Saved["name_profiles"]);
            Assert.Equal("Test_0", deleting.Saved["last_profile_name"]);
            Assert.Equal("50", deleting.Saved["Test_0_CrystalsCount"]);   // the kept profile's crystals stay, the deleted one's go
            Assert.False(deleting.Saved.ContainsKey("Test_1_CrystalsCount"));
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
