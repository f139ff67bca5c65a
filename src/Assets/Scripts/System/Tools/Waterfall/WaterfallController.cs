/*
 * Runs a timed offer in which the player collects the rewards of one chosen bundle, one at a time
 * and in order. Initialize hooks the events, reads the bundles and settings from the XML config
 * and restores the saved state, which the other members rely on. Bundle index, reward index,
 * generation count and recent bundle history are kept in GameState through SaveData and LoadData.
 * Collecting a reward only caches it and moves the index on; TriggerAllRewardsCollection later
 * grants the cached rewards. CalculateTimeLeftForRespawn stores the start time, and CheckLastOffer
 * uses it to end the offer and start the next one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.DataBase.Models.UnlimBoosters;
using Assets.Scripts.System.DataBase.Tools;
using Assets.Scripts.System.Tools.Waterfall.Models;
using Cysharp.Threading.Tasks;
using I2.Loc;
using JetBrains.Annotations;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.System.Tools.Waterfall
{
    public class WaterfallController : IDisposable, IWaterfallController
    {
        /// <summary>
        /// HOURS_TEXT_LOCALIZATION labels the whole-hour part and MINUTES_TEXT_LOCALIZATION the
        /// leftover minutes in ParseRewardText.
        /// </summary>
        private const string HOURS_TEXT_LOCALIZATION = "common/hours_single_text";
        private const string MINUTES_TEXT_LOCALIZATION = "common/minutes_single_text";
        /// <summary>
        /// Config name passed to FeatureConfigManager to find the XML file that defines the reward
        /// bundles.
        /// </summary>
        private const string CONFIG_NAME = "waterfall_offer";

        private readonly DataBaseHolder m_dataBaseHolder;
        private readonly FeatureConfigManager m_featureConfigManager;
        private readonly FileManager m_fileManager;
        private readonly EventHolder m_eventHolder;
        private readonly GlobalConst m_globalConst;

        /// <summary>
        /// Offer length in minutes and the number of completed levels needed before the offer is
        /// available; both come from the feature config.
        /// </summary>
        private int m_offerDuration;
        private int m_offerAfterLevel;

        /// <summary>
        /// All bundles parsed from the XML, each inner list holding one bundle's rewards in
        /// collection order; it is replaced on every config read.
        /// </summary>
        private List<List<WaterfallRewardModel>> m_bundlesList = new List<List<WaterfallRewardModel>>();
        /// <summary>
        /// Rewards collected but not yet granted; kept only in memory, since SaveData does not
        /// write it, and emptied by TriggerAllRewardsCollection.
        /// </summary>
        private List<WaterfallRewardModel> m_cachedRewards = new List<WaterfallRewardModel>();
        /// <summary>
        /// Position of the active bundle in m_bundlesList and of the next reward to collect in it;
        /// both are persisted.
        /// </summary>
        private int m_currentBundleIndex;
        private int m_currentRewardIndex;
        /// <summary>
        /// Number of offers started so far; while it is below the bundle count it is used directly
        /// as the next bundle index.
        /// </summary>
        private int m_offerGenerationCount;
        private WaterfallHistoryModel m_waterfallHistory;

        private bool m_isOfferEnabled;
        /// <summary>
        /// Set when the offer ends; it is persisted through WATERFALL_OVER_KEY rather than through
        /// SaveData.
        /// </summary>
        private bool m_isOfferOver;

        /// <summary>
        /// Indexes the bundle list with the saved index, so m_currentBundleIndex must lie within
        /// m_bundlesList.
        /// </summary>
        public List<WaterfallRewardModel> CurrentRewardBundle => m_bundlesList[m_currentBundleIndex];

        public int CurrentRewardIndex => m_currentRewardIndex;

        /// <summary>
        /// True on the final reward: with 5 rewards, an index of 4 or more; HasCollectedAllRewards
        /// turns true only once the index reaches 5.
        /// </summary>
        public bool IsLastReward => m_currentRewardIndex >= CurrentRewardBundle.Count - 1;

        public bool HasCollectedAllRewards => m_currentRewardIndex >= CurrentRewardBundle.Count;

        public bool IsOfferEnabled => m_isOfferEnabled;

        public int OfferDuration => m_offerDuration;

        /// <summary>
        /// Null once every reward of the bundle has been collected, which IsOfferPopupAvailable
        /// uses to hide the popup.
        /// </summary>
        [CanBeNull]
        public WaterfallRewardModel CurrentReward
        {
            get
            {
                if (m_currentRewardIndex >= CurrentRewardBundle.Count)
                {
                    return null;
                }

                return CurrentRewardBundle[m_currentRewardIndex];
            }
        }

        public WaterfallController
        (
            DataBaseHolder dataBaseHolder,
            FeatureConfigManager featureConfigManager,
            FileManager fileManager,
            EventHolder eventHolder
        )
        {
            m_dataBaseHolder = dataBaseHolder;
            m_featureConfigManager = featureConfigManager;
            m_fileManager = fileManager;
            m_eventHolder = eventHolder;
            // GlobalConst is read from the container singleton at construction, so the container
            // must expose it before this controller is built.
            m_globalConst = ApplicationContainer.Instance.GlobalConst;
        }

        public void Initialize()
        {
            // Unsubscribing first keeps repeated Initialize calls from attaching the handlers
            // twice; removing a handler that was never added does nothing.
            DisposeEvents();
            InitEvents();
            InitializeRoutine();
        }

        /// <summary>
        /// Also runs when OnReReadXMLEvent fires, so a config reload reads the bundles and settings
        /// again and reloads the saved state.
        /// </summary>
        private void InitializeRoutine()
        {
            InitializeConfiguration();
            // Must follow the config read, because LoadData restores indexes that point into the
            // newly loaded bundle list.
            LoadData();
            // An offer that ended while the player was away is replaced at once; otherwise the
            // timer resumes only if the offer was already shown.
            if (m_isOfferOver)
            {
                StartNewOffer();
            }
            else
            {
                if (m_dataBaseHolder.GameState.HasKey(m_globalConst.WATERFALL_SHOWN_KEY))
                {
                    ApplicationContainer.Instance.EventHolder.StartWaterfallOfferTimer();
                    m_eventHolder.OnMapActive();
                }
            }
        }

        private void InitializeConfiguration()
        {
            string filePath = m_featureConfigManager.GetFileXmlPath(CONFIG_NAME);
            m_bundlesList = m_fileManager.ReadXMLWaterfallOffer(filePath);

            // WFOTimeMins is a count of minutes, which CheckLastOffer and
            // CalculateTimeLeftForRespawn turn into a TimeSpan.
            m_offerDuration = m_featureConfigManager.Config.WFOTimeMins;
            m_offerAfterLevel = m_featureConfigManager.Config.WFOStartAfterLevel;

            m_isOfferEnabled = m_featureConfigManager.Config.WFOIsEnabled;
        }

        private void InitEvents()
        {
            m_eventHolder.OnWaterfallOverEvent += OnOfferOver;
            m_eventHolder.OnWaterfallTimerTickEvent += OnTimeTick;
            m_eventHolder.OnReReadXMLEvent += InitializeRoutine;
        }

        private void DisposeEvents()
        {
            if (m_eventHolder != null)
            {
                m_eventHolder.OnWaterfallOverEvent -= OnOfferOver;
                m_eventHolder.OnWaterfallTimerTickEvent -= OnTimeTick;
                m_eventHolder.OnReReadXMLEvent -= InitializeRoutine;
            }
        }

        private void OnOfferOver()
        {
            // Stores 1 under the over key, which LoadData reads back into m_isOfferOver after a
            // restart.
            m_dataBaseHolder.GameState.SetState(m_globalConst.WATERFALL_OVER_KEY, 1);
            m_isOfferOver = true;
            SaveData();
        }

        private void OnTimeTick(TimeSpan span)
        {
        }

        /// <summary>
        /// Picks in order while the generation count is below the bundle count, then at random
        /// while avoiding recent picks. With 3 bundles, the first three offers get 0, 1 and 2, and
        /// the fourth gets a random index not in the history.
        /// </summary>
        private int GenerateNewBundleIndex()
        {
            int index = m_offerGenerationCount >= m_bundlesList.Count
                ? GenerateRandomBundleNumber(m_bundlesList.Count)
                : m_offerGenerationCount;

            // The history holds at most WATERFALL_LAST_BUNDLES_CHECK_COUNT entries; adding one
            // past the limit drops the oldest.
            m_waterfallHistory.LastUsedBundleIndexList.Add(index);

            if (m_waterfallHistory.LastUsedBundleIndexList.Count >
                m_globalConst.WATERFALL_LAST_BUNDLES_CHECK_COUNT)
            {
                m_waterfallHistory.LastUsedBundleIndexList.RemoveAt(0);
            }

            // SaveData stores this count, so the in-order phase carries on across sessions.
            m_offerGenerationCount++;

            return index;
        }

        /// <summary>
        /// Rerolls Random.Range from 0 to maxBundleCount - 1, since the int overload excludes the
        /// upper bound, until it gets an index that is not in the recent history.
        /// </summary>
        private int GenerateRandomBundleNumber(int maxBundleCount)
        {
            int indexNumber = -1;
            do
            {
                indexNumber = Random.Range(0, maxBundleCount);
            } while (m_waterfallHistory.LastUsedBundleIndexList.Contains(indexNumber));

            return indexNumber;
        }

        /// <summary>
        /// Starts the next offer: it chooses a bundle, goes back to the first reward and clears the
        /// over state.
        /// </summary>
        public void StartNewOffer()
        {
            m_currentBundleIndex = GenerateNewBundleIndex();
            m_currentRewardIndex = 0;
            m_isOfferOver = false;
            m_dataBaseHolder.GameState.RemoveState(m_globalConst.WATERFALL_OVER_KEY);
            // Removing the start time makes the next CalculateTimeLeftForRespawn store the current
            // time, so the countdown restarts from the full duration.
            m_dataBaseHolder.GameState.RemoveState(m_globalConst.WATERFALL_START_DATETIME_KEY);

            ApplicationContainer.Instance.EventHolder.StartWaterfallOfferTimer();
            m_eventHolder.OnMapActive();
            // Persists the new bundle index, the reset reward index, the history and the
            // generation count.
            SaveData();
        }

        /// <summary>
        /// Moves past the current reward and saves at once, so a restart resumes at the next
        /// reward.
        /// </summary>
        public void GoToNextReward()
        {
            m_currentRewardIndex++;
            SaveData();
        }

        /// <summary>
        /// All three must hold: the feature is enabled, completed levels are at least
        /// WFOStartAfterLevel, and the offer has not ended.
        /// </summary>
        public bool IsOfferAvailable()
        {
            return m_isOfferEnabled
                   && m_dataBaseHolder.LevelDataController.GetLevelCountComplete() >= m_offerAfterLevel
                   && !m_isOfferOver;
        }

        public bool IsOfferPopupAvailable()
        {
            // Also needs a reward still to collect; CurrentReward is read through the container's
            // WaterfallController.
            return IsOfferAvailable() && ApplicationContainer.Instance.WaterfallController.CurrentReward != null;
        }

        /// <summary>
        /// Rewards before the current index count as collected: with index 2, indexes 0 and 1
        /// return true and 2 and above return false.
        /// </summary>
        public bool IsRewardCollected(int index)
        {
            return m_currentRewardIndex > index;
        }

        /// <summary>
        /// Collecting only records the reward: it is cached, registered with the claim handler for
        /// display, and the index moves on; the profile changes happen later in
        /// TriggerAllRewardsCollection.
        /// </summary>
        public void CollectCurrentReward()
        {
            // Caching has to come before GoToNextReward, because CurrentReward points to the next
            // item once the index moves.
            CacheCurrentReward();
            string rewardText = ParseRewardText(CurrentReward);
            ApplicationContainer.Instance.RewardClaimHandler
                .RegisterNewReward(CurrentReward.RewardType, rewardText);
            GoToNextReward();
        }

        /// <summary>
        /// Grants every cached reward through ApplyReward, clears the cache and has the claim
        /// handler show the rewards, passing onComplete along; with an empty cache, onComplete runs
        /// at once.
        /// </summary>
        public void TriggerAllRewardsCollection(Action onComplete)
        {
            if (m_cachedRewards.Count > 0)
            {
                foreach (WaterfallRewardModel reward in m_cachedRewards)
                {
                    ApplyReward(reward.RewardType, reward.Count);
                }
                
                // Clearing before the display means a second call grants nothing again.
                m_cachedRewards.Clear();
                ApplicationContainer.Instance.RewardClaimHandler.DisplayRewards(RewardClaimType.Rewarded, onComplete);
            }
            else
            {
                onComplete?.Invoke();
            }
        }

        /// <summary>
        /// Builds one FX entry per kind from the cached rewards, taking the booster sprite from the
        /// first cached reward that maps to BoostersFX. ParseRewardByType throws for types it does
        /// not map, and GetSpriteFromReward throws for booster types it does not list.
        /// </summary>
        private void AnimateFXFlyRewardsOnMap(Action onComplete)
        {
            List<AnimatedMapRewardsFX> rewardsToPlay = new List<AnimatedMapRewardsFX>();

            Sprite boosterImage = null;

            foreach (WaterfallRewardModel reward in m_cachedRewards)
            {
                AnimatedMapRewardsFX mapRewardsFX = ParseRewardByType(reward.RewardType);

                if (!rewardsToPlay.Contains(mapRewardsFX))
                {
                    if (mapRewardsFX == AnimatedMapRewardsFX.BoostersFX)
                    {
                        boosterImage = GetSpriteFromReward(reward.RewardType);
                    }

                    rewardsToPlay.Add(mapRewardsFX);
                }
            }

            ActivateMapRewards(rewardsToPlay, boosterImage, onComplete);
        }

        /// <summary>
        /// Fires one map VFX event per kind at Vector3.zero, then runs onComplete after a
        /// half-second delay.
        /// </summary>
        private void ActivateMapRewards(List<AnimatedMapRewardsFX> rewardsToPlay, Sprite boosterImage,
            Action onComplete)
        {
            foreach (var reward in rewardsToPlay)
            {
                if (reward == AnimatedMapRewardsFX.EnergyFX)
                {
                    ApplicationContainer.Instance.EventHolder.OnTriggerMapRewardVFX(AnimatedMapRewardsFX.EnergyFX,
                        Vector3.zero, 0);
                }

                if (reward == AnimatedMapRewardsFX.CrystalFX)
                {
                    ApplicationContainer.Instance.EventHolder.OnTriggerMapRewardVFX(AnimatedMapRewardsFX.CrystalFX,
                        Vector3.zero, 0);
                }

                if (reward == AnimatedMapRewardsFX.BoostersFX)
                {
                    ApplicationContainer.Instance.EventHolder.OnTriggerMapRewardVFX(AnimatedMapRewardsFX.BoostersFX,
                        Vector3.zero, 0, boosterImage);
                }
            }

            // Forget starts the UniTask without awaiting it, so this method returns before
            // onComplete runs.
            DelayOnRewardCompleteAction(onComplete).Forget();
        }

        private async UniTask DelayOnRewardCompleteAction(Action action)
        {
            await UniTask.Delay(TimeSpan.FromSeconds(0.5));

            action?.Invoke();
        }

        /// <summary>
        /// Sorts reward types into the three map FX kinds; any other type throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private AnimatedMapRewardsFX ParseRewardByType(ItemRewardType rewardRewardType)
        {
            switch (rewardRewardType)
            {
                case ItemRewardType.Crystal:
                case ItemRewardType.CrystalPack_1:
                case ItemRewardType.CrystalPack_2:
                case ItemRewardType.CrystalPack_3:
                case ItemRewardType.CrystalPack_4:
                case ItemRewardType.CrystalPack_5:
                case ItemRewardType.CrystalPack_6:
                {
                    return AnimatedMapRewardsFX.CrystalFX;
                }
                case ItemRewardType.Hint:
                case ItemRewardType.LineHint:
                case ItemRewardType.TimeFreeze:
                case ItemRewardType.MaxCombo:
                case ItemRewardType.DoubleScore:
                case ItemRewardType.WildCard:
                case ItemRewardType.AddTime:
                case ItemRewardType.Magnet:
                case ItemRewardType.UnlimMagnet:
                case ItemRewardType.UnlimPocketWatch:
                case ItemRewardType.UnlimDoubleScore:
                case ItemRewardType.UnlimWildCard:
                case ItemRewardType.UnlimDoubleEventScore:
                case ItemRewardType.WOFFreeSpin:
                case ItemRewardType.RoyalCrown:
                {
                    return AnimatedMapRewardsFX.BoostersFX;
                }
                case ItemRewardType.SmallEnergy:
                case ItemRewardType.EnergyPack_1:
                case ItemRewardType.EnergyPack_2:
                case ItemRewardType.EnergyPack_3:
                case ItemRewardType.EnergyPack_4:
                case ItemRewardType.UnlimitedEnergy:
                case ItemRewardType.InfiniteHourEnergy:
                {
                    return AnimatedMapRewardsFX.EnergyFX;
                }
                default:
                    throw new ArgumentOutOfRangeException(nameof(rewardRewardType), rewardRewardType, null);
            }
        }

        /// <summary>
        /// True for the seven timed reward types, the same set that ParseRewardText formats as
        /// durations.
        /// </summary>
        public bool CheckRewardIsUnlim(ItemRewardType rewardType)
        {
            if (rewardType is ItemRewardType.UnlimPocketWatch or ItemRewardType.UnlimDoubleScore
                or ItemRewardType.UnlimMagnet or ItemRewardType.UnlimWildCard or ItemRewardType.UnlimDoubleEventScore
                or ItemRewardType.UnlimitedEnergy or ItemRewardType.InfiniteHourEnergy)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Looks up an icon name in the crystal, booster or energy atlas. Crystal packs, MaxCombo,
        /// UnlimDoubleEventScore, WOFFreeSpin, RoyalCrown and any other type not listed reach the
        /// throw.
        /// </summary>
        public Sprite GetSpriteFromReward(ItemRewardType rewardType)
        {
            switch (rewardType)
            {
                case ItemRewardType.Crystal:
                    return ApplicationContainer.Instance.UIController.CrystalIconsSpriteAtlas.GetSprite(m_globalConst
                        .ICON_CRYSTAL_NAME);
                case ItemRewardType.Hint:
                    return ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(m_globalConst
                        .ICON_HINT_NAME);
                case ItemRewardType.LineHint:
                    return ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(m_globalConst
                        .ICON_LINEHINT_NAME);
                case ItemRewardType.TimeFreeze:
                    return ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(m_globalConst
                        .ICON_TIMEFREEZE_NAME);
                case ItemRewardType.WildCard:
                    return ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(m_globalConst
                        .ICON_WILDCARD_NAME);
                case ItemRewardType.DoubleScore:
                    return ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(m_globalConst
                        .ICON_DOUBLE_SCORE_NAME);
                case ItemRewardType.AddTime:
                    return ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(m_globalConst
                        .ICON_ADD_TIME_NAME);
                case ItemRewardType.Magnet:
                    return ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(m_globalConst
                        .ICON_MAGNET_NAME);
                case ItemRewardType.UnlimPocketWatch:
                    return ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(m_globalConst
                        .ICON_UNLIM_POCKET_WATCH_NAME);
                case ItemRewardType.UnlimDoubleScore:
                    return ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(m_globalConst
                        .ICON_UNLIM_DOUBLE_SCORE_NAME);
                case ItemRewardType.UnlimWildCard:
                    return ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(m_globalConst
                        .ICON_UNLIM_WILDCARD_NAME);
                case ItemRewardType.UnlimMagnet:
                    return ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(m_globalConst
                        .ICON_UNLIM_MAGNET_NAME);
                case ItemRewardType.EnergyPack_1:
                    return ApplicationContainer.Instance.UIController.EnergyIconsSpriteAtlas
                        .GetSprite(m_globalConst.ICON_ENERGYPACK_1_NAME);
                case ItemRewardType.EnergyPack_2:
                    return ApplicationContainer.Instance.UIController.EnergyIconsSpriteAtlas
                        .GetSprite(m_globalConst.ICON_ENERGYPACK_2_NAME);
                case ItemRewardType.EnergyPack_3:
                    return ApplicationContainer.Instance.UIController.EnergyIconsSpriteAtlas
                        .GetSprite(m_globalConst.ICON_ENERGYPACK_3_NAME);
                case ItemRewardType.EnergyPack_4:
                    return ApplicationContainer.Instance.UIController.EnergyIconsSpriteAtlas
                        .GetSprite(m_globalConst.ICON_ENERGYPACK_4_NAME);
                // These three energy types share the generic energy icon.
                case ItemRewardType.InfiniteHourEnergy:
                case ItemRewardType.UnlimitedEnergy:
                case ItemRewardType.SmallEnergy:
                    return ApplicationContainer.Instance.UIController.EnergyIconsSpriteAtlas
                        .GetSprite(m_globalConst.ICON_ENERGY_NAME);
            }

            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Returns the label shown for a reward: a duration for timed types, the bare count for
        /// Crystal, and "x" plus the count for all others.
        /// </summary>
        public string ParseRewardText(WaterfallRewardModel waterfallRewardModel)
        {
            ItemRewardType currentReward = waterfallRewardModel.RewardType;
            
            switch (currentReward)
            {
                case ItemRewardType.InfiniteHourEnergy:
                case ItemRewardType.UnlimitedEnergy:
                case ItemRewardType.UnlimMagnet:
                case ItemRewardType.UnlimPocketWatch:
                case ItemRewardType.UnlimDoubleScore:
                case ItemRewardType.UnlimWildCard:
                case ItemRewardType.UnlimDoubleEventScore:
                {
                    // For the timed types, Count is taken as minutes.
                    int minutes = waterfallRewardModel.Count;

                    // days ends up holding whole hours and hours the leftover minutes, shown with
                    // the hours and minutes labels. For example, 90 gives 1 and 30, showing both
                    // parts; 120 gives 2 and 0, showing only the hours part; 45 gives 0 and 45,
                    // showing only the minutes part.
                    int hours = minutes >= 60 ? minutes % 60 : minutes;
                    int days = minutes >= 60 ? minutes / 60 : 0;

                    string timeStr = String.Empty;
                    string daysString =
                        $"{days} {LocalizationManager.GetTranslation(HOURS_TEXT_LOCALIZATION)}";
                    string hoursString =
                        $"{hours} {LocalizationManager.GetTranslation(MINUTES_TEXT_LOCALIZATION)}";

                    // A zero part is left out; when both are zero, as with a Count of 0, the
                    // result is "0" plus the minutes label.
                    if (days > 0 && hours > 0)
                    {
                        timeStr = daysString + " " + hoursString;
                    }
                    else if (days > 0)
                    {
                        timeStr = daysString;
                    }
                    else
                    {
                        timeStr = hoursString;
                    }


                    return timeStr;
                }
                case ItemRewardType.Crystal:
                {
                    return $"{waterfallRewardModel.Count}";
                }
                default:
                {
                    // A Hint with a Count of 3 shows "x3".
                    return $"x{waterfallRewardModel.Count}";
                }
            }
        }

        /// <summary>
        /// Every collect also sets the free-offer-shown flag; a null CurrentReward, which means the
        /// bundle is finished, is not cached.
        /// </summary>
        private void CacheCurrentReward()
        {
            SaveFirstRewardClaimed();

            if (CurrentReward != null)
            {
                m_cachedRewards.Add(CurrentReward);
            }
        }

        /// <summary>
        /// Logs a warning and skips reward types it does not handle, including the crystal packs,
        /// SmallEnergy, unlimited energy and UnlimDoubleEventScore.
        /// </summary>
        private void ApplyReward(ItemRewardType rewardType, int count)
        {
            switch (rewardType)
            {
                case ItemRewardType.Crystal:
                {
                    m_dataBaseHolder.Profiles.AddCrystal(count);
                    break;
                }
                case ItemRewardType.Hint:
                {
                    m_dataBaseHolder.Profiles.IncreaseBoostCount(ConsumableLevelBoostType.Hint, count);
                    break;
                }
                case ItemRewardType.LineHint:
                {
                    m_dataBaseHolder.Profiles.IncreaseBoostCount(ConsumableLevelBoostType.LineHint, count);
                    break;
                }
                case ItemRewardType.TimeFreeze:
                {
                    m_dataBaseHolder.Profiles.IncreaseBoostCount(ConsumableLevelBoostType.FreezeTime, count);
                    break;
                }
                case ItemRewardType.DoubleScore:
                {
                    m_dataBaseHolder.Profiles.IncreaseBoostCount(NonConsumableLevelBoostType.DoubleScore, count);
                    break;
                }
                case ItemRewardType.WildCard:
                {
                    m_dataBaseHolder.Profiles.IncreaseBoostCount(NonConsumableLevelBoostType.TrippleWildcard, count);
                    break;
                }
                case ItemRewardType.AddTime:
                {
                    m_dataBaseHolder.Profiles.IncreaseBoostCount(NonConsumableLevelBoostType.AddTime, count);
                    break;
                }
                case ItemRewardType.Magnet:
                {
                    m_dataBaseHolder.Profiles.IncreaseBoostCount(NonConsumableLevelBoostType.Magnet, count);
                    break;
                }
                
                case ItemRewardType.EnergyPack_1:
                case ItemRewardType.EnergyPack_2:
                case ItemRewardType.EnergyPack_3:
                case ItemRewardType.EnergyPack_4:
                {
                    // Maps packs 1 to 4 to the Energy12, Energy36, Energy60 and Energy100 bottles,
                    // and passes count on unchanged to AddEnergyBotle.
                    EnergyBotleType energyType = EnergyBotleType.Energy12;
                    if (rewardType == ItemRewardType.EnergyPack_1)
                    {
                        energyType = EnergyBotleType.Energy12;
                    }
                    else if (rewardType == ItemRewardType.EnergyPack_2)
                    {
                        energyType = EnergyBotleType.Energy36;
                    }
                    else if (rewardType == ItemRewardType.EnergyPack_3)
                    {
                        energyType = EnergyBotleType.Energy60;
                    }
                    else if (rewardType == ItemRewardType.EnergyPack_4)
                    {
                        energyType = EnergyBotleType.Energy100;
                    }

                    ApplicationContainer.Instance.EnergyService.AddEnergyBotle(energyType, count);
                    break;
                }

                case ItemRewardType.UnlimMagnet:
                {
                    // Timed boosts pass Count straight through; ParseRewardText shows the same
                    // Count as minutes.
                    ApplicationContainer.Instance.UnlimBoostHub.SetTimeUnlimBoost<IUnlimMagnet>(count);
                    break;
                }
                case ItemRewardType.UnlimDoubleScore:
                {
                    ApplicationContainer.Instance.UnlimBoostHub.SetTimeUnlimBoost<IUnlimDoubleScore>(count);
                    break;
                }
                case ItemRewardType.UnlimPocketWatch:
                {
                    // UnlimPocketWatch maps to the add-time boost interface.
                    ApplicationContainer.Instance.UnlimBoostHub.SetTimeUnlimBoost<IUnlimAddTime>(count);
                    break;
                }
                case ItemRewardType.UnlimWildCard:
                {
                    ApplicationContainer.Instance.UnlimBoostHub.SetTimeUnlimBoost<IUnlimWildCard>(count);
                    break;
                }

                default:
                {
                    Debug.LogWarning($"WaterfallController: unhandled reward type {rewardType}");
                    break;
                }
            }
        }

        /// <summary>
        /// Restores the persisted state; the history is read from JSON, or starts empty if the key
        /// is absent, so m_waterfallHistory is set before GenerateNewBundleIndex uses it.
        /// </summary>
        private void LoadData()
        {
            if (!m_dataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst
                    .WATERFALL_BUNDLE_HISTORY_KEY))
            {
                m_waterfallHistory = new WaterfallHistoryModel
                {
                    LastUsedBundleIndexList = new List<int>()
                };
            }
            else
            {
                m_waterfallHistory = JsonUtility.FromJson<WaterfallHistoryModel>(m_dataBaseHolder.GameState.GetStateStringValue(
                    ApplicationContainer.Instance.GlobalConst.WATERFALL_BUNDLE_HISTORY_KEY));
            }


            m_currentBundleIndex = m_dataBaseHolder.GameState.GetStateIntValue(
                ApplicationContainer.Instance.GlobalConst.WATERFALL_BUNDLE_INDEX_KEY);
            m_currentRewardIndex = m_dataBaseHolder.GameState.GetStateIntValue(
                ApplicationContainer.Instance.GlobalConst.WATERFALL_REWARD_INDEX_KEY);
            // Only a stored 1 counts as over, which matches what OnOfferOver writes.
            m_isOfferOver = m_dataBaseHolder.GameState.GetStateIntValue(m_globalConst.WATERFALL_OVER_KEY) == 1;
            m_offerGenerationCount =
                m_dataBaseHolder.GameState.GetStateIntValue(
                    ApplicationContainer.Instance.GlobalConst.WATERFALL_OFFER_GENERATION_COUNT_KEY);
        }

        /// <summary>
        /// Writes the history JSON, bundle index, reward index and generation count; the over flag
        /// and start time are written elsewhere, and cached rewards are not written at all.
        /// </summary>
        private void SaveData()
        {
            string indexesHistoryStr = JsonUtility.ToJson(m_waterfallHistory);

            m_dataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.WATERFALL_BUNDLE_HISTORY_KEY,
                indexesHistoryStr);
            m_dataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.WATERFALL_BUNDLE_INDEX_KEY,
                m_currentBundleIndex);
            m_dataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.WATERFALL_REWARD_INDEX_KEY,
                m_currentRewardIndex);
            m_dataBaseHolder.GameState.SetState(
                ApplicationContainer.Instance.GlobalConst.WATERFALL_OFFER_GENERATION_COUNT_KEY,
                m_offerGenerationCount);
        }

        /// <summary>
        /// Written through the container's DataBaseHolder on every collect, so the key only records
        /// that some reward has been collected.
        /// </summary>
        private void SaveFirstRewardClaimed()
        {
            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(
                ApplicationContainer.Instance.GlobalConst.WATERFALL_FREE_OFFER_SHOWN_KEY, 1);
        }

        /// <summary>
        /// Ends the offer and starts the next one once time is up; does nothing until
        /// CalculateTimeLeftForRespawn has stored a start time.
        /// </summary>
        public void CheckLastOffer()
        {
            if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance
                .GlobalConst.WATERFALL_START_DATETIME_KEY))
            {
                return;
            }

            TimeSpan offerDuration = TimeSpan.FromMinutes(m_offerDuration);
            DateTime currentDateTime = ApplicationContainer.Instance.NTPDate.DateNow;

            // If parsing fails, startDateTime stays at DateTime.MinValue, the elapsed time is
            // huge, and the offer is treated as expired.
            DateTime.TryParse(
                ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateStringValue(ApplicationContainer
                    .Instance.GlobalConst.WATERFALL_START_DATETIME_KEY), CultureInfo.InvariantCulture,
                DateTimeStyles.None, out var startDateTime);

            // With a 60-minute duration started 61 minutes ago, 60 - 61 gives -1 minute, so the
            // offer ends; less than 0.1 s left also counts as ended.
            TimeSpan timeLeft = offerDuration - (currentDateTime - startDateTime);

            if (timeLeft.TotalSeconds < 0.1)
            {
                OnOfferOver();

                // OnOfferOver has just set the flag, so the new offer starts right after the old
                // one ends.
                if (m_isOfferOver)
                {
                    StartNewOffer();
                }
            }
        }

        /// <summary>
        /// Remaining time of the current offer. The first call after StartNewOffer stores now as
        /// the start and returns the full duration; for example, 120 minutes started 30 minutes ago
        /// leaves 90, and past expiry the result is negative.
        /// </summary>
        public TimeSpan CalculateTimeLeftForRespawn()
        {
            TimeSpan offerDuration = TimeSpan.FromMinutes(OfferDuration);
            TimeSpan timeLeft;

            DateTime currentDateTime =  ApplicationContainer.Instance.NTPDate.DateNow;

            if (m_dataBaseHolder.GameState.HasKey(m_globalConst.WATERFALL_START_DATETIME_KEY))
            {
                DateTime.TryParse(
                    m_dataBaseHolder.GameState.GetStateStringValue(m_globalConst.WATERFALL_START_DATETIME_KEY),
                    CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime startDateTime);

                timeLeft = offerDuration - (currentDateTime - startDateTime);
            }
            else
            {
                timeLeft = offerDuration;
                // Stored with the invariant culture so that the TryParse calls, which also use it,
                // can read it back.
                m_dataBaseHolder.GameState.SetState(m_globalConst.WATERFALL_START_DATETIME_KEY,
                    currentDateTime.ToString(CultureInfo.InvariantCulture));
            }

            return timeLeft;
        }

        /// <summary>
        /// Only removes the event handlers; the persisted state is left as it is.
        /// </summary>
        public void Dispose()
        {
            DisposeEvents();
        }
    }
}
