/*
 * Draws a pair of mirrored swipe indicators whose widths show how far and in which direction a
 * swipe has gone. Construct caches the main camera once, and Show then uses it to turn a screen
 * point into the holder's local space. Each Show call clamps the offset, resets scale and
 * position, picks a tint, and stretches one indicator to the computed width while the other
 * collapses to zero width.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Panel;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Panel.SwipeVisualsPanel
{
    public class SwipeVisuals : ObjectPanel
    {
        [SerializeField] private Canvas m_canvas;

        [SerializeField] private RectTransform m_visualsHolder;
        [SerializeField] private RectTransform m_leftSwipeVisuals;
        [SerializeField] private RectTransform m_rightSwipeVisuals;

        [SerializeField] private Image m_leftSwipeImage;
        [SerializeField] private Image m_rightSwipeImage;

        /// <summary>
        /// Reused scratch value: its y keeps the right indicator's height and its x is set to each
        /// side's width in turn.
        /// </summary>
        private Vector2 m_offsetVector;
        private Vector2 m_localPoint;

        private float m_offsetSizeMultiplayer = 0.5f;
        private bool m_initialized;

        /// <summary>
        /// The right indicator is flipped on x so it mirrors the left one.
        /// </summary>
        private Vector3 m_positiveScale = new Vector3(1, 1, 1);
        private Vector3 m_negativeScale = new Vector3(-1, 1, 1);
        
        /// <summary>
        /// Only alpha differs: the lighter tint is used when no screen point is given.
        /// </summary>
        private Color m_innerColor = new Color(1, 1, 1, 0.43f);
        private Color m_outerColor = new Color(1, 1, 1, 0.63f);

        private Camera m_mainCamera;

        /// <summary>
        /// Caches Camera.main only on the first call, and later calls do nothing; Show passes this
        /// camera to the screen-to-local conversion.
        /// </summary>
        public void Construct()
        {
            if (!m_initialized)
            {
                if (m_mainCamera == null)
                {
                    m_mainCamera = Camera.main;
                }

                m_initialized = true;
            }
        }
        
        public override void Show()
        {
            base.Show();
        }
        
        /// <summary>
        /// Only deactivates the GameObject and does not call the base Close.
        /// </summary>
        public override void Close()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The sign of offset picks which side grows; point, when not zero, replaces the offset
        /// magnitude with a distance measured from the touch.
        /// </summary>
        public void Show(float offset, Vector2 point, bool isInner = true)
        {
            base.Show();
            
            // Clamps to plus or minus the same constant while keeping the sign; with a limit of
            // 100, offsets of 250 and -250 become 100 and -100.
            offset = Mathf.Clamp(offset, -ApplicationContainer.Instance.GlobalConst.MIN_PUZZLE_SWIPE_OFFSET,
                ApplicationContainer.Instance.GlobalConst.MIN_PUZZLE_SWIPE_OFFSET);

            m_leftSwipeVisuals.localScale = m_positiveScale;
            m_rightSwipeVisuals.localScale = m_negativeScale;
            
            m_leftSwipeVisuals.anchoredPosition = Vector2.zero;
            m_rightSwipeVisuals.anchoredPosition = Vector2.zero;

            m_offsetVector.y = m_rightSwipeVisuals.sizeDelta.y;
            m_offsetVector.x = Mathf.Abs(offset);

            // Vector2.zero stands for no point, so a real touch at the exact screen origin is
            // handled the same way as having no point.
            if (point != Vector2.zero)
            {
                m_leftSwipeImage.color = m_outerColor;
                m_rightSwipeImage.color = m_outerColor;

                RectTransformUtility.ScreenPointToLocalPointInRectangle(m_visualsHolder, point, m_mainCamera, out m_localPoint);
            }
            else
            {
                m_leftSwipeImage.color = m_innerColor;
                m_rightSwipeImage.color = m_innerColor;
            }
            
            // A zero offset takes this branch, so the left side gets the width and the right side
            // gets zero.
            if (offset >= 0)
            {
                if (point != Vector2.zero)
                {
                    // The width is the gap between the absolute x values; a local point at x -300
                    // and the left indicator at x 50 give |300 - 50| = 250.
                    m_offsetVector.x = Mathf.Abs(Mathf.Abs(m_localPoint.x) - Mathf.Abs(m_leftSwipeVisuals.localPosition.x));
                }

                m_leftSwipeVisuals.sizeDelta = m_offsetVector;

                // The other side keeps its height but gets zero width, so only one indicator
                // shows.
                m_offsetVector.x = 0;

                m_rightSwipeVisuals.sizeDelta = m_offsetVector;
            }
            else
            {
                if (point != Vector2.zero)
                {
                    m_offsetVector.x = Mathf.Abs(Mathf.Abs(m_localPoint.x) - Mathf.Abs(m_rightSwipeVisuals.localPosition.x));
                }

                m_rightSwipeVisuals.sizeDelta = m_offsetVector;

                m_offsetVector.x = 0;

                m_leftSwipeVisuals.sizeDelta = m_offsetVector;
            }
        }
    }
}
