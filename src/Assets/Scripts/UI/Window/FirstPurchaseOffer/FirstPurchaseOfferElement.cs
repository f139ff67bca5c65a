/*
 * One offer card in the first-purchase window, for either boosters or crystals. Initialize fills
 * the multiplier and reward texts for its type, wires the use button and subscribes to the shared
 * multiplier timer tick. While the card exists, the tick updates both timer labels, and OnDestroy
 * unsubscribes. Pressing the button opens the shop on the matching tab, hands on the close
 * callback, and then closes the parent window.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.ShopWindow;
using I2.Loc;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.FirstPurchaseOffer
{
    public class FirstPurchaseOfferElement : MonoBehaviour, IFirstPurchaseOfferElement
    {
        private const String END_TIME_TEXT = "--:--";

        [SerializeField]
        private RectTransform m_elementRect;
        [SerializeField]
        private TextMeshProUGUI m_rewardText;
        [SerializeField]
        private TextMeshProUGUI m_multiplierText;
        [SerializeField]
        private TextMeshProUGUI m_timerText;
        [SerializeField]
        private TextMeshProUGUI m_timerTextFromShop;
        [SerializeField]
        private Button m_btnUse;
        [SerializeField]
        private GameObject m_fromShopFooterHolder;
        [SerializeField]
        private GameObject m_regularFooterHolder;

        private IBaseWindow m_parentWindow;
        private Action m_onClose;

        /// <summary>
        /// The mediator calls this before SetUpFooterView and SetUpView. The parent window and
        /// close callback are stored for OnButtonClick.
        /// </summary>
        public void Initialize(FirstPurchaseOfferType type, IBaseWindow parentWindow, Action onClose)
        {
            InitEvents();

            var multiplyCoefficient = ApplicationContainer.Instance.FirstPurchaseOfferController.GetMultiplyCoefficient(type);
            // For example, a coefficient of 2 shows as x2.
            m_multiplierText.text = $"x{multiplyCoefficient}";
            m_btnUse.onClick.AddListener(() => OnButtonClick(type));
            m_parentWindow = parentWindow;
            m_onClose = onClose;

            // The localized template receives the coefficient as its first format argument. A type
            // other than these two leaves the reward text unchanged.
            switch (type)
            {
                case FirstPurchaseOfferType.Boosters:

                    m_rewardText.text = string.Format(LocalizationManager.GetTranslation("common/first_purchase_offer_boosts_text"), multiplyCoefficient);
                    break;

                case FirstPurchaseOfferType.Crystals:

                    m_rewardText.text = string.Format(LocalizationManager.GetTranslation("common/first_purchase_offer_crystals_text"), multiplyCoefficient);
                    break;
            }
        }

        /// <summary>
        /// Exactly one footer is active afterwards. Each footer carries its own timer label, and
        /// TimerTick writes both labels, so either footer shows the current time.
        /// </summary>
        public void SetUpFooterView(bool isOpenedFromShop)
        {
            if (isOpenedFromShop)
            {
                m_regularFooterHolder.SetActive(false);
                m_fromShopFooterHolder.SetActive(true);    
            }
            else
            {
                m_fromShopFooterHolder.SetActive(false);
                m_regularFooterHolder.SetActive(true);
            }
        }

        public void SetUpView(Vector2 position)
        {
            m_elementRect.anchoredPosition = position;
        }

        private void InitEvents()
        {
            ApplicationContainer.Instance.EventHolder.OnFirstMultiplierTimerTickEvent += TimerTick;
        }

        private void UninitEvents()
        {
            ApplicationContainer.Instance.EventHolder.OnFirstMultiplierTimerTickEvent -= TimerTick;
        }

        #region Events

        /// <summary>
        /// The shop is opened before the parent window closes. m_onClose is passed to the shop
        /// window rather than invoked here.
        /// </summary>
        public void OnButtonClick(FirstPurchaseOfferType type)
        {
            switch (type)
            {
                case FirstPurchaseOfferType.Boosters:

                    ApplicationContainer.Instance.EventHolder.ShowShopWindow(ShopWindow.ShopWindow.ShopWindowTab.BoostTab, false, m_onClose, true);
                    break;

                case FirstPurchaseOfferType.Crystals:

                    ApplicationContainer.Instance.EventHolder.ShowShopWindow(ShopWindow.ShopWindow.ShopWindowTab.CrystalTab, false, m_onClose, true);
                    break;
            }

            ApplicationContainer.Instance.EventHolder.OnWindowCloseNew(m_parentWindow, true, true);
        }

        public void TimerTick(TimeSpan span)
        {
            // Remaining time above 0.1 seconds is truncated to whole seconds, so 90.7 seconds is
            // formatted as 90. Anything at or below 0.1, including negative spans, shows the
            // placeholder.
            if (span.TotalSeconds > 0.1)
            {
                m_timerText.text = Fmt.FmtInterval((int)span.TotalSeconds, false, true);
                m_timerTextFromShop.text = Fmt.FmtInterval((int)span.TotalSeconds, false, true);
            }
            else
            {
                m_timerText.text = END_TIME_TEXT;
                m_timerTextFromShop.text = END_TIME_TEXT;
            }
        }
        #endregion
        /// <summary>
        /// Removing the handler stops the event holder from calling into this destroyed card.
        /// </summary>
        private void OnDestroy()
        {
            UninitEvents();
        }
    }
}
