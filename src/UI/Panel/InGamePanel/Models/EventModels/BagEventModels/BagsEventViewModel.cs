/*
 * Holds the references and tuning values the bags event UI works from. These are two panels, each
 * with a fill bar, a fill duration, a list of preview position presets, and the prefab, holder and
 * animation presets for the reward sequence. The class is [Serializable], so an instance lives as
 * a field of some component and Unity fills it from that component's saved data. It runs no logic
 * itself, so when and in what order these references are used is decided by the code that reads
 * them.
 */
using System;
using System.Collections.Generic;
using UI.Spine_Elements.Events.Bags_Event.AnimatedReward;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Panel.InGamePanel.Models.EventModels.BagEventModels
{
    [Serializable]
    public class BagsEventViewModel
    {
        [Header("Panels")] 
        [SerializeField] 
        private GameObject m_upperViewPanel;
        [SerializeField] 
        private GameObject m_bottomViewPanel;

        /// <summary>
        /// Upper and bottom fill bars are stored separately; CurrentFillBar below holds whichever
        /// one a caller picks at runtime, and nothing in this class ties it to either of them.
        /// </summary>
        [SerializeField] 
        private Image m_upperFillBar;
        [SerializeField] 
        private Image m_bottomFillBar;
        [SerializeField] 
        private float m_barFillDuration;

        [Header("Preview Pos Presets")] 
        [SerializeField] 
        private List<BagsViewPreviewPresets> m_previewPresets;

        [Header("Reward Related")]
        [SerializeField] 
        private GameObject m_animatedBagElement;
        [SerializeField] 
        private GameObject m_rewardPrefab;
        [SerializeField] 
        private Transform m_rewardHolder;
        /// <summary>
        /// The single-wildcard case takes one preset, while the double, triple,
        /// triple-plus-hourglass and full-bag cases take lists whose length is whatever was
        /// assigned in the inspector.
        /// </summary>
        [SerializeField] 
        private AnimationModelPreset m_singleWildCardPreset;
        [SerializeField] 
        private List<AnimationModelPreset> m_doubleWildCardPreset;
        [SerializeField] 
        private List<AnimationModelPreset> m_tripleWildCardPreset;
        [SerializeField] 
        private List<AnimationModelPreset> m_tripleCardAndHourGlassPreset;
        [SerializeField] 
        private List<AnimationModelPreset> m_fullBagPreset;
        
        /// <summary>
        /// Has no [SerializeField], so Unity neither saves nor shows it. It starts null and only
        /// holds a value once CurrentFillBar is assigned at runtime.
        /// </summary>
        private Image m_currentFillBar;

        public GameObject UpperViewPanel
        {
            get => m_upperViewPanel;
            set => m_upperViewPanel = value;
        }

        public GameObject BottomViewPanel
        {
            get => m_bottomViewPanel;
            set => m_bottomViewPanel = value;
        }

        public Image UpperFillBar
        {
            get => m_upperFillBar;
            set => m_upperFillBar = value;
        }

        public Image BottomFillBar
        {
            get => m_bottomFillBar;
            set => m_bottomFillBar = value;
        }

        public Image CurrentFillBar
        {
            get => m_currentFillBar;
            set => m_currentFillBar = value;
        }

        public float BarFillDuration
        {
            get => m_barFillDuration;
            set => m_barFillDuration = value;
        }

        /// <summary>
        /// These getters hand out the serialized lists themselves, not copies, so a caller that
        /// adds or removes entries changes the data this model holds.
        /// </summary>
        public List<BagsViewPreviewPresets> PreviewPresets => m_previewPresets;

        public GameObject RewardPrefab => m_rewardPrefab;

        public GameObject AnimatedBagElement => m_animatedBagElement;

        public Transform RewardHolder => m_rewardHolder;

        public AnimationModelPreset SingleWildCardPreset => m_singleWildCardPreset;

        public List<AnimationModelPreset> DoubleWildCardPreset => m_doubleWildCardPreset;

        public List<AnimationModelPreset> TripleWildCardPreset => m_tripleWildCardPreset;

        public List<AnimationModelPreset> TripleCardAndHourGlassPreset => m_tripleCardAndHourGlassPreset;

        public List<AnimationModelPreset> FullBagPreset => m_fullBagPreset;
    }
}
