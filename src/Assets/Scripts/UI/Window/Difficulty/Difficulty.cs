/*
 * A window that picks the current profile's game mode with three toggles and keeps the pending
 * choice in m_isMod. Initialize turns off main menu effects, fills the localized labels and
 * switches on the toggle that matches the stored mode. TimedChecked recomputes the pending mode
 * from the toggles. OK applies the mode only if it differs from the stored one, and asks for
 * confirmation first when the game scene is loaded, because applying it there also reloads and
 * closes all windows.
 */
using Assets.Scripts.System.Application;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.Difficulty
{
	public class Difficulty : ObjectWindow
	{
		[SerializeField] private Toggle m_Timed;
		[SerializeField] private Toggle m_Timeless;
		[SerializeField] private Toggle m_hard;
		[SerializeField] private Text m_lableEase;
		[SerializeField] private Text m_discriptionEase;
		[SerializeField] private Text m_lableHard;
		[SerializeField] private Text m_discriptionHard;
		/// <summary>
		/// The pending mode: 0 means timeless, 1 timed, 2 hard. It starts at 1, but Initialize
		/// replaces it with the profile's stored mode.
		/// </summary>
		private byte m_isMod = 1;

		public override void Initialize()
		{
			Singleton<ApplicationContainer>.Instance.EventHolder.OnSetActiveMainMenuEffects(false);

			m_lableEase.text = I2.Loc.ScriptLocalization.Difficulty.Difficulty_Easy;
			m_discriptionEase.text = I2.Loc.ScriptLocalization.Difficulty.Difficulty_easyl_description;
			m_lableHard.text = I2.Loc.ScriptLocalization.Difficulty.Difficulty_normal;
			m_discriptionHard.text = I2.Loc.ScriptLocalization.Difficulty.Difficulty_normal_description;

			m_isMod = Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.Mode;
			// A stored mode outside 0 to 2 matches no case and leaves the toggles as they were.
			switch (m_isMod)
			{
				case 0:
					m_Timed.isOn = false;
					m_hard.isOn = false;
					m_Timeless.isOn = true;
					break;
				case 1:
					m_Timed.isOn = true;
					m_hard.isOn = false;
					m_Timeless.isOn = false;
					break;
				case 2:
					m_Timed.isOn = false;
					m_hard.isOn = true;
					m_Timeless.isOn = false;
					break;
			}

			base.Initialize();
		}

		public void OnOkButtonClick()
		{
			if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.Mode != m_isMod)
			{
				// In the game scene, "yes" sets the mode, fires a reload and closes every window.
				// "No" only closes this window and leaves the stored mode untouched.
				if (Singleton<ApplicationContainer>.Instance.ApplicationController.CurrentScene == SceneLoaded.Game)
				{
					Singleton<ApplicationContainer>.Instance.UIController.ShowYesNoDialog(
						I2.Loc.ScriptLocalization.common.Change_difficulty_message, () =>
						{
							Singleton<ApplicationContainer>.Instance.EventHolder.OnSetMode(m_isMod);
							Singleton<ApplicationContainer>.Instance.EventHolder.OnReloadButtonClick();
							Singleton<ApplicationContainer>.Instance.EventHolder.OnCloseAllWindows();
						},
						() => { Singleton<ApplicationContainer>.Instance.EventHolder.OnWindowClose(this, true); });
					// Returning here leaves closing to the dialog callbacks instead of closing at
					// once.
					return;
				}

				Singleton<ApplicationContainer>.Instance.EventHolder.OnSetMode(m_isMod);
			}

			Singleton<ApplicationContainer>.Instance.EventHolder.OnWindowClose(this, true);
		}

		public void OnCloseButtonClick()
		{
			Singleton<ApplicationContainer>.Instance.EventHolder.OnWindowClose(this, true);
		}

		public void TimedChecked()
		{
			// Timed takes precedence over hard, and with neither on the mode falls back to 0, so
			// the timeless toggle's own state is never read.
			m_isMod = (byte) (m_Timed.isOn ? 1 : m_hard.isOn ? 2 : 0);
		}
	}
}
