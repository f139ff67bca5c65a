using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>A level from the map: the first level's element, its preview, Play, the "CoreGame" scene built by the level's
    /// builder, the player's taps on matching items, the level completed and its progress saved.</summary>
    public class LevelTests
    {
        [Fact]
        public void TheFirstLevelStartsFromTheMapAndIsCompletedByTappingItsPairs()
        {
            // the first level holds five pairs; the builder makes the two items of a pair one after the other,
            // and a matched pair leaves the level, so the first two items left are always a pair
            var taps = new[] { "m_playButton", "m_right", "300", "level_1", "m_playButtonCentral", "600" }
                .Concat(Enumerable.Repeat(new[] { "LevelItem#0", "LevelItem#1", "120" }, 5).SelectMany(pair => pair)).ToArray();

            var run = new HostRun().Run(4000, taps);

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped m_playButtonCentral", run.Log);
            Assert.Contains("Use sprits atlass Cammon", run.Log);
            Assert.Contains("[Adjust] LevelUp: 1", run.Log);
            Assert.Equal("1", run.Saved["level_count_complite"]);
            Assert.Equal("0", run.Saved["last_completed_level_index"]);
            Assert.True(float.Parse(run.Saved["level_score_0"], System.Globalization.CultureInfo.InvariantCulture) > 0);
        }

        /// <summary>Each other live type of the scenario's first chapter (level index: type) starts from the map once the
        /// levels before it are completed, and its builder builds it: the level counts its try.</summary>
        [Theory]
        [InlineData(2)]  // tripples
        [InlineData(4)]  // halves
        [InlineData(5)]  // bigsmall
        [InlineData(6)]  // tripplespairs (the preview's double-score booster tutorial)
        [InlineData(7)]  // transformation
        [InlineData(10)] // associations (the preview's magnet booster tutorial)
        public void ALevelOfEachTypeStartsFromTheMap(int level)
        {
            var boot = new HostRun().Run(1500, "m_playButton", "m_right");
            CompleteLevelsBefore(boot, level);

            var run = new HostRun(boot.PlayerData).Run(2500, "m_playButton", "300", "level_" + (level + 1), "m_playButtonCentral", "600");

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped m_playButtonCentral", run.Log);
            Assert.True(run.Saved.ContainsKey("level_try_count_" + level));
        }

        // the progress as the game saves it when the player completes those levels and sees the next one unlocked
        static void CompleteLevelsBefore(HostRun boot, int level)
        {
            string file = Path.Combine(boot.PlayerData, "PlayerPrefs.json");
            JObject saved = JObject.Parse(File.ReadAllText(file));
            string profile = saved.Properties().First(p => p.Name.EndsWith("_count_enter_game")).Name.Substring(0, 33);
            for (int i = 0; i < level; i++)
            {
                saved[profile + "level_score_" + i] = 1000f;
                saved[profile + "lcomplete_score_" + i] = 1000f;
                saved[profile + "anim_anlock_played__" + i] = 1;
            }
            saved[profile + "anim_anlock_played__" + level] = 1;
            saved[profile + "level_count_complite"] = level;
            saved[profile + "last_completed_level_index"] = level - 1;
            File.WriteAllText(file, saved.ToString());
        }
    }
}
