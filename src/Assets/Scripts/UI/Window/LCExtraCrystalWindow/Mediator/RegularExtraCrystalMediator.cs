/*
 * Sets up the regular view of the crystal offer popup and hides the spinned one. It resets the ad
 * button position, writes the multiplier label (for a multiplier of 2 it reads "x2") and sets
 * tap-to-skip. One second later it starts a pulse on the ad button. Its first-trigger step scales
 * in the crystal and both text objects. The pulse runs as a coroutine on the window, and its
 * handle is kept in m_currentLabelAnimation so that clicking the ad button can stop it.
 */
using System.Collections;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.RoyalClub;
using Assets.Scripts.System.Tools.TapToContinueAnimator.Data;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Window.LCExtraCrystalWindow.Mediator {
    public sealed class RegularExtraCrystalMediator : ExtraCrystalMediatorBase {
        /// <summary>
        /// This anchored position is applied again on every SetUpWindowView.
        /// </summary>
        readonly Vector2 m_adButtonStartPos = new Vector2(-3f, -48);

        /// <summary>
        /// Holds the running pulse coroutine, or null when none is tracked.
        /// </summary>
        Coroutine m_currentLabelAnimation;

        public RegularExtraCrystalMediator(DataBaseHolder dataBaseHolder, EventHolder eventHolder,
            RoyalClubController royalClubController, GlobalConst globalConst)
            : base(dataBaseHolder, eventHolder, royalClubController, globalConst) {
        }

        public override void SetUpWindowView() {
            base.SetUpWindowView();

            m_viewModel.TapToContinueAnimator.gameObject.SetActive(false);
            m_viewModel.RegularViewObject.SetActive(true);
            m_viewModel.SpinnedViewObject.SetActive(false);
            m_viewModel.ADButtonRect.anchoredPosition = m_adButtonStartPos;

            SetUpMultiplierText();

            m_viewModel.TapToContinueAnimator.gameObject.SetActive(true);
            m_viewModel.TapToContinueAnimator.SetUpLabel(TapToType.TapToSkip, false, false);

            TriggerAdButtonPulsateAnimation().Forget();
        }

        public override void OnAdButtonClick() {
            // Forget starts the ad flow without awaiting it, so the pulse stops right away rather
            // than after the reward.
            TriggerAdAsync().Forget();
            EndAdButtonCurrentRoutine();
        }

        /// <summary>
        /// It does not call base, so in this view the first trigger does not scale in the close
        /// button.
        /// </summary>
        protected override void AnimateFirstElements() {
            m_viewModel.CrystalObject.SetActive(true);
            m_viewModel.TextObject.SetActive(true);
            m_viewModel.DoubleTextObject.SetActive(true);

            m_viewModel.CrystalObject.transform.DOScale(m_viewModel.ContentEndScale, m_viewModel.ElementsShowDuration)
                .SetEase(Ease.OutBack)
                .SetRecyclable(true).Play();

            m_viewModel.TextObject.transform.DOScale(m_viewModel.ContentEndScale, m_viewModel.ElementsShowDuration)
                .SetEase(Ease.OutBack)
                .SetRecyclable(true).Play();

            m_viewModel.DoubleTextObject.transform
                .DOScale(m_viewModel.ContentEndScale, m_viewModel.ElementsShowDuration).SetEase(Ease.OutBack)
                .SetRecyclable(true).Play();
        }

        void SetUpMultiplierText() {
            m_viewModel.MultiplierText.text = $"x{m_viewModel.AfterLevelRunTimeData.CurrentCrystalOfferMultiplier}";
        }

        async UniTask TriggerAdButtonPulsateAnimation() {
            // Stops any earlier pulse so that a repeated setup does not run two loops on the same
            // transform.
            EndAdButtonCurrentRoutine();

            // The true argument ignores time scale, so the one-second wait runs even while the
            // game is paused.
            await UniTask.Delay(global::System.TimeSpan.FromSeconds(1f), true);

            // The window may be closed or deactivated during the wait, and a coroutine can only
            // start on an active object.
            if (m_viewModel.ThisWindow && m_viewModel.ThisWindow.gameObject.activeInHierarchy) {
                m_currentLabelAnimation =
                    m_viewModel.ThisWindow.StartCoroutine(LabelScalePulseRoutine(null));
            }
        }

        void EndAdButtonCurrentRoutine() {
            // StopCoroutine runs only while the window is active; otherwise the handle is left as
            // it is.
            if (m_currentLabelAnimation != null && m_viewModel.ThisWindow &&
                m_viewModel.ThisWindow.gameObject.activeInHierarchy) {
                m_viewModel.ThisWindow.StopCoroutine(m_currentLabelAnimation);
                m_currentLabelAnimation = null;
            }
        }

        IEnumerator LabelScalePulseRoutine(global::System.Action onLabelScaledAction) {
            // The button first grows from zero to TTC_ANIM_START over 0.8 seconds, then loops
            // between TTC_ANIM_START and TTC_ANIM_FINISH; the callback passed here is null.
            yield return StartLabelScaleAnimation(onLabelScaledAction);
            yield return StartLabelScalePulseAnimation();
        }

        IEnumerator StartLabelScaleAnimation(global::System.Action onLabelScaledAction) {
            var fromScale = Vector3.zero;
            var toScale = Vector3.one * ApplicationContainer.Instance.GlobalConst.TTC_ANIM_START;

            // It returns the inner enumerator instead of yielding, so the caller's yield return
            // runs it as a nested coroutine.
            return ApplicationContainer.Instance.Utility.TransformAnimation.RealtimeSinusScale(
                m_viewModel.AdButtonToPulseTransform, fromScale, toScale, 0.8f, onLabelScaledAction);
        }

        IEnumerator StartLabelScalePulseAnimation() {
            var globalConst = ApplicationContainer.Instance.GlobalConst;

            var fromScale = Vector3.one * globalConst.TTC_ANIM_START;
            var toScale = Vector3.one * globalConst.TTC_ANIM_FINISH;

            return ApplicationContainer.Instance.Utility.TransformAnimation.RealtimeSinusScaleLoop(
                m_viewModel.AdButtonToPulseTransform, fromScale, toScale, 1.6f);
        }
    }
}
