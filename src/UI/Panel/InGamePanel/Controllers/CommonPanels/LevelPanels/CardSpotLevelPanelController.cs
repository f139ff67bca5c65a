/*
 * Runs the card-spot level's skip button, fake-card panel and two hint visuals: a line hint and a
 * timed circle hint played through Spine. Enter shows the panel and skip button only when the
 * level has a positive FalseCard or FakeCount, and clears the hint flag. Event-holder events
 * toggle the line hint or start the circle hint coroutine on the shared coroutine runner. A skip
 * click raises the skip and deactivate-all events and, while the hint flag is set, stops the
 * circle hint and hides the line hint. Both hint paths share m_isHintAnimationActive.
 */
namespace UI.Panel.InGamePanel.Controllers.CommonPanels.LevelPanels
{
    using Assets.Scripts.System.Application;
    using Assets.Scripts.System.DataBase.Models.Level;
    using Assets.Scripts.System.DataBase.Tools;
    using Assets.Scripts.System.Tools;
    using Cysharp.Threading.Tasks;
    using System.Collections;
    using System.Collections.Generic;
    using System.Tools.CoroutineHandler;
    using UI.Panel.InGamePanel.Models.LevelModels;
    using UI.Panel.InGamePanel.Models;
    using UnityEngine;
    using Zenject;

    public class CardSpotLevelPanelController : InGamePanelState
    {
        private readonly CardSpotModeViewModel m_cardSpotModeViewModel;
        /// <summary>
        /// Event holder cached at construction; DisposeEvents checks this cached reference rather
        /// than the application container.
        /// </summary>
        EventHolder m_eventHolder;

        /// <summary>
        /// Set by TriggerHintAnimation and SetLineHintAnimationStatus. It is cleared only by
        /// SetLineHintAnimationStatus(false) or Enter, so it stays true after the circle hint
        /// routine ends by itself.
        /// </summary>
        private bool m_isHintAnimationActive;
        readonly CoroutineRunner m_coroutineRunner;
        /// <summary>
        /// Handle of the last started hint routine, kept so a skip click can stop it before its
        /// timer runs out.
        /// </summary>
        Coroutine m_hintAnimationRoutine;
        readonly GlobalConst m_globalConst;

        public CardSpotLevelPanelController(CardSpotModeViewModel cardSpotModeViewModel)
        {
            m_cardSpotModeViewModel = cardSpotModeViewModel;
            m_eventHolder = ApplicationContainer.Instance.EventHolder;
            m_coroutineRunner = ApplicationContainer.Instance.CoroutineRunner;
            m_globalConst = ApplicationContainer.Instance.GlobalConst;
        }

        public override void Initialize()
        {
            InitializeButtons();
            InitializeEvents();
        }

        public override void Enter(LevelModel levelModel)
        {
            // Example: FalseCard 0 and FakeCount 2 show both the panel and the skip button; both
            // counts at 0 hide them.
            bool isPanelActive = levelModel.FalseCard > 0 || levelModel.FakeCount > 0;
            m_cardSpotModeViewModel.FakePanel.gameObject.SetActive(isPanelActive);
            m_cardSpotModeViewModel.ButtonSkipCard.gameObject.SetActive(isPanelActive);
            m_isHintAnimationActive = false;
        }

        public override void Exit()
        {
            m_cardSpotModeViewModel.ButtonSkipCard.gameObject.SetActive(false);
            m_cardSpotModeViewModel.FakePanel.gameObject.SetActive(false);
        }

        public override void Dispose()
        {
            DisposeButtons();
            DisposeEvents();
        }

        private void InitializeButtons()
        {
             m_cardSpotModeViewModel.ButtonSkipCard.onClick.AddListener(OnSkipCardButtonClick);
        }

        private void DisposeButtons()
        {
            m_cardSpotModeViewModel.ButtonSkipCard.onClick.RemoveListener(OnSkipCardButtonClick);
        }

        private void InitializeEvents()
        {
            m_eventHolder.OnSetCardSpotSkipButtonAnimationStatusEvent += SetLineHintAnimationStatus;
            m_eventHolder.OnEnableCardSpotHintSkipButtonEvent += TriggerHintAnimation;
        }

        private void DisposeEvents()
        {
            if(m_eventHolder == null)
            {
                return;
            }

            m_eventHolder.OnSetCardSpotSkipButtonAnimationStatusEvent -= SetLineHintAnimationStatus;
            m_eventHolder.OnEnableCardSpotHintSkipButtonEvent -= TriggerHintAnimation;
        }

        private void OnSkipCardButtonClick()
        {
            // The skip events fire on every click, before the hint check, so skipping works
            // whether or not a hint is showing.
            ApplicationContainer.Instance.EventHolder.OnSkipCardButtonClick();
            ApplicationContainer.Instance.EventHolder.OnAllItemsDeactivate();

            if (!m_isHintAnimationActive)
            {
                return;
            }

            // Stopping first hides the circle hint and raises the hint-boost-finish event; the
            // line hint and the flag are cleared after that.
            StopHintAnimation();
            SetLineHintAnimationStatus(false);
        }

        private void SetLineHintAnimationStatus(bool isActive)
        {
            m_isHintAnimationActive = isActive;
            m_cardSpotModeViewModel.LineHintAnimationHolder.SetActive(isActive);
        }

        /// <summary>
        /// Each call starts a new routine and replaces the stored handle, so StopHintAnimation can
        /// reach only the most recent one.
        /// </summary>
        private void TriggerHintAnimation()
        {
            m_isHintAnimationActive = true;
            m_hintAnimationRoutine = m_coroutineRunner.StartCoroutine(HintAnimationRoutine());
        }

        private void StopHintAnimation() 
        {
            // Guards the first skip when no hint routine has ever started; the holder is still
            // hidden and the finish event still raised.
            if(m_hintAnimationRoutine != null)
            {
                m_coroutineRunner.StopCoroutine(m_hintAnimationRoutine);
            }

            m_cardSpotModeViewModel.HintAnimationHolder.SetActive(false);
            ApplicationContainer.Instance.EventHolder.OnSetHintBoostAnimationFinish();
        }

        IEnumerator HintAnimationRoutine()
        {
            // The routine ends by calling StopHintAnimation itself. The holder is therefore hidden
            // and the finish event raised both on timeout and on a skip.
            m_cardSpotModeViewModel.HintAnimationHolder.SetActive(true);
            // Waits for the show track entry to complete, then loops the idle clip for
            // CIRCLEHINT_DURATION seconds.
            yield return new Spine.Unity.WaitForSpineAnimationComplete(m_cardSpotModeViewModel.HintAnimator.AnimationState.SetAnimation(0, m_cardSpotModeViewModel.HintShowAnimClip, false));
            m_cardSpotModeViewModel.HintAnimator.AnimationState.SetAnimation(0, m_cardSpotModeViewModel.HintIdleAnimClip, true);
            yield return new WaitForSeconds(m_globalConst.CIRCLEHINT_DURATION);
            StopHintAnimation();
        }
    }
}
