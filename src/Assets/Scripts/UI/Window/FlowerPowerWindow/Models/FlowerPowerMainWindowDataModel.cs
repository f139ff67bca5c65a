/*
 * Holds a settable OnWindowClosed callback for the flower power main window.
 */
using System;

namespace Assets.Scripts.UI.Window.FlowerPowerWindow.Models
{
    public class FlowerPowerMainWindowDataModel : IFlowerPowerMainWindowDataModel
    {
        public Action OnWindowClosed { get; set; }
    }
}
