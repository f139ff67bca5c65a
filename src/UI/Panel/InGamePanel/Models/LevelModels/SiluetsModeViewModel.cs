/*
 * Holds the siluet level's panel, two separate image lists and a list of rect transforms. All of
 * them are assigned in the inspector and can be replaced through setters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Panel.InGamePanel.Models.LevelModels
{
    [Serializable]
    public class SiluetsModeViewModel
    {
        [SerializeField] 
        private GameObject m_siluetPanel;
        [SerializeField] 
        private List<Image> m_siluetImages;
        /// <summary>
        /// Separate from m_siluetImages. Nothing here keeps these lists or m_siluetRects the same
        /// length or matches their entries by index, so any pairing is left to the callers.
        /// </summary>
        [SerializeField]
        private List<Image> m_siluetImagesBigSmall;
        [SerializeField] 
        private List<RectTransform> m_siluetRects;

        public GameObject SiluetPanel
        {
            get => m_siluetPanel;
            set => m_siluetPanel = value;
        }

        public List<Image> SiluetImages
        {
            get => m_siluetImages;
            set => m_siluetImages = value;
        }

        public List<Image> SiluetImagesBigSmall
        {
            get => m_siluetImagesBigSmall;
            set => m_siluetImagesBigSmall = value;
        }

        public List<RectTransform> SiluetRects
        {
            get => m_siluetRects;
            set => m_siluetRects = value;
        }
    }
}
