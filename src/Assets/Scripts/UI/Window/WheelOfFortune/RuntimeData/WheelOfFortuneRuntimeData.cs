/*
 * Mutable holder for whether to open the shop on close and for a close callback.
 */
using System;

namespace Assets.Scripts.UI.Window.WheelOfFortune.RuntimeData
{
    public class WheelOfFortuneRuntimeData : IWheelOfFortuneRuntimeData
    {
        public bool OpenShopOnClose { get; set; }
        public Action OnCloseAction { get; set; }
        
    }
}
