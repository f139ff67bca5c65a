/*
 * Runs a looping train of carriages across the screen, each carriage carrying one level item. Init
 * reads the level model, lays out PlatformCount carriages back to back leftward from the start
 * point, and scales the train to the screen aspect. It then loads inactive level items into the
 * carriages and lifts the river on iPad. Tick does the per-frame work: it does nothing while
 * paused, moves and wraps carriages when no tutorial is active, or sets up the tutorial pair once.
 * It then removes items the match model reports. The IsLeft flag marks the item that most recently
 * came into view, or after a match the carriage nearest the start point.
 */
using System.Collections.Generic;
using System;
using Assets.Scripts.Core.NewLevels.Items;
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.Core.NewLevels.GameLogicTools
{
    public class TrainMovinService : MonoBehaviour, IDisposable
    {
        /// <summary>
        /// Local y the river is moved to on iPad.
        /// </summary>
        private const float IPAD_RIVER_Y_POS = 0.6f;
        /// <summary>
        /// Index of the carriage whose item the tutorial uses, so a tutorial level needs at least
        /// four carriages.
        /// </summary>
        private const int MIDDLE_TUTORIAL_ELEMENT_INDEX = 3;
            
        [SerializeField]
        private List<TrainCarriage> m_trainCarriages = new List<TrainCarriage>();
        [SerializeField]
        private Transform m_carriageHeadStartPos;
        [SerializeField]
        private Transform m_riverTransform;
        [SerializeField]
        private Transform m_startPoint;
        [SerializeField]
        private Transform m_endPoint;
        
        private LevelDataModel m_levelDataModel;
        private MatchItemsDataModel m_matchItemsDataModel;
        private TutorialLevelHandler m_tutorialLevelHandler;
        private TrainCarriage.FactoryTrainCarriage m_factoryTrainCarriage;
        private bool m_isInitForTutorial;

        /// <summary>
        /// Units per second along local x; Init replaces it with the level's TrainSpeed.
        /// </summary>
        private float m_speed = 1.0f;
        /// <summary>
        /// Item scale passed to carriages: 0.21 for "trainHalf" levels, 0.2 otherwise.
        /// </summary>
        private float m_scaleItem = 1.0f;
        private ActiveItemDataModel m_activeItemsModel;
        
        [Inject]
        private void Construct(LevelDataModel levelDataModel, TrainCarriage.FactoryTrainCarriage trainCarriageFactory, MatchItemsDataModel matchItemsDataModel, TutorialLevelHandler tutorialLevelHandler, ActiveItemDataModel activeItemsModel)
        {
            m_levelDataModel = levelDataModel;
            m_factoryTrainCarriage = trainCarriageFactory;
            m_matchItemsDataModel = matchItemsDataModel;
            m_tutorialLevelHandler = tutorialLevelHandler;
            m_activeItemsModel = activeItemsModel;
        }
        
        public void Init(LevelModel levelModel)
        {
            // Scale grows with the screen aspect: at an aspect of 1.254902 it is 1, and a 16:9
            // screen (about 1.778) gives about 1.417.
            Vector3 scale = Vector3.one * ((float)Screen.width / (float)Screen.height /1.254902f);
            if(levelModel.Type == "trainHalf"){
                m_scaleItem = 0.21f;
            }else{
                m_scaleItem = 0.2f;
            }
            m_speed = levelModel.TrainSpeed;
            // Carriages must exist before FeelTrain fills them, and the train's scale is set after
            // the carriages have been parented to it.
            InitmTrainCarriages(levelModel.PlatformCount);
            transform.localScale = scale;
            FeelTrain();
            InitializeRiverForIpad();
            Assets.Scripts.System.Application.Console.LOG("[Tarin]Train Speed  = " + m_speed);
        }

        public void Tick()
        {
            if (m_levelDataModel.IsPause)
                return;
            // While a tutorial is active the train does not move; the first tutorial tick prepares
            // the pair, and m_isInitForTutorial keeps that from repeating.
            if (!m_tutorialLevelHandler.IsTutorActive)
            {
                Move();
            }
            else if (!m_isInitForTutorial)
            {
                InitForTutorial();
            }
            // Matches are checked on every unpaused tick, including during a tutorial.
            CheckMatch();
        }

        private void InitializeRiverForIpad()
        {
            if(!ApplicationContainer.Instance.IsIpad)
                return;
            
            var riverPos = m_riverTransform.localPosition;
            
            riverPos = new Vector3(riverPos.x, IPAD_RIVER_Y_POS, riverPos.z);
            m_riverTransform.localPosition = riverPos;
        }
        
        private void InitForTutorial()
        {
            m_isInitForTutorial = true;
            foreach (var trainCarriage in m_trainCarriages)
            {
                // Shifts every carriage 10 units right along local x.
                trainCarriage.transform.localPosition +=  new Vector3(10, 0, 0);
            }

            List<LevelItem> itemList = new List<LevelItem>();
            // Partner is another active item with the same ID as the middle carriage's item; if
            // there is none, Find yields null and null is added to the pair.
            var pairFindTuto = m_levelDataModel.LevelItems.Find(it => it != m_trainCarriages[MIDDLE_TUTORIAL_ELEMENT_INDEX].LevelItem && it.ID == m_trainCarriages[MIDDLE_TUTORIAL_ELEMENT_INDEX].LevelItem.ID && it.gameObject.activeSelf);
            
            itemList.Add(m_trainCarriages[MIDDLE_TUTORIAL_ELEMENT_INDEX].LevelItem);
            itemList.Add(pairFindTuto);
            
            m_tutorialLevelHandler.SetTrainPair(itemList);
            
            m_tutorialLevelHandler.NextStepAfterAnim();
        }

        private void InitmTrainCarriages(int count)
        {
            // x comes from the start point, while y and z come from the head-position marker.
            Vector3 startPos = new Vector3(m_startPoint.localPosition.x, m_carriageHeadStartPos.transform.localPosition.y, m_carriageHeadStartPos.transform.localPosition.z);
            // The start-to-end span is split evenly; for example, start -5, end 5 and 4 carriages
            // give 2.5 each.
            float lenghtDistance = (m_endPoint.localPosition.x - m_startPoint.localPosition.x) / count;
            for (var i = 0; i < count; i++)
            {
                TrainCarriage trainCarriege = m_factoryTrainCarriage.Create();
                
                trainCarriege.transform.parent = transform;
                // Clamping with an upper bound of float.MaxValue only raises the length, so a
                // carriage is never shorter than its own default length.
                trainCarriege.CarriageLength = Mathf.Clamp(lenghtDistance, trainCarriege.CarriageLength, float.MaxValue);
                if (i == 0)
                {
                    trainCarriege.SetPosition(startPos);
                }
                else
                {
                    // Each carriage sits one length left of the previous one, so the train trails
                    // behind the head; a head at -5 with length 2.5 puts the next two at -7.5 and
                    // -10.
                    trainCarriege.SetPosition(new Vector3(m_trainCarriages[i - 1].transform.localPosition.x - m_trainCarriages[i - 1].CarriageLength, startPos.y, startPos.z));
                }
                m_trainCarriages.Add(trainCarriege);
            }
        }

        private void Move()
        {
            foreach (var trainCarriage in m_trainCarriages)
            {
                // Scaled by frame time so the speed does not depend on frame rate.
                trainCarriage.transform.localPosition += (Vector3.right * m_speed * Time.deltaTime);
                CheckVisible(trainCarriage);
                CheckEndPos(trainCarriage);
            }
        }

        /// <summary>
        /// Shows a carriage's item only while the carriage is strictly between the start and end
        /// points. Within the last half length before the end point the item leaves ActiveItems,
        /// and from then on each check moves it to (0,0,-0.5). An item that has just become visible
        /// takes the IsLeft flag after all other flags are cleared.
        /// </summary>
        private void CheckVisible(TrainCarriage trainCarriage)
        {
            if (trainCarriage.LevelItem == null) return;
            
            var beforeVisible = trainCarriage.LevelItem.IsVisible;
            if (!m_activeItemsModel.ActiveItems.Contains(trainCarriage.LevelItem))
            {
                trainCarriage.LevelItem.SetPosition(new Vector3(0,0, -0.5f));
            }
            
            if (trainCarriage.transform.localPosition.x > m_startPoint.transform.localPosition.x && trainCarriage.transform.localPosition.x < m_endPoint.transform.localPosition.x)
            {
                trainCarriage.LevelItem.IsVisible = true;
                if ((m_endPoint.transform.localPosition.x - trainCarriage.transform.localPosition.x) <= (trainCarriage.CarriageLength / 2f) &&
                    m_activeItemsModel.ActiveItems.Contains(trainCarriage.LevelItem))
                {
                    m_activeItemsModel.ActiveItems.Remove(trainCarriage.LevelItem);
                }
            }
            else
            {
                trainCarriage.LevelItem.IsVisible = false;
            }

            // The flag moves only on a transition from hidden to visible, not on every frame the
            // item stays visible.
            if (beforeVisible != trainCarriage.LevelItem.IsVisible && trainCarriage.LevelItem.IsVisible)
            {
                Resetleft();
                trainCarriage.LevelItem.IsLeft = true;
            }
        }

        private void Resetleft()
        {
            for(var i = 0; i < m_trainCarriages.Count; i++)
            {
                if(m_trainCarriages[i].LevelItem != null)
                {
                    m_trainCarriages[i].LevelItem.IsLeft = false;
                }
            }
        }

        private void CheckEndPos(TrainCarriage trainCarriage)
        {
            // Wraps a carriage once it is half a length past the end, moving it to half a length
            // before the start. For example, end 5 and length 2.5 wrap at 6.25 and reappear at
            // -6.25 when the start is -5. Only a carriage that arrives empty is given a new item.
            if (trainCarriage.transform.localPosition.x >= (m_endPoint.localPosition.x + trainCarriage.CarriageLength * 0.5f) )
            {
                trainCarriage.transform.localPosition = new Vector3(m_startPoint.localPosition.x - trainCarriage.CarriageLength * 0.5f, trainCarriage.transform.localPosition.y, trainCarriage.transform.localPosition.z);
                CheckNewItem(trainCarriage);
            }
        }

        private void FeelTrain()
        {
            // The last carriage-count inactive items are dealt out in order, so there must be at
            // least as many inactive items as carriages; for example, 10 inactive items and 4
            // carriages use indices 6 to 9.
            List<LevelItem> tempList = m_levelDataModel.LevelItems.FindAll(it => !it.gameObject.activeSelf);
            
            var itemCount = tempList.Count - m_trainCarriages.Count;
            for(var i = 0; i < m_trainCarriages.Count; i++)
            {
                m_trainCarriages[i].SetLevelItem(tempList[itemCount + i], m_scaleItem);
                CheckVisible(m_trainCarriages[i]);
                if(i == 0)
                {
                    // The head carriage is flagged after CheckVisible, even if CheckVisible
                    // already flagged another item.
                    m_trainCarriages[i].LevelItem.IsLeft = true;
                }
            }
        }

        private void CheckMatch()
        {
            for(var i = 0; i < m_trainCarriages.Count; i++)
            {
                if (m_matchItemsDataModel.LevelItems.Contains(m_trainCarriages[i].LevelItem))
                {
                    var trainLevelItem = m_trainCarriages[i].LevelItem;

                    // Every carriage whose item appears in the match model is emptied, given this
                    // object's parent; its flag is cleared, and the flag is then reassigned.
                    m_trainCarriages[i].DisposeItem( transform.parent);
                    trainLevelItem.IsLeft = false;
                    FindLeft();
                }
            }
        }

        /// <summary>
        /// Picks the loaded carriage nearest the start point by x/y distance, with z ignored. On a
        /// tie the lower index wins. If every carriage is empty, no flag is set.
        /// </summary>
        private void FindLeft()
        {
            int currentIndex = -1;
            float distanse = float.MaxValue;
            for(var i = 0; i < m_trainCarriages.Count; i++)
            {
                if(m_trainCarriages[i].LevelItem != null)
                {
                    float currentDistanse = Vector2.Distance(m_trainCarriages[i].transform.localPosition, m_startPoint.transform.localPosition);
                    if(currentDistanse < distanse)
                    {
                        currentIndex = i;
                        distanse = currentDistanse;
                    }
                }
            }

            if(currentIndex != -1)
            {
                m_trainCarriages[currentIndex].LevelItem.IsLeft = true;
            }
        }

        /// <summary>
        /// Only empty carriages are refilled; if no inactive item is left, the carriage stays
        /// empty.
        /// </summary>
        private void CheckNewItem(TrainCarriage trainCarriage)
        {
            if (trainCarriage.LevelItem == null)
            {
                LevelItem tempItem = GetNewItem();
                if (tempItem != null)
                    trainCarriage.SetLevelItem(tempItem, m_scaleItem);
            }
        }

        /// <summary>
        /// Returns the last inactive level item, or null when none is left.
        /// </summary>
        private LevelItem GetNewItem()
        {
            LevelItem tempItem = null;

            var tempItemList = m_levelDataModel.LevelItems.FindAll(it => !it.gameObject.activeSelf);
            if (tempItemList.Count > 0)
            {
                tempItem = tempItemList[tempItemList.Count - 1];
            }

            return tempItem;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Zenject factory used to create this service.
        /// </summary>
        public class FactoryTrainMovinService : PlaceholderFactory<TrainMovinService>
        {
        }
    }
}
