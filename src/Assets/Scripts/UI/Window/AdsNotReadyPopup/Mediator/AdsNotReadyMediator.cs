/*
 * Shows a short popup that fades in, stays for a set time, fades out and then closes itself.
 * SetModel must run before DisplayWindow, since the tween reads the stored view model. The
 * durations come from GlobalConst, and the close callback from runtime data runs only after the
 * window close is raised.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.AdsNotReadyPopup.RuntimeData;
using Assets.Scripts.UI.Window.AdsNotReadyPopup.ViewModel;
using DG.Tweening;

namespace Assets.Scripts.UI.Window.AdsNotReadyPopup.Mediator
{
    public class AdsNotReadyMediator : IAdsNotReadyMediator
    {
        #region Fields

        private readonly IAdsNotReadyRuntimeData m_runtimeData;

        /// <summary>
        /// Supplies the fade duration and the hold time that together set how long the popup lives.
        /// </summary>
        private readonly GlobalConst m_globalConst;

        private readonly EventHolder m_eventHolder;

        private IAdsNotReadyViewModel m_viewModel;

        #endregion

        #region Constructor

        public AdsNotReadyMediator(IAdsNotReadyRuntimeData runtimeData, GlobalConst globalConst, EventHolder eventHolder)
        {
            m_runtimeData = runtimeData;

            m_globalConst = globalConst;

            m_eventHolder = eventHolder;
        }

        #endregion

        #region IAdsNotReadyMediator Interface Methods

        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as IAdsNotReadyViewModel;
        }
        public void DisplayWindow()
        {
            LifeSequence();
        }

        #endregion

        #region Inner Logic

        private void LifeSequence()
        {
            // The sequence is not stored anywhere, so nothing can stop it once started.
            var sequence = DOTween.Sequence().SetRecyclable(true);

            // DOFade starts from the group's current alpha; the two fades and the interval run one
            // after another, so with a fade of 0.5 and a hold of 2 the callback runs 3 seconds
            // after start.
            sequence.Append(m_viewModel.CanvasGroup.DOFade(1f,m_globalConst.ADS_UNAVAILABLE_POPUP_FADE_DURATION));

            sequence.AppendInterval(m_globalConst.ADS_UNAVAILABLE_POPUP_TTL);

            sequence.Append(m_viewModel.CanvasGroup.DOFade(0f, m_globalConst.ADS_UNAVAILABLE_POPUP_FADE_DURATION));

            sequence.AppendCallback(() =>
            {
                // The window close is raised before the caller's optional callback, the reverse of
                // the order used by the addressable mediators.
                m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
                m_runtimeData.OnCloseAction?.Invoke();
            });
        }

        #endregion
    }
}
