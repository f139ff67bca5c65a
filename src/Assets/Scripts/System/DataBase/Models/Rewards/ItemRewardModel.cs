/*
 * Immutable pairing of a reward sprite with its already-localized text, both fixed at
 * construction.
 */
using UnityEngine;

namespace Assets.Scripts.System.DataBase.Models.Rewards
{
	public class ItemRewardModel
	{
		public Sprite RewardImage { get; }
		public string LocalizedRewardText { get; }

		public ItemRewardModel(Sprite rewardImage, string localizedText)
		{
			RewardImage = rewardImage;
			LocalizedRewardText = localizedText;
		}
	}
}
