/*
 * A shop tile for one of four small energy packs. Initialize stores the pack type and calls
 * SetData. SetData reads the pack's energy amount, crystal price, owned bottle count and icon from
 * the application container, fills the labels and shows either the buy pair or the apply pair of
 * buttons. SetData is subscribed to the energy-changed event, and both PurchaseEnergy and
 * ApplyEnergyBotle raise that event, so every click ends with this tile and any other subscribed
 * tile rebuilding. While unlimited energy is active, the apply click shows a message instead of
 * using a bottle.
 */
using System;
using Assets.Scripts.System.Application;
using TMPro;
using UI.Tools.SpecialEventDecorator;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.ShopWindow
{
    public class SmallEnergyShopWindowElement : MonoBehaviour, IShopWindowElement
    {
        [SerializeField]
        private Image m_mainImage;
        [SerializeField]
        private GameObject m_saleBadge;
        [SerializeField]
        private TextMeshProUGUI m_headerText;
        [SerializeField]
        private TextMeshProUGUI m_priceText;
        [SerializeField]
        private GameObject m_getItemPrefab;
        [SerializeField]
        private Assets.Scripts.UI.Tools.PaintInBlackGroup m_paintGroup;
        [SerializeField]
        private CanvasGroup m_canvasGroup;

        [SerializeField]
        private GameObject m_buyButtonFake;
        [SerializeField]
        private GameObject m_buyButtonTrue;

        [SerializeField]
        private Image m_applyButtonFake;
        [SerializeField]
        private GameObject m_applyButtonTrue;

        [SerializeField]
        private TextMeshProUGUI m_counterBotle;

        [SerializeField]
        private RectTransform m_counterRect;

        [SerializeField]
        private RectTransform m_counterFirstPosition;
        [SerializeField]
        private RectTransform m_counterSecondPosition;

        [Header("Decoration")]
        [SerializeField]
        private SpecialEventDecorationHandler m_decorationHandler = null;

        private ShopWindowElementType m_type;

        private Action m_onClick;
        private Action m_onBuyItem;
        private Action m_onApplyBotle;

        /// <summary>
        /// True only when unlimited energy is off at the last SetData. It gates OnApplyButtonClick
        /// only; buying is not affected.
        /// </summary>
        private bool m_interactable;

        private int m_currentDecorIndex;
        
        public CanvasGroup GetCanvasGroup()
        {
            return m_canvasGroup;
        }

        public void InitializeDecorIndex(int index)
        {
            m_currentDecorIndex = index;
        }

        public void Initialize(ShopWindowElementType type, Action onBuyItem)
        {
            m_onBuyItem = onBuyItem;
            m_type = type;
            SetData();
            // SetData runs once here and again on every energy change, so the tile rebuilds itself
            // after a purchase or an applied bottle. An earlier subscription is removed first, so
            // OnDestroy leaves none behind.
            UnInitEvents();
            InitEvents();
        }

        /// <summary>
        /// Rebuilds the whole tile from current service state, so it can run any number of times.
        /// </summary>
        private void SetData()
        {
            // These defaults stay when the type matches no case: icon and click actions remain
            // null and the bottle count stays 0, so the buy buttons are shown.
            Action tryOnClickAction = null;
            Action tryOnApplyClickAction = null;
            Sprite icon = null;

            int price = 0;
            int count = 0;
            int vialsCount = 0;

            switch (this.m_type)
            {
                case ShopWindowElementType.Small_EnergyPack_1:
                    {
                        count = ApplicationContainer.Instance.GlobalConst.ENERGYPACK_1_COUNT;
                        price = ApplicationContainer.Instance.GlobalConst.ENERGYPACK_1_PRICE;
                        vialsCount = ApplicationContainer.Instance.EnergyService.GetCountEnergyBotle(EnergyBotleType.Energy12);
                        icon = ApplicationContainer.Instance.UIController.EnergyIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_ENERGYPACK_1_NAME);
                        // The lambda captures the local price after this case has assigned it, so
                        // a click debits this pack's configured price.
                        tryOnClickAction = () => PurchaseEnergy(EnergyBotleType.Energy12, price);
                        tryOnApplyClickAction = () => ApplyEnergyBotle(EnergyBotleType.Energy12);
                        // The decoration indices are not in pack order: pack 2 passes 2, pack 3
                        // passes 1 and pack 4 passes 3.
                        EnableSpecialDecorationIfNeeded(0);
                        // Only pack 1 uses the second counter position; the other three packs
                        // share the first.
                        SetCounterPosition(m_counterSecondPosition);
                        break;
                    }
                case ShopWindowElementType.Small_EnergyPack_2:
                    {
                        count = ApplicationContainer.Instance.GlobalConst.ENERGYPACK_2_COUNT;
                        price = ApplicationContainer.Instance.GlobalConst.ENERGYPACK_2_PRICE;
                        vialsCount = ApplicationContainer.Instance.EnergyService.GetCountEnergyBotle(EnergyBotleType.Energy36);
                        icon = ApplicationContainer.Instance.UIController.EnergyIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_ENERGYPACK_2_NAME);
                        tryOnClickAction = () => PurchaseEnergy(EnergyBotleType.Energy36, price);
                        tryOnApplyClickAction = () => ApplyEnergyBotle(EnergyBotleType.Energy36);
                        EnableSpecialDecorationIfNeeded(2);
                        SetCounterPosition(m_counterFirstPosition);
                        break;
                    }
                case ShopWindowElementType.Small_EnergyPack_3:
                    {
                        count = ApplicationContainer.Instance.GlobalConst.ENERGYPACK_3_COUNT;
                        price = ApplicationContainer.Instance.GlobalConst.ENERGYPACK_3_PRICE;
                        vialsCount = ApplicationContainer.Instance.EnergyService.GetCountEnergyBotle(EnergyBotleType.Energy60);
                        icon = ApplicationContainer.Instance.UIController.EnergyIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_ENERGYPACK_3_NAME);
                        tryOnClickAction = () => PurchaseEnergy(EnergyBotleType.Energy60, price);
                        tryOnApplyClickAction = () => ApplyEnergyBotle(EnergyBotleType.Energy60);
                        EnableSpecialDecorationIfNeeded(1);
                        SetCounterPosition(m_counterFirstPosition);
                        break;
                    }
                case ShopWindowElementType.Small_EnergyPack_4:
                    {
                        count = ApplicationContainer.Instance.GlobalConst.ENERGYPACK_4_COUNT;
                        price = ApplicationContainer.Instance.GlobalConst.ENERGYPACK_4_PRICE;
                        vialsCount = ApplicationContainer.Instance.EnergyService.GetCountEnergyBotle(EnergyBotleType.Energy100);
                        icon = ApplicationContainer.Instance.UIController.EnergyIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_ENERGYPACK_4_NAME);
                        tryOnClickAction = () => PurchaseEnergy(EnergyBotleType.Energy100, price);
                        tryOnApplyClickAction = () => ApplyEnergyBotle(EnergyBotleType.Energy100);
                        EnableSpecialDecorationIfNeeded(3);
                        SetCounterPosition(m_counterFirstPosition);
                        break;
                    }
            }

            // Owned bottles switch the tile to apply mode. For example, two stored Energy36
            // bottles show the apply buttons with a counter of "2"; zero shows the buy buttons.
            if (vialsCount > 0)
            {
                m_applyButtonFake.gameObject.SetActive(true);
                m_applyButtonTrue.SetActive(true);
                m_buyButtonFake.SetActive(false);
                m_buyButtonTrue.SetActive(false);
            }
            else
            {
                m_applyButtonFake.gameObject.SetActive(false);
                m_applyButtonTrue.SetActive(false);
                m_buyButtonFake.SetActive(true);
                m_buyButtonTrue.SetActive(true);
            }

            m_counterBotle.text = vialsCount.ToString();
            m_mainImage.sprite = icon;
            // The click delegates are replaced on every rebuild, so the buttons always act for the
            // current type.
            m_onClick = tryOnClickAction;
            m_onApplyBotle = tryOnApplyClickAction;

            // Both branches write the same header and price text. Unlimited energy only greys the
            // apply button's image and clears m_interactable.
            if (ApplicationContainer.Instance.EnergyController.IsEnergyUnlimit())
            {
                m_headerText.text = count.ToString();
                m_applyButtonFake.material = ApplicationContainer.Instance.UIController.BWMaterial;
                m_priceText.text = price.ToString();
                m_interactable = false;
            }
            else
            {
                m_headerText.text = count.ToString();
                m_priceText.text = price.ToString();
                m_interactable = true;
            }
        }

        /// <summary>
        /// Passes the pack's index to the decoration handler, which decides whether a special-event
        /// decoration applies to it.
        /// </summary>
        private void EnableSpecialDecorationIfNeeded(int index)
        {
            m_decorationHandler.CheckForEventActiveByIndex(index);
        }

        private void InitEvents()
        {
            ApplicationContainer.Instance.EventHolder.OnEnergyValueChangedEvent += SetData;
        }

        /// <summary>
        /// Returns quietly when the container or its event holder is null, so OnDestroy can run
        /// without either of them.
        /// </summary>
        private void UnInitEvents()
        {
            if (ApplicationContainer.Instance == null || ApplicationContainer.Instance.EventHolder == null)
                return;
            ApplicationContainer.Instance.EventHolder.OnEnergyValueChangedEvent -= SetData;
        }

        public void OnButtonClick()
        {
            m_onClick();
        }

        /// <summary>
        /// When allowed, starts the flying-energy effect from the apply button's world position
        /// before the bottle is used.
        /// </summary>
        public void OnApplyButtonClick()
        {
            if (m_interactable)
            {
                ApplicationContainer.Instance.EventHolder.OnFlyEnergy(m_applyButtonFake.transform.position);
                m_onApplyBotle?.Invoke();
            } else
            {
                // The message and header come from localization keys.
                ApplicationContainer.Instance.UIController.ShowMessageDialog(I2.Loc.LocalizationManager.GetTranslation("common/unlim_enrgy_message"), I2.Loc.LocalizationManager.GetTranslation("common/unlim_energy_header"));
            }
        }

        /// <summary>
        /// Raising the energy-changed event after the bottle is used makes SetData refresh the
        /// counter. A tile whose last bottle is used flips back to the buy buttons.
        /// </summary>
        private void ApplyEnergyBotle(EnergyBotleType type)
        {
            ApplicationContainer.Instance.EnergyService.ApplyEnergyBotle(type);
            ApplicationContainer.Instance.EventHolder.OnEnergyValueChanged();
        }

        /// <summary>
        /// DebitCrystal reports success as a bool. For example, with price 30 and a balance of 20
        /// the debit fails, no bottle is added and the shop switches to the crystal tab.
        /// </summary>
        private void PurchaseEnergy(EnergyBotleType type, int price)
        {
            if (ApplicationContainer.Instance.DataBaseHolder.Profiles.DebitCrystal(price))
            {
                ApplicationContainer.Instance.EventHolder.OnFlyCristal(m_buyButtonFake.transform.position);
                ApplicationContainer.Instance.EnergyService.AddEnergyBotle(type, 1);
            } else
            {
                ApplicationContainer.Instance.EventHolder.ShowShopWindow(ShopWindow.ShopWindowTab.CrystalTab);
            }
            // Both events are raised whether or not the debit succeeded, so counters and this tile
            // refresh on either outcome.
            ApplicationContainer.Instance.EventHolder.OnInventoryCounterChanged();
            ApplicationContainer.Instance.EventHolder.OnEnergyValueChanged();
        }

        /// <summary>
        /// Copies only the anchored position of a placeholder rect, not its size or parent.
        /// </summary>
        private void SetCounterPosition(RectTransform position)
        {
            m_counterRect.anchoredPosition = position.anchoredPosition;
        }

        private void OnDestroy()
        {
            UnInitEvents();
        }

        /// <summary>
        /// Explicit interface member that hands the interface this component's own GameObject.
        /// </summary>
        GameObject IShopWindowElement.gameObject => base.gameObject;

    }
}
