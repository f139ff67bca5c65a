/*
 * Serializable inspector references for the avatar-choice window: a name label exposed as
 * TMP_Text, the confirm button, the container that receives avatar tiles, and a settable link to
 * the owning window.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.ChooseAvatarWindow.Models
{
    [Serializable]
    public class ChooseAvatarWindowViewModel : IChooseAvatarWindowViewModel
    {
        [SerializeField] private TextMeshProUGUI m_inputField = null;
        [SerializeField] private Button m_okButton = null;
        [SerializeField] private RectTransform m_avatarsContainer;

        public BaseWindow ThisWindow { get; set; }

        public TMP_Text InputField => m_inputField;
        public RectTransform AvatarsContainer => m_avatarsContainer;
        public Button ConfirmButton => m_okButton;
    }
}
