/*
 * Carries an integer index and a no-argument callback, both settable, as window data.
 */
using System;

namespace Assets.Scripts.UI.Window.LocationCompleteWindow.RuntimeData
{
    public interface ILocationCompleteRuntimeData : IDataModel
    {
        int CaseIndex { get; set; }
        Action OnCloseAction { get; set; }
    }
}
