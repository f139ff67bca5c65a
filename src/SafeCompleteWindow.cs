/*
 * Completion window whose injected mediator receives the view model, already linked back to this
 * window. The mediator handles show and close after the base window does, and Initialize wires the
 * tap-to-continue button to the mediator's tap handler.
 */
using Assets.Scripts.UI.Window.Safe_Event.Safe_Complete_Window.Mediator;
using Assets.Scripts.UI.Window.Safe_Event.Safe_Complete_Window.Models;
using Zenject;
using UnityEngine;
using UnityEngine.UI;


public class SafeCompleteWindow : Assets.Scripts.UI.Window.BaseWindow
{
    [SerializeField]
    private SafeCompleteWindowViewModel m_viewModel;

    private ISafeCompleteWindowMediator m_mediator;

    [Inject]
    public void Construct(ISafeCompleteWindowMediator safeCompleteWindowMediator)
    {
        m_mediator = safeCompleteWindowMediator;

        m_viewModel.ThisWindow = this;

        m_mediator.SetModel(m_viewModel);
    }

    public override void Initialize()
    {
        base.Initialize();
        InitButtons();
    }

    public override void Show()
    {
        base.Show();
        m_mediator.ExecutShow();
    }

    public override void Close()
    {
        base.Close();
        m_mediator.ExecutClose();
    }

    private void InitButtons()
    {
        m_viewModel.TapToContinueButton.onClick.AddListener(m_mediator.OnTapButtonClick);
    }
}
