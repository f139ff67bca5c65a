using Assets.Scripts.Core.GameEvents;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.UI.UIAnimations.WildCardAnimation;
using UI.Panel.InGamePanel.Controllers.CommonPanels.LevelPanels;
using UI.Panel.InGamePanel.Controllers.EventPanels.BagEventPanel;
using UI.Panel.InGamePanel.Controllers.EventPanels.FlowerEventPanel;
using UI.Panel.InGamePanel.Models;
using UI.Panel.InGamePanel.StateMachine;

namespace UI.Panel.InGamePanel.Controllers.CommonPanels
{
    /// <summary>
    /// Drives the level HUD: shows the game panel while a level runs, keeps the timer, pair and
    /// booster counters current, sends booster taps to the level, and enters the mode panels
    /// (bot, card spot, odd one, silhouettes, words) and event panels that fit the started level.
    /// </summary>
    public class CommonPanelLevelController : InGamePanelState
    {
        private const string OUTSIDER_TYPE = "outsider";

        private CommonLevelViewModel m_commonLevelViewModel;
        private CommonMenuViewModel m_commonMenuViewModel;
        private InGamePanelStateMachine m_inGamePanelStateMachine;

        public CommonPanelLevelController(CommonLevelViewModel commonLevelViewModel, CommonMenuViewModel commonMenuViewModel,
            InGamePanelStateMachine inGamePanelStateMachine)
        {
            m_commonLevelViewModel = commonLevelViewModel;
            m_commonMenuViewModel = commonMenuViewModel;
            m_inGamePanelStateMachine = inGamePanelStateMachine;
        }

        public override void Initialize()
        {
            InitializeEvents();
            InitializeButtons();
        }

        public override void Enter()
        {
            m_commonMenuViewModel.GamePanelTween.gameObject.SetActive(true);
            m_commonLevelViewModel.InGameFadePanel.SetActive(false);
            UpdateBoostCounts();
        }

        /// <summary>
        /// The mode and event panels entered for the level are left together with this state.
        /// </summary>
        public override void Exit()
        {
            m_commonMenuViewModel.GamePanelTween.gameObject.SetActive(false);
            m_inGamePanelStateMachine.ExitMultiple();
        }

        public override void Dispose()
        {
            DisposeEvents();
            DisposeButtons();
        }

        #region Init & Dispose

        private void InitializeEvents()
        {
            ApplicationContainer.Instance.EventHolder.OnLevelStartEvent += OnLevelStart;
            ApplicationContainer.Instance.EventHolder.OnChangeTimInIngamePanelEvent += ChangeTime;
            ApplicationContainer.Instance.EventHolder.OnChangePairInIngamePanelEvent += ChangePairs;
            ApplicationContainer.Instance.EventHolder.OnTimerFreezeTickEvent += ChangeFreezeTime;
            ApplicationContainer.Instance.EventHolder.OnSwitchInGameFadePanelEvent += SwitchFadePanel;
            ApplicationContainer.Instance.EventHolder.OnUpdateLevelUnlimBoostersViewEvent += UpdateBoostCounts;
        }

        private void DisposeEvents()
        {
            // The container can be gone during shutdown; there is nothing to unsubscribe from then.
            if (ApplicationContainer.Instance == null)
                return;

            ApplicationContainer.Instance.EventHolder.OnLevelStartEvent -= OnLevelStart;
            ApplicationContainer.Instance.EventHolder.OnChangeTimInIngamePanelEvent -= ChangeTime;
            ApplicationContainer.Instance.EventHolder.OnChangePairInIngamePanelEvent -= ChangePairs;
            ApplicationContainer.Instance.EventHolder.OnTimerFreezeTickEvent -= ChangeFreezeTime;
            ApplicationContainer.Instance.EventHolder.OnSwitchInGameFadePanelEvent -= SwitchFadePanel;
            ApplicationContainer.Instance.EventHolder.OnUpdateLevelUnlimBoostersViewEvent -= UpdateBoostCounts;
        }

        private void InitializeButtons()
        {
            m_commonLevelViewModel.ButtonHint.onClick.AddListener(OnHintButtonClick);
            m_commonLevelViewModel.LineHintButton.onClick.AddListener(OnLineHintButtonClick);
            m_commonLevelViewModel.TimeFreezeHintButton.onClick.AddListener(OnTimeFreezeButtonClick);
        }

        private void DisposeButtons()
        {
            m_commonLevelViewModel.ButtonHint.onClick.RemoveListener(OnHintButtonClick);
            m_commonLevelViewModel.LineHintButton.onClick.RemoveListener(OnLineHintButtonClick);
            m_commonLevelViewModel.TimeFreezeHintButton.onClick.RemoveListener(OnTimeFreezeButtonClick);
        }

        #endregion

        /// <summary>
        /// Panels of the previous level are left first; then each panel whose mode the level uses
        /// is entered beside this state. Word and silhouette panels are exclusive, as in the builder.
        /// </summary>
        private void OnLevelStart(LevelModel levelModel)
        {
            m_inGamePanelStateMachine.ExitMultiple();

            if (levelModel.HasBot)
                m_inGamePanelStateMachine.EnterMultiple<BotPanelController>();

            if (levelModel.IsCardSpot)
                m_inGamePanelStateMachine.EnterMultiple<CardSpotLevelPanelController>(levelModel);

            if (levelModel.Type != null && levelModel.Type.StartsWith(OUTSIDER_TYPE))
                m_inGamePanelStateMachine.EnterMultiple<OddOneLevelPanelController>();

            if (levelModel.Word > 0)
                m_inGamePanelStateMachine.EnterMultiple<WordsPanelController>();
            else if (levelModel.Siluet > 0)
                m_inGamePanelStateMachine.EnterMultiple<SiluetsLevelPanelController>(levelModel);

            // the bags panel shows the progress of the bags event, so it is entered while that event runs
            if (ApplicationContainer.Instance.GameEventsHub.FindActiveTimedEvent(GameEventType.Bags) != null)
                m_inGamePanelStateMachine.EnterMultiple<BagsEventPanelController>(levelModel);
            m_inGamePanelStateMachine.EnterMultiple<FlowerEventPanelController>();
            m_inGamePanelStateMachine.EnterMultiple<WildCardAnimationController>();

            UpdateBoostCounts();
        }

        private void ChangeTime(string time)
        {
            m_commonLevelViewModel.Time.text = time;
        }

        private void ChangePairs(int pairCount)
        {
            m_commonLevelViewModel.CurrentMatchesCount.text = pairCount.ToString();
        }

        private void ChangeFreezeTime(string time)
        {
            m_commonLevelViewModel.TimeFreezeTimerText.text = time;
        }

        private void SwitchFadePanel(bool isActive)
        {
            m_commonLevelViewModel.InGameFadePanel.SetActive(isActive);
        }

        private void UpdateBoostCounts()
        {
            var profiles = ApplicationContainer.Instance.DataBaseHolder.Profiles;
            m_commonLevelViewModel.HintCount.text = profiles.GetBoostCount(ConsumableLevelBoostType.Hint).ToString();
            m_commonLevelViewModel.LineHintCountText.text = profiles.GetBoostCount(ConsumableLevelBoostType.LineHint).ToString();
            m_commonLevelViewModel.FreezeTimeCountText.text = profiles.GetBoostCount(ConsumableLevelBoostType.FreezeTime).ToString();
        }

        #region Buttons

        /// <summary>
        /// The level's boost service checks the count and opens the purchase window when none is
        /// owned; the counters are read again after the tap.
        /// </summary>
        private void OnHintButtonClick()
        {
            // a hint that a tutorial asks for is the tutorial's own (the level's boost service forces it, uncharged)
            if (ApplicationContainer.Instance.TutorialController.IsActive)
                ApplicationContainer.Instance.EventHolder.OnForceHintBooster();
            else
                ApplicationContainer.Instance.EventHolder.ConsumableLevelBoostInvoke(ConsumableLevelBoostType.Hint);
            UpdateBoostCounts();
        }

        private void OnLineHintButtonClick()
        {
            ApplicationContainer.Instance.EventHolder.ConsumableLevelBoostInvoke(ConsumableLevelBoostType.LineHint);
            UpdateBoostCounts();
        }

        private void OnTimeFreezeButtonClick()
        {
            ApplicationContainer.Instance.EventHolder.ConsumableLevelBoostInvoke(ConsumableLevelBoostType.FreezeTime);
            UpdateBoostCounts();
        }

        #endregion
    }
}
