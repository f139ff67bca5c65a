/*
 * Runs a per-frame state machine that periodically offers an in-level rewarded-ad booster button
 * and applies the chosen boost. Init subscribes to the button-click and level-resume events,
 * builds the reward list in the shared LevelAdsModel and enters Start. After that, each Tick runs
 * the handler for the current state: wait, show the button, count down while it is visible, hide
 * it, wait out a cooldown, then show it again. Click hands over to the rewarded-ad holder, whose
 * callbacks pause the level, record the reward and, on close, apply the boost and move to the next
 * reward. All timers share m_currentTime, which SwinchState resets, and Dispos must be called to
 * remove the event subscriptions.
 */
using UnityEngine;
using Assets.Scripts.Core.NewLevels.LevelADS.Models;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Application;
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.System.Tools.Advertisment;
using Zenject;
using System;

namespace Assets.Scripts.Core.NewLevels.LevelADS
{
    public class LevelAdsService
    {
        /// <summary>
        /// Zenject placeholder factory; its Create() resolves a LevelAdsService with the
        /// constructor arguments supplied by the container.
        /// </summary>
        public class FactoryAdsService : PlaceholderFactory<LevelAdsService>
        {
         
        }

        private LevelAdsModel m_model;
        /// <summary>
        /// Seconds accumulated in the current state; the timed states compare it against their
        /// limits from the model.
        /// </summary>
        private float m_currentTime;
        /// <summary>
        /// Delay used by the Start state. It is chosen when Start is entered: TIME_RESUM after a
        /// resume, otherwise TIME_WEIT_START.
        /// </summary>
        private float m_currentWeitTime;
        private EventHolder m_eventHolder;
        private LevelDataModel m_levelDataModel;
        private TutorialLevelHandler m_tutorialLevelHandler;

        private ADSController m_adsController;
        /// <summary>
        /// Index into m_model.m_rewards of the boost currently offered; advanced by
        /// IncrimentCounter.
        /// </summary>
        private int m_currentIndexReward;
        /// <summary>
        /// Set by OnReward and consumed by OnClose, so the boost is applied only when the ad
        /// reported a reward.
        /// </summary>
        private bool m_isReward;
        /// <summary>
        /// True after ResumeLevel; Hide then goes to Nop instead of cooldown, so only a single
        /// offer is made per resume.
        /// </summary>
        private bool m_isResumeLevel;
        /// <summary>
        /// Set once index 0 has been shown; IncrimentCounter then clamps past the end to the last
        /// reward instead of wrapping to 0.
        /// </summary>
        private bool m_isShowTimFreez;

        /// <summary>
        /// Count of Show entries since Init or the last resume; it forms part of the advertisement
        /// screen number sent with the ad.
        /// </summary>
        private int m_bulbShowCount;
        /// <summary>
        /// Number of resumes so far; when non-zero it adds an "s{n}-" prefix to the screen number.
        /// </summary>
        private int m_resumeCount;
   

        /// <summary>
        /// Only stores the injected dependencies; nothing is subscribed and the state stays
        /// unchanged until Init.
        /// </summary>
        public LevelAdsService(EventHolder eventHolder,LevelAdsModel levelAdsModel, 
            LevelDataModel levelDataModel,TutorialLevelHandler tutorialLevelHandler, ADSController adsController)
        {
            m_levelDataModel = levelDataModel;
            m_eventHolder = eventHolder;
          
            m_adsController = adsController;
            m_model = levelAdsModel;
            m_tutorialLevelHandler = tutorialLevelHandler;
        }



        public void Init()
        {
            // Raised before the feature check, so listeners are notified even when the placement
            // is disabled.
            m_eventHolder.OnStartAdsLevelComponent();
            
            // With the placement disabled the service stays in Nop with no event subscriptions, so
            // Tick does nothing.
            if (IsPlacementDisabled())
            {
                SwinchState(LevelAdsModel.State.Nop);
                return;
            }
            
            m_isShowTimFreez = false;
            m_isResumeLevel = false;
            // These handlers stay attached until Dispos removes them.
            m_eventHolder.OnLevelAdsButtonClickEvent += Click;
            m_eventHolder.OnRsumeLevelEvent += ResumeLevel;
            m_bulbShowCount = 0;
            InitReward();
            // m_isResumeLevel was just cleared, so Start waits TIME_WEIT_START before the first
            // offer.
            SwinchState(LevelAdsModel.State.Start);
        }

        private bool IsPlacementDisabled()
        {
            return 
                !ApplicationContainer.Instance.FeatureConfigManager.Config.IsEnableAdsLevelBoostPlacment;
        }

        private void InitReward()
        {
          
            m_model.m_rewards.Clear();

            int levelComplite = ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete();
            bool isVip = ApplicationContainer.Instance.RoyalClubController.IsOfferPurchasedOrSubscribed();

            // Players with at least 13 completed levels, or VIP players, get FreezeTime at index 0
            // followed by Hint; everyone else gets only Hint.
            if (levelComplite >= 13 || isVip)
            {
                m_model.m_rewards.Add(ConsumableLevelBoostType.FreezeTime);
                m_model.m_rewards.Add(ConsumableLevelBoostType.Hint);
            }
            else
            {
                m_model.m_rewards.Add(ConsumableLevelBoostType.Hint);
            }
            
        }

        /// <summary>
        /// Handler for the level-resume event: after TIME_RESUM seconds it offers FreezeTime once,
        /// then the service goes idle.
        /// </summary>
        public void ResumeLevel()
        {
            m_eventHolder.OnStartAdsLevelComponent();
            if (IsPlacementDisabled())
            {
                SwinchState(LevelAdsModel.State.Nop);
                return;
            }
            ReInitReward();

            m_isResumeLevel = true;
            m_currentIndexReward = 0;
            m_bulbShowCount = 0;
            m_resumeCount++;
            // Forcing Nop first keeps SwinchState from ignoring Start when the state is already
            // Start, so the timer and wait time are always reset.
            m_model.CurrentState = LevelAdsModel.State.Nop;
            SwinchState(LevelAdsModel.State.Start);
        }

        /// <summary>
        /// Leaves a single-entry list, so index 0 is always FreezeTime after a resume.
        /// </summary>
        private void ReInitReward()
        {
            m_model.m_rewards.Clear();
          
            m_model.m_rewards.Add(ConsumableLevelBoostType.FreezeTime);
           

        }

        public void Dispos()
        {
            // Nop makes Tick idle until Init or a resume starts the cycle again.
            m_model.CurrentState = LevelAdsModel.State.Nop;
            m_eventHolder.OnLevelAdsButtonClickEvent -= Click;
            m_eventHolder.OnRsumeLevelEvent -= ResumeLevel;
        }

        public void Tick()
        {

            // Pausing freezes every timer; OnAdsStart sets this while an ad plays.
            if (m_levelDataModel.IsPause)
                return;

            // While any other tutorial is active the service halts; only the ad-booster tutorial
            // lets it run.
            if (m_tutorialLevelHandler.IsTutorActive &&
                ApplicationContainer.Instance.TutorialController.CurrentTutorialName != ApplicationContainer.Instance.GlobalConst.TUTORIAL_IN_LEVEL_AD_BOOSTER) {
                
                return;
            
            }

            switch (m_model.CurrentState)
            {
                case LevelAdsModel.State.Start:
                    Start();
                    break;
                // Wheit and Nop are idle. Wheit is left through OnClose after a click, and Nop is
                // left only through Init or ResumeLevel.
                case LevelAdsModel.State.Wheit:
                case LevelAdsModel.State.Nop:
                    break;
                case LevelAdsModel.State.Hide:
                    Hide();
                    break;
                case LevelAdsModel.State.Visible:
                    Visible();
                    break;
                case LevelAdsModel.State.NotVisible:
                    NonVisible();
                    break;
                case LevelAdsModel.State.Show:
                    Show();
                    break;

            }
        }

        private void Start()
        {
            

            // Accumulates frame time until the Start delay has passed.
            if (m_currentTime < m_currentWeitTime)
            {
                m_currentTime += Time.deltaTime;
                return;
            }

           
            SwinchState(LevelAdsModel.State.Show);
            
            // Starts the ad-booster tutorial the first time the button appears, when no tutorial
            // is running and GameState has no key for it yet.
            if (!m_tutorialLevelHandler.IsTutorActive &&
                !ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_IN_LEVEL_AD_BOOSTER)) {

                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start,
                    ApplicationContainer.Instance.GlobalConst.TUTORIAL_IN_LEVEL_AD_BOOSTER);
            }

        }

        /// <summary>
        /// Runs for one tick per entry: it sets the image for the current reward, shows the button
        /// at the bottom and moves straight to Visible.
        /// </summary>
        private void Show()
        {
            m_bulbShowCount++;
            m_eventHolder.OnSetImageAdsLevel(m_model.m_rewards[m_currentIndexReward]);
            if (m_currentIndexReward == 0)
            {
                m_isShowTimFreez = true;
            }
            
            m_eventHolder.OnShowAdsLevelComponent(ShowAdsButtoneDirecType.Bottom);
            SwinchState(LevelAdsModel.State.Visible);
        }

        private void Hide()
        {
         
            // Hides the button; like Show, this state lasts a single tick.
            m_eventHolder.OnShowAdsLevelComponent(ShowAdsButtoneDirecType.Off);

            // After a resume the service goes idle; otherwise the cooldown begins.
            if (m_isResumeLevel)
            {
            
                SwinchState(LevelAdsModel.State.Nop);
            }
            else
            {
               SwinchState(LevelAdsModel.State.NotVisible);
            }
            
            // Only index 0 is advanced here, whether or not it was claimed. Later rewards advance
            // only through OnClose after a reward, so an unclaimed Hint keeps being offered.
            if (m_currentIndexReward == 0)
            {
                IncrimentCounter();
            }
         
        }

       

        private void Visible()
        {
            // Counts TIME_VISIBLE seconds and reports the remaining fraction 1 - t / TIME_VISIBLE;
            // with TIME_VISIBLE 10 and 2.5 s elapsed it sends 0.75.
            if (m_currentTime < m_model.TIME_VISIBLE)
            {
                m_currentTime += Time.deltaTime;
                float newValue = 1f - 1f / m_model.TIME_VISIBLE * m_currentTime;
                m_eventHolder.OnTickAdsLevelComponent(newValue);
                return;
            }

            // During the ad-booster tutorial the button is not hidden when the time runs out; it
            // waits in Wheit until Click completes the tutorial.
            if (m_tutorialLevelHandler.IsTutorActive &&
                ApplicationContainer.Instance.TutorialController.CurrentTutorialName ==
                ApplicationContainer.Instance.GlobalConst.TUTORIAL_IN_LEVEL_AD_BOOSTER)
            {
                SwinchState(LevelAdsModel.State.Wheit);
            }
            else
            {
                SwinchState(LevelAdsModel.State.Hide);
            }
        }

        private void NonVisible()
        {
            // Cooldown of TIME_COLDAWN seconds before the next Show. It counts from 0 because
            // entering Hide reset the timer and Hide does not advance it.
            if (m_currentTime < m_model.TIME_COLDAWN)
            {
                m_currentTime += Time.deltaTime;
                return;
            }
            SwinchState(LevelAdsModel.State.Show);
        }

        private void SwinchState(LevelAdsModel.State newState)
        {
            // Requests for the current state are ignored, so they never reset the timer.
            if (newState == m_model.CurrentState)
                return;

            // Entering Start, Show, Visible or Hide resets the timer; NotVisible, Wheit and Nop
            // keep it.
            switch (newState)
            {
                case LevelAdsModel.State.Start:
                    m_currentTime = 0;
                    m_currentWeitTime= m_isResumeLevel?m_model.TIME_RESUM:m_model.TIME_WEIT_START;
                    break;
                case LevelAdsModel.State.Show:
                    m_currentTime = 0;
                    break;
                case LevelAdsModel.State.Visible:
                    m_currentTime = 0;
                    break;
                case LevelAdsModel.State.Hide:
                    m_currentTime = 0;
                    break;
            }

            m_model.CurrentState = newState;
        }

        private void Click()
        {
         
            // Wheit stops the Visible countdown while the ad loads and plays.
            SwinchState(LevelAdsModel.State.Wheit);
            if (m_tutorialLevelHandler.IsTutorActive &&
                ApplicationContainer.Instance.TutorialController.CurrentTutorialName ==
                ApplicationContainer.Instance.GlobalConst.TUTORIAL_IN_LEVEL_AD_BOOSTER)
            {
                // In the tutorial the boost is granted without an ad, and OnClose(false) skips the
                // ad analytics.
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete,
                    ApplicationContainer.Instance.GlobalConst.TUTORIAL_IN_LEVEL_AD_BOOSTER);
                m_isReward = true;
                OnClose(false);
            }
            else
            {
            
                // Screen number, for example "3" for the third show with no resumes, or "s2-1" for
                // the first show after the second resume.
                string advertisementScreenNumber = m_resumeCount > 0 ? $"s{m_resumeCount}-{m_bulbShowCount}" : $"{m_bulbShowCount}";

                // Crystal price looked up by boost type; it stays 0 for any type other than
                // FreezeTime or Hint.
                int crystake = 0;
              
                switch (m_model.m_rewards[m_currentIndexReward])
                {
                    case ConsumableLevelBoostType.FreezeTime:
                        crystake = ApplicationContainer.Instance.GlobalConst.CRYSTAL_PLACEMENT_PRICES[CrystalPlacementType.BulbFreeze];
                        break;
                    case ConsumableLevelBoostType.Hint:
                        crystake = ApplicationContainer.Instance.GlobalConst.CRYSTAL_PLACEMENT_PRICES[CrystalPlacementType.BulbHint];
                        break;
                }



                // Both close lambdas route to OnClose with analytics; OnReward and OnAdsStart are
                // passed as the other callbacks.
                ApplicationContainer.Instance.MotivationADSHolder.ShowRewardedAD(crystake , AdPlacementType.BulbPopup, OnReward, () => OnClose(),
                    OnAdsStart,
                    () => OnClose(),
                    advertisementScreenNumber);

            }
        }

        private void OnAdsStart()
        {
            ApplicationContainer.Instance.AnaliticsEventHolder
                .Advertisement("level", "add booster popapp", "started");
            // Clears any stale reward flag so only a reward from this ad is applied.
            m_isReward = false;
            // Pauses the level, which also stops Tick, until OnClose clears it.
            m_levelDataModel.IsPause = true;
        }

        /// <summary>
        /// Only records the reward; OnClose applies it after the ad closes.
        /// </summary>
        private void OnReward()
        {
            m_isReward = true;
        }

        void OnClose(bool sendAdAnalytics = true)
        {
            if (sendAdAnalytics)
                ApplicationContainer.Instance.AnaliticsEventHolder
                    .Advertisement("level", "add booster popapp", "finished");
            m_levelDataModel.IsPause = false;
            // Hide runs on the next tick, hides the button and starts the cooldown, or goes to Nop
            // after a resume.
            SwinchState(LevelAdsModel.State.Hide);
            if (m_isReward)
            {
                // The flag is cleared before the boost is applied, so a second close callback
                // cannot apply it again.
                m_isReward = false;
                m_eventHolder.OnForceLevelBoost(m_model.m_rewards[m_currentIndexReward]);
                IncrimentCounter();
            }
        }

        /// <summary>
        /// Example with rewards [FreezeTime, Hint]: index 0 moves to 1, and from 1 it passes the
        /// end and is clamped back to 1, because index 0 was already shown. With only [Hint], the
        /// index stays 0. After a resume it is always 0.
        /// </summary>
        private void IncrimentCounter()
        {
            if (m_isResumeLevel)
            {
                m_currentIndexReward = 0;
            }
            else
            {
                m_currentIndexReward++;

                if (m_currentIndexReward >= m_model.m_rewards.Count)
                {
                    if (m_isShowTimFreez)
                        m_currentIndexReward = (m_model.m_rewards.Count - 1);
                    else
                        m_currentIndexReward = 0;
                }
            }
        }     
    }
}
