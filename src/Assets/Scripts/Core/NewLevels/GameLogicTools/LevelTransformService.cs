/*
 * Drives the timed transformation of level items between two forms. It is a small state machine
 * that Tick advances each frame while the level is not paused. Wait counts down a random delay,
 * Change takes the next queued item, Transform animates its colors and then switches its form, and
 * Search refills the queue with items that can still transform; the nope state halts the cycle.
 * Items that finish in form A are held so they can later be turned back, either by the cycle or by
 * a forced-transform event. Click events run an end check that, once few candidates remain,
 * hurries or stops the cycle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.NewLevels.Items;
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.Application;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.Core.NewLevels.GameLogicTools
{
    public class LevelTransformService : IDisposable
    {
        private LevelDataModel m_levelDataModel;
        private TutorialLevelHandler m_tutorialLevelHandler;
        private ActiveItemDataModel m_activeItemDataModel;

        /// <summary>
        /// Holds the current delay before the next Change. It is rerolled between the min and max
        /// delays each time Wait is entered, or set to 0.5 seconds once an end check has asked not
        /// to wait.
        /// </summary>
        private float m_timeWait = 3f;
        private readonly int m_transformationDuration = 3;
        private readonly float m_transformationDelayMin = 3f;
        private readonly float m_transformationDelayMax = 6f;
        private readonly int m_transformationBlinkCount = 2;

        private State m_currentState = State.nope;
        private float m_currentWaitTime;
        private float m_movingTime;

        private LevelItemTransform m_currentTransformItem;
        /// <summary>
        /// m_activeItems is the shuffled queue of items still to transform. m_transfotmationItems
        /// holds items that finished in form A. m_historyTransformation holds the IDs already
        /// picked by Search, so that successive searches rotate through different items.
        /// </summary>
        private List<LevelItemTransform> m_activeItems = new List<LevelItemTransform>();
        private List<LevelItemTransform> m_transfotmationItems = new List<LevelItemTransform>();
        private List<int> m_historyTransformation = new List<int>();
        private int m_cycleStop = 1;
        private bool m_isShow;
        private bool m_isDontWait;
        private Vector4 m_startColor = Vector4.zero;
        private Vector4 m_endColor = Vector4.zero;



        /// <summary>
        /// Subscribes to the global force-transform and click events, then enters Wait, which rolls
        /// the first delay. Dispose must run to remove these handlers.
        /// </summary>
        public LevelTransformService(LevelDataModel levelDataModel, TutorialLevelHandler tutorialLevelHandler, ActiveItemDataModel activeItemDataModel)
        {
            m_levelDataModel = levelDataModel;
            m_tutorialLevelHandler = tutorialLevelHandler;
            m_activeItemDataModel = activeItemDataModel;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnForceItemsTransformEvent += ForceItemTransform;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnClickItemEvent += ChecEnd;
            SwichState(State.Wait);
        }

        /// <summary>
        /// Returns early while the level is paused, so timers and animation progress freeze instead
        /// of jumping ahead.
        /// </summary>
        public void Tick()
        {
            if (m_levelDataModel.IsPause) return;
            switch (m_currentState)
            {
                case State.Transform:
                    TransformItem();
                    break;
                case State.Search:
                    SearchItem();
                    break;
                case State.Wait:
                    Wait();
                    break;
                case State.Change:
                    ChangeItem();
                    break;
                default:
                    break;
            }
        }

        private void TransformItem()
        {
            if (m_currentTransformItem == null)
            {
                SwichState(State.Change); return;
            }

            // Progress is computed before this frame's delta is added, so the first frame draws t
            // = 0. The colors are blended both ways at once: t1 moves from start to end while
            // endColor moves from end to start.
            float t = FTransformation(m_movingTime / m_transformationDuration);
            Vector4 t1 = Vector4.Lerp(m_startColor, m_endColor, t);
            Vector4 endColor = Vector4.Lerp(m_endColor, m_startColor, t);
            m_movingTime += Time.deltaTime;
            m_currentTransformItem.TransformAtoB(t1, endColor);
            // isA is true when the start color's w channel equals 1. An item that finishes in form
            // A is kept for later reversal and taken out of the shared active item list. The end
            // check then runs with ID 0.
            if (m_movingTime >= m_transformationDuration)
            {
                var isA = m_startColor.w == 1;
                m_currentTransformItem.TransformInstnce(isA);

                if (isA)
                {
                    m_transfotmationItems.Add(m_currentTransformItem); 
                    if (m_activeItemDataModel.ActiveItems.Contains(m_currentTransformItem))
                        m_activeItemDataModel.ActiveItems.Remove(m_currentTransformItem);
                }

                m_currentTransformItem = null;
                SwichState(State.Wait);
                ChecEnd(0);
            }


        }
        
        /// <summary>
        /// Matches by absolute ID, so a pairID of 5 or -5 finds an item with ID 5 or -5. It
        /// searches the finished items first, then the queue, and last the item mid-animation,
        /// which must match exactly. The found item is turned back with TransformInstnce(false) and
        /// removed from its list; an interrupted animation returns the machine to Wait.
        /// </summary>
        private void ForceItemTransform(int pairID)
        {
            var item = m_transfotmationItems.Find(it => Mathf.Abs(it.ID) == Mathf.Abs(pairID));
            if (item == null)
            {
                item = m_activeItems.Find(it => Mathf.Abs(it.ID) == Mathf.Abs(pairID));
                if (item == null)
                {
                    if (m_currentTransformItem != null)
                    {
                        if (m_currentTransformItem.ID == pairID)
                        {
                            m_currentTransformItem.TransformInstnce(false);
                            m_currentTransformItem = null;
                            SwichState(State.Wait);
                        }
                    }
                    return;
                }
                else
                {
                    
                    m_activeItems.Remove(item);
                    item.TransformInstnce(false);
                    return;
                }
               
            }

            item.TransformInstnce(false);
            m_transfotmationItems.Remove(item);
        }

        /// <summary>
        /// Candidates are items of exactly type LevelItemTransform that can transform, are active
        /// in the hierarchy and are not staying. Walking from the end of the list, it takes up to
        /// three whose IDs are not yet in the history, or only one in the tutorial or when exactly
        /// three candidates exist. Example: with IDs 1..5 and an empty history, it picks 5, 4 and
        /// 3, and the next search picks 2 and 1. The history then holds 5 IDs, so the following
        /// search clears it first.
        /// </summary>
        private void SearchItem()
        {
            var targets = m_levelDataModel.LevelItems.FindAll(it => it.GetType() == typeof(LevelItemTransform) && ((LevelItemTransform)it).IsCanTransform == true && it.gameObject.activeInHierarchy && it.IsStaying == false);

            var resultTransorm = new List<LevelItemTransform>();

            if (m_historyTransformation.Count >= targets.Count)
                m_historyTransformation.Clear();
            int count = 0;

            // With one candidate or none (m_cycleStop is 1), the cycle halts in nope.
            if (targets.Count <= m_cycleStop)
            {
                SwichState(State.nope);
                return;
            }

                for (int i = targets.Count - 1; i >= 0; i--)
                {
                    if (m_historyTransformation.Contains(targets[i].ID) == false)
                    {
                        resultTransorm.Add(targets[i] as LevelItemTransform);
                        m_historyTransformation.Add(targets[i].ID);
                        count += 1;
                    }

                    if (m_tutorialLevelHandler.IsTutorActive && count == 1) break;
                    if (targets.Count == 3 && count == 1) break;

                    if (count == 3)
                        break;
                }

            m_activeItems.Clear();
            m_activeItems.AddRange(resultTransorm);
            // Ordering by a fresh random value per item shuffles the picked items.
            m_activeItems = m_activeItems.OrderBy(it => UnityEngine.Random.value).ToList();
            SwichState(State.Change);
        }

        /// <summary>
        /// When the queue is empty, finished form-A items are moved back into it in random order so
        /// they get turned back. Only when there are none does it Search for new items. Entering
        /// Transform here leaves no current item, so the next TransformItem call hands control
        /// straight back to Change, which then takes the first of these items.
        /// </summary>
        private void ChangeItem()
        {
            if (m_activeItems.Count == 0)
            {
                if (m_transfotmationItems.Count > 0)
                {
                    m_activeItems.Clear();
                    m_activeItems.AddRange(m_transfotmationItems);
                    m_transfotmationItems.Clear();
                    m_activeItems = m_activeItems.OrderBy(it => UnityEngine.Random.value).ToList();
                    SwichState(State.Transform);
                    return;
                }

                SwichState(State.Search);
                return;
            }

            // Items deactivated while queued are dropped, recursing until an active item is found
            // or the queue is empty.
            if (m_activeItems[0].gameObject.activeInHierarchy == false)
            {
                m_activeItems.Remove(m_activeItems[0]);
                ChangeItem();
                return;
            }


            m_currentTransformItem = m_activeItems[0];
            m_activeItems.Remove(m_activeItems[0]);
            SwichState(State.Transform);

            
        }

        /// <summary>
        /// In the tutorial the delay is fixed at 1 second. Time accumulates until it exceeds the
        /// delay, then Change runs.
        /// </summary>
        private void Wait()
        {
            float waitTime = m_tutorialLevelHandler.IsTutorActive ? 1 : m_timeWait;


            if (m_currentWaitTime <= waitTime)
            {
                m_currentWaitTime += Time.deltaTime;
            }
            else
            {
                SwichState(State.Change);
            }
        }

        /// <summary>
        /// Re-entering the current state is ignored, so repeated calls do not reset timers or
        /// progress. Entering Wait rolls a new delay and resets the counter; entering Transform
        /// resets progress and reads the current item's two colors.
        /// </summary>
        private void SwichState(State state)
        {
            if (m_currentState == state) return;

            m_currentState = state;
            if (state == State.Wait)
            {
                if (m_isDontWait == false)
                    m_timeWait = UnityEngine.Random.Range(m_transformationDelayMin, m_transformationDelayMax);
                else
                    m_timeWait = 0.5f;
                m_currentWaitTime = 0;
            }
            if (state == State.Transform)
            {
                m_isShow = false;
                m_movingTime = 0;
                if (m_currentTransformItem != null)
                {
                    m_startColor = m_currentTransformItem.GetColorA();
                    m_endColor = m_currentTransformItem.GetColorB();
                }
            }
        }

        /// <summary>
        /// With blink count 2, this computes (cos(5πt − π) + 1) / 2. Progress t = 0 gives 0, 0.2
        /// gives 1, 0.4 gives 0 and 1 gives 1, so the colors flash twice before settling on the end
        /// blend.
        /// </summary>
        private float FTransformation(float t)
        {
            return (Mathf.Cos(t * (m_transformationBlinkCount * 2 + 1) * Mathf.PI - Mathf.PI) + 1) / 2;
        }

        private enum State
        {
            Transform, Search, Change, Wait, nope
        }

        /// <summary>
        /// The ID argument is not read. Nothing happens while more than two candidates remain. In
        /// Wait, pending form-A items or a queue headed by a negative ID trigger an immediate
        /// Change, and later waits use the 0.5 second delay; otherwise the cycle halts in nope.
        /// </summary>
        private void ChecEnd(int ID)
        {
            var targets = m_levelDataModel.LevelItems.FindAll(it => it.GetType() == typeof(LevelItemTransform) && ((LevelItemTransform)it).IsCanTransform == true && it.gameObject.activeInHierarchy && it.IsStaying == false);
            if (targets.FindAll(it=>it.gameObject.activeInHierarchy).Count > 2)
                return;

            if (m_currentState == State.nope) return;

            if (m_currentState == State.Wait)
            {
                if (m_transfotmationItems.Count != 0)
                {
                    m_isDontWait = true;
                    // Clearing the queue makes Change take the form-A items back instead of
                    // continuing with new ones.
                    m_activeItems.Clear();
                    SwichState(State.Change);
                    return;
                }
                else if (m_activeItems.Count != 0)
                {
                    if (m_activeItems[0].ID < 0)
                    {
                        m_isDontWait = true;
                        SwichState(State.Change);
                    }
                    else
                    {
                        SwichState(State.nope);
                    }
                    
                }
                else
                {
                    SwichState(State.nope);
                    return;
                }

            }

            // If the running animation started from form A, swapping the colors runs the rest of
            // it in reverse. The isA check at its end then reads the swapped start color.
            if (m_currentState == State.Transform)
            {
                if (m_startColor.w == 1)
                {
                    var temp = m_startColor;
                    m_startColor = m_endColor;
                    m_endColor = temp;
                }
                
            }
        }

        /// <summary>
        /// Removes the handlers the constructor added, so a disposed service no longer reacts to
        /// global events.
        /// </summary>
        public void Dispose()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnForceItemsTransformEvent -= ForceItemTransform;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnClickItemEvent -= ChecEnd;
        }

        public class FactoryTransformService : PlaceholderFactory<LevelTransformService>
        {
        }

    }
}
