/*
 * Holds a single settable no-argument callback as window data.
 */
using System;

namespace Assets.Scripts.UI.Window.FlowerPowerWindow.Models
{
    public interface IFlowerPowerHelpWindowDataModel : IDataModel
    {
        Action OnWindowClosed { get; set; }
    }
}
