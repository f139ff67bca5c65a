/*
 * Binds a window to an injected mediator. At injection the view model gets a back reference to the
 * window and is handed to the mediator. Each lifecycle step (initialize, show, close, dispose)
 * runs the base window step first and then forwards to the mediator. The four buttons' clicks go
 * straight to mediator handlers, added in Initialize and removed in Dispose.
 */
using System;
using Assets.Scripts.UI.Window;
using Assets.Scripts.UI.Window.Safe_Event.Safe_Main_Window.Mediator;
using Assets.Scripts.UI.Window.Safe_Event.Safe_Main_Window.Model;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

public class SafeMainWindow : BaseWindow
{
    [SerializeField] private SafeMainWindowViewModel m_viewModel;

    private ISafeMainWindowMediator   m_medeiator;

    /// <summary>
    /// Zenject calls this after creation; m_medeiator stays null until then, so it must run before
    /// Initialize or any button is wired.
    /// </summary>
    [Inject]
    public void Construct(ISafeMainWindowMediator safeMainWindowMediator)
    {
        m_medeiator              = safeMainWindowMediator;
        m_viewModel.ThisWindow = this;
        m_medeiator.SetModel(m_viewModel);
    }

    public override void Initialize()
    {
        base.Initialize();
        m_medeiator.Initialize();
        InitButtons();
    }
    
    private void InitButtons()
    {
        m_viewModel.HelpButton.onClick.AddListener(m_medeiator.OnHelpButtonClicked);
        m_viewModel.BuyButton.onClick.AddListener(m_medeiator.OnBuyButtonClick);
        m_viewModel.CloseButton.onClick.AddListener(m_medeiator.OnCloseButtonClick);
        m_viewModel.FirstTimeOpenButton.onClick.AddListener(m_medeiator.OnFirstTimeOpenButtonClick);
    }

    public override void Show()
    {
        base.Show();
        m_medeiator.ExecutShow();
    }

    public override void Close()
    {
        base.Close();
        m_medeiator.ExecutClose();
    }

    public override void Dispose()
    {
        base.Dispose();
        m_medeiator.ExecuteDispose();
        DisposeButtons();
    }
    

    
    /// <summary>
    /// Removes the same method-group delegates added in InitButtons; they match because they point
    /// at the same mediator instance.
    /// </summary>
    private void DisposeButtons()
    {
        m_viewModel.HelpButton.onClick.RemoveListener(m_medeiator.OnHelpButtonClicked);
        m_viewModel.BuyButton.onClick.RemoveListener(m_medeiator.OnBuyButtonClick);
        m_viewModel.CloseButton.onClick.RemoveListener(m_medeiator.OnCloseButtonClick);
        m_viewModel.FirstTimeOpenButton.onClick.RemoveListener(m_medeiator.OnFirstTimeOpenButtonClick);
    }


}
