/*
 * Carries a bot index and an optional callback to run when finished; both are freely settable.
 */
namespace Assets.Scripts.UI.Window.BotBattlePreviewWindow.RuntimeData
{
    using global::System;

    public class BotBattlePreviewRuntimeData
    {
        // Properties
        public int BotIndex { get; set; }

        public Action OnFinishAction { get; set; }
    }
}
