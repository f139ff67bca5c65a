/*
 * Shows the snake offer's remaining time in a text label by listening to a shared timer-tick
 * event. Construct fetches the event holder from the application container, Initialize subscribes
 * and Dispose unsubscribes, so the calls must come in that order.
 */
using System;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using TMPro;
using UnityEngine;

namespace Scripts.System.Tools.SnakeOfferFeature.UI.Element
{
    public sealed class SnakePopupHeaderElement : MonoBehaviour, ISnakePopupHeaderElement
    {
        private const string END_TIME_TEXT = "--:--";
        private const int TIMER_ONLY_SECONDS_BORDER = 1;
        private const int TIMER_END_BORDER = 0;

        [Header("Content")]
        [SerializeField] private TextMeshProUGUI m_timerText;

        private EventHolder m_eventHolder;
        
        public void Construct()
        {
            m_eventHolder = ApplicationContainer.Instance.EventHolder;
        }
        
        public void Initialize()
        {
            m_eventHolder.OnSnakeTimerTickEvent += OnOfferTimerTick;
        }

        public void Dispose()
        {
            m_eventHolder.OnSnakeTimerTickEvent -= OnOfferTimerTick;
        }
        
        private void OnOfferTimerTick(TimeSpan span)
        {
            // The int cast drops fractional seconds, so 0.4 seconds left still passes this check
            // and is formatted as 0. Exactly zero or a negative span shows the placeholder
            // instead.
            if (span.TotalSeconds > TIMER_END_BORDER)
            {
                m_timerText.text = Fmt.FmtInterval((int)span.TotalSeconds, false, true);
            }
            else
            {
                m_timerText.text = END_TIME_TEXT;
            }
        }
    }
}
