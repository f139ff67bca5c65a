/*
 * Shakes the currently active items. Tick, called each frame through Zenject's ITickable, runs
 * ShakeItem on every item in the player's active list and then the bot's.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.NewLevels.Items;
using Assets.Scripts.Core.NewLevels.Models;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.Core.NewLevels.GameLogicTools
{
    public class ShakeItemService : ITickable
    {
        private ActiveItemDataModel m_activeItemsModel;
        private float m_offsetOscillation = 0.15f;

        public ShakeItemService(ActiveItemDataModel activeItemDataModel)
        {
            m_activeItemsModel = activeItemDataModel;
        }

        public void Tick()
        {
            SnakeItems(m_activeItemsModel.ActiveItems);
            SnakeItems(m_activeItemsModel.ActiveItemBot);
        }

        /// <summary>
        /// An empty list returns at once, and otherwise each item shakes in list order.
        /// </summary>
        private void SnakeItems(List<LevelItem> levelItems)
        {
            if (levelItems.Count == 0)
            {
                return;
            }
            for (int i = 0; i < levelItems.Count; i++)
            {
                levelItems[i].ShakeItem();
            }
        }
    }
}
