/*
 * A single gallery card holds its image, name, lock text, a notification marker and a button that
 * opens a full-size copy of its image. When InitButton wires the button, a click hides the marker,
 * runs the caller's action, spawns a GalleryFullScreenElement under the UI window root with the
 * stored sprite and description, and raises the achievements-progress event.
 */
using System;
using System.DataBase.Models.Achievements;
using Assets.Scripts.System.Application;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Window.MainTasksWindow.AchievementsAndGalleryTab.GalleryController
{
    public class GalleryElement : MonoBehaviour
    {
        [Header("Element Components"), SerializeField]
        private Image m_mainImage;
        [SerializeField] private TextMeshProUGUI m_imageName;
        [SerializeField] private TextMeshProUGUI m_lockedUnlockedText;
        [SerializeField] private GameObject m_notificationImage;
        [SerializeField] private Button m_showButton;

        [Header("Image Full Size Window"), SerializeField]
        private GalleryFullScreenElement m_fullSizeElement;
        private Sprite m_fullsizeImage;
        private string m_imageDescription;

        public void InitializeElement(AchievementBase achievement)
        {
        }

        private void InitButton(Action onClick)
        {
            // The caller's action runs before the full-size window opens and before the progress
            // event is raised.
            m_showButton.onClick.AddListener(() =>
            {
                m_notificationImage.SetActive(false);
                onClick.Invoke();
                ShowFullSizeImage();
                
                ApplicationContainer.Instance.EventHolder.OnAchievementsProgressUpdated();
            });
        }

        private void ShowFullSizeImage()
        {
            // Each click creates a new full-screen copy, and that copy destroys itself when
            // closed.
            var element = Instantiate(m_fullSizeElement, 
                ApplicationContainer.Instance.UIController.WindowsTransform);
            element.ShowImage(m_fullsizeImage, m_imageDescription);
        }
    }
}
