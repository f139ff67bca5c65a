using System;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The first chapter's puzzle: opened from the map's puzzle button with the pieces the levels gave (its door opens in 3 s),
    /// each piece dragged onto its spot (puzzle_1.json), the chapter after it unlocked and saved.
    /// </summary>
    public class PuzzleTests
    {
        const int Frames = 2400;

        // the spots of the pieces of puzzle_1 (their m_truePosition)
        static readonly string[] s_spots = { "-2.5,2.4", "-0.9,2.4", "0.7,2.4", "2.3,2.4", "-2.5,0.8", "-0.9,0.8", "0.7,0.8", "2.3,0.8", "-2.5,-0.8", "-0.9,-0.8", "0.7,-0.8" };

        static readonly Lazy<string> s_firstLaunch = new Lazy<string>(() => new HostRun().Run(1500, "m_playButton", "m_right").PlayerData);

        /// <summary>A player on the first chapter's map who has collected that many of its pieces and has been through the
        /// puzzle's first tutorials (the complete-puzzle one on an earlier visit), saved as the game saves them.</summary>
        static HostRun PlayerWithPieces(int pieces) =>
            HostRun.Later(s_firstLaunch.Value, new[] { "tutorial_stap_number_17", "tutorial_stap_number_24", "tutorial_stap_number_25", "tutorial_stap_number_26",
                "CompletePuzzle_Tutorial", "Gamestart_Tutorial", "FirstLevel_Tutorial" }.Select(key => (key, (object)1)).Prepend(("puzzles_0", pieces)));

        static string Drag(int piece, string to) => "piece_" + (piece + 1) + ">" + to;

        [Fact]
        public void AllPiecesPlacedCompleteThePuzzleAndUnlockTheNextChapter()
        {
            var run = PlayerWithPieces(11).Run(Frames, new[] { "m_playButton", "m_mapPuzzleButton", "240" }
                .Concat(s_spots.Select((spot, i) => Drag(i, spot))).ToArray());

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped m_mapPuzzleButton", run.Log);
            Assert.Contains("Host: tapped " + Drag(10, s_spots[10]), run.Log);
            Assert.Equal("1", run.Saved["puzzle_placed_0_10"]);
            Assert.Equal("1", run.Saved["current_puzzle_complete_chapter0"]);
            Assert.Equal("1", run.Saved["current_chapter_1"]);   // the first season's puzzle index: the second chapter is open
            Assert.Equal("1", run.Saved["WaitForCompletePuzzle_Tutorial"]);   // the tutorial that the door's opening started, done
            Assert.Contains("[Addressable] Get Resource: map_2", run.Log.Substring(run.Log.IndexOf("tapped " + Drag(10, s_spots[10]))));
        }

        [Fact]
        public void OnlyCollectedPiecesShowAPieceDroppedAwayStaysLooseAndTheChapterStaysLocked()
        {
            var run = PlayerWithPieces(10).Run(Frames, new[] { "m_playButton", "m_mapPuzzleButton", "240", Drag(0, "1.5,-2") }
                .Concat(s_spots.Select((spot, i) => Drag(i, spot))).ToArray());

            Assert.Empty(run.Exceptions);
            Assert.Contains("Host: tapped " + Drag(0, "1.5,-2"), run.Log);
            Assert.Contains("Host: tapped " + Drag(0, s_spots[0]), run.Log);   // still loose after the first drop, so it drags again
            Assert.Contains("Host: tapped " + Drag(9, s_spots[9]), run.Log);
            Assert.Contains("Host: no active button named " + Drag(10, s_spots[10]), run.Log);
            Assert.Equal("1", run.Saved["puzzle_placed_0_0"]);
            Assert.Equal("1", run.Saved["puzzle_placed_0_9"]);
            Assert.False(run.Saved.ContainsKey("puzzle_placed_0_10"));
            Assert.False(run.Saved.ContainsKey("current_puzzle_complete_chapter0"));
            Assert.False(run.Saved.ContainsKey("current_chapter_1"));
        }
    }
}
