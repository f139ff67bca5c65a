/*
 * Shows the opening history screen when the game state has no start-history entry for the current
 * progress point, and raises Release from the screen's callback, or at once if the entry exists.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;
using UnityEngine;

using Zenject;

namespace Assets.Scripts.System.Sequences.GameHistory
{
    public class GameHistoryStartSequence : ISequence
    {
        public event ISequence.ReleaseHandler Release;

        private readonly EventHolder m_eventHolder;
        private readonly DataBaseHolder m_dataBaseHolder;
        private readonly GlobalConst m_globalConst;

        [Inject]
        public GameHistoryStartSequence(DataBaseHolder dataBaseHolder, EventHolder eventHolder, GlobalConst globalConst)
        {
            m_eventHolder = eventHolder;
            m_dataBaseHolder = dataBaseHolder;
            m_globalConst = globalConst;
        }

        public void Initialize()
        {
        }

        public void Execute()
        {
            int mapCount = m_dataBaseHolder.LevelDataController.GetCurrentMapIndex();
            int puzzleCount = m_dataBaseHolder.LevelDataController.GetCurrentPuzzleIndex();

            // The key uses the smaller of the map and puzzle indices, e.g. map 3 and puzzle 2
            // checks HISTORY_BEGIN followed by 2.
            if (!m_dataBaseHolder.GameState.HasKey(m_globalConst.HISTORY_BEGIN + Mathf.Min(puzzleCount, mapCount)))
            {
                // The blocker is cleared first; true selects the start variant of the history
                // screen, where the end sequence passes false.
                m_eventHolder.OnSetRaycastBlockerActivity(false);
                m_eventHolder.OnShowHistoryScren(true,
                    () =>
                    {
                        Release?.Invoke();
                    });
            }
            else
            {
                Release?.Invoke();
            }
        }
    }
}
