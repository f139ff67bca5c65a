/*
 * Holds per-opening data for the waterfall popup: a settable close callback and the
 * HasApplierRewardFromMap flag.
 */
using System;

namespace Assets.Scripts.UI.Window.WaterFall.RuntimeData
{
    public sealed class WaterFallPopupRuntimeData : IWaterFallPopupRuntimeData
    {
        public Action OnCloseAction { get; set; }
        public bool HasApplierRewardFromMap { get; set; }
    }
}
