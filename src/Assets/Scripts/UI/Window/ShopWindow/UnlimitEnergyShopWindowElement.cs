/*
 * A shop tile for the 24-hour unlimited-energy offer. Initialize records the type and calls
 * SwitchButton. SwitchButton picks a greyed "activated" view or the normal purchasable view from
 * whether unlimited energy is active, then starts a countdown to the unlimited period's end. One
 * RealtimeTimer, registered with the container's timer holder, drives TimeTick. TimeTick shows the
 * remaining time and restores the purchasable view once the time runs out. A click debits
 * crystals, activates the offer, shows the reward and re-runs SwitchButton; a failed debit opens
 * the crystal tab instead.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.ShopWindow
{
    public class UnlimitEnergyShopWindowElement : MonoBehaviour, IShopWindowElement
    {
        /// <summary>
        /// Timer text shown once the countdown has ended.
        /// </summary>
        private const string END_TIME_TEXT = "--:--";

        [SerializeField]
        private TextMeshProUGUI m_priceText;
        [SerializeField]
        private GameObject m_getItemPrefab;
        [SerializeField]
        private Image m_buttonImage;
        [SerializeField]
        private Button m_buyButton;
        [SerializeField]
        private TextMeshProUGUI m_timerText;
        [SerializeField]
        private TextMeshProUGUI m_hourLable;
        [SerializeField]
        private List<Image> m_paintInBlack;
        [SerializeField]
        private TextMeshProUGUI m_offerLable;
        [SerializeField]
        private TextMeshProUGUI m_procentLable;
        [SerializeField]
        private CanvasGroup m_canvasGroup;

        private ShopWindowElementType m_type;
        /// <summary>
        /// Created on the first positive countdown and reused by every later SwitchButton.
        /// </summary>
        private RealtimeTimer m_timer;

        public void Initialize(ShopWindowElementType type, Action onClose)
        {
            m_type = type;
            SwitchButton();
        }

        public CanvasGroup GetCanvasGroup()
        {
            return m_canvasGroup;
        }

        public void InitializeDecorIndex(int index)
        {
        }

        private void SwitchButton()
        {
            // Computed before the state check and negative when the end time is already past. For
            // example, an end five minutes ago gives minus five minutes, which sends InitTimer
            // straight to TimeTick.
            TimeSpan remainingTime = ApplicationContainer.Instance.EnergyController.GetUnlimEnergyEndTime() - DateTime.UtcNow;

            if (ApplicationContainer.Instance.EnergyController.IsEnergyUnlimit())
            {
                SetActivatedView();
            } else
            {
                SetNonActivatedView();
            }

            InitTimer(remainingTime);
        }

        /// <summary>
        /// Disables the button, gives the button and every listed image the grey material, and
        /// prefixes each label with a TextMeshPro material tag to switch its outline preset.
        /// </summary>
        private void SetActivatedView()
        {
            m_buyButton.interactable = false;
            m_buttonImage.material = ApplicationContainer.Instance.UIController.BWMaterial;
            m_priceText.text = $"<material=\"nrkis - OutlineGray\">{ApplicationContainer.Instance.GlobalConst.UNLIMIT_ENERGY_PRICE}";
            m_offerLable.text = $"<material=\"nrkis - OutlineGray\">{LocalizationManager.GetTranslation("common/exclusiveOffer_lable")}";
            m_procentLable.text = $"<material=\"nrkis - OutlineGray\">{"-10%"}";

            foreach (var elem in m_paintInBlack)
            {
                elem.material = ApplicationContainer.Instance.UIController.BWMaterial;
            }

            m_hourLable.gameObject.SetActive(false);
        }

        /// <summary>
        /// Undoes the activated view: setting a material to null returns an image to its default UI
        /// material, and the labels are rewritten without the material tag.
        /// </summary>
        private void SetNonActivatedView()
        {
            m_buyButton.interactable = true;
            m_buttonImage.material = null;
            m_hourLable.gameObject.SetActive(true);

            foreach (var elem in m_paintInBlack)
            {
                elem.material = null;
            }
            m_hourLable.text = $"24 {LocalizationManager.GetTranslation("common/hours_text")}";
            m_priceText.text = $"{ApplicationContainer.Instance.GlobalConst.UNLIMIT_ENERGY_PRICE}";
            m_offerLable.text = $"{LocalizationManager.GetTranslation("common/exclusiveOffer_lable")}";
            m_procentLable.text = "-10%";
        }

        public void OnButtonClick()
        {
            // Activation, reward registration and the view refresh all happen only after a
            // successful crystal debit.
            if (ApplicationContainer.Instance.DataBaseHolder.Profiles.DebitCrystal(ApplicationContainer.Instance.GlobalConst.UNLIMIT_ENERGY_PRICE))
            {
                ApplicationContainer.Instance.EnergyController.EnergyUnlim24hourActivate();
                ApplicationContainer.Instance.RewardClaimHandler.RegisterNewShopReward(m_type);
                ApplicationContainer.Instance.RewardClaimHandler.DisplayRewards(RewardClaimType.Purchased);
                SwitchButton();
            }
            else
            {
                ApplicationContainer.Instance.EventHolder.ShowShopWindow(ShopWindow.ShopWindowTab.CrystalTab);
            }
            // Raised on both outcomes so inventory counters and energy tiles refresh either way.
            ApplicationContainer.Instance.EventHolder.OnInventoryCounterChanged();
            ApplicationContainer.Instance.EventHolder.OnEnergyValueChanged();
        }

        /// <summary>
        /// Only a positive span creates or restarts the timer. A zero or negative span is passed
        /// straight to TimeTick, so the expired state applies at once.
        /// </summary>
        private void InitTimer(TimeSpan time)
        {
            if (time.TotalSeconds > 0)
            {
                if (m_timer == null)
                {
                    m_timer = new RealtimeTimer();
                    ApplicationContainer.Instance.TimersHolder.AddOtherTimer(m_timer);
                    m_timer.OnTimeTick += TimeTick;
                }
                m_timer.Run(time, 2);
            }
            else
            {
                TimeTick(time);
            }
        }

        private void TimeTick(TimeSpan span)
        {
            // Anything above 0.1 seconds counts as running; at 0.05 seconds the timer row is
            // hidden, the dashes are shown and the purchasable view returns.
            if (span.TotalSeconds > .1)
            {
                m_timerText.transform.parent.gameObject.SetActive(true);
                m_timerText.text = Fmt.FmtInterval((int)span.TotalSeconds, false, true);
            }
            else
            {
                m_timerText.transform.parent.gameObject.SetActive(false);
                m_timerText.text = END_TIME_TEXT;
                SetNonActivatedView();
            }
        }

        /// <summary>
        /// Explicit interface member that hands the interface this component's own GameObject.
        /// </summary>
        GameObject IShopWindowElement.gameObject => base.gameObject;
    }
}
