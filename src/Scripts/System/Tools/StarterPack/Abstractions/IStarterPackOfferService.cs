/*
 * Starter pack offer contract: generate a pack, read it as CurrentPack, collect its reward and
 * test availability; reward types map to a Sprite or to count-based text.
 */
using Assets.Scripts.System.Application;
using Scripts.System.Tools.StarterPack.Internal.Model;
using UnityEngine;

namespace Scripts.System.Tools.StarterPack.Abstractions
{
    public interface IStarterPackOfferService
    {
        bool IsOfferEnabled { get; }
        StarterPackPackModel CurrentPack { get; }

        void Initialize();

        void GenerateNewPack();
        void CollectCurrentReward();
        bool IsOfferAvailable();

        Sprite ParseRewardImage(ItemRewardType rewardType);
        string ParseRewardText(ItemRewardType rewardType, int count);
        string GetCurrentRewardSkinName();
    }
}
