/*
 * Carries a RewardClaimType, a list of ItemRewardModel entries, a Unity Sprite and a no-argument
 * callback, each settable, to the window that receives it.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Rewards;
using UnityEngine;

namespace Assets.Scripts.UI.Window.GetItemWindow.RuntimeData
{
    public interface IGetItemRuntimeData : IDataModel
    {
        RewardClaimType RewardClaimType { get; set; }
        List<ItemRewardModel> RewardModels { get; set; }
        Sprite MainPackSprite { get; set; }
        Action OnCloseWindowAction { get; set; }
    }
}
