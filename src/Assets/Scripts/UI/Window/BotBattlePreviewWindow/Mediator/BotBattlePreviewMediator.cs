/*
 * Runs the pre-battle versus screen against a bot. It shows both avatars and names, counts down 3,
 * 2, 1 and shows a battle caption. Then it runs the finish callback from the runtime data and
 * requests the window close. Every coroutine is started on the window, so StopAllCoroutines in
 * CloseWindow ends all animations at once. Skipping by tap is allowed once a game state key
 * exists; the key is written the first time the preview opens at map index 2 or higher. A tap
 * jumps straight to Finish, and the m_canScip flag limits that to one jump.
 */
using System.Collections;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.BotBattlePreviewWindow.RuntimeData;
using Assets.Scripts.UI.Window.BotBattlePreviewWindow.ViewModel;
using DG.Tweening;
using I2.Loc;
using UnityEngine;

namespace Assets.Scripts.UI.Window.BotBattlePreviewWindow.Mediator
{
	public class BotBattlePreviewMediator : IBotBattlePreviewMediator
	{
		private const float COUNTDOWN_TICK_DURATION = 1f;
		private const float BATTLE_TEXT_ANIM_DURATION = 1f;
		private const float PULSE_TICK_DURATION = 0.75f;

		private readonly Vector3 m_startScale = new Vector3(0.25f, 0.25f, 0.25f);
		private readonly Vector3 m_endScale = new Vector3(4f, 4f, 4f);

		/// <summary>
		/// Wait objects are created once and reused by every yield.
		/// </summary>
		private readonly WaitForSeconds m_delayBeforeStartText = new WaitForSeconds(2.5f);
		private readonly WaitForSeconds m_delayBetweenNumberText = new WaitForSeconds(1.2f);
		private readonly WaitForSeconds m_delayBetweenPulseAnimation = new WaitForSeconds(PULSE_TICK_DURATION);
		private readonly WaitForSeconds m_delayBeforeFinish = new WaitForSeconds(1.5f);

		private readonly GlobalConst m_globalConst;
		private readonly DataBaseHolder m_dataBaseHolder;
		private readonly EventHolder m_eventHolder;
		
		private readonly BotBattlePreviewRuntimeData m_runtimeData;
		
		private IBotBattlePreviewViewModel m_viewModel;

		private Coroutine m_corutine;
		private bool m_canScip;
		/// <summary>
		/// Set only by Finish; it ends the PulseBack loop.
		/// </summary>
		private bool m_pulseBackFinished;
		private DG.Tweening.Sequence m_tapLabelSequence;
		
		public BotBattlePreviewMediator(GlobalConst globalConst,
			DataBaseHolder dataBaseHolder, 
			EventHolder eventHolder,
			BotBattlePreviewRuntimeData runtimeData)
		{
			m_globalConst = globalConst;
			m_dataBaseHolder = dataBaseHolder;
			m_eventHolder = eventHolder;
			m_runtimeData = runtimeData;
		}
		
		public void SetModel(IViewModel viewModel)
		{
			m_viewModel = viewModel as IBotBattlePreviewViewModel;
		}

		public void DisplayWindowContent()
		{
			SwitchVSTextArea(true);
			
			// A null name entry is replaced by an empty key before translation.
			var translatedBotName = LocalizationManager.GetTranslation(m_globalConst.BOT_NAMES_BY_ID[m_runtimeData.BotIndex] ?? string.Empty);

			m_viewModel.BotImage.sprite = m_dataBaseHolder.AvatarContainer.GetAvatarByIndex(m_runtimeData.BotIndex);
			m_viewModel.BotName.text = translatedBotName;
			
			m_viewModel.PlayerImage.sprite = m_dataBaseHolder.AvatarContainer.GetAvatarByIndex(m_dataBaseHolder.Profiles.CurrentProfile.AvatarIndex);
			m_viewModel.PlayerName.text = m_dataBaseHolder.Profiles.CurrentProfile.Name;

			// The countdown handle is kept so a tap can stop it; the pulse coroutine started below
			// is not kept.
			m_corutine = m_viewModel.ThisWindow.StartCoroutine(PlayCountCountdownAnimation());
			
			m_canScip = m_dataBaseHolder.GameState.HasKey(m_globalConst.CAN_SCIP_BOT_PREVIEW);
			// Example: on map index 1 with no key, the tap label stays hidden. On map index 2 the
			// key is written and skipping is unlocked from then on.
			if (!m_canScip && m_dataBaseHolder.LevelDataController.GetCurrentMapIndex() >= 2)
			{
				m_dataBaseHolder.GameState.SetState(m_globalConst.CAN_SCIP_BOT_PREVIEW, 1);
				m_canScip = true;
				m_viewModel.TapLabelObject.SetActive(m_canScip);
			}
			
			m_viewModel.TapLabelObject.SetActive(m_canScip);

			m_viewModel.ThisWindow.StartCoroutine(PulseBack());
		}

		public void OnCloseButtonClick()
		{
			if (!m_canScip)
				return;

			// Cleared first so further taps return early while Finish runs.
			m_canScip = false;

			// Stopping the countdown also stops a Finish it may already be running as a nested
			// coroutine, before a new Finish starts.
			if (m_corutine != null)
				m_viewModel.ThisWindow.StopCoroutine(m_corutine);

			m_viewModel.TextLabel.gameObject.SetActive(false);
			m_viewModel.TapLabelObject.SetActive(false);
			
			m_corutine = m_viewModel.ThisWindow.StartCoroutine(Finish());
		}
		
		private IEnumerator PulseBack()
		{
			var startValue = m_globalConst.TTC_ANIM_START;
			var endValue = m_globalConst.TTC_ANIM_FINISH;
			var startVectorValue = new Vector3(startValue, startValue, startValue);
			var encVectorValue = new Vector3(endValue, endValue, endValue);

			while (!m_pulseBackFinished)
			{
				// Each pass grows the tap label from TTC_ANIM_START to TTC_ANIM_FINISH and back,
				// 0.75 s each way, so one cycle takes 1.5 s.
				m_viewModel.ThisWindow.StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.LinearScale(m_viewModel.TapLabelObject.gameObject.transform, startVectorValue, encVectorValue, PULSE_TICK_DURATION));
				yield return m_delayBetweenPulseAnimation;
				m_viewModel.ThisWindow.StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.LinearScale(m_viewModel.TapLabelObject.gameObject.transform, encVectorValue, startVectorValue, PULSE_TICK_DURATION));
				yield return m_delayBetweenPulseAnimation;
			}
		}

		private IEnumerator PlayCountCountdownAnimation()
		{
			var countDownNumber = 3;

			m_viewModel.TextLabel.gameObject.SetActive(false);
			// Timing: 2.5 s before the first number, then 1.2 s per number, so Finish starts about
			// 6.1 s after the window opens if nobody taps.
			yield return m_delayBeforeStartText;
			m_viewModel.TextLabel.gameObject.SetActive(true);
			
			SwitchVSTextArea(false);
			
			// Each number restarts at scale 0.25 and grows to 4 over 1 s, finishing 0.2 s before
			// the next number appears.
			m_viewModel.TextLabel.gameObject.transform.localScale = m_startScale;
			m_viewModel.TextLabel.text = $"{countDownNumber}";

			m_viewModel.ThisWindow.StartCoroutine(
				Singleton<ApplicationContainer>
					.Instance
					.Utility
					.TransformAnimation
					.LinearScale(m_viewModel.TextLabel.gameObject.transform, m_startScale, m_endScale, COUNTDOWN_TICK_DURATION));
			yield return m_delayBetweenNumberText;

			m_viewModel.TextLabel.gameObject.transform.localScale = m_startScale;
			m_viewModel.TextLabel.text = $"{--countDownNumber}";

			m_viewModel.ThisWindow.StartCoroutine(
				Singleton<ApplicationContainer>
					.Instance
					.Utility
					.TransformAnimation
					.LinearScale(m_viewModel.TextLabel.gameObject.transform, m_startScale, m_endScale, COUNTDOWN_TICK_DURATION));
			yield return m_delayBetweenNumberText;

			m_viewModel.TextLabel.gameObject.transform.localScale = m_startScale;
			m_viewModel.TextLabel.text = $"{--countDownNumber}";

			m_viewModel.ThisWindow.StartCoroutine(
				Singleton<ApplicationContainer>
					.Instance
					.Utility
					.TransformAnimation
					.LinearScale(m_viewModel.TextLabel.gameObject.transform, m_startScale, m_endScale, COUNTDOWN_TICK_DURATION));
			yield return m_delayBetweenNumberText;

			// Running Finish nested keeps it under the countdown handle.
			yield return Finish();
		}

		private void SwitchVSTextArea(bool isActive)
		{
			m_viewModel.VSBotContentHolder.SetActive(isActive);
		}

		private IEnumerator Finish()
		{
			// Lets the PulseBack loop exit at its next check.
			m_pulseBackFinished = true;
			
			Singleton<ApplicationContainer>.Instance.AudioController.PlayMusic(MusicTrackList.boss_battle.ToString());

			m_viewModel.TextLabel.gameObject.transform.localScale = m_startScale;
			m_viewModel.TextLabel.text = LocalizationManager.GetTranslation("common/battle_text");

			m_viewModel.ThisWindow.StartCoroutine(
				Singleton<ApplicationContainer>
					.Instance
					.Utility
					.TransformAnimation
					.LinearScale(m_viewModel.TextLabel.gameObject.transform, m_startScale, m_endScale, BATTLE_TEXT_ANIM_DURATION));

			// The battle caption stays for 1.5 s before the window closes.
			yield return m_delayBeforeFinish;

			CloseWindow();
		}

		private void CloseWindow()
		{
			// Stops the pulse and any scale animations still running on this window before it
			// closes.
			m_viewModel.ThisWindow.StopAllCoroutines();
			
			DisposeTween();

			// The finish callback runs before the close request is sent.
			m_runtimeData.OnFinishAction?.Invoke();
			
			m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true);
		}

		private void DisposeTween()
		{
			// Does nothing when no sequence was assigned.
			m_tapLabelSequence?.Kill();
		}
	}
}
