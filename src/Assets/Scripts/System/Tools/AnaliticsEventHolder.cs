/*
 * Acts as the game's single entry point for analytics calls. It is a component that survives scene
 * loads, and its methods each build a typed event through GameAnalytics.MakeEvent, fill it with
 * that event's Init overload and pass it to GameAnalytics.Fire, which writes the name and
 * parameters to the log. Level results can be deferred: a Prepare method stores a closure holding
 * the level data, and a later call runs that closure once and clears it. That later call is the
 * next level start for restarts, or an explicit send for fails. The result of Fire is never
 * checked, so an event dropped outside gameplay, or when no holder is registered, passes silently.
 */
using Assets.Scripts.Core.GameEvents;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.PersonalOffer;
using Assets.Scripts.System.Tools.Purchasing;
using System;
using UnityEngine;

namespace Assets.Scripts.System.Tools
{
    /// <summary>
    /// Its only mutable state is the two delayed-action fields below, and each holds at most one
    /// pending level-finish report.
    /// </summary>
    public class AnaliticsEventHolder : MonoBehaviour
    {
        /// <summary>
        /// Null means no restart result is waiting. A second prepare before the next level start
        /// replaces the earlier closure, so only the latest restart is reported.
        /// </summary>
        private Action m_delayedLevelRestartAnalyticsAction;
        /// <summary>
        /// Unlike the restart action, this one is never run by a level start. It waits only for
        /// SendDelayedLevelFailAnalyticsAdjust.
        /// </summary>
        private Action m_delayedLevelFailAnalyticsAction;
        private string m_sessionsCount =>
            Singleton<ApplicationContainer>.Instance.GameTimeManager.TotalSessionsCount.ToString();
        private string m_inGameTime =>
            ((int)Singleton<ApplicationContainer>.Instance.GameTimeManager.TotalGameTime).ToString();
        private string m_maxLevel =>
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete()
                .ToString();

        private void Start()
        {
            // Keeps the object alive when a new scene loads, so a closure prepared in one level is
            // still present when the next level starts.
            DontDestroyOnLoad(this);
        }

        public void SetAdjustSessionCallback()
        {
            
        }

        public void UpdateAdjustSessionParams()
        {
        }

        public void PurchaseBundle(ProductID id)
        {
        }

        public void StarSpent(int numberChupter, int starsToUnlock, int starsSpent)
        {
            // MakeEvent has already run the base Init, which sets the version. The typed Init here
            // then sets the name and parameters, and Fire returns false without logging if no name
            // was set.
            EventStarSpent evt = GameAnalytics.MakeEvent<EventStarSpent>();
            evt.Init(numberChupter, starsToUnlock, starsSpent);
            GameAnalytics.Fire(evt);
        }

        public void Tutorial(string tutorialName, string stepName, string status)
        {
            EventTutorial evt = GameAnalytics.MakeEvent<EventTutorial>();
            evt.Init(tutorialName, stepName, status);
            GameAnalytics.Fire(evt);
        }

        public void Advertisement(string actionGroup, string placement, string status)
        {
        }

        public void Interstitial(string actionGroup, string placement, string status)
        {
        }

        /// <summary>
        /// The default salesType of "-" is treated as absent by EventPurchase, and a discountInfo
        /// of exactly 0 is also left out. So Purchase("buy", "pack", 0, "id") sends neither a
        /// DiscountInfo nor a SalesType key.
        /// </summary>
        public void Purchase(string actionName, string objectName, double discountInfo, string orderID, string salesType = "-")
        {
            EventPurchase evt = GameAnalytics.MakeEvent<EventPurchase>();
            evt.Init(actionName, objectName, discountInfo, orderID, salesType);
            GameAnalytics.Fire(evt);
        }

        public void TutorialCompleteAdjust()
        {
            foreach (ITimedGameEvent item in Singleton<ApplicationContainer>.Instance.GameEventsHub.AvailableTimedEvents)
            {
                if (item.IsActive() && item is GameEventBags)
                {
                    int eventLevel = item.Progress.RewardsLevel;
                }
                if (item.IsActive() && item is GameEventFlowers)
                {
                    int eventLevel = item.Progress.RewardsLevel;
                }
            }
        }

        public void LevelUpAdjust(int levelCountComplete)
        {
            Debug.Log($"[Adjust] LevelUp: {levelCountComplete}");
        }

        public void PurchaseSpecialOffer(OfferModel model)
        {
            
        }

        public void Boosters(string type, string actionGroup, string actionName, string objectName, string currentLevel, string sourceInfo, string typBooster, string boosterName, int boosters)
        {
            
        }

        /// <summary>
        /// Passes its arguments straight to EventBoosters. A currentLevel of "-" or "-1", and a
        /// sourceInfo of "-", mean that parameter is omitted from the event.
        /// </summary>
        public void Boosters(string type, string actionGroup, string actionName, string objectName, string currentLevel, string sourceInfo, string typBooster, string boosterName, string boosters)
        {
            EventBoosters evt = GameAnalytics.MakeEvent<EventBoosters>();
            evt.Init(type, actionGroup, actionName, objectName, currentLevel, sourceInfo, typBooster, boosterName, boosters);
            GameAnalytics.Fire(evt);
        }

        /// <summary>
        /// Crystal events also drop LevelCurrent when actionName is MaxCombo or TrippleWildcard,
        /// even if a real level number is passed.
        /// </summary>
        public void Cristal(string type, string actionGroup, string actionName, string objectName, string currentLevel, string sourceInfo, int cristals)
        {
            EventCristal evt = GameAnalytics.MakeEvent<EventCristal>();
            evt.Init(type, actionGroup, actionName, objectName, currentLevel, sourceInfo, cristals);
            GameAnalytics.Fire(evt);
        }

        /// <summary>
        /// The pack count and the energy per pack are reported as separate numbers, and a
        /// sourceInfo of "-" is omitted.
        /// </summary>
        public void Energy(string type, string actionGroup, string actionName, string objectName, string packName, int packCount, int packEnergyCount, string sourceInfo)
        {
            EventEnergy evt = GameAnalytics.MakeEvent<EventEnergy>();
            evt.Init(type, actionGroup, actionName, objectName, packName, packCount, packEnergyCount, sourceInfo);
            GameAnalytics.Fire(evt);
        }

        /// <summary>
        /// PayerStatus comes from the caller here rather than from the offer controller. EventSales
        /// lowercases it, so a null argument throws there.
        /// </summary>
        public void Sales(string objectName, string salesType, string status, string payerStatus)
        {
            EventSales evt = GameAnalytics.MakeEvent<EventSales>();
            evt.Init(objectName, salesType, status, payerStatus);
            GameAnalytics.Fire(evt);
        }

        /// <summary>
        /// Here evt is typed as EventFirstOpen, so Init() binds to the subclass's own Init, which
        /// sets the name. The constrained generic call inside MakeEvent reached the base Init
        /// instead, so both run.
        /// </summary>
        public void FirstOpen()
        {
            EventFirstOpen evt = GameAnalytics.MakeEvent<EventFirstOpen>();
            evt.Init();
            GameAnalytics.Fire(evt);
        }

        public void Season02()
        {
            EventSeason02 evt = GameAnalytics.MakeEvent<EventSeason02>();
            evt.Init();
            GameAnalytics.Fire(evt);
        }
        
        public void Season03()
        {
            EventSeason03 evt = GameAnalytics.MakeEvent<EventSeason03>();
            evt.Init();
            GameAnalytics.Fire(evt);
        }

        public void LevelUnlock(int lvlNumber)
        {
            if (Singleton<ApplicationContainer>.Instance.GlobalConst.LEVEL_NUMBERS_FOR_ADJUST.ContainsKey(lvlNumber))
            {
                string analiticsKey = Singleton<ApplicationContainer>.Instance.GlobalConst.LEVEL_NUMBERS_FOR_ADJUST[lvlNumber];
            }
        }

        public void RewardThreshold(int rewardCount)
        {
            if (Singleton<ApplicationContainer>.Instance.GlobalConst.REWARD_NUMBERS_FOR_ADJUST.ContainsKey(rewardCount))
            {
                string analiticsKey = Singleton<ApplicationContainer>.Instance.GlobalConst.REWARD_NUMBERS_FOR_ADJUST[rewardCount];
            }
        }

        public void Reward()
        {
        }

        public void InterstitialAdUnavailable()
        {
            // Ad start and ad unavailability events carry only a name and no parameters.
            EventInterstitialAdUnavailable evt = GameAnalytics.MakeEvent<EventInterstitialAdUnavailable>();
            evt.Init();
            GameAnalytics.Fire(evt);
        }

        public void StartRewardAd()
        {
            EventStartRewardAd evt = GameAnalytics.MakeEvent<EventStartRewardAd>();
            evt.Init();
            GameAnalytics.Fire(evt);
        }

        public void StartInterstitialAd()
        {
            EventStartInterstitialAd evt = GameAnalytics.MakeEvent<EventStartInterstitialAd>();
            evt.Init();
            GameAnalytics.Fire(evt);
        }

        public void PaymentAdjust(string productId, double price, string currencyCode, string transactionId, string orderId, string objectName)
        {
        }

        /// <summary>
        /// Reports the previous attempt before the new level begins. Clearing the field right after
        /// invoking it stops the same result from being sent again on the following start.
        /// </summary>
        public void LevelStartAdjust(int levelId)
        {
            if (m_delayedLevelRestartAnalyticsAction != null)
            {
                m_delayedLevelRestartAnalyticsAction();
                m_delayedLevelRestartAnalyticsAction = null;
            }
            UpdateAdjustSessionParams();
        }

        /// <summary>
        /// Expected order: call this when the player restarts, then call LevelStartAdjust for the
        /// new attempt, which runs LevelFinishAdjust with these captured values.
        /// </summary>
        public void PrepareDelayedLevelRestartAnalyticsAdjust(int levelId, LevelResultType levelResult, int levelTime)
        {
            m_delayedLevelRestartAnalyticsAction = () => LevelFinishAdjust(levelId, levelResult, levelTime);
        }

        public void PrepareDelayedLevelFailAnalyticsAdjust(int levelId, LevelResultType levelResult, int levelTime)
        {
            // Captures the same values as the restart case, but keeps them in the separate fail
            // field.
            m_delayedLevelFailAnalyticsAction = () => LevelFinishAdjust(levelId, levelResult, levelTime);
        }

        public void SendDelayedLevelFailAnalyticsAdjust()
        {
            // With nothing prepared this does nothing, so repeated calls send a prepared fail
            // result at most once.
            if (m_delayedLevelFailAnalyticsAction == null)
                return;
            
            m_delayedLevelFailAnalyticsAction?.Invoke();
            // Cleared after running, so another send does nothing until a new fail is prepared.
            m_delayedLevelFailAnalyticsAction = null;
        }

        public void LevelFinishAdjust(int levelId, LevelResultType levelResult, int levelTime)
        {
            UpdateAdjustSessionParams();
        }

        public void ABTestAdjust(string testName, string testGroup)
        {
            UpdateAdjustSessionParams();
        }

        public void AdViewStartAdjust(string adType, bool isAdAvailable, AdPlacementType adPlacement, string adUnit, string bulbNumber = "")
        {
            UpdateAdjustSessionParams();

            string adInfo = adPlacement.ToString();
            if (bulbNumber != "")
            {
                adInfo = adInfo + "_" + bulbNumber;
            }
        }

        public void AdViewResultAdjust(string adType, string adRevenueNetwork, AdPlacementType adPlacement, string adUnit, AdResultType adResult)
        {
            UpdateAdjustSessionParams();
        }

        public void UaBalanceAdjust(string balance)
        {
            UpdateAdjustSessionParams();
        }

        public void TrackCupsStartAdjust(string cupId)
        {
            UpdateAdjustSessionParams();
        }

        public void TrackCupsWinAdjust(string cupId, int levelNumber)
        {
        }

        public void TrackCupsFirstPlaceAdjust(string cupId)
        {
        }

        public void TrackCupsTopThreeAdjust(string cupId)
        {
        }

        public void CupsLevelStartAdjust(string cupId, int levelId)
        {
            UpdateAdjustSessionParams();
        }

        public void CupsLevelFinishAdjust(string cupId, int levelId, LevelResultType levelResult, int levelTime)
        {
            UpdateAdjustSessionParams();
        }

        public void TrackSubscriptionAdjust(double price, string currency, string productId, string orderId, string signature, string purchaseToken, long purchaseTime)
        {
            UpdateAdjustSessionParams();

            string revenue = string.Format("{0}", price * 1000000);
            string time = purchaseTime.ToString();
        }

        public void TrackDailyRewardAdvertisementAdjust(DailyAdvertisementType type)
        {
            UpdateAdjustSessionParams();
        }
    }
}
