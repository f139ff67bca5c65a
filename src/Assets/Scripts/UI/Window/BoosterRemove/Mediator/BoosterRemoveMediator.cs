/*
 * Fills the booster refund window from runtime data and closes it on either button. SetModel must
 * be called before SetUpWindowContent. That method sets the localized header and body, the booster
 * and crystal counts, and the booster icon from a sprite atlas.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.BoosterRemove.RuntimeData;
using Assets.Scripts.UI.Window.BoosterRemove.ViewModel;
using I2.Loc;
using UnityEngine;

namespace Assets.Scripts.UI.Window.BoosterRemove.Mediator
{
	public class BoosterRemoveMediator : IBoosterRemoveMediator
	{
		private const string HEADER_LOCALIZED_KEY = "common/refund_label_text";
		private const string BODY_LOCALIZED_KEY = "common/removed_boosters_body_text";
		private readonly EventHolder m_eventHolder;
		private readonly IBoosterRemoveRuntimeData m_runtimeData;
		private readonly UIController m_uiController;
		private IBoosterRemoveViewModel m_viewModel;

		public BoosterRemoveMediator(EventHolder eventHolder,
			BoosterRemoveRuntimeData removeRuntimeData)
		{
			m_eventHolder = eventHolder;
			m_runtimeData = removeRuntimeData;
			m_uiController = ApplicationContainer.Instance.UIController;
		}

		public void SetModel(IViewModel viewModel)
		{
			// A model of another type leaves the field null, and every later call then throws a
			// NullReferenceException.
			m_viewModel = viewModel as IBoosterRemoveViewModel;
		}

		public void SetUpWindowContent()
		{
			SetUpHeaderText();
			SetUpBodyText();
			SetUpBoosterAndCrystalText();
			SetUpBoosterImage();
		}

		public void OnCloseButtonClick()
		{
			// Close and confirm send the same close request; confirming does nothing extra.
			m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true);
		}

		public void OnConfirmButtonClick()
		{
			m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true);
		}

		private void SetUpHeaderText()
		{
			var translation = LocalizationManager.GetTranslation(HEADER_LOCALIZED_KEY);
			// The translation's first placeholder takes the localized booster name.
			m_viewModel.HeaderText.text = string.Format(translation, m_runtimeData.LocalizedBoosterName);
		}

		private void SetUpBodyText()
		{
			// The crystal refund is count times multiplier: 3 boosters with multiplier 5 give 15.
			// The translation receives name, count and crystals as format arguments 0, 1 and 2.
			var crystalCount = m_runtimeData.RemovedBoosterCount * m_runtimeData.CrystalDifferenceMultiplicator;
			var translation = LocalizationManager.GetTranslation(BODY_LOCALIZED_KEY);
			m_viewModel.BodyText.text = string.Format(translation, m_runtimeData.LocalizedBoosterName, m_runtimeData.RemovedBoosterCount, crystalCount);
		}

		private void SetUpBoosterAndCrystalText()
		{
			var crystalCount = m_runtimeData.RemovedBoosterCount * m_runtimeData.CrystalDifferenceMultiplicator;
			
			m_viewModel.RemovedBoosterCountText.text = m_runtimeData.RemovedBoosterCount.ToString();
			m_viewModel.CrystalCountText.text = crystalCount.ToString();
		}

		private void SetUpBoosterImage()
		{
			// The icon is looked up by name in the atlas of the UI controller captured at
			// construction.
			var boosterImage = m_uiController.BoosterIconsSpriteAtlas.GetSprite(m_runtimeData.BoosterImageName);

			m_viewModel.RemovedBoosterImage.sprite = boosterImage;
		}
	}
}
