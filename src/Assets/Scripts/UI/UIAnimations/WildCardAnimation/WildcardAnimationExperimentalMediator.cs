/*
 * Drives the on-screen wildcard stack: a counter text, six stacked card objects, a flying card, an
 * extra flying card, an animator and several DOTween sequences, all reached through a shared
 * WildCardAnimationModel. Cards enter through TriggerWildCardDefaultAnimation or
 * PlayWildCardAddAnimation, which raise TotalWildCardsCount on the model and then either pass the
 * count to the animator or, above six, only refresh the counter text. Each match goes through
 * PlayWildcardMatchAnimation, which flies a card to the target, hides one stacked card chosen by
 * the remaining count, lowers the count and resets the stack when it reaches zero. Private flags
 * gate clicking and the one-time text-hide trigger, and SetCardsStartPos must capture the card
 * positions before SetShakingRoutineActivity(true) can shake a card around them.
 */
using System;
using System.Tools.CoroutineHandler;
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.System.Application;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.UIAnimations.WildCardAnimation
{
    /// <summary>
    /// Owns no scene objects of its own; the count it changes lives on the model, so any other
    /// reader of TotalWildCardsCount sees the same value this class acts on.
    /// </summary>
    public class WildcardAnimationExperimentalMediator : IWildCardAnimationMediator
    {
        /// <summary>
        /// Six card objects exist, so the code treats MAX_DISPLAYED_CARDS + 1 (6) as the animated
        /// limit: for example 4 held plus 2 added gives 6 and still animates, while 5 plus 2 gives
        /// 7 and switches to counter-only mode.
        /// </summary>
        private const int MAX_DISPLAYED_CARDS = 5;

        /// <summary>
        /// Animator parameter hashes are computed once per instance; "card" and "added" are sent as
        /// int parameters through SetIntHash, the other three as triggers.
        /// </summary>
        private readonly int PlayAnimationTrigger = Animator.StringToHash("Play_Experimental");
        private readonly int DisableAnimationTrigger = Animator.StringToHash("Off");
        private readonly int CurrentCardAnimationTrigger = Animator.StringToHash("card");
        private readonly int AddCardAnimationTrigger = Animator.StringToHash("added");
        private readonly int PushTextAnimationTrigger = Animator.StringToHash("Txt");
        
        private readonly WildCardAnimationModel m_wildCardAnimationModel;
        private readonly CoroutineRunner m_coroutineRunner;
        
        /// <summary>
        /// Local rest position of the flying card; every match flight starts from it, and the card
        /// is put back there once the flight ends.
        /// </summary>
        private Vector3 m_firstWildcardRoot;
        /// <summary>
        /// Handle of the running shake coroutine, or null when none runs; StopShakeRoutine relies
        /// on the null to skip stopping.
        /// </summary>
        private Coroutine m_wildcardShakeRoutine;
        
        /// <summary>
        /// Makes the creation paths capture m_firstWildcardRoot only on their first run, so later
        /// creations keep that first value.
        /// </summary>
        private bool m_initPosWildCard;
        /// <summary>
        /// Read by OnWildcardClick; the sequence callbacks set it once the cards have landed and
        /// the stack can be used.
        /// </summary>
        private bool m_isWildCardActive;
        /// <summary>
        /// Counts matches paid out of TotalWildCardsCount since the last reset or empty stack; it
        /// is set back to 0 when a cached card is spent.
        /// </summary>
        private int m_usedCardsCount;
        /// <summary>
        /// While above zero, a match spends one of these cards instead of lowering
        /// TotalWildCardsCount.
        /// </summary>
        private int m_tempCachedCards;
        /// <summary>
        /// Makes PlayWildCardEventCreationAnimation fire the text-hide trigger only once per run;
        /// CheckForAnimationEnd, CheckForUnHideTextAnimation and ResetWildCardController clear it
        /// again.
        /// </summary>
        private bool m_isMatchNumberHidden;

        /// <summary>
        /// Positions captured by SetCardsStartPos; the shake moves a card back to its stored
        /// position before looping around it, and until that capture runs they hold Vector3.zero.
        /// </summary>
        private Vector3 m_firstCardStartPos;
        private Vector3 m_secondCardStartPos;
        private Vector3 m_thirdCardStartPos;
        private Vector3 m_fourthCardStartPos;
        private Vector3 m_fifthCardStartPos;
        private Vector3 m_sixthCardStartPos;

        /// <summary>
        /// The current match flight, kept so that a new match can complete and kill it before
        /// starting its own.
        /// </summary>
        private Sequence m_wildCardSequence;
        
        public WildcardAnimationExperimentalMediator(WildCardAnimationModel wildCardAnimationModel)
        {
            m_wildCardAnimationModel = wildCardAnimationModel;
            // The coroutine runner is read from the global container at construction, so the
            // container must be set up before this mediator is created.
            m_coroutineRunner = ApplicationContainer.Instance.CoroutineRunner;
        }
        
        /// <summary>
        /// Returns the stack to empty: count and counters at zero, every card, the flying card and
        /// the counter hidden, and the text cleared; m_isWildCardActive, m_initPosWildCard and the
        /// animator state are left as they are.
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
            m_wildCardAnimationModel.WildCardCounterObject.SetActive(false);
            m_wildCardAnimationModel.WildCardCounterText.text = string.Empty;
        }

        public void OnWildcardClick()
        {
            // Clicks are ignored until one of the add or creation paths has marked the stack
            // active.
            if (!m_isWildCardActive)
                return;

            ApplicationContainer.Instance.EventHolder.OnWildcardClick();
            CheckWildCardTutorial();
        }

        /// <summary>
        /// Advances the tutorial one step only while a tutorial is running and its name equals the
        /// triple-wild key; any other tutorial is left alone.
        /// </summary>
        private void CheckWildCardTutorial()
        {
            if (!ApplicationContainer.Instance.TutorialController.IsActive)
                return;
            if (ApplicationContainer.Instance.TutorialController.CurrentTutorialName !=
                ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_TRIPPLEWILD)
                return;

            ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep,
                ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_TRIPPLEWILD, 0);
        }

        /// <summary>
        /// Unlike the guarded capture in the creation paths, this overwrites the rest position
        /// every time it is called.
        /// </summary>
        public void InitWildCardPositionsForAnim()
        {
            m_firstWildcardRoot = m_wildCardAnimationModel.WildcardFlyingObject.transform.localPosition;
        }

        /// <summary>
        /// Puts the animator into the "Off" state, hides the flying card and the second and third
        /// cards, then refreshes the counter, which also hides the counter object when the count is
        /// zero or below.
        /// </summary>
        public void InitializeWildCardAnimator()
        {
            m_wildCardAnimationModel.WildcardAnimator.SetActiveAnimator(true);
            m_wildCardAnimationModel.WildcardAnimator.SetTriggerHash(DisableAnimationTrigger);
            m_wildCardAnimationModel.WildcardFlyingObject.gameObject.SetActive(false);
            m_wildCardAnimationModel.SecondWildCard.SetActive(false);
            m_wildCardAnimationModel.ThirdWildCard.SetActive(false);
            UpdateWildCardCounter();
        }

        /// <summary>
        /// Locks the button; the count reaches the "card" parameter only while it is 5 or less, and
        /// the button stays locked until a later sequence callback or the overflow branch of
        /// IncrementCardsCount unlocks it.
        /// </summary>
        public void PlayWildCardEventCreationAnimation()
        {
            m_wildCardAnimationModel.WildcardButton.interactable = false;
            if (m_wildCardAnimationModel.TotalWildCardsCount <= MAX_DISPLAYED_CARDS)
            {
                m_wildCardAnimationModel.WildcardAnimator.SetActiveAnimator(true);
                m_wildCardAnimationModel.WildcardAnimator.SetIntHash(CurrentCardAnimationTrigger, m_wildCardAnimationModel.TotalWildCardsCount);
            }
                
            // The first call in a run also fires the text-hide trigger; later calls only update
            // the card parameter.
            if (m_isMatchNumberHidden)
                return;
            HideMatchText();
            m_isMatchNumberHidden = true;
        }

        private void HideMatchText()
        {
            m_wildCardAnimationModel.WildcardAnimator.SetActiveAnimator(true);
            m_wildCardAnimationModel.WildcardAnimator.SetTriggerHash(PushTextAnimationTrigger);
            m_wildCardAnimationModel.WildcardAnimator.SetIntHash(CurrentCardAnimationTrigger, m_wildCardAnimationModel.TotalWildCardsCount);
        }

        /// <summary>
        /// A zero count means this is the first card: the container is shown, the animator gets 0,
        /// and the stack becomes clickable before the count is raised by IncrementCardsCount.
        /// </summary>
        public void PlayWildCardAddAnimation(int addedCards, bool isEventAdd)
        {
            if (m_wildCardAnimationModel.TotalWildCardsCount == 0)
            {
                m_wildCardAnimationModel.WildcardContainer.gameObject.SetActive(true);
                m_wildCardAnimationModel.WildcardAnimator.SetIntHash(CurrentCardAnimationTrigger, m_wildCardAnimationModel.TotalWildCardsCount);
                m_isWildCardActive = true;
                m_wildCardAnimationModel.WildcardButton.interactable = true;
            }

            // Bubbles only play for event adds; ActivateDelayedCards passes false here.
            if (isEventAdd)
                m_wildCardAnimationModel.BubblesEffectObject.SetActive(true);
            
            IncrementCardsCount(addedCards);
        }

        /// <summary>
        /// The first branch lets the animator show the added cards; for example 3 held plus 2 added
        /// gives 5, so the count becomes 5 and "added" gets 2.
        /// </summary>
        private void IncrementCardsCount(int addedCardsCount)
        {
            if (m_wildCardAnimationModel.TotalWildCardsCount + addedCardsCount <= MAX_DISPLAYED_CARDS + 1)
            {
                m_wildCardAnimationModel.TotalWildCardsCount  += addedCardsCount;
                m_wildCardAnimationModel.WildcardAnimator.SetActiveAnimator(true);
                m_wildCardAnimationModel.WildcardAnimator.SetIntHash(AddCardAnimationTrigger, addedCardsCount);
            }
            else
            {
                // Over six cards the animator is turned off, so the stack keeps its current pose
                // while the count still rises, the button unlocks and only the counter text shows
                // the new number.
                m_wildCardAnimationModel.WildcardAnimator.SetActiveAnimator(false);
                m_wildCardAnimationModel.TotalWildCardsCount  += addedCardsCount;
                m_wildCardAnimationModel.WildcardButton.interactable = true;
                UpdateWildCardCounter();
            }
        }

        
        /// <summary>
        /// A zero count starts a fresh stack at the start count; any other count adds the start
        /// count on top of what is held.
        /// </summary>
        public void TriggerWildCardDefaultAnimation(Action onFinish = null)
        {
            m_wildCardAnimationModel.WildcardButton.interactable = false;

            if (m_wildCardAnimationModel.TotalWildCardsCount == 0)
            {
                PlayWildcardCreationWithoutAnimation(onFinish);
            }
            else
            {
                PlayWildcardAddNewCardsAnimation(onFinish);
            }
        }

        /// <summary>
        /// The start count comes from the feature config while its booster experiment flag is on,
        /// otherwise from the global regular charge constant.
        /// </summary>
        private int GetStartWildCardCount()
        {
            if (ApplicationContainer.Instance.FeatureConfigManager.Config.IsBoosterSettingsExperimentActive)
            {
                return ApplicationContainer.Instance.FeatureConfigManager.Config.StartWildCardCount;
            }

            return ApplicationContainer.Instance.GlobalConst.REGULAR_WILD_CARD_CHARGES_COUNT;
        }
        
        /// <summary>
        /// Creation with a visible flight: the count is replaced by the start count and the counter
        /// is refreshed at once, while the flight and the "Play_Experimental" trigger run together.
        /// </summary>
        private void PlayWildcardCreationAnimation(Action onFinish = null)
        {
            if (!m_initPosWildCard)
            {
                m_firstWildcardRoot = m_wildCardAnimationModel.WildcardFlyingObject.transform.localPosition;
                m_initPosWildCard = true;
            }

            m_wildCardAnimationModel.WildcardContainer.gameObject.SetActive(true);
            m_wildCardAnimationModel.TotalWildCardsCount = GetStartWildCardCount();
            m_wildCardAnimationModel.WildCardCounterObject.SetActive(true);
            UpdateWildCardCounter();
            StartRegularWildCardFly(() =>
            {
                onFinish?.Invoke();
            });
            m_wildCardAnimationModel.WildcardAnimator.SetActiveAnimator(true);
            m_wildCardAnimationModel.WildcardAnimator.SetTriggerHash(PlayAnimationTrigger);
        }

        /// <summary>
        /// Creation without a flight: the count is set now, but the counter text only changes in
        /// the later callback. For example, with a fly duration of 0.5 s the text updates at 1.1 +
        /// 0.5 = 1.6 s and the button unlocks at 1.6 + 1.0 = 2.6 s.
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
            m_wildCardAnimationModel.TotalWildCardsCount = GetStartWildCardCount();
            m_wildCardAnimationModel.WildCardCounterObject.SetActive(true);
            var sequence = DOTween.Sequence();
            sequence.AppendInterval(1.1f);
            sequence.AppendCallback(() =>
            {
                StartWildCardWithoutFlyAnimation(() =>
                {
                    onFinish?.Invoke();
                });
                
                m_wildCardAnimationModel.WildcardAnimator.SetActiveAnimator(true);
                // Restart is called on the animator before the trigger is set.
                m_wildCardAnimationModel.WildcardAnimator.Restart();
                m_wildCardAnimationModel.WildcardAnimator.SetTriggerHash(PlayAnimationTrigger);
            });
        }

        /// <summary>
        /// Adds the start count to the current count rather than replacing it; the count rises
        /// immediately, while the text and the visuals follow after the 1.1 s interval and the fly
        /// duration.
        /// </summary>
        private void PlayWildcardAddNewCardsAnimation(Action onFinish = null)
        {
            m_wildCardAnimationModel.TotalWildCardsCount += GetStartWildCardCount();
            var sequence = DOTween.Sequence();
            sequence.AppendInterval(1.1f);
            sequence.AppendCallback(() =>
            {
                StartWildCardWithoutFlyForAddedCardsAnimation(() =>
                {
                    onFinish?.Invoke();
                });
            });
        }

        /// <summary>
        /// The extra card is reset to the local origin with the model's start scale and rotation
        /// before StartExtraWildCardFly computes its path from that position.
        /// </summary>
        private void PlayWildCardDefaultAddAnimation()
        {
            var extraCard = m_wildCardAnimationModel.ExtraFlyingCard;
            
            extraCard.transform.localPosition = Vector3.zero;
            extraCard.SetActive(true);
            extraCard.transform.localScale = Vector3.one * m_wildCardAnimationModel.WildCardStartScale;
            extraCard.transform.rotation = m_wildCardAnimationModel.WildCardStartRotation;
            
            StartExtraWildCardFly();
        }

        /// <summary>
        /// Timeline: pre-delay plus 1 s, then ActivateDelayedCards, which waits one more fly
        /// duration itself; after a further fly duration the first three cards are shown and the
        /// stack becomes clickable.
        /// </summary>
        private void PlayWildCardDefaultAddNoAnimation()
        {
            var wildSequence = DOTween.Sequence();

            wildSequence.AppendInterval(m_wildCardAnimationModel.WildCardPreDelay);
            wildSequence.AppendInterval(1f);
            wildSequence.AppendCallback(() =>
            {
                ActivateDelayedCards(GetStartWildCardCount());
            });

            wildSequence.AppendInterval(m_wildCardAnimationModel.WildCardFlyDuration);

            wildSequence.AppendCallback(() =>
            {
                m_isMatchNumberHidden = true;
                m_isWildCardActive = true;
                m_wildCardAnimationModel.FirstWildCard.SetActive(true);
                m_wildCardAnimationModel.SecondWildCard.SetActive(true);
                m_wildCardAnimationModel.ThirdWildCard.SetActive(true);
                m_wildCardAnimationModel.WildcardButton.interactable = true;
                
                // Killing the sequence inside its own last callback ends it right after that
                // callback.
                wildSequence?.Kill();
            });
        }


        

        /// <summary>
        /// The object is first moved to the difference between its local position and the canvas
        /// position of its world position. For example, a local (0,0) with canvas (300,100) gives a
        /// delta of (-300,-100), so the path runs from there through (-500,-100) to the rest root.
        /// </summary>
        private void StartRegularWildCardFly(Action onFinishAction = null)
        {
            var startCanvasPos = ApplicationContainer.Instance.UIController.WorldToCanvasPosition(m_wildCardAnimationModel.WildcardFlyingObject.transform.position);
            var startDelta = (m_wildCardAnimationModel.WildcardFlyingObject.transform.localPosition - startCanvasPos);
            m_wildCardAnimationModel.WildcardFlyingObject.transform.localPosition = startDelta;

            var path = new[]
            {
                m_wildCardAnimationModel.WildcardFlyingObject.transform.localPosition,
                new Vector3(-200, 0, m_firstWildcardRoot.z) + startDelta,
                m_firstWildcardRoot,
            };

            var wildSequence = DOTween.Sequence();

            wildSequence.AppendInterval(m_wildCardAnimationModel.WildCardPreDelay);

            // A linear path in top-down 2D mode with a path resolution of 10, lasting the model's
            // fly duration, after the pre-delay.
            wildSequence.Append(m_wildCardAnimationModel.WildcardFlyingObject.transform.DOLocalPath(
                path,
                m_wildCardAnimationModel.WildCardFlyDuration,
                PathType.Linear,
                PathMode.TopDown2D,
                10,
                null));
            // On arrival the stack becomes clickable and the tutorial step is sent, without the
            // active-tutorial check that CheckWildCardTutorial makes.
            wildSequence.AppendCallback(() =>
            {
                m_isMatchNumberHidden = true;
                m_isWildCardActive = true;
                m_wildCardAnimationModel.WildcardButton.interactable = true;
                m_wildCardAnimationModel.BubblesEffectObject.SetActive(true);
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep,
                    ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_TRIPPLEWILD, 0);
            });
            // The end delay holds back onFinishAction until after the landing effects have
            // started.
            wildSequence.AppendInterval(m_wildCardAnimationModel.WildCardEndDelay);

            
            wildSequence.AppendCallback(() =>
            {
                onFinishAction?.Invoke();
                wildSequence?.Kill();
            });
        }

        /// <summary>
        /// Two phases with no movement: after one fly duration the landing effects, tutorial step,
        /// onFinishAction and counter update run; after two more fly durations the card positions
        /// are captured and clicking opens up.
        /// </summary>
        private void StartWildCardWithoutFlyAnimation(Action onFinishAction = null)
        {
            Sequence sequence = DOTween.Sequence();
            // A recyclable sequence may be reused by DOTween after it completes, so no reference
            // to it is kept.
            sequence.SetRecyclable(true);
            sequence.AppendInterval(m_wildCardAnimationModel.WildCardFlyDuration);
            sequence.AppendCallback(() =>
            {
                m_isMatchNumberHidden = true;
                m_wildCardAnimationModel.BubblesEffectObject.SetActive(true);
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep,
                    ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_TRIPPLEWILD, 0);

                onFinishAction?.Invoke();
                UpdateWildCardCounter();
            });

            sequence.AppendInterval(m_wildCardAnimationModel.WildCardFlyDuration * 2f);
            sequence.AppendCallback(() =>
            {
                // Captured only at this point, after the animator has had time to place the cards,
                // so these positions become the shake bases.
                SetCardsStartPos();
                m_isWildCardActive = true;
                m_wildCardAnimationModel.WildcardButton.interactable = true;
            });

        }


        
        /// <summary>
        /// Same two-phase timing as StartWildCardWithoutFlyAnimation but for adding to an existing
        /// stack; it sends no tutorial step.
        /// </summary>
        private void StartWildCardWithoutFlyForAddedCardsAnimation(Action onFinishAction = null)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.SetRecyclable(true);
            sequence.AppendInterval(m_wildCardAnimationModel.WildCardFlyDuration);
            sequence.AppendCallback(() =>
            {
                m_wildCardAnimationModel.BubblesEffectObject.SetActive(true);
                onFinishAction?.Invoke();

                // At six or more cards all six objects are forced visible and their positions
                // recaptured; below six the visible cards are left as they are.
                if (m_wildCardAnimationModel.TotalWildCardsCount >= MAX_DISPLAYED_CARDS + 1)
                {
                    m_wildCardAnimationModel.FirstWildCard.SetActive(true);
                    m_wildCardAnimationModel.SecondWildCard.SetActive(true);
                    m_wildCardAnimationModel.ThirdWildCard.SetActive(true);
                    m_wildCardAnimationModel.FourthWildCard.SetActive(true);
                    m_wildCardAnimationModel.FifthWildCard.SetActive(true);
                    m_wildCardAnimationModel.SixthWildCard.SetActive(true);
                    SetCardsStartPos();
                }
                
                UpdateWildCardCounter();
            });

            sequence.AppendInterval(m_wildCardAnimationModel.WildCardFlyDuration * 2f);
            sequence.AppendCallback(() =>
            {
                m_isWildCardActive = true;
                m_wildCardAnimationModel.WildcardButton.interactable = true;
            });

        }

        /// <summary>
        /// Same start-delta path as StartRegularWildCardFly but for the extra card, with scaling
        /// and rotation joined to the flight.
        /// </summary>
        private void StartExtraWildCardFly()
        {
            var startCanvasPos = ApplicationContainer.Instance.UIController.WorldToCanvasPosition(m_wildCardAnimationModel.ExtraFlyingCard.transform.position);
            var startDelta = (m_wildCardAnimationModel.ExtraFlyingCard.transform.localPosition - startCanvasPos);
            m_wildCardAnimationModel.ExtraFlyingCard.transform.localPosition = startDelta;
            
            var path = new[]
            {
                m_wildCardAnimationModel.ExtraFlyingCard.transform.localPosition,
                new Vector3(-200, 0, m_firstWildcardRoot.z) + startDelta,
                m_firstWildcardRoot,
            };

            var wildSequence = DOTween.Sequence();

            wildSequence.AppendInterval(m_wildCardAnimationModel.WildCardPreDelay);

            // Join starts this 1 s scale at the start of the pre-delay interval, so both run in
            // parallel and the step lasts the longer of the two.
            wildSequence
                .Join(m_wildCardAnimationModel.ExtraFlyingCard.transform.DOScale(m_wildCardAnimationModel.WildCardNormalScale,
                    1));
            
            // Runs before the flight begins; since ActivateDelayedCards waits one fly duration,
            // the count and animator update land as this flight ends.
            wildSequence.AppendCallback(() =>
            {
                ActivateDelayedCards(GetStartWildCardCount());
            });

            wildSequence.Append(m_wildCardAnimationModel.ExtraFlyingCard.transform.DOLocalPath(
                path,
                m_wildCardAnimationModel.WildCardFlyDuration,
                PathType.Linear,
                PathMode.TopDown2D,
                10,
                null));
            // Scale and rotation are joined to the path, so all three share the fly duration and
            // finish together.
            wildSequence.Join(m_wildCardAnimationModel.ExtraFlyingCard.transform.DOScale(
                m_wildCardAnimationModel.WildCardEndScale, m_wildCardAnimationModel.WildCardFlyDuration));
            wildSequence.Join(m_wildCardAnimationModel.ExtraFlyingCard.transform.DORotate(
                m_wildCardAnimationModel.WildCardMiddleRotation,
                m_wildCardAnimationModel.WildCardFlyDuration,
                RotateMode.Fast));
            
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
        /// After one fly duration this runs the event-creation step, which locks the button and
        /// hides the text once, then adds cardsToAdd without bubbles.
        /// </summary>
        private void ActivateDelayedCards(int cardsToAdd)
        {
            Sequence preDelaySequence = DOTween.Sequence();
            preDelaySequence.AppendInterval(m_wildCardAnimationModel.WildCardFlyDuration);
            preDelaySequence.AppendCallback(() =>
            {
                PlayWildCardEventCreationAnimation();
                PlayWildCardAddAnimation(cardsToAdd, false);
            });
            preDelaySequence.OnComplete(() =>
            {
                preDelaySequence.Kill();
            });
        }

        /// <summary>
        /// Shows the first five cards and turns the animator off so the stack holds that pose.
        /// </summary>
        public void OnCreationAnimationEnd()
        {
            m_wildCardAnimationModel.FirstWildCard.SetActive(true);
            m_wildCardAnimationModel.SecondWildCard.SetActive(true);
            m_wildCardAnimationModel.ThirdWildCard.SetActive(true);
            m_wildCardAnimationModel.FourthWildCard.SetActive(true);
            m_wildCardAnimationModel.FifthWildCard.SetActive(true);
            m_wildCardAnimationModel.WildcardAnimator.SetActiveAnimator(false);
        }


        /// <summary>
        /// Stops any shake, computes the same start delta as the entry flights, and converts the
        /// target world position to canvas space before launching the match flight.
        /// </summary>
        public void PlayWildcardMatchAnimation(Vector3 position, Action onFinish)
        {
            StopShakeRoutine();

            var startCanvasPos = GetWorldToCanvasPosition(m_wildCardAnimationModel.WildcardFlyingObject.transform.position);
            var startDelta = (m_wildCardAnimationModel.WildcardFlyingObject.transform.localPosition - startCanvasPos);
            var canvasPos = GetWorldToCanvasPosition(position);
            
            // Completing with callbacks lets the earlier flight hide and reset the flying card and
            // run its onFinish before the new flight reuses that object.
            if (m_wildCardSequence != null && m_wildCardSequence.IsActive())
            {
                m_wildCardSequence.Complete(true);
                m_wildCardSequence.Kill();
            }

            WildCardMatchMoveAnimation(m_firstWildcardRoot,
                new Vector3(canvasPos.x, canvasPos.y, m_firstWildcardRoot.z) + startDelta,
                ApplicationContainer.Instance.GlobalConst.MOVE_AND_ROTATE_DURATION,
                onFinish);

            // Runs before the decrement, so the card hidden matches the count held before this
            // match; for example 3 hides the third card and leaves 2.
            DeactivateUsedCards();

            // Cached cards are spent first and leave the total untouched; only when none remain
            // does the total drop.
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
            
            // CheckForAnimationEnd runs before the counter update, so an emptied stack is reset
            // before the counter text shows 0 and is hidden.
            CheckForAnimationEnd();
            UpdateWildCardCounter();
        }

        /// <summary>
        /// Shows the flying card at startPos and moves it to endPos; the closing callback hides it
        /// and puts it back at startPos before onComplete, so the next flight starts from the same
        /// place.
        /// </summary>
        private void WildCardMatchMoveAnimation(Vector3 startPos, Vector3 endPos, float duration, Action onComplete)
        {
            m_wildCardAnimationModel.WildcardFlyingObject.SetActive(true);
            m_wildCardAnimationModel.WildcardFlyingObject.transform.localPosition = startPos;

            m_wildCardSequence = DOTween.Sequence();
            m_wildCardSequence.SetRecyclable(false);
            m_wildCardSequence.Append(m_wildCardAnimationModel.WildcardFlyingObject.transform.DOLocalMove(endPos, duration, false));
            m_wildCardSequence.AppendCallback(() =>
            {
                m_wildCardAnimationModel.WildcardFlyingObject.SetActive(false);
                m_wildCardAnimationModel.WildcardFlyingObject.transform.localPosition = startPos;
                onComplete?.Invoke();
            });
        }

        /// <summary>
        /// Only ever hides the counter object when the count is zero or below; showing it again is
        /// left to the creation paths.
        /// </summary>
        private void UpdateWildCardCounter()
        {
            m_wildCardAnimationModel.WildCardCounterText.text = m_wildCardAnimationModel.TotalWildCardsCount.ToString();
            if (m_wildCardAnimationModel.TotalWildCardsCount <= 0)
                m_wildCardAnimationModel.WildCardCounterObject.SetActive(false);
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
            var currentPos = ApplicationContainer.Instance.UIController.WorldToCanvasPosition(worldPosition);
            return currentPos;
        }

        /// <summary>
        /// Does nothing while cards remain; at zero it clears the counters and flags, hides the
        /// cards, sends -1 to "card" and fires "Off" through CheckForUnHideTextAnimation, whose
        /// guard always passes here.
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
            UpdateWildCardCounter();
        }

        private void CheckForUnHideTextAnimation()
        {
            if (m_wildCardAnimationModel.TotalWildCardsCount > 0)
                return;
            
            m_wildCardAnimationModel.WildcardAnimator.SetActiveAnimator(true);
            m_isMatchNumberHidden = false;
            m_wildCardAnimationModel.WildcardAnimator.SetTriggerHash(DisableAnimationTrigger);
        }
        
        /// <summary>
        /// Switches on the count before the match decrement. Counts above 5 match no case, so for
        /// example 8 hides nothing and leaves 7, while 5 hides both the first and sixth cards.
        /// </summary>
        private void DeactivateUsedCards()
        {
            switch (m_wildCardAnimationModel.TotalWildCardsCount)
            {
                case MAX_DISPLAYED_CARDS:
                    m_wildCardAnimationModel.FirstWildCard.SetActive(false);
                    m_wildCardAnimationModel.SixthWildCard.SetActive(false);
                    break;
                case 4:
                    m_wildCardAnimationModel.SecondWildCard.SetActive(false);
                    break;
                case 3:
                    m_wildCardAnimationModel.ThirdWildCard.SetActive(false);
                    break;
                case 2:
                    m_wildCardAnimationModel.FourthWildCard.SetActive(false);
                    break;
                case 1:
                    m_wildCardAnimationModel.FifthWildCard.SetActive(false);
                    break;
                case 0:
                    m_wildCardAnimationModel.SixthWildCard.SetActive(false);
                    break;
            }
        }
        
        private void DeactivateAllCards()
        {
            m_wildCardAnimationModel.FirstWildCard.SetActive(false);
            m_wildCardAnimationModel.WildcardFlyingObject.SetActive(false);
            m_wildCardAnimationModel.SecondWildCard.SetActive(false);
            m_wildCardAnimationModel.ThirdWildCard.SetActive(false);
            m_wildCardAnimationModel.FourthWildCard.SetActive(false);
            m_wildCardAnimationModel.FifthWildCard.SetActive(false);
        }

        /// <summary>
        /// true starts a shake on the card that matches the current count; false stops any running
        /// shake.
        /// </summary>
        public void SetShakingRoutineActivity(bool flag)
        {
            if (flag)
                ShakeCurrentCardNew();
            else
                StopShakeRoutine();
        }
        
        /// <summary>
        /// The animator is turned off before the card is moved, and each case returns the chosen
        /// card to its stored start position and loops it 5 units up and down with a 0.6 s period.
        /// </summary>
        private void ShakeCurrentCardNew()
        {
            Vector3 offset = new Vector3(0, 5, 0);
            
            if (m_wildCardAnimationModel.WildcardAnimator.IsAnimatorActive())
                m_wildCardAnimationModel.WildcardAnimator.SetActiveAnimator(false);
            
            Vector3 animationPos;
            // At six or more cards the first card is the one shaken.
            if (m_wildCardAnimationModel.TotalWildCardsCount >= MAX_DISPLAYED_CARDS + 1)
            {
                m_wildCardAnimationModel.FirstWildCard.transform.localPosition = m_firstCardStartPos;
                animationPos = m_wildCardAnimationModel.FirstWildCard.transform.localPosition;
                m_wildcardShakeRoutine = GetCardShakeRoutine(
                    m_wildCardAnimationModel.FirstWildCard.transform,
                    animationPos - offset, 
                    animationPos + offset, 0.6f);
                return;
            }
            
            // Below six, the card is picked by 5 minus the count: 5 gives the first card, 4 the
            // second and so on down to 0, which gives the sixth; negative counts match no case and
            // start no shake.
            switch (MAX_DISPLAYED_CARDS - m_wildCardAnimationModel.TotalWildCardsCount)
            {
                case 0:
                    m_wildCardAnimationModel.FirstWildCard.transform.localPosition = m_firstCardStartPos;
                    animationPos = m_wildCardAnimationModel.FirstWildCard.transform.localPosition;
                    m_wildcardShakeRoutine = GetCardShakeRoutine(
                        m_wildCardAnimationModel.FirstWildCard.transform,
                        animationPos - offset, 
                        animationPos + offset, 0.6f);
                    break;
                case 1:
                    m_wildCardAnimationModel.SecondWildCard.transform.localPosition = m_secondCardStartPos;
                    animationPos = m_wildCardAnimationModel.SecondWildCard.transform.localPosition;
                    m_wildcardShakeRoutine = GetCardShakeRoutine(
                        m_wildCardAnimationModel.SecondWildCard.transform,
                        animationPos - offset, 
                        animationPos + offset, 0.6f);
                    break;
                case 2:
                    m_wildCardAnimationModel.ThirdWildCard.transform.localPosition = m_thirdCardStartPos;
                    animationPos = m_wildCardAnimationModel.ThirdWildCard.transform.localPosition;
                    m_wildcardShakeRoutine = GetCardShakeRoutine(
                        m_wildCardAnimationModel.ThirdWildCard.transform,
                        animationPos - offset, 
                        animationPos + offset, 0.6f);
                    break;
                case 3:
                    m_wildCardAnimationModel.FourthWildCard.transform.localPosition = m_fourthCardStartPos;
                    animationPos = m_wildCardAnimationModel.FourthWildCard.transform.localPosition;
                    m_wildcardShakeRoutine = GetCardShakeRoutine(
                        m_wildCardAnimationModel.FourthWildCard.transform,
                        animationPos - offset, 
                        animationPos + offset, 0.6f);
                    break;
                case 4:
                    m_wildCardAnimationModel.FifthWildCard.transform.localPosition = m_fifthCardStartPos;
                    animationPos = m_wildCardAnimationModel.FifthWildCard.transform.localPosition;
                    m_wildcardShakeRoutine = GetCardShakeRoutine(
                        m_wildCardAnimationModel.FifthWildCard.transform,animationPos - offset, 
                        animationPos + offset, 0.6f);
                    break;
                case 5:
                    m_wildCardAnimationModel.SixthWildCard.transform.localPosition = m_sixthCardStartPos;
                    animationPos = m_wildCardAnimationModel.SixthWildCard.transform.localPosition;
                    m_wildcardShakeRoutine = GetCardShakeRoutine(
                        m_wildCardAnimationModel.SixthWildCard.transform,
                        animationPos - offset, 
                        animationPos + offset, 0.6f);
                    break;
            }

        }

        /// <summary>
        /// Starts the shared position loop on the global runner and returns its handle, so
        /// StopShakeRoutine can stop it later.
        /// </summary>
        private Coroutine GetCardShakeRoutine(Transform objectTransform, Vector3 startPosition, Vector3 endPosition, float period)
        {
            return m_coroutineRunner.StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.PositionLoop(objectTransform, startPosition, endPosition, period));
        }

        /// <summary>
        /// Snapshots the current local position of every card; ShakeCurrentCardNew resets a card to
        /// this snapshot before shaking it.
        /// </summary>
        private void SetCardsStartPos()
        {
            m_firstCardStartPos = m_wildCardAnimationModel.FirstWildCard.transform.localPosition;
            m_secondCardStartPos = m_wildCardAnimationModel.SecondWildCard.transform.localPosition;
            m_thirdCardStartPos = m_wildCardAnimationModel.ThirdWildCard.transform.localPosition;
            m_fourthCardStartPos = m_wildCardAnimationModel.FourthWildCard.transform.localPosition;
            m_fifthCardStartPos = m_wildCardAnimationModel.FifthWildCard.transform.localPosition;
            m_sixthCardStartPos = m_wildCardAnimationModel.SixthWildCard.transform.localPosition;
        }



    }
}
