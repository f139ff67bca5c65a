/*
 * Handles the player's clicks on level items and the bot's picks. It builds the shared
 * ActiveItems, ActiveItemBot and TargetBotItem lists that CheckMatchItemService resolves each
 * tick. A player click either extends the selection or restarts it and counts a miss. When the
 * player and the bot go after the same ID, this class drops or relocks the bot's plan through
 * LockByBot. Dragged items and the armed bomb are tracked in their own models. The constructor
 * subscribes to the skip-card event, which empties the player's selection.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.NewLevels.Items;
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.Core.NewLevels.GameLogicTools
{
    public class ClickItemService
    {
        private readonly ActiveItemDataModel m_activeItemsModel;
        private readonly LevelDataModel m_levelDataModel;
        private readonly DrugItemsDatModel m_drugItemsDatModel;
        private readonly ActiveBombModel m_activeBombModel;
        private readonly BotDataModel m_botDataModel;
        private readonly TutorialLevelHandler m_tutorialLevelHandler;
        private readonly CardSpotServiceModel m_cardSpotServiceModel;

        public ClickItemService(ActiveItemDataModel activeItemDataModel, LevelDataModel levelDataModel, DrugItemsDatModel drugItemsDatModel,
            ActiveBombModel activeBombModel, BotDataModel botDataModel, TutorialLevelHandler tutorialLevelHandler, CardSpotServiceModel cardSpotServiceModel)
        {
            m_activeItemsModel = activeItemDataModel;
            m_levelDataModel = levelDataModel;
            m_drugItemsDatModel = drugItemsDatModel;
            m_activeBombModel = activeBombModel;
            m_botDataModel = botDataModel;
            m_tutorialLevelHandler = tutorialLevelHandler;
            m_cardSpotServiceModel = cardSpotServiceModel;
            
            ApplicationContainer.Instance.EventHolder.OnSkipCardButtonClickEvent += OnSkipCardButtonClick;

        }

        private void OnSkipCardButtonClick()
        {
            // The null-conditional operators make this a no-op if the model or its list is
            // missing.
            m_activeItemsModel?.ActiveItems?.Clear();
        }

        /// <summary>
        /// Ignored while paused, and ignored in card-spot mode unless the spot state is Free.
        /// </summary>
        public void AddInToActiveItem(LevelItem levelItem)
        {
            if (m_levelDataModel.IsPause)
                return;

            if (m_levelDataModel.IsCardspot && m_cardSpotServiceModel.CurrentState != CardSpotServiceModel.State.Free)
                return;

            if (m_activeItemsModel.ActiveItems.Count == 0)
            {
                // An item the bot has already picked cannot start the player's selection.
                if (m_activeItemsModel.ActiveItemBot.Count > 0 && m_activeItemsModel.ActiveItemBot.Contains(levelItem))
                    return;
                
                m_activeItemsModel.ActiveItems.Add(levelItem);
                ApplicationContainer.Instance.EventHolder.OnClickItem(levelItem.ID);

                if (m_levelDataModel.IsBigSmall)
                {
                    // In big/small mode, when the bot has only targeted this ID and picked nothing
                    // yet, the player's first click takes it, and the bot's target list is
                    // dropped.
                    if (m_activeItemsModel.ActiveItemBot.Count == 0 && m_botDataModel.TargetBotItem.Count != 0 && 
                        m_botDataModel.TargetBotItem.Find(it => it.ID == levelItem.ID) != null)
                    {
                        m_botDataModel.TargetBotItem.Clear();
                        return;
                    }

                    // With more than two targets, only this item is taken from the bot. The
                    // remaining targets are relocked if the bot has already started picking.
                    if (m_botDataModel.TargetBotItem.Count > 2 && m_botDataModel.TargetBotItem.Contains(levelItem))
                    {
                        m_botDataModel.TargetBotItem.Remove(levelItem);
                        if (m_activeItemsModel.ActiveItemBot.Count > 0)
                        {
                            foreach (var item in m_botDataModel.TargetBotItem)
                            {
                                item.LockByBot(true);
                            }
                        }

                    }
                }
                
                return;
            }
            
            LevelItem containItem;
            
            // A click extends the selection only if some selected item already has the same ID.
            containItem = m_activeItemsModel.ActiveItems.Find(item => item.ID == levelItem.ID);

            // In big/small mode the pair must be of different element types. For example, two
            // small items with ID 4 do not pair, so the click restarts the selection.
            if (m_levelDataModel.IsBigSmall && containItem != null && containItem.Type == levelItem.Type)
                containItem = null;

            // When EnableItem is non-empty, only IDs listed there can be extended.
            if (m_levelDataModel.EnableItem.Count > 0 && containItem != null && !m_levelDataModel.EnableItem.Contains(containItem.ID))
                containItem = null;
            
            // A failed extension always counts a miss and deselects everything. Clicking an item
            // that is already selected just empties the selection. Any other item becomes the sole
            // new pick.
            if (containItem == null || containItem.ID == -1)
            {
                foreach (var item in m_activeItemsModel.ActiveItems)
                {
                    InActiveItem(item);
                }

                if (m_activeItemsModel.ActiveItems.Contains(levelItem))
                {
                    m_levelDataModel.MissClickCount++;
                    m_activeItemsModel.ActiveItems.Clear();
                    return;
                }
                m_levelDataModel.MissClickCount++;
                m_activeItemsModel.ActiveItems.Clear();
                m_activeItemsModel.ActiveItems.Add(levelItem);
                ApplicationContainer.Instance.EventHolder.OnClickItem(levelItem.ID);
                
                // If the new pick's ID is one the bot is targeting, the bot's targets are released
                // and cleared, and its picks too if they share the ID. The exception is big/small
                // mode with more than two targets, where only this item is removed and the rest
                // are relocked.
                if (m_botDataModel.TargetBotItem.Find(it => it.ID == levelItem.ID) != null)
                {
                    if (m_levelDataModel.IsBigSmall && m_botDataModel.TargetBotItem.Count > 2 && m_botDataModel.TargetBotItem.Contains(levelItem))
                    {
                        m_botDataModel.TargetBotItem.Remove(levelItem);
                        if (m_activeItemsModel.ActiveItemBot.Count > 0)
                        {
                            foreach (var item in m_botDataModel.TargetBotItem)
                            {
                                item.LockByBot(true);
                            }
                        }

                        return;
                    }
                    foreach (var item in m_botDataModel.TargetBotItem)
                    {
                        InActiveItem(item);
                        item.LockByBot(false);
                    }
                    m_botDataModel.TargetBotItem.Clear();
                    if (m_activeItemsModel.ActiveItemBot.Find(it => it.ID == levelItem.ID) != null)
                    {
                        foreach (var item in m_activeItemsModel.ActiveItemBot)
                        {
                            InActiveItem(item);
                            item.LockByBot(false);
                        }
                        m_activeItemsModel.ActiveItemBot.Clear();
                    }
                }
            }
            else
            {
                // Clicking an already selected item of a valid set deselects just that item and
                // counts a miss. While the tutorial is active the click is ignored instead.
                if (m_activeItemsModel.ActiveItems.Contains(levelItem))
                {
                    if (ApplicationContainer.Instance.TutorialController.IsActive)
                    {
                        return;
                    }
                    m_levelDataModel.MissClickCount++;
                    InActiveItem(levelItem);
                    m_activeItemsModel.ActiveItems.Remove(levelItem);
                    return;
                }
                
                m_activeItemsModel.ActiveItems.Add(levelItem);
                
                // This is the same big/small rule as above: the player claims this one item, and
                // the bot keeps and relocks the rest of its targets.
                if (m_levelDataModel.IsBigSmall && m_botDataModel.TargetBotItem.Count > 2 && m_botDataModel.TargetBotItem.Contains(levelItem))
                {
                    m_botDataModel.TargetBotItem.Remove(levelItem);
                    foreach (var item in m_botDataModel.TargetBotItem)
                    {
                        item.LockByBot(true);
                    }
                }
                
                ApplicationContainer.Instance.EventHolder.OnClickItem(levelItem.ID);
            }
        }

        /// <summary>
        /// The pause check applies only to adding. RemoveDrugItems works even while paused.
        /// </summary>
        public void AddInToDrugItem(LevelItem levelItem)
        {
            if (m_levelDataModel.IsPause)
                return;
            
            // The Contains check keeps each item listed once.
            if (!m_drugItemsDatModel.LevelItems.Contains(levelItem))
            {
                m_drugItemsDatModel.LevelItems.Add(levelItem);
            }
        }

        public void RemoveDrugItems(LevelItem levelItem)
        {
            if (m_drugItemsDatModel.LevelItems.Contains(levelItem))
            {
                m_drugItemsDatModel.LevelItems.Remove(levelItem);
            }
        }

        /// <summary>
        /// Arming a bomb deactivates and empties every selection: the player's picks, dragged
        /// items, the bot's picks and the bot's targets. Bot locks are released first, then the
        /// clicked item is stored as the bomb target.
        /// </summary>
        public void ActiveBomb(LevelItem levelItem)
        {
            if (m_levelDataModel.IsPause)
                return;
            
            foreach (var item in m_activeItemsModel.ActiveItems)
            {
                InActiveItem(item);
            }

            foreach (var item in m_drugItemsDatModel.LevelItems)
            {
                InActiveItem(item);
            }

            foreach (var item in m_activeItemsModel.ActiveItemBot)
            {
                InActiveItem(item);
                item.LockByBot(false);
            }

            // Bot targets are only unlocked here, not deactivated.
            foreach (var item in m_botDataModel.TargetBotItem)
            {
                item.LockByBot(false);
            }

            m_activeItemsModel.ActiveItems.Clear();
            m_drugItemsDatModel.LevelItems.Clear();
            m_activeItemsModel.ActiveItemBot.Clear();
            m_botDataModel.TargetBotItem.Clear();
            
            m_activeBombModel.LevelItem = levelItem;

            if (m_tutorialLevelHandler.IsTutorActive)
            {
                m_tutorialLevelHandler.TutorialClickStep();
            }
        }


        /// <summary>
        /// Records a bot pick and settles any clash with the player's selection, which takes
        /// precedence outside card-spot mode.
        /// </summary>
        public void AddInActiveItemBot(LevelItem levelItem)
        {
            // The player's selected item with the same ID as the bot's pick, if any.
            var item = m_activeItemsModel.ActiveItems.Find(it => it.ID == levelItem.ID);
            
            if (item != null && !m_levelDataModel.IsBigSmall)
            {
                if (m_levelDataModel.IsCardspot)
                {
                    // In card-spot mode the bot wins. The player's item is removed and the bot's
                    // pick proceeds.
                    m_activeItemsModel.ActiveItems.Remove(item);
                }
                else
                {
                    // Otherwise the player already holds this ID, so the bot abandons its picks
                    // and targets entirely.
                    if (m_activeItemsModel.ActiveItemBot.Count > 0)
                    {
                        foreach (var it in m_activeItemsModel.ActiveItemBot)
                        {
                            InActiveItem(it);
                            it.LockByBot(false);
                        }

                        foreach (var it in m_botDataModel.TargetBotItem)
                        {
                            it.LockByBot(false);
                        }

                        m_activeItemsModel.ActiveItemBot.Clear();
                    }
                    m_botDataModel.TargetBotItem.Clear();
                    return;
                }
            }
            
            // якшо бот згенерував таку саму дію як у гравця то нічого не робимо 
            if (m_activeItemsModel.ActiveItemBot.Contains(levelItem))
                return;
            
            // якщо бот у режимі Big Small генерує з того самого типу як і в гравця
            if (item != null && m_levelDataModel.IsBigSmall
                && m_activeItemsModel.ActiveItems.Contains(levelItem) && m_activeItemsModel.ActiveItemBot.Count == 0)
            {
                // Only the targets are unlocked and cleared. The bot has no picks at this point.
                if (m_botDataModel.TargetBotItem.Count != 0)
                {
                    foreach (var it in m_botDataModel.TargetBotItem)
                    {
                        it.LockByBot(false);
                    }
                }

                m_botDataModel.TargetBotItem.Clear();
                return;
            }
            
            m_activeItemsModel.ActiveItemBot.Add(levelItem);
            // The picked item is locked so the player cannot take it.
            levelItem.LockByBot(true);
            
            if (m_levelDataModel.IsCardspot)
            {
                return;
            }
            
            if (m_levelDataModel.IsBigSmall)
            {
                // Reads TargetBotItem[0], so in big/small mode the target list is expected to be
                // non-empty by this point.
                List<LevelItem> tempItems =
                    m_levelDataModel.LevelItems.FindAll(it => it.ID == m_botDataModel.TargetBotItem[0].ID);

                // Once the bot has more than one pick from a target list longer than two, the
                // picked items are removed from the targets.
                if (m_botDataModel.TargetBotItem.Count > 2 && m_activeItemsModel.ActiveItemBot.Count > 1)
                {
                    foreach (var bItem in m_activeItemsModel.ActiveItemBot)
                    {
                        if (m_botDataModel.TargetBotItem.Contains(bItem))
                        {
                            m_botDataModel.TargetBotItem.Remove(bItem);
                        }
                    }
                }
                
                // When more than two board items share the target ID, the remaining targets are
                // left unlocked.
                if (tempItems.Count > 2)
                {
                    return;
                }
            }
            
            foreach (var it in m_botDataModel.TargetBotItem)
            {
                it.LockByBot(true);
            }
        }

        private void InActiveItem(LevelItem levelItem)
        {
            levelItem.InActiveItem();
        }
    }
}
