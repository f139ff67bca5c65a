/*
 * Each frame, this service picks up items that the shared MatchItemsDataModel marks as matched and
 * plays their match animation with DOTween. Tick sends the work to one of three paths by level
 * type: memories cards, card-spot cards, or ordinary level items for the player and, in bot mode,
 * for the bot. Items flagged IsMove are skipped, so a batch that is still in flight is not
 * animated again. The pending list is cleared only when a confirming callback runs, or at once on
 * the card-spot path. Scoring events, panel updates and the one-time win or lose window are raised
 * from the tween callbacks, so they run when the animations reach those steps.
 */
using Assets.Scripts.Core.NewLevels.Items;
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.Application;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.Core.NewLevels.GameLogicTools
{
    /// <summary>
    /// Zenject calls Tick on every frame. All state lives in the fields below, and the players'
    /// matches and the bot's matches share these fields.
    /// </summary>
    public class MatchItemService : ITickable
    {
        /// <summary>
        /// Pause in seconds between the two moves of a correct item's sequence, used only on
        /// association levels. It leaves time to see the sprite swapped by ApplyMathItem while the
        /// item is at the centre.
        /// </summary>
        private const float ASSOCIATIONS_MATCH_DELAY = 0.2f;
        private MatchItemsDataModel m_matchItemsDataModel;
        private LevelDataModel m_levelDataModel;
        private WordSiluetLevelService m_wordSiluetLevelService;
        private RandomPosForItemService m_randomPosForItemService;
        private TutorialLevelHandler m_tutorialLevelHendler;
        private CardSpotServiceModel m_cardSpotServiceModel;
        private AssociativSeriesDataModel m_associativSeriesDataModel;
        /// <summary>
        /// Set again on every MatchItems call: 0.2 on association levels, otherwise 0.
        /// </summary>
        private float m_delayBetweenMatchSequence;
        /// <summary>
        /// Duration in seconds of every rotate, scale and move tween in this class.
        /// </summary>
        private float m_speedMoveToCentrAndRotate = 0.3f;
        /// <summary>
        /// Sorting order given to an item while it animates. MatchCards sets the target card back
        /// to 0 once its move ends.
        /// </summary>
        private int m_sortingOrder = 14;
        /// <summary>
        /// One-way latch. After a win or lose event is raised, ShowLevelCompleteIfNeeded does
        /// nothing more for the life of this instance.
        /// </summary>
        private bool m_isShowLevelComplit;
        /// <summary>
        /// Set to false at the start of every MatchItems call that finds items, and set to true by
        /// the first ConfirmVisualMatch. Once ConfirmVisualMatch clears the list, MatchItems
        /// returns early and no longer resets it, so later callbacks from the same batch skip the
        /// level-complete check.
        /// </summary>
        private bool m_isCompliteAnim;

        public MatchItemService(MatchItemsDataModel matchItemsDataModel,
            LevelDataModel levelDataModel, WordSiluetLevelService wordSiluetLevelService,
            RandomPosForItemService randomPosForItemService, CardSpotServiceModel cardSpotServiceModel,
            TutorialLevelHandler tutorialLevelHandler, AssociativSeriesDataModel associativSeriesDataModel)
        {
            m_matchItemsDataModel = matchItemsDataModel;
            m_wordSiluetLevelService = wordSiluetLevelService;
            m_levelDataModel = levelDataModel;
            m_randomPosForItemService = randomPosForItemService;
            m_cardSpotServiceModel = cardSpotServiceModel;
            m_tutorialLevelHendler = tutorialLevelHandler;
            m_associativSeriesDataModel = associativSeriesDataModel;
        }

        /// <summary>
        /// On memories levels only LevelCards is checked. Otherwise the player's list is handled
        /// first, then the bot's list, but only when the level has a bot.
        /// </summary>
        public void Tick()
        {
            if (m_levelDataModel.IsMemories)
            {
                MatchMemoriesCards(m_matchItemsDataModel.LevelCards);
            }
            else
            {
                MatchItems(m_matchItemsDataModel.LevelItems, false);

                if (m_levelDataModel.IsBot)
                    MatchItems(m_matchItemsDataModel.LevelItemBot, true);
            }
        }

        /// <summary>
        /// Tick calls this on every frame while levelItems is non-empty, so each run starts only
        /// the items whose IsMove is still false. Card-spot levels are handed off entirely to
        /// MatchCards.
        /// </summary>
        private void MatchItems(List<LevelItem> levelItems, bool IsBot)
        {
            if (levelItems.Count == 0)
                return;

            if (m_levelDataModel.IsCardspot)
            {
                MatchCards(levelItems, IsBot);
                return;
            }

            if (m_levelDataModel.IsAssociation)
                m_delayBetweenMatchSequence = ASSOCIATIONS_MATCH_DELAY;
            else
                m_delayBetweenMatchSequence = 0;

            // count numbers the items started in this call, and confrimCount numbers only the
            // correct items among them. Both are locals, so they start again at zero on every
            // call.
            int count = 0;
            int confrimCount = 0;
            m_isCompliteAnim = false;

            // This state change and event run on every call that finds items, which means once per
            // frame until a callback clears the list.
            if (m_levelDataModel.IsAssociativeSerie || m_levelDataModel.IsAssociativeSeriesTriple)
            {
                m_associativSeriesDataModel.CurrentState = AssociativSeriesDataModel.State.Match;
                ApplicationContainer.Instance.EventHolder.OnDisdoseAssociativeSerie();
            }
            
            for (int i = 0; i < levelItems.Count; i++)
            {
                // Without this guard, the frames that pass before the list is cleared would
                // restart the tweens on items already in flight.
                if (!levelItems[i].IsMove)
                {
                    levelItems[i].transform.DORotate(Vector3.zero,
                    m_speedMoveToCentrAndRotate, RotateMode.Fast);

                    if (!levelItems[i].InPanel)
                        levelItems[i].transform.DOScale(levelItems[i].Scale, m_speedMoveToCentrAndRotate);

                    // Outside halves and trainHalf levels, every item after the first one not in
                    // the panel is marked hidden. For example, with two correct items off the
                    // panel, the first flies on to the target, while ApplyMathItem snaps the
                    // second to the target and deactivates it at the centre.
                    if (m_levelDataModel.TypeLevel != "halves" && m_levelDataModel.TypeLevel != "trainHalf")
                        if (count > 0 && !levelItems[i].InPanel)
                            levelItems[i].IsHide = true;


                    count++;

                    Sprite tempSprite = null;
                    string tempString = string.Empty;

                    // The target position and the word/silhouette index are read now and captured
                    // by the callbacks below, so the callbacks use the values from match time
                    // rather than from when the tween ends.
                    Vector3 tempPos = GetPos(IsBot, levelItems[i]);
                    int tempIndex = m_wordSiluetLevelService.Index;
                    levelItems[i].PivotoCentr();

                    // If ChangeItemInPanel or ChangeItemInPanelSiluets returns an empty or null
                    // value, ConfirmVisualMatch fetches the value again by index.
                    if (m_levelDataModel.IsWord)
                    {
                        if (tempIndex >= 0)
                        {
                            tempString = m_wordSiluetLevelService.ChangeItemInPanel();
                        }
                    }
                    else if (m_levelDataModel.IsSiluets)
                    {
                        if (tempIndex >= 0)
                        {
                            tempSprite = m_wordSiluetLevelService.ChangeItemInPanelSiluets();
                        }
                    }

                    // A wrong item flies straight to its target. It is then deactivated unless it
                    // sits in the panel, and it gets no score, sound or confirm.
                    if (!levelItems[i].IsTrue)
                    {
                        Sequence s = DOTween.Sequence();
                        // The callback captures this per-item local rather than reading
                        // levelItems[i]. C#'s for-loop variable i is one variable shared by all
                        // iterations, so it would have moved past the item by the time the
                        // callback runs.
                        var tempItem = levelItems[i];

                        s.Append(levelItems[i].transform.DOLocalMove(
                            new Vector3(tempPos.x, tempPos.y, tempPos.z), m_speedMoveToCentrAndRotate));
                        s.AppendCallback(() =>
                        {
                            if (tempItem.InPanel == false)
                                tempItem.gameObject.SetActive(false);
                        });

                        levelItems[i].IsMove = true;
                    }
                    else
                    {
                        float tempFillSprite = m_wordSiluetLevelService.FillSprite;
                        // The pair counter in the in-game panel updates as soon as the sequence is
                        // built, before any animation plays.
                        ApplicationContainer.Instance.EventHolder.OnChangePairInIngamePanel(m_levelDataModel.TurnCount);
                        // The correct-item sequence: move to the centre, apply the match effects,
                        // wait the association delay, move to the target, then disable items and
                        // confirm.
                        Sequence s = DOTween.Sequence();
                        LevelItem tempLevelItem = levelItems[i];
                        s.Append(tempLevelItem.transform.DOLocalMove(
                           new Vector3(0, 0, -100), m_speedMoveToCentrAndRotate));
                        s.AppendCallback(() =>
                        {
                            ApplyMathItem(IsBot, tempLevelItem, tempPos);
                        });
                        s.AppendInterval(m_delayBetweenMatchSequence);
                        s.Append(tempLevelItem.transform.DOLocalMove(
                            new Vector3(tempPos.x, tempPos.y, tempPos.z), m_speedMoveToCentrAndRotate));
                        // This copy holds the item's rank among the correct items started in this
                        // call. On associative-series levels, only the first of them (rank 0)
                        // confirms, so the series panel advances once per batch.
                        int tempConfirmCount = confrimCount;
                        s.AppendCallback(() =>
                        {
                            DisableItem();

                            if (m_levelDataModel.IsAssociativeSerie || m_levelDataModel.IsAssociativeSeriesTriple)
                            {
                                if (tempConfirmCount == 0)
                                {
                                    ConfirmVisualMatch(levelItems, tempLevelItem, tempString, tempIndex, tempSprite);
                                }
                            }
                            else
                            {
                                ConfirmVisualMatch(levelItems, tempLevelItem, tempString, tempIndex, tempSprite);
                            }

                        });
                        confrimCount++;
                        levelItems[i].IsMove = true;
                    }
                }
            }
        }

        /// <summary>
        /// Deactivates every item in LevelItemsDisable. It runs at the end of each correct item's
        /// sequence, so the same items may be deactivated more than once.
        /// </summary>
        private void DisableItem()
        {
            foreach (var item in m_levelDataModel.LevelItemsDisable)
            {
                item.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Runs when a correct item reaches the centre. It raises the sort order, sends a hidden
        /// item to its target and deactivates it, and on association levels swaps the sprite to the
        /// texture picked by the item's ID. It then plays the pair sound and, in bot mode, raises
        /// the score event for whichever side made the match.
        /// </summary>
        private void ApplyMathItem(bool isBot, LevelItem item, Vector3 tempPos)
        {
            item.SetOrder(m_sortingOrder);

            if (item.IsHide)
            {
                item.SetPosition(tempPos);
                item.gameObject.SetActive(false);
            }

            if (m_levelDataModel.IsAssociation)
                item.SetSprite(m_levelDataModel.TexturesForAssociation[item.ID], true);

            ApplicationContainer.Instance.AudioController.PlaySound("ho/pair_find_1");

            if (m_levelDataModel.IsBot)
            {
                if (isBot)
                    ApplicationContainer.Instance.EventHolder.OnChangeBotScore(m_levelDataModel.BotTurnCount);
                else
                    ApplicationContainer.Instance.EventHolder.OnChangePlayerScore(m_levelDataModel.TurnCount);
            }
        }

        /// <summary>
        /// Clearing the shared list here ends the batch: from the next Tick on, MatchItems returns
        /// at its empty check.
        /// </summary>
        private void ConfirmVisualMatch(List<LevelItem> levelItems, LevelItem item, string tempString, int tempIndex, Sprite tempSprite)
        {
            levelItems.Clear();

            if (m_levelDataModel.IsWord)
            {
                if (tempIndex >= 0)
                {
                    // A value that was empty when the match started is looked up again by the
                    // captured index.
                    if (string.IsNullOrEmpty(tempString))
                        tempString = m_wordSiluetLevelService.CheckString(tempIndex);

                    ApplicationContainer.Instance.EventHolder.ChangeWordsPanel(tempString, tempIndex);
                }
            }
            else if (m_levelDataModel.IsSiluets)
            {
                if (tempIndex >= 0)
                {
                    if (tempSprite == null)
                    {
                        tempSprite = m_wordSiluetLevelService.ChekSprite(tempIndex);
                    }

                    ApplicationContainer.Instance.EventHolder.ChangeSiluetPanel(tempSprite, tempIndex, null, m_wordSiluetLevelService.FillSprite);
                }
            }
            else if (m_levelDataModel.IsAssociativeSerie)
            {
                m_wordSiluetLevelService.ChangeItemInPanelAssociativeSerie();

                // After the associative panel advances, an Index of -1 ends the series by moving
                // the state to NOP instead of playing the fill and plate animations.
                if (m_wordSiluetLevelService.Index != -1)
                {
                    ApplicationContainer.Instance.EventHolder.OnFillOneOddPanelImages();
                    ApplicationContainer.Instance.EventHolder.OnPlayCorrectOneOddPlateAnimation();
                }
                else
                {
                    m_associativSeriesDataModel.CurrentState = AssociativSeriesDataModel.State.NOP;
                }
            }

            // Only the first confirm of a batch goes on to the level-complete check. Panel updates
            // above still run for each confirm.
            if (m_isCompliteAnim)
                return;

            m_isCompliteAnim = true;

            ShowLevelCompleteIfNeeded();
        }

        /// <summary>
        /// Win is checked before loss. If neither holds, the latch stays open and later matches
        /// check again.
        /// </summary>
        private void ShowLevelCompleteIfNeeded()
        {
            if (m_isShowLevelComplit)
                return;

            if (m_levelDataModel.IsWin)
            {
                m_isShowLevelComplit = true;

                if (m_levelDataModel.IsCycledLevel)
                    ApplicationContainer.Instance.EventHolder.OnShowCycledLevelCompleteWindow(m_levelDataModel.LevelData, m_levelDataModel.CurrentModel);
                else
                {
                    ApplicationContainer.Instance.EventHolder.OnShowLevelCompleteWindow(m_levelDataModel.LevelData, m_levelDataModel.CurrentModel);
                }
            }
            else if (m_levelDataModel.IsLost)
            {
                m_isShowLevelComplit = true;

                var levelModel = m_levelDataModel.CurrentModel;
                // In that case the lose event receives the model for LevelNumber from
                // LevelDataController, not the current model.
                if (m_levelDataModel.IsOneHitLevel)
                {
                    // After the player loses on the One Hit Level, level characteristics display the data of the last regular level.
                    levelModel = ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLevelModel(m_levelDataModel.LevelNumber);
                }

                ApplicationContainer.Instance.EventHolder.OnLevelLoseComplete(m_levelDataModel.LevelData, levelModel);
            }
        }

        /// <summary>
        /// Each card is animated in two chained steps: scale to one while moving to the centre,
        /// then move to the target. IsMove is set at once on both the card and its Item, so Tick
        /// does not start the card again while the list is still filled.
        /// </summary>
        private void MatchMemoriesCards(List<MemoriesCard> levelCards)
        {
            if (levelCards.Count == 0)
                return;

            foreach (var card in levelCards)
            {
                if (!card.IsMove)
                {
                    card.transform.DOScale(Vector3.one, m_speedMoveToCentrAndRotate);

                    card.transform.DOLocalMove(
                        new Vector3(0, 0, -100), m_speedMoveToCentrAndRotate)
                        .OnComplete(() =>
                        {

                            // The target is read only when the first move finishes, so it reflects
                            // the word/silhouette index at that moment.
                            Vector3 temPos = GetPos(false);

                            card.transform.DOLocalMove(
                               new Vector3(temPos.x, temPos.y, temPos.z), m_speedMoveToCentrAndRotate)
                               .OnComplete(() =>
                               {
                                   ApplicationContainer.Instance.EventHolder.OnChangePairInIngamePanel(m_levelDataModel.TurnCount);
                                   // This final callback runs once per card. So the list is
                                   // cleared, and ChangePanel and the pair event run, once for
                                   // each card. The win or lose window is still raised at most
                                   // once.
                                   levelCards.Clear();
                                   card.gameObject.SetActive(false);

                                   ChangePanel();

                                   ShowLevelCompleteIfNeeded();
                               });
                        });

                    card.IsMove = true;
                    card.Item.IsMove = true;
                }
            }
        }

        /// <summary>
        /// Freezes the card spot and records whose match this is. With two or more items, the first
        /// two are sorted by world x. The player's right card moves onto the left card, and the
        /// bot's left card moves onto the right card. With a single item, the turn is treated as a
        /// skipped card and scored at once with no animation.
        /// </summary>
        private void MatchCards(List<LevelItem> levelItems, bool IsBot)
        {
            if (levelItems.Count == 0)
                return;

            m_cardSpotServiceModel.IsBotMatch = IsBot;
            m_cardSpotServiceModel.IsFreez = true;
            ApplicationContainer.Instance.EventHolder.OnItemMatch(0);

            LevelItem targetItem;

            if (levelItems.Count > 1)
            {
                // Example: item 0 at x = 3 and item 1 at x = -1 give left index 1 and right index
                // 0. For the player, item 0 then moves onto item 1. Equal x values make item 0 the
                // left card.
                int leftLetterIndex = levelItems[0].transform.position.x > levelItems[1].transform.position.x ? 1 : 0;
                int rightLetterIdex = leftLetterIndex == 0 ? 1 : 0;

                LevelItem tempLeftItem = levelItems[leftLetterIndex];
                LevelItem tempRigthItem = levelItems[rightLetterIdex];

                targetItem = IsBot ? tempLeftItem : tempRigthItem;
                LevelItem sourceItem = IsBot ? tempRigthItem : tempLeftItem;

                targetItem.SetOrder(m_sortingOrder);

                targetItem.IsMove = true;
                targetItem.IsHide = true;
                sourceItem.IsMove = true;
                sourceItem.IsHide = true;


                // This call is made only for the player's matches, and only when a right card is
                // stored.
                if (m_cardSpotServiceModel.TempRightCart != null && !IsBot)
                    m_cardSpotServiceModel.TempRightCart.LockUnlockCard(false);


                var seq = DOTween.Sequence();

                seq.Append(targetItem.transform.DORotate(Vector3.zero, m_speedMoveToCentrAndRotate, RotateMode.Fast));
                seq.Join(targetItem.transform.DOMove(sourceItem.transform.position, m_speedMoveToCentrAndRotate));
                seq.AppendCallback(() =>
                {
                    targetItem.SetOrder(0);
                    // The Match state is set only after the move finishes. On the single-item
                    // path, ScipCard is set before scoring.
                    m_cardSpotServiceModel.CurrentState = CardSpotServiceModel.State.Match;
                    OnMatchCards(targetItem, IsBot);
                 });

                seq.Play();
            }
            else
            {
                m_cardSpotServiceModel.CurrentState = CardSpotServiceModel.State.ScipCard;

                OnMatchCards(null, IsBot);
            }

            // Unlike MatchItems, the list is cleared right away, before the tween has played.
            // Later Ticks return early, and the IsMove flags are only marked on the moved cards.
            levelItems.Clear();
        }

        /// <summary>
        /// Shared ending of both card-spot outcomes: score for the side that moved, update the pair
        /// counter, check for win or loss, then hide the moved card if there is one.
        /// </summary>
        private void OnMatchCards(LevelItem targetItem, bool IsBot)
        {
            if (m_levelDataModel.IsBot)
            {
                if (IsBot)
                    ApplicationContainer.Instance.EventHolder.OnChangeBotScore(m_levelDataModel.BotTurnCount);
                else
                    ApplicationContainer.Instance.EventHolder.OnChangePlayerScore(m_levelDataModel.TurnCount);
            }

            ApplicationContainer.Instance.EventHolder.OnChangePairInIngamePanel(m_levelDataModel.TurnCount);

            ShowLevelCompleteIfNeeded();
            
            if (targetItem != null)
            {
                targetItem.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Starts from the match-counter position. Word levels use the panel slot for the current
        /// index. On associative-series levels, a wrong item keeps its own position if it is in the
        /// panel, and is otherwise pushed just past the nearest screen border. Bot levels send
        /// items to the matching portrait. The early return below gives the same counter position
        /// as falling through.
        /// </summary>
        private Vector3 GetPos(bool IsBot, LevelItem levelItem = null)
        {
            Vector3 temPos = ApplicationContainer.Instance.UIController.MatchCounterPosition;

            if (m_levelDataModel.IsWord)
            {
                if (m_wordSiluetLevelService.Index >= 0)
                    temPos = ApplicationContainer.Instance.EventHolder.GetWordsItemPositions(m_wordSiluetLevelService.Index);
            }
            else if (m_levelDataModel.IsSiluets || m_levelDataModel.IsAssociativeSerie)
            {
                if (m_levelDataModel.IsAssociativeSerie && !levelItem.IsTrue)
                {
                    if (levelItem.InPanel)
                    {
                        temPos = levelItem.transform.localPosition;
                    }
                    else
                    {
                        temPos = GetScrinPos(levelItem);
                    }
                }
                else
                {
                    if (m_wordSiluetLevelService.Index >= 0)
                        return temPos;
                }
            }
            else if (m_levelDataModel.IsBot)
            {
                if (IsBot)
                    temPos = ApplicationContainer.Instance.UIController.BotPortraitPosition;
                else
                    temPos = ApplicationContainer.Instance.UIController.PlayerPortraitPosition;
            }

            return temPos;
        }

        /// <summary>
        /// Used by the memories path to fill the next word or silhouette slot, passing the value
        /// the service returns together with its current Index.
        /// </summary>
        private void ChangePanel()
        {
            if (m_levelDataModel.IsWord)
                ApplicationContainer.Instance.EventHolder.ChangeWordsPanel(
                    m_wordSiluetLevelService.ChangeItemInPanel(),
                    m_wordSiluetLevelService.Index);
            else if (m_levelDataModel.IsSiluets)
                ApplicationContainer.Instance.EventHolder.ChangeSiluetPanel(
                   m_wordSiluetLevelService.ChangeItemInPanelSiluets(), m_wordSiluetLevelService.Index, null, m_wordSiluetLevelService.FillSprite);
        }

        /// <summary>
        /// Picks the nearest of the left, top and right borders from LevelBorderDataModel and
        /// returns a point 2 units beyond it, keeping the item's z. The bottom border is not
        /// considered. Ties go to the border checked first. Example: an item at (1, 0) with MinX
        /// -5, MaxX 5 and MaxY 4 is 6 from the left border, 4 from the top and 4 from the right.
        /// Top replaces left, right does not beat top, so the result is (1, 6).
        /// </summary>
        Vector3 GetScrinPos(LevelItem levelItem)
        {
            Vector2 leftPos = new Vector2(m_randomPosForItemService.LevelBorderDataModel.MinX, levelItem.transform.localPosition.y); // left
            Vector2 topPoprint = new Vector2(levelItem.transform.localPosition.x, m_randomPosForItemService.LevelBorderDataModel.MaxY); // top
            Vector2 rightpos = new Vector2(m_randomPosForItemService.LevelBorderDataModel.MaxX, levelItem.transform.localPosition.y); // right

            Vector3 newPos = new Vector3(leftPos.x - 2f, leftPos.y, levelItem.transform.localPosition.z);

            float temDistens = Vector2.Distance(levelItem.transform.localPosition, leftPos); // случай если сторона левая минимальная
            if (Vector2.Distance(levelItem.transform.localPosition, topPoprint) < temDistens) // tpp
            {
                temDistens = Vector2.Distance(levelItem.transform.localPosition, topPoprint);
                newPos = new Vector3(topPoprint.x, topPoprint.y + 2f, levelItem.transform.localPosition.z);
            }
            if (Vector2.Distance(levelItem.transform.localPosition, rightpos) < temDistens) // right
            {
                temDistens = Vector2.Distance(levelItem.transform.localPosition, rightpos);
                newPos = new Vector3(rightpos.x + 2f, rightpos.y, levelItem.transform.localPosition.z);
            }
            
            return newPos;
        }
    }
}
