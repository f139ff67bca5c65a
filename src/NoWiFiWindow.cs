/*
 * Window shown when there is no connection. Zenject injects the mediator, which receives the
 * serialized view model. Initialize then wires the retry and close buttons to mediator handlers,
 * and Dispose unwires them.
 */
using Assets.Scripts.UI.Window.NoWiFiWindow.Mediator;
using Assets.Scripts.UI.Window.NoWiFiWindow.ViewModel;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class NoWiFiWindow : Assets.Scripts.UI.Window.BaseWindow

{
    [SerializeField]
    private NoWiFiViewModel m_viewModel;

    private INoWiFiMediator m_mediator;

    [Inject]
    public void Construct(NoWiFiMediator mediator)
    {
        // The view model holds a reference to this window before it is handed to the mediator.
        m_viewModel.ThisWindow = this;

        m_mediator = mediator;
        m_mediator.SetModel(m_viewModel);
    }

    public override void Initialize()
    {
        base.Initialize();
        InitializeButtons();
    }

    public override void Dispose()
    {
        base.Dispose();
        DisposeButtons();
    }

    private void InitializeButtons()
    {
        m_viewModel.RetryButton.onClick.AddListener(m_mediator.OnRetryButtonClick);
        m_viewModel.CloseButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
    }

    private void DisposeButtons()
    {
        m_viewModel.RetryButton.onClick.RemoveListener(m_mediator.OnRetryButtonClick);
        m_viewModel.CloseButton.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
    }
}
