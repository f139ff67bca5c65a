/*
 * Reward contract: take the configuration at initialization, then generate the next reward, open
 * its claim window, and apply the current reward.
 */
using Assets.Scripts.System.Tools.MysteryBalloonOffer.Data;

namespace Assets.Scripts.System.Tools.MysteryBalloonOffer.Controller.Abstraction
{
    public interface IMysteryBalloonRewardController
    {
        void Initialize(MysteryBalloonConfigurationData configurationData);
        void GenerateNextReward();
        void TriggerRewardClaimWindow();
        void ApplyCurrentReward();
    }
}
