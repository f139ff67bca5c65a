/*
 * Holds the inspector-assigned UI references of one star-building entry (icon, progress bar and
 * fill image, star button with its label, task text and an end-position object) and exposes each
 * through a read-write property. It has no logic: every property reads or replaces the matching
 * serialized field.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.BuyWindow
{
    public class StarBuildingItem : MonoBehaviour
    {
        [SerializeField] private Image m_itemIcon = null;
        [SerializeField] private GameObject m_itemProgressBar = null;
        [SerializeField] private Image m_progressBarImage = null;
        [SerializeField] private Button m_itemStarButton = null;
        [SerializeField] private TextMeshProUGUI m_textStarButton = null;
        [SerializeField] private TextMeshProUGUI m_itemTaskText = null;
        [SerializeField] private GameObject m_starEndPos = null;

        /// <summary>
        /// Filled from the inspector; the setter swaps the whole list reference rather than editing
        /// its items.
        /// </summary>
        [SerializeField] private List<GameObject> m_progressBarOver;

        public Image ItemIcon { get => m_itemIcon; set => m_itemIcon = value; }
        public GameObject ItemProgressBar { get => m_itemProgressBar; set => m_itemProgressBar = value; }
        public Image ProgressBarImage { get => m_progressBarImage; set => m_progressBarImage = value; }
        public Button ItemStarButton { get => m_itemStarButton; set => m_itemStarButton = value; }
        public TextMeshProUGUI TextStarButton { get => m_textStarButton; set => m_textStarButton = value; }
        public TextMeshProUGUI ItemTaskText { get => m_itemTaskText; set => m_itemTaskText = value; }
        public List<GameObject> ProgressBarOver { get => m_progressBarOver; set => m_progressBarOver = value; }
        public GameObject StarEndPos { get => m_starEndPos; set => m_starEndPos = value; }
    }
}
