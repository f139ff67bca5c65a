/*
 * Runs the in-level consumable boosters: time freeze, the single hint, the line hint and the
 * wildcard. The constructor subscribes to application-wide events, and Dispose detaches them and
 * resets level-scoped counts. BoostInvoke checks locks, card-spot state and inventory or unlimited
 * charges, then fills the shared m_hintObjects list through the search method for the level mode
 * (card-spot, memories or regular items). Each Tick then advances the freeze countdown and shows
 * the chosen hint or line hint, first moving items into view on heap levels. The flags
 * m_isActiveHint, m_isShowedHint and m_isShowTripleHint are shared across these methods and decide
 * which boosts may start while another is on screen.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.NewLevels.Items;
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.Services;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using Zenject;
using UnlimBoosters = Assets.Scripts.System.DataBase.Models.UnlimBoosters;
using UnlimBoostersService = Assets.Scripts.Services.UnlimBoostersService;

#endregion

namespace Assets.Scripts.Core.NewLevels.GameLogicTools
{
    /// <summary>
    /// Tick must run once per frame for the freeze countdown, hint delay and line-hint tracking to
    /// advance. Dispose must run at teardown so the event subscriptions made in the constructor are
    /// removed.
    /// </summary>
    public class LevelBoostService : ITickable, IDisposable
    {
        private readonly LevelDataModel m_levelDataModel;
        private readonly ActiveItemDataModel m_activeItemDataModel;
        private readonly BotDataModel m_botDataModel;
        private readonly HintCircleItem.FactoryHintCircleItem m_factoryHintCircle;
        private readonly HintLineItem.FactoryHintLineItem m_factoryHintLineItem;
        /// <summary>
        /// Holds the most recent line created by ShowTripleHint. When three items are hinted, two
        /// lines are created and only the second is kept here.
        /// </summary>
        private HintLineItem m_hintLineItem;
        private readonly LevelBorderDataModel m_levelBorderDataModel;
        private readonly CellService m_cellService;
        private readonly CardSpotServiceModel m_cardSpotServiceModel;
        private readonly EventHolder m_eventHolder;
        private readonly UnlimBoostersService.UnlimBoostHub m_unlimBoostHub;
        private readonly AssociativSeriesDataModel m_associativSeriesDataModel;

        /// <summary>
        /// Exposes the live list rather than a copy, so callers see it being cleared and refilled
        /// by the search methods and by ShowHint.
        /// </summary>
        public List<LevelItem> CurrentHintObjects => m_hintObjects;
        public bool IsWildCardClicked => m_isWildcardClicked;

        /// <summary>
        /// Filled by SerchHintObjects, SearchHintCardObjects or SearchHintMemoryCardObjects.
        /// ShowHint and ShowTripleHint read it, and ShowHint clears it once its circles are
        /// spawned.
        /// </summary>
        private List<LevelItem> m_hintObjects = new List<LevelItem>();
        private bool m_isActiveHint;
        private bool m_isShowTripleHint;
        /// <summary>
        /// Number of player matches a line hint lasts. It is decremented per use, reset to 3 when
        /// the line hint ends, and raised by 3 in ForceLineHint while a line hint is running.
        /// </summary>
        private int m_countTripleHint = 3;
        /// <summary>
        /// Becomes true once lines for the current pair are drawn. Setting it back to false makes
        /// the next ShowTripleHint call draw lines for a newly found pair.
        /// </summary>
        private bool m_isShowed;
        /// <summary>
        /// Card-spot only: while true, ShowTripleHint draws no lines and waits for the card-spot
        /// state to return to Free.
        /// </summary>
        private bool m_isWaitingCardHint;
        private bool m_hintForSkipShowed;
        private float m_currentTime;
        /// <summary>
        /// Seconds accumulated by ShowHint before it spawns circles; once it reaches 0.6 it is
        /// reset to zero.
        /// </summary>
        private float m_currentTimDelayHint;
        /// <summary>
        /// Set when BoostInvoke consumes a Hint and cleared only by the hint-animation-finish
        /// event. While true, other boosts, the wildcard and the scheduled hint tasks are held
        /// back.
        /// </summary>
        private bool m_isShowedHint;
        /// <summary>
        /// Heap levels only: true once MoveForHint has finished, which lets ShowHint or
        /// ShowTripleHint proceed.
        /// </summary>
        private bool m_isMoveComplit;
        /// <summary>
        /// Set by ForceHintBoost during the tutorial before any level is completed. While set,
        /// BoostInvoke skips every inventory debit until Dispose clears it.
        /// </summary>
        private bool m_dontDebitHint;
        private bool m_isWildcardClicked;
        /// <summary>
        /// Wildcard uses in this level, compared against MaxWildcardActivations to stop further
        /// arming.
        /// </summary>
        private int m_wildcardActivationsCount;
        private bool m_isSaveCurrentMatch;
        /// <summary>
        /// Card-spot only: the TurnCount recorded on ShowHint's first tick, while
        /// m_isSaveCurrentMatch is set. BuildCardSpotHintBoost compares against it.
        /// </summary>
        private int m_currentmatch;
        /// <summary>
        /// Which hint is on screen. While it is not Nan, CheckBoostActiv raises a draw event every
        /// tick.
        /// </summary>
        private ActiveBosst m_currentBoost = ActiveBosst.Nan;
        /// <summary>
        /// Total freeze length still owed; m_currentTime counts the seconds already elapsed against
        /// it.
        /// </summary>
        private float m_currentFreezeTimeDuration;
        /// <summary>
        /// Set when line hints are granted as event rewards. BoostInvoke ignores every boost until
        /// ForceLineHint clears it.
        /// </summary>
        private bool m_lockBoost;

        public LevelBoostService(LevelDataModel levelDataModel, ActiveItemDataModel activeItemDataModel,
            HintCircleItem.FactoryHintCircleItem factoryHintCircleItem, HintLineItem.FactoryHintLineItem factoryHintLineItem,
            BotDataModel botDataModel, LevelBorderDataModel levelBorderDataModel, CellService cellService,
            CardSpotServiceModel cardSpotServiceModel, EventHolder eventHolder,
            UnlimBoostersService.UnlimBoostHub unlimBoostHub, AssociativSeriesDataModel associativSeriesDataModel)
        {
            m_levelDataModel = levelDataModel;
            m_activeItemDataModel = activeItemDataModel;
            m_factoryHintCircle = factoryHintCircleItem;
            m_factoryHintLineItem = factoryHintLineItem;
            m_botDataModel = botDataModel;
            m_levelBorderDataModel = levelBorderDataModel;
            m_cellService = cellService;
            m_cardSpotServiceModel = cardSpotServiceModel;
            m_eventHolder = eventHolder;
            m_unlimBoostHub = unlimBoostHub;
            m_associativSeriesDataModel = associativSeriesDataModel;
            // Subscribing here means every constructed instance stays attached to the global
            // events until Dispose runs.
            InitEvents();
        }

        /// <summary>
        /// Acts only while the wildcard is armed. With max 3 and count 0, the count becomes 1,
        /// which is below 3, so OnWildcardClick toggles the armed flag to false and raises the
        /// disarm animation event. When the count reaches the max, the flag is cleared directly and
        /// no animation event is raised.
        /// </summary>
        public void IncrimentWildCard()
        {
            if (m_isWildcardClicked)
            {
                m_wildcardActivationsCount++;
                ApplicationContainer.Instance.EventHolder.PlayWildcardMatchAnimation(Vector3.zero, null);

                if (m_wildcardActivationsCount < m_levelDataModel.MaxWildcardActivations)
                {
                    OnWildcardClick();
                }
                else
                {
                    m_isWildcardClicked = false;
                }
            }
        }

        /// <summary>
        /// Overwrites the maximum with the configured start value (experiment config or global
        /// constant), so any increases from OnClaimEventReward are dropped when Dispose runs.
        /// </summary>
        private void RestoreWildCardCount()
        {
            if (ApplicationContainer.Instance.FeatureConfigManager.Config.IsBoosterSettingsExperimentActive)
            {
                m_levelDataModel.MaxWildcardActivations =
                    ApplicationContainer.Instance.FeatureConfigManager.Config.StartWildCardCount;
            }
            else
            {
                m_levelDataModel.MaxWildcardActivations =
                    ApplicationContainer.Instance.GlobalConst.REGULAR_WILD_CARD_CHARGES_COUNT;
            }
        }

        /// <summary>
        /// Acts only while a line hint has targets. It destroys the stored line and searches again
        /// with the regular item search, even on card or memory levels. If a pair is found,
        /// m_isShowed is cleared so the next tick draws it; if none is found, the line hint stops
        /// without OnLinehintComplete being raised.
        /// </summary>
        public void RestoreLineHint()
        {
            if (m_hintObjects.Count > 0 && m_isShowTripleHint)
            {
                m_hintLineItem.DestroyHint();
                m_hintObjects.Clear();
                m_isMoveComplit = false;
                m_isShowTripleHint = SerchHintObjects();
                if (m_isShowTripleHint)
                    m_isShowed = false;
            }
        }

        /// <summary>
        /// With a line hint running and at most 3 uses left, this extends it by 3 (for example 2
        /// becomes 5). Otherwise, including a running hint with more than 3 uses left, it starts a
        /// fresh search. No inventory check or debit is made on either path.
        /// </summary>
        public void ForceLineHint()
        {
            if (m_isShowTripleHint && m_countTripleHint <= 3)
            {
                m_countTripleHint += 3;
            }
            else
            {
                if (m_levelDataModel.IsCardspot)
                    m_isShowTripleHint = SearchHintCardObjects();
                else if (m_levelDataModel.IsMemories)
                    m_isShowTripleHint = SearchHintMemoryCardObjects();
                else
                    m_isShowTripleHint = SerchHintObjects();

                // Clearing the lock here is what reopens BoostInvoke after reward-granted line
                // hints.
                if (m_lockBoost)
                    m_lockBoost = false;
            }
        }

        /// <summary>
        /// Starts a hint without checking or debiting inventory. It is reached through
        /// OnForceHintBoosterEvent and TryInvokeHint. Unlike BoostInvoke, it never sets
        /// m_isShowedHint.
        /// </summary>
        public void ForceHintBoost()
        {
            if (m_levelDataModel.IsCardspot)
                m_isActiveHint = SearchHintCardObjects();
            else if (m_levelDataModel.IsMemories)
                m_isActiveHint = SearchHintMemoryCardObjects();
            else
            {
                m_isActiveHint = SerchHintObjects();
                // On the first level with the tutorial active, later BoostInvoke calls stop
                // debiting any boost.
                if (ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete() == 0 &&
                    ApplicationContainer.Instance.TutorialController.IsActive)
                    m_dontDebitHint = true;

                if (m_isActiveHint && m_levelDataModel.IsTransform)
                    ApplicationContainer.Instance.EventHolder.OnForceItemsTransform(m_hintObjects[0].ID);
            }

            // Uses m_hintObjects[0] above only when transforming and a hint was found.
            var itemTransform = m_hintObjects
                .Select(item => item.transform)
                .ToList();

            // Runs even when no target was found, in which case the transform list is empty.
            ApplicationContainer.Instance.EventHolder.RunBoostAnimation(ConsumableLevelBoostType.Hint, false,
                itemTransform);
            ApplicationContainer.Instance.AudioController.PlaySound("hint work");
        }

        /// <summary>
        /// Starts or extends a freeze with no inventory use. Unlike the BoostInvoke path, it leaves
        /// bot targets in place.
        /// </summary>
        public void ForceFreezTime()
        {
            m_levelDataModel.IsActiveFreezTime = true;
            // When a freeze is already running, this extends it rather than restarting it.
            AddFreezeTimeTimer();
            ApplicationContainer.Instance.EventHolder.RunBoostAnimation(ConsumableLevelBoostType.FreezeTime, true,
                null);
        }

        /// <summary>
        /// Freeze and line hint run at once. Hint is scheduled as an async task so it waits until
        /// any hint currently shown has finished.
        /// </summary>
        private void OnForceLevelBoost(ConsumableLevelBoostType levelBoostType)
        {
            switch (levelBoostType)
            {
                case ConsumableLevelBoostType.FreezeTime:
                    ForceFreezTime();
                    break;
                case ConsumableLevelBoostType.LineHint:
                    ForceLineHint();
                    break;
                case ConsumableLevelBoostType.Hint:
                    ApplicationContainer.Instance.GameTaskManager.ScheduleAsyncTask(TryInvokeHint);
                    break;
            }
        }

        /// <summary>
        /// The only place m_isShowedHint is cleared, which lets boosts, the wildcard and the
        /// waiting tasks proceed again.
        /// </summary>
        private void SetHintBoostFinishIfActive()
        {
            m_isShowedHint = false;
        }

        /// <summary>
        /// Resets the debit suppression, restores the wildcard maximum, detaches events and zeroes
        /// level-scoped unlimited charges.
        /// </summary>
        public void Dispose()
        {
            m_dontDebitHint = false;
            RestoreWildCardCount();
            UnInitEvents();
            ResetFreeLevelBoosters();
        }

        /// <summary>
        /// Sets all three unlimited booster counts to zero so level-scoped unlimited charges do not
        /// outlive this service.
        /// </summary>
        private void ResetFreeLevelBoosters()
        {
            m_unlimBoostHub.SetUnlimBust<UnlimBoosters.IUnlimHint>(0);
            m_unlimBoostHub.SetUnlimBust<UnlimBoosters.IUnlimFrezTime>(0);
            m_unlimBoostHub.SetUnlimBust<UnlimBoosters.IUnlimLineHint>(0);
        }

        public void Tick()
        {
            // While paused nothing advances: no freeze countdown, no hint delay and no movement.
            if (m_levelDataModel.IsPause)
                return;

            // The countdown is driven from here each frame for as long as the level flag stays
            // set.
            if (m_levelDataModel.IsActiveFreezTime)
                FreezTime();

            if (m_isActiveHint)
            {
                // On heap levels the hinted items are first moved to the area edges, and the hint
                // is shown only after m_isMoveComplit becomes true.
                if (m_levelDataModel.IsHeap)
                {
                    if (m_isMoveComplit) ShowHint();
                    else MoveForHint();
                }
                else
                    ShowHint();
            }

            // The line hint is handled independently of the single hint, so both branches can run
            // in the same tick.
            if (m_isShowTripleHint)
            {
                if (m_levelDataModel.IsHeap)
                {
                    if (m_isMoveComplit) ShowTripleHint();
                    else MoveForHint();
                }
                else
                    ShowTripleHint();
            }

            CheckBoostActiv();
        }

        private void InitEvents()
        {
            // Subscribes through ApplicationContainer.Instance.EventHolder, not through the
            // injected m_eventHolder.
            ApplicationContainer.Instance.EventHolder.OnConsumableLevelBoostInvokeEvent += BoostInvoke;
            ApplicationContainer.Instance.EventHolder.OnForceHintBoosterEvent += ForceHintBoost;
            ApplicationContainer.Instance.EventHolder.OnSetHintBoostAnimationFinishEvent +=
                SetHintBoostFinishIfActive;
            ApplicationContainer.Instance.EventHolder.OnWildcardClickEvent += OnWildcardClick;
            ApplicationContainer.Instance.EventHolder.OnClaimEventRewardEvent += OnClaimEventReward;
            ApplicationContainer.Instance.EventHolder.OnForceLevelBoostEvent += OnForceLevelBoost;
        }

        private void UnInitEvents()
        {
            // The null check lets Dispose run after the application container is already gone; in
            // that case the handlers stay attached.
            if (ApplicationContainer.Instance != null)
            {
                ApplicationContainer.Instance.EventHolder.OnConsumableLevelBoostInvokeEvent -= BoostInvoke;
                ApplicationContainer.Instance.EventHolder.OnForceHintBoosterEvent -= ForceHintBoost;
                ApplicationContainer.Instance.EventHolder.OnSetHintBoostAnimationFinishEvent -=
                    SetHintBoostFinishIfActive;
                ApplicationContainer.Instance.EventHolder.OnWildcardClickEvent -= OnWildcardClick;
                ApplicationContainer.Instance.EventHolder.OnClaimEventRewardEvent -= OnClaimEventReward;
                ApplicationContainer.Instance.EventHolder.OnForceLevelBoostEvent -= OnForceLevelBoost;
            }
        }

        /// <summary>
        /// WildCard raises the charge maximum by count, and HourGlass adds count to the level's
        /// CurrentTime. LineHint locks BoostInvoke and schedules one task per unit, so a count of 2
        /// triggers two bag-collect animations.
        /// </summary>
        private void OnClaimEventReward(EventsRewardType rewardType, int count)
        {
            if (rewardType == EventsRewardType.WildCard)
            {
                m_levelDataModel.MaxWildcardActivations += count;
            }
            else if (rewardType == EventsRewardType.HourGlass)
            {
                m_levelDataModel.CurrentTime += count;
            }
            else if (rewardType == EventsRewardType.LineHint)
            {
                m_lockBoost = true;
                for (int i = 0; i < count; i++)
                {
                    ApplicationContainer.Instance.GameTaskManager.ScheduleAsyncTask(TryInvokeLineHint);
                }
            }
        }

        /// <summary>
        /// Waits until no line hint or hint is being shown and, on card-spot levels, until the
        /// state is Free. It then waits one more Update frame. It does not start a line hint
        /// itself; it only triggers the bag-collect animation.
        /// </summary>
        private async UniTask TryInvokeLineHint()
        {
            await UniTask.WaitWhile(() => m_isShowTripleHint || m_isShowedHint ||
                                          m_levelDataModel.IsCardspot && m_cardSpotServiceModel.CurrentState !=
                                          CardSpotServiceModel.State.Free, PlayerLoopTiming.Update);
            await UniTask.DelayFrame(1, PlayerLoopTiming.Update);
            // The scene check makes a task that resumes after leaving the game scene do nothing.
            if (this != null && m_levelDataModel != null &&
                ApplicationContainer.Instance.ApplicationController.CurrentScene == SceneLoaded.Game)
            {
                ApplicationContainer.Instance.EventHolder.OnTriggerBagCollectAnimation(EventsRewardType.LineHint,
                    null);
            }
        }

        /// <summary>
        /// Compared with TryInvokeLineHint, it also waits for an active hint and for the card-spot
        /// freeze to end, then calls ForceHintBoost.
        /// </summary>
        private async UniTask TryInvokeHint()
        {
            await UniTask.WaitWhile(() => m_isActiveHint ||
                                          m_isShowedHint ||
                                          m_isShowTripleHint ||
                                          m_levelDataModel.IsCardspot &&
                                          (m_cardSpotServiceModel.CurrentState != CardSpotServiceModel.State.Free ||
                                           m_cardSpotServiceModel.IsFreez), PlayerLoopTiming.Update);
            await UniTask.DelayFrame(1, PlayerLoopTiming.Update);
            if (this != null && m_levelDataModel != null &&
                ApplicationContainer.Instance.ApplicationController.CurrentScene == SceneLoaded.Game)
                ForceHintBoost();
        }

        /// <summary>
        /// Toggles the armed state. The click is ignored while a hint or line hint is shown, during
        /// an associative-series match, or once all charges are used.
        /// </summary>
        private void OnWildcardClick()
        {
            if (m_isShowedHint || m_isShowTripleHint)
                return;

            if (m_levelDataModel.IsAssociativeSerie &&
                m_associativSeriesDataModel.CurrentState == AssociativSeriesDataModel.State.Match)
                return;

            if (m_wildcardActivationsCount >= m_levelDataModel.MaxWildcardActivations)
                return;

            m_isWildcardClicked = !m_isWildcardClicked;
            ApplicationContainer.Instance.EventHolder.OnEnableDisbleAnimWildCard(m_isWildcardClicked);
        }

        /// <summary>
        /// Called whenever BoostInvoke goes past its checks, so an armed wildcard never stays armed
        /// alongside a booster.
        /// </summary>
        private void DisableWildCard()
        {
            m_isWildcardClicked = false;
            ApplicationContainer.Instance.EventHolder.OnEnableDisbleAnimWildCard(m_isWildcardClicked);
        }

        /// <summary>
        /// Main booster entry from the UI event. When spentFromInventory is false, the purchase
        /// window is skipped and nothing is debited, even with no charges.
        /// </summary>
        private void BoostInvoke(ConsumableLevelBoostType consumableLevelBoostType, bool spentFromInventory = true)
        {
            if (m_lockBoost)
                return;

            // On card-spot levels, boosts are refused unless the state is Free and not frozen.
            if (m_levelDataModel.IsCardspot &&
                 (m_cardSpotServiceModel.CurrentState != CardSpotServiceModel.State.Free ||
                  m_cardSpotServiceModel.IsFreez))
                return;

            // While a hint is shown or pending, or a line hint is running, only another Hint gets
            // through.
            if ((m_isShowedHint || m_isActiveHint) && consumableLevelBoostType != ConsumableLevelBoostType.Hint)
                return;

            if (m_isShowTripleHint && consumableLevelBoostType != ConsumableLevelBoostType.Hint)
                return;

            // The count is read before anything is spent, so the debit below writes boostCount -
            // 1.
            int boostCount = ApplicationContainer.Instance.DataBaseHolder.Profiles.GetBoostCount(consumableLevelBoostType);
            bool isUse = false;
            // With no unlimited charge and no inventory, the purchase window opens with the
            // 1-based level number and nothing else happens.
            if (!HaveBoost(consumableLevelBoostType) && spentFromInventory)
            {
                ApplicationContainer.Instance.EventHolder.ShowPurchaseConsumableBoostWindow(consumableLevelBoostType,
                    m_levelDataModel.LevelNumber + 1, m_levelDataModel);
                return;
            }

            // The sound plays and the wildcard is disarmed even if the search below then finds
            // nothing.
            ApplicationContainer.Instance.AudioController.PlaySound("no_hint");
            DisableWildCard();

            switch (consumableLevelBoostType)
            {
                case ConsumableLevelBoostType.FreezeTime:
                    m_levelDataModel.IsActiveFreezTime = true;
                    // isUse becomes true only when UseUnlimBoost returns false; only then does the
                    // inventory debit below apply.
                    isUse = !m_unlimBoostHub.UseUnlimBoost<UnlimBoosters.IUnlimFrezTime>();
                    AddFreezeTimeTimer();
                    // Releases the items the bot was targeting before the freeze begins.
                    ClearBotTargetWhileFreezed();
                    ApplicationContainer.Instance.EventHolder.RunBoostAnimation(ConsumableLevelBoostType.FreezeTime, true,
                        null);
                    break;

                case ConsumableLevelBoostType.LineHint:
                    if (m_levelDataModel.IsCardspot)
                    {
                        // On card-spot levels, this flag holds off line drawing in ShowTripleHint
                        // until the card-spot state returns to Free.
                        m_isWaitingCardHint = true;
                        m_isShowTripleHint = SearchHintCardObjects();
                    }
                    else if (m_levelDataModel.IsMemories)
                        m_isShowTripleHint = SearchHintMemoryCardObjects();
                    else
                        m_isShowTripleHint = SerchHintObjects();

                    if (m_isShowTripleHint)
                    {
                        isUse = !m_unlimBoostHub.UseUnlimBoost<UnlimBoosters.IUnlimLineHint>();
                        List<Transform> itemTransform = new List<Transform>();
                        foreach (LevelItem item in m_hintObjects)
                        {
                            itemTransform.Add(item.transform);
                            // On staying levels, each hinted item's sorting order is raised by
                            // one.
                            if (m_levelDataModel.IsStaying)
                                item.SetOrder(item.SortingOrder + 1);
                        }

                        ApplicationContainer.Instance.EventHolder.RunBoostAnimation(ConsumableLevelBoostType.LineHint, false,
                            itemTransform);
                    }

                    break;

                case ConsumableLevelBoostType.Hint:
                    if (m_levelDataModel.IsCardspot) m_isActiveHint = SearchHintCardObjects();
                    else if (m_levelDataModel.IsMemories) m_isActiveHint = SearchHintMemoryCardObjects();
                    else m_isActiveHint = SerchHintObjects();
                    // If no target is found, isUse stays false, so nothing is debited and
                    // m_isShowedHint is not set.
                    if (m_isActiveHint)
                    {
                        m_isShowedHint = true;
                        isUse = !m_unlimBoostHub.UseUnlimBoost<UnlimBoosters.IUnlimHint>();
                        if (m_levelDataModel.IsTransform)
                            ApplicationContainer.Instance.EventHolder.OnForceItemsTransform(m_hintObjects[0].ID);
                        var itemTransform = new List<Transform>();
                        foreach (LevelItem item in m_hintObjects)
                            itemTransform.Add(item.transform);

                        ApplicationContainer.Instance.EventHolder.RunBoostAnimation(ConsumableLevelBoostType.Hint, false,
                            itemTransform);

                        ApplicationContainer.Instance.AudioController.PlaySound("hint work");
                    }

                    break;
            }

            // The inventory is debited only when no unlimited charge covered the use, debit
            // suppression is off, and the call came from inventory.
            if (isUse && !m_dontDebitHint && spentFromInventory)
                ApplicationContainer.Instance.DataBaseHolder.Profiles.SetBoostCount(consumableLevelBoostType, boostCount - 1);

            // Raised on every call that gets past the guards, whether or not a boost was consumed.
            ApplicationContainer.Instance.EventHolder.OnInventoryCounterChanged();
        }

        /// <summary>
        /// A Hint is free while the tutorial is active. Otherwise, a positive level unlimited count
        /// or at least one item in inventory is enough.
        /// </summary>
        private bool HaveBoost(ConsumableLevelBoostType type)
        {
            if (type == ConsumableLevelBoostType.Hint && ApplicationContainer.Instance.TutorialController.IsActive)
                return true;

            var isUnlimited = false;
            switch (type)
            {
                case ConsumableLevelBoostType.Hint:
                    isUnlimited = m_unlimBoostHub.GetCountUnlimBoostLevel<UnlimBoosters.IUnlimHint>() > 0;
                    break;
                case ConsumableLevelBoostType.LineHint:
                    isUnlimited = m_unlimBoostHub.GetCountUnlimBoostLevel<UnlimBoosters.IUnlimLineHint>() > 0;
                    break;
                case ConsumableLevelBoostType.FreezeTime:
                    isUnlimited = m_unlimBoostHub.GetCountUnlimBoostLevel<UnlimBoosters.IUnlimFrezTime>() > 0;
                    break;
            }
            
            if (isUnlimited) return true;
            
            var boostCount = ApplicationContainer.Instance.DataBaseHolder.Profiles.GetBoostCount(type);
            return boostCount >= 1;
        }

        /// <summary>
        /// A running freeze has its elapsed time folded in first. With duration 10 and 4 seconds
        /// elapsed, the remaining time becomes 6 with elapsed reset to 0, and adding a fresh 10
        /// gives 16.
        /// </summary>
        private void AddFreezeTimeTimer()
        {
            if (m_currentFreezeTimeDuration > 0)
            {
                m_currentFreezeTimeDuration -= m_currentTime;
                m_currentTime = 0;
            }

            m_currentFreezeTimeDuration += ReadCurrentTimeFreezeDuration();
        }

        /// <summary>
        /// Uses the config value while the booster experiment is active, and the global constant
        /// otherwise.
        /// </summary>
        private float ReadCurrentTimeFreezeDuration()
        {
            if (ApplicationContainer.Instance.FeatureConfigManager.Config.IsBoosterSettingsExperimentActive)
                return ApplicationContainer.Instance.FeatureConfigManager.Config.TimeFreezeDurationValue;

            return ApplicationContainer.Instance.GlobalConst.FREEZINGTIME_BOOST_DURATION;
        }

        /// <summary>
        /// During the tutorial the countdown does not advance, so the freeze lasts as long as the
        /// tutorial. The tick shows whole seconds left, truncated: 16 - 4.3 = 11.7 is shown as
        /// "11". At the end, the animation is stopped and the flag and both timers are cleared.
        /// </summary>
        private void FreezTime()
        {
            if (ApplicationContainer.Instance.TutorialController.IsActive)
                return;

            if (m_currentTime < m_currentFreezeTimeDuration)
            {
                m_currentTime += Time.deltaTime;
                ApplicationContainer.Instance.EventHolder.OnTimerFreezeTick(
                    $"{(int) (m_currentFreezeTimeDuration - m_currentTime)}");
            }
            else
            {
                ApplicationContainer.Instance.EventHolder.RunBoostAnimation(ConsumableLevelBoostType.FreezeTime, false,
                    null);
                m_levelDataModel.IsActiveFreezTime = false;
                m_currentTime = 0;
                m_currentFreezeTimeDuration = 0;
            }
        }

        /// <summary>
        /// Keeps an existing selection of two or more cards. Otherwise it reads the first card
        /// group, or the second when the first is empty, and ignores cards with ItemID -1.
        /// </summary>
        private bool SearchHintMemoryCardObjects()
        {
            if (m_hintObjects.Count >= 2) return true;
            m_hintObjects.Clear();

            if (m_levelDataModel.LevelMemoriesCards.Count == 0)
                return false;

            List<Items.MemoriesCard> memoriesCards = m_levelDataModel.LevelMemoriesCards[0];
            if (memoriesCards == null || memoriesCards.Count == 0)
                if (m_levelDataModel.LevelMemoriesCards.Count > 1)
                    memoriesCards = m_levelDataModel.LevelMemoriesCards[1];
                else
                {
                    return false;
                }

            List<Items.MemoriesCard> itemsTemp =
                memoriesCards.FindAll(item => item.ItemID != -1);

            // With more than two candidates, one ItemID is picked at random and only cards with
            // that ID are kept. For example, [5,5,7,7] with 7 picked becomes [7,7].
            if (itemsTemp.Count > 2)
            {
                int randomIndex = UnityEngine.Random.Range(0, itemsTemp.Count);
                int tempID = itemsTemp[randomIndex].ItemID;
                itemsTemp.RemoveAll(it => it.ItemID != tempID);
            }

            // At least two cards are required for a hint.
            if (itemsTemp == null || itemsTemp.Count < 2)
                return false;

            foreach (var item in itemsTemp)
            {
                if (m_hintObjects.Contains(item.Item) == false)
                    m_hintObjects.Add(item.Item);
            }

            return true;
        }

        /// <summary>
        /// In bot mode, candidates come from the first two cards; otherwise they come from the up
        /// card and the last card. The first item whose ID occurs more than once is taken, along
        /// with every item sharing that ID.
        /// </summary>
        private bool SearchHintCardObjects()
        {
            bool result = false;
            List<LevelItem> tempItems = new List<LevelItem>();
            m_hintObjects.Clear();

            if (m_levelDataModel.LevelCards.Count == 0)
                return false;

            // A fake last card returns true with an empty list, which ShowHint turns into the
            // skip-button hint.
            if (m_levelDataModel.LevelCards[m_levelDataModel.LevelCards.Count - 1].IsFake)
                return true;

            if (m_levelDataModel.IsBot)
            {
                tempItems.AddRange(m_levelDataModel.LevelCards[0].Items);
                tempItems.AddRange(m_levelDataModel.LevelCards[1].Items);
            }
            else
            {
                if (m_levelDataModel.LevelCards.Count == 0)
                    return false;

                tempItems.AddRange(m_cardSpotServiceModel.UpCard.Items);
                tempItems.AddRange(
                    m_levelDataModel.LevelCards[m_levelDataModel.LevelCards.Count - 1].Items);
            }

            if (tempItems.Count == 0)
                return false;

            // True whenever there were candidates, even if no ID repeats. The list then stays
            // empty, and ShowHint falls back to ShowHintForSkip.
            result = true;
            for (int i = 0; i < tempItems.Count; i++)
            {
                var itemsTemp =
                    tempItems.FindAll(it => it.ID == tempItems[i].ID);
                if (itemsTemp.Count > 1)
                {
                    m_hintObjects.AddRange(itemsTemp);
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Resets the heap-move state and the show delay, then picks one target ID and collects its
        /// items. The starting candidates are active items with ID other than -1.
        /// </summary>
        private bool SerchHintObjects()
        {
            m_hintObjects.Clear();
            m_isMoveComplit = false;
            m_currentTimDelayHint = 0;
            var itemsTemp = new List<LevelItem>();

            itemsTemp = m_levelDataModel.LevelItems.FindAll(it => it.ID != -1 && it.isActiveAndEnabled);

            // When EnableItem is non-empty, candidates are replaced by items whose ID is listed
            // and appears at least twice. This path does not check whether the items are active.
            if (m_levelDataModel.EnableItem.Count > 0)
            {
                itemsTemp.Clear();
                for (int i = 0; i < m_levelDataModel.EnableItem.Count; i++)
                {
                    var tempItems =
                        m_levelDataModel.LevelItems.FindAll(it => it.ID == m_levelDataModel.EnableItem[i]);
                    if (tempItems.Count > 1)
                    {
                        itemsTemp.AddRange(tempItems);
                    }
                }
            }

            int indexMax = -1;
            // On train levels, the ID of the first IsLeft item wins. Otherwise the highest ID is
            // used, unless TurnCount equals PlayerTurnCountNeed, in which case no target is
            // picked.
            if (m_levelDataModel.IsTrain)
            {
                var findIsStart = itemsTemp.Find(it => it.IsLeft);
                if (findIsStart != null)
                {
                    indexMax = findIsStart.ID;
                }
                else
                {
                    if (m_levelDataModel.TurnCount != m_levelDataModel.PlayerTurnCountNeed)
                    {
                        if (itemsTemp.Count == 0)
                            return false;

                        itemsTemp = itemsTemp.OrderBy(it => it.ID).ToList();
                        indexMax = itemsTemp[itemsTemp.Count - 1].ID;
                    }
                }
            }
            else
            {
                foreach (LevelItem item in itemsTemp)
                {
                    // Compares absolute values but stores the signed ID. An ID equal to the bot's
                    // first active item is skipped, so with IDs 3 and 5 and the bot on 5, the
                    // target is 3.
                    if (Mathf.Abs(item.ID) > indexMax)
                        if (m_activeItemDataModel.ActiveItemBot.Count <= 0 ||
                            m_activeItemDataModel.ActiveItemBot[0].ID != item.ID)
                            indexMax = item.ID;
                }
            }

            // -1 means no target was found.
            if (indexMax == -1) return false;
            // If the bot's first target has the hinted ID, the bot target list is emptied.
            if (m_botDataModel.TargetBotItem.Count > 0 && m_botDataModel.TargetBotItem[0].ID == indexMax)
                m_botDataModel.TargetBotItem.Clear();

            var tempHintObjects =
                itemsTemp.FindAll(it => Mathf.Abs(it.ID) == indexMax);

            // On train levels, items come from all level items with the exact ID, not only from
            // the filtered candidates.
            if (m_levelDataModel.IsTrain)
            {
                var foundInLevelItems = m_levelDataModel.LevelItems.FindAll(it => it.ID == indexMax);
                tempHintObjects.Clear();
                tempHintObjects.AddRange(foundInLevelItems);
            }

            // For associative series, the list is replaced by every IsTrue item in the same Group
            // as the first found item.
            if (m_levelDataModel.IsAssociativeSerie)
            {
                var foundInLevelItems = m_levelDataModel.LevelItems
                    .FindAll(it => it.Group == tempHintObjects[0].Group && it.IsTrue);
                tempHintObjects.Clear();
                tempHintObjects.AddRange(foundInLevelItems);
            }

            // A big-small match of four drops one Type 1 and one Type 2 item, leaving two to hint.
            if (tempHintObjects.Count == 4 && m_levelDataModel.IsBigSmall)
            {
                var removeObj = tempHintObjects.Find(it => it.Type == 1);
                tempHintObjects.Remove(removeObj);
                removeObj = tempHintObjects.Find(it => it.Type == 2);
                tempHintObjects.Remove(removeObj);
            }

            if (tempHintObjects.Count == 0)
                return false;

            
            // Each hinted item is locked to the hint, made clickable and released from the bot.
            foreach (var item in tempHintObjects)
            {
                item.LockByHint = true;
                item.IsClickable = true;
                item.LockByBot(false);
                if (m_hintObjects.Contains(item) == false)
                    m_hintObjects.Add(item);
            }

            return true;
        }

        /// <summary>
        /// Single-shot display. It waits 0.6 seconds of unpaused ticks, spawns one circle per item
        /// according to the level mode, then clears the list and the active flag.
        /// </summary>
        private void ShowHint()
        {
            m_currentBoost = ActiveBosst.Hint;
            // On card-spot levels, the turn is recorded on the first tick so a turn that passes
            // during the delay can be detected.
            if (m_levelDataModel.IsCardspot)
            {
                if (!m_isSaveCurrentMatch)
                {
                    m_isSaveCurrentMatch = true;
                    m_currentmatch = m_levelDataModel.TurnCount;
                }

                m_botDataModel.IsBoostActive = true;
            }

            if (m_currentTimDelayHint < 0.6f)
            {
                m_currentTimDelayHint += Time.deltaTime;
                return;
            }

            // When the level has leaves, the cell service is told about the hinted items.
            if (m_levelDataModel.Leavs.Count > 0)
                m_cellService.SetLongCell(m_hintObjects);

            for (var i = 0; i < m_hintObjects.Count; i++)
            {
                var item = m_hintObjects[i];
                // Outside the tutorial, and not on card-spot or memories levels, each item is
                // brought forward to the level's TopZ before its circle spawns.
                if (!ApplicationContainer.Instance.TutorialController.IsActive && !m_levelDataModel.IsCardspot &&
                    !m_levelDataModel.IsMemories)
                    item.SetPosition(new Vector3(item.transform.localPosition.x, item.transform.localPosition.y,
                        m_levelDataModel.TopZ));
                if (m_levelDataModel.IsCardspot)
                    BuildCardSpotHintBoost(item);
                else if (m_levelDataModel.IsBigSmall)
                    BuildBigSmallHintBoost(item);
                else if (m_levelDataModel.IsMemories)
                    BuildMemoriesHintBoost(item);
                else BuildRegularHintBoost(item);
            }

            // An empty list, as left by the card-spot search, shows the skip-button hint instead.
            if (m_hintObjects.Count == 0) ShowHintForSkip();

            m_currentTimDelayHint = 0f;
            m_isMoveComplit = false;
            m_hintObjects.Clear();
            m_isActiveHint = false;
            m_currentBoost = ActiveBosst.Nan;
        }

        /// <summary>
        /// If TurnCount has changed since the delay started, no circle is spawned for this item.
        /// </summary>
        private void BuildCardSpotHintBoost(LevelItem item)
        {
            if (m_currentmatch != m_levelDataModel.TurnCount)
            {
                m_isSaveCurrentMatch = false;
                return;
            }

            m_isSaveCurrentMatch = false;
            var hintCircleItem = SpawnHintBoost(item);
            hintCircleItem.transform.localPosition = new Vector3(item.ShapeCentr.x, item.ShapeCentr.y, 0);
            hintCircleItem.InitializeCardSpot(m_botDataModel);
        }

        private void BuildBigSmallHintBoost(LevelItem item)
        {
            var hintCircleItem = SpawnHintBoost(item);
            hintCircleItem.transform.localPosition = new Vector3(item.ShapeCentr.x, item.ShapeCentr.y, 0);
            hintCircleItem.InitializeCardSpot(m_botDataModel);
        }

        private void BuildMemoriesHintBoost(LevelItem item)
        {
            var hintCircleItem = SpawnHintBoost(item);
            hintCircleItem.transform.localPosition =
                new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, 0);
            hintCircleItem.InitializeMemories(m_botDataModel);
        }

        /// <summary>
        /// Items marked IsLeft get the circle at their local origin; all others get it at the shape
        /// centre.
        /// </summary>
        private void BuildRegularHintBoost(LevelItem item)
        {
            var hintCircleItem = SpawnHintBoost(item);
            Vector3 position = item.IsLeft
                ? new Vector3(0, 0, 0)
                : new Vector3(item.ShapeCentr.x, item.ShapeCentr.y, 0);
            hintCircleItem.transform.localPosition = position;
            item.IsHalves = m_levelDataModel.IsHalves;
            hintCircleItem.Initialize(item, m_botDataModel, m_levelDataModel);
        }

        /// <summary>
        /// The circle is parented to the item, so it moves with the item.
        /// </summary>
        private HintCircleItem SpawnHintBoost(LevelItem item)
        {
            var hintCircleItem = m_factoryHintCircle.Create();
            hintCircleItem.transform.parent = item.transform;
            return hintCircleItem;
        }

        /// <summary>
        /// Runs every tick. The first phase draws lines once per pair. Afterwards it watches for
        /// the pair being used, then decrements the counter and searches for the next pair; after
        /// three uses it raises OnLinehintComplete and resets the counter to 3.
        /// </summary>
        private void ShowTripleHint()
        {
            m_currentBoost = ActiveBosst.TripleHint;
            if (m_levelDataModel.IsCardspot)
                m_botDataModel.IsBoostActive = true;

            if (m_levelDataModel.IsTransform) ApplicationContainer.Instance.EventHolder.OnForceItemsTransform(m_hintObjects[0].ID);

            // On train levels, lines are drawn only once both items are active.
            if (m_levelDataModel.IsTrain &&
                (!m_hintObjects[0].isActiveAndEnabled || !m_hintObjects[1].isActiveAndEnabled))
                return;

            if (m_isShowed == false && m_hintObjects.Count > 1 && !m_isWaitingCardHint)
            {
                if (!ApplicationContainer.Instance.TutorialController.IsActive && !m_levelDataModel.IsCardspot &&
                    !m_levelDataModel.IsMemories)
                    foreach (LevelItem item in m_hintObjects)
                        item.SetPosition(new Vector3(item.transform.localPosition.x, item.transform.localPosition.y,
                            m_levelDataModel.TopZ));
                m_hintLineItem = m_factoryHintLineItem.Create();
                m_hintLineItem.Initialize(m_hintObjects[0], m_hintObjects[1], m_levelDataModel.IsMemories);
                // Three items get two segments, 0 to 1 and 1 to 2.
                if (m_hintObjects.Count == 3)
                {
                    m_hintLineItem = m_factoryHintLineItem.Create();
                    m_hintLineItem.Initialize(m_hintObjects[1], m_hintObjects[2], m_levelDataModel.IsMemories);
                }

                m_isShowed = true;
                if (m_levelDataModel.Leavs.Count > 0) m_cellService.SetLongCell(m_hintObjects);
            }
            else
            {
                if (m_levelDataModel.IsCardspot)
                {
                    // A player match costs one use, while a bot match only removes the stored
                    // line. m_isWaitingCardHint makes this run once per match; 3 goes to 2, 1 and
                    // then 0, which ends the line hint.
                    if (m_cardSpotServiceModel.CurrentState == CardSpotServiceModel.State.Match)
                    {
                        m_hintObjects.Clear();
                        if (m_isWaitingCardHint == false)
                        {
                            if (!m_cardSpotServiceModel.IsBotMatch)
                                m_countTripleHint--;
                            else if (m_hintLineItem != null)
                            {
                                m_hintLineItem.DestroyHint();
                                m_hintLineItem = null;
                            }

                            m_isWaitingCardHint = true;
                        }

                        if (m_countTripleHint < 1)
                        {
                            m_isShowed = false;
                            m_currentBoost = ActiveBosst.Nan;
                            ApplicationContainer.Instance.EventHolder.OnLinehintComplete();
                            m_botDataModel.IsBoostActive = false;
                            m_isShowTripleHint = false;
                            m_countTripleHint = 3;
                        }
                    }
                    else if (m_cardSpotServiceModel.CurrentState == CardSpotServiceModel.State.ScipCard)
                    {
                        if (m_hintLineItem != null)
                        {
                            m_hintLineItem.DestroyHint();
                            m_hintLineItem = null;
                        }

                        m_isWaitingCardHint = true;
                        m_hintObjects.Clear();
                        m_isShowed = false;
                    }
                    else if (m_cardSpotServiceModel.CurrentState == CardSpotServiceModel.State.Free &&
                             m_isWaitingCardHint)
                    {
                        m_isShowed = false;
                        m_isWaitingCardHint = false;

                        if (m_countTripleHint >= 1)
                            m_isShowTripleHint = SearchHintCardObjects();

                        if (m_hintObjects.Count == 0)
                            m_eventHolder.OnSetCardSpotSkipButtonAnimationStatus(true);
                    }
                }
                else if (m_hintObjects.Count == 0 || m_hintObjects[0].IsMove || m_hintObjects[1].IsMove)
                {
                    if (m_levelDataModel.IsAssociativeSerie &&
                        m_associativSeriesDataModel.CurrentState == AssociativSeriesDataModel.State.Match)
                        return;

                    m_hintObjects.Clear();
                    m_isMoveComplit = false;
                    // 3 goes to 2 and then to 1 with a new search each time. The third use reaches
                    // the else branch and ends the hint, so three pairs are shown in total.
                    if (m_countTripleHint > 1)
                    {
                        m_countTripleHint--;
                        if (m_levelDataModel.IsMemories)
                            m_isShowTripleHint = SearchHintMemoryCardObjects();
                        else
                            m_isShowTripleHint = SerchHintObjects();
                        if (m_isShowTripleHint)
                            m_isShowed = false;
                        else
                        {
                            m_isShowed = false;
                            m_currentBoost = ActiveBosst.Nan;
                            m_botDataModel.IsBoostActive = false;
                            ApplicationContainer.Instance.EventHolder.OnLinehintComplete();
                            m_isShowTripleHint = false;
                            m_countTripleHint = 3;
                        }
                    }
                    else
                    {
                        m_isShowed = false;
                        m_currentBoost = ActiveBosst.Nan;
                        m_botDataModel.IsBoostActive = false;
                        ApplicationContainer.Instance.EventHolder.OnLinehintComplete();
                        m_isShowTripleHint = false;
                        m_countTripleHint = 3;
                    }
                }
            }
        }

        /// <summary>
        /// Plays the hint sound and enables the card-spot skip button when a hint found nothing to
        /// circle.
        /// </summary>
        private void ShowHintForSkip()
        {
            m_isSaveCurrentMatch = false;
            ApplicationContainer.Instance.AudioController.PlaySound("hint work");
            m_eventHolder.OnEnableCardSpotHintSkipButton();
        }

        /// <summary>
        /// Moves the first item toward the left spawn edge plus 1 and every other item toward the
        /// right edge minus 1, at z -50, at 100 units per second. Each further item shifts the
        /// right target left by its collider offset.
        /// </summary>
        private void MoveForHint()
        {
            Vector3 oldPosFirst = new Vector3(m_levelBorderDataModel.MinXSpawnArea + 1f, 0, -50f);
            Vector3 oldPosLast = new Vector3(m_levelBorderDataModel.MaxXSpawnArea - 1f, 0, -50f);

            for (var i = 0; i < m_hintObjects.Count; i++)
                if (m_hintObjects[i].IsHintMoving == false)
                {
                    if (i == 0)
                    {
                        var newPos = new Vector3(oldPosFirst.x + m_hintObjects[i].ColliderOffset.x,
                            oldPosFirst.y, oldPosFirst.z);

                        // An item counts as arrived within 0.1 units in 2D. It is then snapped
                        // into place and flagged IsHintMoving so it is not moved again.
                        if (Vector2.Distance(m_hintObjects[i].transform.localPosition, newPos) >
                            0.1f)
                        {
                            m_hintObjects[i].IsClickable = false;
                            m_hintObjects[i].transform.localPosition = Vector3.MoveTowards(
                                m_hintObjects[i].transform.localPosition, newPos, 100 * Time.deltaTime);
                        }
                        else
                        {
                            m_hintObjects[i].SetPosition(newPos);
                            m_hintObjects[i].IsHintMoving = true;
                        }
                    }
                    else
                    {
                        oldPosLast = new Vector3(oldPosLast.x - m_hintObjects[i].ColliderOffset.x,
                            oldPosLast.y, oldPosLast.z);
                        var newPos = oldPosLast;
                        if (Vector2.Distance(m_hintObjects[i].transform.localPosition, newPos) >
                            0.1f)
                            m_hintObjects[i].transform.localPosition = Vector3.MoveTowards(
                                m_hintObjects[i].transform.localPosition, newPos, 100 * Time.deltaTime);
                        else
                        {
                            m_hintObjects[i].SetPosition(newPos);
                            m_hintObjects[i].IsHintMoving = true;
                        }
                    }
                }

            // The move completes only when the first two items sit exactly at their StartPos. They
            // are then made clickable and not draggable, their move flags are cleared, and
            // m_isMoveComplit is set.
            if (m_hintObjects[0].transform.localPosition == m_hintObjects[0].StartPos &&
                m_hintObjects[1].transform.localPosition == m_hintObjects[1].StartPos)
            {
                m_hintObjects[0].IsClickable = true;
                m_hintObjects[1].IsClickable = true;
                m_hintObjects[0].IsDrugeble = false;
                m_hintObjects[1].IsDrugeble = false;
                m_hintObjects[0].IsHintMoving = false;
                m_hintObjects[1].IsHintMoving = false;

                m_isMoveComplit = true;
            }
        }

        /// <summary>
        /// Outside card-spot levels, the items the bot targets or holds are released and made
        /// clickable. Both bot lists are emptied on every level type.
        /// </summary>
        private void ClearBotTargetWhileFreezed()
        {
            if (!m_levelDataModel.IsCardspot)
            {
                if (m_botDataModel.TargetBotItem.Count > 0)
                    foreach (LevelItem item in m_botDataModel.TargetBotItem)
                    {
                        item.LockByBot(false);
                        item.IsClickable = true;
                    }

                if (m_activeItemDataModel.ActiveItemBot.Count > 0)
                    foreach (LevelItem item in m_activeItemDataModel.ActiveItemBot)
                    {
                        item.LockByBot(false);
                        item.IsClickable = true;
                    }
            }

            m_activeItemDataModel.ActiveItemBot.Clear();
            m_botDataModel.TargetBotItem.Clear();
        }

        /// <summary>
        /// While a hint or line hint is on screen, raises the draw event with the matching boost
        /// type every tick.
        /// </summary>
        private void CheckBoostActiv()
        {
            if (m_currentBoost == ActiveBosst.Nan)
                return;

            switch (m_currentBoost)
            {
                case ActiveBosst.Hint:
                    ApplicationContainer.Instance.EventHolder.OnForceDrawWildCardBW(ConsumableLevelBoostType.Hint);
                    break;

                case ActiveBosst.TripleHint:
                    ApplicationContainer.Instance.EventHolder.OnForceDrawWildCardBW(ConsumableLevelBoostType.LineHint);
                    break;
            }
        }

        /// <summary>
        /// Nan means no hint is on screen.
        /// </summary>
        private enum ActiveBosst
        {
            Hint,
            TripleHint,
            Nan
        }
    }
}
