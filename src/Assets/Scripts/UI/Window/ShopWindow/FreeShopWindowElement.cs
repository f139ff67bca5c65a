/*
 * Drives a shop entry that grants crystals or energy for watching a rewarded ad. Initialize stores
 * the entry type and refreshes counters, availability and the recharge timer through
 * UpdateCounters. The timer ticks update the countdown text and call UpdateCounters again when it
 * finishes. A click runs TriggerAdAsync, which shows a message when no charges remain or when
 * energy is unlimited. For energy, it otherwise starts the ad with AddEnergy and OnEnergyAdClosed
 * as callbacks. AddEnergy only raises m_isRewardApplied. The close handler grants the energy, so
 * the reward is given only after the ad has completed and then closed.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.ShopWindow.Mediator;
using Assets.Scripts.UI.Window.ShopWindow.ViewModel;
using I2.Loc;
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using DG.Tweening;
using Cysharp.Threading.Tasks;
using Console = Assets.Scripts.System.Application.Console;

namespace Assets.Scripts.UI.Window.ShopWindow
{
    public class FreeShopWindowElement : MonoBehaviour, IShopWindowElement
    {
        /// <summary>
        /// Timer text shown once the remaining time drops to 0.1 s or less.
        /// </summary>
        private const string
            END_TIME_TEXT = "--:--";

        [SerializeField]
        private Image
            m_adButtonImage;
        [SerializeField]
        private TMPro.TextMeshProUGUI
            m_countText;
        [SerializeField]
        private TMPro.TextMeshProUGUI
            m_timerText;
        [SerializeField]
        private Button
            m_button;
        [SerializeField]
        private Image
            m_buttonImage;
        [SerializeField]
        private Image
            m_buttonIcon;
        [SerializeField]
        private TMPro.TextMeshProUGUI
            m_buttonPriceText;
        [SerializeField]
        private GameObject m_getItemPrefab;
        [SerializeField]
        private Image
            m_flyingParticle_1;
        [SerializeField]
        private Image
            m_flyingParticle_2;
        [SerializeField]
        private Image
            m_flyingParticle_3;
        [SerializeField]
        private CanvasGroup
            m_canvasGroup;
        [SerializeField]
        private Image
            m_eventImage;
        /// <summary>
        /// Any value other than FreeCrystal is handled as energy by the default branches.
        /// </summary>
        private ShopWindowElementType
            m_type;
        /// <summary>
        /// Created lazily on the first positive recharge time and registered with TimersHolder.
        /// Later refreshes reuse it.
        /// </summary>
        private RealtimeTimer
            m_timer = null;
        /// <summary>
        /// Set by the completion callback and read and cleared by OnEnergyAdClosed.
        /// </summary>
        private bool
            m_isRewardApplied;

        public CanvasGroup GetCanvasGroup()
        {
            return m_canvasGroup;
        }
        public void InitializeDecorIndex(int index)
        {

        }
        public void Initialize(ShopWindowElementType type, global::System.Action onClose)
        {
            m_type = type;
            UpdateCounters();

            if (m_eventImage != null)
            {
                m_eventImage.gameObject.SetActive(false);
            }
            SetPrice(type);
        }

        private void SetPrice(ShopWindowElementType type)
        {
            // Only FreeEnergy has a crystal price, so every other type shows "0".
            var price = 0;

            if (type == ShopWindowElementType.FreeEnergy)
            {
                price = Singleton<ApplicationContainer>.Instance.GlobalConst.CRYSTAL_PLACEMENT_PRICES[CrystalPlacementType.FreeEnergy];
            }

            m_buttonPriceText.text = $"{price}";
        }

        private void UpdateCounters()
        {
            var isAvailable = true;
            TimeSpan time;

            // The crystal entry shows the fixed free pack size. The energy entry shows the charges
            // left.
            switch (m_type)
            {
                case ShopWindowElementType.FreeCrystal:
                    Singleton<ApplicationContainer>.Instance.MotivationADSHolder.MotivationTriggerCharges(MotivationTriggerType.RewardCrystals);
                    time = Singleton<ApplicationContainer>.Instance.MotivationADSHolder.MotivationTriggerTimeToRecharge(MotivationTriggerType.RewardCrystals);
                    m_countText.text = Singleton<ApplicationContainer>.Instance.GlobalConst.CRYSTALPACK_FREEFORADS.ToString();

                    isAvailable = Singleton<ApplicationContainer>.Instance.MotivationADSHolder.MotivationTriggerAvailable(MotivationTriggerType.RewardCrystals);
                    break;
                case ShopWindowElementType.FreeEnergy:
                default:
                    Singleton<ApplicationContainer>.Instance.MotivationADSHolder.MotivationTriggerCharges(MotivationTriggerType.RewardEnergy);
                    time = Singleton<ApplicationContainer>.Instance.MotivationADSHolder.MotivationTriggerTimeToRecharge(MotivationTriggerType.RewardEnergy);

                    isAvailable = Singleton<ApplicationContainer>.Instance.MotivationADSHolder.MotivationTriggerAvailable(MotivationTriggerType.RewardEnergy);
                    m_countText.text = Singleton<ApplicationContainer>.Instance.MotivationADSHolder.MotivationTriggerCharges(MotivationTriggerType.RewardEnergy).ToString();
                    break;
            }

            // A zero or negative recharge time skips the timer and hides the countdown directly.
            InitTimer(time);

            // A null material restores the default look. The BW material greys out the button
            // while no ad is available.
            if (isAvailable == true)
            {
                m_button.interactable = true;
                m_buttonImage.material = null;
                m_buttonIcon.material = null;
            }
            else
            {
                m_button.interactable = false;
                m_buttonImage.material = Singleton<ApplicationContainer>.Instance.UIController.BWMaterial;
                m_buttonIcon.material = Singleton<ApplicationContainer>.Instance.UIController.BWMaterial;
            }
        }

        public void OnButtonClick()
        {
            // TriggerAdAsync contains no await, so its whole body runs before Forget returns.
            TriggerAdAsync().Forget();
        }

        private async UniTask TriggerAdAsync()
        {
            // ...because vertical layout group isn't updating it by itself and btn is working too long...
            m_adButtonImage.raycastTarget = false;
            m_adButtonImage.raycastTarget = true;

            switch (m_type)
            {
                case ShopWindowElementType.FreeCrystal:
                    if (Singleton<ApplicationContainer>.Instance.MotivationADSHolder.MotivationTriggerAvailable(MotivationTriggerType.RewardCrystals) == true)
                    {
                        // For crystals, an available ad only blocks raycasts for one second
                        // through this sequence.
                        var openWindowSequence = DOTween.Sequence();
                        Singleton<ApplicationContainer>.Instance.EventHolder.OnSetRaycastBlockerActivity(true);
                        openWindowSequence.AppendInterval(1.0f).AppendCallback(() => Singleton<ApplicationContainer>.Instance.EventHolder.OnSetRaycastBlockerActivity(false));
                    }
                    else
                    {
                        Singleton<ApplicationContainer>.Instance.UIController.ShowMessageDialog(
                            LocalizationManager.GetTranslation("common/no_adCharges_message"),
                            LocalizationManager.GetTranslation("common/no_ads_header"));
                    }
                    break;
                case ShopWindowElementType.FreeEnergy:
                default:
                    if (Singleton<ApplicationContainer>.Instance.MotivationADSHolder.MotivationTriggerAvailable(MotivationTriggerType.RewardEnergy) == true)
                    {
                        // With unlimited energy, no ad starts and a message is shown instead.
                        if (Singleton<ApplicationContainer>.Instance.EnergyController.IsEnergyUnlimit() == true)
                        {
                            Singleton<ApplicationContainer>.Instance.UIController.ShowMessageDialog(
                                LocalizationManager.GetTranslation("common/unlim_enrgy_message"),
                                LocalizationManager.GetTranslation("common/unlim_energy_header"));
                        }
                        else
                        {
                            // Input is blocked for one second while the ad is being opened.
                            var openWindowSequence = DOTween.Sequence();
                            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetRaycastBlockerActivity(true);
                            openWindowSequence.AppendInterval(1.0f).AppendCallback(() => Singleton<ApplicationContainer>.Instance.EventHolder.OnSetRaycastBlockerActivity(false));

                            var price = Singleton<ApplicationContainer>.Instance.GlobalConst.CRYSTAL_PLACEMENT_PRICES[CrystalPlacementType.FreeEnergy];
                            // The close button is off from the start callback to the close one; a failed
                            // payment starts nothing and leaves it on (the shop then shows its crystals).
                            Singleton<ApplicationContainer>.Instance.MotivationADSHolder.ShowRewardedAD(MotivationTriggerType.RewardEnergy, 
                                price, AdPlacementType.ShopEnergy, AddEnergy, OnEnergyAdClosed,
                                () =>
                                {
                                    // закрывать кнопку крестика пока идет просмотр рекламы
                                    Singleton<ApplicationContainer>.Instance.EventHolder.OnSwitchShopCloseButtonStatus(false);
                                    Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.Advertisement("energy shop", "add energy", "started");
                                },
                                OnEnergyAdClosed);
                        }
                    }
                    else
                    {
                        Singleton<ApplicationContainer>.Instance.UIController.ShowMessageDialog(
                           LocalizationManager.GetTranslation("common/no_adCharges_message"),
                            LocalizationManager.GetTranslation("common/no_ads_header"));
                    }
                    break;
            }
        }

        private void OnEnergyAdClosed()
        {
            // The close button comes back on every close, whether or not a reward was earned.
            // Clearing the flag afterwards means a second call for the same ad only re-enables the
            // button.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSwitchShopCloseButtonStatus(true);
            if (m_isRewardApplied == true)
            {
                ConfirmEnergyRewardApply();
            }
            m_isRewardApplied = false;
        }

        private void ConfirmEnergyRewardApply()
        {
            Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.Advertisement("energy shop", "add energy", "finished");
            // Energy is read before and after the restore so the counter animation can run from
            // the old value to the new one, for example 5 to 25.
            var start = Singleton<ApplicationContainer>.Instance.EnergyController.EnergyCount;
            Singleton<ApplicationContainer>.Instance.EnergyController.RestoreEnergyByADS(false);
            var end = Singleton<ApplicationContainer>.Instance.EnergyController.EnergyCount;
            Singleton<ApplicationContainer>.Instance.RewardClaimHandler.RegisterNewShopReward(m_type, false);
            Singleton<ApplicationContainer>.Instance.RewardClaimHandler.DisplayRewards(RewardClaimType.Rewarded, () =>
            {
                if (this == null)
                {// проигрыватель рекламы дернул метод Close окна магазина пока шло их воспроизведение и объект был уничтожен
                    // это спасение от краша
                    return;
                }

                UpdateCounters();
                Singleton<ApplicationContainer>.Instance.EventHolder.PlayShopEnergyCounterAnimation(start, end);
                Singleton<ApplicationContainer>.Instance.EventHolder.OnFlyEnergy(Vector3.zero);
            });

            Console.LOG("[ENERGY AD PLACEMENT] CLOSE ACTION CALL : SHOWED ENERGY REWARD");
        }

        private void InitTimer(TimeSpan time)
        {
            // A positive time arms the timer. Removing TimeTick before adding it keeps a single
            // subscription when UpdateCounters rearms the same timer. CheckForCounterUpdate is
            // handed to Run as its callback.
            if (time.TotalSeconds > 0)
            {
                if (m_timer == null)
                {
                    m_timer = new RealtimeTimer();
                    Singleton<ApplicationContainer>.Instance.TimersHolder.AddOtherTimer(m_timer);
                }
                m_timer.OnTimeTick -= TimeTick;
                m_timer.OnTimeTick += TimeTick;
                m_timer.Run(time, 2.0f, CheckForCounterUpdate);
            }
            else
            {
                TimeTick(time);
            }
        }

        private void TimeTick(TimeSpan span)
        {
            // Ticks that arrive while the element is inactive change nothing.
            if (gameObject.activeInHierarchy == false) return;

            // A remaining time of 90.7 s is cut to 90 whole seconds before formatting. At 0.1 s or
            // less, the timer's parent is hidden.
            if (span.TotalSeconds > 0.1)
            {
                m_timerText.transform.parent.gameObject.SetActive(true);
                m_timerText.text = ((int)span.TotalSeconds).FmtInterval(false, true);
            }
            else
            {
                m_timerText.transform.parent.gameObject.SetActive(false);
                m_timerText.text = END_TIME_TEXT;
            }
        }

        private void CheckForCounterUpdate()
        {
            // The Unity null checks cover a destroyed element whose timer still calls back.
            if (this == null || gameObject == null || gameObject.activeInHierarchy == false) return;

            // The refresh may rearm the timer when the ad holder reports a new recharge time.
            UpdateCounters();
        }

        /// <summary>
        /// Adds the free crystal pack, then tells listeners the inventory changed and refreshes
        /// this entry's counters. It also registers the shop reward and raises the flag.
        /// </summary>
        private void AddCrystals()
        {
            Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.Advertisement("inapp shop", "add crystals", "finished");
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.AddCrystal(Singleton<ApplicationContainer>.Instance.GlobalConst.CRYSTALPACK_FREEFORADS);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnInventoryCounterChanged();
            UpdateCounters();

            Singleton<ApplicationContainer>.Instance.RewardClaimHandler.RegisterNewShopReward(m_type, false);
            m_isRewardApplied = true;
        }

        /// <summary>
        /// The energy itself is restored later in OnEnergyAdClosed, through
        /// ConfirmEnergyRewardApply.
        /// </summary>
        private void AddEnergy()
        {
            m_isRewardApplied = true;
            Console.LOG("[ENERGY AD PLACEMENT] ON COMPLETE ACTION CALL : APPLIED ENERGY REWARD");
        }

        // --------------- REFACTORED API ---------------------

        GameObject IShopWindowElement.gameObject => gameObject;

        /// <summary>
        /// The timer object survives. A later InitTimer call subscribes TimeTick again.
        /// </summary>
        private void OnDisable()
        {
            if (m_timer != null)
            {
                m_timer.OnTimeTick -= TimeTick;
            }
        }
    }
}
