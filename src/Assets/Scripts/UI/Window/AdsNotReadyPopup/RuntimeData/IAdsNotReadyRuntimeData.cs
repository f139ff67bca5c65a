/*
 * Carries only the callback to run when the popup closes.
 */
using System;

namespace Assets.Scripts.UI.Window.AdsNotReadyPopup.RuntimeData
{
    public interface IAdsNotReadyRuntimeData : IDataModel
    {
        Action OnCloseAction { get; }
    }
}
