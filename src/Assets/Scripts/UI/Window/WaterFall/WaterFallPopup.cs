/*
 * Popup window that wires its serialized view model to an injected mediator and plays scale-in and
 * scale-out tweens. Injection must run first: Construct gives the view model to the mediator and
 * stores the event holder that Initialize later subscribes to. Initialize hooks the close and
 * tap-to-continue buttons and the waterfall timer tick to the mediator. Close does the reverse
 * before the hide tween, and base.Close only runs once that tween completes. The view model's
 * scale settings are shared by both tweens, so the show tween plays hidden-to-shown and the hide
 * tween plays shown-to-hidden.
 */
using System;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Elements;
using Assets.Scripts.UI.Window.WaterFall.Mediator;
using Assets.Scripts.UI.Window.WaterFall.ViewModel;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.WaterFall
{
    public sealed class WaterFallPopup : BaseWindow
    {
        [SerializeField] private WaterFallPopupViewModel m_viewModel;

        private IWaterFallPopupMediator m_mediator;
        private bool m_isShownAnimationPlayed;
        private EventHolder m_eventHolder;
        
        /// <summary>
        /// Sets ThisWindow and passes the view model to the mediator before any mediator call from
        /// Initialize or Show, so the mediator already has the model when those calls run.
        /// </summary>
        [Inject]
        private void Construct(IWaterFallPopupMediator mediator, EventHolder eventHolder)
        {
            m_eventHolder = eventHolder;
            m_viewModel.ThisWindow = this;
            m_mediator = mediator;
            m_mediator.SetModel(m_viewModel);
        }

        /// <summary>
        /// Buttons and the timer event are subscribed before InitializePopupAction, so the
        /// mediator's setup runs with its handlers already attached.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            InitializeEvents();
            SubscribeButtons();
            m_mediator.InitializePopupAction();
        }

        /// <summary>
        /// The mediator refresh runs right after the tween starts, not when it completes.
        /// </summary>
        public override void Show()
        {
            base.Show();
            PlayShowAnimation();
            m_mediator.UpdatePopupAction();
        }

        /// <summary>
        /// Listeners are removed before the hide tween, so clicks and timer ticks during the tween
        /// no longer reach the mediator, and base.Close is deferred to the tween's completion.
        /// </summary>
        public override void Close()
        {
            DisposeEvents();
            UnSubscribeButtons();
            PlayHideAnimation(base.Close);
        }

        #region Buttons
        
        private void SubscribeButtons()
        {
            // Both buttons route to the same mediator handler, so tap-to-continue behaves exactly
            // like the close button.
            m_viewModel.CloseButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
            m_viewModel.TapToContinueButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
        }

        private void UnSubscribeButtons()
        {
            m_viewModel.CloseButton.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
            m_viewModel.TapToContinueButton.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
        }
        
        #endregion
        
        #region Events

        private void InitializeEvents()
        {
            m_eventHolder.OnWaterfallTimerTickEvent += m_mediator.WaterfallPopupOfferTimerTick;
        }

        private void DisposeEvents()
        {
            // Lets Close run even when Construct never stored an event holder.
            if (m_eventHolder == null)
            {
                return;
            }
            
            m_eventHolder.OnWaterfallTimerTickEvent -= m_mediator.WaterfallPopupOfferTimerTick;
        }
        
        #endregion

        #region Animation

        /// <summary>
        /// The flag is set on the first call and never cleared here, so only the first Show on this
        /// instance animates, and later Shows leave the scale as it is.
        /// </summary>
        private void PlayShowAnimation(Action onCompleteAction = null)
        {
            if (m_isShownAnimationPlayed)
            {
                return;
            }

            m_isShownAnimationPlayed = true;
            
            // Snaps to the hidden scale before tweening, so the animation always starts from the
            // same size, whatever the current scale is.
            m_viewModel.AnimationShowParent.localScale = m_viewModel.AnimationHiddenScale;
            m_viewModel.AnimationShowParent
                .DOScale(m_viewModel.AnimationShownScale, m_viewModel.AnimationDuration)
                .SetEase(m_viewModel.AnimationEase)
                .OnComplete(() => onCompleteAction?.Invoke())
                .SetAutoKill();

        }
        
        private void PlayHideAnimation(Action onCompleteAction = null)
        {
            // Snaps to the shown scale first, so the hide tween always covers the full range, even
            // if an earlier tween stopped partway.
            m_viewModel.AnimationShowParent.localScale = m_viewModel.AnimationShownScale;
            m_viewModel.AnimationShowParent
                .DOScale(m_viewModel.AnimationHiddenScale, m_viewModel.AnimationDuration)
                .SetEase(m_viewModel.AnimationEase)
                .OnComplete(() => onCompleteAction?.Invoke())
                .SetAutoKill();
        }

        #endregion
    }
}
