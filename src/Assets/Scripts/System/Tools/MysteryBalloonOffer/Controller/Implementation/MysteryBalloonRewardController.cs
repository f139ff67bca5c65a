/*
 * Chooses, shows and grants mystery-balloon rewards. Initialize supplies the configuration, and
 * GenerateNextReward then picks the current reward. While no offer is completed it uses the
 * guaranteed first reward; afterwards it makes a weighted random pick and records it with the
 * progress controller so the next draw can avoid repeating it. TriggerRewardClaimWindow displays
 * the current reward, and ApplyCurrentReward counts the offer as completed and grants the reward,
 * so both need GenerateNextReward to have run.
 */
namespace Assets.Scripts.System.Tools.MysteryBalloonOffer.Controller.Implementation
{
    using global::System;
    using global::System.Collections.Generic;
    using Abstraction;
    using Application;
    using DataBase;
    using Data;

    public sealed class MysteryBalloonRewardController : IMysteryBalloonRewardController
    {
        /// <summary>
        /// Drop rates are stored as percentages; dividing by this turns 25 into 0.25 so they
        /// compare with the 0-to-1 range of NextDouble.
        /// </summary>
        private const float HUNDRED_PERCENT_VALUE = 100.0f;

        private readonly IMysteryBalloonProgressController m_progressController;
        private readonly DataBaseHolder m_dataBaseHolder;

        /// <summary>
        /// One Random instance lives as long as the controller, so successive draws come from a
        /// single sequence.
        /// </summary>
        private readonly global::System.Random m_randomizer = new();

        private MysteryBalloonConfigurationData m_configurationData;
        /// <summary>
        /// Set by GenerateNextReward and read by the claim window and ApplyCurrentReward; it is
        /// null until the first generation.
        /// </summary>
        private MysteryBalloonRewardData m_currentRewardData;

        public MysteryBalloonRewardController(IMysteryBalloonProgressController progressController, DataBaseHolder dataBaseHolder)
        {
            m_progressController = progressController;
            m_dataBaseHolder = dataBaseHolder;
        }

        public void Initialize(MysteryBalloonConfigurationData configurationData)
        {
            m_configurationData = configurationData;
        }

        public void GenerateNextReward()
        {
            int completedOffersCount = m_progressController.GetCompletedOffersCount();
            // Zero completed offers, or a negative count, gives the fixed first reward, and this
            // path does not record it as the previous reward.
            if (completedOffersCount <= 0)
            {
                m_currentRewardData = m_configurationData.FirstGuaranteedReward;
                return;
            }

            m_currentRewardData = GenerateRandomReward();
            m_progressController.SetNewPreviousRewards(m_currentRewardData);
        }

        public void TriggerRewardClaimWindow()
        {
            // The count is passed as text, so a reward of 3 hints registers "3".
            ApplicationContainer.Instance.RewardClaimHandler.RegisterNewReward(m_currentRewardData.RewardType, m_currentRewardData.RewardCount.ToString());
            ApplicationContainer.Instance.RewardClaimHandler.DisplayRewards(RewardClaimType.Rewarded, null);
        }

        public void ApplyCurrentReward()
        {
            // The completed count rises before the reward is granted, so the next
            // GenerateNextReward moves off the guaranteed first reward.
            m_progressController.IncreaseCompletedOffersCount();
            switch (m_currentRewardData.RewardType)
            {
                case ItemRewardType.Crystal:
                    m_dataBaseHolder.Profiles.AddCrystal(m_currentRewardData.RewardCount);
                    break;
                case ItemRewardType.Hint:
                    m_dataBaseHolder.Profiles.IncreaseBoostCount(ConsumableLevelBoostType.Hint, m_currentRewardData.RewardCount);
                    break;
                case ItemRewardType.LineHint:
                    m_dataBaseHolder.Profiles.IncreaseBoostCount(ConsumableLevelBoostType.LineHint, m_currentRewardData.RewardCount);
                    break;
                case ItemRewardType.TimeFreeze:
                    m_dataBaseHolder.Profiles.IncreaseBoostCount(ConsumableLevelBoostType.FreezeTime, m_currentRewardData.RewardCount);
                    break;
                case ItemRewardType.DoubleScore:
                    m_dataBaseHolder.Profiles.IncreaseBoostCount(NonConsumableLevelBoostType.DoubleScore, m_currentRewardData.RewardCount);
                    break;
                case ItemRewardType.WildCard:
                    m_dataBaseHolder.Profiles.IncreaseBoostCount(NonConsumableLevelBoostType.TrippleWildcard, m_currentRewardData.RewardCount);
                    break;
                case ItemRewardType.AddTime:
                    m_dataBaseHolder.Profiles.IncreaseBoostCount(NonConsumableLevelBoostType.AddTime, m_currentRewardData.RewardCount);
                    break;
                case ItemRewardType.Magnet:
                    m_dataBaseHolder.Profiles.IncreaseBoostCount(NonConsumableLevelBoostType.Magnet, m_currentRewardData.RewardCount);
                    break;
                case ItemRewardType.EnergyPack_1:
                {
                    // Each energy pack maps to one bottle type, from EnergyPack_1 as Energy12 up
                    // to EnergyPack_4 as Energy100, with the reward count passed along.
                    EnergyBotleType energyBotleType = EnergyBotleType.Energy12;
                    ApplicationContainer.Instance.EnergyService.AddEnergyBotle(energyBotleType, m_currentRewardData.RewardCount);
                    break;
                }
                case ItemRewardType.EnergyPack_2:
                {
                    EnergyBotleType energyBotleType = EnergyBotleType.Energy36;
                    ApplicationContainer.Instance.EnergyService.AddEnergyBotle(energyBotleType, m_currentRewardData.RewardCount);
                    break;
                }
                case ItemRewardType.EnergyPack_3:
                {
                    EnergyBotleType energyBotleType = EnergyBotleType.Energy60;
                    ApplicationContainer.Instance.EnergyService.AddEnergyBotle(energyBotleType, m_currentRewardData.RewardCount);
                    break;
                }
                case ItemRewardType.EnergyPack_4:
                {
                    EnergyBotleType energyBotleType = EnergyBotleType.Energy100;
                    ApplicationContainer.Instance.EnergyService.AddEnergyBotle(energyBotleType, m_currentRewardData.RewardCount);
                    break;
                }
                default :
                    // Any reward type without a case here throws, after the completed count has
                    // already been increased.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private MysteryBalloonRewardData GenerateRandomReward()
        {
            // One drop rate per configured reward, kept in the same order so a cumulative index
            // maps straight back to its reward.
            List<float> percentages = new List<float>(m_configurationData.MysteryBalloonRewardsData.Count);

            foreach (MysteryBalloonRewardData currentRewardData in m_configurationData.MysteryBalloonRewardsData)
            {
                percentages.Add(currentRewardData.DropRateInPercent);
            }

            List<float> cumulativeProbabilities = CalculateCumulativeProbabilities(percentages);
            int currentRewardIndex = -1;

            // NextDouble gives a value from 0 up to but not including 1, and the first cumulative
            // bound at or above it wins. With rates 50, 30 and 20 the bounds are 0.5, 0.8 and 1.0,
            // so 0.65 picks index 1 and exactly 0.5 picks index 0.
            float randomRewardValue = (float)m_randomizer.NextDouble();
            for (int index = 0; index < cumulativeProbabilities.Count; index++)
            {
                if (randomRewardValue <= cumulativeProbabilities[index])
                {
                    currentRewardIndex = index;
                    break;
                }
            }

            // A pick matching the previous reward in both type and count is swapped for the next
            // reward in the list, wrapping from the last to index 0. With three rewards, a repeat
            // at index 2 becomes index 0, and the replacement is not checked again.
            if (m_configurationData.MysteryBalloonRewardsData[currentRewardIndex].RewardType == m_progressController.GetPreviousReward().RewardType &&
                m_configurationData.MysteryBalloonRewardsData[currentRewardIndex].RewardCount == m_progressController.GetPreviousReward().RewardCount)
            {
                if (currentRewardIndex >= m_configurationData.MysteryBalloonRewardsData.Count - 1)
                {
                    currentRewardIndex = 0;
                }
                else
                {
                    currentRewardIndex++;
                }
            }

            return m_configurationData.MysteryBalloonRewardsData[currentRewardIndex];
        }

        private List<float> CalculateCumulativeProbabilities(List<float> percentages)
        {
            // Running total of the rates as fractions, so each entry is the upper bound of its
            // reward's slice of the 0-to-1 range.
            List<float> cumulativeProbabilities = new(percentages.Count);
            float totalPercentage = 0;

            foreach (var percentage in percentages)
            {
                totalPercentage += percentage / HUNDRED_PERCENT_VALUE;
                cumulativeProbabilities.Add(totalPercentage);
            }

            return cumulativeProbabilities;
        }
    }
}
