/*
 * Serializable pair of a special offer state and the Spine animation asset for it, edited in the
 * inspector and exposed read-only.
 */
using System;
using Spine.Unity;
using UnityEngine;

namespace Assets.Scripts.System.DataBase.Models.DoTweenConfigurations.SpecialOffersConfig.Data
{
    [Serializable]
    public class SpecialOfferAnimationData
    {
        [SerializeField]
        private SpecialOfferStateType m_offerStateType;

        [SerializeField]
        private AnimationReferenceAsset m_animationClip; 
        
        public SpecialOfferStateType OfferStateType => m_offerStateType;

        public AnimationReferenceAsset AnimationClip => m_animationClip;
    }
}
