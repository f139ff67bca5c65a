/*
 * Carries the exit callback the mediator invokes after closing; it may be null.
 */
namespace Scripts.System.Tools.StarterPack.UI.MainPopup.RuntimeData
{
    using Assets.Scripts.UI.Window;

    using global::System;

    public sealed class StarterPackRuntimeData : IStarterPackRuntimeData
    {
        public Action OnExitAction { get; set; }
    }
}
