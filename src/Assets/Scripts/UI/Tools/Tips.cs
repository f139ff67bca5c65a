/*
 * Shows a short-lived tooltip on one of four plates: top, bottom, left boost or right boost. Each
 * Show overload stores the finish callback, fills the chosen plate and hides the others. It then
 * restarts the lifetime coroutine with m_time and Final. The position overloads clamp the point to
 * the screen bounds and pick a plate from its height and its closeness to the left or right edge.
 * The side overload uses only a boolean. The countdown overload routes a RealtimeTimer's ticks
 * into the chosen plate's message. Final, reached by click, by the lifetime coroutine or by a
 * repeated message, runs the callback and destroys the tooltip.
 */
using System;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Tools
{
    public class Tips : MonoBehaviour
    {
        [SerializeField] private Transform m_topPlate;
        [SerializeField] private TextMeshProUGUI m_topHeader;
        [SerializeField] private TextMeshProUGUI m_topMessage;

        [SerializeField] private Transform m_bottomPlate;
        [SerializeField] private TextMeshProUGUI m_bottomHeader;
        [SerializeField] private TextMeshProUGUI m_bottomMessage;

        [SerializeField] private GameObject m_boostLeft;
        [SerializeField] private TextMeshProUGUI m_boostLeftHeader;
        [SerializeField] private TextMeshProUGUI m_boostLeftMessage;

        [SerializeField] private GameObject m_boostRight;
              [SerializeField] private TextMeshProUGUI m_boostRightHeader;
        [SerializeField] private TextMeshProUGUI m_boostRightMessage;

        private Action m_onfinish;

        private Coroutine m_lifeTimer;
        /// <summary>
        /// Lifetime in seconds passed to WaitFor; every Show restarts it.
        /// </summary>
        private float m_time = 3;
        /// <summary>
        /// The last text message shown, compared against the next Show to detect a repeat.
        /// </summary>
        private string m_message;
        private RealtimeTimer m_adTimer;
        /// <summary>
        /// Points at whichever message field the countdown overload chose; TimeTick writes into it.
        /// </summary>
        private TextMeshProUGUI m_timeMessage;

        public void Show(string header, string message, Vector3 position, Action onFinish)
        {
            m_onfinish = onFinish;

            // A non-empty message equal to the previous one calls Final, which runs the callback
            // just stored and destroys the object. Destroy completes at frame end, so the rest of
            // this method still runs on an object that is about to disappear.
            if (!string.IsNullOrEmpty(m_message) && m_message == message)
            {
                Final();
            }

            this.m_message = message;
            // Clamps x and y to the screen bounds held by ApplicationContainer and keeps z.
            position = new Vector3(Mathf.Clamp(position.x, Singleton<ApplicationContainer>.Instance.ScrenMinPoint.x, Singleton<ApplicationContainer>.Instance.ScrenMaxPoint.x), Mathf.Clamp(position.y, Singleton<ApplicationContainer>.Instance.ScrenMinPoint.y, Singleton<ApplicationContainer>.Instance.ScrenMaxPoint.y), position.z);

            // This check comes first, so any point above 2.5 uses the bottom plate, even near a
            // screen edge.
            if (position.y > 2.5f)
            {
                m_boostLeft.SetActive(false);
                m_boostRight.SetActive(false);

                m_topPlate.gameObject.SetActive(false);
                m_bottomPlate.gameObject.SetActive(true);

                m_bottomHeader.text = header;
                m_bottomMessage.text = message;
                m_bottomPlate.transform.position = new Vector3(position.x, position.y, m_bottomPlate.transform.position.z);
            }
            else if (position.x < Singleton<ApplicationContainer>.Instance.ScrenMinPoint.x + 4f * ((float) Screen.width / (float) Screen.height / 2.1653333f))
            {
                m_topPlate.gameObject.SetActive(false);
                m_bottomPlate.gameObject.SetActive(false);
                m_boostLeft.SetActive(true);
                m_boostRight.SetActive(false);
                m_boostLeftHeader.text = header;
                m_boostLeftMessage.text = m_message;
                // The boost plates take the top plate's z rather than their own.
                m_boostLeft.transform.position = new Vector3(position.x, position.y, m_topPlate.transform.position.z);

            }
            else if (position.x > Singleton<ApplicationContainer>.Instance.ScrenMaxPoint.x - 4f * ((float) Screen.width / (float) Screen.height / 2.1653333f))
            {
                m_topPlate.gameObject.SetActive(false);
                m_bottomPlate.gameObject.SetActive(false);
                m_boostLeft.SetActive(false);
                m_boostRight.SetActive(true);
                m_boostRightHeader.text = header;
                m_boostRightMessage.text = m_message;
                m_boostRight.transform.position = new Vector3(position.x, position.y, m_topPlate.transform.position.z);

            }
            else
            {
                m_boostLeft.SetActive(false);
                m_boostRight.SetActive(false);
                m_topPlate.gameObject.SetActive(true);
                m_bottomPlate.gameObject.SetActive(false);

                m_topHeader.text = header;
                m_topMessage.text = message;
                m_topPlate.transform.position = new Vector3(position.x, position.y, m_topPlate.transform.position.z);
            }

            // Stops any earlier lifetime coroutine so it can't close this tip ahead of the new
            // lifetime.
            if (m_lifeTimer != null)
            {
                StopCoroutine(m_lifeTimer);
                m_lifeTimer = null;
            }

            // Passes m_time and Final to WaitFor and runs the result as a coroutine, keeping the
            // handle for the next Show to stop.
            m_lifeTimer = StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.WaitFor(m_time, Final));

        }

        /// <summary>
        /// Side-based variant: it never moves a plate, so the chosen boost plate keeps its current
        /// position. It also always hides the top and bottom plates.
        /// </summary>
        public void Show(string header, string message,bool isleft, Action onFinish)
        {
            m_onfinish = onFinish;

            // Same repeat check as the position overload: an identical non-empty message triggers
            // Final.
            if (!string.IsNullOrEmpty(m_message) && m_message == message)
            {
                Final();
            }

            this.m_message = message;

            m_topPlate.gameObject.SetActive(false);
            m_bottomPlate.gameObject.SetActive(false);
           

            if (isleft)
            {
                  m_boostLeft.SetActive(true);
                m_boostRight.SetActive(false);
                m_boostLeftHeader.text = header;
                m_boostLeftMessage.text = m_message;
             

            }
            else
            {
              
                m_boostLeft.SetActive(false);
                m_boostRight.SetActive(true);
                m_boostRightHeader.text = header;
                m_boostRightMessage.text = m_message;
               
            }



            // Restarts the lifetime exactly as the position overload does.
            if (m_lifeTimer != null)
            {
                StopCoroutine(m_lifeTimer);
                m_lifeTimer = null;
            }

            m_lifeTimer = StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.WaitFor(m_time, Final));

        }

        /// <summary>
        /// Countdown variant: the chosen plate's message shows the remaining time instead of text.
        /// </summary>
        public void Show(string header, TimeSpan timeSpan, Vector3 position, Action onFinish)
        {
            m_onfinish = onFinish;
            m_topPlate.gameObject.SetActive(false);
            m_bottomPlate.gameObject.SetActive(false);

            // Same clamping and plate choice as the text overload. Unlike that overload, there is
            // no repeat check and m_message is not updated.
            position = new Vector3(Mathf.Clamp(position.x, Singleton<ApplicationContainer>.Instance.ScrenMinPoint.x, Singleton<ApplicationContainer>.Instance.ScrenMaxPoint.x), Mathf.Clamp(position.y, Singleton<ApplicationContainer>.Instance.ScrenMinPoint.y, Singleton<ApplicationContainer>.Instance.ScrenMaxPoint.y), position.z);

            if (position.y > 2.5f)
            {
                m_boostLeft.SetActive(false);
                m_boostRight.SetActive(false);
                m_topPlate.gameObject.SetActive(false);
                m_bottomPlate.gameObject.SetActive(true);

                m_bottomHeader.text = header;
                m_timeMessage = m_bottomMessage;
                m_bottomPlate.transform.position = new Vector3(position.x, position.y, m_bottomPlate.transform.position.z);
            }
            else if (position.x < Singleton<ApplicationContainer>.Instance.ScrenMinPoint.x + 4f * ((float) Screen.width / (float) Screen.height / 2.1653333f))
            {
                m_topPlate.gameObject.SetActive(false);
                m_bottomPlate.gameObject.SetActive(false);
                m_boostLeft.SetActive(true);
                m_boostRight.SetActive(false);
                m_boostLeftHeader.text = header;
                // The boost message starts with m_message, the text stored by an earlier text Show
                // if there was one. The first tick with more than 0.1 seconds left replaces it.
                m_boostLeftMessage.text = m_message;
                m_timeMessage = m_boostLeftMessage;
                m_boostLeft.transform.position = new Vector3(position.x, position.y, m_topPlate.transform.position.z);

            }
            else if (position.x > Singleton<ApplicationContainer>.Instance.ScrenMaxPoint.x - 4f * ((float) Screen.width / (float) Screen.height / 2.1653333f))
            {
                m_topPlate.gameObject.SetActive(false);
                m_bottomPlate.gameObject.SetActive(false);
                m_boostLeft.SetActive(false);
                m_boostRight.SetActive(true);
                m_boostRightHeader.text = header;
                m_boostRightMessage.text = m_message;
                m_timeMessage = m_boostRightMessage;
                m_boostRight.transform.position = new Vector3(position.x, position.y, m_topPlate.transform.position.z);

            }
            else
            {
                m_boostLeft.SetActive(false);
                m_boostRight.SetActive(false);
                m_topPlate.gameObject.SetActive(true);
                m_bottomPlate.gameObject.SetActive(false);
                m_topHeader.text = header;
                // The top and bottom plates keep their previous message text until the first tick
                // overwrites it.
                m_timeMessage = m_topMessage;
                m_topPlate.transform.position = new Vector3(position.x, position.y, m_topPlate.transform.position.z);
            }

            // Start the timer after choosing a plate; TimeTick writes into the active plate's message.
            InitTimer(timeSpan);

            if (m_lifeTimer != null)
            {
                StopCoroutine(m_lifeTimer);
                m_lifeTimer = null;
            }

            m_lifeTimer = StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.WaitFor(m_time, Final));

        }

        public void OnClick()
        {
            Final();
        }
         

        /// <summary>
        /// Runs the stored callback, if any, and then destroys the tooltip object.
        /// </summary>
        private void Final()
        {
            if (m_onfinish != null)
            {
                m_onfinish();
            }

            Destroy(gameObject);
        }

        /// <summary>
        /// Removes TimeTick from the timer so later ticks don't write into a destroyed text field.
        /// </summary>
        private void OnDestroy()
        {
            if (m_adTimer != null)
            {
                m_adTimer.OnTimeTick -= TimeTick;
            }
        }

        private void InitTimer(TimeSpan time)
        {
            // For a positive span, the first call creates the timer, registers it with the
            // TimersHolder and subscribes once; later calls reuse it. A span of zero or less skips
            // the timer and calls TimeTick directly, which writes nothing.
            if (time.TotalSeconds > 0)
            {
                if (m_adTimer == null)
                {
                    m_adTimer = new RealtimeTimer();
                    Singleton<ApplicationContainer>.Instance.TimersHolder.AddOtherTimer(m_adTimer);
                    m_adTimer.OnTimeTick += TimeTick;
                }

                m_adTimer.Run(time, 2);
            }
            else
            {
                TimeTick(time);
            }
        }

        private void TimeTick(TimeSpan span)
        {
            // Spans at or below 0.1 seconds leave the last text in place. For 1 h 5 min 7 s the
            // text becomes "1:05<sup>07</sup>". Because "h" is the hours component, a span of a
            // day or more drops its days.
            if (span.TotalSeconds > 0.1)
            {
                m_timeMessage.text = span.ToString("h\\:mm") + "<sup>" + span.ToString("ss") + "</sup>";
            }
        }
    }
}
