/*
 * Chooses, grants and persists a starter pack offer. Pack definitions come from an XML config, and
 * the enable flag and level threshold come from the feature config. The current pack index, a
 * short list of recently collected pack indexes and a random-mode flag live in GameState, so they
 * survive restarts. GenerateNewPack steps through the packs in order until it runs past the end,
 * then switches for good to random picks that avoid recent packs; CollectCurrentReward grants
 * every reward of the current pack and records it as used. Initialize must run first, because it
 * loads config and state, subscribes to config re-reads and fills the skin name list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.DataBase.Models.UnlimBoosters;
using Assets.Scripts.System.DataBase.Tools;
using Assets.Scripts.System.Tools;
using ModestTree;
using Newtonsoft.Json;
using Scripts.System.Tools.StarterPack.Abstractions;
using Scripts.System.Tools.StarterPack.Internal.Configuration;
using Scripts.System.Tools.StarterPack.Internal.Model;
using UnityEngine;

namespace Scripts.System.Tools.StarterPack.Implementations
{
    public class StarterPackOfferService : IDisposable, IStarterPackOfferService
    {
        /// <summary>
        /// Skin names are returned and stored exactly as written here, mixed case included.
        /// </summary>
        private const string GREEN_REWARD_SKIN_NAME = "Green";
        private const string BLUE_REWARD_SKIN_NAME = "blue";
        private const string PINK_REWARD_SKIN_NAME = "pink";
        private const string PURPLE_REWARD_SKIN_NAME = "violet";
        private const string RED_REWARD_SKIN_NAME = "red";

        /// <summary>
        /// Localization keys whose translations follow the hour and minute numbers in
        /// ParseRewardText.
        /// </summary>
        private const string HOURS_TEXT_LOCALIZATION = "common/hours_single_text";
        private const string MINUTES_TEXT_LOCALIZATION = "common/minutes_single_text";

        /// <summary>
        /// Name passed to GetFileXmlPath to locate the pack XML.
        /// </summary>
        private const string CONFIG_NAME = "starter_pack_offer";

        private readonly DataBaseHolder m_dataBaseHolder;
        private readonly FeatureConfigManager m_featureConfigManager;
        private readonly FileManager m_fileManager;
        private readonly EventHolder m_eventHolder;
        private readonly GlobalConst m_globalConst;

        /// <summary>
        /// Both are reread from the feature config on every InitializeRoutine, so they follow
        /// config re-reads.
        /// </summary>
        private int m_offerAfterLevel;
        private bool m_isOfferEnabled;

        /// <summary>
        /// Pack definitions in XML order, replaced as a whole on each re-read.
        /// </summary>
        private List<StarterPackPackModel> m_packsList = new();
        /// <summary>
        /// Position in m_packsList of the offered pack; it is -1 until LoadData runs, and
        /// CurrentPack indexes the list with it directly.
        /// </summary>
        private int m_currentPackIndex = -1;
        /// <summary>
        /// Index values of recently collected packs, oldest first, capped at
        /// STARTER_PACK_EXCLUDE_COUNT; random picks skip these.
        /// </summary>
        private List<int> m_lastCollectedPackIndexes = new();
        /// <summary>
        /// Null until RegisterRewardColors runs inside Initialize.
        /// </summary>
        private IReadOnlyList<string> m_rewardSkinNames;

        public bool IsOfferEnabled => m_isOfferEnabled;
        public StarterPackPackModel CurrentPack => m_packsList[m_currentPackIndex];

        public StarterPackOfferService(DataBaseHolder dataBaseHolder,
            FeatureConfigManager featureConfigManager,
            FileManager fileManager,
            EventHolder eventHolder, GlobalConst globalConst)
        {
            m_dataBaseHolder = dataBaseHolder;
            m_featureConfigManager = featureConfigManager;
            m_fileManager = fileManager;
            m_eventHolder = eventHolder;
            m_globalConst = globalConst;
        }

        public void Initialize()
        {
            // Unsubscribing first keeps a repeated Initialize from attaching InitializeRoutine to
            // the re-read event twice.
            DisposeEvents();
            InitEvents();

            InitializeRoutine();
            RegisterRewardColors();
        }

        private void InitializeRoutine()
        {
            // Config loads before saved state; because LoadData overwrites the in-memory index,
            // every re-read also resets it to the saved value.
            InitializeConfiguration();
            LoadData();
            // Once the shown key exists, OnMapActive is called on the event holder on every load
            // and every re-read.
            if (m_dataBaseHolder.GameState.HasKey(StarterPackConst.STARTER_PACK_SHOWN_KEY))
            {
                m_eventHolder.OnMapActive();
            }
        }

        private void InitializeConfiguration()
        {
            string filePath = m_featureConfigManager.GetFileXmlPath(CONFIG_NAME, false);
            m_packsList = m_fileManager.ReadXMLStarterPackOffer(filePath);

            m_offerAfterLevel = m_featureConfigManager.Config.SPOStartAfterLevel;
            m_isOfferEnabled = m_featureConfigManager.Config.SPOIsEnabled;
        }

        private void InitEvents()
        {
            // InitializeRoutine reruns on each XML re-read, reloading config and saved state but
            // not the skin names.
            m_eventHolder.OnReReadXMLEvent += InitializeRoutine;
        }

        private void DisposeEvents()
        {
            if (m_eventHolder != null)
                m_eventHolder.OnReReadXMLEvent -= InitializeRoutine;
        }

        public void GenerateNewPack()
        {
            // On the first call no index has been saved yet, so the index from LoadData (default
            // 0) is persisted as is, and the first pack becomes the offer without advancing.
            if (!m_dataBaseHolder.GameState.HasKey(StarterPackConst.STARTER_PACK_INDEX_KEY))
            {
                SaveData();
                return;
            }

            // In sequential mode the index advances by one. Example with 3 packs: saved index 2
            // becomes 3, which is past the end, so random mode is switched on and this same call
            // already picks at random.
            bool isRandomAvailable = IsRandomAvailable();
            if (!isRandomAvailable)
            {
                m_currentPackIndex++;
                if (m_currentPackIndex >= m_packsList.Count)
                {
                    isRandomAvailable = true;
                    // The flag is persisted, so every later call skips sequential stepping.
                    SetRandomAvailable(true);
                }
            }

            if (isRandomAvailable)
            {
                m_currentPackIndex = GetRandomPackIndex();
            }

            // Persists both the index and the exclusion list.
            SaveData();
        }

        private int GetRandomPackIndex()
        {
            int randomIndex = -1;
            do
            {
                // Random.Range with int bounds excludes the upper bound, so results lie in 0 to
                // Count-1; the loop retries until the result is not among the recent collected
                // indexes.
                randomIndex = UnityEngine.Random.Range(0, m_packsList.Count);
            } while (m_lastCollectedPackIndexes.Contains(randomIndex));

            return randomIndex;
        }

        public void CollectCurrentReward()
        {
            // Rewards are granted first; only then is the pack recorded as used and the state
            // saved.
            foreach (StarterPackRewardModel reward in CurrentPack.Rewards)
            {
                ApplyReward(reward.Type, reward.Count);
            }

            MarkPackAsUsed();
            SaveData();
        }

        private void MarkPackAsUsed()
        {
            // Records the pack's own Index value, not m_currentPackIndex.
            m_lastCollectedPackIndexes.Add(CurrentPack.Index);
            // Example with a cap of 2: [4, 1] plus 7 becomes [4, 1, 7], then the oldest entry is
            // dropped, leaving [1, 7].
            if (m_lastCollectedPackIndexes.Count > StarterPackConst.STARTER_PACK_EXCLUDE_COUNT)
            {
                m_lastCollectedPackIndexes.RemoveAt(0);
            }
        }

        public bool IsOfferAvailable()
        {
            // A user counts as fresh only with zero recorded sessions.
            bool isFreshUser = Singleton<ApplicationContainer>.Instance.GameTimeManager.TotalSessionsCount < 1;
            bool isEnoughLevelPassed = m_dataBaseHolder.LevelDataController.GetLevelCountComplete() >= m_offerAfterLevel;
            // An enabled offer is available once enough levels are complete, or at any level to a
            // user with at least one session. Example: threshold 5, 2 levels done and 0 sessions
            // gives false, while the same user with 1 session gets true.
            return m_isOfferEnabled && (isEnoughLevelPassed || !isFreshUser);
        }

        //DATA
        private void LoadData()
        {
            // Defaults to 0 when no index was saved, so the first pack is the starting point.
            m_currentPackIndex = m_dataBaseHolder.GameState.GetStateIntValue(StarterPackConst.STARTER_PACK_INDEX_KEY, 0);
            // Without a saved list, the in-memory list is kept as it is; it is empty at
            // construction.
            if (m_dataBaseHolder.GameState.HasKey(StarterPackConst.STARTER_PACK_LAST_USED_INDEXES_KEY))
            {
                string lastUsedIndexesRaw =
                    m_dataBaseHolder.GameState.GetStateStringValue(
                        StarterPackConst.STARTER_PACK_LAST_USED_INDEXES_KEY);
                m_lastCollectedPackIndexes = JsonConvert.DeserializeObject<List<int>>(lastUsedIndexesRaw);
            }
        }

        private void SaveData()
        {
            // The index is stored as an int and the list as a JSON array string such as [1,7].
            m_dataBaseHolder.GameState.SetState(StarterPackConst.STARTER_PACK_INDEX_KEY, m_currentPackIndex);

            string indexesRaw = JsonConvert.SerializeObject(m_lastCollectedPackIndexes);
            m_dataBaseHolder.GameState.SetState(StarterPackConst.STARTER_PACK_LAST_USED_INDEXES_KEY, indexesRaw);
        }

        private bool IsRandomAvailable()
        {
            // Random mode is a persisted int flag: 1 means on, and a missing key or any other
            // value means off.
            return m_dataBaseHolder.GameState.GetStateIntValue(StarterPackConst.STARTER_PACK_RANDOM_AVAILABLE_KEY, 0) ==
                   1;
        }

        private void SetRandomAvailable(bool value)
        {
            m_dataBaseHolder.GameState.SetState(StarterPackConst.STARTER_PACK_RANDOM_AVAILABLE_KEY,
                value ? 1 : 0);
        }

        #region Utils

        /// <summary>
        /// Maps a reward type to its icon: crystals and energy items come from their own atlases,
        /// the rest from the booster atlas. Any type without a case, UnlimimtedLife included, falls
        /// back to the crystal icon.
        /// </summary>
        public Sprite ParseRewardImage(ItemRewardType rewardType)
        {
            switch (rewardType)
            {
                case ItemRewardType.Crystal:
                    return Singleton<ApplicationContainer>.Instance.UIController.CrystalIconsSpriteAtlas
                        .GetSprite(m_globalConst.ICON_CRYSTAL_NAME);
                case ItemRewardType.Hint:
                    return Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas
                        .GetSprite(m_globalConst.ICON_HINT_NAME);
                case ItemRewardType.WOFFreeSpin:
                    return Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas
                        .GetSprite(m_globalConst.ICON_FREE_SPIN_NAME);
                case ItemRewardType.RoyalCrown:
                    return Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas
                        .GetSprite(m_globalConst.ICON_ROYAL_REWARD_NAME);
                case ItemRewardType.LineHint:
                    return Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas
                        .GetSprite(m_globalConst.ICON_LINEHINT_NAME);
                case ItemRewardType.TimeFreeze:
                    return Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas
                        .GetSprite(m_globalConst.ICON_TIMEFREEZE_NAME);
                case ItemRewardType.WildCard:
                    return Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas
                        .GetSprite(m_globalConst.ICON_WILDCARD_NAME);
                case ItemRewardType.DoubleScore:
                    return Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas
                        .GetSprite(m_globalConst.ICON_DOUBLE_SCORE_NAME);
                case ItemRewardType.AddTime:
                    return Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas
                        .GetSprite(m_globalConst.ICON_ADD_TIME_NAME);
                case ItemRewardType.Magnet:
                    return Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas
                        .GetSprite(m_globalConst.ICON_MAGNET_NAME);
                case ItemRewardType.UnlimPocketWatch:
                    return Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas
                        .GetSprite(m_globalConst.ICON_UNLIM_POCKET_WATCH_NAME);
                case ItemRewardType.UnlimDoubleScore:
                    return Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas
                        .GetSprite(m_globalConst.ICON_UNLIM_DOUBLE_SCORE_NAME);
                case ItemRewardType.UnlimWildCard:
                    return Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas
                        .GetSprite(m_globalConst.ICON_UNLIM_WILDCARD_NAME);
                case ItemRewardType.UnlimMagnet:
                    return Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas
                        .GetSprite(m_globalConst.ICON_UNLIM_MAGNET_NAME);
                case ItemRewardType.EnergyPack_1:
                    return Singleton<ApplicationContainer>.Instance.UIController.EnergyIconsSpriteAtlas
                        .GetSprite(m_globalConst.ICON_ENERGYPACK_1_NAME);
                case ItemRewardType.EnergyPack_2:
                    return Singleton<ApplicationContainer>.Instance.UIController.EnergyIconsSpriteAtlas
                        .GetSprite(m_globalConst.ICON_ENERGYPACK_2_NAME);
                case ItemRewardType.EnergyPack_3:
                    return Singleton<ApplicationContainer>.Instance.UIController.EnergyIconsSpriteAtlas
                        .GetSprite(m_globalConst.ICON_ENERGYPACK_3_NAME);
                case ItemRewardType.EnergyPack_4:
                    return Singleton<ApplicationContainer>.Instance.UIController.EnergyIconsSpriteAtlas
                        .GetSprite(m_globalConst.ICON_ENERGYPACK_4_NAME);
                case ItemRewardType.UnlimitedEnergy:
                    return Singleton<ApplicationContainer>.Instance.UIController.EnergyIconsSpriteAtlas
                        .GetSprite(m_globalConst.ICON_UNLIM_ENERGYPACK_NAME);
                case ItemRewardType.InfiniteHourEnergy:
                    return Singleton<ApplicationContainer>.Instance.UIController.EnergyIconsSpriteAtlas
                        .GetSprite(m_globalConst.ICON_ENERGY_IFINITE_BIG_NAME);
                case ItemRewardType.SmallEnergy:
                    return Singleton<ApplicationContainer>.Instance.UIController.EnergyIconsSpriteAtlas
                        .GetSprite(m_globalConst.ICON_ENERGY_NAME);
                default:
                    return Singleton<ApplicationContainer>.Instance.UIController.CrystalIconsSpriteAtlas
                        .GetSprite(m_globalConst.ICON_CRYSTAL_NAME);
            }
        }

        public string ParseRewardText(ItemRewardType rewardType, int count)
        {
            switch (rewardType)
            {
                case ItemRewardType.Crystal:
                    // Crystals show the bare number, unlimited boosts treat count as minutes, and
                    // every other type shows an x prefix, for example x3.
                    return $"{count}";
                case ItemRewardType.UnlimimtedLife:
                case ItemRewardType.UnlimPocketWatch:
                case ItemRewardType.UnlimDoubleScore:
                case ItemRewardType.UnlimWildCard:
                case ItemRewardType.UnlimMagnet:
                case ItemRewardType.UnlimitedEnergy:
                    int minutesCount2 = count;

                    // Splits minutes into hours and remainder: 90 gives 1 and 30, 120 gives 2 and
                    // 0, 45 gives 0 and 45.
                    int leftMinutes2 = minutesCount2 >= 60 ? minutesCount2 % 60 : minutesCount2;
                    int hours2 = minutesCount2 >= 60 ? minutesCount2 / 60 : 0;
                    string fullUnlimText = string.Empty;

                    var hoursTextUnlim = $"{hours2} {I2.Loc.LocalizationManager.GetTranslation(HOURS_TEXT_LOCALIZATION)}";
                    var minutesTextUnlim =
                        $"{leftMinutes2} {I2.Loc.LocalizationManager.GetTranslation(MINUTES_TEXT_LOCALIZATION)}";

                    // Zero parts are dropped: 90 yields both texts, 120 only the hours text, 45
                    // only the minutes text; 0 yields the minutes text with 0, since no branch
                    // drops both parts.
                    if (hours2 > 0 && leftMinutes2 > 0)
                    {
                        fullUnlimText = $"{hoursTextUnlim} {minutesTextUnlim}";
                    }
                    else if (hours2 > 0)
                    {
                        fullUnlimText = hoursTextUnlim;
                    }
                    else
                    {
                        fullUnlimText = minutesTextUnlim;
                    }

                    return fullUnlimText;
                default:
                    return $"x{count}";
            }
        }

        /// <summary>
        /// Grants count units of one reward: profile counters for crystals and boosters, energy
        /// bottles by pack size, timed unlimited boosts, free spins and crowns. Any type without a
        /// case is only logged and grants nothing.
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
                    // Each energy pack type maps to one fixed bottle type, and count is passed
                    // through unchanged.
                    var bundle1 = EnergyBotleType.Energy12;
                    Singleton<ApplicationContainer>.Instance.EnergyService.AddEnergyBotle(bundle1, count);
                    break;
                case ItemRewardType.EnergyPack_2:
                    var bundle2 = EnergyBotleType.Energy36;
                    Singleton<ApplicationContainer>.Instance.EnergyService.AddEnergyBotle(bundle2, count);
                    break;
                case ItemRewardType.EnergyPack_3:
                    var bundle3 = EnergyBotleType.Energy60;
                    Singleton<ApplicationContainer>.Instance.EnergyService.AddEnergyBotle(bundle3, count);
                    break;
                case ItemRewardType.EnergyPack_4:
                    var bundle4 = EnergyBotleType.Energy100;
                    Singleton<ApplicationContainer>.Instance.EnergyService.AddEnergyBotle(bundle4, count);
                    break;
                case ItemRewardType.UnlimMagnet:
                    Singleton<ApplicationContainer>.Instance.UnlimBoostHub.SetTimeUnlimBoost<IUnlimMagnet>(count);
                    break;
                case ItemRewardType.UnlimDoubleScore:
                    Singleton<ApplicationContainer>.Instance.UnlimBoostHub.SetTimeUnlimBoost<IUnlimDoubleScore>(count);
                    break;
                case ItemRewardType.UnlimPocketWatch:
                    // Pocket watch rewards set the add-time unlimited boost.
                    Singleton<ApplicationContainer>.Instance.UnlimBoostHub.SetTimeUnlimBoost<IUnlimAddTime>(count);
                    break;
                case ItemRewardType.UnlimWildCard:
                    Singleton<ApplicationContainer>.Instance.UnlimBoostHub.SetTimeUnlimBoost<IUnlimWildCard>(count);
                    break;
                case ItemRewardType.WOFFreeSpin:
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.FreeSpine += count;
                    break;
                case ItemRewardType.RoyalCrown:
                    Singleton<ApplicationContainer>.Instance.RoyalClubController.RoyalCrownsController.AddCrowns(count);
                    break;
                default:
                    Debug.Log($"MISSING REWARD of type:{rewardType}");
                    break;
            }
        }

        #endregion

        public void Dispose()
        {
            // Goes through DisposeEvents, which checks the event holder for null first.
            DisposeEvents();
        }

        private void TestService()
        {
            for (int i = 0; i < 100; i++)
            {
                GenerateNewPack();
                MarkPackAsUsed();
                Debug.Log(
                    $"[StarterPackService] New offer. Pack {CurrentPack.Index} Rewards Count: {CurrentPack.Rewards.Count}. Used: {JsonConvert.SerializeObject(m_lastCollectedPackIndexes)}");
            }
        }

        /// <summary>
        /// Picks the skin for the reward view. With nothing stored, it stores and returns red;
        /// otherwise it removes the stored name from the five candidates and picks one of the rest
        /// at random, so the result differs from the previous one. Example: stored blue leaves
        /// Green, red, pink and violet. That path needs Initialize to have filled
        /// m_rewardSkinNames.
        /// </summary>
        public string GetCurrentRewardSkinName()
        {
            string storedName =
                m_dataBaseHolder.GameState.GetStateStringValue(StarterPackConst.STARTER_PACK_LAST_SKIN_NAME_KEY);

            if (storedName.IsEmpty())
            {
                m_dataBaseHolder.GameState.SetState(StarterPackConst.STARTER_PACK_LAST_SKIN_NAME_KEY, RED_REWARD_SKIN_NAME);
                return RED_REWARD_SKIN_NAME;
            }

            List<string> availableNames = m_rewardSkinNames.ToList();
            if (storedName != string.Empty)
            {
                availableNames.Remove(storedName);
            }

            string newName = availableNames[UnityEngine.Random.Range(0, availableNames.Count)];
            m_dataBaseHolder.GameState.SetState(StarterPackConst.STARTER_PACK_LAST_SKIN_NAME_KEY, newName);

            return newName;
        }

        private void RegisterRewardColors()
        {
            // The order here only decides which name each Random.Range result selects.
            m_rewardSkinNames = new List<string>()
            {
                GREEN_REWARD_SKIN_NAME,
                BLUE_REWARD_SKIN_NAME,
                RED_REWARD_SKIN_NAME,
                PINK_REWARD_SKIN_NAME,
                PURPLE_REWARD_SKIN_NAME,
            };
        }
    }
}
