    /*
     * Holds the inspector-assigned references of a profile window and exposes them read-only: the
     * window itself, a text label, close and confirm buttons, a button over the text, and a
     * container for avatars. The button field named m_inputtext is exposed as InputFieldButton.
     */
    using System;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.Options.Models
{
    [Serializable]
    public class OptionsProfileViewModel : IOptionsProfileViewModel
    {
        [SerializeField] private BaseWindow m_thisWindow;
        [SerializeField] private TMP_Text m_inputField;
        [SerializeField] private Button m_closeButton;
        [SerializeField] private Button m_confirmButton;
        [SerializeField] private Button m_inputtext;
        [SerializeField] private RectTransform m_avatarsContainer;

        public BaseWindow ThisWindow => m_thisWindow;
        public TMP_Text InputField => m_inputField;
        public Button CloseButton => m_closeButton;
        public RectTransform AvatarsContainer => m_avatarsContainer;
        public Button ConfirmButton => m_confirmButton;
        public Button InputFieldButton => m_inputtext;
    }
}
