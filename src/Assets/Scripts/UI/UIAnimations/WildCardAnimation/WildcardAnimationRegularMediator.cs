/*
 * Drives the wildcard booster widget by tracking how many cards are shown, which slot is spent
 * next and how many extra cards exceed the six slots. It plays DOTween sequences, animator
 * parameters and shake coroutines to match that state. Cards arrive through
 * TriggerWildCardDefaultAnimation, which either creates the first three without a flight or flies
 * an extra card in and then calls PlayWildCardAddAnimation. Each match spends a card in
 * PlayWildcardMatchAnimation, and once the count reaches zero CheckForAnimationEnd resets the
 * widget. Flights end and match moves start at m_firstWildcardRoot, recorded by
 * InitWildCardPositionsForAnim or by the first creation call.
 */
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.System.Application;
using DG.Tweening;
using System;
using System.Tools.CoroutineHandler;
using UnityEngine;

namespace Assets.Scripts.UI.UIAnimations.WildCardAnimation
{
    public class WildcardAnimationRegularMediator : IWildCardAnimationMediator
    {
        #region Trigger Settings

        /// <summary>
        /// Hashed once per instance. Play, Off and Txt are fired with SetTriggerHash, while card
        /// and added are integer parameters set through SetIntHash.
        /// </summary>
        private readonly int PlayAnimationTrigger = Animator.StringToHash("Play");
        private readonly int DisableAnimationTrigger = Animator.StringToHash("Off");
        private readonly int CurrentCardAnimationTrigger = Animator.StringToHash("card");
        private readonly int AddCardAnimationTrigger = Animator.StringToHash("added");
        private readonly int PushTextAnimationTrigger = Animator.StringToHash("Txt");

        #endregion Trigger Settings

        private readonly WildCardAnimationModel m_wildCardAnimationModel;
        /// <summary>
        /// Local position of the flying card at rest; every flight path ends here and every match
        /// move starts here.
        /// </summary>
        private Vector3 m_firstWildcardRoot;
        private Coroutine m_wildcardShakeRoutine;
        private bool m_initPosWildCard = false;
        private bool m_isWildCardActive = false;
        /// <summary>
        /// Slots spent since the last add. It is the index of the slot to shake next (0 = first)
        /// and of the slot just spent for hiding (1 = first).
        /// </summary>
        private int m_usedCardsCount;
        /// <summary>
        /// Cards received beyond the six visible slots; matches spend these before any visible
        /// slot.
        /// </summary>
        private int m_tempCachedCards;
        /// <summary>
        /// Keeps the Txt trigger from firing more than once until the count drops back to zero.
        /// </summary>
        private bool m_isMatchNumberHidden = false;
        private readonly CoroutineRunner m_coroutineRunner;

        /// <summary>
        /// Current match move, kept so that a new match can finish it before starting another.
        /// </summary>
        private Sequence m_wildCardSequence;

        public WildcardAnimationRegularMediator(WildCardAnimationModel wildCardAnimationModel)
        {
            m_wildCardAnimationModel = wildCardAnimationModel;
            m_coroutineRunner = Singleton<ApplicationContainer>.Instance.CoroutineRunner;
        }

        /// <summary>
        /// Zeroes the counters and hides the flying card and all six slots; the active flag, the
        /// recorded root and the container are left as they are.
        /// </summary>
        public void ResetWildCardController()
        {
            m_wildCardAnimationModel.TotalWildCardsCount = 0;
            m_usedCardsCount = 0;
            m_tempCachedCards = 0;
            m_isMatchNumberHidden = false;
            m_wildCardAnimationModel.WildcardFlyingObject.SetActive(false);
            m_wildCardAnimationModel.FirstWildCard.SetActive(false);
            m_wildCardAnimationModel.SecondWildCard.SetActive(false);
            m_wildCardAnimationModel.ThirdWildCard.SetActive(false);
            m_wildCardAnimationModel.FourthWildCard.SetActive(false);
            m_wildCardAnimationModel.FifthWildCard.SetActive(false);
            m_wildCardAnimationModel.SixthWildCard.SetActive(false);
        }

        /// <summary>
        /// Ignored until a card has been granted; the tutorial step is advanced only after the
        /// click event is raised.
        /// </summary>
        public void OnWildcardClick()
        {
            if (!m_isWildCardActive)
                return;

            Singleton<ApplicationContainer>.Instance.EventHolder.OnWildcardClick();

            CheckWildCardTutorial();
        }

        /// <summary>
        /// Advances the tutorial only while it is running and its current step is the
        /// triple-wildcard one.
        /// </summary>
        private void CheckWildCardTutorial()
        {
            if (!Singleton<ApplicationContainer>.Instance.TutorialController.IsActive)
                return;

            if (Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialName !=
                Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_TRIPPLEWILD)
                return;

            Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep,
                Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_TRIPPLEWILD, 0);
        }

        public void InitWildCardPositionsForAnim()
        {
            m_firstWildcardRoot = m_wildCardAnimationModel.WildcardFlyingObject.transform.localPosition;
        }

        public void InitializeWildCardAnimator()
        {
            m_wildCardAnimationModel.WildcardAnimator.SetActiveAnimator(true);
            m_wildCardAnimationModel.WildcardAnimator.SetTriggerHash(DisableAnimationTrigger);
            m_wildCardAnimationModel.WildcardFlyingObject.gameObject.SetActive(false);
            m_wildCardAnimationModel.SecondWildCard.SetActive(false);
            m_wildCardAnimationModel.ThirdWildCard.SetActive(false);
            m_wildCardAnimationModel.WildCardCounterObject.SetActive(false);
        }

        /// <summary>
        /// The card integer is pushed only for counts up to 5, so at 6 it keeps its previous value.
        /// The text push then runs once per cycle, guarded by m_isMatchNumberHidden.
        /// </summary>
        public void PlayWildCardEventCreationAnimation()
        {
            if (m_wildCardAnimationModel.TotalWildCardsCount <= 5)
            {
                m_wildCardAnimationModel.WildcardAnimator.SetActiveAnimator(true);
                m_wildCardAnimationModel.WildcardAnimator.SetIntHash(CurrentCardAnimationTrigger,
                    m_wildCardAnimationModel.TotalWildCardsCount);
            }

            if (m_isMatchNumberHidden)
                return;

            HideMatchText();

            m_isMatchNumberHidden = true;
        }

        private void HideMatchText()
        {
            m_wildCardAnimationModel.WildcardAnimator.SetActiveAnimator(true);
            m_wildCardAnimationModel.WildcardAnimator.SetTriggerHash(PushTextAnimationTrigger);
            m_wildCardAnimationModel.WildcardAnimator.SetIntHash(CurrentCardAnimationTrigger,
                m_wildCardAnimationModel.TotalWildCardsCount);
        }

        /// <summary>
        /// On the first add (count 0) this enables the container and button and sets card to 0
        /// before the count is raised; isEventAdd only adds the bubbles effect.
        /// </summary>
        public void PlayWildCardAddAnimation(int addedCards, bool isEventAdd)
        {
            if (m_wildCardAnimationModel.TotalWildCardsCount == 0)
            {
                m_wildCardAnimationModel.WildcardContainer.gameObject.SetActive(true);
                m_wildCardAnimationModel.WildcardAnimator.SetIntHash(CurrentCardAnimationTrigger,
                    m_wildCardAnimationModel.TotalWildCardsCount);
                m_isWildCardActive = true;
                m_wildCardAnimationModel.WildcardButton.interactable = true;
            }

            if (isEventAdd)
                m_wildCardAnimationModel.BubblesEffectObject.SetActive(true);

            IncrementCardsCount(addedCards);
        }

        /// <summary>
        /// Adds cards to the count, capped at six, with the overflow added to m_tempCachedCards.
        /// Example: count 4 plus 3 gives 7, so 1 is cached, the count becomes 6 and added is set to
        /// 3 - 1 = 2. The display count subtracts the whole cached total, not just this call's
        /// overflow. So with 1 already cached, count 5 plus 3 caches 2 more, gives 3 - 3 = 0 and
        /// skips the animator.
        /// </summary>
        private void IncrementCardsCount(int addedCardsCount)
        {
            // Any add restarts spending at the first slot.
            m_usedCardsCount = 0;
            // Holds the new total before clamping.
            var prevTotalCardsCount = m_wildCardAnimationModel.TotalWildCardsCount + addedCardsCount;

            if (prevTotalCardsCount <= 6)
            {
                m_wildCardAnimationModel.TotalWildCardsCount = m_wildCardAnimationModel.TotalWildCardsCount + addedCardsCount;
                m_wildCardAnimationModel.WildcardAnimator.SetActiveAnimator(true);
                m_wildCardAnimationModel.WildcardAnimator.SetIntHash(AddCardAnimationTrigger, addedCardsCount);
            }
            else
            {
                m_tempCachedCards = m_tempCachedCards + (prevTotalCardsCount - 6);
                m_wildCardAnimationModel.TotalWildCardsCount = 6;
                var displayCount = addedCardsCount - m_tempCachedCards;
                if (displayCount < 1)
                    return;

                m_wildCardAnimationModel.WildcardAnimator.SetActiveAnimator(true);
                m_wildCardAnimationModel.WildcardAnimator.SetIntHash(AddCardAnimationTrigger, displayCount);
            }
        }

        /// <summary>
        /// Disables the button while the sequence runs. An empty widget gets the three-card
        /// creation; otherwise an extra card flies in and adds three.
        /// </summary>
        public void TriggerWildCardDefaultAnimation(Action onFinish = null)
        {
            m_wildCardAnimationModel.WildcardButton.interactable = false;

            if (m_wildCardAnimationModel.TotalWildCardsCount == 0)
                PlayWildcardCreationWithoutAnimation(onFinish);
            else
                PlayWildCardDefaultAddAnimation();
        }

        private void PlayWildcardCreationAnimation(Action onFinish = null)
        {
            if (!m_initPosWildCard)
            {
                m_firstWildcardRoot = m_wildCardAnimationModel.WildcardFlyingObject.transform.localPosition;
                m_initPosWildCard = true;
            }

            m_wildCardAnimationModel.WildcardContainer.gameObject.SetActive(true);
            m_wildCardAnimationModel.TotalWildCardsCount = 3;

            StartRegularWildCardFly(() => { onFinish?.Invoke(); });

            m_wildCardAnimationModel.WildcardAnimator.SetActiveAnimator(true);
            m_wildCardAnimationModel.WildcardAnimator.SetTriggerHash(PlayAnimationTrigger);
        }

        /// <summary>
        /// Sets the count to 3 at once, then after 1.1 s restarts the animator on Play and starts
        /// the timed unlock. The root is recorded and the flying card hidden only on the first
        /// call.
        /// </summary>
        private void PlayWildcardCreationWithoutAnimation(Action onFinish = null)
        {
            if (!m_initPosWildCard)
            {
                m_wildCardAnimationModel.WildcardFlyingObject.SetActive(false);
                m_firstWildcardRoot = m_wildCardAnimationModel.WildcardFlyingObject.transform.localPosition;
                m_initPosWildCard = true;
            }

            m_wildCardAnimationModel.WildcardContainer.gameObject.SetActive(true);
            m_wildCardAnimationModel.TotalWildCardsCount = 3;

            var defaultSequence = DOTween.Sequence();
            defaultSequence.AppendInterval(1.1f);
            defaultSequence.AppendCallback(() =>
            {
                StartWildCardWithoutFlyAnimation(() => { onFinish?.Invoke(); });
                m_wildCardAnimationModel.WildcardAnimator.SetActiveAnimator(true);
                m_wildCardAnimationModel.WildcardAnimator.Restart();
                m_wildCardAnimationModel.WildcardAnimator.SetTriggerHash(PlayAnimationTrigger);
            });
        }

        /// <summary>
        /// Resets the extra card to the container origin at start scale and rotation before its
        /// flight reads its position.
        /// </summary>
        private void PlayWildCardDefaultAddAnimation()
        {
            m_wildCardAnimationModel.ExtraFlyingCard.transform.localPosition = Vector3.zero;
            m_wildCardAnimationModel.ExtraFlyingCard.SetActive(true);
            m_wildCardAnimationModel.ExtraFlyingCard.transform.localScale =
                Vector3.one * m_wildCardAnimationModel.WildCardStartScale;
            m_wildCardAnimationModel.ExtraFlyingCard.transform.rotation =
                m_wildCardAnimationModel.WildCardStartRotation;
            StartExtraWildCardFly();
        }

        private void StartRegularWildCardFly(Action onFinishAction = null)
        {
            var offset = Singleton<ApplicationContainer>.Instance.UIController.WorldToCanvasPosition(
                m_wildCardAnimationModel.WildcardFlyingObject.transform.position);
            var localOffset =
                m_wildCardAnimationModel.WildcardFlyingObject.transform.localPosition - offset;
            m_wildCardAnimationModel.WildcardFlyingObject.transform.localPosition = localOffset;
            var pathPos = new[]
            {
                m_wildCardAnimationModel.WildcardFlyingObject.transform.localPosition,
                new Vector3(-200, 0, m_firstWildcardRoot.z) + localOffset, m_firstWildcardRoot
            };

            var wildSequence = DOTween.Sequence();
            wildSequence.AppendInterval(m_wildCardAnimationModel.WildCardPreDelay);
            wildSequence.Append(
                m_wildCardAnimationModel.WildcardFlyingObject.transform.DOLocalPath(
                    pathPos, m_wildCardAnimationModel.WildCardFlyDuration, PathType.Linear, PathMode.TopDown2D));

            wildSequence.AppendCallback(() =>
            {
                m_isMatchNumberHidden = true;
                m_isWildCardActive = true;
                m_wildCardAnimationModel.WildcardButton.interactable = true;
                m_wildCardAnimationModel.BubblesEffectObject.SetActive(true);
                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep,
                    Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_TRIPPLEWILD, 0);
            });

            wildSequence.AppendInterval(m_wildCardAnimationModel.WildCardEndDelay);
            wildSequence.AppendCallback(() =>
            {
                onFinishAction?.Invoke();
                wildSequence?.Kill();
            });
        }

        /// <summary>
        /// Timeline with default values: at 0.71 s bubbles appear, the tutorial advances and
        /// onFinish runs, and at 0.71 + 1.42 = 2.13 s the widget becomes clickable. Adding the
        /// caller's 1.1 s wait, the button unlocks 3.23 s after the trigger.
        /// </summary>
        private void StartWildCardWithoutFlyAnimation(Action onFinishAction = null)
        {
            var wildSequence = DOTween.Sequence();
            wildSequence.SetRecyclable(true);
            wildSequence.AppendInterval(m_wildCardAnimationModel.WildCardFlyDuration);

            wildSequence.AppendCallback(() =>
            {
                m_isMatchNumberHidden = true;
                m_wildCardAnimationModel.BubblesEffectObject.SetActive(true);
                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep,
                    Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_TRIPPLEWILD, 0);
                onFinishAction?.Invoke();
            });

            wildSequence.AppendInterval(m_wildCardAnimationModel.WildCardFlyDuration * 2f);
            wildSequence.AppendCallback(() =>
            {
                m_isWildCardActive = true;
                m_wildCardAnimationModel.WildcardButton.interactable = true;
            });
        }

        /// <summary>
        /// localOffset is the card's local position minus its canvas position. It becomes the
        /// card's new local position and shifts the middle waypoint (-200, 0), so the linear path
        /// runs from there through that point to the root.
        /// </summary>
        private void StartExtraWildCardFly()
        {
            var offset = Singleton<ApplicationContainer>.Instance.UIController.WorldToCanvasPosition(
                m_wildCardAnimationModel.ExtraFlyingCard.transform.position);

            var localOffset =
                m_wildCardAnimationModel.ExtraFlyingCard.transform.localPosition - offset;

            m_wildCardAnimationModel.ExtraFlyingCard.transform.localPosition = localOffset;

            var pathPos = new[]
            {
                m_wildCardAnimationModel.ExtraFlyingCard.transform.localPosition,
                new Vector3(-200, 0, m_firstWildcardRoot.z) + localOffset, m_firstWildcardRoot
            };

            // Timeline with default values: scaling to 0.9 runs over the first second alongside
            // the 2.28 s pre-delay, because Join attaches it to the interval. At 2.28 s the
            // delayed add is scheduled. From 2.28 s to 2.99 s the card flies, shrinks to 0.7 and
            // rotates to 17 degrees, and then the last callback unlocks the button.
            var wildSequence = DOTween.Sequence();
            wildSequence.AppendInterval(m_wildCardAnimationModel.WildCardPreDelay);

            wildSequence.Join(m_wildCardAnimationModel.ExtraFlyingCard.transform
                .DOScale(m_wildCardAnimationModel.WildCardNormalScale, 1f));

            // Scheduled here so that the three cards are added one FlyDuration later, the moment
            // the flight ends.
            wildSequence.AppendCallback(() => { ActivateDelayedCards(3); });

            wildSequence.Append(m_wildCardAnimationModel.ExtraFlyingCard.transform.DOLocalPath(
                pathPos, m_wildCardAnimationModel.WildCardFlyDuration, PathType.Linear, PathMode.TopDown2D));

            wildSequence.Join(m_wildCardAnimationModel.ExtraFlyingCard.transform.DOScale(
                m_wildCardAnimationModel.WildCardEndScale, m_wildCardAnimationModel.WildCardFlyDuration));

            wildSequence.Join(m_wildCardAnimationModel.ExtraFlyingCard.transform.DORotate(
                m_wildCardAnimationModel.WildCardMiddleRotation, m_wildCardAnimationModel.WildCardFlyDuration));

            // Hides the extra card and re-enables clicks; the sequence then kills itself.
            wildSequence.AppendCallback(() =>
            {
                m_isMatchNumberHidden = true;
                m_isWildCardActive = true;
                m_wildCardAnimationModel.WildcardButton.interactable = true;
                m_wildCardAnimationModel.ExtraFlyingCard.SetActive(false);
                m_wildCardAnimationModel.BubblesEffectObject.SetActive(true);
                wildSequence?.Kill();
            });
        }

        /// <summary>
        /// Waits one FlyDuration, then updates the card and text animator state and adds the cards
        /// as a non-event add, so this add does not switch the bubbles on.
        /// </summary>
        private void ActivateDelayedCards(int cardsToAdd)
        {
            var preDelaySequence = DOTween.Sequence();
            preDelaySequence.AppendInterval(m_wildCardAnimationModel.WildCardFlyDuration);

            preDelaySequence.AppendCallback(() =>
            {
                PlayWildCardEventCreationAnimation();
                PlayWildCardAddAnimation(cardsToAdd, false);
            });

            preDelaySequence.OnComplete(() => { preDelaySequence.Kill(); });
        }

        /// <summary>
        /// Shows the first three slots, matching the count of 3 that creation sets, and switches
        /// the animator off.
        /// </summary>
        public void OnCreationAnimationEnd()
        {
            m_wildCardAnimationModel.FirstWildCard.SetActive(true);
            m_wildCardAnimationModel.SecondWildCard.SetActive(true);
            m_wildCardAnimationModel.ThirdWildCard.SetActive(true);
            m_wildCardAnimationModel.WildcardAnimator.SetActiveAnimator(false);
        }

        /// <summary>
        /// Stops any shake, moves the flying card from the root toward the canvas position of the
        /// target, then spends one card.
        /// </summary>
        public void PlayWildcardMatchAnimation(Vector3 position, Action onFinish)
        {
            StopShakeRoutine();
            var offset =
                GetWorldToCanvasPosition(m_wildCardAnimationModel.WildcardFlyingObject.transform.position);
            var localOffset = m_wildCardAnimationModel.WildcardFlyingObject.transform.localPosition - offset;
            var rotationPosition = GetWorldToCanvasPosition(position);

            // Complete(true) fires the previous move's callback, so its onFinish runs and the
            // flying card is reset before this move starts.
            if (m_wildCardSequence != null && m_wildCardSequence.IsActive())
            {
                m_wildCardSequence.Complete(true);
                m_wildCardSequence.Kill();
            }

            WildCardMatchMoveAnimation(m_firstWildcardRoot,
                new Vector3(rotationPosition.x, rotationPosition.y, m_firstWildcardRoot.z) + localOffset,
                Singleton<ApplicationContainer>.Instance.GlobalConst.MOVE_AND_ROTATE_DURATION, onFinish);

            // Cached overflow cards are spent first and leave the visible slots alone. Example:
            // with a count of 6 and 2 cached, the first two matches only lower the cache. The
            // third sets used to 1 and the count to 5, and hides the first slot.
            if (m_tempCachedCards > 0)
            {
                m_usedCardsCount = 0;
                m_tempCachedCards--;
            }
            else
            {
                m_usedCardsCount++;
                m_wildCardAnimationModel.TotalWildCardsCount--;
            }

            DeactivateUsedCards();

            CheckForAnimationEnd();
        }

        /// <summary>
        /// Marked non-recyclable so DOTween will not reuse the stored reference for another tween
        /// after it is killed, which keeps the IsActive check meaningful. The callback hides the
        /// card and puts it back at startPos before onComplete runs.
        /// </summary>
        private void WildCardMatchMoveAnimation(Vector3 startPos, Vector3 endPos, float duration, Action onComplete)
        {
            m_wildCardAnimationModel.WildcardFlyingObject.SetActive(true);
            m_wildCardAnimationModel.WildcardFlyingObject.transform.localPosition = startPos;
            m_wildCardSequence = DOTween.Sequence();
            m_wildCardSequence.SetRecyclable(false);
            m_wildCardSequence.Append(m_wildCardAnimationModel.WildcardFlyingObject.transform.DOLocalMove(endPos, duration));
            
            m_wildCardSequence.AppendCallback(() =>
            {
                m_wildCardAnimationModel.WildcardFlyingObject.SetActive(false);
                m_wildCardAnimationModel.WildcardFlyingObject.transform.localPosition = startPos;
                onComplete?.Invoke();
            });
        }

        private void StopShakeRoutine()
        {
            if (m_wildcardShakeRoutine == null)
                return;

            m_coroutineRunner.StopCoroutine(m_wildcardShakeRoutine);
            m_wildcardShakeRoutine = null;
        }

        private Vector3 GetWorldToCanvasPosition(Vector3 worldPosition)
        {
            return Singleton<ApplicationContainer>.Instance.UIController.WorldToCanvasPosition(worldPosition);
        }

        /// <summary>
        /// Runs only once no visible card is left: resets the counters, hides every object, sets
        /// card to -1 and returns the animator to Off.
        /// </summary>
        private void CheckForAnimationEnd()
        {
            if (m_wildCardAnimationModel.TotalWildCardsCount > 0)
                return;

            m_wildCardAnimationModel.TotalWildCardsCount = 0;
            m_usedCardsCount = 0;
            m_isMatchNumberHidden = false;
            DeactivateAllCards();
            m_wildCardAnimationModel.WildcardAnimator.SetActiveAnimator(true);
            m_wildCardAnimationModel.WildcardAnimator.SetIntHash(CurrentCardAnimationTrigger, -1);
            CheckForUnHideTextAnimation();
        }

        /// <summary>
        /// Reached with the count already zero from CheckForAnimationEnd; Play is cleared before
        /// Off is set.
        /// </summary>
        private void CheckForUnHideTextAnimation()
        {
            if (m_wildCardAnimationModel.TotalWildCardsCount > 0)
                return;

            m_wildCardAnimationModel.WildcardAnimator.ResetTrigger(PlayAnimationTrigger);
            m_wildCardAnimationModel.WildcardAnimator.SetActiveAnimator(true);
            m_isMatchNumberHidden = false;
            m_wildCardAnimationModel.WildcardAnimator.SetTriggerHash(DisableAnimationTrigger);
        }

        /// <summary>
        /// Hides the slot just spent, from 1 for the first up to 5 for the fifth. A used count of
        /// 0, after a cached card is spent, hides nothing.
        /// </summary>
        private void DeactivateUsedCards()
        {
            switch (m_usedCardsCount)
            {
                case 1:
                    m_wildCardAnimationModel.FirstWildCard.SetActive(false);
                    break;
                case 2:
                    m_wildCardAnimationModel.SecondWildCard.SetActive(false);
                    break;
                case 3:
                    m_wildCardAnimationModel.ThirdWildCard.SetActive(false);
                    break;
                case 4:
                    m_wildCardAnimationModel.FourthWildCard.SetActive(false);
                    break;
                case 5:
                    m_wildCardAnimationModel.FifthWildCard.SetActive(false);
                    break;
            }
        }

        private void DeactivateAllCards()
        {
            // The sixth slot is hidden here as well.
            m_wildCardAnimationModel.FirstWildCard.SetActive(false);
            m_wildCardAnimationModel.WildcardFlyingObject.SetActive(false);
            m_wildCardAnimationModel.SecondWildCard.SetActive(false);
            m_wildCardAnimationModel.ThirdWildCard.SetActive(false);
            m_wildCardAnimationModel.FourthWildCard.SetActive(false);
            m_wildCardAnimationModel.FifthWildCard.SetActive(false);
            m_wildCardAnimationModel.SixthWildCard.SetActive(false);
        }

        /// <summary>
        /// true starts shaking the next unspent slot, and false stops it.
        /// </summary>
        public void SetShakingRoutineActivity(bool flag)
        {
            if (flag)
                ShakeCurrentCardNew();
            else
                StopShakeRoutine();
        }

        /// <summary>
        /// Switches the animator off first. The slot at index m_usedCardsCount then loops between 5
        /// units below and 5 units above its current local position, with period 0.6. With 6 or
        /// more spent, no routine starts.
        /// </summary>
        private void ShakeCurrentCardNew()
        {
            var shakeOffset = new Vector3(0, 5f, 0);
            if (m_wildCardAnimationModel.WildcardAnimator.IsAnimatorActive())
                m_wildCardAnimationModel.WildcardAnimator.SetActiveAnimator(false);
            switch (m_usedCardsCount)
            {
                case 0:
                {
                    var startPos = m_wildCardAnimationModel.FirstWildCard.transform.localPosition;
                    m_wildcardShakeRoutine = GetCardShakeRoutine(m_wildCardAnimationModel.FirstWildCard.transform,
                        startPos - shakeOffset, startPos + shakeOffset, 0.6f);
                    break;
                }
                case 1:
                {
                    var startPos = m_wildCardAnimationModel.SecondWildCard.transform.localPosition;
                    m_wildcardShakeRoutine = GetCardShakeRoutine(m_wildCardAnimationModel.SecondWildCard.transform,
                        startPos - shakeOffset, startPos + shakeOffset, 0.6f);
                    break;
                }
                case 2:
                {
                    var startPos = m_wildCardAnimationModel.ThirdWildCard.transform.localPosition;
                    m_wildcardShakeRoutine = GetCardShakeRoutine(m_wildCardAnimationModel.ThirdWildCard.transform,
                        startPos - shakeOffset, startPos + shakeOffset, 0.6f);
                    break;
                }
                case 3:
                {
                    var startPos = m_wildCardAnimationModel.FourthWildCard.transform.localPosition;
                    m_wildcardShakeRoutine = GetCardShakeRoutine(m_wildCardAnimationModel.FourthWildCard.transform,
                        startPos - shakeOffset, startPos + shakeOffset, 0.6f);
                    break;
                }
                case 4:
                {
                    var startPos = m_wildCardAnimationModel.FifthWildCard.transform.localPosition;
                    m_wildcardShakeRoutine = GetCardShakeRoutine(m_wildCardAnimationModel.FifthWildCard.transform,
                        startPos - shakeOffset, startPos + shakeOffset, 0.6f);
                    break;
                }
                case 5:
                {
                    var startPos = m_wildCardAnimationModel.SixthWildCard.transform.localPosition;
                    m_wildcardShakeRoutine = GetCardShakeRoutine(m_wildCardAnimationModel.SixthWildCard.transform,
                        startPos - shakeOffset, startPos + shakeOffset, 0.6f);
                    break;
                }
            }
        }

        /// <summary>
        /// Runs on the shared application coroutine runner and returns the handle so that
        /// StopShakeRoutine can stop it.
        /// </summary>
        private Coroutine GetCardShakeRoutine(Transform objectTransform, Vector3 startPosition,
            Vector3 endPosition, float period)
        {
            return m_coroutineRunner.StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation
                .PositionLoop(objectTransform, startPosition, endPosition, period));
        }
    }
}
