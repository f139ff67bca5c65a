/*
 * Carries one settable callback, OnCloseAction, as popup runtime data.
 */
using System;

namespace Assets.Scripts.UI.Window.EventWindows.NewYear.RuntimeData
{
    public class NewYearPopupRuntimeData : INewYearPopupRuntimeData
    {
        public Action OnCloseAction { get; set; }
    }
}
