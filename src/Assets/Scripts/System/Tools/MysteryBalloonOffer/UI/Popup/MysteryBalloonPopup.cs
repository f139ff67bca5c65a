/*
 * Drives the mystery balloon popup's ad button and its hide and show states. Zenject injects the
 * mediator, handler and event holder, and the popup hands its serialized view model to the
 * mediator at once. Initialize adds three subscriptions: the button click to the mediator, the
 * mediator's close action to the handler's CloseBalloon, and star-building status events to the
 * interaction toggle. Dispose removes the same three, so the two calls belong in pairs. Hiding
 * pauses the balloon and fades the bubble, and showing restores it at once, then re-initializes
 * and resumes the mediator.
 */
using Assets.Scripts.System.Tools.MysteryBalloonOffer.Handler.Implementation;
using Assets.Scripts.System.Tools.MysteryBalloonOffer.UI.Popup.Mediator;
using Assets.Scripts.System.Tools.MysteryBalloonOffer.UI.Popup.View;
using DG.Tweening;
using UnityEngine.UI;
using Zenject;
using UnityEngine;
using Core.Level.Starbuilding;

namespace Assets.Scripts.System.Tools.MysteryBalloonOffer.UI.Popup
{
    public sealed class MysteryBalloonPopup : MonoBehaviour
    {
        
        /// <summary>
        /// Assigned in the inspector; Construct passes it to the mediator before Initialize runs.
        /// </summary>
        [SerializeField] private MysteryBalloonPopupViewModel m_viewModel;

        /// <summary>
        /// Becomes true only when the fade-out tween completes, not when it starts.
        /// </summary>
        public bool IsHidden { get; private set; }

        private EventHolder m_eventHolder;
        private IMysteryBalloonPopupMediator m_mediator;
        private MysteryBalloonHandler m_mysteryBalloonHandler;

        [Inject]
        private void Construct(
            IMysteryBalloonPopupMediator mediator, MysteryBalloonHandler mysteryBalloonHandler,
            EventHolder eventHolder)
        {
            m_eventHolder = eventHolder;
            m_mediator = mediator;
            m_mysteryBalloonHandler = mysteryBalloonHandler;
            // The mediator receives the model here, at injection, so it already holds it when
            // Initialize calls m_mediator.Initialize.
            m_mediator.SetModel(m_viewModel);
        }

        public void Initialize()
        {
            m_viewModel.AdButton.onClick.AddListener(m_mediator.OnAdButtonClick);
            m_mediator.OnCloseAction += m_mysteryBalloonHandler.CloseBalloon;
            m_eventHolder.OnTriggerStarBuildingStatusChangeEvent += SbStatusChangeEvent;
            m_mediator.Initialize();
            IsHidden = false;
            SwitchBalloonInteraction(true);
        }

        /// <summary>
        /// Only None and Building change the button; any other status leaves it as it is. While a
        /// fade-out is still running IsHidden is false, so a None status in that window turns the
        /// button back on.
        /// </summary>
        private void SbStatusChangeEvent(StarBuildingStatusType newStatus) {
            if (IsHidden) {
                return;
            }
            switch (newStatus) {
                case StarBuildingStatusType.None:
                    SwitchBalloonInteraction(true);
                    break;
                case StarBuildingStatusType.Building:
                    SwitchBalloonInteraction(false);
                    break;
            }
        }

        public void TriggerHideAnimation() {
            m_mediator.PauseBalloon();
            SwitchBalloonInteraction(false);
            // Fades alpha to 0 linearly over HideDuration; the button is already off before the
            // tween starts.
            m_viewModel.BubbleCanvasGroup.DOFade(0, m_viewModel.HideDuration)
                       .SetEase(Ease.Linear)
                       .SetAutoKill()
                       .OnComplete(() => {
                                       IsHidden = true;
                                   });
        }

        public void TriggerUnHideAnimation() {
            // Alpha is set at once with no tween, and the mediator is initialized again before the
            // balloon resumes.
            m_viewModel.BubbleCanvasGroup.alpha = 1f;
            IsHidden = false;
            SwitchBalloonInteraction(true);
            m_mediator.Initialize();
            m_mediator.ResumeBalloon();
        }
        
        private void SwitchBalloonInteraction(bool value) {
            // Both flags are set so the button neither takes raycasts nor reacts to clicks.
            m_viewModel.AdButton.image.raycastTarget = value;
            m_viewModel.AdButton.interactable = value;
        }
        
        public void Close()
        {
            m_mediator.CloseWindow();
            // Removing the subscriptions is left to Dispose; this method only tells the mediator
            // to close and destroys the GameObject.
            Destroy(gameObject);
        }

        public void Dispose()
        {
            m_viewModel.AdButton.onClick.RemoveListener(m_mediator.OnAdButtonClick);
            m_mediator.OnCloseAction -= m_mysteryBalloonHandler.CloseBalloon;
            m_eventHolder.OnTriggerStarBuildingStatusChangeEvent -= SbStatusChangeEvent;
        }
    }
}
