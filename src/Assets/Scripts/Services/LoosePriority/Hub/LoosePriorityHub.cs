/*
 * Builds an ordered list of event types to present, choosing from six priority models that each
 * decide whether their event is running and may be shown for a given level. Zenject creates the
 * hub with one model per LoosePriorityType. Initialize then hands the models and the list limit to
 * FileManager and re-sorts the models by LoosePriorityIndex. GenerateNewPriorityList clears the
 * list and every model's display flags, then fills up to m_maxElementsInList slots, each with the
 * highest-priority model not yet picked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Services.LoosePriority.Data.Types;
using Assets.Scripts.Services.LoosePriority.Model;
using Assets.Scripts.Services.LoosePriority.Model.Base;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.System.DataBase.Tools;
using Zenject;

namespace Assets.Scripts.Services.LoosePriority.Hub
{
    public class LoosePriorityHub : ILoosePriorityHub, IInitializable, IDisposable
    {
        /// <summary>
        /// Returns the live list instance, so a held reference sees it cleared and refilled by each
        /// GenerateNewPriorityList call.
        /// </summary>
        public List<LoosePriorityType> CurrentPriorityList => m_currentPriorityList;
        
        private readonly FileManager m_fileManager;
        private Dictionary<LoosePriorityType, ILoosePriorityModel> m_currentPriorityModels;
        private readonly List<LoosePriorityType> m_currentPriorityList;
        /// <summary>
        /// Set through a ref argument by FileManager in ReadPriorityXML. It stays 0 until then, and
        /// with 0 GenerateNewPriorityList produces an empty list.
        /// </summary>
        private int m_maxElementsInList;

        public LoosePriorityHub(FileManager fileManager, BagsEventLoosePriorityModel bagsEventLoosePriorityModel, FlowersEventLoosePriorityModel flowersEventLoosePriorityModel, 
            PotionTimeLoosePriorityModel potionTimeLoosePriorityModel, SpellSpiritLoosePriorityModel spellSpiritLoosePriorityModel,
            TreasurePathLoosePriorityModel treasurePathLoosePriorityModel, CupsLoosePriorityModel cupsLoosePriorityModel)
        {
            m_fileManager = fileManager;
            
            m_currentPriorityModels = new Dictionary<LoosePriorityType, ILoosePriorityModel>();
            m_currentPriorityList = new List<LoosePriorityType>();
    
            // Dictionary.Add throws on a repeated key, so each type is added exactly once.
            m_currentPriorityModels.Add(LoosePriorityType.BagsEvent, bagsEventLoosePriorityModel);
            m_currentPriorityModels.Add(LoosePriorityType.FlowersEvent, flowersEventLoosePriorityModel);
            m_currentPriorityModels.Add(LoosePriorityType.PotionTimeEvent, potionTimeLoosePriorityModel);
            m_currentPriorityModels.Add(LoosePriorityType.SpellSpiritEvent, spellSpiritLoosePriorityModel);
            m_currentPriorityModels.Add(LoosePriorityType.TreasurePathEvent, treasurePathLoosePriorityModel);
            m_currentPriorityModels.Add(LoosePriorityType.CupsEvent, cupsLoosePriorityModel);
        }

        public void Initialize()
        {
            ReadPriorityXML();
            // Sorting reads LoosePriorityIndex, so it runs after the read step that receives the
            // models.
            ReorderAvailableElements();
        }
        
        public void Dispose()
        {
        }

        /// <summary>
        /// Generate new list with loose priority.
        /// </summary>
        public void GenerateNewPriorityList(LevelModel levelModel)
        {
            ResetCurrentList();
            ResetAllModels();

            // Each pass scans the models in priority order, and the break stops at the first one
            // that is active, displayable and not yet picked, so one pass adds at most one type.
            // Example: with limit 2, order A, B, C, and only A and C available, pass one adds A
            // and pass two adds C.
            for(int i = 0; i < m_maxElementsInList; i++)
            {
                foreach(var keyValuePair in m_currentPriorityModels)
                {
                    keyValuePair.Value.CheckActivity();
                    if(keyValuePair.Value.IsActive)
                    {
                        // Availability is asked only of active models; an inactive model keeps
                        // CanBeDisplayed false from the reset.
                        keyValuePair.Value.CheckAvailability(levelModel);
                        if(keyValuePair.Value.CanBeDisplayed && keyValuePair.Value.IsAlreadyDisplayed == false)
                        {
                            m_currentPriorityList.Add(keyValuePair.Key);
                            keyValuePair.Value.MarkModelAsDisplayed();
                            break;
                        }
                    }
                }
            }
        }

        public bool HasAnyAvailableElements()
        {
            return m_currentPriorityList.Count > 0;
        }

        public int AvailableElementsCount()
        {
            return m_currentPriorityList.Count;
        }
        
        private void ReadPriorityXML()
        {
            m_fileManager.ReadLoosePriorityXML(m_currentPriorityModels, ref m_maxElementsInList);
        }

        private void ReorderAvailableElements()
        {
            // Rebuilding inserts the entries in ascending index order, which is the order the
            // generation loop enumerates them.
            m_currentPriorityModels = m_currentPriorityModels.OrderBy(x => x.Value.LoosePriorityIndex).ToDictionary(x => x.Key, x => x.Value);
        }
        
        private void ResetCurrentList()
        {
            m_currentPriorityList.Clear();
        }

        private void ResetAllModels()
        {
            foreach (ILoosePriorityModel model in m_currentPriorityModels.Values)
            {
                model.ResetModel();
            }
        }
    }
}
