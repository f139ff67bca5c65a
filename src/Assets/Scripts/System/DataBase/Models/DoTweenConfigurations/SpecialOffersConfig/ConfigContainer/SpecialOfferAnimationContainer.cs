/*
 * ScriptableObject asset, created from the editor's Configurations menu, that stores a list
 * pairing special offer states with Spine animation references.
 */
using System.Collections.Generic;
using Assets.Scripts.System.DataBase.Models.DoTweenConfigurations.SpecialOffersConfig.Data;
using UnityEngine;

namespace Assets.Scripts.System.DataBase.Models.DoTweenConfigurations.SpecialOffersConfig.ConfigContainer
{
    [CreateAssetMenu(fileName = "SpecialOfferAnimationContainer", menuName = "Configurations/Animations/Special Offers/Spine Animation State", order = 54)]
    public class SpecialOfferAnimationContainer : ScriptableObject
    {
        [SerializeField]
        private List<SpecialOfferAnimationData> m_animationStatesData;

        /// <summary>
        /// Returns the serialized list itself, so changes made by callers change the asset's data.
        /// </summary>
        public List<SpecialOfferAnimationData> AnimationStatesData => m_animationStatesData;
    }
}
