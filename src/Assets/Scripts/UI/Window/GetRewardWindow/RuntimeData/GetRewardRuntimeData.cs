/*
 * Carries the data handed to the get-reward window: a reward model list that starts empty, a claim
 * type that starts as Rewarded, and a close callback.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Rewards;
using Assets.Scripts.System.Tools;

namespace Assets.Scripts.UI.Window.GetRewardWindow.RuntimeData
{
    public class GetRewardRuntimeData : IGetRewardRuntimeData
    {
        public Action OnWindowCloseAction { get; set; }
        public List<ItemRewardModel> RewardModels { get; set; } = new List<ItemRewardModel>();
        public RewardClaimType RewardClaimType { get; set; } = RewardClaimType.Rewarded;
    }
}
