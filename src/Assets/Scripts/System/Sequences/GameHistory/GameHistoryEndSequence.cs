/*
 * Shows the end-of-chapter history screen once the completed-level count reaches a configured
 * milestone and that chapter's end history has no entry in the game state. Before showing it, the
 * session season is filled from the saved active season when unset. Release fires from the history
 * screen's callback when the screen is shown, and at once on every other path.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.System.DataBase.Tools;
using Assets.Scripts.System.Tools;
using System;
using Zenject;

namespace Assets.Scripts.System.Sequences.GameHistory
{
    public class GameHistoryEndSequence : ISequence
    {
        public event ISequence.ReleaseHandler Release;

        private const float DELAY_BEFORE_HISTORY = 1.5f;

        private readonly EventHolder m_eventHolder;
        private readonly GlobalConst m_globalConst;
        private readonly DataBaseHolder m_dataBaseHolder;
        private readonly LevelDataController m_levelDataController;

        [Inject]
        public GameHistoryEndSequence(EventHolder eventHolder,
                                       GlobalConst globalConst,
                                       DataBaseHolder baseHolder)
        {
            m_eventHolder = eventHolder;
            m_globalConst = globalConst;
            m_dataBaseHolder = baseHolder;
            m_levelDataController = baseHolder.LevelDataController;
        }

        public void Initialize()
        {
        }

        public void Execute()
        {
            // The completed count minus one is what gets matched against the milestone list and
            // turned into a chapter, e.g. 10 completed levels checks entry 9.
            int levelCountComplete = m_levelDataController.GetLevelCountComplete() - 1;

            if (m_globalConst.LEVEL_CHAPTER_NUMBERS_FOR_HISTORY_SCREEN.Contains(levelCountComplete))
            {
                int chapter = m_levelDataController.GetChapterByLevelNumber(levelCountComplete);
                // The chapter number is appended to the key prefix, so chapter 2 reads HISTORY_END
                // followed by 2; this method only reads the key and never writes it.
                string key = m_globalConst.HISTORY_END + chapter;

                if (!m_dataBaseHolder.GameState.HasKey(key))
                {
                    int validSeasonNumber = Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.CurrentSeason;

                    // A session season of zero or less is replaced by the saved active season if
                    // one is stored; that read defaults to 0.
                    if (validSeasonNumber <= 0 &&
                        m_dataBaseHolder.GameState.HasKey(m_globalConst.ACTIVE_SEASON))
                    {
                        validSeasonNumber = m_dataBaseHolder.GameState.GetStateIntValue(m_globalConst.ACTIVE_SEASON, 0);
                    }

                    // The resolved value is written back to the session even when it is unchanged.
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.CurrentSeason = validSeasonNumber;

                    // The raycast blocker is cleared before the screen opens; false selects the
                    // end variant of the history screen.
                    m_eventHolder.OnSetRaycastBlockerActivity(false);
                    m_eventHolder.OnShowHistoryScren(false,
                        () =>
                        {
                            Release?.Invoke();
                        });
                    return;
                }
            }

            Release?.Invoke();
        }
    }
}
