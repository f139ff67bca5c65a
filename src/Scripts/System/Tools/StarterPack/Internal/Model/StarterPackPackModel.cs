/*
 * Plain data holding a pack index and its reward list, which stays null until assigned.
 */
using System;
using System.Collections.Generic;

namespace Scripts.System.Tools.StarterPack.Internal.Model
{
    public class StarterPackPackModel
    {
        public int Index { get; set; }
        public List<StarterPackRewardModel> Rewards { get; set; }
    }
}
