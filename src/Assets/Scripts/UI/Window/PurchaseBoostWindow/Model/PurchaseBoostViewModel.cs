/*
 * Holds the scene references for the booster purchase window, set in the Unity inspector and
 * exposed read-only to the mediator and controllers. These are the close and crystal-shop buttons,
 * the crystal and help texts, and the prefab and parent used for booster elements. ThisWindow is
 * the one writable member; the window assigns it at injection time so code can reach the window
 * itself.
 */
using Assets.Scripts.UI.Window.ShopWindow.BoosterElement;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.PurchaseBoostWindow.Model
{
    [Serializable]
    public class PurchaseBoostViewModel : IPurchaseBoostViewModel
    {
        #region Variables

        [Header("Common Window Elements")]
        [SerializeField] private Button m_closeButton;
        [SerializeField] private Button m_crystalShopButton;
        [SerializeField] private TextMeshProUGUI m_crystalCountText;
        [SerializeField] private TextMeshProUGUI m_boosterHelpText;

        [Header("Elements Content")]
        [SerializeField] private BoosterLandingElement m_elementPrefab;
        [SerializeField] private RectTransform m_prefabParent;

        #endregion

        #region Properties

        public Button CloseButton => m_closeButton;
        public Button CrystalShopButton => m_crystalShopButton;
        public TextMeshProUGUI CrystalCountText => m_crystalCountText;
        public TextMeshProUGUI BoosterHelpText => m_boosterHelpText;
        public BoosterLandingElement ElementPrefab => m_elementPrefab;
        public RectTransform PrefabParent => m_prefabParent;
        public BaseWindow ThisWindow { get; set; }
        #endregion

    }
}
