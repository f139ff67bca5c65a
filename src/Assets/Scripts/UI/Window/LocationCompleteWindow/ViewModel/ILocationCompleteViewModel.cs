/*
 * Location-complete window references: one Image with a sprite list, message and star count texts,
 * and the close button.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.LocationCompleteWindow.ViewModel
{
    public interface ILocationCompleteViewModel : IViewModel
    {
        Image Image { get;}
        List<Sprite> Sprites { get;}
        TextMeshProUGUI WindowMessageText { get; }
        TextMeshProUGUI StarCountText { get; }
        Button CloseWindowButton { get; }
    }
}
