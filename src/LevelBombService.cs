/*
 * Handles a bomb going off. On each Tick where a bomb item is set, it removes and destroys the
 * bomb, clears the spawn grid, and scatters the remaining items. Each eligible item tweens into
 * the bomb's spot and then out to a new random spot.
 */
using System;
using Assets.Scripts.Core.NewLevels.Items;
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.Core.NewLevels.GameLogicTools;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using Zenject;

public class LevelBombService : IDisposable
{
    private ActiveBombModel m_activeBombModel;
    private LevelDataModel m_levelDataModel;
    private RandomPosForItemService m_randomPosForItemService;

    private float m_timeMove = 0.3f;

    public LevelBombService(ActiveBombModel activeBombModel, LevelDataModel levelDataModel, RandomPosForItemService randomPosForItemService)
    {
        m_activeBombModel = activeBombModel;
        m_levelDataModel = levelDataModel;
        m_randomPosForItemService = randomPosForItemService;
    }

    public void Tick()
    {
        // Clearing LevelItem below makes each bomb trigger exactly once.
        if (m_activeBombModel.LevelItem != null)
        {
            var bombPosition = m_activeBombModel.LevelItem.transform.localPosition;

            // The bomb is removed from the list before the loop, so it is not itself moved.
            m_levelDataModel.LevelItems.Remove(m_activeBombModel.LevelItem);
            m_activeBombModel.LevelItem.DestroyItem();
            m_activeBombModel.LevelItem = null;

            // The grid counters are reset before new positions are drawn, so the scattered items
            // spread over empty cells.
            m_randomPosForItemService.ClearGrid();

            foreach (var item in m_levelDataModel.LevelItems)
            {
                if (item.IsCarriage || item.InPanel || !item.gameObject.activeInHierarchy)
                {
                    continue;
                }

                // Items marked as staying are placed at a fixed depth of -0.05, while the others
                // keep their own z.
                var itemZ = -0.05f;
                if (!item.IsStaying)
                {
                    itemZ = item.transform.localPosition.z;
                }

                // The collider stays off for the whole move and is turned back on only in the
                // final callback, after both tweens have finished.
                item.ActiveColider(false);

                // Items with ID -1 take a position from the fake-item rule and all others from the
                // pair-item rule.
                var newPos = item.ID == -1
                    ? m_randomPosForItemService.RandomFakeItemPos(item)
                    : m_randomPosForItemService.RandomPairItemPos(item);

                var sequence = DOTween.Sequence();
                // Two 0.3 s tweens run in sequence, so each item takes 0.6 s: first into the bomb
                // position, then out to its new spot.
                sequence.Append(item.transform.DOLocalMove(new Vector3(bombPosition.x, bombPosition.y, itemZ), m_timeMove));
                sequence.Append(item.transform.DOLocalMove(new Vector3(newPos.x, newPos.y, itemZ), m_timeMove));
                sequence.AppendCallback(() =>
                {
                    item.SetPosition(new Vector3(newPos.x, newPos.y, itemZ));
                    item.ActiveColider(true);
                });
                sequence.Play();
            }
        }
    }
    
    public void Dispose()
    {
        
    }

    public class FactoryLevelBombService : PlaceholderFactory<LevelBombService>
    {
    }
}
