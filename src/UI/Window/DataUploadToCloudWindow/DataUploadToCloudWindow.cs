/*
 * Wires the cloud upload view to its mediator and sets the window up once in Initialize. Callers
 * drive progress through SetPartsCount and UpdateProgressBar, which only pass through to the
 * mediator. The window has no button listeners.
 */
using Assets.Scripts.UI.Window;
using Assets.Scripts.UI.Window.DataUploadToCloudWindow.Mediator;
using Assets.Scripts.UI.Window.DataUploadToCloudWindow.ViewModel;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace UI.Window.DataUploadToCloudWindow
{
	public class DataUploadToCloudWindow : BaseWindow
	{
		[SerializeField] private DataUploadToCloudViewModel m_viewModel;

		private IDataUploadToCloudMediator m_mediator;
		
		/// <summary>
		/// The concrete mediator type is injected, so the container must bind
		/// DataUploadToCloudMediator itself.
		/// </summary>
		[Inject]
		public void Construct(DataUploadToCloudMediator mediator)
		{
			m_viewModel.ThisWindow = this;
			m_mediator = mediator;
			m_mediator.SetModel(m_viewModel);
		}

		public override void Initialize()
		{
			base.Initialize();

			m_mediator.SetUpWindow();
		}

		public void SetPartsCount(int count)
		{
			m_mediator.SetPartsCount(count);
		}

		public void UpdateProgressBar()
		{
			m_mediator.UpdateWindowProgressBar();
		}
	}
}
