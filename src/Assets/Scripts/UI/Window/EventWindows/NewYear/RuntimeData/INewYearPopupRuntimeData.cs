using System;

namespace Assets.Scripts.UI.Window.EventWindows.NewYear.RuntimeData
{
    /// <summary>
    /// Interface to the runtime (local) serialized data used in this window.
    /// </summary>
    public interface INewYearPopupRuntimeData
    {
        /// <summary>
        /// Has a setter, unlike the other runtime data close actions, so it can be assigned after
        /// creation.
        /// </summary>
        Action OnCloseAction { get; set; }
    }
}
