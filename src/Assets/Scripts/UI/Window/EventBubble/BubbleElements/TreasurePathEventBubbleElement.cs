/*
 * A bubble element for the treasure path event that shows the level's pair count as text.
 * Construct stores the level model and looks up the active treasure path timed event. If no such
 * event is active, the display step leaves the text untouched.
 */
using Assets.Scripts.Core.GameEvents;
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.Application;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Window.EventBubble.BubbleElements
{
    public class TreasurePathEventBubbleElement : EventBubbleElementBase
    {
        [SerializeField] private TextMeshProUGUI m_loosePointsText;

        private IGameEvent m_treasurePathEvent;
        private LevelDataModel m_currentModel;
        
        public override void Construct(bool isOneShotLevel, LevelDataModel levelModel)
        {
            m_currentModel = levelModel;
            m_treasurePathEvent = Singleton<ApplicationContainer>.Instance.GameEventsHub.FindActiveTimedEvent(GameEventType.TreasurePath);
        }
        
        public override void DisplayBubbleElement()
        {
            if (m_treasurePathEvent == null)
            {
                return;
            }

            // Reads the model captured in Construct, so Construct must run first.
            m_loosePointsText.text = m_currentModel.PairCount.ToString();
        }
    }
}
