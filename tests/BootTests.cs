using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>The start: Starter, "main", the splash and the main menu, Play, the story of a first launch, the map.</summary>
    public class BootTests
    {
        const int Frames = 1500;

        [Fact]
        public void FirstLaunchGoesThroughTheStoryToTheMapAndASecondLaunchFindsWhatItSaved()
        {
            var first = new HostRun().Run(Frames, "m_playButton", "m_right");

            Assert.Empty(first.Exceptions);
            Assert.Contains("Host: tapped m_playButton", first.Log);
            Assert.Contains("Host: tapped m_right", first.Log);
            Assert.Contains("[Addressable] Get Resource: map_1", first.Log);
            Assert.Equal("1", first.Saved["history_begin_0"]);
            Assert.Equal("1", first.Saved["count_enter_game"]);
            Assert.True(first.Saved.ContainsKey("game_permanent_events_hub"));   // the events hub saves its events when the player quits

            var second = new HostRun(first.PlayerData).Run(Frames, "m_playButton", "m_right");

            Assert.Empty(second.Exceptions);
            Assert.Contains("Host: tapped m_playButton", second.Log);
            Assert.DoesNotContain("Host: tapped m_right", second.Log);
            Assert.Contains("[Addressable] Get Resource: map_1", second.Log);
            Assert.Equal("2", second.Saved["count_enter_game"]);

            // a later launch whose downloaded popup settings were cut short: the configs read after them are still read
            var cut = HostRun.Later(second.PlayerData);
            cut.WithServerConfig("popup_settings.xml", "<popup_settings>\n  <setting type=\"BeginnerOffer\" class=\"Purc");
            cut.Run(Frames, "m_playButton");

            Assert.Empty(cut.Exceptions);
            Assert.Contains("[Addressable] Get Resource: map_1", cut.Log);
        }
    }
}
