/*
 * Holds the odd-one level's panel together with its plate objects and tool images, and all three
 * can be replaced through setters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Panel.InGamePanel.Models.LevelModels
{
    [Serializable]
    public class OddOneModeViewModel
    {
        [SerializeField] 
        private GameObject m_oneOddPanel;

        /// <summary>
        /// Assigning the property replaces the whole list reference, and the getters return the
        /// stored lists, so edits through them change this model.
        /// </summary>
        [SerializeField] 
        private List<GameObject> m_platesList;
        [SerializeField] 
        private List<Image> m_toolsImages;

        public GameObject OneOddPanel
        {
            get => m_oneOddPanel;
            set => m_oneOddPanel = value;
        }

        public List<GameObject> PlatesList
        {
            get => m_platesList;
            set => m_platesList = value;
        }

        public List<Image> ToolsImages
        {
            get => m_toolsImages;
            set => m_toolsImages = value;
        }
    }
}
