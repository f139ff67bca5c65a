/*
 * Holds the puzzle panel's serialized references: its text, the star-building and counter buttons,
 * a content counter element and a counter object. Unity fills each of them, and callers reach them
 * through properties.
 */
using System;
using Scripts.System.Tools.ContentOperations.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0649
namespace UI.Panel.InGamePanel.Models.PuzzleModels
{
    [Serializable]

    public class PuzzleViewModel
    {
        [SerializeField]
        private TextMeshProUGUI m_puzzleText;
        
        [SerializeField]
        private Button m_puzzleStarBuildingButton;

        [SerializeField]
        private Button m_puzzleCounterButton;

        [Header("Content Counters")]

        [SerializeField]
        private ContentOperationsUIElement m_sbContentCounter;

        /// <summary>
        /// PuzzleCounter reads and writes this field, and only the content counter below is exposed
        /// read-only.
        /// </summary>
        [SerializeField]
        private GameObject m_pazzleCounter;

        public Button PuzzleCounterButton { get => m_puzzleCounterButton; set => m_puzzleCounterButton = value; }
        public TextMeshProUGUI PuzzleText { get => m_puzzleText; set => m_puzzleText = value; }
        public Button PuzzleStarBuildingButton { get => m_puzzleStarBuildingButton; set => m_puzzleStarBuildingButton = value; }
        public GameObject PuzzleCounter { get => m_pazzleCounter; set => m_pazzleCounter = value; }

        public ContentOperationsUIElement SbContentCounter => m_sbContentCounter;
    }
}
