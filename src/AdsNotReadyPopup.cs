/*
 * Shows a popup whose content comes from an injected mediator. Injection links the serialized view
 * model to this window and to the mediator. Each Show asks the mediator to display it.
 */
using Assets.Scripts.UI.Window;
using Assets.Scripts.UI.Window.AdsNotReadyPopup.Mediator;
using Assets.Scripts.UI.Window.AdsNotReadyPopup.ViewModel;
using UnityEngine;
using Zenject;

public class AdsNotReadyPopup : BaseWindow
{
    [SerializeField]
    private AdsNotReadyViewModel m_viewModel;
    private IAdsNotReadyMediator m_mediator;

    [Inject]
    public void Construct(AdsNotReadyMediator mediator)
    {
        m_viewModel.ThisWindow = this;
        m_mediator = mediator;
        m_mediator.SetModel(m_viewModel);
    }
    public override void Show()
    {
        base.Show();
        m_mediator.DisplayWindow();
    }
}
