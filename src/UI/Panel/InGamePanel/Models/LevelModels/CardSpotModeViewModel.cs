/*
 * Holds the inspector references for a card-spot level: a fake panel, a skip-card button and two
 * hint holder objects. It also holds a Spine SkeletonGraphic and two animation reference assets
 * named for the hint's idle and show states. All of them are read-only.
 */
using System;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Panel.InGamePanel.Models.LevelModels
{
    [Serializable]
    public class CardSpotModeViewModel
    {
        [SerializeField] 
        private GameObject m_fakePanel;
        
        [SerializeField] 
        private Button m_buttonSkipCard;
        
        [SerializeField] 
        private GameObject m_lineHintAnimationHolder;
        [SerializeField] 
        private GameObject m_hintAnimationHolder;
        /// <summary>
        /// SkeletonGraphic is the Spine runtime's UI renderer. The two AnimationReferenceAsset
        /// fields below point to animations as assets rather than by name strings.
        /// </summary>
        [SerializeField] 
        private SkeletonGraphic m_hintAnimator;
        [SerializeField] 
        private AnimationReferenceAsset m_hintIdleAnimClip;
        [SerializeField] 
        private AnimationReferenceAsset m_hintShowAnimClip;

        public Button ButtonSkipCard => m_buttonSkipCard;

        public GameObject FakePanel => m_fakePanel;
        public GameObject LineHintAnimationHolder => m_lineHintAnimationHolder;
        public GameObject HintAnimationHolder => m_hintAnimationHolder;

        public SkeletonGraphic HintAnimator => m_hintAnimator;

        public AnimationReferenceAsset HintIdleAnimClip => m_hintIdleAnimClip;

        public AnimationReferenceAsset HintShowAnimClip => m_hintShowAnimClip;
    }
}
