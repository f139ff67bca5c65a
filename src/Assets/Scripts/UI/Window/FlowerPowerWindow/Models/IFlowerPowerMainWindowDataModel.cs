/*
 * Window data with nothing but one settable no-argument callback.
 */
using System;

namespace Assets.Scripts.UI.Window.FlowerPowerWindow.Models
{
    public interface IFlowerPowerMainWindowDataModel : IDataModel
    {
        Action OnWindowClosed { get; set; }
    }
}
