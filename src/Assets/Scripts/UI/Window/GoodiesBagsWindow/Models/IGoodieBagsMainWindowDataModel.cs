/*
 * Window data with nothing but one settable no-argument callback.
 */
using System;

namespace Assets.Scripts.UI.Window.GoodiesBagsWindow.Models
{
    public interface IGoodieBagsMainWindowDataModel : IDataModel
    {
        Action OnWindowClosed { get; set; }
    }
}
