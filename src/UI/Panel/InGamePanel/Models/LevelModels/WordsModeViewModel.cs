/*
 * Holds the words level's panel, its TextMeshPro word texts, a list of cross-line images and a
 * skip-card button. All four can be replaced through setters.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Panel.InGamePanel.Models.LevelModels
{
    [Serializable]
    public class WordsModeViewModel
    {
        /// <summary>
        /// The field is named m_wotdsPanel but exposed as WordsPanel. Renaming the field would lose
        /// its saved inspector reference unless FormerlySerializedAs is added.
        /// </summary>
        [SerializeField] 
        private GameObject m_wotdsPanel;
        
        /// <summary>
        /// WordsMesh and WordsCrossLines are independent lists; nothing here keeps their lengths
        /// equal or pairs their entries.
        /// </summary>
        [SerializeField] 
        private List<TextMeshProUGUI> m_wordsMesh;
        [SerializeField] 
        private List<Image> m_wordsCrosslines;

        [SerializeField] 
        private Button m_buttonSkipCard;

        public GameObject WordsPanel
        {
            get => m_wotdsPanel;
            set => m_wotdsPanel = value;
        }

        public List<TextMeshProUGUI> WordsMesh
        {
            get => m_wordsMesh;
            set => m_wordsMesh = value;
        }

        public List<Image> WordsCrossLines
        {
            get => m_wordsCrosslines;
            set => m_wordsCrosslines = value;
        }

        public Button ButtonSkipCard
        {
            get => m_buttonSkipCard;
            set => m_buttonSkipCard = value;
        }
    }
}
