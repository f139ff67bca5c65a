/*
 * Carries the message, header, OK label and OK callback for a message window.
 */
using System;

namespace Assets.Scripts.UI.Window.MessageWindow.Models
{
    public class MessageWindowDataModel : IMessageWindowDataModel
    {
        public string Message { get; set; }

        public string Header { get; set; }

        public string ButtonOk { get; set; }

        public Action OnOk { get; set; }
    }
}
