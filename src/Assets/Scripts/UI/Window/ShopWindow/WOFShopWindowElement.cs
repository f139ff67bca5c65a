/*
 * A shop tile for the wheel of fortune. Initialize subscribes InitTimer to inventory-counter
 * changes, creates a WheelOfFortuneController and runs InitTimer, then SetWOFState. InitTimer
 * restarts a countdown to 24 hours after the last free try. It also sets the button's label and
 * look from the first available spin option: free, ad, crystal price, or none. SetWOFState runs
 * last so that, while the wheel tutorial key is missing from game state, its locked grey view
 * overrides what InitTimer set. A click opens the wheel window and calls the supplied callback;
 * OnDestroy removes the event and timer-tick subscriptions.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.WheelOfFortune;
using I2.Loc;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.ShopWindow
{
  
    public class WOFShopWindowElement : MonoBehaviour, IShopWindowElement
    {
        [SerializeField]
        private TextMeshProUGUI m_timerText;
        [SerializeField]
        private GameObject m_timerBackground;
        [SerializeField]
        private GameObject m_freeSpinTextObject;
        [SerializeField]
        private Image m_buttonImage;
        [SerializeField]
        private Button m_buyButton;
        [SerializeField]
        private TextMeshProUGUI m_buttonText;
        [SerializeField]
        private CanvasGroup m_canvasGroup;

        [SerializeField]
        private Image m_crystalImage;

        [SerializeField]
        private Image m_eventImage;

        [SerializeField]
        private List<Image> m_itemsToSetBW;

        [SerializeField]
        private GameObject m_closedRibbonObject;
        [SerializeField]
        private TextMeshProUGUI m_ribbonText;

        [SerializeField]
        private Material m_bwMaterial;

        private ShopWindowElementType m_type;
        private RealtimeTimer m_timer;
        private WheelOfFortuneController m_wofController;
        private Action m_onClick;

        /// <summary>
        /// Looked up again from localization on each read.
        /// </summary>
        private string m_closedRibbonTextLocalized => LocalizationManager.GetTranslation("common/complete_level_text");

        public CanvasGroup GetCanvasGroup()
        {
            return m_canvasGroup;
        }

        public void InitializeDecorIndex(int index)
        {

        }

        public void Initialize(ShopWindowElementType type, Action onClick)
        {
            InitEvents();
            // Start with the crystal icon hidden and centred text; only the crystal-price branch
            // of InitTimer shows the icon and right-aligns the text.
            m_crystalImage.gameObject.SetActive(false);
            m_buttonText.alignment = TextAlignmentOptions.Center;
            m_type = type;
            m_onClick = onClick;
            // A fresh controller per Initialize; InitTimer reads every spin-availability check
            // from it.
            m_wofController = new WheelOfFortuneController();
            InitTimer();
            m_eventImage.gameObject.SetActive(false);
            SetWOFState();
        }

        private void InitEvents()
        {
            ApplicationContainer.Instance.EventHolder.OnInventoryCounterChangedEvent += InitTimer;
        }

        private void UninitEvents()
        {
            if (ApplicationContainer.Instance == null) {return;}
            ApplicationContainer.Instance.EventHolder.OnInventoryCounterChangedEvent -= InitTimer;
        }

        public void OnButtonClick()
        {
            ApplicationContainer.Instance.EventHolder.ShowWheelOfFortuneWindow();
            m_onClick?.Invoke();
        }

        private void OnDestroy()
        {
            UninitEvents();
            if (m_timer != null) { m_timer.OnTimeTick -= TimeTick; }
        }

        /// <summary>
        /// Also runs on each inventory-counter change, so the label follows spins being used or
        /// bought.
        /// </summary>
        private void InitTimer()
        {
            if (m_timer == null)
            {
                m_timer = new RealtimeTimer();
                ApplicationContainer.Instance.TimersHolder.AddOtherTimer(m_timer);
                m_timer.OnTimeTick += TimeTick;
            }
            // Remaining time is the last free try plus 24 hours minus now. For example, a last
            // free try 20 hours ago gives about a 4-hour countdown; past 24 hours the span is
            // negative.
            m_timer.Run(m_wofController.LastFreeTry + TimeSpan.FromHours(24) - DateTime.UtcNow, 2f);
            // Until the wheel tutorial key exists the button stays disabled whichever branch runs
            // below.
            m_buyButton.interactable = ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_WOF);
            // && binds tighter than ||, so an available free try alone selects this branch, while
            // free spins count only once the tutorial key exists.
            if (m_wofController.FreeTryAvailable() || m_wofController.HasFreeSpinsAvailable() && ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_WOF))
            {
                m_buttonText.text = LocalizationManager.GetTranslation("common/spin_button");
                m_buttonImage.material = null;
            } else
            {
                if (m_wofController.ADTryAvailable())
                {
                    m_buttonText.text = LocalizationManager.GetTranslation("common/spin_button");
                    m_buttonImage.material = null;
                }
                else
                {
                    if (m_wofController.CoinTryAvailable())
                    {
                        // Shows the configured spin price as the button text beside the crystal
                        // icon.
                        m_buttonText.text = ApplicationContainer.Instance.GlobalConst.WOF_SPIN_PRICE.ToString();
                        m_buttonText.alignment = TextAlignmentOptions.Right;
                        m_crystalImage.gameObject.SetActive(true);
                        m_buttonImage.material = null;
                    }
                    else
                    { 
                        m_buttonText.text = $"<material=\"nrkis - OutlineGray\"> {LocalizationManager.GetTranslation("common/spin_button")}";
                        // The button stays disabled until a later InitTimer finds a spin option
                        // again.
                        m_buyButton.interactable = false;
                        m_buttonImage.material = ApplicationContainer.Instance.UIController.BWMaterial;
                    }
                }
            }
        }

        private void TimeTick(TimeSpan span)
        {
            if (span.TotalSeconds > .1)
            {
                // Formats hours, minutes and seconds, for example 4 h 5 min 9 s as "4:05:09".
                m_timerText.text = span.ToString(@"h\:mm\:ss");
            }
            else
            {
                // At or below 0.1 seconds the free-spin text and timer background are hidden.
                m_freeSpinTextObject.SetActive(false);
                m_timerBackground.SetActive(false);
            }
        }

        /// <summary>
        /// Locked state applies only while the tutorial key is missing. It shows the ribbon with
        /// the required level, uses this component's own grey material and disables the button.
        /// </summary>
        private void SetWOFState()
        {
            if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_WOF))
            {
                m_closedRibbonObject.SetActive(true);
                m_ribbonText.text = $"{m_closedRibbonTextLocalized} {ApplicationContainer.Instance.GlobalConst.WOF_ACTIVE_LEVEL}";
                m_buttonText.text = $"<material=\"nrkis - OutlineGray\"> {LocalizationManager.GetTranslation("common/spin_button")}";
                m_freeSpinTextObject.SetActive(false);
                m_timerBackground.SetActive(false);
                m_buyButton.interactable = false;
                foreach (var item in m_itemsToSetBW)
                {
                    item.material = m_bwMaterial;
                }
            }
            else
            {
                m_closedRibbonObject.SetActive(false);
            }
        }

        /// <summary>
        /// Explicit interface member that hands the interface this component's own GameObject.
        /// </summary>
        GameObject IShopWindowElement.gameObject => base.gameObject;
    }
}
