/*
 * Data classes for personal offers. One describes a single offer: its price, rewards, product id
 * and bought flag. The other holds offer settings: event time, first discount and four separate
 * cooldown groups. Both override ToString to give brace-wrapped text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.DataTools.PersonalOffer;
using Assets.Scripts.System.Tools.Purchasing;

namespace Assets.Scripts.System.DataBase.Models.PersonalOffer
{
	[Serializable]
	public class OfferModel
	{
		public PriceData          PriceData;
		public List<RewardData>   RewardsList;
		public ProductID          ProductID;
		public bool               IsBought;

		public override string ToString()
		{
			// Each reward is appended in order as "{ reward : ... }, ", so the text ends with a
			// comma. A null RewardsList makes Aggregate throw.
			string _rewardString = RewardsList.Aggregate(string.Empty ,(current, rewardData) => current + $"{{ reward : {rewardData} }}, ");
			
			return $"{{ PriceData: {PriceData}, RewardsList: {_rewardString}, IsBought: {IsBought}, ProductID: {ProductID}}}";
		}
	}

	public class OfferSettingsModel
	{
		public int              EventTime;
		public int              FirstDiscount;

		public CoolDownData     UnclassifiedCooldown;
		public CoolDownData     MinnowCooldown;
		public CoolDownData     DolphinCooldown;
		public CoolDownData     WhaleCooldown;

		public override string ToString()
		{
			return $"{{ EventTime: {EventTime}, FirstDiscount: {FirstDiscount}, " +
			       $"UnclassifiedCooldown: {UnclassifiedCooldown}, MinnowCooldown: {MinnowCooldown}, " +
			       $"DolphinCooldown: {DolphinCooldown}, WhaleCooldown: {WhaleCooldown} }}";
		}
	}
}
