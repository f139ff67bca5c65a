/*
 * Shows a window for one kind of problem, read from injected runtime data. At injection it picks
 * one of four mediators by ProblemType and hands it the serialized view model. Initialize then has
 * that mediator set up buttons and content, and Close has it dispose the buttons.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Window;
using Assets.Scripts.UI.Window.AdressableProblemsWindow.Mediator;
using Assets.Scripts.UI.Window.AdressableProblemsWindow.RuntimeData;
using Assets.Scripts.UI.Window.AdressableProblemsWindow.ViewModel;
using UnityEngine;
using Zenject;

public class AdressableProblemsWindow : BaseWindow
{
    /// <summary>
    /// Zenject calls this through method injection. ProblemType is read only here, so the window
    /// keeps one mediator for its lifetime. A ProblemType outside the four cases leaves
    /// m_currentActiveMediator null, and every later call on it is skipped by the null-conditional
    /// operators.
    /// </summary>
    [Inject]
    public void Construct(AddressableNoSpaceMediator noSpaceMediator, AddressableNoConnectionMediator noConnectionMediator,
        AddressableConnectionRequiredMediator connectionRequiredMediator, AddressableUpdatingMediator updatingMediator,
        AddressableProblemsRuntimeData runtimeData)
    {
        m_runtimeData = runtimeData;
        m_viewModel.ThisWindow = this;
        switch (m_runtimeData.ProblemType)
        {
            case AdressableProblemType.NoInternet:
                m_currentActiveMediator = noConnectionMediator;
                break;
            case AdressableProblemType.NoInternetLast:
                m_currentActiveMediator = connectionRequiredMediator;
                break;
            case AdressableProblemType.NoSpace:
                m_currentActiveMediator = noSpaceMediator;
                break;
            case AdressableProblemType.Updating:
                m_currentActiveMediator = updatingMediator;
                break;
        }
        m_currentActiveMediator?.SetModel(m_viewModel);
    }

    [SerializeField]
    private AddressableProblemsViewModel m_viewModel;
    private IAddressableProblemsMediator m_currentActiveMediator;
    private IAddressableProblemsRuntimeData m_runtimeData;

    public override void Initialize()
    {
        base.Initialize();
        m_currentActiveMediator?.InitializeButtons();
        m_currentActiveMediator?.SetUpWindowContent();
    }

    public override void Close()
    {
        base.Close();
        m_currentActiveMediator?.DisposeButtons();
    }
}
