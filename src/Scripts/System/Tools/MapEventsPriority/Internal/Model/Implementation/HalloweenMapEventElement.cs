/*
 * Shows a map button for the Halloween special event and opens that event's offer window when the
 * button is tapped. Each UpdateElement rebuilds the button's visibility from the special events
 * holder, and a click reads the same holder's event list. Initialize adds the click listener and
 * Dispose removes it, so the two calls must be paired. The timer-text methods switch between a
 * localized sale word and a countdown to the end time in GlobalConst, using coroutine fades from
 * the shared utility container.
 */
using System;
using System.Linq;
using Assets.Scripts.Core.SpecialEvent;
using Assets.Scripts.Core.SpecialEvent.Events;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using I2.Loc;
using Scripts.System.Scripts.System.Tools.MapEventsPriority.Internal.Abstraction;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Scripts.System.Tools.MapEventsPriority.Internal.Model.Implementation
{
    public sealed class HalloweenMapEventElement : AbstractMapEventElement
    {
        [SerializeField] 
        private Button m_halloweenButton;

        [SerializeField]
        private TMPro.TextMeshProUGUI m_halloweenTimerText;

        /// <summary>
        /// Holder used on click to open the special offer window for the Halloween event.
        /// </summary>
        private EventHolder m_eventsHolder;
        private SpecialEventsHolder m_specialEventsHolder;
        private UtilityContainer m_utilityContainer;
        /// <summary>
        /// True while the sale-word phase is showing; false while the day/hour countdown phase is
        /// showing.
        /// </summary>
        private bool m_halloSale;
        /// <summary>
        /// Ticks counted in the current phase; it goes back to 0 on each phase switch.
        /// </summary>
        private int m_halloTicks;
        /// <summary>
        /// Set when a phase switch happens while the GameObject is inactive, so the fade can run
        /// later from InitializeHalloweenText.
        /// </summary>
        private bool m_isStartCoroutineEvent;
        
        [Inject]
        private void Construct(EventHolder eventHolder)
        {
            m_eventsHolder = eventHolder;
            // These two come from the global application container, not from injection; every
            // later method reads these fields, so Construct must run first.
            m_specialEventsHolder = ApplicationContainer.Instance.SpecialEventsHolder;
            m_utilityContainer = ApplicationContainer.Instance.Utility;
        }
        
        public override void Initialize()
        {
            m_halloweenButton.onClick.AddListener(OnHalloweenOfferButtonClick);
        }

        public override void UpdateElement()
        {
            CheckExclusives();
        }

        public override void Dispose()
        {
            m_halloweenButton.onClick.RemoveListener(OnHalloweenOfferButtonClick);
        }

        private void OnHalloweenOfferButtonClick()
        {
            // First throws InvalidOperationException if the list has no Halloween event; the
            // button is only made visible when CheckExclusives found one, but the list can change
            // between an update and a click.
            EventBase localEvent = m_specialEventsHolder.GetCurrentEventsList()
                .Where(g => g.eventType == SpecialEventType.Halloween).First<EventBase>();

            m_eventsHolder.OnShowSpecialOfferWindow(localEvent, true);
        }

        private void StartHalloweenTimer()
        {
            m_halloweenTimerText.text = LocalizationManager.GetTranslation("common/sale_word");
        }
        
        private void CheckExclusives()
        {
            // The button is hidden first, so an early return or a missing Halloween event leaves
            // it hidden.
            m_halloweenButton.gameObject.SetActive(false);

            if (!m_specialEventsHolder.IsAnyEventActive)
            {
                return;
            }
            
            if (m_specialEventsHolder.GetCurrentEventsList()
                .Where(g => g.eventType == SpecialEventType.Halloween).Any<EventBase>())
            {
                m_halloweenButton.gameObject.SetActive(true);
            }
        }
        
        private void InitializeHalloweenText()
        {
            // Unity cannot start a coroutine on an inactive GameObject, so the tick handler only
            // sets this flag and the fade is run here once; the flag is cleared before the
            // coroutine starts.
            if (m_isStartCoroutineEvent)
            {
                m_isStartCoroutineEvent = false;

                // The text fades to alpha 0 over 0.5 s, changes inside the callback while it is
                // invisible, and then fades back to alpha 1.
                StartCoroutine(m_utilityContainer.TransformAnimation.Fade(m_halloweenTimerText, 0, 0.5f, (() =>
                {
                    m_halloweenTimerText.text = LocalizationManager.GetTranslation("common/sale_word");
                    StartCoroutine(m_utilityContainer.TransformAnimation.Fade(m_halloweenTimerText, 1, 0.5f));
                })));
            }
        }
        
        private void OnHalloweenTimerTick(TimeSpan span)
        {
            var endTime = ApplicationContainer.Instance.GlobalConst.EndtNewYear;
	        var timeLeft = endTime - DateTime.Now;

	        // If more than one day (86400 s) is left, the text alternates between phases;
	        // otherwise it shows a plain hours-and-minutes countdown.
	        if (timeLeft.TotalSeconds > 86400)
	        {
		        if (m_halloSale)
		        {
			        // Ticks 0 through 60 keep the current text, so each phase lasts 61 ticks and
			        // the switch happens on the 62nd.
			        if (m_halloTicks <= 60)
			        {
				        m_halloweenTimerText.text = LocalizationManager.GetTranslation("common/sale_word");
				        m_halloTicks++;
			        }
			        else
			        {
				        m_halloSale = false;
				        m_halloTicks = 0;

				        if (this.gameObject.activeSelf)
				        {
					        StartCoroutine(m_utilityContainer.TransformAnimation.Fade(m_halloweenTimerText, 0, 0.5f, (() =>
					        {
						        // Example: 2 days 5 hours 30 minutes left gives "02d05h", because
						        // the "dd" and "hh" format specifiers pad the day and hour
						        // components to two digits.
						        m_halloweenTimerText.text = TimeSpan.FromSeconds((endTime - DateTime.Now).TotalSeconds).ToString("dd") + "d" + TimeSpan.FromSeconds((endTime - DateTime.Now).TotalSeconds).ToString("hh") + "h";
						        StartCoroutine(m_utilityContainer.TransformAnimation.Fade(m_halloweenTimerText, 1, 0.5f));
					        })));
				        }
				        else
				        {
					        m_isStartCoroutineEvent = true;
				        }
			        }
		        }
		        else
		        {
			        if (m_halloTicks <= 60)
			        {
				        m_halloweenTimerText.text = TimeSpan.FromSeconds((endTime - DateTime.Now).TotalSeconds).ToString("dd") + "d" + TimeSpan.FromSeconds((endTime - DateTime.Now).TotalSeconds).ToString("hh") + "h";
				        m_halloTicks++;
			        }
			        else
			        {
				        m_halloTicks = 0;
				        m_halloSale = true;

				        if (this.gameObject.activeSelf)
				        {
					        StartCoroutine(m_utilityContainer.TransformAnimation.Fade(m_halloweenTimerText, 0, 0.5f, (() =>
					        {
						        m_halloweenTimerText.text = LocalizationManager.GetTranslation("common/sale_word");
						        StartCoroutine(m_utilityContainer.TransformAnimation.Fade(m_halloweenTimerText,
							        1, 0.5f));

					        })));
				        }
				        else
				        {
					        m_isStartCoroutineEvent = true;
				        }
			        }
		        }
	        }
	        else
	        {
		        // A fade that stopped at alpha 0 would leave the text invisible in the final day,
		        // so it is faded back in here.
		        if (m_halloweenTimerText.color.a == 0)
		        {
			        StartCoroutine(m_utilityContainer.TransformAnimation.Fade(m_halloweenTimerText, 1, 0.5f));
		        }

		        // Example: 5 h 7 min left gives "05h07m"; "hh" is only the hour component (0–23),
		        // which is the whole count here because less than a day remains.
		        m_halloweenTimerText.text = TimeSpan.FromSeconds((endTime - DateTime.Now).TotalSeconds).ToString("hh") + "h" + TimeSpan.FromSeconds((endTime - DateTime.Now).TotalSeconds).ToString("mm") + "m";
	        }
        }
    }
}
