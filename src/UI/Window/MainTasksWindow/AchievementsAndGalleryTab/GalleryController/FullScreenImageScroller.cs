/*
 * Sizes a full-screen gallery image by screen aspect ratio when the object wakes, and lets the
 * user drag it sideways on the narrowest screens. CheckIpadResolution compares the application's
 * aspect ratio against three shared thresholds and sets only the height of the rect. OnDrag then
 * moves the image by the pointer delta, scaled by m_scrollSpeed and Time.deltaTime, and keeps its
 * x position between -175 and 175.
 */
using Assets.Scripts.System.Application;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI.Window.MainTasksWindow.AchievementsAndGalleryTab.GalleryController
{
    public class FullScreenImageScroller : MonoBehaviour, IDragHandler, IBeginDragHandler
    {
        private const float IPAD_IMAGE_WIDTH = 774f;
        private const float FULL_HD_IMAGE_WIDTH = 512f;
        private const float HD_IMAGE_WIDTH = 574f;
        
        private const float MIN_IMAGE_BORDER = -175f;
        private const float MAX_IMAGE_BORDER = 175f;

        [SerializeField] private RectTransform m_imageRect;
        [SerializeField] private float m_scrollSpeed;

        /// <summary>
        /// Set only when the iPad threshold matches; until then OnDrag ignores every event.
        /// </summary>
        private bool m_touchEnabled;
        private float m_ipadAspectRatio => ApplicationContainer.Instance.GlobalConst.IPAD_ASPECT_RATIO;
        private float m_hdAspectRatio => ApplicationContainer.Instance.GlobalConst.HD_ASPECT_RATIO;
        private float m_fullHDAspectRatio => ApplicationContainer.Instance.GlobalConst.FULL_HD_ASPECT_RATIO;

        private void Awake()
        {
            CheckIpadResolution();
        }

        private void CheckIpadResolution()
        {
            // The checks are not exclusive: each match overwrites the height set by the one
            // before, so the last matching check decides, and the x size is left unchanged.
            if (ApplicationContainer.Instance.AspectRatio <= m_fullHDAspectRatio)
            {
                m_imageRect.sizeDelta = new Vector2(m_imageRect.sizeDelta.x, FULL_HD_IMAGE_WIDTH);
            }
            
            if (ApplicationContainer.Instance.AspectRatio <= m_hdAspectRatio)
            {
                m_imageRect.sizeDelta = new Vector2(m_imageRect.sizeDelta.x, HD_IMAGE_WIDTH);
            }
            
            if (ApplicationContainer.Instance.AspectRatio <= m_ipadAspectRatio)
            {
                m_imageRect.sizeDelta = new Vector2(m_imageRect.sizeDelta.x, IPAD_IMAGE_WIDTH);
                m_touchEnabled = true;
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!m_touchEnabled) return;

            // A rightward drag moves the image only while x is below the right border, and a
            // leftward drag only while x is above the left one; a zero delta moves nothing.
            if ((eventData.delta.x > 0f & m_imageRect.anchoredPosition.x < MAX_IMAGE_BORDER))
            {
                MoveImage(eventData);
            }

            if ((eventData.delta.x < 0f & m_imageRect.anchoredPosition.x > MIN_IMAGE_BORDER))
            {
                MoveImage(eventData);
            }
        }

        private void MoveImage(PointerEventData eventData)
        {
            m_imageRect.anchoredPosition = new Vector2(m_imageRect.anchoredPosition.x + eventData.delta.x * m_scrollSpeed * Time.deltaTime,
                m_imageRect.anchoredPosition.y);

            // Clamping after the move stops one large step from overshooting; for example, x at
            // 170 plus a step of 20 ends at 175.
            m_imageRect.anchoredPosition = new Vector2(Mathf.Clamp(m_imageRect.anchoredPosition.x,
                    MIN_IMAGE_BORDER, MAX_IMAGE_BORDER),
                m_imageRect.anchoredPosition.y);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            
        }
    }
}
