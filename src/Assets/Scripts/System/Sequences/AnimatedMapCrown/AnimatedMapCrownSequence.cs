/*
 * Runs the map crown step of a sequence. It may first mark the animated crown bar as played, then
 * fetches the current chapter's map elements through an event and asks each to check its crown.
 * Only elements whose level number equals the last completed level get a callback that releases
 * the sequence. If no element matches, the sequence releases right after the loop.
 */
using System.Collections.Generic;
using Zenject;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.Core.Map;
using Assets.Scripts.System.DataBase.Tools;
using Assets.Scripts.System.Tools;

namespace Assets.Scripts.System.Sequences.AnimatedMapCrown
{
    public class AnimatedMapCrownSequence : ISequence
    {
        private readonly SessionDataContainer m_sessionDataContainer;
        private readonly EventHolder m_eventHolder;

        public event ISequence.ReleaseHandler Release;

        private List<MapElement> m_currentMapElements = new List<MapElement>();

        [Inject]
        public AnimatedMapCrownSequence(DataBaseHolder dataBaseHolder, EventHolder eventHolder)
        {
            m_sessionDataContainer = dataBaseHolder.SessionData;
            m_eventHolder = eventHolder;
        }

        public void Initialize()
        {
        }

        public void Execute()
        {
            SetAnimatedCrownBarWatched();
            RegisterCurrentMapElements();

            // Set when some element holds the release callback, so the release is left to that
            // element's crown check and not done here.
            bool shouldReleaseOnComplete = false;
            int lastCompletedLevelNumber = m_sessionDataContainer.LastCompletedLevelNumber;

            foreach (var item in m_currentMapElements)
            {
                if (item.LevelNumber == lastCompletedLevelNumber)
                {
                    // If several elements share this level number, each one gets the release
                    // callback, so Release can fire more than once.
                    item.CheckIfCrownReady(delegate { Release?.Invoke(); });
                    shouldReleaseOnComplete = true;
                }
                else
                {
                    item.CheckIfCrownReady(null);
                }
            }

            if (shouldReleaseOnComplete) return;

            Release?.Invoke();
        }

        private void RegisterCurrentMapElements()
        {
            m_currentMapElements = m_eventHolder.OnInitializeCurrentChapterElements();
        }

        private void SetAnimatedCrownBarWatched()
        {
            var ANIM_CROWN_BAR_PLAYED = ApplicationContainer.Instance.GlobalConst.ANIM_CROWN_BAR_PLAYED;
            // The flag is written only while it is absent and exactly one level is complete. With
            // two levels complete, for example, it stays unset.
            if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ANIM_CROWN_BAR_PLAYED) && ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete() == 1)
            {
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ANIM_CROWN_BAR_PLAYED, 1);
            }
        }
    }
}
