/*
 * Wires the transaction-failed window to its mediator. Injection gives the view model a back
 * reference and passes it to the mediator. Initialize hooks the OK button to the mediator's close
 * handler before the mediator sets up the window, and Dispose unhooks it.
 */
using Assets.Scripts.UI.Window;
using Assets.Scripts.UI.Window.TransactionFailedWindow.Mediator;
using Assets.Scripts.UI.Window.TransactionFailedWindow.ViewModel;
using UnityEngine;
using Zenject;

public class TransactionFailedWindow : BaseWindow
{
    [SerializeField] private TransactionFailedViewModel m_viewModel;


    private ITransactionFailedMediator m_mediator;

    [Inject]
    public void Construct(TransactionFailedMediator mediator)
    {
        m_viewModel.ThisWindow = this;
        m_mediator               = mediator;
        m_mediator.SetModel(m_viewModel);
    }


    public override void Initialize()
    {
        base.Initialize();
        InitializeButton();
        
        m_mediator.SetUpWindow();
    }

    public override void Dispose()
    {
        base.Dispose();
        DisposeButton();
    }

    private void InitializeButton()
    {
        m_viewModel.OkButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
    }
    
    private void DisposeButton()
    {
        m_viewModel.OkButton.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
    }
}
