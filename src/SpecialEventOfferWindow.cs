/*
 * Special event offer window that, once its mediator holds the view model, wires the close button
 * to a close action and a click sound. It subscribes the mediator to the event holder's close
 * request and timer tick and starts the offer progress bar animation. Show displays content,
 * Dispose unwires buttons and events, and the animation restarts when the app regains focus.
 */
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.PersonalOfferWindow.Mediator;
using Assets.Scripts.UI.Window.PersonalOfferWindow.ViewModel;
using UnityEngine;
using Zenject;

public class SpecialEventOfferWindow : Assets.Scripts.UI.Window.BaseWindow
{
    [SerializeField]
    private SpecialEventOfferViewModel m_viewModel;

    private ISpecialEventOfferMediator m_mediator;

    private EventHolder m_eventHolder;

    [Inject]
    public void Construct(ISpecialEventOfferMediator mediator, EventHolder eventHolder)
    {
        m_mediator = mediator;
        m_eventHolder = eventHolder;

        m_viewModel.ThisWindow = this;

        m_mediator.SetModel(m_viewModel);
    }

    public override void Initialize()
    {
        base.Initialize();
        InitButton();
        InitEvents();

        m_mediator.SetOfferProgressBarAnimation();
    }

    public override void Show()
    {
        base.Show();
        m_mediator.DisplayWindowContent();
    }

    public override void Dispose()
    {
        base.Dispose();
        DisposeButton();
        DisposeEvents();
    }

    private void InitButton()
    {
        m_viewModel.CloseWindowButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
        m_viewModel.CloseWindowButton.onClick.AddListener(m_mediator.OnButtonClickSound);
    }

    private void DisposeButton()
    {
        m_viewModel.CloseWindowButton.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
        m_viewModel.CloseWindowButton.onClick.RemoveListener(m_mediator.OnButtonClickSound);
    }

    private void InitEvents()
    {
        // Lets other code close this window through the mediator via the shared holder.
        m_eventHolder.OnCloseSpecialEventOfferWindowEvent += m_mediator.OnClose;
        m_eventHolder.OnPersonalOfferTimeTickEvent += m_mediator.SetTimeLine;
    }

    private void DisposeEvents()
    {
        // Returns if injection never set the holder, so disposal does not throw on a window built
        // without Construct.
        if (m_eventHolder == null)
        {
            return;
        }

        m_eventHolder.OnCloseSpecialEventOfferWindowEvent -= m_mediator.OnClose;
        m_eventHolder.OnPersonalOfferTimeTickEvent -= m_mediator.SetTimeLine;
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus == true)
        {
            m_mediator.SetOfferProgressBarAnimation();
        }
    }
}
