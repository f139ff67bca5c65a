/*
 * Holds the scene references and animation clips for the bag upgrade preview, together with fixed
 * Spine skin names and the event name. BagUpgradeController reads all of these to play clips and
 * swap skins.
 */
using System;
using Spine.Unity;
using UnityEngine;

namespace UI.Spine_Elements.Events.Bags_Event.BagsUpgrade.Model
{
    [Serializable]
    public class BagUpgradeModel
    {
        /// <summary>
        /// Must match the event name inside the Spine skeleton data; the controller looks it up
        /// with FindEvent and swaps skins only when this event fires.
        /// </summary>
        private const string SKIN_SWAP_TRIGGER = "skin_2";
        /// <summary>
        /// These six names must exist as skins in the skeleton; the controller maps upgrade indices
        /// 0 to 5 onto them in this order.
        /// </summary>
        private const string BAG_00_SKIN       = "Bag_0";
        private const string BAG_01_SKIN       = "Bag_1";
        private const string BAG_02_SKIN       = "Bag_2";
        private const string BAG_03_SKIN       = "Bag_3";
        private const string BAG_04_SKIN       = "Bag_4";
        private const string BAG_05_SKIN       = "Bag_5";

        /// <summary>
        /// The controller activates this object in its constructor and deactivates it in Dispose.
        /// </summary>
        [SerializeField] private GameObject m_bagsAnimationHolder;
        /// <summary>
        /// Supplies both the animation service target and the AnimationState whose events the
        /// controller subscribes to.
        /// </summary>
        [SerializeField] private SkeletonGraphic m_animatedSkeleton;
        
        [Header("Animation Time Settings")]
        [SerializeField] private float m_updateAnimationDelay = 1.0f;
        
        [Header("Animation Clips")]
        [SerializeField] private AnimationReferenceAsset m_bounceAnimationClip;
        [SerializeField] private AnimationReferenceAsset m_changeAnimationClip;
        [SerializeField] private AnimationReferenceAsset m_changeIdleAnimationClip;
        public                   string                  SkinSwapEventName => SKIN_SWAP_TRIGGER;

        public string DefaultBagSkinName => BAG_00_SKIN;
        public string Bag01SkinName => BAG_01_SKIN;
        public string Bag02SkinName => BAG_02_SKIN;
        public string Bag03SkinName => BAG_03_SKIN;
        public string Bag04SkinName => BAG_04_SKIN;
        public string Bag05SkinName => BAG_05_SKIN;
        
        public GameObject            BagsAnimationHolder    => m_bagsAnimationHolder;
        public SkeletonGraphic       AnimatedSkeleton => m_animatedSkeleton;

        public AnimationReferenceAsset BounceAnimationClip {get { return m_bounceAnimationClip;}}
        public float                   UpdateAnimationDelay => m_updateAnimationDelay;

        public AnimationReferenceAsset ChangeAnimationClip {get { return m_changeAnimationClip;}}
        public AnimationReferenceAsset ChangeIdleAnimationClip {get { return m_changeIdleAnimationClip;}}
    }
}
