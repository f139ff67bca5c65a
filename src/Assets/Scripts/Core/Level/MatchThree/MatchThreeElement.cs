/*
 * Base behaviour shared by match-three elements: a square chip collider, flags that describe how
 * the element reacts to matches, neighbours and bombs, and two coroutine-driven animations. The
 * element does not track erase and input state from its own clicks. In InitEvents it subscribes to
 * the global event holder and copies the erase, pending and mouse-down broadcasts into its fields,
 * and OnMouseDown/OnMouseUp send into that same broadcast. It only follows those events after
 * Initialize has run, and the subscriptions are removed in OnDestroy.
 */
using System;
using Assets.Scripts.System.Application;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.System.Tools;
using UnityEngine;

/// <summary>
/// Класс для элемента матч 3
/// </summary>
namespace Assets.Scripts.Core.Level.MatchThree
{
    public abstract class MatchThreeElement : LevelItem
    {
        private bool m_readyForErase;
        private bool m_erasePending;
        private bool m_isMouseDown;

        private bool m_isMatchable;
        private bool m_isDestroyByNeighbour;
        /// <summary>
        /// Bomb destruction and destroying neighbours default to on; InitAnchor and the factory's
        /// generator path switch them per element.
        /// </summary>
        private bool m_isDestroyByBomb = true;
        private bool m_isCanDestroyNeighbor = true;
        private bool _isExist = true;
        private MatchThreeElementType m_currentMatchThreeType = MatchThreeElementType.M3_None;
        private int m_iceLevel;
        private bool m_isDarknessTarget;
        private MatchThreeCell m_currentCell;
        /// <summary>
        /// Handle of the local move-and-scale coroutine; each new call overwrites it without
        /// stopping the previous one.
        /// </summary>
        protected Coroutine m_moveMatchTreeLocal;

        //свойство для параметра цвета айтема после генерации
        private MatchItemColor _isItemColor;

        public bool IsReadyForErase
        {
            get => m_readyForErase;
            set => m_readyForErase = value;
        }

        public bool ErasePending
        {
            get => m_erasePending;
            set => m_erasePending = value;
        }

        public MatchThreeElementType CurrentMatchThreeType
        {
            get => m_currentMatchThreeType;
            set => m_currentMatchThreeType = value;
        }

        public bool IsMouseDown
        {
            get => m_isMouseDown;
            set => m_isMouseDown = value;
        }

        public bool IsDestroyByNeighbour
        {
            get => m_isDestroyByNeighbour;
            set => m_isDestroyByNeighbour = value;
        }

        public bool IsMatchable
        {
            get => m_isMatchable;
            set => m_isMatchable = value;
        }

        public bool IsDestroyByBomb
        {
            get => m_isDestroyByBomb;
            set => m_isDestroyByBomb = value;
        }

        public int IceLevel
        {
            get => m_iceLevel;
            set => m_iceLevel = value;
        }

        public bool IsDarknessTarget
        {
            get => m_isDarknessTarget;
            set => m_isDarknessTarget = value;
        }

        public bool IsCanDestroyNeighbor
        {
            get => m_isCanDestroyNeighbor;
            set => m_isCanDestroyNeighbor = value;
        }

        public MatchThreeCell CurrentCell
        {
            get => m_currentCell;
            set => m_currentCell = value;
        }

        public MatchItemColor IsItemColor
        {
            get => _isItemColor;
            set => _isItemColor = value;
        }

        public bool IsExist
        {
            get => _isExist;
            set => _isExist = value;
        }

        public virtual void Initialize(Sprite sprite)
        {
            // The base setup runs first so Collider exists; the cast expects a BoxCollider2D, and
            // any other collider type yields null and a NullReferenceException on .size.
            Initialize(sprite, false, ElementType.MatchThreeItem, false);

            (Collider as BoxCollider2D).size = new Vector2(Singleton<ApplicationContainer>.Instance.GlobalConst.CHIP_COLLIDER_SIZE,
                Singleton<ApplicationContainer>.Instance.GlobalConst.CHIP_COLLIDER_SIZE);

            InitEvents();
        }

        protected virtual void InitEvents()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnEraseChangeEvent += ChangeEraseState;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnActionPendingEvent += ChangeErasePending;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnMouseDownActionEvent += SetIsMouseDown;
        }

        protected virtual void UnInitEvents()
        {
            // Handles teardown order: when the application container is already gone there is
            // nothing to unsubscribe from.
            if (Singleton<ApplicationContainer>.Instance == null)
            {
                return;
            }

            Singleton<ApplicationContainer>.Instance.EventHolder.OnEraseChangeEvent -= ChangeEraseState;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnActionPendingEvent -= ChangeErasePending;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnMouseDownActionEvent -= SetIsMouseDown;
        }

        private void OnDestroy()
        {
            UnInitEvents();
        }

        public override void OnMouseDown()
        {
            // Broadcasts through the event holder instead of setting a field, so every subscribed
            // element, this one included, sets IsMouseDown to true.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnMouseDownAction(true);
        }

        public override void OnMouseUp()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnMouseDownAction(false);
        }

        private void ChangeEraseState(bool currentState)
        {
            m_readyForErase = currentState;
        }

        private void ChangeErasePending(bool currentState)
        {
            m_erasePending = currentState;
        }

        private void SetIsMouseDown(bool isDown)
        {
            IsMouseDown = isDown;
        }

        public abstract void OnClick();

        /// <summary>
        /// Turns the element into an anchor that never matches, is not destroyed by neighbours or
        /// bombs, and cannot destroy its neighbours.
        /// </summary>
        public void InitAnchor()
        {
            m_currentMatchThreeType = MatchThreeElementType.M3_Anchor;
            m_isMatchable = false;
            m_isDestroyByNeighbour = false;
            m_isDestroyByBomb = false;
            m_isCanDestroyNeighbor = false;
        }


        protected Coroutine m_moveMatchTree;

        /// <summary>
        /// The collider is disabled for the whole move and is not re-enabled in this class; calling
        /// again starts another coroutine and keeps only the latest handle in m_moveMatchTree.
        /// </summary>
        public virtual void MoveToMatchThree(Vector3 endPos, Action onGetHalf = null, Action<float> onFinish = null, float moveSpeed = 2f, float force = 1f)
        {
            if (Collider != null)
            {
                Collider.enabled = false;
            }

            m_moveMatchTree = StartCoroutine(MoveMatchThree(endPos, onGetHalf, onFinish, moveSpeed, force));
        }

        private IEnumerator MoveMatchThree(Vector3 endPos, Action onGetHalf, Action<float> onFinish, float moveSpeed, float force)
        {
            var move = true;
            var haveHalfDist = false;
            var startPos = transform.position;

            while (move)
            {
                // Speed grows geometrically by force each frame until it reaches 10: with
                // moveSpeed 2 and force 1.5 the frames use 3, 4.5, 6.75, then 10.125, after which
                // it stays fixed; force 1 keeps it constant.
                if (moveSpeed < 10)
                {
                    moveSpeed *= force;
                }

                transform.position =
                    Vector3.MoveTowards(transform.position, endPos, Time.deltaTime * moveSpeed);

                // The mid-move callback fires once when the element is 0.5 world units from its
                // start, not at half the path; a move shorter than that never triggers it.
                if (!haveHalfDist && Vector3.Distance(transform.position, startPos) >= 0.5f)
                {
                    haveHalfDist = true;
                    onGetHalf?.Invoke();
                }

                // Vector3 equality is approximate, and MoveTowards lands exactly on endPos once
                // the remaining gap fits in one step, so the loop ends.
                if (transform.position == endPos)
                {
                    move = false;
                }

                yield return null;
            }

            if (transform.position == endPos)
            {
                move = false;
                // onFinish receives the speed reached at the end of the accelerated move.
                onFinish?.Invoke(moveSpeed);
            }
        }

        public virtual void MoveAndScaleToMatchThreeLocal(Vector3 endPos, Vector3 endScale, float duration = 1f, Action onGetHalf = null, Action onFinish = null)
        {
            m_moveMatchTreeLocal = StartCoroutine(MoveAndScaleSinusLocal(endPos, endScale, duration, onGetHalf, onFinish));
        }

        private IEnumerator MoveAndScaleSinusLocal(Vector3 destination, Vector3 targetScale, float duration, Action onGetHalf, Action onFinish)
        {
            var startPos = transform.localPosition;
            var startScale = transform.localScale;
            var haveHalfDist = false;
            float movingTime = 0;

            while (movingTime <= duration)
            {
                movingTime += Time.deltaTime;
                // Cosine ease from 0 to 1: at movingTime = duration/2 the angle is −π/2, cos is 0
                // and result is 0.5, which is where onGetHalf fires; at movingTime = duration the
                // result is 1.
                float result = (Mathf.Cos((movingTime / duration) * Mathf.PI - Mathf.PI) + 1) / 2;
                transform.localPosition = Vector3.Lerp(startPos, destination, result);
                transform.localScale = Vector3.Lerp(startScale, targetScale, result);

                if (!haveHalfDist && result >= 0.5f)
                {
                    haveHalfDist = true;
                    onGetHalf?.Invoke();
                }

                yield return null;
            }

            // The last frame can overshoot duration, so the position is set to the exact
            // destination before onFinish runs.
            transform.localPosition = destination;
            onFinish?.Invoke();
        }
    }
}
