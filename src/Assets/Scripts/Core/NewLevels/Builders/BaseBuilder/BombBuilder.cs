/*
 * Creates bomb items for a level. BuildBobs makes count items from the bomb factory, places each
 * with RandomPairItemPos at a random z between orderZMin and orderZMax, and scales it by
 * BOMB_SCALE_COEF. The list is returned, not stored, and count 0 gives an empty list.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.NewLevels.Items;
using Assets.Scripts.Core.NewLevels.GameLogicTools;
using UnityEngine;



namespace Assets.Scripts.Core.NewLevels.Builders.BaseBuilder
{

    public class BombBuilder
    {
        const float BOMB_SCALE_COEF = 0.7f;

        LevelItemBombs.FactoryItemBombs m_factory;

        private RandomPosForItemService m_randomPosForItemService;

        public BombBuilder(LevelItemBombs.FactoryItemBombs factory, RandomPosForItemService randomPosForItemService)
        {
            m_factory = factory;
            m_randomPosForItemService = randomPosForItemService;
        }


        public List<LevelItem> BuildBobs(int count, float orderZMin, float orderZMax)
        {
            List<LevelItem> items = new List<LevelItem>();
            for (int i = 0; i < count; i++)
            {
                LevelItemBombs item = m_factory.Create();
                items.Add(item);
            }
            for (int i = 0; i < items.Count; i++)
            {
                Vector2 pos = m_randomPosForItemService.RandomPairItemPos(items[i]);
                // The caller sets the z range, and the float Random.Range can return either bound.
                items[i].SetPosition(new Vector3(pos.x, pos.y, UnityEngine.Random.Range(orderZMin, orderZMax)));
                items[i].SetScale(Vector3.one * BOMB_SCALE_COEF);
            }
            return items;
        }

    }
}
