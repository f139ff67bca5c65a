/*
 * Holds the callback the main window mediator forwards or invokes on close.
 */
using System;

namespace Assets.Scripts.UI.Window.GoodiesBagsWindow.Models
{
    public class GoodieBagsMainWindowDataModel : IGoodieBagsMainWindowDataModel
    {
        public Action OnWindowClosed { get; set; }
    }
}
