/*
 * Window data model carrying a settable OnCloseAction callback.
 */
using Assets.Scripts.UI.Window;
using System;

namespace Assets.Scripts.System.Tools.FreeCrystalWindow.UI.RuntimeData
{
    public interface IFreeCrystalRuntimeData : IDataModel
    {
        Action OnCloseAction { get; set; }
    }
}
