/*
 * Exposes the create-profile window's text input field and OK button as read-only properties.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Assets.Scripts.UI.Window.CreateProfile.Models
{
    public interface IOptionsCreateProfileViewModel : IViewModel
    {
        public TMP_InputField InputField { get; }
        public Button ButtonOk { get; }
    }
}
