/*
 * Keeps a timed chain of rewards going across sessions. Initialize subscribes to EventHolder and
 * runs InitializeRoutine. That routine reads the XML groups and config values, restores the
 * indexes from GameState, and then either waits out the respawn delay or checks whether the
 * running offer has expired. StartNewOffer moves to the next group once one is stored, picks
 * bundles in order until the group runs out and at random after that, and resets the reward index
 * to zero. CollectCurrentReward grants one reward, advances the index and persists it, and
 * ApplyRewardsOnExit later merges the queued rewards for display. The duration and the respawn
 * delay are both measured from one stored start time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.DataBase.Models.UnlimBoosters;
using Assets.Scripts.System.DataBase.Tools;
using Assets.Scripts.System.Tools;
using I2.Loc;
using JetBrains.Annotations;
using Newtonsoft.Json;
using Scripts.System.Tools.SnakeOfferFeature.Abstractions;
using Scripts.System.Tools.SnakeOfferFeature.Internal.Configuration;
using Scripts.System.Tools.SnakeOfferFeature.Internal.Data;
using Scripts.System.Tools.SnakeOfferFeature.Internal.Model;
using UnityEngine;
using UnityEngine.U2D;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

namespace Scripts.System.Tools.SnakeOfferFeature.Implementations
{
    /// <summary>
    /// Runs the snake offer: picks a group and bundle, walks the player through the bundle's
    /// rewards one index at a time, stores progress in GameState, grants each reward as it is
    /// collected and shows the collected rewards in one batch.
    /// </summary>
    public sealed class SnakeOfferService : ISnakeOfferService, ISnakeOfferDebugService, IDisposable
    {
        #region CONSTANTS

        private const string HOURS_TEXT_LOCALIZATION = "common/hours_single_text";
        private const string MINUTES_TEXT_LOCALIZATION = "common/minutes_single_text";
        /// <summary>
        /// Passed to GetFileXmlPath to find the XML file that InitializeConfiguration reads the
        /// group list from.
        /// </summary>
        private const string CONFIG_NAME = "snake_offer";
        #endregion

        #region PROPERTIES
        private readonly DataBaseHolder m_dataBaseHolder;
        private readonly FeatureConfigManager m_featureConfigManager;
        private readonly FileManager m_fileManager;
        private readonly EventHolder m_eventHolder;
        private readonly GlobalConst m_globalConst;
        #endregion
        
        /// <summary>
        /// Minutes, because CheckLastOffer and CalculateTimeLeftForRespawn pass it to
        /// TimeSpan.FromMinutes and measure it from the stored start time.
        /// </summary>
        private int m_offerDuration;    //время доступности оффера
        /// <summary>
        /// Minutes, measured from the same stored start time as the duration rather than from the
        /// moment the offer ended. With a duration of 60 and a respawn of 180, an offer started at
        /// 10:00 ends at 11:00 and the next one starts at 13:00.
        /// </summary>
        private int m_offerRespawn;    //время между доступностью оффера
        /// <summary>
        /// Compared with the completed level count using &gt;=. A value of 5 therefore lets the
        /// offer appear once five levels are done.
        /// </summary>
        private int m_offerAfterLevel;    //после какого по счету уровня возможно появляется оффер
        /// <summary>
        /// LoadData reads it and SaveData writes it back; no method here changes it.
        /// </summary>
        private int m_offerGenerationCount;
        private bool m_isOfferEnabled;
        /// <summary>
        /// Mirrors SNAKE_OVER_KEY being 1. OnOfferOver sets it and StartNewOffer clears it, and
        /// IsOfferAvailable returns false while it is set.
        /// </summary>
        private bool m_isOfferOver;

        /// <summary>
        /// Replaced every time InitializeRoutine runs. LoadData indexes it by position, while
        /// GetGroupByIndex searches it by each group's Index.
        /// </summary>
        private List<SnakeOfferGroupModel> m_groupsList = new List<SnakeOfferGroupModel>();
        private SnakeOfferBundleModel m_currentBundle;

        /// <summary>
        /// Stays at -1 until LoadData runs, and GetCurrentOfferType throws for that value.
        /// </summary>
        private int m_currentGroupIndex = -1;
        private int m_currentBundleIndex = -1;
        /// <summary>
        /// Position in CurrentBundle.Rewards, running from 0 up to Count inclusive. Count means
        /// every reward has been collected.
        /// </summary>
        private int m_currentRewardIndex = -1;
        
        /// <summary>
        /// Holds rewards that CollectCurrentReward has already granted until ApplyRewardsOnExit
        /// shows them. The queue lives only in memory, so a reload loses the pending display but
        /// not the grants.
        /// </summary>
        private List<SnakeOfferRewardModel> m_cachedReadyForRewardList = new List<SnakeOfferRewardModel>();
        
        public SnakeOfferService(DataBaseHolder dataBaseHolder,
            FeatureConfigManager featureConfigManager,
            FileManager fileManager,
            EventHolder eventHolder)
        {
            m_dataBaseHolder = dataBaseHolder;
            m_featureConfigManager = featureConfigManager;
            m_fileManager = fileManager;
            
            m_eventHolder = eventHolder;
            // GlobalConst supplies the sprite names that ParseRewardImage looks up in the atlases.
            m_globalConst = ApplicationContainer.Instance.GlobalConst;
        }

        public bool IsOfferEnabled => m_isOfferEnabled;
        public int OfferDuration => m_offerDuration;
        public int CurrentRewardIndex => m_currentRewardIndex;
        public SnakeOfferBundleModel CurrentBundle => m_currentBundle;
        /// <summary>
        /// With 5 rewards, IsLastReward becomes true at index 4 and HasCollectedAllRewards at index
        /// 5, where CurrentReward returns null.
        /// </summary>
        public bool IsLastReward => m_currentRewardIndex >= CurrentBundle.Rewards.Count - 1;
        public bool HasCollectedAllRewards => m_currentRewardIndex >= CurrentBundle.Rewards.Count;
        public bool HasRewardsToApply => m_cachedReadyForRewardList.Count > 0;
        /// <summary>
        /// True only while an uncollected reward remains and its ClaimType is Free.
        /// </summary>
        public bool HasActiveFreeOffer => CheckCurrentReward(); 
        [CanBeNull] 
        public SnakeOfferRewardModel CurrentReward
        {
            get
            {
                // Returns null instead of indexing past the list once all rewards are taken.
                // IsOfferPopupAvailable and CheckCurrentReward depend on that null.
                if (m_currentRewardIndex >= CurrentBundle.Rewards.Count)
                    return null;

                return CurrentBundle.Rewards[m_currentRewardIndex];
            }
        }
    
        #region PUBLIC METHODS
        public void Initialize()
        {
            // Unsubscribing first means repeated Initialize calls leave one handler per event
            // instead of stacking duplicates.
            DisposeEvents();
            InitEvents();
            
            InitializeRoutine();
        }

        /// <summary>
        /// Also handles the XML re-read and date-shift events, so it can run many times. Each run
        /// reloads the configuration and the saved state from scratch before deciding anything.
        /// </summary>
        private void InitializeRoutine()
        {
            InitializeConfiguration();
            LoadData();
            
            // An ended offer only waits for its respawn here. No timer is started unless
            // RestartOfferIfNeeded finds the delay elapsed and calls StartNewOffer, which starts
            // one itself.
            if (m_isOfferOver)
            {
                RestartOfferIfNeeded();
                return;
            }

            // The running offer is checked for expiry and its timer restarted only when
            // SNAKE_SHOWN_KEY is present. Otherwise initialization stops after loading state.
            if (m_dataBaseHolder.GameState.HasKey(SnakeOfferConst.SNAKE_SHOWN_KEY))
            {
                // This call may end the offer and immediately start a new one, so the timer start
                // below always follows the final state.
                CheckLastOffer();
                
                //start timer
                ApplicationContainer.Instance.EventHolder.StartSnakeOfferTimer();
                m_eventHolder.OnMapActive();
            }
        }

        private void InitializeConfiguration()
        {
            string path = m_featureConfigManager.GetFileXmlPath(CONFIG_NAME, false);
            m_groupsList = m_fileManager.ReadXMLSnakeOffer(path);
            
            m_offerDuration = m_featureConfigManager.Config.SOTimeMins;
            m_offerRespawn = m_featureConfigManager.Config.SORespawnMins;
            m_offerAfterLevel = m_featureConfigManager.Config.SOStartAfterLevel;
            m_isOfferEnabled = m_featureConfigManager.Config.SOIsEnabled;
        }
        
        private void InitEvents()
        {
            // OnTimeTick has an empty body, so only the over, re-read and date-shift subscriptions
            // change anything.
            m_eventHolder.OnSnakeOverEvent += OnOfferOver;
            m_eventHolder.OnSnakeTimerTickEvent += OnTimeTick;
            m_eventHolder.OnReReadXMLEvent += InitializeRoutine;
            m_eventHolder.OnDateShiftEvent += InitializeRoutine;
        }

        private void DisposeEvents()
        {
            if (m_eventHolder != null)
            {
                m_eventHolder.OnSnakeOverEvent -= OnOfferOver;
                m_eventHolder.OnSnakeTimerTickEvent -= OnTimeTick;
                m_eventHolder.OnReReadXMLEvent -= InitializeRoutine;
                m_eventHolder.OnDateShiftEvent -= InitializeRoutine;
            }
        }

        /// <summary>
        /// Besides marking the offer over, resets the first-shown popup flag to 0. It saves the
        /// current group and bundle indexes, which GenerateNewGroupAndBundle continues from next
        /// time.
        /// </summary>
        private void OnOfferOver()
        {
            m_dataBaseHolder.GameState.SetState(SnakeOfferConst.SNAKE_OVER_KEY, 1);
            m_dataBaseHolder.GameState.SetState(SnakeOfferConst.SNAKE_POPUP_FIRST_SHOWN_KEY, 0);
            m_isOfferOver = true;

            SaveData();
        }

        private void OnTimeTick(TimeSpan span)
        {
            
        }

        /// <summary>
        /// Removing the start time lets the next CalculateTimeLeftForRespawn call stamp a fresh
        /// one. Removing the popup-shown mark lets the offer popup appear again. The group and
        /// bundle are generated before the timer and map events fire, and SaveData runs last to
        /// persist the new indexes.
        /// </summary>
        public void StartNewOffer()
        {
            m_isOfferOver = false;
            
            m_dataBaseHolder.GameState.RemoveState(SnakeOfferConst.SNAKE_OVER_KEY);
            m_dataBaseHolder.GameState.RemoveState(SnakeOfferConst.SNAKE_START_DATETIME_KEY);
            ApplicationContainer.Instance.PopupShowController.RemovePopupShown(PopupType.SnakeOffer);

            GenerateNewGroupAndBundle();

            ApplicationContainer.Instance.EventHolder.StartSnakeOfferTimer();
            m_eventHolder.OnMapActive();

            // The map priority refresh runs only when a controller exists and the map scene is
            // current.
            if (ApplicationContainer.Instance.ApplicationController != null && ApplicationContainer.Instance.ApplicationController.CurrentScene == SceneLoaded.Map)
            {
                ApplicationContainer.Instance.MapsEventPriorityService.CreateOrUpdate();
            }
            
            SaveData();
        }

        private void GenerateNewGroupAndBundle()
        {
            // With no group key stored yet, the loaded index stays at 0 and the first offer uses
            // group 0. Each later offer moves on by one.
            if (m_dataBaseHolder.GameState.HasKey(SnakeOfferConst.SNAKE_GROUP_INDEX_KEY))
            {
                m_currentGroupIndex++;
            }
            
            // Wraps around. With 3 groups, index 2 becomes 3 and then 0.
            if (m_currentGroupIndex == m_groupsList.Count)
            {
                m_currentGroupIndex = 0;
            }
            
            bool isRandomAvailable = IsRandomAvailableForGroup(m_currentGroupIndex);
            SnakeOfferGroupModel currentGroup = GetGroupByIndex(m_currentGroupIndex);

            // Reads the bundle this group used last time before it is overwritten.
            // MarkBundleAsUsed puts it on the exclusion list so a random pick avoids it; with no
            // stored key, the value is 0 and bundle 0 is marked.
            int lastBundleIndex = LoadBundleIndexForGroup(currentGroup.Index);
            MarkBundleAsUsed(currentGroup, lastBundleIndex);
            
            // Random mode is a persisted flag for each group. Once GetNormalBundleIndexForGroup
            // switches it on, every later offer for that group picks at random.
            m_currentBundleIndex = isRandomAvailable ? GetRandomBundleIndexForGroup(currentGroup) : GetNormalBundleIndexForGroup(currentGroup, lastBundleIndex);
            m_currentBundle = currentGroup.Bundles[m_currentBundleIndex];
            
            m_currentRewardIndex = 0;
        }

        private int GetNormalBundleIndexForGroup(SnakeOfferGroupModel group, int lastBundleIndex)
        {
            string key = string.Format(SnakeOfferConst.SNAKE_BUNDLE_INDEX_KEY, group.Index);
            // Starts at 0 when the group has no stored bundle, and otherwise takes the next one.
            // With 3 bundles, a last index of 1 gives 2. A last index of 2 gives 3, which switches
            // the group to random mode and draws a random bundle.
            int nextIndex = m_dataBaseHolder.GameState.HasKey(key) ? lastBundleIndex + 1 : 0;
            
            if (nextIndex >= group.Bundles.Count)
            {
                SetRandomAvailableForGroup(m_currentGroupIndex, true);
                return GetRandomBundleIndexForGroup(group);
            }
            
            return nextIndex;
        }

        /// <summary>
        /// Redraws uniformly until the drawn bundle's Index is not on the recent list. With 4
        /// bundles and a recent list of [1,3], each draw has a 2 in 4 chance of being accepted.
        /// </summary>
        private int GetRandomBundleIndexForGroup(SnakeOfferGroupModel group)
        {
            List<int> lastsUsedIndexList = LoadLastUsedBundleIndexesForGroup(group.Index);
            SnakeOfferBundleModel bundleModel;

            do
            {
                int index = Random.Range(0, group.Bundles.Count);
                bundleModel = group.Bundles[index];
            } while (lastsUsedIndexList.Contains(bundleModel.Index));

            return bundleModel.Index;
        }
        
        public SnakeOfferType GetCurrentOfferType()
        {
            // Casts the group index directly, so group 0 maps to the enum member whose value is 0.
            SnakeOfferType type = (SnakeOfferType)m_currentGroupIndex;

            if (!Enum.IsDefined(typeof(SnakeOfferType), type))
            {
                throw new ArgumentException($"Invalid enumeration value for SnakeOfferType: {m_currentGroupIndex}");
            }

            return type;
        }

        public bool IsRewardCollected(int index)
        {
            // With a current index of 3, index 2 counts as collected and index 3 does not yet.
            return m_currentRewardIndex > index;
        }

        /// <summary>
        /// The reward is granted here and queued for ApplyRewardsOnExit to show. Moving to the
        /// next reward also saves progress.
        /// </summary>
        public void CollectCurrentReward()
        {
            // A current reward must exist here. Once all rewards are collected, CurrentReward is
            // null and reading its Type throws.
            m_cachedReadyForRewardList.Add(CurrentReward);
            ApplyReward(CurrentReward.Type, CurrentReward.Count);
            GoToNextReward();
        }

        /// <summary>
        /// Merges queued rewards of the same type, so each type is announced once. For example,
        /// Crystal 50 and Crystal 30 are shown as 80. CollectCurrentReward has granted them.
        /// </summary>
        public void ApplyRewardsOnExit()
        {
            //Объединяем награды по типу
            var summedRewards = new Dictionary<ItemRewardType, List<SnakeOfferRewardModel>>();

            foreach (SnakeOfferRewardModel model in m_cachedReadyForRewardList)
            {
                if (!summedRewards.ContainsKey(model.Type))
                {
                    summedRewards.Add(model.Type, new List<SnakeOfferRewardModel>());
                }
                
                summedRewards[model.Type].Add(model);
            }
                
            //Выдаем награды
            m_cachedReadyForRewardList.Clear();

            // The queue is already empty at this point, so a second call shows nothing. Amounts
            // are summed per type: two UnlimMagnet rewards of 30 become 60 and are shown as 1
            // hour.
            foreach (KeyValuePair<ItemRewardType, List<SnakeOfferRewardModel>> reward in summedRewards)
            {
                ItemRewardType rewardType = reward.Key;
                int amount = reward.Value.Sum(it => it.Count);
                string rewardText = ParseRewardText(rewardType, amount);

                ApplicationContainer.Instance.RewardClaimHandler.RegisterNewReward(rewardType, rewardText);
            }
            
            // Energy and inventory listeners are notified once, after every type has been shown.
            m_eventHolder.OnEnergyValueChanged();
            m_eventHolder.OnInventoryCounterChanged();
        }
        
        /// <summary>
        /// Saves after every step, so a reload resumes at the next reward. Without the save, it
        /// would offer again a reward that was already granted.
        /// </summary>
        private void GoToNextReward()
        {
            m_currentRewardIndex++;
            
            SaveData();
        }

        public bool IsOfferAvailable()
        {
            // All three conditions are needed: the offer is enabled in config, enough levels are
            // completed, and the current offer has not ended.
            return m_isOfferEnabled && m_dataBaseHolder.LevelDataController.GetLevelCountComplete() >= m_offerAfterLevel && !m_isOfferOver;
        }
        
        public bool IsOfferPopupAvailable()
        {
            // The popup also needs an uncollected reward, so a finished chain hides it while the
            // offer itself stays available.
            return IsOfferAvailable() && CurrentReward != null;
        }
        
        #endregion
        
        #region DATABASE
        /// <summary>
        /// Absent keys read as 0, and the bundle index is read from the stored group's key. It must
        /// run after InitializeConfiguration fills m_groupsList, because both lookups index by
        /// position and throw when out of range.
        /// </summary>
        private void LoadData()
        {
            m_isOfferOver = m_dataBaseHolder.GameState.GetStateIntValue(SnakeOfferConst.SNAKE_OVER_KEY, 0) == 1;
            m_offerGenerationCount = m_dataBaseHolder.GameState.GetStateIntValue(SnakeOfferConst.SNAKE_GENERATION_COUNT_KEY, 0); ;
            m_currentGroupIndex = m_dataBaseHolder.GameState.GetStateIntValue(SnakeOfferConst.SNAKE_GROUP_INDEX_KEY, 0);
            m_currentBundleIndex = LoadBundleIndexForGroup(m_currentGroupIndex);
            m_currentRewardIndex = m_dataBaseHolder.GameState.GetStateIntValue(SnakeOfferConst.SNAKE_REWARD_INDEX_KEY, 0);

            SnakeOfferGroupModel currentGroup = m_groupsList[m_currentGroupIndex];
            m_currentBundle = currentGroup.Bundles[m_currentBundleIndex];
        }
        
        /// <summary>
        /// Stores the bundle index under the current group's key. LoadBundleIndexForGroup and
        /// GenerateNewGroupAndBundle later read it back as that group's last bundle.
        /// </summary>
        private void SaveData()
        {
            m_dataBaseHolder.GameState.SetState(SnakeOfferConst.SNAKE_GENERATION_COUNT_KEY, m_offerGenerationCount);
            m_dataBaseHolder.GameState.SetState(SnakeOfferConst.SNAKE_GROUP_INDEX_KEY, m_currentGroupIndex);
            m_dataBaseHolder.GameState.SetState(SnakeOfferConst.SNAKE_REWARD_INDEX_KEY, m_currentRewardIndex);
            SaveBundleIndex(m_currentGroupIndex, m_currentBundleIndex);
        }

        #region BUNDLES
        private int LoadBundleIndexForGroup(int group)
        {
            string key = string.Format(SnakeOfferConst.SNAKE_BUNDLE_INDEX_KEY, group);
            return m_dataBaseHolder.GameState.GetStateIntValue(key, 0);
        }

        /// <summary>
        /// A missing key gives an empty list, so no bundle is excluded before the group's first
        /// rotation.
        /// </summary>
        private List<int> LoadLastUsedBundleIndexesForGroup(int group)
        {
            List<int> value = new List<int>();
            string key = string.Format(SnakeOfferConst.SNAKE_LAST_USED_INDEXES_FOR_GROUP_KEY, group);

            if (m_dataBaseHolder.GameState.HasKey(key))
            {
                // The value is a JSON array of ints written by SaveLastUsedBundleIndexesForGroup.
                value = JsonConvert.DeserializeObject<List<int>>(m_dataBaseHolder.GameState.GetStateStringValue(key));
            }

            return value;
        }

        private void SaveLastUsedBundleIndexesForGroup(List<int> indexList, int group)
        {
            string key = string.Format(SnakeOfferConst.SNAKE_LAST_USED_INDEXES_FOR_GROUP_KEY, group);
            string stringValue = JsonConvert.SerializeObject(indexList);
            
            m_dataBaseHolder.GameState.SetState(key, stringValue);
        }
        
        private void SaveBundleIndex(int group, int value)
        {
            string key = string.Format(SnakeOfferConst.SNAKE_BUNDLE_INDEX_KEY, group);
            m_dataBaseHolder.GameState.SetState(key, value);
        }
    #endregion
        
        #region GROUPS
        /// <summary>
        /// Searches by each model's Index rather than list position, and returns null when no group
        /// matches.
        /// </summary>
        private SnakeOfferGroupModel GetGroupByIndex(int index)
        {
            if (!m_groupsList.Exists(group => group.Index == index))
            {
                return null;
            }
            
            return m_groupsList.First(group => group.Index == index);
        }
        #endregion
        
        #region BUNDLES
        /// <summary>
        /// Same lookup by Index for bundles inside one group, with null when absent.
        /// </summary>
        private SnakeOfferBundleModel GetBundleByIndex(SnakeOfferGroupModel group, int index)
        {
            if (!group.Bundles.Exists(bundle => bundle.Index == index))
            {
                return null;
            }
            
            return group.Bundles.First(bundle => bundle.Index == index);
        }
        #endregion

        #region RANDOM
        private bool IsRandomAvailableForGroup(int groupIndex)
        {
            string key = string.Format(SnakeOfferConst.SNAKE_RANDOM_AVAILABLE_KEY, groupIndex);
            // Stored as 1 or 0 for each group, and an absent key counts as off.
            return m_dataBaseHolder.GameState.GetStateIntValue(key, 0) == 1;
        }

        private void SetRandomAvailableForGroup(int groupIndex, bool value)
        {
            string key = string.Format(SnakeOfferConst.SNAKE_RANDOM_AVAILABLE_KEY, groupIndex);
            m_dataBaseHolder.GameState.SetState(key, value ? 1 : 0);
        }
        #endregion
        #endregion

        #region VISUAL
        /// <summary>
        /// Builds everything one reward cell needs: the icon, the formatted amount, and whether the
        /// reward is time-limited.
        /// </summary>
        public SnakeOfferElementContentPayload ParseRewardVisualData(SnakeOfferRewardModel rewardModel)
        {
            Sprite image = ParseRewardImage(rewardModel.Type);
            string text = ParseRewardText(rewardModel.Type, rewardModel.Count);
            bool isUnlim = CheckForUnlimitedRewardType(rewardModel.Type);

            return new SnakeOfferElementContentPayload(image, text, isUnlim);
        }
        
        /// <summary>
        /// Unlimited variants reuse the icon of their finite counterpart, for example UnlimMagnet
        /// uses the magnet icon, and the payload's isUnlim flag tells them apart. Unknown types
        /// fall back to the crystal icon.
        /// </summary>
        private Sprite ParseRewardImage(ItemRewardType rewardType)
        {
            switch (rewardType)
            {
                case ItemRewardType.Crystal:
                {
                    SpriteAtlas spriteAtlas = ApplicationContainer.Instance.UIController.CrystalIconsSpriteAtlas;
                    return spriteAtlas.GetSprite(m_globalConst.ICON_CRYSTAL_NAME);
                }
                case ItemRewardType.Hint:
                {
                    SpriteAtlas spriteAtlas = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas;
                    return spriteAtlas.GetSprite(m_globalConst.ICON_HINT_NAME);
                }
                case ItemRewardType.WOFFreeSpin:
                {
                    SpriteAtlas spriteAtlas = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas;
                    return spriteAtlas.GetSprite(m_globalConst.ICON_FREE_SPIN_NAME);
                }
                case ItemRewardType.RoyalCrown:
                {
                    SpriteAtlas spriteAtlas = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas;
                    return spriteAtlas.GetSprite(m_globalConst.ICON_ROYAL_REWARD_NAME);
                }
                case ItemRewardType.LineHint:
                {
                    SpriteAtlas spriteAtlas = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas;
                    return spriteAtlas.GetSprite(m_globalConst.ICON_LINEHINT_NAME);
                }
                case ItemRewardType.TimeFreeze:
                {
                    SpriteAtlas spriteAtlas = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas;
                    return spriteAtlas.GetSprite(m_globalConst.ICON_TIMEFREEZE_NAME);
                }
                case ItemRewardType.WildCard:
                {
                    SpriteAtlas spriteAtlas = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas;
                    return spriteAtlas.GetSprite(m_globalConst.ICON_WILDCARD_NAME);
                }
                case ItemRewardType.DoubleScore:
                {
                    SpriteAtlas spriteAtlas = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas;
                    return spriteAtlas.GetSprite(m_globalConst.ICON_DOUBLE_SCORE_NAME);
                }
                case ItemRewardType.AddTime:
                {
                    SpriteAtlas spriteAtlas = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas;
                    return spriteAtlas.GetSprite(m_globalConst.ICON_ADD_TIME_NAME);
                }
                case ItemRewardType.Magnet:
                {
                    SpriteAtlas spriteAtlas = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas;
                    return spriteAtlas.GetSprite(m_globalConst.ICON_MAGNET_NAME);
                }
                case ItemRewardType.UnlimPocketWatch:
                {
                    SpriteAtlas spriteAtlas = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas;
                    return spriteAtlas.GetSprite(m_globalConst.ICON_ADD_TIME_NAME);;
                }
                case ItemRewardType.UnlimDoubleScore:
                {
                    SpriteAtlas spriteAtlas = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas;
                    return spriteAtlas.GetSprite(m_globalConst.ICON_DOUBLE_SCORE_NAME);;
                }
                case ItemRewardType.UnlimWildCard:
                {
                    SpriteAtlas spriteAtlas = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas;
                    return spriteAtlas.GetSprite(m_globalConst.ICON_WILDCARD_NAME);;
                }
                case ItemRewardType.UnlimMagnet:
                {
                    SpriteAtlas spriteAtlas = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas;
                    return spriteAtlas.GetSprite(m_globalConst.ICON_MAGNET_NAME);;
                }
                case ItemRewardType.EnergyPack_1:
                {
                    SpriteAtlas spriteAtlas = ApplicationContainer.Instance.UIController.EnergyIconsSpriteAtlas;
                    return spriteAtlas.GetSprite(m_globalConst.ICON_ENERGYPACK_1_NAME);;
                }
                case ItemRewardType.EnergyPack_2:
                {
                    SpriteAtlas spriteAtlas = ApplicationContainer.Instance.UIController.EnergyIconsSpriteAtlas;
                    return spriteAtlas.GetSprite(m_globalConst.ICON_ENERGYPACK_2_NAME);;
                }
                case ItemRewardType.EnergyPack_3:
                {
                    SpriteAtlas spriteAtlas = ApplicationContainer.Instance.UIController.EnergyIconsSpriteAtlas;
                    return spriteAtlas.GetSprite(m_globalConst.ICON_ENERGYPACK_3_NAME);;
                }
                case ItemRewardType.EnergyPack_4:
                {
                    SpriteAtlas spriteAtlas = ApplicationContainer.Instance.UIController.EnergyIconsSpriteAtlas;
                    return spriteAtlas.GetSprite(m_globalConst.ICON_ENERGYPACK_4_NAME);;
                }
                case ItemRewardType.UnlimitedEnergy:
                {
                    SpriteAtlas spriteAtlas = ApplicationContainer.Instance.UIController.EnergyIconsSpriteAtlas;
                    return spriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_ENERGY_NAME);
                }
                case ItemRewardType.InfiniteHourEnergy:
                {
                    SpriteAtlas spriteAtlas = ApplicationContainer.Instance.UIController.EnergyIconsSpriteAtlas;
                    return spriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_ENERGY_NAME);
                }
                case ItemRewardType.SmallEnergy:
                {
                    SpriteAtlas spriteAtlas = ApplicationContainer.Instance.UIController.EnergyIconsSpriteAtlas;
                    return spriteAtlas.GetSprite(m_globalConst.ICON_ENERGY_NAME);
                }
                default:
                {
                    SpriteAtlas spriteAtlas = ApplicationContainer.Instance.UIController.CrystalIconsSpriteAtlas;
                    return spriteAtlas.GetSprite(m_globalConst.ICON_CRYSTAL_NAME);
                }
            }
        }

        /// <summary>
        /// Crystals show the bare number, time-based types show hours and minutes, and everything
        /// else shows a multiplier such as "x3".
        /// </summary>
        private string ParseRewardText(ItemRewardType type, int count)
        {
            switch (type)
            {
                case ItemRewardType.Crystal:
                    return $"{count}";

                case ItemRewardType.InfiniteHourEnergy:
                case ItemRewardType.UnlimitedEnergy:
                case ItemRewardType.UnlimPocketWatch:
                case ItemRewardType.UnlimDoubleScore:
                case ItemRewardType.UnlimWildCard:
                case ItemRewardType.UnlimMagnet:
                    int minutesInput = count;
                    // The count is read as minutes. For 150 this gives 2 hours and 30 minutes, and
                    // both parts are shown. For 120 only the hours part appears, for 45 only the
                    // minutes part, and 0 yields the minutes part with 0.
                    int minutes = minutesInput >= 60 ? minutesInput % 60 : minutesInput;
                    int hours = minutesInput >= 60 ? minutesInput / 60 : 0;

                    string text = string.Empty;
                    
                    string hoursText = $"{hours} {LocalizationManager.GetTranslation(HOURS_TEXT_LOCALIZATION)}";
                    string minutesText = $"{minutes} {LocalizationManager.GetTranslation(MINUTES_TEXT_LOCALIZATION)}";

                    if (hours > 0 && minutes > 0)
                    {
                        text = hoursText + " " + minutesText;    
                    }
                    else if (hours > 0)
                    {
                        text = hoursText;
                    }
                    else
                    {
                        text = minutesText;
                    }
                    
                    return text;
                default:
                    return $"x{count}";
            }
        }

        /// <summary>
        /// Covers the same six types that ParseRewardText formats as hours and minutes.
        /// </summary>
        private bool CheckForUnlimitedRewardType(ItemRewardType type)
        {
            switch (type)
            {
                case ItemRewardType.UnlimitedEnergy:
                case ItemRewardType.UnlimPocketWatch:
                case ItemRewardType.UnlimDoubleScore:
                case ItemRewardType.UnlimWildCard:
                case ItemRewardType.UnlimMagnet:
                case ItemRewardType.InfiniteHourEnergy:
                    return true;
            }

            return false;
        }
        #endregion
        #region REWARDS
        /// <summary>
        /// Grants a reward right away. Consumable and non-consumable boosts go to different
        /// IncreaseBoostCount overloads, energy packs add count bottles of a fixed size, and
        /// unlimited types pass count straight on as their duration. Types without a case are only
        /// logged and grant nothing.
        /// </summary>
        private void ApplyReward(ItemRewardType rewardType, int count)
        {
            switch (rewardType)
            {
                case ItemRewardType.Crystal:
                    m_dataBaseHolder.Profiles.AddCrystal(count);
                    break;
                case ItemRewardType.Hint:
                    m_dataBaseHolder.Profiles.IncreaseBoostCount(ConsumableLevelBoostType.Hint, count);
                    break;
                case ItemRewardType.LineHint:
                    m_dataBaseHolder.Profiles.IncreaseBoostCount(ConsumableLevelBoostType.LineHint, count);
                    break;
                case ItemRewardType.TimeFreeze:
                    m_dataBaseHolder.Profiles.IncreaseBoostCount(ConsumableLevelBoostType.FreezeTime, count);
                    break;
                case ItemRewardType.DoubleScore:
                    m_dataBaseHolder.Profiles.IncreaseBoostCount(NonConsumableLevelBoostType.DoubleScore, count);
                    break;
                case ItemRewardType.WildCard:
                    m_dataBaseHolder.Profiles.IncreaseBoostCount(NonConsumableLevelBoostType.TrippleWildcard, count);
                    break;
                case ItemRewardType.AddTime:
                    m_dataBaseHolder.Profiles.IncreaseBoostCount(NonConsumableLevelBoostType.AddTime, count);
                    break;
                case ItemRewardType.Magnet:
                    m_dataBaseHolder.Profiles.IncreaseBoostCount(NonConsumableLevelBoostType.Magnet, count);
                    break;
                case ItemRewardType.EnergyPack_1:
                {
                    EnergyBotleType energyBottleType = EnergyBotleType.Energy12;
                    ApplicationContainer.Instance.EnergyService.AddEnergyBotle(energyBottleType, count);
                    break;
                }
                case ItemRewardType.EnergyPack_2:
                {
                    EnergyBotleType energyBottleType = EnergyBotleType.Energy36;
                    ApplicationContainer.Instance.EnergyService.AddEnergyBotle(energyBottleType, count);
                    break;
                }
                case ItemRewardType.EnergyPack_3:
                {
                    EnergyBotleType energyBottleType = EnergyBotleType.Energy60;
                    ApplicationContainer.Instance.EnergyService.AddEnergyBotle(energyBottleType, count);
                    break;
                }
                case ItemRewardType.EnergyPack_4:
                {
                    EnergyBotleType energyBottleType = EnergyBotleType.Energy100;
                    ApplicationContainer.Instance.EnergyService.AddEnergyBotle(energyBottleType, count);
                    break;
                }
                case ItemRewardType.UnlimitedEnergy:
                    ApplicationContainer.Instance.EnergyController.EnergyUnlimActivateInMinutes(count);
                    break;
                case ItemRewardType.UnlimMagnet:
                    ApplicationContainer.Instance.UnlimBoostHub.SetTimeUnlimBoost<IUnlimMagnet>(count);
                    break;
                case ItemRewardType.UnlimDoubleScore:
                    ApplicationContainer.Instance.UnlimBoostHub.SetTimeUnlimBoost<IUnlimDoubleScore>(count);
                    break;
                case ItemRewardType.UnlimPocketWatch:
                    ApplicationContainer.Instance.UnlimBoostHub.SetTimeUnlimBoost<IUnlimAddTime>(count);
                    break;
                case ItemRewardType.UnlimWildCard:
                    ApplicationContainer.Instance.UnlimBoostHub.SetTimeUnlimBoost<IUnlimWildCard>(count);
                    break;
                case ItemRewardType.WOFFreeSpin:
                    m_dataBaseHolder.Profiles.CurrentProfile.FreeSpine += count;
                    break;
                case ItemRewardType.RoyalCrown:
                    ApplicationContainer.Instance.RoyalClubController.RoyalCrownsController.AddCrowns(count);
                    break;
                default:
                    Debug.Log($"MISSING REWARD of type:{rewardType}");
                    break;
            }
        }
        #endregion

        #region TIMER
        /// <summary>
        /// With a duration of 60 and a start at 10:00, a check at 11:00 gives a timeLeft of zero,
        /// so the offer ends and the respawn check runs at once. A stored start that fails to parse
        /// leaves DateTime.MinValue, which makes the elapsed time huge and also ends the offer.
        /// </summary>
        public void CheckLastOffer()
        {
            if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(SnakeOfferConst.SNAKE_START_DATETIME_KEY))
                return;
            
            TimeSpan timeRemainingForShow = TimeSpan.FromMinutes(m_offerDuration);
            TimeSpan timeLeft;
            var dateTimeNow = ApplicationContainer.Instance.NTPDate.DateNow;
            DateTime pushDateStart;
            DateTime.TryParse(ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateStringValue(SnakeOfferConst.SNAKE_START_DATETIME_KEY), 
                CultureInfo.InvariantCulture,
                DateTimeStyles.None,
                out pushDateStart);

            timeLeft = timeRemainingForShow - (dateTimeNow - pushDateStart);

            // A tenth of a second of slack counts nearly expired offers as over.
            if (timeLeft.TotalSeconds < 0.1)
            {
                OnOfferOver();
                if (m_isOfferOver)
                {
                    RestartOfferIfNeeded();
                }
            }
        }

        /// <summary>
        /// Uses the same stored start time and parse fallback as CheckLastOffer, but compares
        /// against the respawn minutes. When it has elapsed, StartNewOffer replaces the offer and
        /// saves.
        /// </summary>
        private void RestartOfferIfNeeded()
        {
            TimeSpan timeRemainingForShow = TimeSpan.FromMinutes(m_offerRespawn);
            TimeSpan timeLeft;
            var dateTimeNow = ApplicationContainer.Instance.NTPDate.DateNow;
            DateTime pushDateStart;
            DateTime.TryParse(ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateStringValue(SnakeOfferConst.SNAKE_START_DATETIME_KEY), 
                CultureInfo.InvariantCulture,
                DateTimeStyles.None,
                out pushDateStart);

            timeLeft = timeRemainingForShow - (dateTimeNow - pushDateStart);
            
            if (timeLeft.TotalSeconds < 0.1)
            {
                StartNewOffer();
            }
        }

        /// <summary>
        /// Returns the time left of the running offer against OfferDuration, and the result goes
        /// negative after expiry because it is not clamped. When no start is stored, as after
        /// StartNewOffer, this call records now as the start, so the first caller begins the
        /// countdown.
        /// </summary>
        public TimeSpan CalculateTimeLeftForRespawn()
        {
            TimeSpan offerTimerDuration = TimeSpan.FromMinutes(OfferDuration);
            TimeSpan timeLeft;
            var dateTimeNow = ApplicationContainer.Instance.NTPDate.DateNow;

            if (m_dataBaseHolder.GameState.HasKey(SnakeOfferConst.SNAKE_START_DATETIME_KEY))
            {
                DateTime offerStartDateTime;
                DateTime.TryParse(m_dataBaseHolder.GameState.GetStateStringValue(SnakeOfferConst.SNAKE_START_DATETIME_KEY),
                    CultureInfo.InvariantCulture,
                    DateTimeStyles.None,
                    out offerStartDateTime);
                timeLeft = offerTimerDuration - (dateTimeNow - offerStartDateTime);
            }
            else
            {
                timeLeft = offerTimerDuration;
                // Written with the invariant culture so the TryParse calls elsewhere in this class
                // read it back the same way.
                m_dataBaseHolder.GameState.SetState(SnakeOfferConst.SNAKE_START_DATETIME_KEY, dateTimeNow.ToString(CultureInfo.InvariantCulture));
            }

            return timeLeft;
        }
        #endregion

        private bool CheckCurrentReward()
        {
            if (CurrentReward == null)
            {
                return false;
            }

            return CurrentReward.ClaimType == SnakeOfferConst.SnakeOfferClaimType.Free;
        }
        
        /// <summary>
        /// Adds the given index and trims only the oldest entry, keeping a window of recent bundles
        /// per group. With a limit of 2, [1,2] plus 3 becomes [2,3].
        /// </summary>
        private void MarkBundleAsUsed(SnakeOfferGroupModel group, int bundleIndex)
        {
            List<int> bundleIndexList = LoadLastUsedBundleIndexesForGroup(group.Index);
            bundleIndexList.Add(bundleIndex);

            if (bundleIndexList.Count > SnakeOfferConst.SNAKE_EXCLUDE_COUNT)
            {
                bundleIndexList.RemoveAt(0);
            }
            
            SaveLastUsedBundleIndexesForGroup(bundleIndexList, group.Index);
        }

        /// <summary>
        /// Only unsubscribes the event handlers; the stored state in GameState is left untouched.
        /// </summary>
        public void Dispose()
        {
            DisposeEvents();
        }

        public void TestService()
        {
            for (int i = 0; i < 1; i++)
            {
                StartNewOffer();
            }
        }
    }
}
