/*
 * Help window that links its view model to itself, passes it to an injected mediator, and calls
 * the mediator after the base Show.
 */
using Assets.Scripts.UI.Window.Safe_Event.SafeHelpWindow.Mediator;
using Assets.Scripts.UI.Window.Safe_Event.SafeHelpWindow.Model;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class SafeHelpWindow : Assets.Scripts.UI.Window.BaseWindow
{
    [SerializeField]
    private SafeHelpWindowViewModel m_viewModel;

    private ISafeHelpWindowMediator m_mediator;

    [Inject]
    public void Construct(ISafeHelpWindowMediator mediator)
    {
        m_mediator = mediator;

        m_viewModel.ThisWindow = this;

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
        m_mediator.ExecutShow();
    }

    private void InitializeButtons()
    {
        // The tap-to-continue button closes the window through the mediator's close handler rather
        // than a separate close button.
        m_viewModel.TapToContinueButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
    }

}
