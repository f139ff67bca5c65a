/*
 * Runs a daily tarot-card offer popup. Eight cards are created once and laid out on one or two
 * board rows. The player taps a card to reveal a reward drawn from the deck controller, and the
 * other cards then flip to show the rewards that are left. Each further pick is paid for by a
 * rewarded ad or the tutorial button. That starts the reward flow: the picked card flies away, its
 * reward becomes a tip, the board is rebuilt from unused cards and StartWindowFlow runs again,
 * opening the last card by itself. Shared flags link these async steps: m_cardTapIsValid gates
 * taps, m_adWatchConfirmed ties the ad reward callback to the close callback,
 * m_rewardAddToTipAction holds tip creation until later, and _cardOpenedCount sets the price tier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.DailyRewardOffer;
using Assets.Scripts.System.Tools.DailyRewardOffer.Model;
using Assets.Scripts.UI.Elements.TaroOffer;
using Assets.Scripts.UI.Window.TaroOffer.Data;
using Assets.Scripts.UI.Window.TaroOffer.RuntimeData;
using Assets.Scripts.UI.Window.TaroOffer.ViewModel;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.TaroOffer.Mediator
{
    /// <summary>
    /// Every scene reference comes from the view model, so SetModel must run before
    /// InitializePopupAction or any button handler.
    /// </summary>
    public sealed class TaroOfferPopupMediator : ITaroOfferPopupMediator
    {
        /// <summary>
        /// Target of AnimateAllActiveCardsMoveTo. Deck passes DeckFoldedPosition and
        /// FoldedViewRotation as the end values. Board passes the deck position as the start and
        /// zero position and rotation as the end.
        /// </summary>
        public enum CardMoveDestination
        {
            Deck,
            Board
        }

        /// <summary>
        /// Layout spacing chosen by CalculateGroupSpace. The negative values for two or three cards
        /// pull them closer than the regular spacing used for every other count.
        /// </summary>
        private const int REGULAR_GROUP_SPACE = 60;
        private const int THREE_ELEMENTS_GROUP_SPACE = -100;
        private const int TWO_ELEMENTS_GROUP_SPACE = -270;
        /// <summary>
        /// Size of the board. It is also the target in the "x/8" Get label and the collected count
        /// at which the watch-ad button is hidden.
        /// </summary>
        private const int TOTAL_CARDS_COUNT = 8;

        /// <summary>
        /// Seconds TryCheckTutorial waits after the rest of the cards flip before it starts the
        /// tutorial step.
        /// </summary>
        private const double TutorialDelayDuration = 0.65f;

        private readonly IDailyRewardOfferController m_dailyRewardOfferController;
        private readonly ITaroOfferPopupRuntimeData m_runtimeData;
        private readonly DataBaseHolder m_dataBaseHolder;
        private readonly GlobalConst m_globalConst;
        private readonly EventHolder m_eventHolder;
        
        /// <summary>
        /// One tip per resolved pick, kept for the life of the mediator. OnTipButtonClick does
        /// nothing while this list is empty.
        /// </summary>
        private readonly List<TaroTipElement> m_cachedTips = new();
        /// <summary>
        /// Cards are never removed from this list, only flagged as used. Filtering on IsCardUsed ==
        /// false gives the cards still in play, in creation order from index 1 to 8.
        /// </summary>
        private readonly List<CachedTarotCard> m_cachedCards;

        private ITaroOfferPopupViewModel m_viewModel;
        /// <summary>
        /// Set only when several cards wait for a pick. The first tap clears it, so a second tap is
        /// ignored until StartWindowFlow sets it again.
        /// </summary>
        private bool m_cardTapIsValid;
        /// <summary>
        /// Set by OnRewardApplied and read by OnAdClosed. The reward flow starts only for an ad
        /// whose reward was granted.
        /// </summary>
        private bool m_adWatchConfirmed;
        private bool m_isTipActive;
        
        /// <summary>
        /// Tip creation queued by HandleCardButtonPressed. StartRewardFlow invokes it after the
        /// picked card has flown away, then clears it.
        /// </summary>
        private Action m_rewardAddToTipAction;
        
        private string m_localizedGetText = string.Empty;

        /// <summary>
        /// Replaced on each accepted tip click. StopCurrentTip cancels the current source to cut
        /// the tip timer short.
        /// </summary>
        private CancellationTokenSource m_tipCTS = new();

        private CachedTarotCard m_lastPressedCard;

        /// <summary>
        /// Number of completed reward flows. It is raised at the end of StartRewardFlow and picks
        /// the price tier in GetCurrentPrice.
        /// </summary>
        private int _cardOpenedCount;

        public TaroOfferPopupMediator(
            IDailyRewardOfferController dailyRewardOfferController,
            ITaroOfferPopupRuntimeData runtimeData,
            DataBaseHolder dataBaseHolder,
            GlobalConst globalConst,
            EventHolder eventHolder
        )
        {
            m_cachedCards = new List<CachedTarotCard>(TOTAL_CARDS_COUNT);

            m_dailyRewardOfferController = dailyRewardOfferController;
            m_runtimeData = runtimeData;
            m_dataBaseHolder = dataBaseHolder;
            m_globalConst = globalConst;
            m_eventHolder = eventHolder;
        }

        /// <summary>
        /// The "as" cast leaves m_viewModel null when the model is of another type, and every later
        /// view access then fails.
        /// </summary>
        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as ITaroOfferPopupViewModel;
        }

        /// <summary>
        /// Order matters here. The label text is cached before UpdateGetText uses it, the bottom
        /// buttons start hidden, and the cards must exist before StartWindowFlow filters
        /// m_cachedCards.
        /// </summary>
        public async UniTask InitializePopupAction()
        {
            InitializeGetButtonLocalization();
            SwitchChooseACardLabel(true);

            ChangeBottomButtonsState(false);

            CacheCards();

            await StartWindowFlow(true);
            
            // Runs only after the awaited entry flow. If a single card was left, it has been
            // opened and collected by then, so the count already includes it.
            UpdateGetText();
        }

        private void SetupCrystalPrice()
        {
            int cardPrice = GetCurrentPrice();
            m_viewModel.CrystalPriceText.text = $"{cardPrice}";
        }

        /// <summary>
        /// Two picks per tier, with the count taken from completed reward flows. Example: after two
        /// flows _cardOpenedCount is 2, giving DailyCardTier2. A count of 6 uses Tier4, and 7 or
        /// more returns 0. Prices come from the singleton's GlobalConst, not the injected
        /// m_globalConst.
        /// </summary>
        private int GetCurrentPrice()
        {
            switch (_cardOpenedCount)
            {
                case 0:
                case 1:
                    return Singleton<ApplicationContainer>.Instance.GlobalConst.CRYSTAL_PLACEMENT_PRICES[CrystalPlacementType.DailyCardTier1];
                case 2:
                case 3:
                    return Singleton<ApplicationContainer>.Instance.GlobalConst.CRYSTAL_PLACEMENT_PRICES[CrystalPlacementType.DailyCardTier2];
                case 4:
                case 5:
                    return Singleton<ApplicationContainer>.Instance.GlobalConst.CRYSTAL_PLACEMENT_PRICES[CrystalPlacementType.DailyCardTier3];
                case 6:
                    return Singleton<ApplicationContainer>.Instance.GlobalConst.CRYSTAL_PLACEMENT_PRICES[CrystalPlacementType.DailyCardTier4];
                default:
                    return 0;
            }
        }
        
        /// <summary>
        /// Covers all eight cards, used ones included.
        /// </summary>
        private void StopCurrentCardsIdleAnimation()
        {
            foreach (var currentCard in m_cachedCards)
            {
                currentCard.Element.StopIdleRotation();
            }
        }

        /// <summary>
        /// Closes the window and asks the reward claim handler to show collected rewards with a
        /// follow-up callback, then applies the collected rewards.
        /// </summary>
        public void GetOfferButtonClick()
        {
            StopCurrentCardsIdleAnimation();
            StopCurrentTip();
            
            Singleton<ApplicationContainer>.Instance.EventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
            
            Singleton<ApplicationContainer>.Instance.RewardClaimHandler.DisplayRewards(RewardClaimType.Rewarded, () =>
            {
                // The flag defaults to 0 and is only ever set to 1 here. The end popup is shown on
                // the first claim, and it is handed OnCloseOrTrigger to call. Later claims call
                // OnCloseOrTrigger directly.
                if (m_dataBaseHolder.GameState.GetStateIntValue(m_globalConst.DAILY_END_WINDOW_SHOWN_KEY, 0) <= 0)
                {
                    m_dataBaseHolder.GameState.SetState(m_globalConst.DAILY_END_WINDOW_SHOWN_KEY, 1);

                    m_eventHolder.OnShowDailyOfferEndPopup(m_runtimeData.OnCloseOrTrigger);
                }
                else
                    m_runtimeData.OnCloseOrTrigger?.Invoke();
            });

            m_dailyRewardOfferController.ApplyAllCollectedRewards();
        }
        
        public void WatchAdButtonClick()
        {
            StopCurrentTip();

            // Not awaited. The reward flow starts later from the ad callbacks, not from this call.
            TriggerAdAsync().Forget();
        }
        
        /// <summary>
        /// All eight cards take the sprite pair of the current tier. Each one starts face down with
        /// its content hidden until StartWindowFlow shows it.
        /// </summary>
        private void CacheCards()
        {
            DailyPopupTier currentTier = m_dailyRewardOfferController.TarotProgressController.GetParsedCurrentTier();

            TarotCardViewModel currentCardAppearanceModel = m_viewModel.CardConfiguration.GetModelByType(currentTier);

            // Indexes run from 1 to 8. HandleCardButtonPressed finds a card by the CardIndex
            // stored in CachedTarotCard, so this index must match the one given to Initialize.
            for (int i = 1; i <= TOTAL_CARDS_COUNT; i++)
            {
                TaroCardElement card = 
                    UnityEngine.Object.Instantiate(m_viewModel.TaroCardPrefab, m_viewModel.TaroParent);

                card.Initialize(i);
                
                card.RequestedCardTapClick += HandleCardButtonPressed;

                card.Reset();
                
                card.SetUpImages(currentCardAppearanceModel.FrontSprite, currentCardAppearanceModel.BackSprite);
                card.ChangeCardViewStatus(TaroCardViewStatus.BackSide);

                card.SwitchContentView(false);

                m_cachedCards.Add(new CachedTarotCard(i, card));
            }
        }

        /// <summary>
        /// Pairs restCards[i] with RemainingCards[i] by position. RemainingCards must hold at least
        /// restCards.Count entries, or the indexing throws.
        /// </summary>
        private void SetUpRestRewards(List<CachedTarotCard> restCards)
        {
            List<TarotRewardModel> leftRewards = m_dailyRewardOfferController.TarotDeckController.RemainingCards;
            for (int i = 0; i < restCards.Count; i++)
            {
                Sprite rewardSprite = m_dailyRewardOfferController.GetSpriteFromReward(leftRewards[i].RewardType);
                string rewardText = m_dailyRewardOfferController.ParseRewardText(leftRewards[i].RewardType, leftRewards[i].Count);

                restCards[i].Element.SetUpRewardData(rewardSprite, rewardText);
            }
        }

        /// <summary>
        /// The bottom row gets the rounded-up half. Example: 7 cards give 4 at the bottom and 3 on
        /// top on the double board. Four or fewer cards use the single row.
        /// </summary>
        private void SetUpCurrentBoard(List<CachedTarotCard> activeTaroCards)
        {
            int cardsCount = activeTaroCards.Count;

            int bottomSideCardsCount = CountCardsPerBoard(cardsCount);
            int topSideCardsCount = cardsCount - bottomSideCardsCount;

            bool isDoubleBoard = cardsCount > 4;

            if (!isDoubleBoard)
            {
                BuildSingleLine(activeTaroCards);
            }
            else
            {
                BuildTwoLines(bottomSideCardsCount, topSideCardsCount, activeTaroCards);
            }
        }

        /// <summary>
        /// The first bottomSideCardCount cards in list order go to the bottom row and the rest go
        /// to the top. Example: 5 cards give 3 at the bottom with spacing -100 and 2 on top with
        /// spacing -270.
        /// </summary>
        private void BuildTwoLines(
            int bottomSideCardCount,
            int topSideCardCount,
            List<CachedTarotCard> activeTaroCards
        )
        {
            m_viewModel.SingleBoard.gameObject.SetActive(false);
            m_viewModel.DoubleTopBoard.gameObject.SetActive(true);
            m_viewModel.DoubleBottomBoard.gameObject.SetActive(true);
            
            m_viewModel.DoubleTopBoardGroup.spacing = CalculateGroupSpace(topSideCardCount);
            m_viewModel.DoubleBottomBoardGroup.spacing = CalculateGroupSpace(bottomSideCardCount);

            List<CachedTarotCard> bottomSideCards = activeTaroCards.GetRange(0, bottomSideCardCount);
            List<CachedTarotCard> topSideCards = activeTaroCards.GetRange(bottomSideCardCount, topSideCardCount);

            foreach (var bottomSideCard in bottomSideCards)
            {
                bottomSideCard.Element.gameObject.transform.SetParent(m_viewModel.DoubleBottomBoard);
            }

            foreach (var bottomSideCard in topSideCards)
            {
                bottomSideCard.Element.gameObject.transform.SetParent(m_viewModel.DoubleTopBoard);
            }
        }

        /// <summary>
        /// Turns off both double rows and moves every active card under the single board, with
        /// spacing for the whole count.
        /// </summary>
        private void BuildSingleLine(List<CachedTarotCard> activeTaroCards)
        {
            m_viewModel.SingleBoard.gameObject.SetActive(true);
            m_viewModel.DoubleTopBoard.gameObject.SetActive(false);
            m_viewModel.DoubleBottomBoard.gameObject.SetActive(false);
            
            m_viewModel.SingleBoardGroup.spacing = CalculateGroupSpace(activeTaroCards.Count);

            foreach (var bottomSideCard in activeTaroCards)
            {
                bottomSideCard.Element.gameObject.transform.SetParent(m_viewModel.SingleBoard);
            }
        }

        /// <summary>
        /// 2 gives -270 and 3 gives -100. Every other count, including 1 and 5 to 8, gives
        /// REGULAR_GROUP_SPACE.
        /// </summary>
        private int CalculateGroupSpace(int cardsCount)
        {
            switch (cardsCount)
            {
                case 2:
                    return TWO_ELEMENTS_GROUP_SPACE;
                case 3:
                    return THREE_ELEMENTS_GROUP_SPACE;
                case 4:
                    return REGULAR_GROUP_SPACE;
                default:
                    return REGULAR_GROUP_SPACE;
            }
        }

        /// <summary>
        /// Ceiling of half the count. Example: 5 gives 2 plus 1 for the remainder, so 3. 8 gives 4.
        /// </summary>
        private int CountCardsPerBoard(int totalActiveCards)
        {
            int result = totalActiveCards / 2;

            if (totalActiveCards % 2 != 0)
                result += 1;

            return result;
        }

        /// <summary>
        /// Starts a move on every unused card. Instant moves last 0.01 s with no stagger. Animated
        /// moves use FlySpeedDuration, and each card starts 0.04 s after the one before, so with 6
        /// cards the last starts at 0.2 s. Only the Board direction waits (0.55 s) before idle
        /// rotation. Deck returns at once.
        /// </summary>
        private async UniTask 
            AnimateAllActiveCardsMoveTo(
            CardMoveDestination destination,
            bool isInstant
            )
        {
            Vector3 moveFrom;
            Vector3 moveTo;
            Vector3 endRotation;

            float duration = isInstant ? 0.01f : m_viewModel.FlySpeedDuration;
            
            switch (destination)
            {
                case CardMoveDestination.Deck:
                    moveFrom = Vector3.zero;
                    moveTo = m_viewModel.DeckFoldedPosition.position;

                    endRotation = m_viewModel.FoldedViewRotation;
                    break;
                case CardMoveDestination.Board:
                default:
                    moveFrom = m_viewModel.DeckFoldedPosition.position;
                    moveTo = Vector3.zero;

                    endRotation = Vector3.zero;
                    break;
            }

            List<CachedTarotCard> activeCards = 
                m_cachedCards.FindAll(it => it.IsCardUsed == false);

            float startDelay = 0;
            float delayStep = 0.04f;

            foreach (var activeCard in activeCards)
            {
                activeCard.Element.AnimateCardMove(startDelay, destination, moveFrom, moveTo, endRotation, duration);
                if(isInstant == false)
                    startDelay += delayStep;
            }

            if (destination == CardMoveDestination.Board)
            {
                await UniTask.Delay(TimeSpan.FromSeconds(0.55f));
                TriggerAllCardsIdleRotation(activeCards);
            }
        }

        /// <summary>
        /// A single remaining card is left still. Idle rotation starts only when two or more cards
        /// are in play.
        /// </summary>
        private void TriggerAllCardsIdleRotation(List<CachedTarotCard> activeCards)
        {
            if(activeCards.Count <= 1)
                return;
            
            foreach (var activeCard in activeCards)
            {
                activeCard.Element.StartIdleRotation();
            }
        }

        /// <summary>
        /// Lays out and deals the unused cards. On window entry the board is built first, then one
        /// frame passes before the cards are snapped into the folded deck pose. The same method is
        /// called again by StartRewardFlow with isFromWindowEntry false, after the cards have
        /// already been moved.
        /// </summary>
        private async UniTask StartWindowFlow(bool isFromWindowEntry)
        {
            List<CachedTarotCard> activeTaroCards = m_cachedCards.FindAll(it => it.IsCardUsed == false);

            if (isFromWindowEntry)
            {
                SetUpCurrentBoard(activeTaroCards);

                await UniTask.DelayFrame(1);
                AnimateAllActiveCardsMoveTo(CardMoveDestination.Deck, true).Forget();
            }

            // Uses the current _cardOpenedCount, so after a reward flow the next tier's price is
            // shown.
            SetupCrystalPrice();
            
            // With one card left the pick is automatic: it is drawn, collected and shown face up,
            // the bottom buttons appear, and m_cardTapIsValid stays false.
            if (activeTaroCards.Count == 1)
            {
                CachedTarotCard activeCard = GetActiveCard(activeTaroCards);

                ProcessSingleActiveCard(activeCard);
                
                TarotRewardModel nextReward = GetNextCardReward();
                Sprite parsedSprite = GetParsedSprite(nextReward);
                string parsedText = GetParsedText(nextReward);
                
                CollectReward(nextReward, parsedSprite, parsedText);

                activeCard.Element.SetUpRewardData(parsedSprite, parsedText);
                activeCard.Element.TriggerSizeChangeAnimation();
                activeCard.Element.ChangeCardViewStatus(TaroCardViewStatus.FrontSide);

                ChangeBottomButtonsState(true);
                SwitchChooseACardLabel(false);
            }
            else
            {
                foreach (var activeCard in activeTaroCards)
                {
                    activeCard.Element.SwitchContentView(true);
                }

                // On later calls StartRewardFlow has already started the deal back to the board,
                // so it is not repeated here.
                if(isFromWindowEntry)
                    AnimateAllActiveCardsMoveTo(CardMoveDestination.Board, false).Forget();
                
                m_cardTapIsValid = true;
            }
            
        }

        /// <summary>
        /// Handles a pick. It marks the card as current and used, draws and collects the next
        /// reward, and shows it on the card. The unpicked cards are then filled with the remaining
        /// rewards, and DelayCardsShow flips them face up after one second.
        /// </summary>
        private void HandleCardButtonPressed(int index)
        {
            if (m_cardTapIsValid == false)
                return;

            m_cardTapIsValid = false;
            
            StopCurrentTip();
            
            StopCurrentCardsIdleAnimation();

            CachedTarotCard currentCard = GetCurrentCachedCard(index);
            
            ProcessSingleActiveCard(currentCard);

            m_lastPressedCard = currentCard;
            
            TarotRewardModel nextReward = GetNextCardReward();
            Sprite parsedSprite = GetParsedSprite(nextReward);
            string parsedText = GetParsedText(nextReward);
            
            CollectReward(nextReward, parsedSprite, parsedText);
            
            // The closure keeps this pick's sprite and text. The tip appears only when
            // StartRewardFlow invokes the queued action.
            m_rewardAddToTipAction += () => AddNewTip(parsedSprite, parsedText);

            currentCard.Element.SetUpRewardData(parsedSprite, parsedText);
            currentCard.Element.TriggerSizeChangeAnimation();
            currentCard.Element.ChangeCardViewStatus(TaroCardViewStatus.FrontSide);

            // The pressed card was just marked as used, so this list holds only the cards that
            // were not picked.
            List<CachedTarotCard> restCards = m_cachedCards.FindAll(it => it.IsCardUsed == false);

            SetUpRestRewards(restCards);
            
            DelayCardsShow().Forget();
            UpdateGetText();
        }

        /// <summary>
        /// Used only when the list holds exactly one card.
        /// </summary>
        private CachedTarotCard GetActiveCard(List<CachedTarotCard> activeTaroCards)
        {
            return activeTaroCards[0];
        }

        /// <summary>
        /// The current flag is what GetCurrentCard looks for in StartRewardFlow. The used flag
        /// removes the card from every later active-card filter.
        /// </summary>
        private void ProcessSingleActiveCard(CachedTarotCard activeCard)
        {
            activeCard.Element.SwitchContentView(true);

            activeCard.ChangeCardCurrentState(true);
            activeCard.SetCardAsUsed();
        }

        private TarotRewardModel GetNextCardReward()
        {
            return m_dailyRewardOfferController.TarotDeckController.GetNextCard();
        }

        private Sprite GetParsedSprite(TarotRewardModel reward)
        {
            return m_dailyRewardOfferController.GetSpriteFromReward(reward.RewardType);
        }

        private string GetParsedText(TarotRewardModel reward)
        {
            return m_dailyRewardOfferController.ParseRewardText(reward.RewardType, reward.Count);
        }

        private void CollectReward(TarotRewardModel reward, Sprite parsedSprite, string parsedText)
        {
            m_dailyRewardOfferController.CollectCurrentReward(
                reward.RewardType,
                reward.Count,
                parsedSprite,
                parsedText
            );
        }

        private CachedTarotCard GetCurrentCachedCard(int index)
        {
            // Find returns the first card whose CardIndex equals the index raised by the card's
            // tap event.
            return m_cachedCards.Find(it => it.CardIndex == index);
        }

        /// <summary>
        /// Waits one second after the reveal, then flips every card that is not the current pick to
        /// its front. The tutorial check, the bottom buttons and the hidden "choose a card" label
        /// follow the flip.
        /// </summary>
        private async UniTask DelayCardsShow()
        {
            await UniTask.Delay(TimeSpan.FromSeconds(1));

            foreach (var card in m_cachedCards)
            {
                if (card.IsCurrentCard == false)
                    card.Element.ChangeCardViewStatus(TaroCardViewStatus.FrontSide, true, true);
            }

            TryCheckTutorial().Forget();
            
            ChangeBottomButtonsState(true);
            SwitchChooseACardLabel(false);
        }

        /// <summary>
        /// Timeline of a paid pick. Unused cards flip face down over 0.5 s and fold to the deck,
        /// while the current card flies off over 0.5 s. The tip button pulses 0.35 s later, and
        /// 0.15 s after that the board is rebuilt and the cards are dealt again.
        /// </summary>
        private async UniTask StartRewardFlow()
        {
            float animationDuration = 0.5f;

            List<CachedTarotCard> activeTaroCards = m_cachedCards.FindAll(it => it.IsCardUsed == false);

            ChangeCardViewStatusForAll(activeTaroCards, TaroCardViewStatus.BackSide, true);
                
            await UniTask.Delay(TimeSpan.FromSeconds(animationDuration));

            if (activeTaroCards.Count > 1)
                AnimateAllActiveCardsMoveTo(CardMoveDestination.Deck, false).Forget();

            // The card was marked current by ProcessSingleActiveCard. Clearing the flag here lets
            // the next pick become the only current card.
            CachedTarotCard currentTaroCard = GetCurrentCard();

            currentTaroCard.ChangeCardCurrentState(false);
            AnimateCardMovement(currentTaroCard, animationDuration);

            await UniTask.Delay(TimeSpan.FromSeconds(0.35f));

            m_viewModel.TipButton.gameObject.transform.DOPunchScale(Vector3.one * 0.3f, 0.3f, 5, 1f);
            
            await UniTask.Delay(TimeSpan.FromSeconds(0.15f));
            
            // Last() throws on an empty list. So the board must still hold at least one unused
            // card when this flow runs.
            activeTaroCards.Last().Element.SwitchContentView(false);

            // No card changes its used flag during this flow, so this gives the same set of cards,
            // now used to rebuild the rows.
            activeTaroCards = m_cachedCards.FindAll(it => it.IsCardUsed == false);
            
            SetUpCurrentBoard(activeTaroCards);

            if (activeTaroCards.Count > 1)
            {
                await UniTask.DelayFrame(1);
                AnimateAllActiveCardsMoveTo(CardMoveDestination.Deck, true).Forget();
            }
            
            m_rewardAddToTipAction?.Invoke();
            // Cleared after invoking so each queued tip is added only once.
            m_rewardAddToTipAction = null;
            
            currentTaroCard.Element.MarkResolvedCard();
            
            if(activeTaroCards.Count > 1)
                AnimateAllActiveCardsMoveTo(CardMoveDestination.Board, false).Forget();

            foreach (var taroCachedCard in m_cachedCards)
            {
                taroCachedCard.Element.SwitchContentView(false);
            }

            // Raised before StartWindowFlow so that its SetupCrystalPrice shows the next tier.
            _cardOpenedCount++;
            
            StartWindowFlow(false).Forget();
        }

        private void ChangeCardViewStatusForAll(
            List<CachedTarotCard> cards,
            TaroCardViewStatus status,
            bool withAnimation
        )
        {
            foreach (var card in cards)
            {
                card.Element.ChangeCardViewStatus(status, withAnimation);
            }
        }

        private CachedTarotCard GetCurrentCard()
        {
            return m_cachedCards.Find(it => it.IsCurrentCard);
        }

        /// <summary>
        /// Starts three tweens with the same duration that run together: move to
        /// ParticleEndFlyPosition, rotate, and shrink to 0.2 scale. The card's content is hidden
        /// when the scale tween completes.
        /// </summary>
        private void AnimateCardMovement(CachedTarotCard card, float animationDuration)
        {
            card.Element.CardRect
                .DOMove(m_viewModel.ParticleEndFlyPosition.position, animationDuration, false)
                .SetAutoKill(true);

            card.Element.CardRect
                .DORotate(new Vector3(0, 0, -1800), animationDuration, RotateMode.Fast)
                .SetAutoKill(true);

            card.Element.CardRect
                .DOScale(Vector3.one * 0.2f, animationDuration)
                .SetAutoKill(true)
                .OnComplete(() =>
                {
                    card.Element.SwitchContentView(false);
                });
        }

        /// <summary>
        /// The watch-ad button stops taking raycasts only while ShowRewardedAD runs, and takes them
        /// again once that call returns. The price of the current tier is passed along. OnAdClosed
        /// fills two callback slots and acts only after a granted reward.
        /// </summary>
        private async UniTask TriggerAdAsync()
        {
            m_viewModel.WatchAdButton.image.raycastTarget = false;

            int priceToPay = GetCurrentPrice();
            
            Singleton<ApplicationContainer>.Instance.MotivationADSHolder.ShowRewardedAD(
                priceToPay,
                AdPlacementType.TaroPopup,
                OnRewardApplied,
                OnAdClosed,
                OnAdStarted,
                OnAdClosed,
                string.Empty
            );

            m_viewModel.WatchAdButton.image.raycastTarget = true;
        }

        /// <summary>
        /// Reports the deck controller's advertisement type to analytics when the ad starts.
        /// </summary>
        private void OnAdStarted()
        {
            DailyAdvertisementType adType = m_dailyRewardOfferController.TarotDeckController.GetDailyAdvertisementType();
            Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.TrackDailyRewardAdvertisementAdjust(adType);
        }

        /// <summary>
        /// Records that the reward was granted and hides the bottom buttons. The reward flow itself
        /// waits for the ad to close.
        /// </summary>
        private void OnRewardApplied()
        {
            m_adWatchConfirmed = true;
            
            ChangeBottomButtonsState(false);
            
            SwitchChooseACardLabel(true);
        }
        
        /// <summary>
        /// The flag is cleared before the flow starts, so a second close callback for the same ad
        /// does nothing.
        /// </summary>
        private void OnAdClosed()
        {
            if (m_adWatchConfirmed)
            {
                m_adWatchConfirmed = false;
                StartRewardFlow().Forget();
            }
        }

        /// <summary>
        /// Tutorial path. It completes the tutorial trigger and hides the buttons, then runs the
        /// same reward flow as an ad with no ad and no price.
        /// </summary>
        public void OnTutorialAdButtonClick()
        {
            m_viewModel.TutorialWatchButton.interactable = false;
            
            m_eventHolder.TutorialTriggered(TutorialTriggerType.Complete, m_globalConst.DAILY_TAROT_TUTORIAL_KEY);
            
            Singleton<ApplicationContainer>.Instance.UIController.SwitchWindowFadeState(true);
            
            ChangeBottomButtonsState(false);
            
            SwitchChooseACardLabel(true);
            
            StartRewardFlow().Forget();
        }

        /// <summary>
        /// While the tutorial key is missing, the watch-ad button is hidden, Get is not
        /// interactable and the tutorial button shows instead. When showing the buttons with all 8
        /// cards collected, the watch-ad button is hidden too. Showing them also fades the holder
        /// in from alpha 0 over 0.8 s.
        /// </summary>
        private void ChangeBottomButtonsState(bool isActive)
        {
            m_viewModel.WatchAdButton.gameObject.SetActive(!HasTutorialToPlay());

            bool canGetReward = !HasTutorialToPlay();
            
            m_viewModel.GetRewardButton.interactable = canGetReward;

            if (isActive)
            {
                if (m_dailyRewardOfferController.TarotDeckController.CollectedCards.Count >= TOTAL_CARDS_COUNT)
                {
                    m_viewModel.WatchAdButton.gameObject.SetActive(false);
                }
            }
            
            m_viewModel.TutorialWatchButton.gameObject.SetActive(HasTutorialToPlay());
            
            m_viewModel.ButtonsHolder.SetActive(isActive);

            if (isActive)
            {
                m_viewModel.ButtonsFade.alpha = 0;
                m_viewModel.ButtonsFade.DOFade(1, 0.8f);
            }
        }

        /// <summary>
        /// Showing the label starts its pulse. Hiding it ends the running pulse before the object
        /// is deactivated.
        /// </summary>
        private void SwitchChooseACardLabel(bool isActive)
        {
            if (isActive)
            {
                m_viewModel.ChooseACardAnimator.gameObject.SetActive(true);
                m_viewModel.ChooseACardAnimator.PlayScalePulseAnimation();
            }
            else
            {
                m_viewModel.ChooseACardAnimator.EndCurrentRoutine();
                m_viewModel.ChooseACardAnimator.gameObject.SetActive(false);
            }
        }

        private void InitializeGetButtonLocalization()
        {
            m_localizedGetText = LocalizationManager.GetTranslation("common/get_label");
        }

        /// <summary>
        /// Example: with 3 cards collected the label reads "&lt;localized get&gt; 3/8".
        /// </summary>
        private void UpdateGetText()
        {
            int currentCount = m_dailyRewardOfferController.TarotDeckController.CollectedCards.Count;
            
            m_viewModel.GetRewardText.text = $"{m_localizedGetText} {currentCount}/{TOTAL_CARDS_COUNT}";
        }

        /// <summary>
        /// Creates one tip element under TipElementParent per resolved pick.
        /// </summary>
        private void AddNewTip(Sprite sprite, string text)
        {
            TaroTipElement tipElement = 
                UnityEngine.Object.Instantiate(m_viewModel.TipElementPrefab, m_viewModel.TipElementParent);
            
            tipElement.Initialize(sprite, text);
            m_cachedTips.Add(tipElement);
        }

        /// <summary>
        /// Ignored while no tips exist or one is already shown. Each accepted click gets a new
        /// cancellation source for ActivateTip.
        /// </summary>
        public void OnTipButtonClick()
        {
            bool hasTips = m_cachedTips.Count > 0;

            if (hasTips == false)
                return;

            if (m_isTipActive)
                return;

            m_isTipActive = true;

            m_tipCTS = new CancellationTokenSource();

            ActivateTip(m_tipCTS.Token).Forget();
        }

        /// <summary>
        /// The tip is hidden and its flag cleared only while the window is present and active in
        /// the hierarchy. Cancelling the token ends ActivateTip's delay, so its own hide step does
        /// not run.
        /// </summary>
        private void StopCurrentTip()
        {
            if (m_isTipActive == false)
                return;

            if (m_viewModel.ThisWindow != null
                && m_viewModel.ThisWindow.gameObject.activeInHierarchy)
            {
                m_viewModel.TipObject.SetActive(false);
                m_isTipActive = false;
            }

            m_tipCTS?.Cancel();
        }

        /// <summary>
        /// Shows the tip for TipOpenDuration seconds, then hides it if the window is still active.
        /// If the delay is cancelled, the rest of the method is skipped.
        /// </summary>
        private async UniTask ActivateTip(CancellationToken token)
        {
            m_viewModel.TipObject.SetActive(true);
            await UniTask.Delay(TimeSpan.FromSeconds(m_viewModel.TipOpenDuration), false, PlayerLoopTiming.Update, token);

            if (m_viewModel.ThisWindow != null
                && m_viewModel.ThisWindow.gameObject.activeInHierarchy)
            {
                m_viewModel.TipObject.SetActive(false);
                m_isTipActive = false;
            }
        }
        
        /// <summary>
        /// Only runs while the tutorial is pending. The tutorial button stays non-interactable
        /// during the 0.65 s wait and is enabled again by HandleTutorialStart.
        /// </summary>
        private async UniTask TryCheckTutorial()
        {
            if(HasTutorialToPlay() == false)
                return;
            
            m_viewModel.TutorialWatchButton.interactable = false;
            
            await UniTask.Delay(TimeSpan.FromSeconds(TutorialDelayDuration));
            
            HandleTutorialStart();
        }
        
        /// <summary>
        /// The tutorial counts as pending for as long as its key is absent from game state.
        /// </summary>
        private bool HasTutorialToPlay()
        {
            return m_dataBaseHolder.GameState.HasKey(m_globalConst.DAILY_TAROT_TUTORIAL_KEY) == false;
        }
        
        /// <summary>
        /// Fires the tutorial start trigger and shows the bottom buttons. With the key still
        /// absent, this shows the tutorial button in place of the watch-ad button, and only then is
        /// it made interactable.
        /// </summary>
        private void HandleTutorialStart()
        {
            Singleton<ApplicationContainer>.Instance.UIController.SwitchWindowFadeState(false);
            
            m_eventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConst.DAILY_TAROT_TUTORIAL_KEY);

            SwitchChooseACardLabel(false);
            ChangeBottomButtonsState(true);
            
            m_viewModel.TutorialWatchButton.interactable = true;
        }
    }
}
