/*
 * Pairs a panel with a close-button callback in settable properties, and has no behaviour of its
 * own.
 */
using System;
using Assets.Scripts.UI.Panel;

namespace Assets.Scripts.UI.Window.SisonWindow.Models
{
    public class SisonWindowObjectDataModel : ISisonWindowObjectDataModel
    {
        public IPanel Panel { get; set; }
        public Action OnWindowCloseButtonClick { get; set; }
    }
}
