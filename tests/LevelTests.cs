using System;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>A level from the map: the level's element, its preview, Play, the "CoreGame" scene built by the level's
    /// builder, the player's taps on matching items, the level completed and its progress saved (the first level, of pairs,
    /// is played in LevelFlowTests, on to the level-complete window and back to the map).</summary>
    public class LevelTests
    {
        /// <summary>Each other live type is completed from the map by tapping what its rules match (the items, or memory
        /// cards, of one ID, found by the order they were made in), and its completion is saved.</summary>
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
        // six pairs, only those named on the three word cards match, as the objective cards above
        [InlineData(3, "LevelItem#10 LevelItem#11 120 LevelItem#8 LevelItem#9 120 LevelItem#6 LevelItem#7 120 LevelItem#4 LevelItem#5 120 LevelItem#2 LevelItem#3 120 LevelItem#0 LevelItem#1 120", 1)]
        // six pairs of one object in two colours
        [InlineData(8, "LevelItem#0 LevelItem#1 120", 6)]
        // seven cards, each sharing one item with the card dealt before it: the last one starts on the spot, the one before
        // it is the deck's top, and their shared item (the first items of each card, made before the rest) matches them
        [InlineData(9, "LevelItem#9 LevelItem#12 120 LevelItem#7 LevelItem#10 120 LevelItem#5 LevelItem#8 120 LevelItem#3 LevelItem#6 120 LevelItem#1 LevelItem#4 120 LevelItem#0 LevelItem#2 120", 1)]
        // twelve cards face down, dealt two of a picture after the other: two turned that show one picture
        [InlineData(11, "MemoriesCard#0 MemoriesCard#1 120", 6)]
        // four pairs of halves, of which the first turns into another picture now and then, as the transformation above
        [InlineData(14, "LeveItemTransform#0 LeveItemTransform#1 120", 4)]
        // six pairs under four leaves
        [InlineData(15, "LevelItem#0 LevelItem#1 120", 6)]
        // four series of four pictures: the panel shows the last one's, and the series' true picture (its first) is tapped
        // with its copy on the panel, after a wrong pick (its second picture with its copy), which is dropped; the other
        // series wait with their pictures shown
        [InlineData(16, "LevelItem#14 LevelItem#15 120 LevelItem#12 LevelItem#13 120 LevelItem#8 LevelItem#9 120 LevelItem#4 LevelItem#5 120 LevelItem#0 LevelItem#1 120", 1)]
        // six pairs of halves on the train's platforms
        [InlineData(18, "LevelItem#0 LevelItem#1 120", 6)]
        // as the series above, each picture twice on the field
        [InlineData(20, "LevelItem#27 LevelItem#28 LevelItem#29 120 LevelItem#24 LevelItem#25 LevelItem#26 120 LevelItem#16 LevelItem#17 LevelItem#18 120 LevelItem#8 LevelItem#9 LevelItem#10 120 LevelItem#0 LevelItem#1 LevelItem#2 120", 1)]
        // twenty pairs against the bot, which takes the highest IDs: the player's ten lowest first win (after the bot's intro)
        [InlineData(21, "300 LevelItem#0 LevelItem#1 60 LevelItem#0 LevelItem#1 60 LevelItem#0 LevelItem#1 60 LevelItem#0 LevelItem#1 60 LevelItem#0 LevelItem#1 60 LevelItem#0 LevelItem#1 60 LevelItem#0 LevelItem#1 60 LevelItem#0 LevelItem#1 60 LevelItem#0 LevelItem#1 60 LevelItem#0 LevelItem#1 60", 1, "LevelBot_Tutorial")]
        public void ALevelOfEachTypeIsCompletedByTappingTheItemsItsRulesMatch(int level, string match, int times, string done = null)
        {
            var taps = new[] { "m_playButton", "300", "level_" + (level + 1), "m_playButtonCentral", "600" }
                .Concat(Enumerable.Repeat(match.Split(' '), times).SelectMany(t => t)).ToArray();

            // the taps' waits, a frame a tap, and 300 frames for the last match and the level's completion
            var run = PlayerPastLevelsBefore(level, done).Run(taps.Sum(t => int.TryParse(t, out int wait) ? wait : 1) + 300, taps);

            Assert.Empty(run.Exceptions);
            Assert.Contains("[Adjust] LevelUp: " + (level + 1), run.Log);
            Assert.Equal((level + 1).ToString(), run.Saved["level_count_complite"]);
            Assert.True(float.Parse(run.Saved["lcomplete_score_" + level], System.Globalization.CultureInfo.InvariantCulture) > 0);
        }

        static readonly Lazy<string> s_firstLaunch = new Lazy<string>(() => new HostRun().Run(1500, "m_playButton", "m_right").PlayerData);

        /// <summary>The bot plays against the player once its tutorial is over (seen at the level's start, saved as done
        /// here): a player who taps nothing loses when the bot has matched its half of the pairs, long before the level's
        /// time (180 s) runs out, and the lose window's declined offer saves the loss.</summary>
        [Fact]
        public void ALevelAgainstTheBotIsLostWhenTheBotFinishesFirst()
        {
            var run = PlayerPastLevelsBefore(21, "LevelBot_Tutorial").Run(5700, "m_playButton", "300", "level_22", "m_playButtonCentral", "5000", "m_closeButton", "300");

            Assert.Empty(run.Exceptions);
            Assert.Contains("[Bot]Bot Speed base = 3", run.Log);
            Assert.Contains("Host: tapped m_closeButton", run.Log);
            Assert.Equal("1", run.Saved["level_lose_count_21"]);
            Assert.Equal("21", run.Saved["level_count_complite"]);
        }

        // a first launch's player data with the progress as the game saves it when the player completes those levels and
        // sees the next one unlocked: the first level's tutorials and the enter-name tutorial that follows the first level
        // done, and past the first chapter its closing story, its puzzle's pieces placed and the second chapter's map and
        // story begun; and the tutorial named done
        static HostRun PlayerPastLevelsBefore(int level, string done = null)
        {
            var progress = HostRun.LevelsDone(0, level)
                .Concat(new[] { "Gamestart_Tutorial", "FirstLevel_Tutorial", "EnterName_Tutorial", done }.Where(k => k != null).Select(key => (key, (object)1))).ToList();
            if (level >= 12)
                progress.AddRange(HostRun.SecondChapterBegun.Prepend(("history_end_0", 1)));
            return HostRun.Later(s_firstLaunch.Value, progress);
        }
    }
}
