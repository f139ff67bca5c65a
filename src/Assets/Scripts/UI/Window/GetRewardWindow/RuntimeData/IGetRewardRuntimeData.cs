/*
 * Carries a no-argument callback, a list of ItemRewardModel entries and a RewardClaimType, like
 * IGetItemRuntimeData without its sprite, though the callback property has a different name.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Rewards;
using Assets.Scripts.System.Tools;

namespace Assets.Scripts.UI.Window.GetRewardWindow.RuntimeData
{
    public interface IGetRewardRuntimeData : IDataModel
    {
        Action OnWindowCloseAction { get; set; }
        List<ItemRewardModel> RewardModels { get; set; }
        RewardClaimType RewardClaimType { get; set; }
    }
}
