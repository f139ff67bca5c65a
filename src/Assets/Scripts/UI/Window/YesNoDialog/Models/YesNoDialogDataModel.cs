/*
 * Holds the header, message, button labels, and yes and no callbacks that describe one yes/no
 * dialog.
 */
using System;

namespace Assets.Scripts.UI.Window.YesNoDialog.Models
{
    public class YesNoDialogDataModel : IYesNoDialogDataModel
    {
        public Action OnYes { get; set; }
        public Action OnNo { get; set; }
        public string Header { get; set; }
        public string Message { get; set; }
        public string YesBttonText { get; set; }
        public string NoButtonText { get; set; }
    }
}
