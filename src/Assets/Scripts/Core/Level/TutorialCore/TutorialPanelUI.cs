/*
 * Builds and drives a tutorial overlay panel: Initialize resets the panel, shows the child element
 * that matches the requested window type, and sets up the dim background, pointer arrows, skip
 * button and optional tap-to-continue mode. In tap mode the stored callback runs on a screen tap,
 * but only after the pulse animation reports that it has finished. ClosePanel stops that
 * animation, removes the tap listener and destroys the panel object, so it should be the last call
 * made on a panel.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools.TapToContinueAnimator;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Core.Level.TutorialCore
{
    public class TutorialPanelUI:MonoBehaviour
    {
        /// <summary>
        /// Each entry needs a distinct window type, since Initialize shows the first element whose
        /// type matches the request.
        /// </summary>
        [SerializeField]private List<TutorialPanelElement> m_panelElements;
        [SerializeField] private GameObject m_blackPanel;
        [SerializeField] private List<GameObject> m_arrows;
        [SerializeField] private List<Sprite> m_avatars;
        [SerializeField] private GameObject m_tapTriggerObject;
        [SerializeField] private Button m_tapButton;
        [SerializeField] private Transform m_tapLabelTransform;
        [SerializeField] private Button m_skipButton;
        [SerializeField] private TapToContinueAnimatorController m_tapToContinueAnimator;

        /// <summary>
        /// Callback for a screen tap, set only when Initialize is asked for an OK button.
        /// </summary>
        private Action m_onScreenTap;
        /// <summary>
        /// Gates screen taps, so a tap made while the pulse animation is still playing does
        /// nothing.
        /// </summary>
        private bool m_screenTapInteractable;
        
        public void Initialize(TutorialWindowType type, string text, Action onOkButton, bool isHidPanel = false, 
            int [] arrowIndexes = null, bool needOkBtn = false, bool isDialog = false,
            int indexAvatar = 0, string imageKey = null,  bool isSkippable = false)
        {
            // Removing the listener before adding it keeps one subscription when Initialize is
            // called again on the same panel.
            InitializeButtons();
            m_tapLabelTransform.gameObject.SetActive(false);
            m_screenTapInteractable = false;

            foreach (var elem in m_panelElements)
            {
                elem.gameObject.SetActive(false);
            }

            Sprite image = null;
            m_blackPanel.SetActive(!isHidPanel);
            // For any type other than None, the list must hold an element of that type and
            // indexAvatar must be a valid index into the avatars list.
            if (type != TutorialWindowType.None) {
                var element = m_panelElements.Find(x => x.Type == type);
                element.gameObject.SetActive(true);
                // The element's own button is hidden, so on this panel the callback only runs
                // through the screen tap. The image is passed as null, and Show then leaves the
                // element's image sprite unchanged.
                element.Show(m_avatars[indexAvatar], text, false, image, onOkButton);
            }
            
            if (needOkBtn) {
                m_tapTriggerObject.SetActive(true);
                m_onScreenTap = onOkButton;
                m_tapLabelTransform.gameObject.SetActive(true);
                
                if (m_tapToContinueAnimator != null)
                {
                    // Taps become interactable only once the animation calls this completion
                    // callback.
                    m_tapToContinueAnimator.PlayScalePulseAnimation(() => m_screenTapInteractable = true);
                }
            }
            else {
                m_tapTriggerObject.SetActive(false);
            }

            // All arrows are hidden first so none stay visible from an earlier call.
            foreach (var arrow in m_arrows)
            {
                arrow.SetActive(false);
            }

            if (arrowIndexes != null)
            {
                foreach (var idx in arrowIndexes)
                {
                    // Negative indices are skipped, so {-1, 2} turns on only arrow 2. This is why
                    // a step's default arrow index of -1 shows no arrow.
                    if (idx >= 0)
                    {
                        m_arrows[idx].SetActive(true);
                    }
                }
            }

            m_skipButton.gameObject.SetActive(isSkippable);
        }

        private void InitializeButtons()
        {
            DisposeButtons();
            
            m_tapButton.onClick.AddListener(OnScreenTap);
        }

        private void DisposeButtons()
        {
            m_tapButton.onClick.RemoveListener(OnScreenTap);
        }

        public void ClosePanel()
        {
            if (m_tapToContinueAnimator != null)
            {
                m_tapToContinueAnimator.EndCurrentRoutine();
            }

            DisposeButtons();
            Destroy(gameObject);
        }

        private void OnScreenTap()
        {
            if (!m_screenTapInteractable)
            {
                return;
            }
            
            // The trigger object is hidden before the callback runs, so the tap prompt is gone by
            // the time the next step starts.
            m_tapTriggerObject.SetActive(false);
            
            m_onScreenTap?.Invoke();
        }
        
        public void OnSkipButtonClick()
        {
            // Reports a Skip trigger for the tutorial the controller currently holds, passing 0 as
            // the last argument.
            ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Skip, 
                ApplicationContainer.Instance.TutorialController.CurrentTutorialName, 0);
        }
    }
    
    /// <summary>
    /// One panel layout for a single window type: an avatar, a text field, an optional button and
    /// an image.
    /// </summary>
    internal class TutorialPanelElement : MonoBehaviour
    {
        [SerializeField] private TutorialWindowType m_type;
        [SerializeField] private Image m_avatar;
        [SerializeField] private TextMeshProUGUI m_text;
        [SerializeField] private Button m_button;
        [SerializeField] private Image m_image;
        
        private Action m_onOkButton;
        
        public TutorialWindowType Type => m_type;
        
        public void Show(Sprite sprite, string text, bool buttonEnabled, Sprite image, Action onOkButtonClick)
        {
            m_avatar.sprite = sprite;
            m_text.text = text;
            
            m_button.gameObject.SetActive(buttonEnabled);
            
            m_onOkButton = onOkButtonClick;

            // A null image keeps whatever sprite the image already has.
            if (m_image != null && image != null)
            {
                m_image.sprite = image;
            }
        }

        public void OnOkButtonClick()
        {
            m_onOkButton?.Invoke();
        }
    }
}
