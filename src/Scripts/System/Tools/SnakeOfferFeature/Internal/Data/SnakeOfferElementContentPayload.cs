/*
 * Immutable reward display data passed to SnakePopupPlateElement.SetUpContent: the sprite, the
 * label text, and whether the unlimited-reward marker is shown.
 */
using UnityEngine;

namespace Scripts.System.Tools.SnakeOfferFeature.Internal.Data
{
    public readonly struct SnakeOfferElementContentPayload
    {
        public readonly Sprite RewardImage;
        public readonly string RewardText;
        public readonly bool IsUnlimReward;

        public SnakeOfferElementContentPayload(Sprite rewardImage, string rewardText, bool isUnlimReward)
        {
            RewardImage = rewardImage;
            RewardText = rewardText;
            IsUnlimReward = isUnlimReward;
        }
    }
}
