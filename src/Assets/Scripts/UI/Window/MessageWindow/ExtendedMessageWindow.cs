/*
 * Message window filled at runtime with a header, body text, button label and an image chosen by
 * key from a sprite container. The OK button runs the stored callback and then asks the event
 * holder to close the window; the close button only asks to close. Close destroys the game object,
 * so each instance serves one message.
 */
using System;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Zenject;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.MessageWindow
{
    public class ExtendedMessageWindow : ObjectWindow
    {
        [SerializeField] private TextMeshProUGUI m_header;
        [SerializeField] private TextMeshProUGUI m_message;
        [SerializeField] private TextMeshProUGUI m_button;

        [SerializeField] private Image m_image;
        [SerializeField] private SpriteContainer m_spriteContainer;

        private Action m_onButton;

        public void Initialize(string header, string message, string imageKey, string button, Action onButton)
        {
            m_onButton = onButton;
            Initialize(message, onButton);

            // The container is initialized before its indexer is read to pick the image.
            m_spriteContainer.Initialize();
            // A null header or button label, or a missing text component, leaves that text as it
            // was. The message and image are set in every call.
            if (m_header != null && header != null)
            {
                m_header.text = header;
            }
            if (m_button != null && button != null)
            {
                m_button.text = button;
            }
            m_message.text = message;
            m_image.sprite = m_spriteContainer[imageKey];
        }

        public void OnOkButtonClick()
        {
            if (m_onButton != null)
            {
                m_onButton();
            }
            Singleton<ApplicationContainer>.Instance.EventHolder.OnWindowClose(this);
        }

        public void OnCloseButtonClick()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnWindowClose(this);
        }

        public override void Close()
        {
            base.Close();

            Destroy(gameObject);
        }
    }
}
