/*
 * Holds the star-building panel's serialized references: scroll, map, puzzle and buy buttons, a
 * notification image, a Localize component for the location name, two content counters and the
 * delay between scroll taps.
 */
using System;
using Scripts.System.Tools.ContentOperations.UI;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0649
namespace UI.Panel.InGamePanel.Models.StarbuildingModels
{
    [Serializable]
    public class StarBuildingViewModel
    {
        [Header("Timing Settings")]

        [SerializeField]
        private float m_delayBetweenSbScrollTaps = 3f;

        [Header("Button Components")]

        [SerializeField]
        private Button m_SBRightButton;

        [SerializeField]
        private Button m_SBLeftButton;

        [SerializeField]
        private Button m_SBMapButton;

        [SerializeField]
        private Button m_SBPuzzleButton;

        [SerializeField]
        private Button m_starBuyButton;

        [Header("Object Components")]
        [SerializeField]
        private GameObject m_sbNotificationImage;

        [Header("Service Components")]
        [SerializeField]
        private I2.Loc.Localize m_locationNameText;

        [Header("Content Counters")]

        [SerializeField]
        private ContentOperationsUIElement m_tasksContentCounter;

        [SerializeField]
        private ContentOperationsUIElement m_puzzleContentCounter;

        public Button SbRightButton { get => m_SBRightButton; set => m_SBRightButton = value; }
        public Button SbLeftButton { get => m_SBLeftButton; set => m_SBLeftButton = value; }
        public Button SbMapButton { get => m_SBMapButton; set => m_SBMapButton = value; }
        public Button SbPuzzleButton { get => m_SBPuzzleButton; set => m_SBPuzzleButton = value; }
        public Button StarBuyButton { get => m_starBuyButton; set => m_starBuyButton = value; }

        public GameObject SbNotificationImage { get => m_sbNotificationImage; set => m_sbNotificationImage = value; }
        public I2.Loc.Localize LocationNameText { get => m_locationNameText; set => m_locationNameText = value; }
        public float DelayBetweenSbScrollButtons => m_delayBetweenSbScrollTaps;
        public ContentOperationsUIElement TasksContentCounter => m_tasksContentCounter;
        public ContentOperationsUIElement PuzzleContentCounter => m_puzzleContentCounter;
    }
}
