/*
 * Decides whether the daily reward offer may show, and turns the calendar's reward types into
 * icons, display text and inventory changes. IsOfferAvailable combines a config flag, the
 * calendar's new-day check, the session count and a level-completion condition cached at
 * initialization. Claiming takes two steps: CollectCurrentReward registers the reward for display
 * at once and queues its effect, and ApplyAllCollectedRewards later runs every queued effect and
 * raises the inventory and energy events. Initialize must run before any claim, since it creates
 * the queue and initializes the calendar, tarot progress and tarot deck controllers in that order.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.DataBase.Models.UnlimBoosters;
using I2.Loc;
using UnityEngine;

namespace Assets.Scripts.System.Tools.DailyRewardOffer
{
    public class DailyRewardOfferController : IDailyRewardOfferController
    {
        #region Fields

        /// <summary>
        /// Localization terms for the unit words that ParseRewardText appends after the hours and
        /// minutes numbers.
        /// </summary>
        private const string HOURS_TEXT_LOCALIZATION = "common/hours_single_text";
        private const string MINUTES_TEXT_LOCALIZATION = "common/minutes_single_text";

        private readonly ITarotProgressController m_tarotProgressController;
        private readonly ITarotDeckController m_tarotDeckController;
        private readonly ICalendarRewardController m_calendarRewardController;
        private readonly FeatureConfigManager m_featureConfigManager;
        private readonly GlobalConst m_globalConst;
        private readonly DataBaseHolder m_dataBaseHolder;

        private bool m_isOfferEnabled;
        /// <summary>
        /// Cached once by InitializeConfiguration. IsOfferAvailable reads this field, not the saved
        /// key, so a key it writes counts only after the next initialization.
        /// </summary>
        private bool m_isOfferConditionReached; 

        /// <summary>
        /// Session count captured at initialization; IsOfferAvailable reads the live count from
        /// GameTimeManager instead.
        /// </summary>
        private int m_sessionsCount;

        /// <summary>
        /// Deferred reward effects, created in Initialize, filled by CollectCurrentReward and
        /// emptied by ApplyAllCollectedRewards.
        /// </summary>
        private List<Action> m_rewardApplyActionList;

        #endregion

        #region Properties

        public ITarotProgressController TarotProgressController => m_tarotProgressController;
        public ITarotDeckController TarotDeckController => m_tarotDeckController;
        public ICalendarRewardController CalendarRewardController => m_calendarRewardController;

        #endregion

        #region Constructors

        /// <summary>
        /// Unlike the calendar controller, this class receives GlobalConst through its constructor.
        /// </summary>
        public DailyRewardOfferController(ITarotProgressController tarotProgressController,
            ITarotDeckController tarotDeckController, ICalendarRewardController calendarRewardController,
            FeatureConfigManager featureConfigManager, GlobalConst globalConst, DataBaseHolder dataBaseHolder)
        {
            m_tarotProgressController = tarotProgressController;
            m_tarotDeckController = tarotDeckController;
            m_calendarRewardController = calendarRewardController;
            m_featureConfigManager = featureConfigManager;
            m_dataBaseHolder = dataBaseHolder;
            m_globalConst = globalConst;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Configuration is read before the sub-controllers initialize, and the calendar controller
        /// loads its bundles and saved state here.
        /// </summary>
        public void Initialize()
        {
            InitializeConfiguration();

            m_calendarRewardController.Initialize();
            m_tarotProgressController.Initialize();
            m_tarotDeckController.Initialize();

            // Created after the sub-controllers, so a claim made before Initialize has no queue to
            // add to.
            m_rewardApplyActionList = new List<Action>();
        }

        /// <summary>
        /// The condition holds when the saved key exists or at least 3 levels are complete. For
        /// example, a player with 2 levels and no key starts with false.
        /// </summary>
        private void InitializeConfiguration()
        {
            m_isOfferEnabled = m_featureConfigManager.Config.DROIsEnabled;
            m_sessionsCount = Singleton<ApplicationContainer>.Instance.GameTimeManager.TotalSessionsCount;
            m_isOfferConditionReached =
                m_dataBaseHolder.GameState.HasKey(m_globalConst.DAILY_CALENDAR_REWARD_CONDITION_REACHED_KEY) ||
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete() >=
                3;
        }

        /// <summary>
        /// All four checks must pass, and isFirstEnter is true once at least one session is
        /// counted. Example: with 2 levels complete and no saved key this returns false but stores
        /// the key, so after the next InitializeConfiguration the condition is met. With 3 levels
        /// it is met from the start.
        /// </summary>
        public bool IsOfferAvailable()
        {
            // IsNewDay only compares dates, so checking availability does not advance the
            // calendar.
            bool isNewDay = m_calendarRewardController.IsNewDay();
            bool isFirstEnter =
                Singleton<ApplicationContainer>.Instance.GameTimeManager.TotalSessionsCount >= 1;
            bool isOfferConditionReached = m_isOfferConditionReached;

            // Written on every call once 2 levels are complete, even when the offer is disabled.
            if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete() >=
                2)
            {
                m_dataBaseHolder.GameState.SetState(m_globalConst.DAILY_CALENDAR_REWARD_CONDITION_REACHED_KEY, 1);
            }

            return m_isOfferEnabled && isNewDay && isFirstEnter && isOfferConditionReached;
        }

        /// <summary>
        /// True only for the five timed types listed. InfiniteHourEnergy, though applied as
        /// minutes, returns false here.
        /// </summary>
        public bool CheckRewardIsUnlim(ItemRewardType rewardType)
        {
            switch (rewardType)
            {
                case ItemRewardType.UnlimMagnet:
                case ItemRewardType.UnlimDoubleScore:
                case ItemRewardType.UnlimitedEnergy:
                case ItemRewardType.UnlimPocketWatch:
                case ItemRewardType.UnlimWildCard:
                    return true;
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// Each type picks its atlas by family: crystals use the crystal atlas; boosters, timed
        /// boosts, free spins and crowns use the booster atlas; energy packs and energy types use
        /// the energy atlas. Any type without a case falls back to the crystal icon rather than
        /// null.
        /// </summary>
        public Sprite GetSpriteFromReward(ItemRewardType rewardType)
        {
            switch (rewardType)
            {
                case ItemRewardType.Crystal:
                    {
                        return Singleton<ApplicationContainer>.Instance.UIController.CrystalIconsSpriteAtlas
                            .GetSprite(m_globalConst.ICON_CRYSTAL_NAME);
                    }
                case ItemRewardType.Hint:
                    {
                        return Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas
                            .GetSprite(m_globalConst.ICON_HINT_NAME);
                    }
                case ItemRewardType.WOFFreeSpin:
                    {
                        return Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas
                            .GetSprite(m_globalConst.ICON_FREE_SPIN_NAME);
                    }
                case ItemRewardType.RoyalCrown:
                    {
                        return Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas
                            .GetSprite(m_globalConst.ICON_ROYAL_REWARD_NAME);
                    }
                case ItemRewardType.LineHint:
                    {
                        return Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas
                            .GetSprite(m_globalConst.ICON_LINEHINT_NAME);
                    }
                case ItemRewardType.TimeFreeze:
                    {
                        return Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas
                            .GetSprite(m_globalConst.ICON_TIMEFREEZE_NAME);
                    }
                case ItemRewardType.WildCard:
                    {
                        return Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas
                            .GetSprite(m_globalConst.ICON_WILDCARD_NAME);
                    }
                case ItemRewardType.DoubleScore:
                    {
                        return Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas
                            .GetSprite(m_globalConst.ICON_DOUBLE_SCORE_NAME);
                    }
                case ItemRewardType.AddTime:
                    {
                        return Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas
                            .GetSprite(m_globalConst.ICON_ADD_TIME_NAME);
                    }
                case ItemRewardType.Magnet:
                    {
                        return Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas
                            .GetSprite(m_globalConst.ICON_MAGNET_NAME);
                    }
                case ItemRewardType.UnlimPocketWatch:
                    {
                        return Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas
                            .GetSprite(m_globalConst.ICON_UNLIM_POCKET_WATCH_NAME);
                    }
                case ItemRewardType.UnlimDoubleScore:
                    {
                        return Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas
                            .GetSprite(m_globalConst.ICON_UNLIM_DOUBLE_SCORE_NAME);
                    }
                case ItemRewardType.UnlimWildCard:
                    {
                        return Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas
                            .GetSprite(m_globalConst.ICON_UNLIM_WILDCARD_NAME);
                    }
                case ItemRewardType.UnlimMagnet:
                    {
                        return Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas
                            .GetSprite(m_globalConst.ICON_UNLIM_MAGNET_NAME);
                    }
                case ItemRewardType.EnergyPack_1:
                    {
                        return Singleton<ApplicationContainer>.Instance.UIController.EnergyIconsSpriteAtlas
                            .GetSprite(m_globalConst.ICON_ENERGYPACK_1_NAME);
                    }
                case ItemRewardType.EnergyPack_2:
                    {
                        return Singleton<ApplicationContainer>.Instance.UIController.EnergyIconsSpriteAtlas
                            .GetSprite(m_globalConst.ICON_ENERGYPACK_2_NAME);
                    }
                case ItemRewardType.EnergyPack_3:
                    {
                        return Singleton<ApplicationContainer>.Instance.UIController.EnergyIconsSpriteAtlas
                            .GetSprite(m_globalConst.ICON_ENERGYPACK_3_NAME);
                    }
                case ItemRewardType.EnergyPack_4:
                    {
                        return Singleton<ApplicationContainer>.Instance.UIController.EnergyIconsSpriteAtlas
                            .GetSprite(m_globalConst.ICON_ENERGYPACK_4_NAME);
                    }
                case ItemRewardType.UnlimitedEnergy:
                    {
                        return Singleton<ApplicationContainer>.Instance.UIController.EnergyIconsSpriteAtlas
                            .GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_UNLIM_ENERGYPACK_NAME);
                    }
                case ItemRewardType.InfiniteHourEnergy:
                    {
                        return Singleton<ApplicationContainer>.Instance.UIController.EnergyIconsSpriteAtlas
                            .GetSprite(Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_ENERGY_IFINITE_BIG_NAME);
                    }
                case ItemRewardType.SmallEnergy:
                    {
                        return Singleton<ApplicationContainer>.Instance.UIController.EnergyIconsSpriteAtlas
                            .GetSprite(m_globalConst.ICON_ENERGY_NAME);
                    }
            }

            return Singleton<ApplicationContainer>.Instance.UIController.CrystalIconsSpriteAtlas
                .GetSprite(m_globalConst.ICON_CRYSTAL_NAME);
        }

        /// <summary>
        /// Timed types turn a count of minutes into hours and minutes, each followed by its
        /// localized word. Every type not listed becomes "x" plus the count.
        /// </summary>
        public string ParseRewardText(ItemRewardType rewardType, int count)
        {
            switch (rewardType)
            {
                // The reward window reads an infinite-hour-energy text as its minutes, so it gets
                // the bare count, as crystals do.
                case ItemRewardType.Crystal:
                case ItemRewardType.InfiniteHourEnergy:
                    {
                        return $"{count}";
                    }
                case ItemRewardType.UnlimMagnet:
                case ItemRewardType.UnlimDoubleScore:
                case ItemRewardType.UnlimitedEnergy:
                case ItemRewardType.UnlimPocketWatch:
                case ItemRewardType.UnlimWildCard:
                    {
                        int min = count;
                        // For non-negative counts both branches reduce to min % 60 and min / 60.
                        // For example, 90 gives 1 hour and 30 minutes, 120 gives 2 hours and 0
                        // minutes, and 45 gives 0 hours and 45 minutes.
                        int minutes = min >= 60 ? min % 60 : min;
                        int hours = min >= 60 ? min / 60 : 0;

                        string resultText = string.Empty;
                        string hoursText =
                            $"{hours} {LocalizationManager.GetTranslation(HOURS_TEXT_LOCALIZATION)}";
                        string minutesText =
                            $"{minutes} {LocalizationManager.GetTranslation(MINUTES_TEXT_LOCALIZATION)}";

                        // A zero part is dropped, but the minutes part stays when both are zero,
                        // so a count of 0 reads "0" plus the minutes word, while 120 reads only
                        // the hours part.
                        if (hours > 0 && minutes > 0)
                        {
                            resultText = hoursText + " " + minutesText;
                        }
                        else if (hours > 0)
                        {
                            resultText = hoursText;
                        }
                        else
                        {
                            resultText = minutesText;
                        }

                        return resultText;
                    }
            }

            // For example, 3 hints read "x3".
            return $"x{count}";
        }

        /// <summary>
        /// The claim handler shows the reward at once, but its effect waits for
        /// ApplyAllCollectedRewards. The lambda captures this call's type and count, so each call
        /// queues its own values.
        /// </summary>
        public void CollectCurrentReward(ItemRewardType rewardType, int rewardCount, Sprite rewardSprite,
            string rewardText)
        {
            m_rewardApplyActionList.Add(() =>
            {
                ApplyReward(rewardType, rewardCount);
            });
            Singleton<ApplicationContainer>.Instance.RewardClaimHandler.RegisterNewReward(rewardType, rewardText);
        }

        /// <summary>
        /// Runs queued effects in claim order, then clears the queue and raises both change events,
        /// even when the queue was empty. If an effect throws, as ApplyReward does for a type it
        /// has no case for, the loop stops and neither Clear nor the events run.
        /// </summary>
        public void ApplyAllCollectedRewards()
        {
            foreach (Action applyAction in m_rewardApplyActionList)
            {
                applyAction?.Invoke();
            }

            m_rewardApplyActionList.Clear();

            // Raised once after all effects, so listeners refresh once per batch rather than once
            // per reward.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnInventoryCounterChanged();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnEnergyValueChanged();
        }

        /// <summary>
        /// Maps each reward type to the service that grants it. Crystals and level boosts go
        /// through Profiles, energy packs become bottles of a matching EnergyBotleType, and timed
        /// boosts are set through UnlimBoostHub for the matching boost interface. Free spins are
        /// added straight to the current profile's counter, and crowns go to the royal club.
        /// </summary>
        private void ApplyReward(ItemRewardType rewardType, int rewardCount)
        {
            switch (rewardType)
            {
                case ItemRewardType.Crystal:
                {
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.AddCrystal(rewardCount);
                    break;
                }
                // Hint, LineHint and TimeFreeze count as consumable boosts, while DoubleScore,
                // WildCard, AddTime and Magnet use the non-consumable boost types.
                case ItemRewardType.Hint:
                {
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.IncreaseBoostCount(
                        ConsumableLevelBoostType.Hint, rewardCount);
                    break;
                }
                case ItemRewardType.LineHint:
                {
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.IncreaseBoostCount(
                        ConsumableLevelBoostType.LineHint, rewardCount);
                    break;
                }
                case ItemRewardType.TimeFreeze:
                {
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.IncreaseBoostCount(
                        ConsumableLevelBoostType.FreezeTime, rewardCount);
                    break;
                }
                case ItemRewardType.DoubleScore:
                {
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.IncreaseBoostCount(
                        NonConsumableLevelBoostType.DoubleScore, rewardCount);
                    break;
                }
                case ItemRewardType.WildCard:
                {
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.IncreaseBoostCount(
                        NonConsumableLevelBoostType.TrippleWildcard, rewardCount);
                    break;
                }
                case ItemRewardType.AddTime:
                {
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.IncreaseBoostCount(
                        NonConsumableLevelBoostType.AddTime, rewardCount);
                    break;
                }
                case ItemRewardType.Magnet:
                {
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.IncreaseBoostCount(
                        NonConsumableLevelBoostType.Magnet, rewardCount);
                    break;
                }
                // Each of the four pack types maps to its own bottle type, and rewardCount is
                // passed as the amount for that type.
                case ItemRewardType.EnergyPack_1:
                {
                    EnergyBotleType energy = EnergyBotleType.Energy12;
                    Singleton<ApplicationContainer>.Instance.EnergyService.AddEnergyBotle(
                        energy, rewardCount);
                    break;
                }
                case ItemRewardType.EnergyPack_2:
                {
                    EnergyBotleType energy = EnergyBotleType.Energy36;
                    Singleton<ApplicationContainer>.Instance.EnergyService.AddEnergyBotle(
                        energy, rewardCount);
                    break;
                }
                case ItemRewardType.EnergyPack_3:
                {
                    EnergyBotleType energy = EnergyBotleType.Energy60;
                    Singleton<ApplicationContainer>.Instance.EnergyService.AddEnergyBotle(
                        energy, rewardCount);
                    break;
                }
                case ItemRewardType.EnergyPack_4:
                {
                    EnergyBotleType energy = EnergyBotleType.Energy100;
                    Singleton<ApplicationContainer>.Instance.EnergyService.AddEnergyBotle(
                        energy, rewardCount);
                    break;
                }
                // Small energy is a number of energy points.
                case ItemRewardType.SmallEnergy:
                {
                    Singleton<ApplicationContainer>.Instance.EnergyController.PurchaseEnergy(rewardCount);
                    break;
                }
                // For unlimited rewards, rewardCount is a length of time in minutes, matching the
                // text built in ParseRewardText (and, for infinite-hour energy, in the reward
                // window).
                case ItemRewardType.UnlimitedEnergy:
                case ItemRewardType.InfiniteHourEnergy:
                {
                    Singleton<ApplicationContainer>.Instance.EnergyController.EnergyUnlimActivateInMinutes(
                        rewardCount);
                    break;
                }
                case ItemRewardType.UnlimMagnet:
                {
                    Singleton<ApplicationContainer>.Instance.UnlimBoostHub
                        .SetTimeUnlimBoost<IUnlimMagnet>(rewardCount);
                    break;
                }
                case ItemRewardType.UnlimDoubleScore:
                {
                    Singleton<ApplicationContainer>.Instance.UnlimBoostHub
                        .SetTimeUnlimBoost<IUnlimDoubleScore>(rewardCount);
                    break;
                }
                // The pocket watch reward sets the IUnlimAddTime boost, so the reward type's name
                // and the boost interface's name differ.
                case ItemRewardType.UnlimPocketWatch:
                {
                    Singleton<ApplicationContainer>.Instance.UnlimBoostHub
                        .SetTimeUnlimBoost<IUnlimAddTime>(rewardCount);
                    break;
                }
                case ItemRewardType.UnlimWildCard:
                {
                    Singleton<ApplicationContainer>.Instance.UnlimBoostHub
                        .SetTimeUnlimBoost<IUnlimWildCard>(rewardCount);
                    break;
                }
                // Adds to the profile field directly instead of through a Profiles method as the
                // boosts do.
                case ItemRewardType.WOFFreeSpin:
                {
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.FreeSpine +=
                        rewardCount;
                    break;
                }
                case ItemRewardType.RoyalCrown:
                {
                    Singleton<ApplicationContainer>.Instance.RoyalClubController.RoyalCrownsController.AddCrowns(
                        rewardCount);
                    break;
                }
                // Any other type has no case here, so applying it throws when the queue is
                // processed.
                default:
                {
                    throw new ArgumentOutOfRangeException();
                }
            }
        }

        #endregion
    }
}
