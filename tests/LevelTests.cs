using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>A level from the map: the level's element, its preview, Play, the "CoreGame" scene built by the level's
    /// builder, the player's taps on matching items, the level completed and its progress saved (the first level, of pairs,
    /// is played in LevelFlowTests, on to the level-complete window and back to the map).</summary>
    public class LevelTests
    {
        /// <summary>Each other live type is completed from the map by tapping the items that its rules match (all the items
        /// of one ID, created one after the other), and its completion is saved.</summary>
        [Theory]
        // five triples
        [InlineData(2, "LevelItem#0 LevelItem#1 LevelItem#2 120", 5)]
        // six pairs of halves
        [InlineData(4, "LevelItem#0 LevelItem#1 120", 6)]
        // three IDs of two big and two small items: a big one with a small one, twice
        [InlineData(5, "LevelItem#0 LevelItem#2 120 LevelItem#0 LevelItem#1 120", 3)]
        // a triple, then a pair, three times
        [InlineData(6, "LevelItem#0 LevelItem#1 LevelItem#2 120 LevelItem#0 LevelItem#1 120", 3)]
        // six pairs whose first item turns into another picture now and then (its ID negative till it turns back); the game
        // turns the highest IDs first and turns them back once two are left, so pairs tapped lowest ID first are
        // tapped while their first item shows its own picture
        [InlineData(7, "LeveItemTransform#0 LeveItemTransform#1 120", 6)]
        // six pairs, only those shown on the three objective cards match: the cards show the highest IDs left, the last pair first
        [InlineData(10, "LevelItem#10 LevelItem#11 120 LevelItem#8 LevelItem#9 120 LevelItem#6 LevelItem#7 120 LevelItem#4 LevelItem#5 120 LevelItem#2 LevelItem#3 120 LevelItem#0 LevelItem#1 120", 1)]
        public void ALevelOfEachTypeIsCompletedByTappingTheItemsItsRulesMatch(int level, string match, int times)
        {
            var boot = new HostRun().Run(1500, "m_playButton", "m_right");
            CompleteLevelsBefore(boot, level);
            var taps = new[] { "m_playButton", "300", "level_" + (level + 1), "m_playButtonCentral", "600" }
                .Concat(Enumerable.Repeat(match.Split(' '), times).SelectMany(t => t)).ToArray();

            var run = new HostRun(boot.PlayerData).Run(3500, taps);

            Assert.Empty(run.Exceptions);
            Assert.Contains("[Adjust] LevelUp: " + (level + 1), run.Log);
            Assert.Equal((level + 1).ToString(), run.Saved["level_count_complite"]);
            Assert.True(float.Parse(run.Saved["lcomplete_score_" + level], System.Globalization.CultureInfo.InvariantCulture) > 0);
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
