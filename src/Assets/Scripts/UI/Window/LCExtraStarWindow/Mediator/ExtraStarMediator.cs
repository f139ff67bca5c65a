/*
 * Drives the extra-star offer popup shown after a level win. It resets and localizes the view,
 * plays the cloud's spine show clip, and reveals the contents in two waves as the clip raises two
 * named events. It closes the window on skip or after the ad button's crown flow. The expected
 * order is SetModel, then SetUpWindowView, then DisplayWindowContent; OnAdButtonClick,
 * OnSkipOfferButtonClick and OnUserSpineEvent are the entry points for button and spine callbacks.
 * Coroutines run on the view model's ThisWindow. The outcome is written into the shared
 * AfterLevelRunTimeData before each close.
 */
using System;
using System.Collections;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.DataBase.Models.RunTimeData;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.RoyalClub;
using Assets.Scripts.UI.Window.LCExtraStarWindow.Model;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using I2.Loc;
using Spine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Application = Assets.Scripts.System.Application;

namespace Assets.Scripts.UI.Window.LCExtraStarWindow.Mediator
{
    public class ExtraStarMediator : IExtraStarMediator
    {
        private readonly AnaliticsEventHolder m_analiticsEventHolder;
        private readonly DataBaseHolder m_dataBaseHolder;
        private readonly EventHolder m_eventHolder;
        private readonly RoyalClubController m_royalClubController;
        private readonly Application.GlobalConst m_globalConst;

        /// <summary>
        /// This is null until SetModel runs, and the `as` cast also leaves it null if the model
        /// passed in is not an IExtraStarViewModel. Every other method dereferences it.
        /// </summary>
        private IExtraStarViewModel m_viewModel;
        
        /// <summary>
        /// These are cached skeleton event definitions, so OnUserSpineEvent compares by reference
        /// instead of by string. FindEvent returns null for a name the skeleton lacks, and that
        /// branch then never matches.
        /// </summary>
        private EventData m_firstEventTrigger;
        private EventData m_secondEventTrigger;

        /// <summary>
        /// This stops repeated display calls from restarting the delay coroutine and the clip. Only
        /// OnSkipOfferButtonClick sets it back to false; the ad path leaves it true.
        /// </summary>
        private bool m_isWindowShowed = false;
        /// <summary>
        /// This is the handle of the running ad-button pulse coroutine, kept so it can be stopped
        /// before a new pulse starts or when the ad button is pressed.
        /// </summary>
        private Coroutine m_currentLabelAnimation = null;

        public ExtraStarMediator(DataBaseHolder dataBaseHolder, EventHolder eventHolder,
            RoyalClubController royalClubController, Application.GlobalConst globalConst)
        {
            // Unlike the other dependencies, the analytics holder is taken from the global
            // container rather than from a constructor argument.
            m_analiticsEventHolder = Application.ApplicationContainer.Instance.AnaliticsEventHolder;
            m_dataBaseHolder = dataBaseHolder;
            m_eventHolder = eventHolder;
            m_royalClubController = royalClubController;
            m_globalConst = globalConst;
        }

        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as IExtraStarViewModel;
        }

        public void SetUpWindowView()
        {
            // The lookups happen here, so this method must run before the show clip plays, or the
            // spine events will not be recognized.
            m_firstEventTrigger = m_viewModel.CloudAnimator.Skeleton.Data.FindEvent(m_viewModel.ShowFirstTrigger);
            m_secondEventTrigger = m_viewModel.CloudAnimator.Skeleton.Data.FindEvent(m_viewModel.ShowSecondTrigger);

            // The royal element is constructed here before SetAdIcon calls Initialize on it.
            m_viewModel.AnimatedRoyalElement.Construct();

            // This hides and shrinks the content so that the two spine events can later reveal it
            // with a scale-up.
            ResetContent();
            LocalizeStarsText();
            SetAdIcon();

            m_viewModel.TapToContinueAnimator.SetUpLabel(
                Assets.Scripts.System.Tools.TapToContinueAnimator.Data.TapToType.TapToSkip, false, false, null);
        }

        public void DisplayWindowContent()
        {
            if (m_isWindowShowed)
            {
                return;
            }

            m_isWindowShowed = true;
            
            // The skip gate's delay starts at the same moment as the clip, so skipping opens a
            // fixed time after display, whatever the animation length.
            DelaySkipButtonTap();
            AnimateCloudShow();
        }

        private void SetAdIcon()
        {
            // Players with the unlimited status see no ad icon. The royal element is initialized
            // with the infinite-count value in both cases.
            bool hasUnlimited = m_royalClubController.IsOfferPurchasedOrSubscribedOrHasCrowns();

            m_viewModel.AdIcon.SetActive(!hasUnlimited);
            m_viewModel.AnimatedRoyalElement.Initialize(m_globalConst.ROYAL_CLUB_INFINITE_COUNT_VALUE);
        }

        public void OnAdButtonClick()
        {
            // The task runs without being awaited. The pulse is therefore stopped right away,
            // while the crown element's await is still pending.
            TriggerAdAsync().Forget();
            
            EndAdButtonCurrentRoutine();
        }

        private async UniTask TriggerAdAsync()
        {
            // The flag is cleared here, so ApplyStarReward grants the star only if something sets
            // the flag to true after this point.
            m_viewModel.ExtraStarAdWatched = false;
            
            // All four buttons stay disabled during the await so that a second click cannot start
            // another flow; ApplyStarReward turns them back on.
            SwitchButtonsInteractStatus(false);

            await m_viewModel.AnimatedRoyalElement.OnButtonClicked();
            Application.ApplicationContainer.Instance.DataBaseHolder.SessionData.IsInterstitialProhibited = true;
            // No ad is shown after the crown element, so the offer ends as an ad closed without a
            // reward would end it: the popup closes and the level's result goes on.
            ApplyStarReward();
        }

        public void OnSkipOfferButtonClick()
        {
            // Clicks are ignored until SkipButtonTapDelayRoutine opens the gate. HideCloudBubble
            // closes it again, so a second press during the hide tween does nothing.
            if (!m_viewModel.IsSkipOfferClickValid)
            {
                return;
            }
            
            SwitchButtonsInteractStatus(false);

            // The decline is recorded before the marking event and the close, so anything reacting
            // to them already sees the popup as closed and the star as refused.
            m_viewModel.AfterLevelRunTimeData.IsExtraStarPopupClosed = true;
            m_viewModel.AfterLevelRunTimeData.HasAcceptedExtraStar = false;

            m_eventHolder.OnMarkLevelExtraStarWatched();

            HideCloudBubble();
            
            // Clearing the guard lets a later DisplayWindowContent on this mediator play the delay
            // and the clip again.
            m_isWindowShowed = false;
        }

        public void OnUserSpineEvent(TrackEntry trackentry, Spine.Event e)
        {
            // The first event reveals the star, the text and the decorated button. The second
            // reveals the ad button.
            if (e.Data == m_firstEventTrigger)
            {
                AnimateFirstElements();
            }
            else if (e.Data == m_secondEventTrigger)
            {
                AnimateSecondElements();
            }
        }

        private void ResetContent()
        {
            // The buttons are turned back on here because an earlier ad or skip flow may have left
            // them non-interactable.
            SwitchButtonsInteractStatus(true);
            
            m_viewModel.ButtonObject.SetActive(false);
            m_viewModel.StarObject.SetActive(false);
            m_viewModel.TextObject.SetActive(false);
            m_viewModel.DecoratedButtonObject.SetActive(false);

            m_viewModel.StarObject.transform.localScale = m_viewModel.ContentStartScale;
            m_viewModel.TextObject.transform.localScale = m_viewModel.ContentStartScale;
            
            m_viewModel.ButtonObject.transform.localScale = m_viewModel.ContentStartScale;
            m_viewModel.DecoratedButtonObject.transform.localScale = m_viewModel.ContentStartScale;
        }

        private void LocalizeStarsText()
        {
            string starText = LocalizationManager.GetTranslation("common/star_label_text");

            // The count is fixed at one. With a translation T, the label reads "+1 T".
            int starsCount = 1;

            m_viewModel.StarText.text =
                string.Format("+{0} {1}", starsCount, starText);
        }

        private void AnimateCloudShow()
        {
            // The show clip plays once on track 1 without looping, and its events feed
            // OnUserSpineEvent.
            m_viewModel.CloudAnimator.AnimationState.SetAnimation(1, m_viewModel.ShowClip, false);
        }

        private void ConfirmWatchedAd()
        {
            m_viewModel.ExtraStarAdWatched = true;
        }

        private void ApplyStarReward()
        {
            // The analytics event, the star grant and the accepted flag happen only when the
            // watched flag is true. Marking the popup closed and closing the window happen either
            // way.
            if (m_viewModel.ExtraStarAdWatched) 
            {
                m_analiticsEventHolder.Advertisement("level win", "add star", "finished");

                m_eventHolder.OnAddStarAds(null);

                m_viewModel.AfterLevelRunTimeData.HasAcceptedExtraStar = true;
            }

            m_viewModel.AfterLevelRunTimeData.IsExtraStarPopupClosed = true;
            SwitchButtonsInteractStatus(true);

            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
        }

        private void HideCloudBubble()
        {
            // The gate is also cleared here, so a skip cannot run twice while the cloud shrinks.
            m_viewModel.TapToContinueAnimator.gameObject.SetActive(false); //disable TTC so that bubble animation will match spine one
            m_viewModel.IsSkipOfferClickValid = false;
            // The cloud shrinks to zero over CloudScaleDuration, and the window closes only once
            // that tween completes.
            m_viewModel.CloudObject.transform.DOScale(Vector3.zero, m_viewModel.CloudScaleDuration)
                .SetEase(Ease.InBack).SetRecyclable().OnComplete(() =>
                {
                    m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
                }).Play();
        }

        private void DelaySkipButtonTap()
        {
            // Unity refuses to start a coroutine on an inactive object. If the window is inactive
            // here, the routine never runs and the skip gate stays closed.
            if (m_viewModel.ThisWindow != null && m_viewModel.ThisWindow.gameObject.activeSelf)
            {
                m_viewModel.ThisWindow.StartCoroutine(SkipButtonTapDelayRoutine());
            }
        }

        private IEnumerator SkipButtonTapDelayRoutine()
        {
            // The routine always waits the first-entries delay before opening the skip gate.
            yield return m_viewModel.FirstEntriesSkipButtonTapDelay;

            m_viewModel.IsSkipOfferClickValid = true;
        }

        private void AnimateFirstElements()
        {
            m_viewModel.StarObject.SetActive(true);
            m_viewModel.TextObject.SetActive(true);
            m_viewModel.DecoratedButtonObject.SetActive(true);

            // All three reveals use the same duration and ease, so they land together.
            m_viewModel.StarObject.transform.DOScale(m_viewModel.ContentEndScale, m_viewModel.ElementsShowDuration)
                .SetEase(Ease.OutBack).SetRecyclable().Play();

            m_viewModel.TextObject.transform.DOScale(m_viewModel.ContentEndScale, m_viewModel.ElementsShowDuration)
                .SetEase(Ease.OutBack).SetRecyclable().Play();

            m_viewModel.DecoratedButtonObject.transform.DOScale(m_viewModel.ContentEndScale, m_viewModel.ElementsShowDuration)
                .SetEase(Ease.OutBack).SetRecyclable().Play();
        }

        private void AnimateSecondElements()
        {
            m_viewModel.ButtonObject.SetActive(true);

            // The pulse begins only after the ad button has finished scaling in.
            m_viewModel.ButtonObject.transform.DOScale(m_viewModel.ContentEndScale, m_viewModel.ElementsShowDuration)
                .SetEase(Ease.OutBack).SetRecyclable().OnComplete(TriggerAdButtonPulsateAnimation).Play();
        }

        private void SwitchButtonsInteractStatus(bool value)
        {
            m_viewModel.ADButton.interactable = value;
            m_viewModel.SecondAdButton.interactable = value;
            
            m_viewModel.SkipOfferButton.interactable = value;
            m_viewModel.CloseOfferButton.interactable = value;
        }

        private void TriggerAdButtonPulsateAnimation()
        {
            // Any running pulse is stopped first, so two pulse coroutines never drive the same
            // transform at once.
            EndAdButtonCurrentRoutine();

            if (m_viewModel.ThisWindow != null && m_viewModel.ThisWindow.gameObject.activeInHierarchy)
            {
                m_currentLabelAnimation = m_viewModel.ThisWindow.StartCoroutine(LabelScalePulseRoutine(null));
            }
        }

        private void EndAdButtonCurrentRoutine()
        {
            // The coroutine is stopped only while the window is active in the hierarchy; otherwise
            // the handle is kept unchanged.
            if (m_currentLabelAnimation != null && m_viewModel.ThisWindow != null && m_viewModel.ThisWindow.gameObject.activeInHierarchy)
            {
                m_viewModel.ThisWindow.StopCoroutine(m_currentLabelAnimation);
                m_currentLabelAnimation = null;
            }
        }

        private IEnumerator LabelScalePulseRoutine(Action onLabelScaledAction)
        {
            // Yielding the nested enumerator makes Unity run it as a sub-coroutine of this one.
            yield return StartLabelScalePulseAnimation();
        }

        private IEnumerator StartLabelScalePulseAnimation()
        {
            // Scalar constants multiplied by Vector3.one give a uniform scale on all three axes.
            Vector3 animStartScale = Application.ApplicationContainer.Instance.GlobalConst.TTC_ANIM_START * Vector3.one;
            Vector3 animFinalScale = Application.ApplicationContainer.Instance.GlobalConst.TTC_ANIM_FINISH * Vector3.one;
            float animDuration = 1.6f;

            // The utility's enumerator is returned without being stepped here; the enclosing
            // coroutine drives it.
            return Application.ApplicationContainer.Instance.Utility.TransformAnimation.RealtimeSinusScaleLoop(
                m_viewModel.AdButtonToPulseTransform, animStartScale, animFinalScale, animDuration);
        }
        
        private void TrackAdStarted()
        {
            m_analiticsEventHolder.Advertisement("level win", "add star", "started");
        }
    }
}
