/*
 * An offer window that, when shown, fires the in-game panel move event, shows or hides its close
 * button and starts a countdown to an end time read from the global constants. The countdown first
 * shows a sale word. If more than a day remains at the start, it then rewrites days and hours each
 * real-time minute without end; otherwise it fades the label and shows hours and minutes,
 * refreshed each minute. Continue opens the shop on the crystal tab and closes this window.
 */
using System;
using System.Collections;
using Assets.Scripts.UI.Window.ShopWindow;
using Assets.Scripts.System.Application;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.EventWindows.Halloween
{
	public class HalloweenOfferWindow : ObjectWindow
	{
		[SerializeField] private GameObject m_closeButton;
		[SerializeField] private TextMeshProUGUI m_halloweenTimerText;
		
		public void Show(bool closeable)
		{
			base.Show();
			Singleton<ApplicationContainer>.Instance.EventHolder.OnIngamePanelElementsMoveEvent.Invoke(true);
			m_closeButton.SetActive(closeable);
			StartHalloweenTimer();
		}
		
		public void OnCloseButtonClick()
		{
			Singleton<ApplicationContainer>.Instance.EventHolder.OnWindowClose(this, true);
		}
		
		private void StartHalloweenTimer()
		{
			m_halloweenTimerText.text = LocalizationManager.GetTranslation("common/sale_word");
			// The coroutine runs on this window, so it stops when the window's GameObject is
			// disabled or destroyed.
			StartCoroutine(HalloweenCounterCycle());
		}

		private IEnumerator HalloweenCounterCycle()
		{
			DateTime endTime = Singleton<ApplicationContainer>.Instance.GlobalConst.EndtNewYear;

			TimeSpan timeLeft = endTime - DateTime.Now;
			// The branch is chosen once, at the start. A window opened with 30 hours left keeps
			// the day-and-hour format even after less than a day remains, because that loop never
			// exits.
			if (timeLeft.TotalSeconds > 24 * 60 * 60)
			{
				while (true)
				{
					// The "dd" and "hh" formats give the whole-day and hour components: 2 days 5
					// hours shows as "02 d05h" here and "02d 05h" in the loop below.
					m_halloweenTimerText.text = TimeSpan.FromSeconds((endTime - DateTime.Now).TotalSeconds).ToString("dd") + " d" +
					                            TimeSpan.FromSeconds((endTime - DateTime.Now).TotalSeconds)
						                            .ToString("hh") + "h";
					for (int i = 0; i < 60; i++)
					{
						m_halloweenTimerText.text =
							TimeSpan.FromSeconds((endTime - DateTime.Now).TotalSeconds).ToString("dd") + "d " +
							TimeSpan.FromSeconds((endTime - DateTime.Now).TotalSeconds).ToString("hh") + "h";
						yield return new WaitForSecondsRealtime(60f);
					}
				}
			}
			
			// Waits for the fade coroutine to finish before the hour-and-minute loop starts.
			yield return StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.Fade(m_halloweenTimerText, 1, 0.5f, null));
			while (true)
			{
				// Example: 5 hours 20 minutes left shows as "05h 20m". Only the hour and minute
				// components appear, which is enough because this loop runs only when at most a
				// day remains.
				m_halloweenTimerText.text =
					TimeSpan.FromSeconds((endTime - DateTime.Now).TotalSeconds).ToString("hh") + "h " +
					TimeSpan.FromSeconds((endTime - DateTime.Now).TotalSeconds).ToString("mm") + "m";
				yield return new WaitForSecondsRealtime(60f);
			}
		}
		
		public void OnContinueClick()
		{
			// Opens the shop on the crystal tab before closing this window.
			Singleton<ApplicationContainer>.Instance.EventHolder.OnShowShopWindowEvent.Invoke(ShopWindow.ShopWindow.ShopWindowTab.CrystalTab, false, null, true);
			Singleton<ApplicationContainer>.Instance.EventHolder.OnWindowClose(this, true);
		}
		
		public override void Close()
		{
			base.Close();
		}
	}
}
