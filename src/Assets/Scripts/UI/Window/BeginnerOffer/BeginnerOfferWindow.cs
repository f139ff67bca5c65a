/*
 * Hosts the beginner offer window and hands its behaviour to an injected mediator. Construct must
 * run before Initialize. It links the view model to this window and passes the model to the
 * mediator. Initialize then wires the buttons and the offer timer tick to mediator methods and
 * builds the content. Show only asks the mediator to refresh. Dispose removes the same listeners
 * and then lets the mediator release the window.
 */
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.BeginnerOffer.Mediator;
using Assets.Scripts.UI.Window.BeginnerOffer.ViewModel;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.UI.Window.BeginnerOffer
{
	public class BeginnerOfferWindow : BaseWindow
	{
		[SerializeField]
		private BeginnerOfferViewModel m_viewModel;

		private IBeginnerOfferMediator m_mediator;
		private EventHolder m_eventHolder;

		[Inject]
		public void Construct(IBeginnerOfferMediator mediator, EventHolder eventHolder)
		{
			m_mediator = mediator;
			m_eventHolder = eventHolder;
			m_viewModel.ThisWindow = this;
			
			m_mediator.SetModel(m_viewModel);
		}

		public override void Initialize()
		{
			base.Initialize();
			InitializeButtons();
			InitEvents();

			m_mediator.InitializeWindowContent();
		}

		public override void Show()
		{
			m_mediator.UpdateWindow();
		}

		public override void Dispose()
		{
			base.Dispose();
			DisposeButtons();
			DisposeEvents();
			
			m_mediator.DisposeWindow();
		}

		private void InitEvents()
		{
			m_eventHolder.OnBeginnerOfferTimeTickEvent += m_mediator.SetTimeLine;
		}

		private void DisposeEvents()
		{
			// Skips unsubscribing when no event holder was injected.
			if (m_eventHolder == null)
			{
				return;
			}
			
			m_eventHolder.OnBeginnerOfferTimeTickEvent -= m_mediator.SetTimeLine;
		}

		private void InitializeButtons()
		{
			m_viewModel.CloseWindowButton.onClick.AddListener(m_mediator.OnCloseWindowButtonClick);

			// Every purchase button gets the same parameterless handler, so the callback itself
			// does not say which button was pressed.
			foreach (var button in m_viewModel.PurchaseOfferButtons)
			{
				button.onClick.AddListener(m_mediator.OnPurchaseOfferButtonClick);
			}
		}
		
		private void DisposeButtons()
		{
			m_viewModel.CloseWindowButton.onClick.RemoveListener(m_mediator.OnCloseWindowButtonClick);

			foreach (var button in m_viewModel.PurchaseOfferButtons)
			{
				button.onClick.RemoveListener(m_mediator.OnPurchaseOfferButtonClick);
			}
		}
	}
}
