/*
 * Lose-level window that picks one of two injected mediators by a feature-config flag: the
 * experimental ad mediator when IsLevelLooseAdPlacementActive is set, otherwise the regular one.
 * Initialize makes that choice and builds a new LoseLevelController over the view model, runtime
 * data and event holder. It hands both to the chosen mediator, wires the ad, close and shop
 * buttons, then lets the mediator set up the window. Show asks the mediator to display content,
 * and Dispose removes the same listeners. Construct must run before Initialize.
 */
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.DataBase.Models.LevelDecorDifficulty;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.MessageWindow.Controller;
using Assets.Scripts.UI.Window.MessageWindow.Mediator;
using Assets.Scripts.UI.Window.MessageWindow.RuntimeData;
using Assets.Scripts.UI.Window.MessageWindow.ViewModel;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.MessageWindow
{
    public class LoselevelWindow : BaseWindow
    {
        [SerializeField] private LoseLevelViewModel m_viewModel;

        /// <summary>
        /// Assigned in Initialize and read by Show and Dispose; it is null until Initialize runs.
        /// </summary>
        private ILoseLevelMediator m_currentMediator;
        private FeatureConfigManager m_featureConfigManager;

        private RegularLoseLevelMediator m_regularMediator;
        private ExperimentalAdLoseLevelMediator m_experimentalMediator;
        private LoseLevelRuntimeData m_runtimeData;
        private EventHolder m_eventHolder;
        private ILoseLevelController m_controller;

        [Inject]
        public void Construct(FeatureConfigManager featureConfigManager,
            RegularLoseLevelMediator regularMediator,
            ExperimentalAdLoseLevelMediator experimentalMediator,
            LoseLevelRuntimeData runtimeData,
            EventHolder eventHolder)
        {
            m_featureConfigManager = featureConfigManager;
            m_regularMediator = regularMediator;
            m_experimentalMediator = experimentalMediator;
            m_runtimeData = runtimeData;
            m_eventHolder = eventHolder;
            // Set here so the mediators and controller can reach this window through the view
            // model.
            m_viewModel.ThisWindow = this;
        }

        public override void Initialize()
        {
            base.Initialize();

            // Must come before InitializeButtons, which subscribes methods of m_currentMediator.
            SelectNeededMediator();

            InitializeButtons();

            m_currentMediator.SetUpWindow();
        }

        public override void Show()
        {
            base.Show();

            m_currentMediator.DisplayWindowContent();
        }

        public override void Close()
        {
            base.Close();
        }

        public override void Dispose()
        {
            base.Dispose();

            DisposeButtons();
        }

        private void InitializeButtons()
        {
            // All three ad buttons share one handler, so the mediator cannot tell which of them
            // was clicked.
            m_viewModel.ADButton.onClick.AddListener(m_currentMediator.OnShowAdsButtonClick);
            m_viewModel.LoseLevelAdButton.onClick.AddListener(m_currentMediator.OnShowAdsButtonClick);
            m_viewModel.LoseLevelSecondAdButton.onClick.AddListener(m_currentMediator.OnShowAdsButtonClick);
            m_viewModel.CloseButton.onClick.AddListener(m_currentMediator.OnCloseButtonClick);
            m_viewModel.ShopButton.onClick.AddListener(m_currentMediator.OnShopButtonClick);
        }

        private void DisposeButtons()
        {
            // RemoveListener only matches delegates bound to the same mediator instance, which is
            // the one chosen in Initialize.
            m_viewModel.ADButton.onClick.RemoveListener(m_currentMediator.OnShowAdsButtonClick);
            m_viewModel.LoseLevelAdButton.onClick.RemoveListener(m_currentMediator.OnShowAdsButtonClick);
            m_viewModel.LoseLevelSecondAdButton.onClick.RemoveListener(m_currentMediator.OnShowAdsButtonClick);
            m_viewModel.CloseButton.onClick.RemoveListener(m_currentMediator.OnCloseButtonClick);
            m_viewModel.ShopButton.onClick.RemoveListener(m_currentMediator.OnShopButtonClick);
        }

        private void SelectNeededMediator()
        {
            if (HasAdExperimentActive())
            {
                m_currentMediator = m_experimentalMediator;
            }
            else
            {
                m_currentMediator = m_regularMediator;
            }

            // A new controller is built on each Initialize, while both mediators are the injected
            // instances.
            m_controller = new LoseLevelController(m_viewModel, m_runtimeData, m_eventHolder);

            m_currentMediator.SetModel(m_viewModel);
            m_currentMediator.SetUpController(m_controller);
        }

        private bool HasAdExperimentActive()
        {
            return m_featureConfigManager.Config.IsLevelLooseAdPlacementActive;
        }
    }
}
