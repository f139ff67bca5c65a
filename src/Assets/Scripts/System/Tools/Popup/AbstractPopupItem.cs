/*
 * Decides, for each popup type, whether it may be shown and records in the persistent game-state
 * store that it was shown. The abstract base keeps the type, an in-memory triggered flag and a
 * respawn wait in minutes, and builds every state key from the type. Initialize must run before
 * any other call, or keys are built from the enum's default value. Each subclass ANDs its own
 * conditions with base.IsAvailable, which applies the respawn wait. Each ShowPopup override calls
 * base.ShowPopup before opening its window, so the shown flags and timestamp are already written
 * when the window appears. Some availability and icon checks also change state.
 */
namespace Assets.Scripts.System.Tools.Popup
{
    using Assets.Scripts.System.Application;
    using Assets.Scripts.System.DataBase;
    using Assets.Scripts.System.Tools.Advertisment;

    using global::System;
    using global::System.Globalization;

    using UnityEngine;


    public abstract class AbstractPopupItem : IPopupItem
    {
        public bool IsTriggered => this.m_isTriggered;

        /// <summary>
        /// m_isTriggered lives only in memory: ShowPopup sets it and only ForceTriggerState clears
        /// it, so it resets when the item is created again. m_isForcedToShow is set by ForceToShow
        /// and read and cleared by the cups subclasses.
        /// </summary>
        protected bool m_isTriggered, m_isForcedToShow;
        /// <summary>
        /// Set by Initialize and used in every state key this class builds.
        /// </summary>
        private PopupType m_type;
        /// <summary>
        /// Respawn wait in minutes, compared against TotalMinutes; 0 turns the wait off for this
        /// item even when respawn is enabled in config.
        /// </summary>
        private float m_respawn;
        /// <summary>
        /// The doubled braces in the interpolated string leave a literal {0}, which string.Format
        /// later replaces with the popup type, e.g. type X gives "popup_last_show_datetime_X_".
        /// </summary>
        private readonly string POPUP_LAST_SHOW_DATETIME_KEY = $"popup_last_show_datetime_{{0}}_";

        protected readonly EventHolder m_eventHolder;
        protected readonly DataBaseHolder m_dataBaseHolder;
        protected readonly FeatureConfigManager m_featureConfigManager;
        protected readonly MotivationADSHolder m_motivationAdsHolder;
        protected readonly GlobalConst m_globalConst;
        private readonly ADSController m_adsController;
        
        public AbstractPopupItem(EventHolder eventHolder,
            DataBaseHolder dataBaseHolder,
            FeatureConfigManager featureConfigManager,
            MotivationADSHolder motivationAdsHolder,
            ADSController adsController)
        {
            this.m_eventHolder = eventHolder;
            this.m_dataBaseHolder = dataBaseHolder;
            this.m_featureConfigManager = featureConfigManager;
            this.m_motivationAdsHolder = motivationAdsHolder;
            this.m_adsController = adsController;
            // Read from the application container, not from a constructor argument; CupsPopupItem
            // hides this field with its own copy.
            this.m_globalConst = Singleton<ApplicationContainer>.Instance.GlobalConst;
        }
        
        public virtual void Initialize(PopupType type) {
            this.m_type = type;
        }

        public virtual void ShowPopup(Action onClose)
        {
            this.m_isTriggered = true;

            // IsPopupShownOnce is checked before SetPopupShown sets the once-flag, so the first
            // show writes no timestamp; from the second show on, each show stores the current time
            // that IsRespawnReady measures from.
            if (this.IsPopupShownOnce()) {
                this.SetRespawn();
            }

            this.SetPopupShown();
        }
        
        /// <summary>
        /// The base rule is only the respawn wait; overrides combine their own conditions with this
        /// result.
        /// </summary>
        public virtual bool IsAvailable()
        {
            return this.IsRespawnReady();
        }

        public virtual bool IsIconVisible()
        {
            return false;
        }

        /// <summary>
        /// Subclasses that depend on rewarded-ad charges override this; by default the item reports
        /// no charges.
        /// </summary>
        public virtual bool IsAdChargesAvailable()
        {
            return false;
        }

        protected bool IsAdPlacementAvailable()
        {
            // With this config switch on, the ad controller is not queried at all and nothing is
            // logged.
            if (this.m_featureConfigManager.Config.EnablePopupsIfAdsNotLoaded)
                return true;

            var adPlacementAvailable = this.m_adsController.IsAdAvailable();
            if (!adPlacementAvailable)
            {
                Debug.Log($"[PopupShowController] Popup {this.m_type} is unavailable due to ad placement is not ready");
            }

            return adPlacementAvailable;
        }

        /// <summary>
        /// Returns true when respawn is disabled in config, when the wait is 0 or when no show time
        /// is stored; otherwise it compares the minutes since the stored time with m_respawn.
        /// </summary>
        protected bool IsRespawnReady()
        {
            if (!this.m_featureConfigManager.Config.EnablePopupRespawn)
            {
                return true;
            }
            else
            {
                var key = string.Format(this.POPUP_LAST_SHOW_DATETIME_KEY, this.m_type);
                
                if (this.m_respawn == 0 || !this.m_dataBaseHolder.GameState.HasKey(key))
                {
                    Debug.Log($"[PopupShowController] Respawn for {this.m_type} ready: respawn: {this.m_respawn}, key: {this.m_dataBaseHolder.GameState.HasKey(key)}");
                    return true;
                }

                var now = Singleton<ApplicationContainer>.Instance.NTPDate.Date;
                // Parsed with the invariant culture to match the format SetRespawn writes;
                // DateTime.Parse throws FormatException if the stored text is not a date.
                var lastShown = DateTime.Parse(this.m_dataBaseHolder.GameState.GetStateStringValue(key), CultureInfo.InvariantCulture);
                
                Debug.Log($"[PopupShowController] Respawn for {this.m_type}. From last: {(now - lastShown).TotalMinutes}, total: {this.m_respawn}. Ready: {(now - lastShown).TotalMinutes >= this.m_respawn}");
                
                // Example: with m_respawn 30 and the last show 20 minutes ago, 20 >= 30 is false
                // and the popup waits; after 30 minutes it is ready again.
                return (now - lastShown).TotalMinutes >= this.m_respawn;
            }
        }
        
        /// <summary>
        /// Stores the current NTPDate time under this type's key. The float overload below only
        /// sets the wait length.
        /// </summary>
        protected void SetRespawn()
        {
            this.m_dataBaseHolder.GameState.SetState(string.Format(this.POPUP_LAST_SHOW_DATETIME_KEY, this.m_type), Singleton<ApplicationContainer>.Instance.NTPDate.Date.ToString(CultureInfo.InvariantCulture));
        }

        public void ForceToShow()
        {
            this.m_isForcedToShow = true;
        }
        
        public void ForceTriggerState(bool state)
        {
            this.m_isTriggered = state;
        }

        public void SetRespawn(float value)
        {
            this.m_respawn = value;
        }

        public void SetPopupShown()
        {
            // The first flag marks the popup as shown for now and RemovePopupShown can clear it.
            // The second flag is never removed by this class, so IsPopupShownOnce stays true after
            // the first show.
            this.m_dataBaseHolder.GameState.SetState(this.m_globalConst.POPUP_SHOWN_PREFIX + this.m_type.ToString(), 1);
            this.m_dataBaseHolder.GameState.SetState(this.m_globalConst.POPUP_SHOWN_ONCE_PREFIX + this.m_type.ToString(), 1);
        }

        public void RemovePopupShown()
        {
            this.m_dataBaseHolder.GameState.RemoveState(this.m_globalConst.POPUP_SHOWN_PREFIX + this.m_type.ToString());
        }

        public bool IsPopupShown()
        {
            return this.m_dataBaseHolder.GameState.HasKey(this.m_globalConst.POPUP_SHOWN_PREFIX + this.m_type.ToString());
        }

        public bool IsPopupShownOnce()
        {
            return this.m_dataBaseHolder.GameState.HasKey(this.m_globalConst.POPUP_SHOWN_ONCE_PREFIX + this.m_type.ToString());
        }
    }
    
    public class BeginnerOfferPopupItem : AbstractPopupItem
    {
        public BeginnerOfferPopupItem(EventHolder eventHolder,
            DataBaseHolder dataBaseHolder,
            FeatureConfigManager featureConfigManager,
            MotivationADSHolder motivationAdsHolder,
            ADSController adsController)
            : base(eventHolder, dataBaseHolder, featureConfigManager, motivationAdsHolder, adsController)
        {
        }
        
        /// <summary>
        /// The base call runs first, so the triggered and shown flags are set before any
        /// beginner-offer state is written.
        /// </summary>
        public override void ShowPopup(Action onClose)
        {
            base.ShowPopup(onClose);
            
            this.m_eventHolder.OnStartBeginnerOfferTimer();

            if (!this.m_dataBaseHolder.GameState.HasKey(this.m_globalConst.BEGINNER_OFFER_POPUP_SHOWN_KEY))
            {
                this.m_dataBaseHolder.GameState.SetState(this.m_globalConst.BEGINNER_OFFER_POPUP_SHOWN_KEY, 1);
            }

            // The start time is recorded once, from DateTime.Now (the device clock, unlike the
            // NTPDate respawn timestamp), and the map button is reset only on that first
            // recording.
            if (!this.m_dataBaseHolder.GameState.HasKey(this.m_globalConst.BEGINNER_OFFER_START_DATETIME))
            {
                this.m_eventHolder.OnResetBeginnerOfferMapButton();
                this.m_dataBaseHolder.GameState.SetState(this.m_globalConst.BEGINNER_OFFER_START_DATETIME, DateTime.Now.ToString(CultureInfo.InvariantCulture));
            }

            // A requested second or third show is marked done by whichever show comes next.
            if (this.m_dataBaseHolder.GameState.HasKey(this.m_globalConst.BEGINNER_OFFER_SHOW_2_NEEDED)
                && !this.m_dataBaseHolder.GameState.HasKey(this.m_globalConst.BEGINNER_OFFER_SHOW_2_DONE))
            {
                this.m_dataBaseHolder.GameState.SetState(this.m_globalConst.BEGINNER_OFFER_SHOW_2_DONE, 1);
            }

            if (this.m_dataBaseHolder.GameState.HasKey(this.m_globalConst.BEGINNER_OFFER_SHOW_3_NEEDED)
                && !this.m_dataBaseHolder.GameState.HasKey(this.m_globalConst.BEGINNER_OFFER_SHOW_3_DONE))
            {
                this.m_dataBaseHolder.GameState.SetState(this.m_globalConst.BEGINNER_OFFER_SHOW_3_DONE, 1);
            }

            this.m_eventHolder.OnShowBeginnerOfferWindow(onClose);
        }

        public override bool IsAvailable()
        {
            // Primary rule: the offer has not been shown yet, the completed level count has
            // reached the config threshold and the offer is not over. In alternative mode "not
            // shown yet" means this instance is not triggered; otherwise it means the persistent
            // shown key is absent.
            bool popupAvailable = !(this.m_featureConfigManager.Config.IsBeginnerOfferAlternativeEnabled
                    ? this.m_isTriggered
                    : this.m_dataBaseHolder.GameState.HasKey(this.m_globalConst.BEGINNER_OFFER_POPUP_SHOWN_KEY))
                && (this.m_dataBaseHolder.LevelDataController.GetLevelCountComplete() >= this.m_featureConfigManager.Config.BeginnerOfferLevelNumber)
                && !this.m_dataBaseHolder.GameState.HasKey(this.m_globalConst.BEGINNER_OFFER_POPUP_OVER_KEY);

            // Fallback: a pending second show can reopen the offer without the level check, as
            // long as the offer is not over.
            if (!popupAvailable)
            {
                popupAvailable = this.m_dataBaseHolder.GameState.HasKey(this.m_globalConst.BEGINNER_OFFER_SHOW_2_NEEDED)
                    && !this.m_dataBaseHolder.GameState.HasKey(this.m_globalConst.BEGINNER_OFFER_SHOW_2_DONE)
                    && !this.m_dataBaseHolder.GameState.HasKey(this.m_globalConst.BEGINNER_OFFER_POPUP_OVER_KEY);
            }
            
            return popupAvailable && base.IsAvailable();
        }
        
        public override bool IsIconVisible()
        {
            var isVisible = this.m_dataBaseHolder.GameState.HasKey(this.m_globalConst.BEGINNER_OFFER_POPUP_SHOWN_KEY)
                && !this.m_dataBaseHolder.GameState.HasKey(this.m_globalConst.BEGINNER_OFFER_POPUP_OVER_KEY);

            if (isVisible)
            {
                // Asking whether the icon is visible also starts the offer timer, so each visible
                // check sends the timer event again.
                this.m_eventHolder.OnStartBeginnerOfferTimer();
            }
            return isVisible;
        }
    }
    
    public class CrystalPopupItem : AbstractPopupItem
    {
        public CrystalPopupItem(EventHolder eventHolder, DataBaseHolder dataBaseHolder,
            FeatureConfigManager featureConfigManager,
            MotivationADSHolder motivationAdsHolder,
            ADSController adsController)
            : base(eventHolder, dataBaseHolder, featureConfigManager, motivationAdsHolder, adsController)
        {
        }
        
        public override void Initialize(PopupType type)
        {
            base.Initialize(type);
            
            // Runs on every Initialize, so a player who already has the level count gets the shown
            // flag set before any availability check.
            this.CancelExtraPopupIfNeeded();
        }

        public override void ShowPopup(Action onClose)
        {
            base.ShowPopup(onClose);
            
            this.m_dataBaseHolder.GameState.SetState(this.m_globalConst.CRYSTAL_OFFER_WAS_SHOWN_FIRST, 1);
            this.m_eventHolder.ShowRewardPopup(RewardPopupType.Crystal, onClose);
        }
        
        public override bool IsAvailable()
        {
            var popupAvailable = false;
            // Despite its name, firstTime is true when the flag already exists, so this popup is
            // offered only after an earlier show or after CancelExtraPopupIfNeeded has set the
            // flag.
            var firstTime = this.m_dataBaseHolder.GameState.HasKey(this.m_globalConst.CRYSTAL_OFFER_WAS_SHOWN_FIRST);
            var levelNumber = this.m_dataBaseHolder.LevelDataController.GetLevelCountComplete() >= this.m_featureConfigManager.Config.CrystalPopupLevelNumber;
            
            // Only one crystal popup per instance, because m_isTriggered stays set after a show.
            // Ad charges and ad placement must both be available, and the completed level count
            // must reach the config threshold.
            if (!this.m_isTriggered && this.IsAdChargesAvailable() && this.IsAdPlacementAvailable() && firstTime && levelNumber)
                popupAvailable = true;

            return popupAvailable && base.IsAvailable();
        }
        
        public override bool IsIconVisible()
        {
            return this.m_dataBaseHolder.GameState.HasKey(this.m_globalConst.CRYSTAL_OFFER_WAS_SHOWN_FIRST);
        }
        
        public override bool IsAdChargesAvailable()
        {
            return this.m_motivationAdsHolder.MotivationTriggerAvailable(MotivationTriggerType.RewardCrystals);
        }

        private void CancelExtraPopupIfNeeded()
        {
            // Once three or more levels are complete, the flag is set just as a real show would
            // set it.
            if (this.m_dataBaseHolder.LevelDataController.GetLevelCountComplete() >= 3)
            {
                this.m_dataBaseHolder.GameState.SetState(this.m_globalConst.CRYSTAL_OFFER_WAS_SHOWN_FIRST, 1);
            }
        }
    }
    
    public class CupsEndPopupItem : AbstractPopupItem
    {
        public CupsEndPopupItem(EventHolder eventHolder,
            DataBaseHolder dataBaseHolder,
            FeatureConfigManager featureConfigManager,
            MotivationADSHolder motivationAdsHolder,
            ADSController adsController)
            : base(eventHolder, dataBaseHolder, featureConfigManager, motivationAdsHolder, adsController)
        {
        }
        
        public override void ShowPopup(Action onClose)
        {
            base.ShowPopup(onClose);

            // Clearing the forced flag after showing makes a ForceToShow call count for a single
            // show only.
            this.m_isForcedToShow = false;
            
            this.m_eventHolder.OnShowCupsEventFinalizeWindow(global::UI.Window.Cups_Event.CupsEventFinalize.Data.CupsEventFinalizeType.EventEnd, onClose);
        }
        
        public override bool IsAvailable()
        {
            // The event hub's check or a pending force makes the popup eligible, but the respawn
            // wait still applies.
            return (Singleton<ApplicationContainer>.Instance.GameEventsHub.IsCupsEventSubPopupAvailable(PopupType.CupsEnd) || this.m_isForcedToShow) && base.IsAvailable();
        }
    }
    
    public class CupsFinalizeCountdownPopupItem : AbstractPopupItem
    {
        public CupsFinalizeCountdownPopupItem(EventHolder eventHolder,
            DataBaseHolder dataBaseHolder,
            FeatureConfigManager featureConfigManager,
            MotivationADSHolder motivationAdsHolder,
            ADSController adsController)
            : base(eventHolder, dataBaseHolder, featureConfigManager, motivationAdsHolder, adsController)
        {
        }
        
        public override void ShowPopup(Action onClose)
        {
            base.ShowPopup(onClose);
            
            // As in CupsEndPopupItem, a forced show counts once.
            this.m_isForcedToShow = false;

            this.m_eventHolder.OnShowCupsEventFinalizeWindow(global::UI.Window.Cups_Event.CupsEventFinalize.Data.CupsEventFinalizeType.EventScoreCount, onClose);
        }
        
        public override bool IsAvailable()
        {
            return (Singleton<ApplicationContainer>.Instance.GameEventsHub.IsCupsEventSubPopupAvailable(PopupType.CupsFinalizeCountDown) || this.m_isForcedToShow) && base.IsAvailable();
        }
    }
    
    public class CupsPopupItem : AbstractPopupItem
    {
        /// <summary>
        /// These hide the base fields. Base methods such as SetPopupShown keep using the base
        /// copies, including the GlobalConst from the application container, while this class reads
        /// the constructor-supplied ones.
        /// </summary>
        private new readonly DataBaseHolder m_dataBaseHolder;
        private new readonly GlobalConst m_globalConst;

        public CupsPopupItem(EventHolder eventHolder,
            DataBaseHolder dataBaseHolder,
            FeatureConfigManager featureConfigManager,
            MotivationADSHolder motivationAdsHolder,
            ADSController adsController,
            GlobalConst globalConst)
            : base(eventHolder, dataBaseHolder, featureConfigManager, motivationAdsHolder, adsController)
        {
            this.m_dataBaseHolder = dataBaseHolder;
            this.m_globalConst = globalConst;
        }
        
        public override void ShowPopup(Action onClose)
        {
            base.ShowPopup(onClose);
            
            Singleton<ApplicationContainer>.Instance.GameEventsHub.ShowEventPopup(Core.GameEvents.GameEventType.Cups, onClose);
        }

        public override bool IsAvailable()
        {
            return this.IsFirstRegisteredCupsEvent() &&
                Singleton<ApplicationContainer>.Instance.GameEventsHub.IsEventPopupAvailable(Core.GameEvents.GameEventType.Cups) && base.IsAvailable();
        }

        private bool IsFirstRegisteredCupsEvent()
        {
            // A missing key yields the default -1, so the popup needs a stored previous event id
            // above 0.
            return this.m_dataBaseHolder.GameState.GetStateIntValue(this.m_globalConst.CUPS_PREVIOUS_EVENT_ID_KEY, -1) > 0;
        }
    }
    
    public class DailyRewardOfferPopupItem : AbstractPopupItem
    {
        private readonly Tools.DailyRewardOffer.DailyRewardOfferController m_dailyRewardOfferController;
        
        public DailyRewardOfferPopupItem(EventHolder eventHolder,
            DataBaseHolder dataBaseHolder,
            FeatureConfigManager featureConfigManager,
            MotivationADSHolder motivationAdsHolder,
            Tools.DailyRewardOffer.DailyRewardOfferController dailyRewardOfferController,
            ADSController adsController)
            : base(eventHolder, dataBaseHolder, featureConfigManager, motivationAdsHolder, adsController)
        {
            this.m_dailyRewardOfferController = dailyRewardOfferController;
        }

        public override void ShowPopup(Action onClose)
        {
            base.ShowPopup(onClose);
            
            this.m_eventHolder.OnShowDailyOfferPopup(onClose);
        }

        public override bool IsAvailable()
        {
            return this.m_dailyRewardOfferController.IsOfferAvailable() && base.IsAvailable();
        }
    }
    
    public class EnergyPopupItem : AbstractPopupItem
    {
        /// <summary>
        /// Set to false by ShowPopup and reset by IsAvailable; it makes the popup skip the first
        /// availability check after a show.
        /// </summary>
        private bool m_didntShownLastTime = true;

        public EnergyPopupItem(EventHolder eventHolder,
            DataBaseHolder dataBaseHolder,
            FeatureConfigManager featureConfigManager,
            MotivationADSHolder motivationAdsHolder,
            ADSController adsController)
            : base(eventHolder, dataBaseHolder, featureConfigManager, motivationAdsHolder, adsController)
        {
        }
        
        public override void ShowPopup(Action onClose)
        {
            base.ShowPopup(onClose);
            
            this.m_didntShownLastTime = false;
            this.m_eventHolder.ShowRewardPopup(RewardPopupType.Energy, onClose);
        }
        
        public override bool IsAvailable()
        {
            var h1 = new ConditionHandler.EnergyConditionHandler();
            var h2 = new ConditionHandler.EnergyWindowShownConditionHandler();
            
            // h2 is the entry point of the chain and h1 is its successor, so both handlers judge
            // the IsEnergyPopupAvailable request.
            h2.SetNext(h1);

            var popupAvailable = h2.Handle(ConditionRequest.IsEnergyPopupAvailable) && this.IsAdChargesAvailable() && this.IsAdPlacementAvailable();

            // Skip second try of showing same popup
            if (!this.m_didntShownLastTime && this.m_isTriggered)
            {
                // Trace: after a show the flag is false and m_isTriggered is true, so the next
                // check returns false and sets the flag to true; the check after that is evaluated
                // normally. If ForceTriggerState(false) ran in between, nothing is skipped.
                popupAvailable = false;
                this.m_didntShownLastTime = true;
            }

            return popupAvailable && base.IsAvailable();
        }
        
        public override bool IsAdChargesAvailable()
        {
            return this.m_motivationAdsHolder.MotivationTriggerAvailable(MotivationTriggerType.RewardEnergy);
        }
    }
    
    public class FirstPurchaseOfferPopupItem : AbstractPopupItem
    {
        private readonly Tools.FirstPurchaseOffer.FirstPurchaseOfferController m_firstPurchaseOfferController;
        
        public FirstPurchaseOfferPopupItem(EventHolder eventHolder,
            DataBaseHolder dataBaseHolder,
            FeatureConfigManager featureConfigManager,
            MotivationADSHolder motivationAdsHolder,
            Tools.FirstPurchaseOffer.FirstPurchaseOfferController firstPurchaseOfferController,
            ADSController adsController)
            : base(eventHolder, dataBaseHolder, featureConfigManager, motivationAdsHolder, adsController)
        {
            this.m_firstPurchaseOfferController = firstPurchaseOfferController;
        }
        
        public override void ShowPopup(Action onClose)
        {
            base.ShowPopup(onClose);
            
            this.m_dataBaseHolder.GameState.SetState(this.m_globalConst.FIRST_PURCHASE_OFFER_SHOWN, 1);
            this.m_eventHolder.ShowFirstPurchaseOfferWindow(UI.Window.FirstPurchaseOffer.Data.FirstPurchaseOfferShowType.SingleCrystalTicket, false, onClose);
        }

        public override bool IsAvailable()
        {
            // This double negation means the completed level count is at least FPOStartAfterLevel.
            // Offers are prepared on every check past that level, before their active state is
            // read below.
            if (!(this.m_dataBaseHolder.LevelDataController.GetLevelCountComplete() < this.m_featureConfigManager.Config.FPOStartAfterLevel))
            {
                this.m_firstPurchaseOfferController.PrepareOffers();
            }
            // Either offer type being active is enough, but the popup shows at most once per
            // instance because of m_isTriggered.
            return (this.m_firstPurchaseOfferController.IsOfferActive(FirstPurchaseOfferType.Boosters)
                    || this.m_firstPurchaseOfferController.IsOfferActive(FirstPurchaseOfferType.Crystals))
                && !this.m_isTriggered && base.IsAvailable();
        }
    }
    
    public class NewYearPopupItem : AbstractPopupItem
    {
        public NewYearPopupItem(EventHolder eventHolder,
            DataBaseHolder dataBaseHolder,
            FeatureConfigManager featureConfigManager,
            MotivationADSHolder motivationAdsHolder,
            ADSController adsController)
            : base(eventHolder, dataBaseHolder, featureConfigManager, motivationAdsHolder, adsController)
        {
        }
        
        public override void ShowPopup(Action onClose)
        {
            base.ShowPopup(onClose);
            
            this.m_eventHolder.OnShowNewYearPopup(onClose);
        }
        
        public override bool IsAvailable()
        {
            if (!Singleton<ApplicationContainer>.Instance.SpecialEventsHolder.IsAnyEventActive)
                return false;

            // The Count check guards the index; only the first event in the current list decides,
            // and it must be NewYear.
            var eventList = Singleton<ApplicationContainer>.Instance.SpecialEventsHolder.GetCurrentEventsList();
            
            return !this.m_isTriggered && eventList.Count > 0
                && eventList[0].eventType == Core.SpecialEvent.Events.SpecialEventType.NewYear
                && base.IsAvailable();
        }
    }
    
    public class PersonalOfferPopupItem : AbstractPopupItem
    {
        public PersonalOfferPopupItem(EventHolder eventHolder,
            DataBaseHolder dataBaseHolder,
            FeatureConfigManager featureConfigManager,
            MotivationADSHolder motivationAdsHolder,
            ADSController adsController)
            : base(eventHolder, dataBaseHolder, featureConfigManager, motivationAdsHolder, adsController)
        {
        }
        
        public override void ShowPopup(Action onClose)
        {
            base.ShowPopup(onClose);
            
            this.UpdateStates();
            
            this.m_eventHolder.OnStartPersonalOfferTimer();
            
            // The wrapped callback switches the personal-offer button before the caller's onClose
            // runs; onClose may be null.
            Singleton<ApplicationContainer>.Instance.PersonalOfferController.ShowSpecialOfferWindow(() =>
            {
                this.m_eventHolder.SwitchPersonalOfferButton();
                
                onClose?.Invoke();
            });
        }
        
        public override bool IsAvailable()
        {
            // Offer and timer initialisation runs on every availability check, before the offer is
            // queried.
            Singleton<ApplicationContainer>.Instance.PersonalOfferController.InitOfferAndTimers();
            
            var popupAvailable = Singleton<ApplicationContainer>.Instance.PersonalOfferController.IsPersonalOfferAvailable(true);
            // Before the first show this is true. After a show it becomes true again only while a
            // second show is requested and not yet done, which allows one extra show per instance.
            var suppressCondition = !this.m_isTriggered;
            
            if (!suppressCondition)
            {
                suppressCondition |= this.m_dataBaseHolder.GameState.HasKey(this.m_globalConst.PERSONAL_OFFER_SHOW_2_NEEDED)
                    && !this.m_dataBaseHolder.GameState.HasKey(this.m_globalConst.PERSONAL_OFFER_SHOW_2_DONE);
            }
            
            return suppressCondition && popupAvailable && base.IsAvailable();
        }

        private void UpdateStates()
        {
            // Marks a requested second or third show as done, so the flag checked in IsAvailable
            // closes again after this show.
            if (this.m_dataBaseHolder.GameState.HasKey(this.m_globalConst.PERSONAL_OFFER_SHOW_2_NEEDED) && !this.m_dataBaseHolder.GameState.HasKey(this.m_globalConst.PERSONAL_OFFER_SHOW_2_DONE))
            {
                this.m_dataBaseHolder.GameState.SetState(this.m_globalConst.PERSONAL_OFFER_SHOW_2_DONE, 1);
            }

            if (this.m_dataBaseHolder.GameState.HasKey(this.m_globalConst.PERSONAL_OFFER_SHOW_3_NEEDED) && !this.m_dataBaseHolder.GameState.HasKey(this.m_globalConst.PERSONAL_OFFER_SHOW_3_DONE))
            {
                this.m_dataBaseHolder.GameState.SetState(this.m_globalConst.PERSONAL_OFFER_SHOW_3_DONE, 1);
            }
        }
    }
    
    public class RateUsPopupItem : AbstractPopupItem
    {
        public RateUsPopupItem(EventHolder eventHolder,
            DataBaseHolder dataBaseHolder,
            FeatureConfigManager featureConfigManager,
            MotivationADSHolder motivationAdsHolder,
            ADSController adsController)
            : base(eventHolder, dataBaseHolder, featureConfigManager, motivationAdsHolder, adsController)
        {
        }
        
        public override void ShowPopup(Action onClose)
        {
            base.ShowPopup(onClose);
            
            // The key is missing before any level is complete, and the lookup then yields 0.
            var lastLevel = this.m_dataBaseHolder.GameState.GetStateIntValue(this.m_globalConst.LAST_COMPLETE_LEVEL, 0);
            // The shown key is per level, so each rating level prompts at most once; e.g. after
            // level 10 the key is RATEUS_SHOWN + "10".
            this.m_dataBaseHolder.GameState.SetState(this.m_globalConst.RATEUS_SHOWN + lastLevel.ToString(), 1);
            
            this.m_eventHolder.ShowRateUsWindow(() => {
                onClose?.Invoke();
            });
        }

        public override bool IsAvailable()
        {
            var lastLevel = this.m_dataBaseHolder.GameState.GetStateIntValue(this.m_globalConst.LAST_COMPLETE_LEVEL, 0);
            
            // The popup is offered only when the last completed level is in LEVELS_FOR_RATE, this
            // level has not prompted yet and the RATEUS_SETTED key is absent.
            var popupAvailable = this.m_globalConst.LEVELS_FOR_RATE.Contains(lastLevel)
                && !this.m_dataBaseHolder.GameState.HasKey(this.m_globalConst.RATEUS_SHOWN + lastLevel.ToString())
                && !this.m_dataBaseHolder.GameState.HasKey(this.m_globalConst.RATEUS_SETTED);

            return popupAvailable && base.IsAvailable();
        }
    }
    
    public class RoyalClubPopupItem : AbstractPopupItem
    {
        private readonly Tools.RoyalClub.RoyalClubController m_royalClubController;

        public RoyalClubPopupItem(EventHolder eventHolder,
            DataBaseHolder dataBaseHolder,
            FeatureConfigManager featureConfigManager,
            MotivationADSHolder motivationAdsHolder,
            Tools.RoyalClub.RoyalClubController royalClubController,
            ADSController adsController)
            : base(eventHolder, dataBaseHolder, featureConfigManager, motivationAdsHolder, adsController)
        {
            this.m_royalClubController = royalClubController;
        }
        
        public override void ShowPopup(Action onClose)
        {
            base.ShowPopup(onClose);

            if (!this.m_dataBaseHolder.GameState.HasKey(this.m_globalConst.ROYAL_CLUB_POPUP_SHOWN_KEY))
            {
                this.m_dataBaseHolder.GameState.SetState(this.m_globalConst.ROYAL_CLUB_POPUP_SHOWN_KEY, 1);
            }

            // The config flag chooses between the big shop window and the regular club window;
            // either one gets onClose.
            if (this.m_featureConfigManager.Config.RoyalClubBigOfferAvailable)
            {
                this.m_eventHolder.OnShowRoyalClubBigShopWindow(onClose);
            }
            else
            {
                this.m_eventHolder.ShowRoyalClubWindow(onClose);
            }
        }
        
        public override bool IsAvailable()
        {
            return !this.m_isTriggered && this.m_royalClubController.IsOfferAvailable() && base.IsAvailable();
        }
        
        public override bool IsIconVisible()
        {
            // The icon stays visible after the first show for as long as the controller reports
            // the offer available.
            return this.m_dataBaseHolder.GameState.HasKey(this.m_globalConst.ROYAL_CLUB_POPUP_SHOWN_KEY) &&
                this.m_royalClubController.IsOfferAvailable();
        }
    }
}
