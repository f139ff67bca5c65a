/*
 * Handles horizontal swipes over the chapter map background. While dragging, it shifts the moving
 * object sideways by a damped, bounded step and reports swipe visuals through the application
 * event holder. Once the accumulated drag passes a threshold, it fires the map's left or right tap
 * event and locks dragging. On drag end, a DOTween tween brings the object back to its starting
 * local x. Chapter bounds for the current season block swipes past the first or last chapter.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.Core.SwipeVisuals
{
    public class SwipeComponent : MonoBehaviour, IDragHandler, IEventSystemHandler, IBeginDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Cleared when a swipe fires a chapter change, so the rest of that drag does nothing. It
        /// is restored in OnEndDrag only if the drag reached the threshold, or through
        /// SetDragEnabled.
        /// </summary>
        private bool m_dragEnabled = true;

        /// <summary>
        /// Signed sum of horizontal pointer deltas since the drag began; a positive value means the
        /// pointer moved right.
        /// </summary>
        private float m_dragLength;
        private float m_dragLengthAbs;
        private float m_swipeStrMultiplayer = 0.01f;

        [SerializeField]
        private SpriteRenderer m_bgItem;

        [SerializeField]
        private GameObject m_moveItem;

        private Vector3 m_mapInitLocalPosition;
        /// <summary>
        /// Compared against the squared distance from the rest position: translation happens only
        /// while that value is below 4, that is, closer than about 2 units.
        /// </summary>
        private float m_swipeMaxOffset = 4f;
        private float m_swipeRecoveryDuration = 0.2f;
        private float m_swipeDistance;
        private float m_swipeDamperMultiplayer = 1.5f;
        /// <summary>
        /// True when the aspect ratio is at or below full HD. Visuals then follow drag length;
        /// wider screens use the background's on-screen edges instead.
        /// </summary>
        private bool m_isInnerSwipe = true;
        private bool m_isInitialized;
        private int m_maxChapter = int.MaxValue;
        private int m_minChapter;
        private Camera m_mainCamera;

        /// <summary>
        /// Replaces the serialized references with the given background and marks the component as
        /// initialized, so a later Start keeps this rest position.
        /// </summary>
        public void Initialize(SpriteRenderer backgroundImage)
        {
            m_isInitialized = true;
            m_bgItem = backgroundImage;
            m_moveItem = m_bgItem.gameObject;
            m_mapInitLocalPosition = m_bgItem.transform.localPosition;
            // The current season indexes CHAPTER_MIN_MAX; element 0 is read as the first chapter
            // and element 1 as the last.
            int[] minMax = Singleton<ApplicationContainer>.Instance.GlobalConst.CHAPTER_MIN_MAX[
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.CurrentSeason];
            m_minChapter = minMax[0];
            m_maxChapter = minMax[1];
        }

        private void Start()
        {
            m_mainCamera = Camera.main;
            if (Singleton<ApplicationContainer>.Instance.AspectRatio > Singleton<ApplicationContainer>.Instance.GlobalConst.FULL_HD_ASPECT_RATIO)
            {
                m_isInnerSwipe = false;
            }
            else
            {
                m_isInnerSwipe = true;
            }
            // Without Initialize, the serialized move item supplies the rest position, and
            // m_bgItem stays as serialized.
            if(m_isInitialized == false)
            {
                m_mapInitLocalPosition = m_moveItem.transform.localPosition;
                int[] minMax = Singleton<ApplicationContainer>.Instance.GlobalConst.CHAPTER_MIN_MAX[
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.CurrentSeason];
                m_minChapter = minMax[0];
                m_maxChapter = minMax[1];
            }
        }

        public void SetDragEnabled(bool enabled)
        {
            m_dragEnabled = enabled;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            m_dragLength = 0;
            m_dragLengthAbs = 0;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnShowSwipeVisuals(0, Vector2.zero);
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Input is ignored when dragging is off, or while a tutorial is active and is not the
            // wait-for-complete-puzzle step; && binds tighter than ||.
            if (m_dragEnabled == false || Singleton<ApplicationContainer>.Instance.TutorialController.IsActive && Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialName != Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_WAITFORCOMPLETEPUZZLE)
            {
                return;
            }
            // A rightward delta is dropped on the first chapter and a leftward one on the last,
            // and neither is added to the drag length.
            if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.CurrentMapChapter == m_minChapter && eventData.delta.x > 0 ||
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.CurrentMapChapter == m_maxChapter && eventData.delta.x < 0)
            {
                return;
            }
            m_dragLength += eventData.delta.x;
            m_dragLengthAbs = Mathf.Abs(m_dragLength);
            // The x part of a mostly vertical delta still adds to the drag length above, but only
            // mostly horizontal deltas move the map or can change chapter.
            if (Mathf.Abs(eventData.delta.x) > Mathf.Abs(eventData.delta.y))
            {
                m_swipeDistance = (m_moveItem.transform.localPosition - m_mapInitLocalPosition).sqrMagnitude;
                if (m_swipeDistance < m_swipeMaxOffset)
                {
                    // The step is delta.x times 0.01 times a damper clamped to 0..1. The damper is
                    // FREE_PUZZLE_SWIPE_OFFSET divided by (drag length × aspect / 1.5). For
                    // example, with an offset of 100, aspect 1.5 and 200 px dragged, the damper is
                    // 0.5, so a 10 px delta moves 0.05 units. The step is then capped at ±(4 −
                    // squared distance).
                    m_moveItem.transform.Translate(new Vector3(Mathf.Clamp(
                        eventData.delta.x * m_swipeStrMultiplayer 
                            * Mathf.Clamp(Singleton<ApplicationContainer>.Instance.GlobalConst.FREE_PUZZLE_SWIPE_OFFSET
                                / (m_dragLengthAbs*(Singleton<ApplicationContainer>.Instance.AspectRatio/m_swipeDamperMultiplayer))
                                , 0, 1),
                        -(m_swipeMaxOffset - m_swipeDistance),
                        (m_swipeMaxOffset - m_swipeDistance)), 0, 0));
                    if (m_dragLengthAbs > 0)
                    {
                        if(m_isInnerSwipe)
                        {
                            if(m_dragLengthAbs > Singleton<ApplicationContainer>.Instance.GlobalConst.FREE_PUZZLE_SWIPE_OFFSET)
                            {
                                // Reports how far the drag has gone past the free offset, with the
                                // sign of the drag; with an offset of 100, a drag of −130 reports
                                // −30.
                                Singleton<ApplicationContainer>.Instance.EventHolder.OnShowSwipeVisuals(Mathf.Sign(m_dragLength) * (m_dragLengthAbs - Singleton<ApplicationContainer>.Instance.GlobalConst.FREE_PUZZLE_SWIPE_OFFSET), Vector2.zero, m_isInnerSwipe);
                            }
                            else
                            {
                                Singleton<ApplicationContainer>.Instance.EventHolder.OnShowSwipeVisuals(0, Vector2.zero);
                            }
                        }
                        else
                        {
                            // Projects the background's left and right world edges to screen x. A
                            // left edge above 0 reports its gap; otherwise a right edge short of
                            // pixelWidth reports a negative gap; if neither edge is visible,
                            // nothing is sent.
                            var localMedPosition = m_mainCamera.WorldToScreenPoint(new Vector3(m_bgItem.transform.position.x - m_bgItem.bounds.extents.x, 0, 0));
                            float swipeXLeft = localMedPosition.x;
                            var localMedPositionRight = m_mainCamera.WorldToScreenPoint(new Vector3(m_bgItem.transform.position.x + m_bgItem.bounds.extents.x, 0, 0));
                            float swipeXRight = localMedPositionRight.x;
                            if (swipeXLeft > 0)
                            {
                                Singleton<ApplicationContainer>.Instance.EventHolder.OnShowSwipeVisuals(swipeXLeft, localMedPosition, m_isInnerSwipe);
                            }
                            else if(swipeXRight < m_mainCamera.pixelWidth)
                            {
                                Singleton<ApplicationContainer>.Instance.EventHolder.OnShowSwipeVisuals(swipeXRight - m_mainCamera.pixelWidth, localMedPositionRight, m_isInnerSwipe);
                            }
                        }
                    }
                }


                // The chapter change direction follows this frame's delta sign, not the sign of
                // the total drag. A rightward delta fires the left tap and a leftward one fires
                // the right tap. This check runs even when the map has stopped moving.
                if (eventData.delta.x > 0 & m_dragLengthAbs >= Singleton<ApplicationContainer>.Instance.GlobalConst.MIN_PUZZLE_SWIPE_OFFSET)
                {
                    // Once this is off, every later OnDrag in the gesture returns at once, so at
                    // most one chapter change fires per drag.
                    m_dragEnabled = false;
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnMapLeftButtonTap();
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnShowSwipeVisuals(0, Vector2.zero);
                }
                else if (eventData.delta.x < 0 & m_dragLengthAbs >= Singleton<ApplicationContainer>.Instance.GlobalConst.MIN_PUZZLE_SWIPE_OFFSET)
                {
                    m_dragEnabled = false;
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnMapRightButtonTap();
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnShowSwipeVisuals(0, Vector2.zero);
                }
            }
        }

        /// <summary>
        /// Removes itself from the loading-screen finish event, so each subscription runs once,
        /// then clears the swipe visuals; the bool argument is not used.
        /// </summary>
        private void OnTransition(bool wtf)
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnLoadingScreenFinishEvent -= OnTransition;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnShowSwipeVisuals(0, Vector2.zero);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // Both branches tween back to the rest x over 0.2 s and clear the visuals. Only a drag
            // that reached the threshold re-enables dragging.
            if (m_dragLengthAbs >= Singleton<ApplicationContainer>.Instance.GlobalConst.MIN_PUZZLE_SWIPE_OFFSET)
            {
                m_moveItem.transform.DOLocalMoveX(m_mapInitLocalPosition.x, m_swipeRecoveryDuration);
                Singleton<ApplicationContainer>.Instance.EventHolder.OnShowSwipeVisuals(0, Vector2.zero);
                SetDragEnabled(true);
            }
            else
            {
                m_moveItem.transform.DOLocalMoveX(m_mapInitLocalPosition.x, m_swipeRecoveryDuration);
                Singleton<ApplicationContainer>.Instance.EventHolder.OnShowSwipeVisuals(0, Vector2.zero);
            }
        }
    }
}
