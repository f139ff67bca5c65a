/*
 * Keeps the countdown timers for in-game offers and events, creating each one on first need and
 * advancing all of them from the Zenject tick loop. Most remaining times come from persisted game
 * state as a configured length in minutes minus accumulated seconds. The waterfall and snake times
 * come from their services, the new-year time from the clock, and the free-crystal, wheel and cups
 * times from the event that starts them. Events on the shared event holder start or recompute
 * timers. The tick handlers write flags to game state, close finished map-event entries and
 * re-raise each tick on the event holder. Initialize must run before any event-driven timer can
 * start, and Tick only advances timers that already exist.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.GameEvents;
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Window;
using Scripts.System.Tools;
using Scripts.System.Tools.MapEventsPriority.Internal.Data;
using Zenject;

namespace Assets.Scripts.System.Tools
{
	/// <summary>
	/// Every timer field stays null until a positive duration first reaches its Update or Start
	/// method, so every use below checks for null first.
	/// </summary>
	public class ApplicationTimersHolder : ITickable
	{
		private RealtimeTimer m_personalOfferTimer;

		private RealtimeTimer m_firstPurchaseMultiplierTimer;

		/// <summary>
		/// Created without an OnTimeTick handler, so it affects behaviour only through IsRunning,
		/// which blocks restarts in UpdateFirstMultiplierCooldownTimer.
		/// </summary>
		private RealtimeTimer m_firstPurchaseMultiplierCooldownTimer;

		private RealtimeTimer m_beginnerOfferTimer;

		private RealtimeTimer m_waterfallOfferTimer;

		private RealtimeTimer m_snakeOfferTimer;

		private RealtimeTimer m_preCooldownTimer;

		private RealtimeTimer m_freeCrystalTimer;

		/// <summary>
		/// Like the cooldown timer above, it has no tick handler; its IsRunning state stops
		/// UpdateToNextPersonalOfferTimer from restarting it.
		/// </summary>
		private RealtimeTimer m_toNextPersonalOfferTimer;

		private RealtimeTimer m_wofTimer;

		private RealtimeTimer m_newYearTimer;

		private RealtimeTimer m_cupsEventTimer;

		private RealtimeTimer m_cupsScoreCountTimer;

		/// <summary>
		/// Timers registered from outside through AddOtherTimer. Tick advances them, but nothing in
		/// this class creates, subscribes to or removes them.
		/// </summary>
		private List<RealtimeTimer> m_otherTimers = new List<RealtimeTimer>();

		/// <summary>
		/// Events are subscribed before the counters are computed, so an event raised while they
		/// are computed is already handled. Calling Initialize twice would subscribe every handler
		/// twice.
		/// </summary>
		public void Initialize()
		{
			InitEvents();
			UpdatePersonalOfferCounter();
			UpdateToNextPersonalOfferCounter();
			StartNewYearTimerIfNeeded();
		}

		/// <summary>
		/// A timer already in the list, by Equals, is not added again, so Tick advances it at most
		/// once per frame.
		/// </summary>
		public void AddOtherTimer(RealtimeTimer timer)
		{
			if (!m_otherTimers.Contains(timer))
			{
				m_otherTimers.Add(timer);
			}
		}

		private void InitEvents()
		{
			Singleton<ApplicationContainer>.Instance.EventHolder.OnStartFreeCrystalTimerEvent += StartFreeCrystalTimer;
			Singleton<ApplicationContainer>.Instance.EventHolder.OnStartPersonalOfferTimerEvent += UpdatePersonalOfferCounter;
			Singleton<ApplicationContainer>.Instance.EventHolder.OnStartFirstMultiplierTimerEvent += StartFirstMultiplierTimer;
			Singleton<ApplicationContainer>.Instance.EventHolder.OnStartFirstMultiplierCooldownTimerEvent += StartFirstMultiplierCooldownTimer;
			Singleton<ApplicationContainer>.Instance.EventHolder.OnStartPreCooldownTimerEvent += UpdatePreCooldownCounter;
			Singleton<ApplicationContainer>.Instance.EventHolder.OnStartBeginnerOfferTimerEvent += UpdateBeginnerOfferCounter;
			Singleton<ApplicationContainer>.Instance.EventHolder.OnStartWaterfallOfferTimerEvent += UpdateWaterfallOfferCounter;
			Singleton<ApplicationContainer>.Instance.EventHolder.OnStartSnakeOfferTimerEvent += UpdateSnakeOfferCounter;
			Singleton<ApplicationContainer>.Instance.EventHolder.OnStartToNextPersonalOfferTimerEvent += UpdateToNextPersonalOfferCounter;
			Singleton<ApplicationContainer>.Instance.EventHolder.OnChangeStateWindowEvent += OnChangeStateWindow;
			Singleton<ApplicationContainer>.Instance.EventHolder.OnStartWOFTimeTickEvent += StartWOFTimer;
			Singleton<ApplicationContainer>.Instance.EventHolder.OnStartCupsScoreCountTimerEvent += StartCupsScoreCountTimer;
			Singleton<ApplicationContainer>.Instance.EventHolder.OnStartCupsEventTimerEvent += StartCupsEventTimer;
		}

		/// <summary>
		/// Recomputes timers from saved state. The beginner timer is refreshed only while it runs,
		/// and the waterfall and snake timers only once they exist. The rest are recomputed every
		/// time, so any whose remaining time is zero or negative repeat their end-of-period
		/// handling on each call.
		/// </summary>
		public void RefreshCounters()
		{
			if (m_beginnerOfferTimer != null && m_beginnerOfferTimer.IsRunning)
			{
				UpdateBeginnerOfferCounter();
			}
			if (m_waterfallOfferTimer != null)
			{
				UpdateWaterfallOfferCounter();
			}
			if (m_snakeOfferTimer != null)
			{
				UpdateSnakeOfferCounter();
			}
			UpdatePersonalOfferCounter();
			UpdateToNextPersonalOfferCounter();
			UpdatePreCooldownCounter();
			StartFirstMultiplierTimer();
			StartFirstMultiplierCooldownTimer();
		}

		/// <summary>
		/// On any window state change, time is captured while the personal-offer or first-purchase
		/// timer is running. If both run, ForceCaptureTime is called twice.
		/// </summary>
		private void OnChangeStateWindow(IWindow window)
		{
			if (m_personalOfferTimer != null && m_personalOfferTimer.IsRunning)
			{
				Singleton<ApplicationContainer>.Instance.EventHolder.ForceCaptureTime();
			}
			if (m_firstPurchaseMultiplierTimer != null && m_firstPurchaseMultiplierTimer.IsRunning)
			{
				Singleton<ApplicationContainer>.Instance.EventHolder.ForceCaptureTime();
			}
		}

		private void UpdatePersonalOfferCounter()
		{
			// Runs before the accumulated action time is read below.
			Singleton<ApplicationContainer>.Instance.EventHolder.ForceCaptureTime();
			TimeSpan a = TimeSpan.FromMinutes(Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_LAST_COOLDOWN_ACTION));
			TimeSpan b = TimeSpan.FromSeconds(Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateFloatValue(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_SUM_ACTION_TIME));
			// Example: a cooldown of 30 minutes and 600 accumulated seconds gives 20 minutes left.
			// A result of zero or less fires the tick handler once instead of running the timer.
			UpdatePersonalOfferTimer(a - b);
		}

		/// <summary>
		/// Two remaining times are computed: t, the cooldown minus action time, and t2, the minimum
		/// game time minus game time played. Debug mode picks the debug constants for both. With
		/// the alternative feature on, and before the minimum game time is reached, the larger of
		/// the two is used.
		/// </summary>
		private void UpdateBeginnerOfferCounter()
		{
			TimeSpan left = TimeSpan.FromMinutes(Singleton<ApplicationContainer>.Instance.IsDebugMode ? Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_COOLDOWN_DEBUG : Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_COOLDOWN);
			TimeSpan b = TimeSpan.FromSeconds(Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateFloatValue(Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_SUM_ACTION_TIME));
			TimeSpan b2 = TimeSpan.FromSeconds(Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateFloatValue(Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_SUM_GAME_TIME));
			int beginnerMinGameTime = (Singleton<ApplicationContainer>.Instance.IsDebugMode ? Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_MIN_GAME_TIME_DEBUG : Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_MIN_GAME_TIME);
			TimeSpan t = left - b;
			TimeSpan t2 = TimeSpan.FromMinutes(beginnerMinGameTime) - b2;
			// Example: a 60-minute cooldown with 3000 action seconds gives t = 10 min. A 30-minute
			// minimum with 600 game seconds gives t2 = 20 min. 600 s is under 30 min and t <= t2,
			// so 20 min is used. With the feature off, 10 min is used.
			TimeSpan span = ((Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.IsBeginnerOfferAlternativeEnabled && b2 < TimeSpan.FromMinutes(beginnerMinGameTime) && t <= t2) ? t2 : t);
			UpdateBeginnerOfferTimer(span);
		}

		/// <summary>
		/// The remaining time comes entirely from the waterfall controller; this method only routes
		/// it into the shared timer logic.
		/// </summary>
		private void UpdateWaterfallOfferCounter()
		{
			TimeSpan time = Singleton<ApplicationContainer>.Instance.WaterfallController.CalculateTimeLeftForRespawn();
			UpdateWaterfallOfferTimer(time);
		}

		private void UpdateSnakeOfferCounter()
		{
			TimeSpan time = Singleton<ApplicationContainer>.Instance.SnakeOfferService.CalculateTimeLeftForRespawn();
			UpdateSnakeOfferTimer(time);
		}

		/// <summary>
		/// Runs only between the start of the pre-cooldown and its end, both marked by keys in game
		/// state. Before the start key exists, or after the end key exists, nothing happens.
		/// </summary>
		private void UpdatePreCooldownCounter()
		{
			if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_PRE_COOLDOWN_STARTED) && !Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_PRE_COOLDOWN_OVER))
			{
				TimeSpan a = TimeSpan.FromMinutes(Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_LAST_PRE_COOLDOWN));
				TimeSpan b = TimeSpan.FromSeconds(Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateFloatValue(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_SUM_PRE_TIME));
				UpdatePreCooldownTimer(a - b);
			}
		}

		/// <summary>
		/// Uses the idle cooldown and idle time rather than the action values used by
		/// UpdatePersonalOfferCounter.
		/// </summary>
		private void UpdateToNextPersonalOfferCounter()
		{
			TimeSpan a = TimeSpan.FromMinutes(Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_LAST_COOLDOWN_IDLE));
			TimeSpan b = TimeSpan.FromSeconds(Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateFloatValue(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_SUM_IDLE_TIME));
			UpdateToNextPersonalOfferTimer(a - b);
		}

		/// <summary>
		/// Shared pattern for the offer timers. A positive time creates the timer lazily,
		/// subscribes its handler exactly once, and restarts it with Run. A time of zero or less
		/// skips the timer and calls the tick handler once with that span, so end-of-period logic
		/// runs at once.
		/// </summary>
		private void UpdatePersonalOfferTimer(TimeSpan time)
		{
			if (time.TotalSeconds > 0.0)
			{
				if (m_personalOfferTimer == null)
				{
					m_personalOfferTimer = new RealtimeTimer();
					m_personalOfferTimer.OnTimeTick += OnPersonalOfferTimeTick;
				}
				m_personalOfferTimer.Run(time);
			}
			else
			{
				OnPersonalOfferTimeTick(time);
			}
		}

		/// <summary>
		/// The else branch first calls OnBeginnerOfferTimeTick, which for a span under 0.1 s
		/// already sets both state keys and calls InitPreCooldown. The steps after it then set the
		/// same keys again, raise the finish and map-active events, and reach InitPreCooldown a
		/// second time.
		/// </summary>
		private void UpdateBeginnerOfferTimer(TimeSpan time)
		{
			if (time.TotalSeconds > 0.0)
			{
				if (m_beginnerOfferTimer == null)
				{
					m_beginnerOfferTimer = new RealtimeTimer();
					m_beginnerOfferTimer.OnTimeTick += OnBeginnerOfferTimeTick;
				}
				m_beginnerOfferTimer.Run(time);
			}
			else
			{
				OnBeginnerOfferTimeTick(time);
				Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_POPUP_OVER_KEY, 1);
				Singleton<ApplicationContainer>.Instance.EventHolder.OnTriggerBeginnerOfferFinish();
				Singleton<ApplicationContainer>.Instance.EventHolder.OnMapActive();
				Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_PRE_COOLDOWN_STARTED, 1);
				Singleton<ApplicationContainer>.Instance.PersonalOfferController.InitPreCooldown();
			}
		}

		/// <summary>
		/// For a span of zero or less, OnWaterfallTimeTick has already raised WaterfallOver and
		/// closed the map entry before the WaterfallOver call here.
		/// </summary>
		private void UpdateWaterfallOfferTimer(TimeSpan time)
		{
			if (time.TotalSeconds > 0.0)
			{
				if (m_waterfallOfferTimer == null)
				{
					m_waterfallOfferTimer = new RealtimeTimer();
					m_waterfallOfferTimer.OnTimeTick += OnWaterfallTimeTick;
				}
				m_waterfallOfferTimer.Run(time);
			}
			else
			{
				OnWaterfallTimeTick(time);
				Singleton<ApplicationContainer>.Instance.EventHolder.WaterfallOver();
			}
		}

		/// <summary>
		/// Same flow as the waterfall timer: for a span of zero or less, OnSnakeTimeTick raises
		/// SnakeOver before the call here.
		/// </summary>
		private void UpdateSnakeOfferTimer(TimeSpan time)
		{
			if (time.TotalSeconds > 0.0)
			{
				if (m_snakeOfferTimer == null)
				{
					m_snakeOfferTimer = new RealtimeTimer();
					m_snakeOfferTimer.OnTimeTick += OnSnakeTimeTick;
				}
				m_snakeOfferTimer.Run(time);
			}
			else
			{
				OnSnakeTimeTick(time);
				Singleton<ApplicationContainer>.Instance.EventHolder.SnakeOver();
			}
		}

		/// <summary>
		/// The over key is also set by OnPreCooldownTimerTick when the span is under 0.1 s. That
		/// makes UpdatePreCooldownCounter stop recomputing this timer.
		/// </summary>
		private void UpdatePreCooldownTimer(TimeSpan time)
		{
			if (time.TotalSeconds > 0.0)
			{
				if (m_preCooldownTimer == null)
				{
					m_preCooldownTimer = new RealtimeTimer();
					m_preCooldownTimer.OnTimeTick += OnPreCooldownTimerTick;
				}
				m_preCooldownTimer.Run(time);
			}
			else
			{
				OnPreCooldownTimerTick(time);
				Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_PRE_COOLDOWN_OVER, 1);
			}
		}

		/// <summary>
		/// Unlike the other offer timers, a running timer is left alone. A new time is applied only
		/// once the timer has stopped or was never created.
		/// </summary>
		private void UpdateToNextPersonalOfferTimer(TimeSpan time)
		{
			if (m_toNextPersonalOfferTimer == null || !m_toNextPersonalOfferTimer.IsRunning)
			{
				if (time.TotalSeconds > 0.0)
				{
					if (m_toNextPersonalOfferTimer == null)
					{
						m_toNextPersonalOfferTimer = new RealtimeTimer();
					}
					m_toNextPersonalOfferTimer.Run(time);
				}
				else
				{
					OnNetPersonalOfferTimeTick(time);
				}
			}
		}

		/// <summary>
		/// a and b are thresholds in minutes, with debug values in debug mode. Example: with a = 10
		/// and b = 5, a span of 7 min sets only SHOW_2_NEEDED, and 4 min sets both. A flag is
		/// skipped once its DONE key exists.
		/// </summary>
		private void OnPersonalOfferTimeTick(TimeSpan span)
		{
			int a = (Singleton<ApplicationContainer>.Instance.IsDebugMode ? Singleton<ApplicationContainer>.Instance.GlobalConst.OFFERS_REPEAT_TIME_1_DEBUG : Singleton<ApplicationContainer>.Instance.GlobalConst.OFFERS_REPEAT_TIME_1);
			int b = (Singleton<ApplicationContainer>.Instance.IsDebugMode ? Singleton<ApplicationContainer>.Instance.GlobalConst.OFFERS_REPEAT_TIME_2_DEBUG : Singleton<ApplicationContainer>.Instance.GlobalConst.OFFERS_REPEAT_TIME_2);
			if (span.TotalMinutes < b && !Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_SHOW_3_DONE))
			{
				Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_SHOW_3_NEEDED, 1);
			}
			if (span.TotalMinutes < a && !Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_SHOW_2_DONE))
			{
				Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_SHOW_2_NEEDED, 1);
			}
			// A span under one second also covers the zero or negative span passed in directly by
			// UpdatePersonalOfferTimer.
			if (span.TotalSeconds < 1.0 && Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.ADS_INTERSTITIAL_CONDITIONAL_OFFER_STARTED))
			{
				Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.ADS_INTERSTITIAL_CONDITION_ACHIEVED, 1);
			}
			double totalSeconds = span.TotalSeconds;
			// The window (0, 1] s closes the map entry near the end of a running countdown. A span
			// of zero or less, passed in directly, does not close it.
			if (totalSeconds > 0.0 && totalSeconds <= 1.0)
			{
				Singleton<ApplicationContainer>.Instance.MapsEventPriorityService.CloseFinishedElement(MapEventType.PersonalOfferEvent);
			}
			Singleton<ApplicationContainer>.Instance.EventHolder.OnPersonalOfferTimeTick(span);
		}

		/// <summary>
		/// Uses the same thresholds and flag logic as OnPersonalOfferTimeTick, with beginner keys.
		/// It also ends the beginner period below 0.1 s and captures time on every tick.
		/// </summary>
		private void OnBeginnerOfferTimeTick(TimeSpan span)
		{
			int a = (Singleton<ApplicationContainer>.Instance.IsDebugMode ? Singleton<ApplicationContainer>.Instance.GlobalConst.OFFERS_REPEAT_TIME_1_DEBUG : Singleton<ApplicationContainer>.Instance.GlobalConst.OFFERS_REPEAT_TIME_1);
			int b = (Singleton<ApplicationContainer>.Instance.IsDebugMode ? Singleton<ApplicationContainer>.Instance.GlobalConst.OFFERS_REPEAT_TIME_2_DEBUG : Singleton<ApplicationContainer>.Instance.GlobalConst.OFFERS_REPEAT_TIME_2);
			if (span.TotalMinutes < b && !Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_SHOW_3_DONE))
			{
				Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_SHOW_3_NEEDED, 1);
			}
			if (span.TotalMinutes < a && !Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_SHOW_2_DONE))
			{
				Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_SHOW_2_NEEDED, 1);
			}
			double totalSeconds = span.TotalSeconds;
			if (totalSeconds > 0.0 && totalSeconds <= 1.0)
			{
				Singleton<ApplicationContainer>.Instance.MapsEventPriorityService.CloseFinishedElement(MapEventType.BeginnerOfferEvent);
			}
			// Under 0.1 s, the beginner popup is marked over and the personal-offer pre-cooldown
			// starts. This chains the beginner offer into UpdatePreCooldownCounter's active
			// window.
			if (span.TotalSeconds < 0.1)
			{
				Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_POPUP_OVER_KEY, 1);
				Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_PRE_COOLDOWN_STARTED, 1);
				Singleton<ApplicationContainer>.Instance.PersonalOfferController.InitPreCooldown();
			}
			Singleton<ApplicationContainer>.Instance.EventHolder.ForceCaptureTime();
			Singleton<ApplicationContainer>.Instance.EventHolder.OnBeginnerOfferTimeTick(span);
		}

		/// <summary>
		/// The end check uses &lt;= 1 s, so both the last second of a countdown and a direct
		/// non-positive call end the event and close its map entry.
		/// </summary>
		private void OnWaterfallTimeTick(TimeSpan span)
		{
			if (span.TotalSeconds <= 1.0)
			{
				Singleton<ApplicationContainer>.Instance.EventHolder.WaterfallOver();
				Singleton<ApplicationContainer>.Instance.MapsEventPriorityService.CloseFinishedElement(MapEventType.WaterfallEvent);
			}
			Singleton<ApplicationContainer>.Instance.EventHolder.WaterfallTimerTick(span);
		}

		private void OnSnakeTimeTick(TimeSpan span)
		{
			if (span.TotalSeconds <= 1.0)
			{
				Singleton<ApplicationContainer>.Instance.EventHolder.SnakeOver();
				Singleton<ApplicationContainer>.Instance.MapsEventPriorityService.CloseFinishedElement(MapEventType.SnakeOffer);
			}
			Singleton<ApplicationContainer>.Instance.EventHolder.SnakeTimerTick(span);
		}

		/// <summary>
		/// Captures time on every tick, and marks the pre-cooldown over once under 0.1 s remain.
		/// </summary>
		private void OnPreCooldownTimerTick(TimeSpan span)
		{
			if (span.TotalSeconds < 0.1)
			{
				Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_PRE_COOLDOWN_OVER, 1);
			}
			Singleton<ApplicationContainer>.Instance.EventHolder.ForceCaptureTime();
		}

		/// <summary>
		/// Reached only from UpdateToNextPersonalOfferTimer when the remaining idle time is zero or
		/// less.
		/// </summary>
		private void OnNetPersonalOfferTimeTick(TimeSpan span)
		{
			Singleton<ApplicationContainer>.Instance.EventHolder.ForceCaptureTimeNex();
		}

		private void StartNewYearTimerIfNeeded()
		{
			// Subtracts the local clock from the configured end. If the end has passed, no timer
			// is created and no new-year ticks are raised.
			TimeSpan span = Singleton<ApplicationContainer>.Instance.GlobalConst.EndtNewYear - DateTime.Now;
			if (span.TotalSeconds > 0.0)
			{
				CreateNewYearTimer(span);
			}
		}

		/// <summary>
		/// Passes 2f and the optional completion callback to Run. A non-positive time does nothing.
		/// </summary>
		private void CreateNewYearTimer(TimeSpan time, Action onComplete = null)
		{
			if (time.TotalSeconds > 0.0)
			{
				if (m_newYearTimer == null)
				{
					m_newYearTimer = new RealtimeTimer();
					m_newYearTimer.OnTimeTick += OnNewYearTimerTick;
				}
				m_newYearTimer.Run(time, 2f, onComplete);
			}
		}

		private void OnNewYearTimerTick(TimeSpan span)
		{
			Singleton<ApplicationContainer>.Instance.EventHolder.OnNewYearTimerTick(span);
		}

		/// <summary>
		/// A span of zero or less is ignored, with no tick and no callback. UpdateFreeCrystalTimer
		/// repeats the same positive check.
		/// </summary>
		private void StartFreeCrystalTimer(TimeSpan span, Action onComplete = null)
		{
			if (span.TotalSeconds > 0.0)
			{
				UpdateFreeCrystalTimer(span, onComplete);
			}
		}

		private void UpdateFreeCrystalTimer(TimeSpan time, Action onComplete = null)
		{
			if (time.TotalSeconds > 0.0)
			{
				if (m_freeCrystalTimer == null)
				{
					m_freeCrystalTimer = new RealtimeTimer();
					m_freeCrystalTimer.OnTimeTick += OnFreeCrystalTimeTick;
				}
				m_freeCrystalTimer.Run(time, 2f, onComplete);
			}
		}

		private void OnFreeCrystalTimeTick(TimeSpan span)
		{
			Singleton<ApplicationContainer>.Instance.EventHolder.OnFreeCrystalTimeTick(span);
		}

		/// <summary>
		/// Spans at or below about a tenth of a second are dropped here before reaching
		/// UpdateWOFTimer.
		/// </summary>
		private void StartWOFTimer(TimeSpan span, Action onComplete = null)
		{
			if (span.TotalSeconds > 0.100000001490116)
			{
				UpdateWOFTimer(span, onComplete);
			}
		}

		/// <summary>
		/// The caller's callback is wrapped so that it runs first and a final zero tick is raised
		/// after it. Listeners therefore get an explicit end signal on completion.
		/// </summary>
		private void UpdateWOFTimer(TimeSpan time, Action onComplete = null)
		{
			if (time.TotalSeconds > 0.0)
			{
				if (m_wofTimer == null)
				{
					m_wofTimer = new RealtimeTimer();
					m_wofTimer.OnTimeTick += OnWOFTimeTick;
				}
				Action onComplete2 = delegate
				{
					if (onComplete != null)
					{
						onComplete();
					}
					OnWOFTimeTick(TimeSpan.Zero);
				};
				m_wofTimer.Run(time, 2f, onComplete2);
			}
			else
			{
				OnWOFTimeTick(time);
			}
		}

		private void OnWOFTimeTick(TimeSpan span)
		{
			Singleton<ApplicationContainer>.Instance.EventHolder.OnWOFTimeTick(span);
		}

		/// <summary>
		/// A running cooldown is not restarted. At zero or less, only the direct ForceCaptureTime
		/// path runs, because the timer has no tick handler.
		/// </summary>
		private void UpdateFirstMultiplierCooldownTimer(TimeSpan time)
		{
			if (m_firstPurchaseMultiplierCooldownTimer == null || !m_firstPurchaseMultiplierCooldownTimer.IsRunning)
			{
				if (time.TotalSeconds > 0.0)
				{
					if (m_firstPurchaseMultiplierCooldownTimer == null)
					{
						m_firstPurchaseMultiplierCooldownTimer = new RealtimeTimer();
					}
					m_firstPurchaseMultiplierCooldownTimer.Run(time);
				}
				else
				{
					OnFirstMultiplierCooldownTimerTick(time);
				}
			}
		}

		/// <summary>
		/// The offer length in minutes comes from the first-purchase controller for the crystals
		/// offer, minus the accumulated action seconds.
		/// </summary>
		private void StartFirstMultiplierTimer()
		{
			TimeSpan a = TimeSpan.FromMinutes(Singleton<ApplicationContainer>.Instance.FirstPurchaseOfferController.GetOfferTime(FirstPurchaseOfferType.Crystals));
			TimeSpan b = TimeSpan.FromSeconds(Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateFloatValue(Singleton<ApplicationContainer>.Instance.GlobalConst.FIRST_PURCHASE_OFFER_SUM_ACTION_TIME_KEY));
			UpdateFirstMultiplierTimer(a - b);
		}

		private void UpdateFirstMultiplierTimer(TimeSpan time)
		{
			if (time.TotalSeconds > 0.0)
			{
				if (m_firstPurchaseMultiplierTimer == null)
				{
					m_firstPurchaseMultiplierTimer = new RealtimeTimer();
					m_firstPurchaseMultiplierTimer.OnTimeTick += OnFirstMultiplierTimerTick;
				}
				m_firstPurchaseMultiplierTimer.Run(time);
			}
			else
			{
				OnFirstMultiplierTimerTick(time);
			}
		}

		/// <summary>
		/// Uses the controller's cooldown length minus accumulated cooldown seconds, and feeds
		/// UpdateFirstMultiplierCooldownTimer.
		/// </summary>
		private void StartFirstMultiplierCooldownTimer()
		{
			TimeSpan a = TimeSpan.FromMinutes(Singleton<ApplicationContainer>.Instance.FirstPurchaseOfferController.CooldownTime);
			TimeSpan b = TimeSpan.FromSeconds(Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateFloatValue(Singleton<ApplicationContainer>.Instance.GlobalConst.FIRST_PURCHASE_OFFER_SUM_COOLDOWN_TIME_KEY));
			UpdateFirstMultiplierCooldownTimer(a - b);
		}

		private void OnFirstMultiplierCooldownTimerTick(TimeSpan span)
		{
			Singleton<ApplicationContainer>.Instance.EventHolder.ForceCaptureTime();
		}

		private void OnFirstMultiplierTimerTick(TimeSpan span)
		{
			Singleton<ApplicationContainer>.Instance.EventHolder.OnFirstMultiplierTimerTick(span);
		}

		private void StartCupsEventTimer(TimeSpan span)
		{
			TriggerCupsEventTimer(span);
		}

		/// <summary>
		/// The local OnFinish looks up the active cups event at completion time, so a missing or
		/// ended event is skipped through the null-conditional call. A running timer is not
		/// restarted, and a non-positive time is ignored.
		/// </summary>
		private void TriggerCupsEventTimer(TimeSpan time)
		{
			void OnFinish()
			{
				GameEventCups gameEventCups = Singleton<ApplicationContainer>.Instance.GameEventsHub.FindActivePermanentEvent(GameEventType.Cups) as GameEventCups;
				gameEventCups?.TryFinishEvent();
			}
			if (m_cupsEventTimer != null && m_cupsEventTimer.IsRunning)
			{
				return;
			}
			if (time.TotalSeconds > 0.0)
			{
				if (m_cupsEventTimer == null)
				{
					m_cupsEventTimer = new RealtimeTimer();
					m_cupsEventTimer.OnTimeTick += OnCupsEventTimeTick;
				}
				m_cupsEventTimer.Run(time, 2f, OnFinish);
			}
		}

		private void OnCupsEventTimeTick(TimeSpan span)
		{
			Singleton<ApplicationContainer>.Instance.EventHolder.OnCupsEventTimeTick(span);
		}

		private void StartCupsScoreCountTimer(TimeSpan span)
		{
			TriggerCupsScoreCountTimer(span);
		}

		/// <summary>
		/// Same guards as the cups event timer. On finish, the score-count flag is cleared before
		/// TryFinishEvent, so the finish check sees scoring as inactive.
		/// </summary>
		private void TriggerCupsScoreCountTimer(TimeSpan time)
		{
			void OnFinish()
			{
				GameEventCups gameEventCups = Singleton<ApplicationContainer>.Instance.GameEventsHub.FindActivePermanentEvent(GameEventType.Cups) as GameEventCups;
				if (gameEventCups != null)
				{
					gameEventCups.Progress.IsEventScoreCountActive = false;
					gameEventCups.TryFinishEvent();
				}
			}
			if (m_cupsScoreCountTimer != null && m_cupsScoreCountTimer.IsRunning)
			{
				return;
			}
			if (time.TotalSeconds > 0.0)
			{
				if (m_cupsScoreCountTimer == null)
				{
					m_cupsScoreCountTimer = new RealtimeTimer();
					m_cupsScoreCountTimer.OnTimeTick += OnCupsScoreCountTimeTick;
				}
				m_cupsScoreCountTimer.Run(time, 2f, OnFinish);
			}
		}

		private void OnCupsScoreCountTimeTick(TimeSpan span)
		{
			Singleton<ApplicationContainer>.Instance.EventHolder.OnCupsScoreCountTimeTick(span);
		}

		/// <summary>
		/// Advances every timer that exists, in a fixed order, once per Zenject tick. Timers that
		/// were never created cost only a null check.
		/// </summary>
		public void Tick()
		{
			if (m_personalOfferTimer != null)
			{
				m_personalOfferTimer.Timetik();
			}
			if (m_firstPurchaseMultiplierTimer != null)
			{
				m_firstPurchaseMultiplierTimer.Timetik();
			}
			if (m_firstPurchaseMultiplierCooldownTimer != null)
			{
				m_firstPurchaseMultiplierCooldownTimer.Timetik();
			}
			if (m_beginnerOfferTimer != null)
			{
				m_beginnerOfferTimer.Timetik();
			}
			if (m_waterfallOfferTimer != null)
			{
				m_waterfallOfferTimer.Timetik();
			}
			if (m_snakeOfferTimer != null)
			{
				m_snakeOfferTimer.Timetik();
			}
			if (m_preCooldownTimer != null)
			{
				m_preCooldownTimer.Timetik();
			}
			if (m_toNextPersonalOfferTimer != null)
			{
				m_toNextPersonalOfferTimer.Timetik();
			}
			if (m_wofTimer != null)
			{
				m_wofTimer.Timetik();
			}
			if (m_newYearTimer != null)
			{
				m_newYearTimer.Timetik();
			}
			if (m_otherTimers.Count > 0)
			{
				// The index loop re-reads Count on every pass, so a timer added to the list during
				// a callback is ticked in the same frame. A foreach loop would throw if the list
				// changed while it ran.
				for (int i = 0; i < m_otherTimers.Count; i++)
				{
					RealtimeTimer otherTimer = m_otherTimers[i];
					if (otherTimer != null)
					{
						otherTimer.Timetik();
					}
				}
			}
			if (m_freeCrystalTimer != null)
			{
				m_freeCrystalTimer.Timetik();
			}
			if (m_cupsEventTimer != null)
			{
				m_cupsEventTimer.Timetik();
			}
			if (m_cupsScoreCountTimer != null)
			{
				m_cupsScoreCountTimer.Timetik();
			}
		}
	}
}
