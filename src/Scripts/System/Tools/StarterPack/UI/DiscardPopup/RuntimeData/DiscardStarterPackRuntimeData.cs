/*
 * Carries the two callbacks the discard popup's mediator invokes; either may be left null.
 */
namespace Scripts.System.Tools.StarterPack.UI.DiscardPopup.RuntimeData
{
    using Assets.Scripts.UI.Window;

    using global::System;

    public sealed class DiscardStarterPackRuntimeData : IDiscardStarterPackRuntimeData
    {
        public Action OnWatchAdAction { get; set; }
        public Action OnDiscardAction { get; set; }
    }
}
