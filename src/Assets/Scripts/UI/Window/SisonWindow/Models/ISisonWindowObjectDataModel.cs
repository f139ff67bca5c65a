/*
 * Gives the window a panel to host and an action for its close button.
 */
using System;
using Assets.Scripts.UI.Panel;

namespace Assets.Scripts.UI.Window.SisonWindow.Models
{
    public interface ISisonWindowObjectDataModel : IDataModel
    {
        IPanel Panel { get; set; }
        Action OnWindowCloseButtonClick { get; set; }
    }
}
