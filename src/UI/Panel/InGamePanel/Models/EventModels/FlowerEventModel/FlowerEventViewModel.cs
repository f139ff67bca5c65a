/*
 * Holds the inspector-assigned prefabs, reward parent transform and animation presets that the
 * flower event UI draws on. Every member is exposed read-only.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI.Panel.InGamePanel.Models.EventModels.FlowerEventModel
{
    [Serializable]
    public class FlowerEventViewModel
    {
        [SerializeField]
        private GameObject m_animatedFlowerPrefab;
        [SerializeField]
        private GameObject m_animatedFlowerRewardPrefab;

        [SerializeField] 
        private Transform m_rewardHolder;

        /// <summary>
        /// The single-card case takes one preset, while the double-card and card-plus-hourglass
        /// cases take lists whose length is whatever the inspector holds. The getters return those
        /// lists themselves, so callers share them and can change them.
        /// </summary>
        [SerializeField] 
        private Assets.Scripts.UI.Spine_Elements.Events.Flowers_Event.FlowersCollect.FlowerAnimationPreset m_singleCardPreset;
        [SerializeField] 
        private List<Assets.Scripts.UI.Spine_Elements.Events.Flowers_Event.FlowersCollect.FlowerAnimationPreset> m_doubleCardPreset;
        [SerializeField] 
        private List<Assets.Scripts.UI.Spine_Elements.Events.Flowers_Event.FlowersCollect.FlowerAnimationPreset> m_cardAndHourGlassPreset;
        
        public GameObject AnimatedFlowerPrefab => m_animatedFlowerPrefab;
        public GameObject AnimatedFlowerRewardPrefab => m_animatedFlowerRewardPrefab;
        
        public Transform RewardHolder => m_rewardHolder;
        public Assets.Scripts.UI.Spine_Elements.Events.Flowers_Event.FlowersCollect.FlowerAnimationPreset SingleCardPreset => m_singleCardPreset;
        public List<Assets.Scripts.UI.Spine_Elements.Events.Flowers_Event.FlowersCollect.FlowerAnimationPreset> DoubleCardPreset => m_doubleCardPreset;
        public List<Assets.Scripts.UI.Spine_Elements.Events.Flowers_Event.FlowersCollect.FlowerAnimationPreset> CardAndHourGlassPreset => m_cardAndHourGlassPreset;
    }
}
