/*
 * Holds a settable OnWindowClosed callback for the flower power help window.
 */
using System;

namespace Assets.Scripts.UI.Window.FlowerPowerWindow.Models
{
    public class FlowerPowerHelpWindowDataModel : IFlowerPowerHelpWindowDataModel
    {
        public Action OnWindowClosed { get; set; }
    }
}
