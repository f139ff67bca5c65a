using System;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>Star building: from the map to the star building scene, stars spent on an item in the tasks window, back to the map.</summary>
    public class StarBuildingTests
    {
        const int Frames = 2000;

        static readonly string[] s_taps = { "m_playButton", "m_mapStarBuildingButton", "120", "m_starBuyButton", "60", "m_claimButton", "600", "m_SBMapButton" };

        static readonly Lazy<string> s_firstLaunch = new Lazy<string>(() => new HostRun().Run(1500, "m_playButton", "m_right").PlayerData);

        /// <summary>A player past the first launch who has completed the first level and holds the given stars, saved as the game saves them.</summary>
        static HostRun PlayerWithStars(int stars) =>
            HostRun.Later(s_firstLaunch.Value, new (string, object)[] { ("level_count_complite", 1), ("player_stars_count", stars) });

        [Fact]
        public void StarsBuildAnItemThatIsSavedAndTheMapComesBack()
        {
            var run = PlayerWithStars(5).Run(Frames, s_taps);

            Assert.Empty(run.Exceptions);
            Assert.Contains("[Addressable] Get Resource: starbuilding_1", run.Log);
            Assert.Contains("Host: tapped m_claimButton", run.Log);
            Assert.Equal("1", run.Saved["Area1_item_1"]);
            Assert.Equal("2", run.Saved["player_stars_count"]);
            Assert.Equal("1", run.Saved["puzzles_0"]);                  // starbuilding.xml: item_1's itemReward
            Assert.Equal("1", run.Saved["tutorial_stap_number_17"]);    // the puzzle window showed the pieces won
            Assert.Contains("[Addressable] Get Resource: map_1", run.Log.Substring(run.Log.IndexOf("Host: tapped m_SBMapButton")));
        }

        [Fact]
        public void TooFewStarsBuildNothing()
        {
            var run = PlayerWithStars(2).Run(Frames, s_taps);

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped m_claimButton", run.Log);
            Assert.False(run.Saved.ContainsKey("Area1_item_1"));
            Assert.Equal("2", run.Saved["player_stars_count"]);
        }
    }
}
