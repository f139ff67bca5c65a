/*
 * Exposes only the install button of the warning window.
 */
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.AutoUpdateWindow.WarningWindow.ViewModel
{
    public interface IAutoUpdateWarningViewModel : IViewModel
    {
        Button InstallButton { get; }
    }
}
