/*
 * Wires the data source selection view to its mediator. Construct gives the view model its window
 * reference and passes the model to the mediator. Initialize hooks the two source buttons to the
 * mediator's handlers, Show asks the mediator to set up the window, and Dispose removes those
 * handlers.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.SpineTools;
using Assets.Scripts.UI.Window;
using Assets.Scripts.UI.Window.DataSourceSelectionWindow.Mediator;
using Assets.Scripts.UI.Window.DataSourceSelectionWindow.ViewModel;
using DG.Tweening;
using I2.Loc;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace UI.Window.DataSourceSelectionWindow
{
	public class DataSourceSelectionWindow : BaseWindow
	{
		[SerializeField] private DataSourceSelectionViewModel m_viewModel;

		private IDataSourceSelectionMediator m_mediator;
		
		/// <summary>
		/// Zenject resolves the concrete DataSourceSelectionMediator type here, so the container
		/// must bind that class itself; the window then keeps it only through the interface.
		/// </summary>
		[Inject]
		public void Construct(DataSourceSelectionMediator mediator)
		{
			m_viewModel.ThisWindow = this;
			m_mediator = mediator;
			m_mediator.SetModel(m_viewModel);
		}

		public override void Initialize()
		{
			base.Initialize();

			InitializeButtons();
		}

		public override void Show()
		{
			base.Show();

			// Setup runs on every Show rather than once in Initialize, so the content is rebuilt
			// each time the window opens.
			m_mediator.SetUpWindow();
		}

		public override void Dispose()
		{
			base.Dispose();
			
			DisposeButtons();
		}

		private void InitializeButtons()
		{
			// The local source button goes to the mediator's OK handler and the cloud source
			// button to its cancel handler.
			m_viewModel.LocalSourceButton.onClick.AddListener(m_mediator.OnOkButtonClick);
			m_viewModel.CloudSourceButton.onClick.AddListener(m_mediator.OnCancelButtonClick);
		}

		private void DisposeButtons()
		{
			m_viewModel.LocalSourceButton.onClick.RemoveListener(m_mediator.OnOkButtonClick);
			m_viewModel.CloudSourceButton.onClick.RemoveListener(m_mediator.OnCancelButtonClick);
		}
	}
}
