/*
 * Special offer window driven by an injected mediator. Construct links the view model to the
 * window and the mediator. Initialize wires the buttons, subscribes the mediator to the
 * personal-offer timer tick and sets up the view, Show displays content, and Dispose tears these
 * down. Regaining application focus restarts the progress bar animation through the mediator.
 */
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.PersonalOfferWindow.Mediator;
using Assets.Scripts.UI.Window.PersonalOfferWindow.ViewModel;
using UnityEngine;
using Zenject;

public class OrdinarySpecialOfferWindow : Assets.Scripts.UI.Window.BaseWindow
{
    [SerializeField]
    private OrdinarySpecialOfferViewModel m_viewModel;

    private IOrdinarySpecialOfferMediator m_mediator;

    private EventHolder m_eventHolder;

    [Inject]
    public void Construct(IOrdinarySpecialOfferMediator mediator, EventHolder eventHolder)
    {
        m_mediator = mediator;
        m_eventHolder = eventHolder;

        m_viewModel.ThisWindow = this;

        m_mediator.SetModel(m_viewModel);
    }

    public override void Initialize()
    {
        base.Initialize();
        
        InitButtons();
        InitEvents();

        m_mediator.SetUpWindowView();
    }

    public override void Show()
    {
        base.Show();

        m_mediator.DisplayWindowContent();
    }

    public override void Dispose()
    {
        base.Dispose();
        
        m_mediator.DisposeWindow();
        DisposeEvents();
        DisposeButtons();
    }

    private void InitEvents()
    {
        // Each tick from the shared event holder updates the timeline until DisposeEvents
        // unsubscribes; without that, the holder would keep calling into a disposed mediator.
        m_eventHolder.OnPersonalOfferTimeTickEvent += m_mediator.SetTimeLine;
    }

    private void DisposeEvents()
    {
        if (m_eventHolder == null)
        {
            return;
        }

        m_eventHolder.OnPersonalOfferTimeTickEvent -= m_mediator.SetTimeLine;
    }

    private void InitButtons()
    {
        m_viewModel.BuyButton.onClick.AddListener(m_mediator.OnBuyButtonClick);
        
        // The buy and close buttons each get two listeners: the action and a click sound.
        m_viewModel.BuyButton.onClick.AddListener(m_mediator.OnButtonClickSound);
        
        m_viewModel.CloseWindowButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
        
        m_viewModel.CloseWindowButton.onClick.AddListener(m_mediator.OnButtonClickSound);
    }

    private void DisposeButtons()
    {
        // RemoveAllListeners also clears any listeners other code has added to these buttons.
        m_viewModel.BuyButton.onClick.RemoveAllListeners();
        m_viewModel.CloseWindowButton.onClick.RemoveAllListeners();
    }
    
    private void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus == true)
        {
            m_mediator.SetOfferProgressBarAnimation();
        }
    }
}
