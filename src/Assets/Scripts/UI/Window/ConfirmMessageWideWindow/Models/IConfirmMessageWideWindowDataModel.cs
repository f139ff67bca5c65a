/*
 * Carries two settable no-argument callbacks and two settable strings for the window that receives
 * them.
 */
using System;

namespace Assets.Scripts.UI.Window.ConfirmMessageWideWindow.Models
{
    public interface IConfirmMessageWideWindowDataModel : IDataModel
    {
        Action ConfirmAction { get; set; }
        Action CancelAction { get; set; }

        string Header { get; set; }
        string Message { get; set; }
    }
}
