/*
 * Decides whether the player has enough stars for the SB build and exposes the answer as
 * HasAvailableContent, which only UpdateData refreshes. It uses the same startup gate as the
 * puzzle provider: fewer than 2 completed levels or an unset first-tutorials flag forces false.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Scripts.System.Tools.ContentOperations.Internal.Providers.Abstractions;

namespace Scripts.System.Tools.ContentOperations.Internal.Providers.Implementations
{
    public sealed class SBContentOperationsProvider : IContentOperationProvider
    {
        #region Fields

        private readonly DataBaseHolder m_dataBaseHolder;
        private readonly GlobalConst m_globalConst;

        #endregion

        #region Properties

        public bool HasAvailableContent { get; private set; }

        #endregion

        public SBContentOperationsProvider(DataBaseHolder dataBaseHolder, GlobalConst globalConst)
        {
            m_dataBaseHolder = dataBaseHolder;
            m_globalConst = globalConst;
        }

        #region Public methods

        public void UpdateData()
        {
            if (HasCompletedStartupTutorials() == false)
                return;

            int currentStarCount = m_dataBaseHolder.LevelDataController.GetStarCount();
            int requiredStarCount = m_dataBaseHolder.SessionData.MinimumStarsNeededToBuildSB;

            // A required count of 0 or less never counts as available. Example: required 10 with
            // 12 stars gives true, while required 10 with 9 stars, or required 0 with any stars,
            // gives false.
            if(requiredStarCount > 0 && currentStarCount >= requiredStarCount)
            {
                HasAvailableContent = true;
                return;
            }

            HasAvailableContent = false;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Clears HasAvailableContent on failure, so UpdateData can return early without touching
        /// it.
        /// </summary>
        private bool HasCompletedStartupTutorials()
        {
            int levelCountComplete = m_dataBaseHolder.LevelDataController.GetLevelCountComplete();
            bool gotCastleKeyPiece = m_dataBaseHolder.GameState.GetStateIntValue(m_globalConst.TUTORIAL_KEY_FINISHED_FIRST_TUTORIALS, 0) > 0;

            if(levelCountComplete < 2 || !gotCastleKeyPiece)
            {
                HasAvailableContent = false;

                return false;
            }

            return true;
        }

        #endregion
    }
}
