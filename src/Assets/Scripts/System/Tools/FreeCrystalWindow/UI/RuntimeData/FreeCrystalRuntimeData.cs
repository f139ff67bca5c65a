/*
 * Holds the callback that the mediator runs when the window is closed and passes to the reward
 * step when crystals are claimed; it may be left null.
 */
namespace Assets.Scripts.System.Tools.FreeCrystalWindow.UI.RuntimeData
{
    using global::System;
    using Assets.Scripts.UI.Window;
    
    public class FreeCrystalRuntimeData : IFreeCrystalRuntimeData
    {
        public Action OnCloseAction { get; set; }
    }
}
