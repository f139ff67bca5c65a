/*
 * Info window that, each time it is shown, also tells the in-game panel elements to move with a
 * false argument and asks the main tasks window to close; closing is left to InfoWindow.
 */
using Assets.Scripts.System.Application;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.UpgradeAvailable
{
    public class UpgradeAvailableWindow : InfoWindow
    {
        public override void Show()
        {
            base.Show();
            ApplicationContainer.Instance.EventHolder.IngamePanelElementsMove(false);
            ApplicationContainer.Instance.EventHolder.OnCloseMainTasksWindow();
        }

        public override void OnCloseButtonClick()
        {
            base.OnCloseButtonClick();
        }
    }
}
