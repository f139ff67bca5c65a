/*
 * Holds the callback the popup runs once it has faded out and closed.
 */
using System;

namespace Assets.Scripts.UI.Window.AdsNotReadyPopup.RuntimeData
{
    public class AdsNotReadyRuntimeData : IAdsNotReadyRuntimeData
    {
        public Action OnCloseAction { get; set; }
    }
}
