/*
 * A bubble element for the cups event. It needs no setup, and its display step writes the number 3
 * into its label.
 */
using Assets.Scripts.Core.NewLevels.Models;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Window.EventBubble.BubbleElements
{
    public class CupsEventBubbleElement : EventBubbleElementBase
    {
        [SerializeField] private TextMeshProUGUI m_loosePointsText;
        
        public override void Construct(bool isOneShotLevel, LevelDataModel levelModel)
        {
        }

        public override void DisplayBubbleElement()
        {
            m_loosePointsText.text = 3.ToString();
        }
    }
}
