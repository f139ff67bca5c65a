/*
 * Exposes a TMP_Text named InputField, the avatars container, and the confirm button.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.ChooseAvatarWindow.Models
{
    public interface IChooseAvatarWindowViewModel : IViewModel
    {
        TMP_Text InputField { get; }
        RectTransform AvatarsContainer { get; }
        Button ConfirmButton { get; }
    }
}
