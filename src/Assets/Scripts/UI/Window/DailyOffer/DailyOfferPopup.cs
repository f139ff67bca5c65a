/*
 * Runs the daily offer popup window. After injection it hands its inspector-filled view model to a
 * mediator, plays DOTween scale and character-slide animations, and routes four button clicks to
 * that mediator. Initialize wires the buttons, lets the mediator set up the popup and slides the
 * character in. Show scales the content in once and asks the mediator to refresh. Close unwires
 * the buttons, slides the character out and closes the base window only when the scale-out tween
 * finishes; Dispose only notifies the mediator.
 */
using Assets.Scripts.UI.Window.DailyOffer.Mediator;
using Assets.Scripts.UI.Window.DailyOffer.ViewModel;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.DailyOffer
{
    /// <summary>
    /// Keeps no game data of its own: every visual reference and tuning value comes from the
    /// serialized view model, and every button reaction goes to the mediator.
    /// </summary>
    public sealed class DailyOfferPopup : BaseWindow
    {
        [SerializeField] private DailyOfferViewModel m_viewModel;

        private IDailyOfferMediator m_mediator;

        /// <summary>
        /// Set by PlayShowAnimation and never cleared in this class, so Show plays its animation
        /// and mediator refresh at most once per popup instance.
        /// </summary>
        private bool m_isShownAnimationPlayed;

        /// <summary>
        /// Called by Zenject on injection.
        /// </summary>
        [Inject]
        private void Construct(IDailyOfferMediator mediator)
        {
            // ThisWindow is assigned before SetModel, so the view model already points back at
            // this window when the mediator receives it.
            m_viewModel.ThisWindow = this;

            m_mediator = mediator;
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            InitializeButtons();

            m_mediator.InitializePopupAction();
            // The character snaps to the hidden anchor and starts sliding to the regular anchor
            // 0.3 seconds after initialization.
            PlayCharacterAnimation(isHide: false, delay: 0.3f);
        }

        public override void Show()
        {
            // A repeated Show call returns here, so neither the scale tween nor the mediator
            // refresh runs again.
            if (m_isShownAnimationPlayed)
            {
                return;
            }

            PlayShowAnimation();
            m_mediator.UpdatePopupAction();
        }

        public override void Dispose()
        {
            m_mediator.DisposePopupAction();
        }

        public override void Close()
        {
            // Listeners are removed first, so clicks during the hide tween (0.7 seconds by
            // default) no longer reach the mediator.
            DisposeButtons();
            PlayCharacterAnimation(isHide: true, delay: 0);
            // base.Close runs from the tween's OnComplete, so the window stays open until the
            // content has scaled down.
            PlayHideAnimation(onCompleteAction: () => { base.Close(); });
        }

        #region Character Animations

        /// <summary>
        /// Snaps the character to the start anchor's full position, then tweens only its X toward
        /// the end anchor, so Y keeps the start anchor's value. For example, with hidden x = -600
        /// and regular x = 0, isHide false jumps to -600 and slides to 0 over
        /// CharacterAnimationDuration after the given delay; isHide true does the reverse.
        /// </summary>
        private void PlayCharacterAnimation(bool isHide, float delay)
        {
            Vector2 characterEndLocation;

            if (isHide)
            {
                characterEndLocation = m_viewModel.HidedCharacterPosition.anchoredPosition;
                m_viewModel.CharacterObject.anchoredPosition = m_viewModel.RegularCharacterPosition.anchoredPosition;
            }
            else
            {
                characterEndLocation = m_viewModel.RegularCharacterPosition.anchoredPosition;
                m_viewModel.CharacterObject.anchoredPosition = m_viewModel.HidedCharacterPosition.anchoredPosition;
            }

            m_viewModel.CharacterObject.DOAnchorPosX(characterEndLocation.x, m_viewModel.CharacterAnimationDuration)
            .SetDelay(delay)
            .SetEase(m_viewModel.CharacterAnimationEase)
            .SetAutoKill(true);
        }

        #endregion Character Animations

        #region Popup Animation

        /// <summary>
        /// Marks the show as played, forces both the content parent and the core loop button to the
        /// hidden scale, then tweens both to the shown scale over the same duration and ease. The
        /// optional callback is attached only to the parent's tween; Show passes none.
        /// </summary>
        private void PlayShowAnimation(global::System.Action onCompleteAction = null)
        {
            m_isShownAnimationPlayed = true;

            m_viewModel.AnimationShowParent.localScale = m_viewModel.AnimationHiddenScale;
            m_viewModel.CoreLoopButton.transform.localScale = m_viewModel.AnimationHiddenScale;

            m_viewModel.CoreLoopButton.transform.DOScale(m_viewModel.AnimationShownScale, m_viewModel.AnimationDuration)
            .SetEase(m_viewModel.AnimationEase)
            .SetAutoKill();

            m_viewModel.AnimationShowParent.DOScale(m_viewModel.AnimationShownScale, m_viewModel.AnimationDuration)
               .SetEase(m_viewModel.AnimationEase)
               .OnComplete(() =>
               {
                   onCompleteAction?.Invoke();
               })
               .SetAutoKill();
        }

        /// <summary>
        /// Mirror of PlayShowAnimation: both targets first snap to the shown scale and then shrink
        /// to the hidden scale. The callback fires when the parent's tween completes, which is how
        /// Close defers base.Close.
        /// </summary>
        private void PlayHideAnimation(global::System.Action onCompleteAction = null)
        {
            m_viewModel.AnimationShowParent.localScale = m_viewModel.AnimationShownScale;
            m_viewModel.CoreLoopButton.transform.localScale = m_viewModel.AnimationShownScale;

            m_viewModel.CoreLoopButton.transform.DOScale(m_viewModel.AnimationHiddenScale, m_viewModel.AnimationDuration)
            .SetEase(m_viewModel.AnimationEase)
            .SetAutoKill();

            m_viewModel.AnimationShowParent.DOScale(m_viewModel.AnimationHiddenScale, m_viewModel.AnimationDuration)
               .SetEase(m_viewModel.AnimationEase)
               .OnComplete(() =>
               {
                   onCompleteAction?.Invoke();
               })
               .SetAutoKill();
        }

        #endregion Popup Animation

        #region Button Methods

        /// <summary>
        /// Each listener added here is removed by DisposeButtons using the same mediator method.
        /// Close calls DisposeButtons, but Dispose does not.
        /// </summary>
        private void InitializeButtons()
        {
            m_viewModel.TapToButton.onClick.AddListener(m_mediator.OnTapToContinueButtonClick);
            m_viewModel.NoInternetCloseButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
            m_viewModel.NoInternetRefreshButton.onClick.AddListener(m_mediator.OnRefreshInternetButtonClick);
            m_viewModel.CoreLoopButton.onClick.AddListener(m_mediator.OnCoreLoopButtonClick);
        }

        private void DisposeButtons()
        {
            m_viewModel.TapToButton.onClick.RemoveListener(m_mediator.OnTapToContinueButtonClick);
            m_viewModel.NoInternetCloseButton.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
            m_viewModel.NoInternetRefreshButton.onClick.RemoveListener(m_mediator.OnRefreshInternetButtonClick);
            m_viewModel.CoreLoopButton.onClick.RemoveListener(m_mediator.OnCoreLoopButtonClick);
        }

        #endregion Button Methods
    }
}
