/*
 * Connects the cycled level preview window to its mediator, which does all the window logic, while
 * the window only handles lifecycle and wiring. Zenject calls Construct first to supply the
 * mediator and event holder and to give the mediator the serialized view model. Initialize then
 * subscribes mediator handlers to global events and button clicks before asking the mediator to
 * set up the window. Show and Close forward to the mediator after the base behaviour runs. Dispose
 * removes those subscriptions so the mediator stops receiving events once the window is gone.
 */
using Assets.Scripts.Core.GameEvents;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.LevelPreviewWindow.Mediator;
using Assets.Scripts.UI.Window.LevelPreviewWindow.ViewModel;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.UI.Window.LevelPreviewWindow
{
    public class CycledLevelPreviewWindow : BaseWindow
    {
        /// <summary>
        /// Scene-assigned view model; it is shared with the mediator through SetModel and carries a
        /// back-reference to this window.
        /// </summary>
        [SerializeField] private CycledLevelPreviewViewModel m_viewModel;
        private EventHolder m_eventHolder;
        private ILevelPreviewMediator m_mediator;

        /// <summary>
        /// Method injection runs before Initialize, which dereferences both injected fields, so
        /// this wiring must come first.
        /// </summary>
        [Inject]
        public void Construct(CycledLevelPreviewMediator mediator, EventHolder eventHolder)
        {
            // The back-reference is set before the model reaches the mediator, so the mediator
            // never sees a model without its window.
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
        /// Method-group subscriptions on a single mediator instance compare equal, so the matching
        /// -= lines in UnInitEvents remove these exact handlers, provided m_mediator is not
        /// replaced in between.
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
            // The handler comes from the application singleton, not the mediator; DisposeButtons
            // can only remove it if the singleton still returns the same handler object.
            m_viewModel.EnergyButton.onClick.AddListener(
                Singleton<ApplicationContainer>.Instance.EnergyUpdateCountHandler.ToggleEnergyView);
            m_viewModel.EnergyShopButton.onClick.AddListener(m_mediator.OnEnergyButtonClick);
            m_viewModel.CrystalsButton.onClick.AddListener(m_mediator.OnCrystalButtonClick);
            m_viewModel.PlayButtonCentral.onClick.AddListener(m_mediator.OnOkButtonClick);
            m_viewModel.CloseButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
            InitModeButtons();
            InitSubModeButtons();
            InitBoosterButtons();
        }

        /// <summary>
        /// Each button reports its position in the list, and the mediator interprets that index.
        /// </summary>
        private void InitModeButtons()
        {
            for (var i = 0; i < m_viewModel.MainModeButtons.Count; i++)
            {
                // The per-iteration copy is required because the lambda captures a variable:
                // capturing i directly would hand every button the final loop value, e.g. 3 for
                // three buttons.
                var currentIndex = i;
                m_viewModel.MainModeButtons[i].onClick.AddListener(() =>
                    m_mediator.OnModeButtonClick(currentIndex));
            }
        }

        private void InitSubModeButtons()
        {
            for (var i = 0; i < m_viewModel.SubModButtons.Count; i++)
            {
                var currentIndex = i;
                m_viewModel.SubModButtons[i].onClick.AddListener(() =>
                    m_mediator.OnModifierButtonClick(currentIndex));
            }
        }

        private void InitBoosterButtons()
        {
            for (var i = 0; i < m_viewModel.BoostButtons.Count; i++)
            {
                var currentIndex = i;
                m_viewModel.BoostButtons[i].onClick.AddListener(() =>
                    m_mediator.OnChooseBoostClick(currentIndex));
            }
        }

        /// <summary>
        /// Mirrors InitEvents handler for handler, so any event added there needs a matching
        /// removal here.
        /// </summary>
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

            // The hub may be null, and there may be no active timed event; either case skips the
            // detach.
            ITimedGameEvent activeEvent = Singleton<ApplicationContainer>.Instance.GameEventsHub
                ?.FindFirstActiveTimedEvent();
            if (activeEvent != null)
                activeEvent.OnEventFinished -= m_mediator.FinishEvent;
        }

        /// <summary>
        /// The named listeners are removed by the same method groups that were added.
        /// </summary>
        private void DisposeButtons()
        {
            m_viewModel.EnergyButton.onClick.RemoveListener(
                Singleton<ApplicationContainer>.Instance.EnergyUpdateCountHandler.ToggleEnergyView);
            m_viewModel.EnergyShopButton.onClick.RemoveListener(m_mediator.OnEnergyButtonClick);
            m_viewModel.CrystalsButton.onClick.RemoveListener(m_mediator.OnCrystalButtonClick);
            m_viewModel.PlayButtonCentral.onClick.RemoveListener(m_mediator.OnOkButtonClick);
            m_viewModel.CloseButton.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
            // The index lambdas cannot be matched by RemoveListener, so these buttons drop every
            // runtime-added listener instead; listeners assigned in the Inspector are persistent
            // and stay.
            foreach (Button m in m_viewModel.MainModeButtons) m.onClick.RemoveAllListeners();
            foreach (Button sub in m_viewModel.SubModButtons) sub.onClick.RemoveAllListeners();
            foreach (Button boost in m_viewModel.BoostButtons) boost.onClick.RemoveAllListeners();
        }
    }
}
