/*
 * Holds the texts for a yes/no dialog's header, message and two buttons, plus one action for each
 * answer.
 */
using System;

namespace Assets.Scripts.UI.Window.YesNoDialog.Models
{
    public interface IYesNoDialogDataModel : IDataModel
    {
        Action OnYes { get; set; }
        Action OnNo { get; set; }
        string Header { get; set; }
        string Message { get; set; }
        string YesBttonText { get; set; }
        string NoButtonText { get; set; }
    }
}
