/*
 * Modal window base that adds a close callback, front-most placement and coroutine-driven sine
 * moves, scales and color fades to ObjectWindow. Show activates the window, raises it above its
 * siblings and stores the callback. Close runs ObjectWindow's deactivation, then the callback,
 * then destroys the object.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using System;
using UnityEngine;
using UnityEngine.UI;


namespace Assets.Scripts.UI.Window
{
    public abstract class InfoWindow : ObjectWindow
    {
        protected Timer m_timer;

        protected float m_showDuration;
        protected Vector3 m_platePositionOpened;
        protected Vector3 m_platePositionClosed;

        protected Action m_onClose;

        public override bool IsModal
        {
            get { return true; }
        }

        public virtual void Show(Action onClose)
        {
            base.Show();
            // Moving to the last sibling index makes the window draw over the other UI under the
            // same parent.
            transform.SetAsLastSibling();
            m_onClose = onClose;
        }

        /// <summary>
        /// Animations run as coroutines on this window, so they stop if its GameObject is
        /// deactivated; this one tweens localPosition, while the next one tweens world position.
        /// </summary>
        protected void SinusMoveTo(Transform transform, Vector3 end, float duration = 1f, Action onFinish = null)
        {
            StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.SinusMove(transform, transform.localPosition, end, duration, onFinish));
        }

        protected void SinusMoveAbsoluteTo(Transform transform, Vector3 end, float duration = 1f, Action onFinish = null)
        {
            StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.SinusMoveWorldPosition(transform, transform.position, end, duration, onFinish));
        }

        protected void SinusScaleTo(Transform transform, Vector3 scale, float duration = 1f, Action onFinish = null)
        {
            StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.SinusScale(transform, transform.localScale, scale, duration, onFinish));
        }

        protected void Fade(Image image, Color color, float duration = 1f, Action onFinish = null)
        {
            StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.ColorInterpolate(image, image.color, color, duration, onFinish));
        }

        public virtual void OnCloseButtonClick()
        {
            // Closing goes through the event holder rather than calling Close directly.
            ApplicationContainer.Instance.EventHolder.OnWindowClose(this, true);
        }

        public override void Close()
        {
            base.Close();
            // The callback fires after the window is already inactive but before Destroy, which
            // Unity carries out at the end of the frame.
            m_onClose?.Invoke();
            DestroySelf();
        }

        protected void DestroySelf()
        {
            Destroy(gameObject);
        }
    }
}
