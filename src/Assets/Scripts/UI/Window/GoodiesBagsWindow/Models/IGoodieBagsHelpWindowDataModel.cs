/*
 * Holds a single settable no-argument callback as window data.
 */
using System;

namespace Assets.Scripts.UI.Window.GoodiesBagsWindow.Models
{
    public interface IGoodieBagsHelpWindowDataModel : IDataModel
    {
        Action OnWindowClosed { get; set; }
    }
}
