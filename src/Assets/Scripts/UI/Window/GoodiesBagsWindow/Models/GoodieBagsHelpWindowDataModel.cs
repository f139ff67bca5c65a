/*
 * Holds the callback the help window mediator invokes after closing.
 */
using System;

namespace Assets.Scripts.UI.Window.GoodiesBagsWindow.Models
{
    public class GoodieBagsHelpWindowDataModel : IGoodieBagsHelpWindowDataModel
    {
        public Action OnWindowClosed { get; set; }
    }
}
