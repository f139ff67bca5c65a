/*
 * Decides when a personal in-game offer is generated and shown, using timers kept in the shared
 * game state. Initialize subscribes handlers to the global event holder, loads offer presets from
 * XML and offer settings from a feature config file, refreshes purchase history, reads the stored
 * buyer class and starts the pre-cooldown. Current offers are restored from JSON saved in game
 * state, with rewards taken from the matching presets. Accumulated action time is compared with an
 * action cooldown to decide availability, and accumulated idle time with an idle cooldown to
 * decide when a new offer is generated, possibly several steps at once. Purchases mark offers
 * bought and can restart the idle timer or the pre-cooldown.
 */
using Assets.Scripts.DataTools.PersonalOffer;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.PersonalOffer;
using Assets.Scripts.System.Tools.Purchasing;
using Assets.Scripts.System.Tools.PersonalOffer;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.System.Tools
{
    /// <summary>
    /// PersonalOfferController class provide controls methods of special offer*
    /// </summary>
    public class PersonalOfferController
    {
        /// <summary>
        /// Presets read from the offer XML; SetCurrentOffers copies reward lists from them, and
        /// GenerateNextOffer passes them to the offer service.
        /// </summary>
        private OfferModelData m_offerPresets;
        /// <summary>
        /// Settings read from the offer_settings config file; GetPreCooldown takes the minnow and
        /// dolphin pre-cooldown times from them, and they are passed to the offer service.
        /// </summary>
        private OfferSettingsModel m_offerSettings;

        /// <summary>
        /// Current model offers;
        /// </summary>
        private OfferModelData m_offerModelData;

        /// <summary>
        /// Current buyer class
        /// </summary>
        private BuyerClass m_buyerClass;

        /// <summary>
        /// Flag of degradation trigger
        /// </summary>
        private bool m_degradationTriggered;

        /// <summary>
        /// Flag personal offer initializated
        /// </summary>
        private bool m_isInitialized;

        /// <summary>
        /// Flag if interstitial available on session start
        /// </summary>
        private bool m_isInterstitialAvailableOnSessionStart;

        #region Propertyes

        /// <summary>
        /// Current buyer class
        /// </summary>
		public BuyerClass BuyerClass
        {
            get
            {
                return m_buyerClass;
            }
        }

        /// <summary>
        /// Current offer settings
        /// </summary>
		public OfferSettingsModel OfferSettings
        {
            get
            {
                return m_offerSettings;
            }
        }

        /// <summary>
        /// Is interstitial available on session start
        /// </summary>
        public bool IsInterstitialAvailableOnSessionStart
        {
            get
            {
                return m_isInterstitialAvailableOnSessionStart;
            }
        }

        /// <summary>
        /// Current offer presets
        /// </summary>
        public OfferModelData OfferPresets
        {
            get
            {
                return m_offerPresets;
            }
        }

        /// <summary>
        /// Pairs the store price of SpecialOffer3_40 with the constant 40 in a PriceData; each read
        /// asks the purchase service again, so the value follows the current store price.
        /// </summary>
        public PriceData PERSONAL_OFFER_BASE_PRICE_1
        {
            get
            {
                return new PriceData(ApplicationContainer.Instance.PurchaseService.GetPrice(ProductID.SpecialOffer3_40), 40);
            }
        }

        public PriceData PERSONAL_OFFER_BASE_PRICE_2
        {
            get
            {
                return new PriceData(ApplicationContainer.Instance.PurchaseService.GetPrice(ProductID.SpecialOffer5_30), 30);
            }
        }

        /// <summary>
        /// Threshold used by GetPreCooldown to choose the dolphin pre-time; it is the store price
        /// of the same product as PERSONAL_OFFER_BASE_PRICE_1.
        /// </summary>
        public float PERSONAL_OFFER_DOLPHIN_PRICE_BORDER
        {
            get
            {
                return ApplicationContainer.Instance.PurchaseService.GetPrice(ProductID.SpecialOffer3_40);
            }
        }

        public float PERSONAL_OFFER_WHALE_PRICE_BORDER
        {
            get
            {
                return ApplicationContainer.Instance.PurchaseService.GetPrice(ProductID.SpecialOffer30_40);
            }
        }

        /// <summary>
        /// Like the base prices, each minnow event price combines a store price fetched on every
        /// read with the constant passed beside it.
        /// </summary>
        public PriceData PERSONAL_OFFER_MINNOW_EVENT_PRICE_1A
        {
            get
            {
                return new PriceData(ApplicationContainer.Instance.PurchaseService.GetPrice(ProductID.SpecialOffer1_60), 60);
            }
        }

        public PriceData PERSONAL_OFFER_MINNOW_EVENT_PRICE_1B
        {
            get
            {
                return new PriceData(ApplicationContainer.Instance.PurchaseService.GetPrice(ProductID.SpecialOffer3_70), 70);
            }
        }

        public PriceData PERSONAL_OFFER_MINNOW_EVENT_PRICE_2A
        {
            get
            {
                return new PriceData(ApplicationContainer.Instance.PurchaseService.GetPrice(ProductID.SpecialOffer1_80), 80);
            }
        }

        public PriceData PERSONAL_OFFER_MINNOW_EVENT_PRICE_2B
        {
            get
            {
                return new PriceData(ApplicationContainer.Instance.PurchaseService.GetPrice(ProductID.SpecialOffer3_85), 85);
            }
        }

        #endregion Propertyes

        #region Methods

        /// <summary>
        /// Personal offer initialization
        /// </summary>
		public void Initialize()
        {
            // The flag is set first; each method here that guards on it calls Initialize only
            // while it is false, so one instance runs these steps once unless Initialize is called
            // directly.
            m_isInitialized = true;

            InitEvents();
            // Presets, settings and purchase history are loaded before InitPreCooldown, because
            // GetPreCooldown reads both the purchase history and m_offerSettings.
            InitOfferPresets();
            InitOfferSettings();
            ApplicationContainer.Instance.PurchaseController.InitPurchaseHistory();
            InitBuyerClass();

            InitPreCooldown();

            // Captured once per Initialize; CheckIdleCooldown may set this key later in the
            // session, which only shows up here after the next Initialize.
            m_isInterstitialAvailableOnSessionStart = ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.ADS_INTERSTITIAL_CONDITION_ACHIEVED);
        }

        /// <summary>
        /// Init controller events
        /// </summary>
        private void InitEvents()
        {
            // Other systems reach the private show, idle check, purchase reset, generation and
            // purchase-marking logic only through these events.
            ApplicationContainer.Instance.EventHolder.OnShowPersonalOfferIfNeededEvent += ShowPersonalOfferWindowIfNeeded;
            ApplicationContainer.Instance.EventHolder.OnPersonalOfferCheckIdleCooldownEvent += CheckIdleCooldown;
            ApplicationContainer.Instance.EventHolder.OnResetCooldownIfNeededEvent += ResetCooldownOnPurchase;
            ApplicationContainer.Instance.EventHolder.OnGenerateNextPersonalOfferEvent += GenerateNextOffer;
            ApplicationContainer.Instance.EventHolder.OnPersonalOfferPurchaseEvent += OnOfferModelPurchased;
        }

        /// <summary>
        /// Init offer presets
        /// </summary>
        private void InitOfferPresets()
        {
            m_offerPresets = new OfferModelData
            {
                Offers = ApplicationContainer.Instance.FileManager.ReadXMLOfferModels(ApplicationContainer.Instance.GlobalConst.NAME_XML_OFFER_PRESETS)
            };
        }

        /// <summary>
        /// Init offer settings
        /// </summary>
        private void InitOfferSettings()
        {
            // If the file exists a read is tried; on any exception the file is deleted and the
            // path is requested again for a second read, whose exceptions are not caught here.
            string tempPath = ApplicationContainer.Instance.FeatureConfigManager.GetFileXmlPath("offer_settings", false);
            if (File.Exists(tempPath))
            {
                try
                {
                    m_offerSettings = ApplicationContainer.Instance.FileManager.ReadXMLOfferSettings(tempPath);
                }
                catch
                {
                    File.Delete(tempPath);
                    m_offerSettings = ApplicationContainer.Instance.FileManager.ReadXMLOfferSettings(ApplicationContainer.Instance.FeatureConfigManager.GetFileXmlPath("offer_settings", false));
                }
            }
            else
            {
                // Without an existing file the read goes straight to whatever path the config
                // manager returns.
                m_offerSettings = ApplicationContainer.Instance.FileManager.ReadXMLOfferSettings(ApplicationContainer.Instance.FeatureConfigManager.GetFileXmlPath("offer_settings", false));
            }
        }
        
        /// <summary>
        /// Init current offers
        /// </summary>
        public void SetCurrentOffers()
        {
            // The last offers are kept as JSON in game state; when FromJson yields null the field
            // stays null and IsPersonalOfferAvailable with checkIfBought reports no offer.
            m_offerModelData = JsonUtility.FromJson<OfferModelData>(ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateStringValue(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_LAST_OFFER_JSON));
            if (m_offerModelData == null)
                return;

            // Presets are loaded here as well because this public method can run before
            // Initialize.
            if (m_offerPresets == null)
            {
                InitOfferPresets();
            }

            // Each saved offer whose ProductID matches a preset gets that preset's reward list, so
            // preset changes reach offers saved earlier; offers with no matching preset keep their
            // saved rewards.
            foreach (var currentOffer in m_offerModelData.Offers)
            {
                var modelID = currentOffer.ProductID;
                var presetInfo = m_offerPresets.Offers.Find(it => it.ProductID == modelID);
                if (presetInfo != null)
                {
                    currentOffer.RewardsList.Clear();
                    currentOffer.RewardsList.AddRange(presetInfo.RewardsList);
                }
            }
        }

        public bool IsPersonalOfferReadyToShow()
        {
            // The triggered flag is written even when the availability check then returns false.
            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_TRIGGERED, 1);
            return IsPersonalOfferAvailable();
        }

        /// <summary>
        /// Show special offer window
        /// </summary>
        /// <param name="onCloseOrTrigger"> Callback to call on popup close/remove</param>
        public void ShowSpecialOfferWindow(Action onCloseOrTrigger)
        {
            if (!m_isInitialized)
            {
                Initialize();
            }


                // Several offers open the special event window with the whole list, a single offer
                // opens the ordinary window with the first; the callback goes to whichever window
                // opens.
                if (m_offerModelData.Offers.Count > 1)
                {
                    ApplicationContainer.Instance.EventHolder.OnShowSpecialEventOfferWindow(m_offerModelData.Offers, onCloseOrTrigger);
                }
                else
                {
                    ApplicationContainer.Instance.EventHolder.OnShowOrdinaryEventOfferWindow(m_offerModelData.Offers.First(), onCloseOrTrigger);
                }

            // Both shown flags are set after the window event is raised; GenerateNextOffer sets
            // WAS_SHOWN back to 0 for the next offer.
            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_FIRST_OFFER_SHOWN, 1);
            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_WAS_SHOWN, 1);
        }

        /// <summary>
        /// Show special offer window if needed
        /// </summary>
        private bool ShowPersonalOfferWindowIfNeeded(Action onCloseOrTrigger)
        {
            if (!m_isInitialized)
            {
                Initialize();
            }

            // Unlike ShowSpecialOfferWindow, this marks the offer triggered and shows nothing
            // unless IsPersonalOfferAvailable passes; the windows get a null callback.
            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_TRIGGERED, 1);

            if (!IsPersonalOfferAvailable())
                return false;

            
                if (m_offerModelData.Offers.Count > 1)
                {
                    ApplicationContainer.Instance.EventHolder.OnShowSpecialEventOfferWindow(m_offerModelData.Offers, null);
                }
                else
                {
                    ApplicationContainer.Instance.EventHolder.OnShowOrdinaryEventOfferWindow(m_offerModelData.Offers.First(), null);
                }

            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_FIRST_OFFER_SHOWN, 1);
            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_WAS_SHOWN, 1);

            // True tells the event's caller that a window was requested.
            return true;
        }

        /// <summary>
        /// Is there any offers available
        /// </summary>
        public bool IsPersonalOfferAvailable(bool checkIfBought = true)
        {
            if (!m_isInitialized)
            {
                Initialize();
            }

            // InitOfferAndTimers treats a missing action cooldown as the cue for the first
            // generation; here it means no offer is available.
            if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_LAST_COOLDOWN_ACTION))
                return false;

            if (checkIfBought)
            {
                // With checkIfBought at least one saved offer must still be unbought;
                // ResetCooldownOnPurchase passes false to look at the timer alone.
                if (m_offerModelData == null || m_offerModelData.Offers.Where(offer => !offer.IsBought).ToList().Count == 0)
                    return false;
            }
            

            // The cooldown is stored in whole minutes and the action time in seconds. Example:
            // cooldown 30 and sum 1200 s give 20 min < 30 min, so available; at 1800 s the strict
            // comparison makes it unavailable.
            TimeSpan cooldownModel = TimeSpan.FromMinutes(ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_LAST_COOLDOWN_ACTION, 0));
            TimeSpan sumTime = TimeSpan.FromSeconds(ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateFloatValue(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_SUM_ACTION_TIME, 0));

            return sumTime < cooldownModel;
        }

        public SpecialEventOfferCountType GetCurrentEventType()
        {
            if (m_offerModelData == null)
                return SpecialEventOfferCountType.None;

            // Only exactly one offer gives Single; any other count, including zero, gives Double.
            if (m_offerModelData.Offers.Count == 1)
                return SpecialEventOfferCountType.Single;

            return SpecialEventOfferCountType.Double;
        }

        public void InitOfferAndTimers()
        {
            // The first offer is generated only after enough completed levels, once the
            // pre-cooldown is over, and while no action cooldown is stored; later calls skip this
            // and rely on the idle check.
            if (ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete() >= ApplicationContainer.Instance.FeatureConfigManager.Config.PersonalOfferStartAfterLevel &&
                ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_PRE_COOLDOWN_OVER) &&
                !ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_LAST_COOLDOWN_ACTION))
            {
                GenerateNextOffer();
            }

            // Offers are reloaded from game state after the optional generation, and the idle
            // check then runs with them in place.
            SetCurrentOffers();
            CheckIdleCooldown();
        }

        /// <summary>
        /// Init buyer class
        /// </summary>
        private void InitBuyerClass()
        {
            // The stored int, 0 when missing, is turned into a string and parsed as a numeric enum
            // value, so a stored 2 becomes (BuyerClass)2; Enum.Parse accepts numbers that no
            // member defines.
            m_buyerClass = (BuyerClass)Enum.Parse(typeof(BuyerClass), ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_LAST_BUYER_DATA_CLASS, 0).ToString());
        }

        /// <summary>
        /// Check idle cooldown to generate new offer
        /// </summary>
        private void CheckIdleCooldown()
        {
            if (!m_isInitialized)
            {
                Initialize();
            }

            // Both cooldowns are stored in minutes and both accumulated timers in seconds, so they
            // are compared as TimeSpans.
            TimeSpan offerCooldown = TimeSpan.FromMinutes((float)ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_LAST_COOLDOWN_IDLE, 0));
            TimeSpan idleTimer = TimeSpan.FromSeconds(ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateFloatValue(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_SUM_IDLE_TIME, 0));

            TimeSpan actionCooldown = TimeSpan.FromMinutes((float)ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_LAST_COOLDOWN_ACTION, 0));
            TimeSpan actionTimer = TimeSpan.FromSeconds(ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateFloatValue(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_SUM_ACTION_TIME, 0));

            // Reaching the action cooldown, which also holds when both values are 0, marks the
            // interstitial condition achieved, but only if the conditional-offer flag was set.
            if (actionTimer.TotalSeconds >= actionCooldown.TotalSeconds)
            {
                if (ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.ADS_INTERSTITIAL_CONDITIONAL_OFFER_STARTED))
                    ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.ADS_INTERSTITIAL_CONDITION_ACHIEVED, 1);
            }

            // Counts whole idle cooldowns elapsed. Example: idle cooldown 10 min and idle timer
            // 2000 s give 2000 / 600 = 3.33, floored to 3, then limited by
            // PERSONAL_OFFER_MAX_GO_DOWN_TIMES.
            int downsCount = Mathf.FloorToInt((float)(idleTimer.TotalSeconds / offerCooldown.TotalSeconds));
            downsCount = Math.Min(downsCount, ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_MAX_GO_DOWN_TIMES);

            // With degradation enabled, three or more elapsed periods and the first check on this
            // instance, one offer is generated per period with going down disabled, only the last
            // counting as the actual offer; each generation zeroes the timers.
            if (ApplicationContainer.Instance.FeatureConfigManager.Config.PersonalOfferEnableDegradation 
                && downsCount >= 3
                && !m_degradationTriggered)
            {
                for (int i = 0; i < downsCount; i++)
                    GenerateNextOffer(false, i == downsCount - 1);
                SetCurrentOffers();
            }
            else if (idleTimer > offerCooldown)
            { 
                // Otherwise one idle period strictly past the cooldown generates a single offer
                // with the default flags.
                GenerateNextOffer();
                SetCurrentOffers();
            }

            // Set after every check, whichever branch ran, so the multi-step path can run only on
            // the first check of this instance.
            m_degradationTriggered = true;
        }

        private void GenerateNextOffer()
        {
            // The event handler and the single-step path both allow going down and treat the
            // result as the actual offer.
            GenerateNextOffer(true, true);
        }

        /// <summary>
        /// Generate next offer from XML offer types
        /// </summary>
        private void GenerateNextOffer(bool allowGoingDown, bool isActualOffer)
        {
            if (!m_isInitialized)
            {
                Initialize();
            }

            // A new service is made per call and given presets, settings and purchase history
            // along with the two flags.
            PersonalOfferService offerService = new PersonalOfferService();
            offerService.GenerateNextOffer(m_offerPresets, m_offerSettings, ApplicationContainer.Instance.PurchaseController.PurchaseHistoryData, allowGoingDown, isActualOffer);

            // Both accumulated timers restart from zero, so the cooldowns for the new offer count
            // from this moment.
            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_SUM_IDLE_TIME, 0);
            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_SUM_ACTION_TIME, 0);

            // The shown flag and the show-2/3 keys are cleared so the new offer's display sequence
            // starts fresh.
            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_WAS_SHOWN, 0);

            ApplicationContainer.Instance.DataBaseHolder.GameState.RemoveState(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_SHOW_2_NEEDED);
            ApplicationContainer.Instance.DataBaseHolder.GameState.RemoveState(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_SHOW_3_NEEDED);

            ApplicationContainer.Instance.DataBaseHolder.GameState.RemoveState(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_SHOW_2_DONE);
            ApplicationContainer.Instance.DataBaseHolder.GameState.RemoveState(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_SHOW_3_DONE);

            // The popup controller forgets that the personal offer popup was shown, its trigger
            // state is forced off, and the map button is reset.
            ApplicationContainer.Instance.PopupShowController.RemovePopupShown(PopupType.PersonalOffer);

            ApplicationContainer.Instance.PopupShowController.ForcePopupTriggerState(PopupType.PersonalOffer, false);

            ApplicationContainer.Instance.EventHolder.OnResetSpecialOfferMapButton();

            // The buyer class is read again from game state so the property reflects the value
            // stored after generation.
            InitBuyerClass();
        }

        private void ResetCooldownOnPurchase()
        {
            if (!m_isInitialized)
            {
                Initialize();
            }

            // Purchase history is refreshed first because both ResetPreCooldownIfNeeded and
            // CheckLastPurchase read it.
            ApplicationContainer.Instance.PurchaseController.InitPurchaseHistory();
            ResetPreCooldownIfNeeded();

            // While the action timer is still under its cooldown, bought state ignored, the idle
            // timer is left alone.
            if (IsPersonalOfferAvailable(false))
                return;

            PersonalOfferService offerService = new PersonalOfferService();
            // Otherwise a last purchase that the service accepts with these settings zeroes only
            // the idle timer, which delays the next idle generation.
            if (offerService.CheckLastPurchase(ApplicationContainer.Instance.PurchaseController.PurchaseHistoryData, m_offerSettings))
            {
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_SUM_IDLE_TIME, 0);
            }
        }

        private void OnOfferModelPurchased(OfferModel offerModel)
        {
            // Requires current offers to be loaded; First throws InvalidOperationException when no
            // offer has the purchased ProductID.
            m_offerModelData.Offers.First(offer => offer.ProductID == offerModel.ProductID).IsBought = true;
            // The whole offer data is written back as JSON so SetCurrentOffers later restores the
            // bought flag.
            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_LAST_OFFER_JSON, JsonUtility.ToJson(m_offerModelData));
        }

        public void OfferModelPurchased(ProductID productID)
        {
            // Offers are reloaded from game state when none are in memory, before the match below.
            if(m_offerModelData?.Offers == null)
            {
                SetCurrentOffers();                
            }

            // Same marking and saving as OnOfferModelPurchased, matched by ProductID.
            m_offerModelData.Offers.First(offer => offer.ProductID == productID).IsBought = true;
            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_LAST_OFFER_JSON, JsonUtility.ToJson(m_offerModelData));
        }

        /// <summary>
        /// Get pre cooldown time
        /// </summary>
        private int GetPreCooldown()
        {
            var purchases = ApplicationContainer.Instance.PurchaseController.PurchaseHistoryData.Purchases;
            // The largest purchase price, or 0 when there are no purchases.
            float maxPurchase = purchases.Count == 0 ? 0f : purchases.Max(purchase => purchase.Price);

            if (m_offerSettings == null)
            {
                InitOfferSettings();
            }

            // Prices within 0.01 of the border count as reaching it. Example: border 2.99 and
            // maximum 2.985 differ by 0.005, so the dolphin pre-time applies; 2.5 gets the minnow
            // pre-time.
            if (Math.Abs(maxPurchase - PERSONAL_OFFER_DOLPHIN_PRICE_BORDER) < 0.01f || maxPurchase > this.PERSONAL_OFFER_DOLPHIN_PRICE_BORDER)
            {
                return m_offerSettings.DolphinCooldown.PreTime;
            }
            else
            {
                return m_offerSettings.MinnowCooldown.PreTime;
            }
        }

        public void InitPreCooldown()
        {
            // Nothing happens until the pre-cooldown started key exists.
            if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_PRE_COOLDOWN_STARTED))
                return;

            // Setup runs only while LAST_PRE_COOLDOWN is missing: the start time and the chosen
            // pre-cooldown length are stored first.
            if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_LAST_PRE_COOLDOWN))
            {
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_PRE_COOLDOWN_START_DATE_TIME, DateTime.Now.ToString(CultureInfo.InvariantCulture));

                int cooldownSetted = GetPreCooldown();
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_SETTED_PRE_COOLDOWN, cooldownSetted);

                // A finished beginner popup with no beginner start time ends the pre-cooldown at
                // once, without raising the timer event.
                if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.BEGINNER_OFFER_START_DATETIME) &&
                    ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.BEGINNER_OFFER_POPUP_OVER_KEY))
                {
                    ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_PRE_COOLDOWN_OVER, 1);
                    return;
                }

                DateTime beginnerDateTime = DateTime.Now;
                // TryParse sets the out value to DateTime.MinValue when the string cannot be
                // parsed, replacing the DateTime.Now above, so spent becomes very large and the
                // pre-cooldown ends below.
                DateTime.TryParse(ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateStringValue(ApplicationContainer.Instance.GlobalConst.BEGINNER_OFFER_START_DATETIME), CultureInfo.InvariantCulture, DateTimeStyles.None, out beginnerDateTime);

                TimeSpan spent = DateTime.Now - beginnerDateTime;

                // Debug mode uses a separate beginner cooldown constant, read as minutes since it
                // is compared with spent.TotalMinutes.
                int beginnerCooldownTimer = ApplicationContainer.Instance.IsDebugMode ? ApplicationContainer.Instance.GlobalConst.BEGINNER_OFFER_COOLDOWN_DEBUG : ApplicationContainer.Instance.GlobalConst.BEGINNER_OFFER_COOLDOWN;
                // The pre-cooldown runs after the beginner cooldown. Example with beginner 60 and
                // pre 30: spent 100 ends it; spent 75 stores (int)(30 - 15) = 15 remaining; spent
                // 50 stores the full 30.
                if (spent.TotalMinutes > beginnerCooldownTimer + cooldownSetted)
                {
                    ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_PRE_COOLDOWN_OVER, 1);
                }
                else
                {
                    int timeOffset = 0;
                    if (spent.TotalMinutes > beginnerCooldownTimer)
                    {
                        // The int cast drops fractional minutes, so 14.6 remaining is stored as
                        // 14.
                        timeOffset = (int)(cooldownSetted - (spent.TotalMinutes - beginnerCooldownTimer));                       
                    }
                    else
                    {
                        timeOffset = cooldownSetted;
                    }

                    ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_LAST_PRE_COOLDOWN, timeOffset);
                }
            }

            // The timer event is raised whenever the pre-cooldown is not over, including on later
            // calls where setup above was skipped.
            if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_PRE_COOLDOWN_OVER))
            {
                ApplicationContainer.Instance.EventHolder.OnStartPreCooldownTimer();
            }
        }

        /// <summary>
        /// Reset pre cooldown if needed
        /// </summary>
        private void ResetPreCooldownIfNeeded()
        {
            // Applies only while a pre-cooldown is running.
            if (ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_PRE_COOLDOWN_STARTED) && !ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_PRE_COOLDOWN_OVER))
            {
                PersonalOfferService offerService = new PersonalOfferService();
                // A purchase the service accepts restarts the pre-cooldown with its full stored
                // length, a new start time and zero accumulated pre time, then restarts the timer.
                if (offerService.CheckLastPurchase(ApplicationContainer.Instance.PurchaseController.PurchaseHistoryData, m_offerSettings))
                {
                    int cooldownSetted = ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_SETTED_PRE_COOLDOWN, 0);
                    ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_LAST_PRE_COOLDOWN, cooldownSetted);
                    ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_PRE_COOLDOWN_START_DATE_TIME, DateTime.Now.ToString(CultureInfo.InvariantCulture));
                    ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_SUM_PRE_TIME, 0);

                    ApplicationContainer.Instance.EventHolder.OnStartPreCooldownTimer();
                }
            }
        }

        #endregion Methods
    }
}
