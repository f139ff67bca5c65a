/*
 * Hosts the booster refund window and routes its close and confirm buttons to a mediator.
 * Construct must run first: it links the view model to this window and passes the model to the
 * mediator, which Initialize then uses to fill the content. Close calls Dispose after the base
 * close, so the button listeners are removed as soon as the window closes.
 */
using Assets.Scripts.UI.Window.BoosterRemove.Mediator;
using Assets.Scripts.UI.Window.BoosterRemove.ViewModel;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.BoosterRemove
{
	public class BoosterRemoveWindow : BaseWindow
	{
		[SerializeField] 
		private BoosterRemoveViewModel m_viewModel;

		private IBoosterRemoveMediator m_mediator;

		[Inject]
		public void Construct(BoosterRemoveMediator mediator)
		{
			m_viewModel.ThisWindow = this;
			
			m_mediator = mediator;
			m_mediator.SetModel(m_viewModel);
		}

		public override void Initialize()
		{
			base.Initialize();
			InitializeButtons();
			m_mediator.SetUpWindowContent();
		}

		public override void Dispose()
		{
			base.Dispose();
			DisposeButtons();
		}

		public override void Close()
		{
			base.Close();
			Dispose();
		}

		private void InitializeButtons()
		{
			m_viewModel.CloseWindowButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
			m_viewModel.ConfirmButton.onClick.AddListener(m_mediator.OnConfirmButtonClick);
		}

		private void DisposeButtons()
		{
			m_viewModel.CloseWindowButton.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
			m_viewModel.ConfirmButton.onClick.RemoveListener(m_mediator.OnConfirmButtonClick);
		}
	}
}
