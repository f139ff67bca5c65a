/*
 * Decides whether the current puzzle has collected pieces still waiting to be placed, and exposes
 * the answer as HasAvailableContent. Each UpdateData call first checks the startup gate, then
 * counts unplaced collected pieces from game-state flags. The property keeps its last value
 * between calls, so callers must run UpdateData before reading it.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Scripts.System.Tools.ContentOperations.Internal.Providers.Abstractions;

namespace Scripts.System.Tools.ContentOperations.Internal.Providers.Implementations
{
    public sealed class PuzzleContentOperationsProvider : IContentOperationProvider
    {
        #region Fields

        private readonly DataBaseHolder m_dataBaseHolder;
        private readonly GlobalConst m_globalConst;

        #endregion

        #region Properties

        /// <summary>
        /// Defaults to false and only changes inside UpdateData or the gate check, so it reflects
        /// the state as of the last call.
        /// </summary>
        public bool HasAvailableContent { get; private set; }

        #endregion

        public PuzzleContentOperationsProvider(DataBaseHolder dataBaseHolder, GlobalConst globalConst)
        {
            m_dataBaseHolder = dataBaseHolder;
            m_globalConst = globalConst;
        }

        #region Public methods

        public void UpdateData()
        {
            if (HasCompletedStartupTutorials() == false)
                return;

            int puzzlesCollectedCount = m_dataBaseHolder.Profiles.GetPuzzlesCollectedCount();
            int puzzleIndex = m_dataBaseHolder.LevelDataController.GetCurrentPuzzleIndex();

            int puzzlesCollectedToShowCount = 0;

            // Only pieces below both the total piece count and the collected count are checked.
            // Example: with 3 collected, pieces 0 and 1 flagged as placed and piece 2 not, the
            // count is 1 and HasAvailableContent becomes true.
            for(int i = 0; i < m_globalConst.TOTAL_PUZZLE_PIECES; i++)
            {
                // The flag key joins the placed prefix, the puzzle index and the piece index with
                // underscores. A missing key reads as 0, which counts as not yet placed.
                if (i < puzzlesCollectedCount && m_dataBaseHolder.GameState.GetStateIntValue(m_globalConst.PUZZLE_PLACED + "_" + puzzleIndex + "_" + i, 0) < 1) 
                    puzzlesCollectedToShowCount++;
            }

            HasAvailableContent = puzzlesCollectedToShowCount > 0;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Passes only with at least 2 completed levels and the first-tutorials flag above 0. On
        /// failure it also clears HasAvailableContent, so the early return in UpdateData leaves it
        /// false.
        /// </summary>
        private bool HasCompletedStartupTutorials()
        {
            int levelCountComplete = m_dataBaseHolder.LevelDataController.GetLevelCountComplete();
            bool gotCastleKeyPiece = m_dataBaseHolder.GameState.GetStateIntValue(m_globalConst.TUTORIAL_KEY_FINISHED_FIRST_TUTORIALS, 0) > 0;

            if (levelCountComplete < 2 || !gotCastleKeyPiece)
            {
                HasAvailableContent = false;

                return false;
            }

            return true;
        }

        #endregion
    }
}
