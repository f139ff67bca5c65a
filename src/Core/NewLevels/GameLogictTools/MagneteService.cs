/*
 * Runs the magnet booster as a small state machine driven by an external Tick. The start event
 * only switches to Serch. The next Tick picks pairs according to the level type, hides them, sets
 * TurnCount to the pair count and notifies the in-game panel. The state then moves to Wheit for
 * about 1.3 seconds and then to Nop, which clears IsMagnetWorck. Initialize must run before a
 * search, since m_pairCount stays 0 until then.
 */
using Assets.Scripts.Core.NewLevels.Items;
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace Core.NewLevels.GameLogictTools
{
    public class MagneteService
    {
        /// <summary>
        /// Zenject factory for creating instances of this service.
        /// </summary>
        public class FactoryMagneteService : PlaceholderFactory<MagneteService> { }

        public MagneteService(LevelDataModel levelDataModel, CardSpotServiceModel cardSpotServiceModel, ActiveItemDataModel activeItemDataModel, EventHolder eventHolder, FeatureConfigManager featureConfigManager, GlobalConst globalConst)
        {
            m_levelDataModel = levelDataModel;
            m_cardSpotServiceModel = cardSpotServiceModel;
            m_eventHolder = eventHolder;
            m_featureConfigManager = featureConfigManager;
            m_globalConst = globalConst;

            // Subscribed in the constructor rather than in Initialize. Dispose removes the
            // handler.
            m_eventHolder.OnStartMgneteEvent += StartMagnete;
        }

        private LevelDataModel m_levelDataModel;
        private CardSpotServiceModel m_cardSpotServiceModel;
        private EventHolder m_eventHolder;

        private readonly FeatureConfigManager m_featureConfigManager;
        private readonly GlobalConst m_globalConst;

        private State m_currentState = State.Nop;

        private float m_currentTime = 0f;
        /// <summary>
        /// Seconds to wait after a search, accumulated from Time.deltaTime.
        /// </summary>
        private float m_timeWheit = 1.3f;
        private enum State
        {
            Wheit,
            Serch,
            Nop
        }

        /// <summary>
        /// Pairs taken per use. It comes from the experiment config when the booster settings
        /// experiment is active, otherwise from MAGNET_BOOSTER_PAIR_COUNT.
        /// </summary>
        private int m_pairCount;
        private void InitializePairCount()
        {
            if(m_featureConfigManager.Config.IsBoosterSettingsExperimentActive)
                m_pairCount = m_featureConfigManager.Config.MagnetPairCountValue;
            else
                m_pairCount = m_globalConst.MAGNET_BOOSTER_PAIR_COUNT;
        }
        
        public void Initialize()
        {
            InitializePairCount();
        }

        private List<LevelItem> m_items = new List<LevelItem>();
        private List<MemoriesCard> m_itemsMemory = new List<MemoriesCard>();

        private void StartMagnete()
        {
            Debug.Log("Start Magnite");
            SwichState(State.Serch);
        }

        public void Tick()
        {
            switch (m_currentState)
            {
                case State.Serch:
                    Search();
                    break;
                case State.Wheit:
                    Wheit();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Switching to the current state does nothing, so a start event during Serch is ignored. A
        /// start event during Wheit ends the wait early and searches again.
        /// </summary>
        private void SwichState(State newState)
        {
            if (m_currentState == newState)
                return;
            switch (newState)
            {
                case State.Nop:
                    m_levelDataModel.IsMagnetWorck = false;
                    break;
                case State.Wheit:
                    m_currentTime = 0f;
                    break;
                case State.Serch:
                    m_levelDataModel.IsMagnetWorck = true;
                    break;
                default:
                    break;
            }
            m_currentState = newState;
        }

        private void Search()
        {
            bool result = false;
            if (m_levelDataModel.IsCardspot)
            {
                result = SearchHintCardObjects();
            }
            else if (m_levelDataModel.IsMemories)
            {
                result = SearchHintMemoryCardObjects();
            }
            else
            {
                result = SerchObjects();
            }
            // The state moves to Wheit whatever the search found, so each start event causes
            // exactly one search.
            SwichState(State.Wheit);
        }

        /// <summary>
        /// Moves every collected item from LevelItems to LevelItemsDisable and deactivates it.
        /// TurnCount is then set to m_pairCount even when m_items is empty.
        /// </summary>
        private void Match()
        {
            if (m_items.Count > 0)
            {
                for (int i = 0; i < m_items.Count; i++)
                {
                    m_levelDataModel.LevelItems.Remove(m_items[i]);
                    m_levelDataModel.LevelItemsDisable.Add(m_items[i]);
                    m_items[i].gameObject.SetActive(false);
                }
            }
            m_levelDataModel.TurnCount = m_pairCount;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnChangePairInIngamePanel(m_levelDataModel.TurnCount);
        }

        private void MatchMemory()
        {
            if (m_itemsMemory.Count > 0)
            {
                for (int i = 0; i < m_itemsMemory.Count; i++)
                {
                    // Cards are removed from whichever group in LevelMemoriesCards holds them.
                    foreach (var group in m_levelDataModel.LevelMemoriesCards)
                        group?.Remove(m_itemsMemory[i]);
                    m_itemsMemory[i].gameObject.SetActive(false);
                }
            }
            m_levelDataModel.TurnCount = m_pairCount;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnChangePairInIngamePanel(m_levelDataModel.TurnCount);
        }

        /// <summary>
        /// At a steady 60 fps, 78 ticks add time until 78/60 ≥ 1.3, and the 79th tick switches to
        /// Nop.
        /// </summary>
        private void Wheit()
        {
            if (m_currentTime < m_timeWheit)
            {
                m_currentTime += Time.deltaTime;
            }
            else
            {
                SwichState(State.Nop);
            }
        }
        
        private bool SearchHintMemoryCardObjects()
        {
            m_itemsMemory.Clear();
            // Uses the last group. If that group is null or empty, it falls back to index 1 when
            // there is more than one group. Otherwise it returns false without matching, which
            // leaves TurnCount unchanged.
            var memoryHint = m_levelDataModel.LevelMemoriesCards[m_levelDataModel.LevelMemoriesCards.Count - 1];
            if(memoryHint == null || memoryHint.Count == 0)
            {
                if(m_levelDataModel.LevelMemoriesCards.Count > 1)
                {
                    memoryHint = m_levelDataModel.LevelMemoriesCards[1];
                }
                else
                {
                    return false;
                }
            }
            // Cards with ItemID -1 are never candidates.
            List<MemoriesCard> hintCards = memoryHint.FindAll((item) => item.ItemID != -1);
            // Each pass picks a random card, takes every card that shares its ItemID, and drops
            // that ID from the candidates, so no ID is picked twice. With IDs {3,3,7,7,9,9} and a
            // first pick of 7, both 7s are taken and {3,3,9,9} remain.
            for (int i = 0; i < m_pairCount; i++)
            {
                var randomIndex = UnityEngine.Random.Range(0, hintCards.Count);
                List<MemoriesCard> tempItem = hintCards.FindAll((it) => it.ItemID == hintCards[randomIndex].ItemID);
                m_itemsMemory.AddRange(tempItem);
                hintCards.RemoveAll((it) => it.ItemID == tempItem[0].ItemID);
            }
            MatchMemory();
            return true;
        }

        private bool SearchHintCardObjects()
        {
            Match();
            return false;
        }

        private bool SerchObjects()
        {
            m_items.Clear();
            // Keeps only non-null items with ID above 0.
            List<LevelItem> workList = m_levelDataModel.LevelItems.FindAll((it) => it != null && it.ID > 0 && it != null);
            if (workList != null && workList.Count > 0)
            {
                // Sorted by ID ascending, so groups are taken lowest ID first rather than at
                // random. With IDs 2,2,5,5 and two pairs, group 2 is taken, then group 5.
                workList = workList.OrderBy((it) => it.ID).ToList();
                for (int j = 0; j < m_pairCount; j++)
                {
                    if (workList.Count == 0)
                        break;
                    var id = workList[0].ID;
                    var itemsOrderById = workList.FindAll((it) => it.ID == id);
                    // On big-small levels, a group of four sets aside one Type 1 item and one Type
                    // 2 item. Those two stay in workList, so the sorted list puts the same ID
                    // first on the next pass and it takes them as well.
                    if (itemsOrderById.Count == 4 && m_levelDataModel.IsBigSmall)
                    {
                        LevelItem levelItemSmall = itemsOrderById.Find((it) => it.Type == 1);
                        itemsOrderById.Remove(levelItemSmall);

                        levelItemSmall = itemsOrderById.Find((it) => it.Type == 2);
                        itemsOrderById.Remove(levelItemSmall);

                    }
                    m_items.AddRange(itemsOrderById);

                    for (int i = 0; i < itemsOrderById.Count; i++)
                    {
                        workList.Remove(itemsOrderById[i]);
                    }
                }
                // If nothing was collected, it returns false without calling Match, so TurnCount
                // is left as it was.
                if (m_items.Count > 0)
                {
                    Match();
                    return true;
                }
            }
            return false;
        }

        public void Dispose()
        {
            m_eventHolder.OnStartMgneteEvent -= StartMagnete;
        }
    }
}
