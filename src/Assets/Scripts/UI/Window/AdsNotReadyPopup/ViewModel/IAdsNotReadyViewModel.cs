/*
 * Exposes one CanvasGroup, which sets children's alpha and interactivity together.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Window.AdsNotReadyPopup.ViewModel
{
    public interface IAdsNotReadyViewModel : IViewModel
    {
        CanvasGroup CanvasGroup { get; }
    }
}
