/*
 * Serializable inspector references for the name-entry window's input field and OK button, plus a
 * settable link to the owning window, used when closing.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.CreateProfile.Models
{
    [Serializable]
    public class OptionsCreateProfileViewModel : IOptionsCreateProfileViewModel
    {
        [SerializeField] private TMP_InputField m_inputField = null;
        [SerializeField] private Button m_buttonOk = null;

        public TMP_InputField InputField => m_inputField;
        public Button ButtonOk => m_buttonOk;

        public BaseWindow ThisWindow { get; set; }
    }
}
