/*
 * Active-state window base. Every Show overload raises OnChangeStateWindow on the event holder and
 * activates the GameObject, ignoring its arguments, and Close raises the same event and
 * deactivates it. Initialize overloads are empty hooks for subclasses. ScaleTo runs a coroutine
 * that moves the x and y scale toward a target at constant speed, and AddTimer attaches a Timer
 * component to the window's GameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.PersonalOffer;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Panel;
using UnityEngine;


namespace Assets.Scripts.UI.Window
{
    public class ObjectWindow : MonoBehaviour, IWindow
    {
        public virtual bool IsModal
        {
            get { return true; }
        }
        
        public virtual void Close()
        {
            // The state-change event is raised before the active flag changes, the same order
            // every Show overload uses.
            ApplicationContainer.Instance.EventHolder.OnChangeStateWindow(this);
            gameObject.SetActive(false);
        }

        public virtual void Initialize(IPanel parent)
        {
        }

        public virtual void Initialize()
        {
        }
        
        public virtual void Initialize(string message, Action onYes, Action onNo)
        {
        }
        
        public virtual void Initialize(string message, Action onOk)
        {
        }
        
        public virtual void Initialize(bool isOpenedFromMap)
        {
        }

        public virtual void Show()
        {
            ApplicationContainer.Instance.EventHolder.OnChangeStateWindow(this);
            gameObject.SetActive(true);
        }

        public virtual void Show(Action onWindowClosed)
        {
            ApplicationContainer.Instance.EventHolder.OnChangeStateWindow(this);
            gameObject.SetActive(true);
        }

        public virtual void Show(bool isOpenedFromMap)
        {
            ApplicationContainer.Instance.EventHolder.OnChangeStateWindow(this);
            gameObject.SetActive(true);
        }

        public virtual void Show(bool isOpenedFromMap, Action onClosedOrTriggered)
        {
            ApplicationContainer.Instance.EventHolder.OnChangeStateWindow(this);
            gameObject.SetActive(true);
        }

        public virtual void Show(OfferModel offerModel, Action onCloseOrTriggered)
        {
            ApplicationContainer.Instance.EventHolder.OnChangeStateWindow(this);
            gameObject.SetActive(true);
        }

        public virtual void Show(List<OfferModel> offerModels, Action onCloseOrTriggered)
        {
            ApplicationContainer.Instance.EventHolder.OnChangeStateWindow(this);
            gameObject.SetActive(true);
        }

        public virtual void Show(
            string headerText,
            string messageText,
            Action onOkAction,
            Action onCancelAction)
        {
            ApplicationContainer.Instance.EventHolder.OnChangeStateWindow(this);
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Scales this window's own transform; the overload below scales any given transform.
        /// </summary>
        protected void ScaleTo(Vector2 scale, float time, Action onFinish = null)
        {
            StartCoroutine(Scale(scale, time, onFinish));
        }

        protected void ScaleTo(Transform objectScale, Vector2 scale, float time, Action onFinish = null)
        {
            StartCoroutine(Scale(objectScale, scale, time, onFinish));
        }

        /// <summary>
        /// Each call adds a new Timer component to the window's GameObject.
        /// </summary>
        protected Timer AddTimer()
        {
            return gameObject.AddComponent<Timer>();
        }

        /// <summary>
        /// Speed is fixed up front as distance over time, so the animation takes about time seconds
        /// whatever the frame rate: scaling from (1,1) to (2,2) in 0.5 s gives a distance of about
        /// 1.414 and a speed of about 2.83 per second.
        /// </summary>
        private IEnumerator Scale(Vector2 scale, float time, Action onFinish)
        {
            var isScale = true;
            var distance = Vector2.Distance(transform.localScale, scale);
            var speed = distance / time;

            while (isScale)
            {
                // MoveTowards never overshoots, so x and y reach the target exactly; z is kept at
                // its current value.
                transform.localScale = Vector3.MoveTowards(transform.localScale, new Vector3(scale.x, scale.y, transform.localScale.z),
                    speed * Time.deltaTime);
                // Unity's Vector2 equality is approximate, so this ends the loop once x and y
                // match; onFinish runs once, and the coroutine ends after one more frame.
                if (new Vector2(transform.localScale.x, transform.localScale.y) == scale)
                {
                    isScale = false;
                    onFinish?.Invoke();
                }

                // Yielding null advances one step per frame; if the GameObject is deactivated, for
                // instance by Close, the coroutine stops and onFinish never runs.
                yield return null;
            }
        }

        private IEnumerator Scale(Transform obj, Vector2 scale, float time, Action onFinish)
        {
            var isScale = true;
            var distance = Vector2.Distance(obj.localScale, scale);
            var speed = distance / time;

            while (isScale)
            {
                // Same stepping as the self-scaling version, applied to obj while the coroutine
                // still runs on this window.
                obj.localScale = Vector3.MoveTowards(obj.localScale,
                    new Vector3(scale.x, scale.y, obj.localScale.z), speed * Time.deltaTime);
                if (new Vector2(obj.localScale.x, obj.localScale.y) == scale)
                {
                    isScale = false;
                    onFinish?.Invoke();
                }

                yield return null;
            }
        }
    }
}
