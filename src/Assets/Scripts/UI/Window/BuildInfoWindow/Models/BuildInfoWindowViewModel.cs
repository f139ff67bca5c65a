/*
 * Exposes the inspector-assigned close button and text field as read-only properties. ThisWindow
 * is not serialized; the window's Construct sets it so the mediator can close the window.
 */
namespace Assets.Scripts.UI.Window.BuildInfoWindow.Models
{
    using global::System;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    [Serializable]
    public class BuildInfoWindowViewModel : IBuildInfoWindowViewModel, IViewModel
    {
        // Fields
        [SerializeField]
        private Button m_closeButton;
        [SerializeField]
        private TextMeshProUGUI m_text;

        // Properties
        public BaseWindow ThisWindow { get; set; }

        public Button CloseButton =>
            this.m_closeButton;

        public TextMeshProUGUI Text =>
            this.m_text;
    }
}
