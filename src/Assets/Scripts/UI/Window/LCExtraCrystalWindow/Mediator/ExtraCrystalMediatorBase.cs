/*
 * Runs an after-level popup that offers a crystal multiplier. Once SetModel supplies the view
 * model, SetUpWindowView finds the two Spine trigger events, hides and shrinks the content, and
 * sets the ad icon. DisplayWindowContent then plays the cloud clip and starts the skip-delay
 * coroutine. As the clip fires its events, OnUserSpineEvent scales in the first elements and then
 * the offer button, and the buttons become clickable only after that last tween. Accepting goes
 * through TriggerAdAsync to ApplyCrystalReward and skipping goes through HideCloudBubble; both
 * write the outcome to AfterLevelRunTimeData and close the window through the event holder.
 */
using System.Collections;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.RoyalClub;
using Assets.Scripts.UI.Window.LCExtraCrystalWindow.ViewModel;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

using Event = Spine.Event;

namespace Assets.Scripts.UI.Window.LCExtraCrystalWindow.Mediator {
    public abstract class ExtraCrystalMediatorBase : IExtraCrystalMediator {
        readonly AnaliticsEventHolder m_analiticsEventHolder;

        protected IExtraCrystalViewModel m_viewModel;

        readonly DataBaseHolder m_dataBaseHolder;
        readonly EventHolder m_eventHolder;
        readonly RoyalClubController m_royalClubController;
        readonly GlobalConst m_globalConst;

        /// <summary>
        /// Found once in SetUpWindowView and compared by reference in OnUserSpineEvent; if a
        /// trigger name is missing from the skeleton data, FindEvent yields null and that branch
        /// never matches.
        /// </summary>
        EventData m_firstEventTrigger;
        EventData m_secondEventTrigger;

        /// <summary>
        /// Set by DisplayWindowContent and cleared only on the skip path.
        /// </summary>
        bool m_isWindowShowed;

        protected ExtraCrystalMediatorBase(DataBaseHolder dataBaseHolder, EventHolder eventHolder,
            RoyalClubController royalClubController, GlobalConst globalConst) {
            m_analiticsEventHolder = ApplicationContainer.Instance.AnaliticsEventHolder;

            m_dataBaseHolder = dataBaseHolder;
            m_eventHolder = eventHolder;
            m_royalClubController = royalClubController;
            m_globalConst = globalConst;
        }

        public void SetModel(IViewModel viewModel) {
            // Because of the `as` cast, a model of any other type leaves m_viewModel null, and
            // every later member that reads it then throws.
            m_viewModel = viewModel as IExtraCrystalViewModel;
        }

        public virtual void SetUpWindowView() {
            m_firstEventTrigger = m_viewModel.CloudAnimator.Skeleton.Data.FindEvent(m_viewModel.ShowFirstTrigger);
            m_secondEventTrigger = m_viewModel.CloudAnimator.Skeleton.Data.FindEvent(m_viewModel.ShowSecondTrigger);

            m_viewModel.AnimatedRoyalElement.Construct();
            // Hides every content object and sets it to ContentStartScale, so the later tweens
            // grow each one from that start scale up to ContentEndScale.
            ResetContent();
            SetAdIcon();
        }

        void SetAdIcon() {
            // The ad icon shows only when none of offer, subscription or crowns applies to the
            // player.
            bool hasRoyaltySubscriptionUpgrades =
                m_royalClubController.IsOfferPurchasedOrSubscribedOrHasCrowns();

            m_viewModel.AdIcon.SetActive(!hasRoyaltySubscriptionUpgrades);
            m_viewModel.AnimatedRoyalElement.Initialize(m_globalConst.ROYAL_CLUB_INFINITE_COUNT_VALUE);
        }

        void SendAdStartedEvent() {
            m_analiticsEventHolder.Advertisement("level win",
                $"x{m_viewModel.AfterLevelRunTimeData.CurrentCrystalOfferMultiplier} crystals", "started");
        }

        public void DisplayWindowContent() {
            // A repeated call while the window is shown does nothing, so the clip and the delay
            // coroutine do not restart.
            if (m_isWindowShowed) {
                return;
            }

            m_isWindowShowed = true;

            DelaySkipButtonTap();
            AnimateCloudShow();
        }

        public abstract void OnAdButtonClick();

        protected async UniTask TriggerAdAsync() {
            m_viewModel.ExtraCrystalAdWatched = false;
            // Buttons are locked before the await so that no second click lands during the element
            // animation; ApplyCrystalReward unlocks them.
            SwitchButtonsInteractStatus(false);
            await m_viewModel.AnimatedRoyalElement.OnButtonClicked();
            ApplicationContainer.Instance.DataBaseHolder.SessionData.IsInterstitialProhibited = true;
            // No ad is shown after the crown element, so the offer ends as an ad closed without a
            // reward would end it: the popup closes and the level's result goes on.
            ApplyCrystalReward();
        }

        public virtual void OnSkipOfferButtonClick() {
            // This flag turns true only at the end of SkipButtonTapDelayRoutine and false in
            // HideCloudBubble, so taps before the delay ends or during the hide are ignored.
            if (!m_viewModel.IsSkipOfferClickValid) {
                return;
            }

            SwitchButtonsInteractStatus(false);

            m_viewModel.AfterLevelRunTimeData.IsExtraCrystalPopupClosed = true;
            m_viewModel.AfterLevelRunTimeData.HasAcceptedDoubleCrystalOffer = false;

            HideCloudBubble();
            // Clearing it lets DisplayWindowContent run again if this mediator shows the window
            // another time.
            m_isWindowShowed = false;
        }

        public void OnUserSpineEvent(TrackEntry trackentry, Event e) {
            if (e.Data == m_firstEventTrigger) {
                AnimateFirstElements();
            }
            else if (e.Data == m_secondEventTrigger) {
                AnimateSecondElements();
            }
        }

        void ResetContent() {
            SwitchButtonsInteractStatus(false);

            m_viewModel.ButtonObject.SetActive(false);
            m_viewModel.CrystalObject.SetActive(false);
            m_viewModel.TextObject.SetActive(false);
            m_viewModel.DoubleTextObject.SetActive(false);
            m_viewModel.DecoratedCloseButtonObject.SetActive(false);
            m_viewModel.SpinnedObjectHolder.SetActive(false);
            m_viewModel.CrystalMultipliedHolder.SetActive(false);

            m_viewModel.CrystalObject.transform.localScale = m_viewModel.ContentStartScale;
            m_viewModel.TextObject.transform.localScale = m_viewModel.ContentStartScale;
            m_viewModel.DoubleTextObject.transform.localScale = m_viewModel.ContentStartScale;
            m_viewModel.ButtonObject.transform.localScale = m_viewModel.ContentStartScale;
            m_viewModel.DecoratedCloseButtonObject.transform.localScale = m_viewModel.ContentStartScale;
            m_viewModel.SpinnedObjectHolder.transform.localScale = m_viewModel.ContentStartScale;
        }

        void AnimateCloudShow() {
            // Plays the show clip once, without looping, on track 1; the events that clip fires
            // are the ones matched against the two triggers.
            m_viewModel.CloudAnimator.AnimationState.SetAnimation(1, m_viewModel.ShowClip, false);
        }

        void ConfirmWatchedAd() {
            m_viewModel.ExtraCrystalAdWatched = true;
        }

        void ApplyCrystalReward() {
            // The "finished" event and the accepted offer are recorded only when the flag is true;
            // otherwise the popup is simply marked closed.
            if (m_viewModel.ExtraCrystalAdWatched) {
                m_analiticsEventHolder.Advertisement("level win",
                    $"x{m_viewModel.AfterLevelRunTimeData.CurrentCrystalOfferMultiplier} crystals", "finished");

                m_viewModel.AfterLevelRunTimeData.HasAcceptedDoubleCrystalOffer = true;
            }

            m_viewModel.AfterLevelRunTimeData.IsExtraCrystalPopupClosed = true;
            SwitchButtonsInteractStatus(true);
            // Closes at once, unlike the skip path, which waits for the cloud to shrink.
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
        }

        void HideCloudBubble() {
            m_viewModel.IsSkipOfferClickValid = false;

            // The window closes in OnComplete, so it stays open until the InBack shrink to zero
            // finishes.
            m_viewModel.CloudObject.transform.DOScale(Vector3.zero, m_viewModel.CloudScaleDuration)
                .SetEase(Ease.InBack)
                .SetRecyclable(true)
                .OnComplete(() => { m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true); }).Play();
        }

        void DelaySkipButtonTap() {
            // Unity cannot start a coroutine on an inactive object; when the window is missing or
            // hidden, IsSkipOfferClickValid is not set here.
            if (m_viewModel.ThisWindow && m_viewModel.ThisWindow.gameObject.activeSelf) {
                m_viewModel.ThisWindow.StartCoroutine(SkipButtonTapDelayRoutine());
            }
        }

        IEnumerator SkipButtonTapDelayRoutine() {
            // With NumberOfFirstEntries = 3, counts 0 to 3 take the first-entries delay and store
            // count + 1; a count of 4 or more takes the regular delay and writes nothing.
            if (m_viewModel.CurrentExtraCrystalsWatchedCount > m_viewModel.NumberOfFirstEntries) {
                yield return m_viewModel.RegularSkipButtonTapDelay;
            }
            else {
                m_dataBaseHolder.GameState.ExtraStarsState.ExtraStarsWatchedCount.Set(
                    m_viewModel.CurrentExtraCrystalsWatchedCount + 1);

                yield return m_viewModel.FirstEntriesSkipButtonTapDelay;
            }

            // Reached after either wait, and only from here can the skip button act.
            m_viewModel.IsSkipOfferClickValid = true;
        }

        protected virtual void AnimateFirstElements() {
            // This shows only the close button; a subclass override may show other content
            // instead.
            m_viewModel.DecoratedCloseButtonObject.SetActive(true);

            m_viewModel.DecoratedCloseButtonObject.transform.DOScale(m_viewModel.ContentEndScale,
                    m_viewModel.ElementsShowDuration)
                .SetEase(Ease.OutBack)
                .SetRecyclable(true).Play();
        }

        void AnimateSecondElements() {
            m_viewModel.ButtonObject.SetActive(true);

            m_viewModel.ButtonObject.transform.DOScale(m_viewModel.ContentEndScale, m_viewModel.ElementsShowDuration)
                .SetEase(Ease.OutBack)
                .SetRecyclable(true)
                .OnComplete(() => { SwitchButtonsInteractStatus(true); }).Play();
        }


        /// <summary>
        /// All four buttons are always switched together.
        /// </summary>
        void SwitchButtonsInteractStatus(bool value) {
            m_viewModel.ADButton.interactable = value;
            m_viewModel.SecondAdButton.interactable = value;
            m_viewModel.SkipOfferButton.interactable = value;
            m_viewModel.CloseOfferButton.interactable = value;
        }
    }
}
