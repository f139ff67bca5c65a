/*
 * Each frame, Zenject's Tick checks the shared selection lists and resolves any that form a match:
 * the player's item picks, the bot's item picks when the level has a bot, and the memory-card
 * picks when the level uses cards. A complete set is moved out of the playable pool into the
 * matched-items model, turn counters and events are updated, and the other side's overlapping
 * selection is cleared. The level-mode flags on LevelDataModel change both the match rule and the
 * cleanup. The player's armed wildcard lets an incomplete selection count as a match by filling in
 * the rest of the set.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.NewLevels.Items;
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.Application;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.Core.NewLevels.GameLogicTools
{
    /// <summary>
    /// Holds no state of its own. Every decision is read from the injected models, and the
    /// selection lists it is given are changed in place.
    /// </summary>
    public class CheckMatchItemService : ITickable
    {
        private readonly ActiveItemDataModel m_activeItemDataModel;
        private readonly ActiveCardDataModel m_activeCardDataModel;
        private readonly LevelDataModel m_levelDataModel;
        private readonly MatchItemsDataModel m_matchItemsDataModel;
        private readonly BotDataModel m_botDataModel;
        private readonly WordSiluetLevelService m_wordSiluetService;
        private readonly TutorialLevelHandler m_tutorialLevelHandler;
        private readonly CardSpotServiceModel m_cardSpotServiceModel;
        private readonly LevelBoostService m_levelBoostService;

        public CheckMatchItemService(ActiveItemDataModel activeItemDataModel, ActiveCardDataModel activeCardDataModel, LevelDataModel levelDataModel,
            MatchItemsDataModel matchItemsDataModel, WordSiluetLevelService wordSiluetLevelService, TutorialLevelHandler tutorialLevelHandler,
            BotDataModel botDataModel, CardSpotServiceModel cardSpotServiceModel, LevelBoostService levelBoostService)
        {
            m_activeItemDataModel = activeItemDataModel;
            m_activeCardDataModel = activeCardDataModel;
            m_levelDataModel = levelDataModel;
            m_matchItemsDataModel = matchItemsDataModel;
            m_wordSiluetService = wordSiluetLevelService;
            m_tutorialLevelHandler = tutorialLevelHandler;
            m_botDataModel = botDataModel;
            m_cardSpotServiceModel = cardSpotServiceModel;
            m_levelBoostService = levelBoostService;
        }

        public void Tick()
        {
            // The player is checked before the bot. If both complete the same set in one frame,
            // the player's match clears the bot's overlapping picks first.
            CheckMatch(m_activeItemDataModel.ActiveItems, false);

            if (m_levelDataModel.IsBot)
                CheckMatch(m_activeItemDataModel.ActiveItemBot, true);

            if (m_levelDataModel.IsMemories)
                CheckMatch(m_activeCardDataModel.ActiveCards);
        }


        /// <summary>
        /// levelItems is the live selection list, either ActiveItems or ActiveItemBot, and it is
        /// cleared in place on a match. A selection that does not match is left untouched so that
        /// clicks can keep adding to it.
        /// </summary>
        private void CheckMatch(List<LevelItem> levelItems, bool isBot)
        {
            // With the player's wildcard armed, a single picked item is enough to attempt a match.
            // Otherwise at least two are needed.
            int minItemAmount = m_levelBoostService.IsWildCardClicked ? 1 : 2;
            
            if (levelItems.Count < minItemAmount)
                return;

            // The bot can never match with one item, even while the player's wildcard is armed.
            if (isBot && levelItems.Count == 1)
                return;

            // Collects every board item whose absolute ID equals the first pick's ID, so a pick
            // with ID 5 gathers items with ID 5 and -5. A first pick with ID -1 yields an empty
            // list.
            List<LevelItem> tempItems = m_levelDataModel.LevelItems.FindAll(item => levelItems[0].ID != -1 && Mathf.Abs(item.ID) == levelItems[0].ID);
            if (m_levelDataModel.IsAssociativeSerie)
            {
                // In associative series the whole ID set must be selected first, unless the
                // player has the wildcard armed.
                if (tempItems.Count != levelItems.Count && !(m_levelBoostService.IsWildCardClicked && !isBot))
                {
                    return;
                }
                // From here on, the set is the first pick's whole Group rather than its ID.
                tempItems = m_levelDataModel.LevelItems.FindAll(item => item.Group == levelItems[0].Group);
                
                // A false group is rejected and the selection dropped, but the player's wildcard
                // overrides that and completes the group anyway.
                if (levelItems[0].IsTrue || (m_levelBoostService.IsWildCardClicked && !isBot))
                {
                    for (int i = 0; i < tempItems.Count; i++)
                    {
                        if (!levelItems.Contains(tempItems[i]))
                            levelItems.Add(tempItems[i]);
                    }
                }
                else if (!(m_levelBoostService.IsWildCardClicked && !isBot))
                {
                    // A false group is reported to the silhouette service by ID before the picks
                    // are dropped.
                    m_wordSiluetService.ChangeEnableFalseItem(levelItems[0].ID);
                    levelItems.Clear();
                    return;
                }
            }

            if (m_levelDataModel.IsBigSmall)
            {
                // In big/small mode a set of four on the board has one small and one big element
                // removed from the comparison set, leaving two when both are present. Only two
                // picks then complete it, and FillSprite is set to 0.5 instead of 1.
                if (tempItems.Count == 4)
                {
                    if (m_levelDataModel.EnableItem.Count > 0)
                    {
                        m_wordSiluetService.FillSprite = 0.5f;
                    }

                    LevelItem smallItem = tempItems.Find(it => it.Type == (int)ElementType.HoElementSmol);
                    LevelItem bigItem = tempItems.Find(it => it.Type == (int)ElementType.HoElementBig);
                    
                    tempItems.Remove(smallItem);
                    tempItems.Remove(bigItem);
                }
                else
                {
                    if (m_levelDataModel.EnableItem.Count > 0)
                    {
                        m_wordSiluetService.FillSprite = 1f;
                    }
                }
            }
            
            if (m_levelBoostService.IsWildCardClicked && !isBot)
            {
                if (m_levelDataModel.IsTransform)
                {
                    // Items are force-transformed before the ID set is gathered again, so the
                    // comparison uses the items as they are after the transform.
                    ApplicationContainer.Instance.EventHolder.OnForceItemsTransform(levelItems[0].ID);
                    tempItems = m_levelDataModel.LevelItems.FindAll(item => levelItems[0].ID != -1 &&
                                                                            Mathf.Abs(item.ID) == levelItems[0].ID);
                }
                
                if (m_levelDataModel.IsCardspot)
                {
                    for (int i = 0; i < levelItems.Count; i++)
                    {
                        levelItems[i].InActiveItem();
                    }

                    // The selection is replaced by a new list of matching items from the cards.
                    // The later Clear therefore empties that new list, which is why ActiveItems is
                    // cleared explicitly here.
                    levelItems = GeneratMatchForCardSpot(levelItems[0]);

                    m_activeItemDataModel.ActiveItems.Clear();
                }
                else if (m_levelDataModel.IsBigSmall)
                {
                    // In big/small mode the wildcard adds just one item of the other element type,
                    // making a pair.
                    var newItem = tempItems.Find(it => it.Type != levelItems[0].Type);
                    
                    if(newItem != null)
                        levelItems.Add(newItem);
                }
                else
                {
                    for (int i = 0; i < tempItems.Count; i++)
                    {
                        if (!levelItems.Contains(tempItems[i]))
                            levelItems.Add(tempItems[i]);
                    }
                }
            }

            // Card-spot mode accepts a selection no larger than the set, while other modes need
            // the exact count. For example, with three ID-5 items on the board, two picks fail
            // outside card-spot mode and pass inside it. A player wildcard always passes.
            if (
                (m_levelDataModel.IsCardspot ? tempItems.Count >= levelItems.Count : tempItems.Count == levelItems.Count)
                || (m_levelBoostService.IsWildCardClicked && !isBot))
            {
                
                if (m_levelDataModel.IsCardspot)
                {
                    ApplicationContainer.Instance.EventHolder.OnCardsMatchComplete();
                }
                
                if (isBot)
                {
                    // A bot match counts a bot turn, and in card-spot mode it wipes the player's
                    // picks and matched list.
                    m_levelDataModel.BotTurnCount++;
                    if (m_levelDataModel.IsCardspot)
                    {
                        m_activeItemDataModel.ActiveItems.Clear();
                        m_matchItemsDataModel.LevelItems.Clear();
                    }

                    if (m_levelDataModel.IsBigSmall)
                    {
                        m_botDataModel.TargetBotItem.Clear();
                    }
                }
                else
                {
                   
                    m_levelDataModel.TurnCount++;
                    ApplicationContainer.Instance.EventHolder.OnPlayerMakeTurn(m_levelDataModel);
                    
                    if (m_levelDataModel.IsCardspot)
                    {
                        m_activeItemDataModel.ActiveItemBot.Clear();
                        m_matchItemsDataModel.LevelItemBot.Clear();
                        m_botDataModel.TargetBotItem.Clear();
                    }
                    else
                    {
                        // Outside card-spot and big/small modes, the bot's picks and targets are
                        // dropped only if they chase the same ID the player just matched.
                        if(m_activeItemDataModel.ActiveItemBot.Find(it => it.ID == levelItems[0].ID) != null && !m_levelDataModel.IsBigSmall)
                            m_activeItemDataModel.ActiveItemBot.Clear();
                            
                        if (m_botDataModel.TargetBotItem.Find(it => it.ID == levelItems[0].ID) != null && !m_levelDataModel.IsBigSmall)
                            m_botDataModel.TargetBotItem.Clear();
                    }
                }

                // Combo timing starts only for player matches and only while max combo is not
                // active.
                if (!m_levelDataModel.IsActiveMaxCombo && !isBot)
                    m_levelDataModel.IsColculateTimForCombo = true;

                for (int i = 0; i < levelItems.Count; i++)
                {
                    // In staying mode, the last pick of a multi-item match stays on the board. It
                    // becomes draggable, is given ID -1 and order 0, and has its z reset to its
                    // spawn depth. All other picks are removed.
                    if (m_levelDataModel.IsStaying && i == levelItems.Count - 1 && levelItems.Count > 1)
                    {
                        levelItems[i].IsDrugeble = true;
                        levelItems[i].IsStaying = true;
                        levelItems[i].SetOrder(0);
                        levelItems[i].SetID(-1);
                        levelItems[i].InActiveItem();
                        levelItems[i].SetPosition(new Vector3(levelItems[i].transform.localPosition.x,
                            levelItems[i].transform.localPosition.y, levelItems[i].InitialSpawnPos.z));
                    }
                    else
                    {
                        // In card-spot mode, matched items are not moved to LevelItemsDisable and
                        // keep their colliders. They are only recorded as matched.
                        if (!m_levelDataModel.IsCardspot)
                        {
                            m_levelDataModel.LevelItems.Remove(levelItems[i]);
                            m_levelDataModel.LevelItemsDisable.Add(levelItems[i]);
                            levelItems[i].DisableCollider();
                            levelItems[i].InActiveItem();
                        }

                        if (isBot)
                        {
                            m_matchItemsDataModel.LevelItemBot.Add(levelItems[i]);
                        }
                        else
                        {
                            m_matchItemsDataModel.LevelItems.Add(levelItems[i]);
                        }
                    }
                }

                // This runs before the Clear below, because levelItems[0] is still needed here to
                // report the matched ID.
                if (m_levelDataModel.EnableItem.Count > 0)
                {
                    if (m_levelDataModel.IsAssociativeSerie)
                    {
                        m_wordSiluetService.ChangeEnableTrueItem(levelItems[0].ID);
                    }
                    else
                    {
                        m_wordSiluetService.ChangeEnableItem(levelItems[0].ID);
                    }
                }

                levelItems.Clear();
                if (!isBot)
                    m_levelBoostService.IncrimentWildCard();
                ApplicationContainer.Instance.EventHolder.OnSetHintBoostAnimationFinish();
            }

            // Runs after every check that reaches the match test, whether or not it matched.
            CheckTutorialStep();
        }

        /// <summary>
        /// Matches memory cards from the first card set in LevelMemoriesCards by ItemID. On a
        /// mismatch nothing changes here.
        /// </summary>
        private void CheckMatch(List<MemoriesCard> levelCards)
        {
            if (levelCards.Count < (m_levelBoostService.IsWildCardClicked ? 1 : 2))
                return;

            if (m_levelDataModel.LevelMemoriesCards.Count == 0)
                return;

            // All cards in the first set that share the first pick's ItemID.
            List<MemoriesCard> allDuplicate = m_levelDataModel.LevelMemoriesCards[0].FindAll(item => item.ItemID == levelCards[0].ItemID);
            
            bool isEquals = true;

            MemoriesCard stayCard = null;
            
            // With the wildcard armed, the selection is replaced by every duplicate of the first
            // pick. A second pick that is not one of them is kept aside and reselected afterwards.
            // A lone duplicate is listed twice, so the selection has two entries. isEquals stays
            // true, so a wildcard check always matches.
            if (m_levelBoostService.IsWildCardClicked)
            {
                if (levelCards.Count == 2)
                {
                    if (!allDuplicate.Contains(levelCards[1]))
                    {
                        stayCard = levelCards[1];
                    }
                }
                levelCards.Clear();
                levelCards.AddRange(allDuplicate);

                if (levelCards.Count == 1)
                {
                    levelCards.Add(levelCards[0]);
                }
            }
            else
            {
                int firstID = levelCards[0].ItemID;
                for (int i = 1; i < levelCards.Count; i++)
                {
                    if (levelCards[i].ItemID != firstID)
                    {
                        isEquals = false;
                        break;
                    }
                }
            }

            if (isEquals)
            {
                // Resetting TurnedCards reopens ClickCardService's limit of two turned cards.
                m_activeCardDataModel.TurnedCards = 0;
                m_levelDataModel.TurnCount++;
                ApplicationContainer.Instance.EventHolder.OnPlayerMakeTurn(m_levelDataModel);

                if (!m_levelDataModel.IsActiveMaxCombo)
                    m_levelDataModel.IsColculateTimForCombo = true;
                
                for (int i = 0; i < levelCards.Count; i++)
                {
                    levelCards[i].SetActive(false);
                    m_matchItemsDataModel.LevelCards.Add(levelCards[i]);
                    m_levelDataModel.LevelMemoriesCards[0].Remove(levelCards[i]);
                }

                levelCards.Clear();
                
                if (stayCard != null)
                {
                    // The card set aside under the wildcard becomes the new selection, ready for
                    // the next check.
                    levelCards.Add(stayCard);
                }
                
                m_levelBoostService.IncrimentWildCard();
                ApplicationContainer.Instance.EventHolder.OnSetHintBoostAnimationFinish();
            }
        }

        private void CheckTutorialStep()
        {
            m_tutorialLevelHandler.TutorialMatchStep();
        }

        /// <summary>
        /// Searches the combined items of two cards for the first ID that appears more than once,
        /// and returns every item with that ID. For example, IDs [3,7,9] and [4,7,2] return both 7
        /// items. With a bot the first two level cards are searched. Otherwise the last level card
        /// and UpCard are searched.
        /// </summary>
        private List<LevelItem> GeneratMatchForCardSpot(LevelItem levelItem)
        {
            List<LevelItem> tempItems = new List<LevelItem>();
            List<LevelItem> matchItems = new List<LevelItem>();

            if (m_levelDataModel.IsBot)
            {
                tempItems.AddRange(m_levelDataModel.LevelCards[0].Items);
                tempItems.AddRange(m_levelDataModel.LevelCards[1].Items);
                
                for (int i = 0; i < tempItems.Count; i++)
                {
                    List<LevelItem> tempList = tempItems.FindAll(it => it.ID == tempItems[i].ID);
                    if (tempList.Count > 1)
                    {
                        matchItems.AddRange(tempList);
                        break;
                    }
                }
            }
            else
            {
                tempItems.AddRange(m_levelDataModel.LevelCards[m_levelDataModel.LevelCards.Count - 1].Items);
                tempItems.AddRange(m_cardSpotServiceModel.UpCard.Items);
                
                for (int i = 0; i < tempItems.Count; i++)
                {
                    List<LevelItem> tempList = tempItems.FindAll(it => it.ID == tempItems[i].ID);
                    if (tempList.Count > 1)
                    {
                        matchItems.AddRange(tempList);
                        break;
                    }
                }

                // Only outside bot mode does a search with no duplicate fall back to the given
                // item alone.
                if (matchItems.Count == 0)
                {
                    matchItems.Add(levelItem);
                }
            }
            
            return matchItems;
        }
    }
}
