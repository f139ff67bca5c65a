/*
 * After a level, asks the event holder for the current chapter's map elements and lets each
 * element whose LevelNumber equals the last completed level check for a stars upgrade. Release is
 * raised from that element's callback, or immediately when no element matches. The element list is
 * fetched again on every Execute.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Map;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.DataBase.Tools;
using Assets.Scripts.System.Tools;
using Zenject;

namespace Assets.Scripts.System.Sequences.StarsOnMap
{
    public class MapElementStarsSequence : ISequence
    {
        public event ISequence.ReleaseHandler Release;
        
        private readonly SessionDataContainer m_sessionDataContainer;
        private readonly EventHolder m_eventHolder;

        private List<MapElement> m_currentMapElements = new List<MapElement>();

        [Inject]
        public MapElementStarsSequence(DataBaseHolder dataBaseHolder, EventHolder eventHolder)
        {
            m_sessionDataContainer = dataBaseHolder.SessionData;
            m_eventHolder = eventHolder;
        }
        
        public void Initialize()
        {

        }

        public void Execute()
        {
            RegisterCurrentMapElements();
            var isAnyElementAchieveStar = false;

            var lastCompleteNumber = m_sessionDataContainer.LastCompletedLevelNumber;

            foreach (var mapElement in m_currentMapElements)
            {
                // Elements for any level other than LastCompletedLevelNumber are skipped.
                if(mapElement.LevelNumber != lastCompleteNumber)
                    continue;

                mapElement.CheckForStarsUpgrade(() =>
                {
                    Release?.Invoke();    
                });
                
                // This is set whether or not an upgrade actually happens, which leaves Release to
                // CheckForStarsUpgrade's callback.
                isAnyElementAchieveStar = true;
            }

            if (isAnyElementAchieveStar)
                return;
                
            Release?.Invoke();
        }

        private void RegisterCurrentMapElements()
        {
            m_currentMapElements = m_eventHolder.OnInitializeCurrentChapterElements();
        }
    }
}
