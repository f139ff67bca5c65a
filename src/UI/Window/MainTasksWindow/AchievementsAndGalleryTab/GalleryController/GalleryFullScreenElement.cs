/*
 * A full-screen image popup shows a sprite with a caption and destroys its own GameObject when
 * closed. ShowImage can be called right after instantiation, and Start attaches the close listener
 * only if the close object carries a Button.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Window.MainTasksWindow.AchievementsAndGalleryTab.GalleryController
{
    public class GalleryFullScreenElement : MonoBehaviour
    {
        [Header("Element Components"), SerializeField]
        private Image m_mainImage;
        [SerializeField] private TextMeshProUGUI m_imageName;
        [SerializeField] private GameObject m_closeButton;

        private void Start()
        {
            var button = m_closeButton.GetComponent<Button>();
            // Without a Button component no listener is added, and OnCloseButtonClick must then be
            // called from elsewhere.
            if (button == null) return;
            
            button.onClick.AddListener(OnCloseButtonClick);
        }

        public void ShowImage(Sprite image, string locationName)
        {
            m_mainImage.sprite = image;
            m_imageName.text = locationName;
        }

        public void OnCloseButtonClick()
        {
            Destroy(gameObject);
        }
    }
}
