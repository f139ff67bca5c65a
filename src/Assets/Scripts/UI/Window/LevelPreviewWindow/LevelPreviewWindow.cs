/*
 * Connects a level preview window to its mediator. Zenject injects the mediator and a shared
 * EventHolder, and the serialized view model is handed to the mediator. The BaseWindow lifecycle
 * calls are then passed on to the mediator. Initialize subscribes mediator methods to EventHolder
 * events and attaches button listeners before asking the mediator to set up the window, and
 * Dispose removes both again. Show and Close run the base behaviour first and then let the
 * mediator react.
 */
using Assets.Scripts.UI.Window.LevelPreviewWindow.Mediator;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Window.LevelPreviewWindow.ViewModel;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Zenject;

namespace Assets.Scripts.UI.Window.LevelPreviewWindow
{
    public class LevelPreviewWindow : BaseWindow
    {
        [SerializeField] private RegularLevelPreviewViewModel m_viewModel;
        private EventHolder m_eventHolder;
        private ILevelPreviewMediator m_mediator;

        /// <summary>
        /// Zenject calls this with the concrete LevelPreviewMediator, stored through the interface.
        /// It must run before Initialize, which reads both fields. ThisWindow is set before
        /// SetModel so the mediator receives a model that already points back to this window.
        /// </summary>
        [Inject]
        public void Construct(LevelPreviewMediator mediator, EventHolder eventHolder)
        {
            m_viewModel.ThisWindow = this;
            m_mediator = mediator;
            m_eventHolder = eventHolder;
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            base.Initialize();
            InitEvents();
            InitButtons();
            m_mediator.SetUpWindow();
        }

        public override void Show()
        {
            base.Show();
            m_mediator.DisplayWindow();
        }

        public override void Close()
        {
            base.Close();
            m_mediator.WindowCloseAction();
        }

        public override void Dispose()
        {
            base.Dispose();
            UnInitEvents();
            DisposeButtons();
        }

        /// <summary>
        /// Handlers are method groups on m_mediator. Delegate equality compares target and method,
        /// so the matching -= lines in UnInitEvents remove these subscriptions even though new
        /// delegate objects are created.
        /// </summary>
        private void InitEvents()
        {
            m_eventHolder.OnSwitchObjectsForTutorialEvent += m_mediator.SwitchTutorialObjects;
            m_eventHolder.OnInventoryCounterChangedEvent += m_mediator.UpdateInventory;
            m_eventHolder.OnEnergyValueChangedEvent += m_mediator.UpdateEnergyCount;
            m_eventHolder.OnLoadCurrentLevelEvent += m_mediator.LoadLevel;
            m_eventHolder.OnDoLevelPreviewEnergyAnimEvent += m_mediator.DoEnergyBarAnimation;
            m_eventHolder.OnAddNonConsumableBoost += m_mediator.AddNonConsumable;
            m_eventHolder.OnCheckTutorialInPreviweWindowEvent += m_mediator.ShowTutorial;
            m_eventHolder.GetUnlimBoostTimeEvent += m_mediator.CheckForUnlimitedBoosters;
            m_eventHolder.OnNewEnergyAddedTriggerEvent += m_mediator.HandleNewEnergyValueAdd;
        }

        private void InitButtons()
        {
            // This listener targets the energy handler from ApplicationContainer, not the
            // mediator. DisposeButtons fetches the handler again to remove it, which matches only
            // while the container returns the same instance.
            m_viewModel.EnergyButton.onClick.AddListener(ApplicationContainer.Instance.EnergyUpdateCountHandler.ToggleEnergyView);
            m_viewModel.EnergyShopButton.onClick.AddListener(m_mediator.OnEnergyButtonClick);
            m_viewModel.CrystalsButton.onClick.AddListener(m_mediator.OnCrystalButtonClick);
            m_viewModel.PlayButtonCentral.onClick.AddListener(m_mediator.OnOkButtonClick);
            m_viewModel.CloseButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
            InitModeButtons();
            InitSubModeButtons();
            InitBoosterButtons();
        }

        private void InitModeButtons()
        {
            for (var i = 0; i < m_viewModel.MainModeButtons.Count; i++)
            {
                // A C# for loop shares one i across iterations, so a lambda capturing i would read
                // its final value. With three buttons, every click would then pass 3 instead of 0,
                // 1 or 2.
                var currentIndex = i;
                m_viewModel.MainModeButtons[i].onClick.AddListener(
                    () => m_mediator.OnModeButtonClick(currentIndex));
            }
        }

        private void InitSubModeButtons()
        {
            for (var i = 0; i < m_viewModel.SubModButtons.Count; i++)
            {
                var currentIndex = i;
                m_viewModel.SubModButtons[i].onClick.AddListener(
                    () => m_mediator.OnModifierButtonClick(currentIndex));
            }
        }

        private void InitBoosterButtons()
        {
            for (var i = 0; i < m_viewModel.BoostButtons.Count; i++)
            {
                var currentIndex = i;
                m_viewModel.BoostButtons[i].onClick.AddListener(
                    () => m_mediator.OnChooseBoostClick(currentIndex));
            }
        }

        private void UnInitEvents()
        {
            m_eventHolder.OnSwitchObjectsForTutorialEvent -= m_mediator.SwitchTutorialObjects;
            m_eventHolder.OnInventoryCounterChangedEvent -= m_mediator.UpdateInventory;
            m_eventHolder.OnEnergyValueChangedEvent -= m_mediator.UpdateEnergyCount;
            m_eventHolder.OnLoadCurrentLevelEvent -= m_mediator.LoadLevel;
            m_eventHolder.OnDoLevelPreviewEnergyAnimEvent -= m_mediator.DoEnergyBarAnimation;
            m_eventHolder.OnAddNonConsumableBoost -= m_mediator.AddNonConsumable;
            m_eventHolder.OnCheckTutorialInPreviweWindowEvent -= m_mediator.ShowTutorial;
            m_eventHolder.GetUnlimBoostTimeEvent -= m_mediator.CheckForUnlimitedBoosters;
            m_eventHolder.OnNewEnergyAddedTriggerEvent -= m_mediator.HandleNewEnergyValueAdd;
            
            // If GameEventsHub is null, ?. yields null and nothing is touched. Otherwise only the
            // first active timed event found has FinishEvent detached.
            var firstEvent = ApplicationContainer.Instance.GameEventsHub?.FindFirstActiveTimedEvent();
            if (firstEvent != null)
                firstEvent.OnEventFinished -= m_mediator.FinishEvent;
        }
        private void DisposeButtons()
        {
            m_viewModel.EnergyButton.onClick.RemoveListener(ApplicationContainer.Instance.EnergyUpdateCountHandler.ToggleEnergyView);
            m_viewModel.EnergyShopButton.onClick.RemoveListener(m_mediator.OnEnergyButtonClick);
            m_viewModel.CrystalsButton.onClick.RemoveListener(m_mediator.OnCrystalButtonClick);
            m_viewModel.PlayButtonCentral.onClick.RemoveListener(m_mediator.OnOkButtonClick);
            m_viewModel.CloseButton.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
            // The index lambdas are distinct closures that RemoveListener cannot match, so these
            // loops clear all runtime listeners on each button. Persistent ones set in the
            // inspector stay.
            foreach (var modeButton in m_viewModel.MainModeButtons)
            {
                modeButton.onClick.RemoveAllListeners();
            }
            foreach (var modButton in m_viewModel.SubModButtons)
            {
                modButton.onClick.RemoveAllListeners();
            }
            foreach (var boostButton in m_viewModel.BoostButtons)
            {
                boostButton.onClick.RemoveAllListeners();
            }
        }
    }
}
