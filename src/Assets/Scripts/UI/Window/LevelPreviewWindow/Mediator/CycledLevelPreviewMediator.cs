/*
 * Drives the level preview for a cycled level shown with cups instead of stars. SetModel keeps a
 * second, narrower view model reference. CheckWindowEventDecor then marks the cups event active,
 * builds a CupLevelPreviewController over that view model's cup images, and shows the cup holder
 * while hiding the star holder. InitializeCurrentScore fills in the cups through that controller,
 * so it depends on CheckWindowEventDecor having run first. Reopening the window and opening the
 * boost purchase window both carry the chosen boost along.
 */
using Assets.Scripts.UI.Window.Cups_Event.CupLevelPreviewController;
using Assets.Scripts.UI.Window.LevelPreviewWindow.RuntimeData;
using Assets.Scripts.UI.Window.LevelPreviewWindow.ViewModel;
using Assets.Scripts.Services.UnlimBoostersService;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.DataBase;

namespace Assets.Scripts.UI.Window.LevelPreviewWindow.Mediator
{
	public class CycledLevelPreviewMediator : LevelPreviewMediatorBase
	{
		private ICycledLevelPreviewViewModel m_cycledViewModel;

		public CycledLevelPreviewMediator(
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
			// Casts the view model stored by base.SetModel, so the base call must come first; a
			// model that is not ICycledLevelPreviewViewModel leaves this null, and the decor
			// methods below would then fail on it.
			m_cycledViewModel = m_viewModelBase as ICycledLevelPreviewViewModel;
		}

		protected override void ReopenWindow()
		{
			// Reopens from CurrentLevelModel, whereas the regular preview reopens from
			// OriginalLevelModel.
			m_eventHolder.ShowCycledLevelPreview(m_runtimeData.CurrentLevelModel, m_choosedBoost);
		}

		protected override void InitializeCurrentScore()
		{
			m_cupsPreviewController.EnableCurrentCups(m_runtimeData.CurrentLevelModel, m_levelNumber);
		}

		public override void OnOkButtonClick()
		{
			base.OnOkButtonClick();
		}

		protected override void CheckWindowEventDecor()
		{
			m_currentActiveEvent = PartTimeEventType.CupsEvent;

			m_cupsPreviewController =
				new CupLevelPreviewController(m_cycledViewModel.CupsImageHolder, m_cycledViewModel.CupImages);
			m_cupsPreviewController.InitializeView();
			SwitchWindowDecor();
		}

		protected override void TriggerNonConsumableBoosterWindow(NonConsumableLevelBoostType type)
		{
			base.TriggerNonConsumableBoosterWindow(type);
			// The trailing true is the only difference from the regular mediator's call.
			m_eventHolder.ShowPurchaseNonConsumableBoostWindow(type, m_runtimeData.OriginalLevelModel.LevelNumber,
				m_runtimeData.OriginalLevelModel, m_choosedBoost, true);
		}

		private void SwitchWindowDecor()
		{
			switch (m_currentActiveEvent)
			{
				case PartTimeEventType.None:
					m_cycledViewModel.StarImagesHolder.SetActive(true);
					m_cycledViewModel.CupsImageHolder.SetActive(false);
					break;
				case PartTimeEventType.CupsEvent:
					m_cycledViewModel.CupsImageHolder.SetActive(true);
					m_cycledViewModel.StarImagesHolder.SetActive(false);
					break;
			}
		}
		
		protected override void UpdateSpritesDifficultyColor()
		{
			LevelDifficulty levelDiff = m_dataBaseHolder.LevelDataController.GetLevelModel(m_levelNumber).CurrentLevelDifficulty;

			UpdateWindowDecorView(levelDiff);

			// Any other difficulty value leaves the text and the label as they were.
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
