/*
 * Plain data for one reward: its item type and a count.
 */
using System;

namespace Scripts.System.Tools.StarterPack.Internal.Model
{
    using Assets.Scripts.System.Application;

    public class StarterPackRewardModel
    {
        public ItemRewardType Type { get; set; }
        public int Count { get; set; }
    }
}
