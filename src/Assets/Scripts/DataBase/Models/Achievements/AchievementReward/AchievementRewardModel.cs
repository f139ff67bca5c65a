/*
 * Holds one achievement reward, a reward type plus an amount, and turns it into an icon and into a
 * grant on the player's data. GetRewardSprite maps the type to a sprite atlas and an icon name
 * taken from the shared application container. ApplyReward maps the same type to a private helper
 * that adds RewardCount to crystals, booster counts, energy bottles or unlimited-energy minutes.
 * Both methods read the container singleton on every call, so it must be set up before either is
 * used.
 */
using System;
using UnityEngine;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.DataBase.Models.Achievements.AchievementReward
{
    /// <summary>
    /// Serializable lets Unity store the two public fields with an asset or inspector and restore
    /// them.
    /// </summary>
    [Serializable]
    public class AchievementRewardModel
    {
        /// <summary>
        /// Picks both the icon and the grant path; None or any value without a case gives no sprite
        /// and no grant.
        /// </summary>
        public AchievementRewardType AchievementRewardType;
        /// <summary>
        /// Amount that ApplyReward adds, and its unit depends on the type: crystals, booster
        /// charges, bottles, or minutes of unlimited energy.
        /// </summary>
        public int RewardCount;

        /// <summary>
        /// Crystal uses the crystal atlas, the six booster types use the booster atlas, and the two
        /// energy types use the energy atlas. None or any other type returns null, so callers that
        /// show the icon must handle a missing sprite.
        /// </summary>
        public Sprite GetRewardSprite()
        {
            switch (AchievementRewardType)
            {
                case AchievementRewardType.Crystal:
                    return Singleton<ApplicationContainer>.Instance.UIController.CrystalIconsSpriteAtlas.GetSprite(
                        Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_CRYSTAL_NAME);
                case AchievementRewardType.Hint:
                    return Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(
                        Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_HINT_NAME);
                case AchievementRewardType.TripleHint:
                    return Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(
                        Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_LINEHINT_NAME);
                case AchievementRewardType.FreezeTime:
                    return Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(
                        Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_TIMEFREEZE_NAME);
                case AchievementRewardType.WildCard:
                    return Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(
                        Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_WILDCARD_NAME);
                case AchievementRewardType.DoubleScore:
                    return Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(
                        Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_DOUBLE_SCORE_NAME);
                case AchievementRewardType.AddTime:
                    return Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(
                        Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_MAXCOMBO_NAME);
                case AchievementRewardType.Energy12:
                    return Singleton<ApplicationContainer>.Instance.UIController.EnergyIconsSpriteAtlas.GetSprite(
                        Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_ENERGYPACK_1_NAME);
                case AchievementRewardType.UnlimitedEnergy:
                    return Singleton<ApplicationContainer>.Instance.UIController.EnergyIconsSpriteAtlas.GetSprite(
                        Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_ENERGY_IFINITE_BIG_NAME);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Grants on every call: calling twice adds RewardCount twice, because nothing here records
        /// that the reward was claimed. For None or an unlisted type it only logs an error and
        /// changes no data.
        /// </summary>
        public void ApplyReward(string placementName, string achievementID)
        {
            switch (AchievementRewardType)
            {
                case AchievementRewardType.Crystal:
                    ApplyCrystalReward(placementName, achievementID);
                    break;
                case AchievementRewardType.Hint:
                    ApplyConsumableBoosterReward(ConsumableLevelBoostType.Hint, placementName, achievementID);
                    break;
                case AchievementRewardType.TripleHint:
                    ApplyConsumableBoosterReward(ConsumableLevelBoostType.LineHint, placementName, achievementID);
                    break;
                case AchievementRewardType.FreezeTime:
                    ApplyConsumableBoosterReward(ConsumableLevelBoostType.FreezeTime, placementName, achievementID);
                    break;
                case AchievementRewardType.WildCard:
                    ApplyNonConsumableBoosterReward(NonConsumableLevelBoostType.TrippleWildcard, placementName, achievementID);
                    break;
                case AchievementRewardType.DoubleScore:
                    ApplyNonConsumableBoosterReward(NonConsumableLevelBoostType.DoubleScore, placementName, achievementID);
                    break;
                case AchievementRewardType.AddTime:
                    ApplyNonConsumableBoosterReward(NonConsumableLevelBoostType.AddTime, placementName, achievementID);
                    break;
                case AchievementRewardType.Energy12:
                    ApplyEnergyBottleReward(EnergyBotleType.Energy12, 12, placementName, achievementID);
                    break;
                case AchievementRewardType.UnlimitedEnergy:
                    ApplyUnlimitedEnergyReward(placementName, achievementID);
                    break;
                case AchievementRewardType.None:
                default:
                    Debug.LogError("Current type is none or empty");
                    break;
            }
        }

        /// <summary>
        /// Adds RewardCount crystals through the profile store, which is shared with other reward
        /// sources such as the wheel jackpot.
        /// </summary>
        private void ApplyCrystalReward(string placementName, string achievementID)
        {
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.AddCrystal(RewardCount);
        }

        /// <summary>
        /// Read-add-write on the stored count. For example, 3 hints stored and RewardCount 2 stores
        /// 5.
        /// </summary>
        private void ApplyConsumableBoosterReward(ConsumableLevelBoostType boostType, string placementName, string achievementID)
        {
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.SetBoostCount(boostType,
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.GetBoostCount(boostType)
                + RewardCount);
        }

        /// <summary>
        /// Same read-add-write as the consumable path, but through the non-consumable overload of
        /// SetBoostCount, which takes an extra third argument passed here as 0.
        /// </summary>
        private void ApplyNonConsumableBoosterReward(NonConsumableLevelBoostType boostType, string placementName, string achievementID)
        {
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.SetBoostCount(boostType,
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.GetBoostCount(boostType)
                + RewardCount, 0);
        }

        /// <summary>
        /// Adds RewardCount bottles of type Energy12 through the energy service.
        /// </summary>
        private void ApplyEnergyBottleReward(EnergyBotleType energyBottleType, int packEnergyCount, string placementName, string achievementID)
        {
            Singleton<ApplicationContainer>.Instance.EnergyService.AddEnergyBotle(EnergyBotleType.Energy12, RewardCount);
        }

        /// <summary>
        /// RewardCount is the number of minutes passed to EnergyUnlimActivateInMinutes.
        /// </summary>
        private void ApplyUnlimitedEnergyReward(string placementName, string achievementID)
        {
            Singleton<ApplicationContainer>.Instance.EnergyController.EnergyUnlimActivateInMinutes(RewardCount);
        }
    }
}
