/*
 * Asset holding the header and plate prefabs for two popup themes, desert and garden. It is
 * created through the Configurations/Monetization/SnakeOffer menu and exposed as read-only
 * properties, so code can pick a theme's pair but cannot replace it.
 */
using Scripts.System.Tools.SnakeOfferFeature.UI.Element;
using UnityEngine;

namespace Scripts.System.Tools.SnakeOfferFeature.Internal.Configuration
{
    [CreateAssetMenu(
        menuName = "Configurations/Monetization/SnakeOffer",
        fileName = "Snake_Offer_Popup_Prefabs_Config")]
    public sealed class SnakeOfferPopupPrefabsConfig : ScriptableObject
    {
        /// <summary>
        /// Each theme needs both a header prefab and a plate prefab, and both are assigned only in
        /// the inspector.
        /// </summary>
        [Header("Desert Prefabs")]
        [SerializeField]
        private SnakePopupHeaderElement m_desertHeaderElementPrefab;
        [SerializeField]
        private SnakePopupPlateElement m_desertPlateElementPrefab;

        [Header("Garden Prefabs")]
        [SerializeField]
        private SnakePopupHeaderElement m_gardenHeaderElementPrefab;
        [SerializeField]
        private SnakePopupPlateElement m_gardenPlateElementPrefab;

        public SnakePopupHeaderElement DesertHeaderElementPrefab => m_desertHeaderElementPrefab;
        public SnakePopupPlateElement DesertPlateElementPrefab => m_desertPlateElementPrefab;
        public SnakePopupHeaderElement GardenHeaderElementPrefab => m_gardenHeaderElementPrefab;
        public SnakePopupPlateElement GardenPlateElementPrefab => m_gardenPlateElementPrefab;
    }
}
