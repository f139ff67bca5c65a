/*
 * Profile options window that hands its view model to an injected mediator. Initialize wires the
 * close, name-change and confirm buttons, then asks the mediator to initialize, and Show lets the
 * mediator refresh. Button listeners are removed in Close rather than Dispose, so after Close the
 * buttons have handlers again only if Initialize runs again.
 */
using Assets.Scripts.UI.Window.Options.Mediator;
using Assets.Scripts.UI.Window.Options.Models;
using Zenject;
using UnityEngine;
using Assets.Scripts.System.Tools;

public class OptionsProfile : Assets.Scripts.UI.Window.BaseWindow
{
    [SerializeField]
    private OptionsProfileViewModel m_viewModel;

    private IOptionsProfileMediator m_mediator;

    [Inject]
    public void Construct(IOptionsProfileMediator optionsProfileMediator)
    {
        m_mediator = optionsProfileMediator;
        m_mediator.SetModel(m_viewModel);
    }

    public override void Initialize()
    {
        base.Initialize();
        InitializeButtons();
        // Runs after the buttons are wired, so the handlers already exist when the mediator sets
        // up the view.
        m_mediator.ExecutInitialize();
    }

    public override void Show()
    {
        base.Show();
        
        m_mediator.ExecutShow();
    }

    public override void Close()
    {
        base.Close();

        DisposeButtons();
    }

    private void InitializeButtons()
    {
        m_viewModel.CloseButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
        m_viewModel.InputFieldButton.onClick.AddListener(m_mediator.OnChangeNameButtonClick);
        m_viewModel.ConfirmButton.onClick.AddListener(m_mediator.OnConfirmButtonClick);
    }

    private void DisposeButtons()
    {
        m_viewModel.CloseButton.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
        m_viewModel.InputFieldButton.onClick.RemoveListener(m_mediator.OnChangeNameButtonClick);
        m_viewModel.ConfirmButton.onClick.RemoveListener(m_mediator.OnConfirmButtonClick);
    }
}
