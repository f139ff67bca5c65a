using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>The map's second chapter: once the first chapter's levels and its puzzle are completed, the map opens on
    /// map_2 (the chapter's story begins), and its first level (level_13, the scenario's level 12) is played to completion.</summary>
    public class ChapterTests
    {
        // the spots of the pieces of puzzle_1 (their m_truePosition)
        static readonly string[] s_spots = { "-2.5,2.4", "-0.9,2.4", "0.7,2.4", "2.3,2.4", "-2.5,0.8", "-0.9,0.8", "0.7,0.8", "2.3,0.8", "-2.5,-0.8", "-0.9,-0.8", "0.7,-0.8" };

        [Fact]
        public void AfterTheFirstChapterAndItsPuzzleTheSecondChapterShowsAndItsFirstLevelIsCompleted()
        {
            var player = PastTheFirstChapter();
            var puzzle = new HostRun(player.PlayerData).Run(2400, new[] { "m_playButton", "m_mapPuzzleButton", "240" }
                .Concat(s_spots.Select((spot, i) => "piece_" + (i + 1) + ">" + spot)).ToArray());
            Assert.Empty(puzzle.Exceptions);
            Assert.Equal("1", puzzle.Saved["current_chapter_1"]);

            // the chapter's story begins on the map; its last page leads back to the map
            var taps = new[] { "m_playButton", "300", "m_right", "300", "level_13", "m_playButtonCentral", "600" }
                .Concat(Enumerable.Repeat(new[] { "LevelItem#0", "LevelItem#1", "120" }, 5).SelectMany(pair => pair)).ToArray();
            var run = new HostRun(player.PlayerData).Run(4000, taps);

            Assert.Empty(run.Exceptions);
            Assert.Contains("[Addressable] Get Resource: map_2", run.Log);
            Assert.Contains("Host: tapped level_13", run.Log);
            Assert.Contains("[Adjust] LevelUp: 13", run.Log);
            Assert.Equal("13", run.Saved["level_count_complite"]);
            Assert.Equal("12", run.Saved["last_completed_level_index"]);
            Assert.Equal("1", run.Saved["history_begin_1"]);
        }

        // the first chapter's twelve levels completed, its closing story seen, its eleven puzzle pieces collected and the
        // puzzle's tutorials done, as the game saves them
        static HostRun PastTheFirstChapter() =>
            HostRun.Later(new HostRun().Run(1500, "m_playButton", "m_right").PlayerData, HostRun.LevelsDone(0, 12).Concat(new[] { "history_end_0", "tutorial_stap_number_17", "tutorial_stap_number_24",
                "tutorial_stap_number_25", "tutorial_stap_number_26", "CompletePuzzle_Tutorial", "WaitForCompletePuzzle_Tutorial", "Gamestart_Tutorial",
                "FirstLevel_Tutorial" }.Select(key => (key, (object)1))).Append(("puzzles_0", 11)));
    }
}
