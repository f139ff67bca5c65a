/*
 * Drives the level preview for a regular level, showing stars and feeding the tutorial system. On
 * OK it runs the shared base handling and then sends tutorial triggers for six tutorial keys. A
 * boost click during an active tutorial sends further triggers and selects the boost directly.
 * Unlike the cycled mediator, it reopens from OriginalLevelModel, shows only the star holder and
 * opens the purchase window without the extra flag.
 */
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.UI.Window.LevelPreviewWindow.RuntimeData;
using Assets.Scripts.UI.Window.LevelPreviewWindow.ViewModel;
using Assets.Scripts.Services.UnlimBoostersService;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;

namespace Assets.Scripts.UI.Window.LevelPreviewWindow.Mediator
{
	public class LevelPreviewMediator : LevelPreviewMediatorBase
	{
		private IRegularLevelPreviewViewModel m_regularViewModel;

		public LevelPreviewMediator(
			EventHolder eventHolder,
			GlobalConst globalConst,
			DataBaseHolder dataBaseHolder,
			LevelPreviewWindowRuntimeData runtimeData,
			UnlimBoostHub unlimBoostHub
		) : base(eventHolder, globalConst, dataBaseHolder, runtimeData, unlimBoostHub)
		{ }

		public override void SetModel(IViewModel viewModel)
		{
			base.SetModel(viewModel);
			// Casts the parameter rather than the base field; a model of another type leaves this
			// null, and CheckWindowEventDecor would then fail on it.
			m_regularViewModel = viewModel as IRegularLevelPreviewViewModel;
		}

		public override void OnOkButtonClick()
		{
			base.OnOkButtonClick();
			// Five keys get NextStep while the double score key gets Complete; what each trigger
			// changes is decided by the handlers of these events.
			m_eventHolder.TutorialTriggered(TutorialTriggerType.NextStep, m_globalConst.TUTORIAL_KEY_FIRSTLEVEL);
			m_eventHolder.TutorialTriggered(TutorialTriggerType.NextStep, m_globalConst.TUTORIAL_KEY_MAXCOMBO);
			m_eventHolder.TutorialTriggered(TutorialTriggerType.NextStep, m_globalConst.TUTORIAL_KEY_TRIPPLEWILD);
			m_eventHolder.TutorialTriggered(TutorialTriggerType.Complete, m_globalConst.TUTORIAL_KEY_DOUBLESCORE);
			m_eventHolder.TutorialTriggered(TutorialTriggerType.NextStep, m_globalConst.TUTORIAL_KEY_ADDTIME);
			m_eventHolder.TutorialTriggered(TutorialTriggerType.NextStep, m_globalConst.TUTORIAL_KEY_MAGNET);
		}
		
		public override void OnChooseBoostClick(int type)
		{
			base.OnChooseBoostClick(type);

			// Runs only when the clicked booster is not opened and a tutorial is active; otherwise
			// only the base handling applies.
			if (!IsBoosterOpened(type) && Singleton<ApplicationContainer>.Instance.TutorialController.IsActive)
			{
				m_eventHolder.TutorialTriggered(TutorialTriggerType.NextStep, m_globalConst.TUTORIAL_KEY_MAXCOMBO);
				m_eventHolder.TutorialTriggered(TutorialTriggerType.NextStep, m_globalConst.TUTORIAL_KEY_TRIPPLEWILD);
				m_eventHolder.TutorialTriggered(TutorialTriggerType.NextStep, m_globalConst.TUTORIAL_KEY_DOUBLESCORE);
				m_eventHolder.TutorialTriggered(TutorialTriggerType.NextStep, m_globalConst.TUTORIAL_KEY_ADDTIME);
				m_eventHolder.TutorialTriggered(TutorialTriggerType.NextStep, m_globalConst.TUTORIAL_KEY_MAGNET);
				
				// The int is cast straight to NonConsumableLevelBoostType, so the button's value
				// must match that enum's numbering.
				SelectBoost((NonConsumableLevelBoostType)type);
			}
		}

		protected override void ReopenWindow()
		{
			m_eventHolder.ShowLevelPreview(m_runtimeData.OriginalLevelModel, m_choosedBoost);
		}

		protected override void InitializeCurrentScore()
		{
			InitializeStars();
		}
		
		protected override void CheckWindowEventDecor()
		{
			// No cup controller is built here, so the star holder is the only event decor this
			// preview turns on.
			m_regularViewModel.StarImagesHolder.SetActive(true);
		}

		protected override void TriggerNonConsumableBoosterWindow(NonConsumableLevelBoostType type)
		{
			base.TriggerNonConsumableBoosterWindow(type);
			m_eventHolder.ShowPurchaseNonConsumableBoostWindow(type, m_runtimeData.OriginalLevelModel.LevelNumber,
				m_runtimeData.OriginalLevelModel, m_choosedBoost);
		}
		
		protected override void UpdateSpritesDifficultyColor()
		{
			LevelDifficulty levelDiff = m_dataBaseHolder.LevelDataController.GetLevelModel(m_levelNumber).CurrentLevelDifficulty;

			UpdateWindowDecorView(levelDiff);

			// Same mapping as the cycled mediator: Easy hides the label, while Hard and VeryHard
			// show their own sprite and crystal reward count; other values change nothing.
			switch (levelDiff)
			{
				case LevelDifficulty.Easy:
					SetLevelDifficultyText(m_easyLocalizationPath);
					EnableDifficultyLable(false, null, 0);
					break;
				case LevelDifficulty.Hard:
					SetLevelDifficultyText(m_hardLocalizationPath);
					EnableDifficultyLable(true, m_viewModelBase.HardLableSprite, m_hardLevelCyrstalRewardCount);
					break;
				case LevelDifficulty.VeryHard:
					SetLevelDifficultyText(m_veryHardLocalizationPath);
					EnableDifficultyLable(true, m_viewModelBase.VeryHardLableSprite, m_veryHardLevelCyrstalRewardCount);
					break;
			}
		}
	}
}
