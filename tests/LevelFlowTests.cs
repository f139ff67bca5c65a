using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// What happens around a level: the level-complete window back to the map with the progress and rewards saved, the
    /// lose window when the level's time runs out and the retry from it, the back key's level menu, and the puzzle pieces that
    /// star building gives.
    /// </summary>
    public class LevelFlowTests
    {
        // the first level from the map, its five pairs tapped (see LevelTests)
        static readonly string[] s_firstLevel = new[] { "m_playButton", "m_right", "300", "level_1", "m_playButtonCentral", "600" }
            .Concat(Enumerable.Repeat(new[] { "LevelItem#0", "LevelItem#1", "120" }, 5).SelectMany(pair => pair)).ToArray();

        [Fact]
        public void TheLevelCompleteWindowContinuesToTheMapWithTheLevelDoneAndTheNextOpen()
        {
            var run = new HostRun().Run(6000, s_firstLevel.Concat(new[] { "600", "m_buttonOk", "600" }).ToArray());

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped m_buttonOk", run.Log);
            Assert.Contains("[Addressable] Get Resource: map_1", run.Log.Substring(run.Log.IndexOf("[Adjust] LevelUp: 1")));
            Assert.Equal("1", run.Saved["level_count_complite"]);
            Assert.Equal("0", run.Saved["last_completed_level_index"]);
            Assert.Equal(run.Saved["lcomplete_stars_0"], run.Saved["player_stars_count"]);   // the level's stars, added to the player's
            Assert.True(int.Parse(run.Saved["CrystalsCount"]) >= 50);                          // at least the level's base crystals
            Assert.Equal("1", run.Saved["anim_anlock_played__1"]);                             // the map opened the second level
        }

        [Fact]
        public void TheBackKeyInALevelOpensItsMenu()
        {
            var run = new HostRun().Run(1800, "m_playButton", "m_right", "300", "level_1", "m_playButtonCentral", "600", "key:Escape", "m_continueButtonOne");

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped m_continueButtonOne", run.Log);   // the level menu's continue button showed
        }

        [Fact]
        public void TheLevelsTimeRunsOutTheLoseWindowShowsAndRetryStartsTheLevelAgain()
        {
            // the first level's time is 180 s (10800 frames); the player taps nothing, then declines the lose window's offer
            var run = new HostRun().Run(13500, "m_playButton", "m_right", "300", "level_1", "m_playButtonCentral", "11200",
                "m_closeButton", "300", "m_buttonRestart", "300", "m_playButtonCentral", "600");

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped m_buttonRestart", run.Log);
            Assert.Equal(2, Regex.Matches(run.Log, "^Log: LevelLoad", RegexOptions.Multiline).Count);
            Assert.Equal("1", run.Saved["level_lose_count_0"]);
            Assert.Equal("3", run.Saved["level_try_count_0"]);   // two tries after the first count
            // the retry's energy: 72 less two plays of 12, and a point back for each two minutes of the clock that the run takes
            Assert.InRange(float.Parse(run.Saved["energyCount"], System.Globalization.CultureInfo.InvariantCulture), 48f, 50f);
            Assert.False(run.Saved.ContainsKey("level_count_complite"));
        }
    }
}
