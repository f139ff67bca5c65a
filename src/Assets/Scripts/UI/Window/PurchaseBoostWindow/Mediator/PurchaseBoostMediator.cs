/*
 * Connects the booster purchase window to the controller that matches the requested landing type.
 * The window first hands over its view model, then SetUpWindow reads LandingType from the shared
 * runtime data, builds a consumable or non-consumable controller and initializes it. DisplayWindow
 * and CloseWindow forward to that controller, so both need SetUpWindow to have run first or
 * m_controller is still null. The runtime data and feature config are passed unchanged into the
 * controller.
 */
using System;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.PurchaseBoostWindow.Controller;
using Assets.Scripts.UI.Window.PurchaseBoostWindow.Model;
using Assets.Scripts.UI.Window.PurchaseBoostWindow.RuntimeData;

namespace Assets.Scripts.UI.Window.PurchaseBoostWindow.Mediator
{
    public class PurchaseBoostMediator : IPurchaseBoostMediator
    {
        #region Dependencies

        private readonly PurchaseBoostRuntimeData m_runtimeData;
        private readonly FeatureConfigManager m_featureConfigManager;

        #endregion

        #region Variables

        private IPurchaseBoostViewModel m_viewModel;
        private IPurchaseBoosterController m_controller;

        #endregion
        
        #region Constructor

        public PurchaseBoostMediator(PurchaseBoostRuntimeData runtimeData, FeatureConfigManager featureConfigManager)
        {
            m_runtimeData = runtimeData;
            m_featureConfigManager = featureConfigManager;
        }

        #endregion

        #region Interface Implementations

        /// <summary>
        /// The as-cast leaves m_viewModel null if the model is not an IPurchaseBoostViewModel; the
        /// controller then receives that null.
        /// </summary>
        public void SetModel(IViewModel viewModel) => m_viewModel = viewModel as IPurchaseBoostViewModel;

        #endregion

        #region Public Methods

        public void SetUpWindow()
        {
            InitializeCurrentController();
        }

        public void DisplayWindow()
        {
            m_controller.Show();
        }

        public void CloseWindow()
        {
            // Dispose runs before Close, so the controller's event and button handlers are already
            // detached while it closes.
            m_controller.Dispose();
            m_controller.Close();
        }

        #endregion

        #region Private Methods

        private void InitializeCurrentController()
        {
            var eventHolder = Singleton<ApplicationContainer>.Instance.EventHolder;
            // Only Consumable and NonConsumable produce a controller; None or any other value
            // throws before Initialize can run.
            switch (m_runtimeData.LandingType)
            {
                case BoosterLandingType.Consumable:
                    m_controller = new PurchaseConsumableBoostController(m_viewModel, eventHolder, m_runtimeData, m_featureConfigManager);
                    break;
                case BoosterLandingType.NonConsumable:
                    m_controller = new PurchaseNonConsumableBoostController(m_viewModel, eventHolder, m_runtimeData, m_featureConfigManager);
                    break;
                case BoosterLandingType.None:
                default:
                    throw new ArgumentOutOfRangeException(nameof(m_runtimeData.LandingType), m_runtimeData.LandingType, null);
            }
            m_controller.Initialize();
        }

        #endregion
    }
}
