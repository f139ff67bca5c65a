/*
 * Carries three settable strings and one no-argument callback as window data.
 */
using System;

namespace Assets.Scripts.UI.Window.MessageWindow.Models
{
    public interface IMessageWindowDataModel : IDataModel
    {
        string Message { get; set; }

        string Header { get; set; }

        string ButtonOk { get; set; }

        Action OnOk { get; set; }
    }
}
