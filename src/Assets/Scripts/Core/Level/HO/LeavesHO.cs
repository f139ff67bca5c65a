/*
 * Handles a draggable leaf item. When a drag starts it reports its position, and on release the
 * shared EventHolder chooses where it settles; it then slides there with its collider off. It
 * destroys itself when the shared destroy event fires.
 */
using Assets.Scripts.Core.Level;
using System;
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.Core.Level.HO
{
    public class LeavesHO : LevelItem
    {
        /// <summary>
        /// Must run before use: it sets the type to Leaf, turns dragging on and subscribes to the
        /// shared destroy event.
        /// </summary>
        public void Initialize()
        {
            m_dragNDropMargin = ApplicationContainer.Instance.AspectRatio < 1.5f ? 
                Vector4.zero : Vector4.zero;
            m_currentType = ElementType.Leaf;
            m_isDruggable = true;
            ApplicationContainer.Instance.EventHolder.OnDestroyItemEvent += Destroy;
        }

        public override void OnMouseDown()
        {
            base.OnMouseDown();
            ApplicationContainer.Instance.EventHolder.OnLeavesStartDrag(transform.localPosition);
        }

        public override void OnMouseUp()
        {
            // Replaces the base release handling. It stops the drag coroutine and moves the leaf
            // to the position returned by OnLeavesEndDrag. When a tutorial is active, it also
            // completes the leaves tutorial step.
            m_isMove = false;
            if (m_dragCorutine != null)
            {
                StopCoroutine(m_dragCorutine);
            }
            Vector2 pos = ApplicationContainer.Instance.EventHolder.OnLeavesEndDrag(transform.localPosition);
            ApplicationContainer.Instance.AudioController.PlaySound("ho/leaves_move_" + UnityEngine.Random.Range(1, 2));
            SinusMove(new Vector3(pos.x, pos.y, transform.localPosition.z), ApplicationContainer.Instance.GlobalConst.LEAVES_MOVE_DURATION, null);

            if(ApplicationContainer.Instance.TutorialController.IsActive)
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete,ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_LEAVES, 0);
        }

        public void SinusMove(Vector3 position, float duration, Action onFinish = null)
        {
            // The collider stays off for the whole move, so the leaf cannot be grabbed again until
            // it arrives.
            Collider.enabled = false;
            StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.SinusMove(transform, transform.localPosition, position, duration, () =>
            {
                Collider.enabled = true;
                if(onFinish!=null)
                {
                    onFinish();
                }
            }));
        }

        private void Destroy()
        {
            // Inside this method, Destroy(gameObject) resolves to Unity's Object.Destroy, not to
            // this parameterless method. OnDestroy unsubscribes again, which does nothing once the
            // handler is removed.
            ApplicationContainer.Instance.EventHolder.OnDestroyItemEvent -= Destroy;
            Destroy(gameObject);
        }

        private void OnDestroy()
        {
            ApplicationContainer.Instance.EventHolder.OnDestroyItemEvent -= Destroy;
        }

        public void SetColor(Color color)
        {
            m_spriteRenderer.color = color;
        }
    }
}
