using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The extras around the levels: the part-time event (the strongbox) that a completed level's window runs before the
    /// map, and the mystery balloon on the star-building and puzzle scenes.
    /// </summary>
    public class ExtrasTests
    {
        /// <summary>A first launch's player data, with the game-state keys that a later session wrote added.</summary>
        static HostRun PlayerWith(params (string key, int value)[] saved) =>
            HostRun.Later(new HostRun().Run(1500, "m_playButton", "m_right").PlayerData, saved.Select(s => (s.key, (object)s.value)));

        [Fact]
        public void ACompletedLevelFillsTheStrongboxAndShowsItsWindowBeforeTheMap()
        {
            // the strongbox was offered once on the map (SafePopupItem saves that it showed), and so was the starter pack,
            // which the map's popup queue offers from a player's second session
            var run = PlayerWith(("Strongbox_first_shown", 1), ("popup_shown_StarterPackOffer", 1)).Run(7000, new[] { "m_playButton", "300", "level_1", "m_playButtonCentral", "600" }
                .Concat(Enumerable.Repeat(new[] { "LevelItem#0", "LevelItem#1", "120" }, 5).SelectMany(pair => pair))
                .Concat(new[] { "600", "m_buttonOk", "600", "m_tapToContinueButton", "600" }).ToArray());

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped m_tapToContinueButton", run.Log);   // the strongbox's fill window, closed by the player
            Assert.Contains("[Addressable] Get Resource: map_1", run.Log.Substring(run.Log.IndexOf("Host: tapped m_tapToContinueButton")));
            var saved = run.Saved;
            Assert.Equal("1", saved["Strongbox_first_opened"]);
            Assert.Equal(int.Parse(saved["CrystalsCount"]) * 6, int.Parse(saved["player_strongbox_crystal_count"]));   // the level's crystals, times STRONGBOX_MULTIPLIER
        }

        [Fact]
        public void TheMysteryBalloonFliesOnTheStarBuildingSceneAndItsTapGrantsNothing()
        {
            // after level 12 (mystery_balloon_offer.xml), with the stars to enter star building
            HostRun player = PlayerWith(("level_count_complite", 13), ("player_stars_count", 3));
            string crystals = player.Saved.GetValueOrDefault("CrystalsCount", "0");
            var run = player.Run(2200, "m_playButton", "m_mapStarBuildingButton", "300", "AdButton", "300");

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped AdButton", run.Log);   // the balloon's own button
            var saved = run.Saved;
            JObject progress = JObject.Parse(saved["mystery_balloon_progress"]);
            Assert.NotEqual((int)progress["PreviousBalloonColor"], (int)progress["CurrentBalloonColor"]);   // the balloon shown took a new colour
            Assert.Equal(0, (int)progress["CompletedOffersCount"]);
            Assert.Equal(crystals, saved.GetValueOrDefault("CrystalsCount", "0"));
        }
    }
}
