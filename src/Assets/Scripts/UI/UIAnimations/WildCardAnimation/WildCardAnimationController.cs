/*
 * Drives the wildcard animations of the in-game panel by forwarding application events, the
 * wildcard animator's time trigger and the wildcard button click to one of two mediators built
 * from the same model. Initialize subscribes the handlers and creates both mediators. Enter picks
 * the experimental or regular mediator from the booster-settings experiment flag and prepares it,
 * Exit resets it, and Dispose unsubscribes. Every handler goes through the current mediator with a
 * null check, so events raised before the first Enter are dropped.
 */
using System;
using Assets.Scripts.System.Application;
using UI.Panel.InGamePanel;
using UnityEngine;

namespace Assets.Scripts.UI.UIAnimations.WildCardAnimation
{
    public class WildCardAnimationController: InGamePanelState
    {
        /// <summary>
        /// Both mediators are built from this model, and InitializeEvents subscribes to its
        /// animator and button directly, so it and those members must be set before Initialize
        /// runs.
        /// </summary>
        private readonly WildCardAnimationModel m_wildCardAnimationModel;
        
        private WildcardAnimationExperimentalMediator m_experimentalMediator;
        private WildcardAnimationRegularMediator m_regularMediator;
        
        /// <summary>
        /// Null until the first Enter. Exit resets this mediator but does not clear the field, so
        /// events that arrive after Exit still reach the mediator chosen last.
        /// </summary>
        private IWildCardAnimationMediator m_currentMediator;

        public WildCardAnimationController(WildCardAnimationModel model)
        {
            m_wildCardAnimationModel = model;
        }
        
        public override void Initialize()
        {
            base.Initialize();
            // The handlers are subscribed before the mediators exist. This is harmless because the
            // handlers act only through m_currentMediator, which is assigned later in Enter.
            InitializeEvents();

            m_experimentalMediator = new WildcardAnimationExperimentalMediator(m_wildCardAnimationModel);
            m_regularMediator = new WildcardAnimationRegularMediator(m_wildCardAnimationModel);
        }

        public override void Enter()
        {
            base.Enter();

            // The flag is read on every Enter, so a config change takes effect the next time the
            // state is entered, not while it is active.
            if (ApplicationContainer.Instance.FeatureConfigManager.Config.
                IsBoosterSettingsExperimentActive)
            {
                m_currentMediator = m_experimentalMediator;
            }
            else
            {
                m_currentMediator = m_regularMediator;
            }
            
            // Runs after the mediator is chosen, so the setup always targets the mediator that
            // will receive the following events.
            OnLevelEnterAction();
        }

        public override void Exit()
        {
            base.Exit();
            
            m_currentMediator?.ResetWildCardController();
        }

        public override void Dispose()
        {
            base.Dispose();
            DisposeEvents();
        }

        private void OnLevelEnterAction()
        {
            m_currentMediator?.InitWildCardPositionsForAnim();
            m_currentMediator?.InitializeWildCardAnimator();
        }

        private void InitializeEvents()
        {
            ApplicationContainer.Instance.EventHolder.OnPlayWildcardDefaultAnimationEvent += TriggerWildCardDefaultAnimation;
            ApplicationContainer.Instance.EventHolder.OnPlayWildcartMatchAnimationEvent += PlayWildcardMatchAnimation;
            m_wildCardAnimationModel.WildcardAnimator.OnTimeTrigger += OnCreationAnimationEnd;
            ApplicationContainer.Instance.EventHolder.OnEnableDisbleAnimWildCardEvent += SetShakingRoutineActivity;
            m_wildCardAnimationModel.WildcardButton.onClick.AddListener(OnWildcardClick);
            ApplicationContainer.Instance.EventHolder.OnPlayWildCardEventCreationAnimationEvent += PlayWildCardEventCreationAnimation;
            ApplicationContainer.Instance.EventHolder.OnPlayWildCardAddAnimationEvent += PlayWildCardAddAnimation;
        }

        private void DisposeEvents()
        {
            // If the container is already gone, this returns before any unsubscription, including
            // the ones on the model's animator and button that do not depend on the container.
            if(ApplicationContainer.Instance == null)
                return;
            
            ApplicationContainer.Instance.EventHolder.OnPlayWildcardDefaultAnimationEvent -= TriggerWildCardDefaultAnimation;
            ApplicationContainer.Instance.EventHolder.OnPlayWildcartMatchAnimationEvent -= PlayWildcardMatchAnimation;
            m_wildCardAnimationModel.WildcardAnimator.OnTimeTrigger -= OnCreationAnimationEnd;
            ApplicationContainer.Instance.EventHolder.OnEnableDisbleAnimWildCardEvent -= SetShakingRoutineActivity;
            m_wildCardAnimationModel.WildcardButton.onClick.RemoveListener(OnWildcardClick);
            ApplicationContainer.Instance.EventHolder.OnPlayWildCardEventCreationAnimationEvent -= PlayWildCardEventCreationAnimation;
            ApplicationContainer.Instance.EventHolder.OnPlayWildCardAddAnimationEvent -= PlayWildCardAddAnimation;
        }

        /// <summary>
        /// Each handler below only passes its arguments on to the current mediator, so all
        /// animation behaviour lives in the two mediator classes.
        /// </summary>
        private void PlayWildCardAddAnimation(int arg1, bool arg2)
        {
            m_currentMediator?.PlayWildCardAddAnimation(arg1, arg2);
        }

        private void PlayWildCardEventCreationAnimation()
        {
            m_currentMediator?.PlayWildCardEventCreationAnimation();
        }

        private void SetShakingRoutineActivity(bool obj)
        {
            m_currentMediator?.SetShakingRoutineActivity(obj);
        }

        private void PlayWildcardMatchAnimation(Vector3 arg1, Action arg2)
        {
            m_currentMediator?.PlayWildcardMatchAnimation(arg1,  arg2);
        }
        
        private void TriggerWildCardDefaultAnimation(Action obj)
        {
            m_currentMediator?.TriggerWildCardDefaultAnimation(obj);
        }

        private void OnCreationAnimationEnd()
        {
            m_currentMediator?.OnCreationAnimationEnd();
        }
        
        private void OnWildcardClick()
        {
            m_currentMediator?.OnWildcardClick();
        }
    }
}
