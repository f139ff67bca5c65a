/*
 * Hidden-object element with two looks, A and B, each a sprite renderer with its own polygon
 * collider, and only one collider enabled at a time. Initialize starts in look A and allows
 * transforming only when a second sprite is given. Transform, ForceTransformToA and
 * TransformInstantly switch looks either through a blinking cross-fade coroutine or at once. Each
 * switch also sets KeyPair to KeyA or KeyB, so which partner the element matches depends on its
 * current look.
 */
using Assets.Scripts.Core.Level.HO;
using Assets.Scripts.System.Application;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Core.Level.Transformation
{
    internal class TransformationElement : HO_Element
    {
        [SerializeField]
        private SpriteRenderer m_spriteRendererA;
        [SerializeField]
        private Collider2D m_colliderA;
        [SerializeField]
        private SpriteRenderer m_spriteRendererB;
        [SerializeField]
        private Collider2D m_colliderB;

        /// <summary>
        /// True while look A is current; Initialize sets it to true.
        /// </summary>
        private bool m_stateA;
        private bool m_lockedByHint;
        /// <summary>
        /// Set only when Initialize receives a second sprite.
        /// </summary>
        private bool m_canTransform;
        private bool m_transformationInProgress;

        /// <summary>
        /// The fade length in seconds passed to the coroutines; the blink count sets how many times
        /// the fade swings back to its start.
        /// </summary>
        private readonly int m_transformationDuration = 3;
        private readonly int m_transformationBlinkCount = 2;

        public int KeyA { get; set; }
        public int KeyB { get; set; }
        /// <summary>
        /// A hint lock blocks Transform and TransformInstantly but not ForceTransformToA.
        /// </summary>
        public bool CanTransform => m_canTransform && !m_lockedByHint;
        public bool TransformationInProgress => m_transformationInProgress;
        public bool StateA => m_stateA;

        public void Initialize(Sprite spriteA, Sprite spriteB, bool isStaying, List<LevelController.AreaRect> areas)
        {
            if (ApplicationContainer.Instance.AspectRatio < 1.5f)
            {
                m_dragNDropMargin = Vector4.zero;
            }
            else
            {
                m_dragNDropMargin = Vector4.zero;
            }

            // These elements cannot be dragged.
            m_isDruggable = false;
            m_isStaying = isStaying;
            m_itemsAreaShape = areas;
            m_currentType = ElementType.HoElement;

            m_spriteRendererA.sprite = spriteA;
            // A's collider is built from sprite A's shape, replacing the serialized reference.
            m_colliderA = m_spriteRendererA.gameObject.AddComponent<PolygonCollider2D>();

            if (spriteB != null)
            {
                m_canTransform = true;
                m_spriteRendererB.sprite = spriteB;
                m_colliderB = m_spriteRendererB.gameObject.AddComponent<PolygonCollider2D>();
                // B's collider starts disabled, so only look A receives clicks.
                m_colliderB.enabled = false;
            }
            else
            {
                m_canTransform = false;
            }

            m_currentCollider = m_colliderA;
            m_spriteRenderer = m_spriteRendererA;
            m_stateA = true;

            InitEvents();
        }

        public override void OnMouseDown()
        {
            base.OnMouseDown();
        }

        public override void OnMouseUp()
        {
            base.OnMouseUp();
        }

        public void SetLockedByHint(bool value)
        {
            m_lockedByHint = value;
        }

        public void Transform()
        {
            if (CanTransform)
            {
                if (m_stateA)
                {
                    StartCoroutine(AtoBTransformation(m_transformationDuration));
                }
                else
                {
                    StartCoroutine(BtoATransformation(m_transformationDuration));
                }
            }
        }

        public void ForceTransformToA()
        {
            // Runs whatever CanTransform says, but only when the element is currently in look B.
            if (!m_stateA)
                StartCoroutine(BtoATransformation(m_transformationDuration));
        }

        public void TransformInstantly()
        {
            if (CanTransform)
            {
                if (m_stateA)
                {
                    AtoBInstantTransformation();
                }
                else
                {
                    BtoAInstantTransformation();
                }
            }
        }

        /// <summary>
        /// Fades A's alpha from 1 to 0 and B's from 0 to 1, keeping their RGB; collider, KeyPair
        /// and state switch only after the fade, so during it the element still behaves as A.
        /// </summary>
        private IEnumerator AtoBTransformation(float duration, Action onFinish = null)
        {
            m_transformationInProgress = true;
            float movingTime = 0f;

            var startA = new Vector4(m_spriteRendererA.color.r, m_spriteRendererA.color.g, m_spriteRendererA.color.b, 1f);
            var destinationA = new Vector4(m_spriteRendererA.color.r, m_spriteRendererA.color.g, m_spriteRendererA.color.b, 0f);

            var startB = new Vector4(m_spriteRendererB.color.r, m_spriteRendererB.color.g, m_spriteRendererB.color.b, 0f);
            var destinationB = new Vector4(m_spriteRendererB.color.r, m_spriteRendererB.color.g, m_spriteRendererB.color.b, 1f);

            // The loop can end before t reaches exactly 1, so the final colors are set explicitly
            // afterwards.
            while (movingTime <= duration)
            {
                float t = movingTime / duration;
                float normalizeTime = FTransformation(t);

                m_spriteRendererA.color = Vector4.Lerp(startA, destinationA, normalizeTime);
                m_spriteRendererB.color = Vector4.Lerp(startB, destinationB, normalizeTime);

                movingTime += Time.deltaTime;

                yield return null;
            }

            m_colliderA.enabled = false;
            m_currentCollider = m_colliderB;
            m_spriteRenderer = m_spriteRendererB;

            m_colliderB.enabled = true;

            KeyPair = KeyB;
            m_stateA = false;
            m_spriteRendererA.color = destinationA;
            m_spriteRendererB.color = destinationB;

            m_transformationInProgress = false;

            if (onFinish != null)
                onFinish();
        }

        /// <summary>
        /// Switches collider, renderer, KeyPair and state before fading, so, unlike A to B, the
        /// element counts as A from the first frame.
        /// </summary>
        private IEnumerator BtoATransformation(float duration, Action onFinish = null)
        {
            m_transformationInProgress = true;
            float movingTime = 0f;

            var startA = new Vector4(m_spriteRendererA.color.r, m_spriteRendererA.color.g, m_spriteRendererA.color.b, 0f);
            var destinationA = new Vector4(m_spriteRendererA.color.r, m_spriteRendererA.color.g, m_spriteRendererA.color.b, 1f);

            var startB = new Vector4(m_spriteRendererB.color.r, m_spriteRendererB.color.g, m_spriteRendererB.color.b, 1f);
            var destinationB = new Vector4(m_spriteRendererB.color.r, m_spriteRendererB.color.g, m_spriteRendererB.color.b, 0f);

            m_colliderB.enabled = false;
            m_currentCollider = m_colliderA;
            m_spriteRenderer = m_spriteRendererA;

            m_colliderA.enabled = true;

            KeyPair = KeyA;
            m_stateA = true;

            while (movingTime <= duration)
            {
                float t = movingTime / duration;
                float normalizeTime = FTransformation(t);

                m_spriteRendererA.color = Vector4.Lerp(startA, destinationA, normalizeTime);
                m_spriteRendererB.color = Vector4.Lerp(startB, destinationB, normalizeTime);

                movingTime += Time.deltaTime;

                yield return null;
            }

            m_spriteRendererA.color = destinationA;
            m_spriteRendererB.color = destinationB;


            m_transformationInProgress = false;

            if (onFinish != null)
                onFinish();
        }

        /// <summary>
        /// Gives the same end state as AtoBTransformation without animation and without touching
        /// TransformationInProgress.
        /// </summary>
        private void AtoBInstantTransformation()
        {
            var destinationA = new Vector4(m_spriteRendererA.color.r, m_spriteRendererA.color.g, m_spriteRendererA.color.b, 0f);
            var destinationB = new Vector4(m_spriteRendererB.color.r, m_spriteRendererB.color.g, m_spriteRendererB.color.b, 1f);

            m_spriteRendererA.color = destinationA;
            m_spriteRendererB.color = destinationB;

            m_colliderA.enabled = false;
            m_currentCollider = m_colliderB;
            m_spriteRenderer = m_spriteRendererB;

            m_colliderB.enabled = true;

            KeyPair = KeyB;
            m_stateA = false;
            m_spriteRendererA.color = destinationA;
            m_spriteRendererB.color = destinationB;
        }

        private void BtoAInstantTransformation()
        {
            var destinationA = new Vector4(m_spriteRendererA.color.r, m_spriteRendererA.color.g, m_spriteRendererA.color.b, 1f);
            var destinationB = new Vector4(m_spriteRendererB.color.r, m_spriteRendererB.color.g, m_spriteRendererB.color.b, 0f);
            m_colliderB.enabled = false;
            m_currentCollider = m_colliderA;
            m_spriteRenderer = m_spriteRendererA;

            m_colliderA.enabled = true;

            KeyPair = KeyA;
            m_stateA = true;

            m_spriteRendererA.color = destinationA;
            m_spriteRendererB.color = destinationB;

            m_spriteRendererA.color = destinationA;
            m_spriteRendererB.color = destinationB;
        }

        /// <summary>
        /// With blink count 2 this is (cos(5πt − π) + 1) / 2: 0 at t 0, 1 at 0.2, 0 at 0.4, 1 at
        /// 0.6, 0 at 0.8 and 1 at 1, so the looks swap back and forth twice before settling; over 3
        /// seconds the peaks fall at 0.6, 1.8 and 3 seconds.
        /// </summary>
        private float FTransformation(float t)
        {
            return (Mathf.Cos(t * (m_transformationBlinkCount * 2 + 1) * Mathf.PI - Mathf.PI) + 1) / 2f;
        }
    }
}
