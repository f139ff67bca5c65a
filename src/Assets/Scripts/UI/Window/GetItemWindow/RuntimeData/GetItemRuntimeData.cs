/*
 * Carries what GetItemMediator reads on setup: the claim type for the label, the ordered reward
 * models, and the main pack sprite, where null hides the main image. OnCloseWindowAction is a
 * settable callback.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Rewards;
using UnityEngine;

namespace Assets.Scripts.UI.Window.GetItemWindow.RuntimeData
{
    public class GetItemRuntimeData : IGetItemRuntimeData
    {
        public RewardClaimType RewardClaimType { get; set; }
        public List<ItemRewardModel>               RewardModels     { get; set; } = new List<ItemRewardModel>();
        public Sprite                              MainPackSprite   { get; set; }
        public Action                              OnCloseWindowAction { get; set; }
    }
}
