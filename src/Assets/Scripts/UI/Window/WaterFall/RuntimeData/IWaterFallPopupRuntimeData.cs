/*
 * Waterfall popup runtime data: a close callback and a flag named HasApplierRewardFromMap.
 */
using System;

namespace Assets.Scripts.UI.Window.WaterFall.RuntimeData
{
    public interface IWaterFallPopupRuntimeData : IDataModel
    {
        Action OnCloseAction { get; }
        bool HasApplierRewardFromMap { get; }
    }
}
