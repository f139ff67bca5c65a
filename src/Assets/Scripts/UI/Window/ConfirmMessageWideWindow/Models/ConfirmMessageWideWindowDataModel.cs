/*
 * Holds the header, the message and the confirm and cancel callbacks that the wide confirm
 * window's mediator reads and clears.
 */
using System;

namespace Assets.Scripts.UI.Window.ConfirmMessageWideWindow.Models
{
    public class ConfirmMessageWideWindowDataModel : IConfirmMessageWideWindowDataModel
    {
        public Action ConfirmAction { get; set; }
        public Action CancelAction { get; set; }

        public string Header { get; set; }
        public string Message { get; set; }
    }
}
