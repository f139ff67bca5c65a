/*
 * Window data with nothing but one settable no-argument callback.
 */
using System;

namespace Assets.Scripts.UI.Window.Safe_Event.SafeHelpWindow.Model
{
    public interface ISafeHelpWindowDataModel : IDataModel
    {
        Action OnFinishAction { get; set; }
    }
 }
