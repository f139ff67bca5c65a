/*
 * Moves one randomly chosen level item at a time to a new spot through a small state machine.
 * Construction starts in Wait, which counts up to m_duration seconds. Search then draws a random
 * item and, if it qualifies, switches to Move, whose entry step records the start point and a
 * target from RandomPairItemPos. Move eases the item there over the same duration, commits the
 * position with SetPosition and returns to Wait with the timer reset. Tick does nothing while the
 * level is paused or the tutorial controller is active, so all timers freeze then.
 */
namespace Assets.Scripts.Core.NewLevels.GameLogicTools
{
    using Models;
    using UnityEngine;
    using Assets.Scripts.Core.NewLevels.Items;
    using Assets.Scripts.System.Tools;
    using Assets.Scripts.System.Application;

    public class LevelIsMovingService : global::System.IDisposable
    {
        #region FIELDS

        private LevelDataModel m_levelDataModel;
        private RandomPosForItemService m_randomPosForItemService;
        /// <summary>
        /// m_duration (1 second) sets both the pause between moves and the length of each move.
        /// </summary>
        private float m_currentTime, m_duration = 1;

        private Assets.Scripts.Core.NewLevels.Items.LevelItem m_levelItem;

        private ActiveItemDataModel m_activeItemDataModel;

        private State m_currentState;

        private TutorialLevelHandler m_tutorialLevelHandler;

        private bool m_isMove;

        private float m_movingTime;

        private Vector3 m_startPos = Vector3.zero, m_endPos = Vector3.zero;

        #endregion

        #region PROPS
        #endregion

        #region CLASS_LIFE_CYCLE

        public LevelIsMovingService(LevelDataModel levelDataModel, RandomPosForItemService randomPosForItemService,
            ActiveItemDataModel activeItemDataModel, TutorialLevelHandler tutorialLevelHandler)
        {
            m_levelDataModel = levelDataModel;
            m_randomPosForItemService = randomPosForItemService;
            m_activeItemDataModel = activeItemDataModel;
            m_tutorialLevelHandler = tutorialLevelHandler;
            // The field starts at Nop, its default value, so this switch is not skipped by the
            // same-state check.
            SwichState(State.Wait);
        }

        public void Tick()
        {
            if (m_levelDataModel.IsPause)
            {
                return;
            }

            if (Singleton<ApplicationContainer>.Instance.TutorialController.IsActive)
            {
                return;
            }

            switch (m_currentState)
            {
                case State.Nop:
                    break;
                case State.Serch:
                    Search();
                    break;
                case State.Wait:
                    Wait();
                    break;
                case State.Move:
                    Move();
                    break;
            }
        }

        private void SwichState(State state)
        {
            // A request for the current state changes nothing, so Move's entry work runs only on
            // an actual transition.
            if (m_currentState == state)
            {
                return;
            }
            
            m_currentState = state;

            if (state == State.Move)
            {
                m_movingTime = 0;
                // The target keeps the item's current z, so only x and y are animated.
                var randPos = m_randomPosForItemService.RandomPairItemPos(m_levelItem);
                m_endPos = new Vector3(randPos.x, randPos.y, m_levelItem.transform.localPosition.z);
                m_startPos = m_levelItem.transform.localPosition;
            }
        }

        #endregion

        #region METHODS

        private void Search()
        {
            // One random pick per frame; a rejected pick leaves the state at Serch, so the next
            // Tick draws again.
            int ranItemsIndex = UnityEngine.Random.Range(0, m_levelDataModel.LevelItems.Count);

            m_levelItem = m_levelDataModel.LevelItems[ranItemsIndex];

            // Rejected are items in ActiveItems, bombs, carriage items, items in the panel,
            // disabled objects and tutorial pairs.
            if (m_activeItemDataModel.ActiveItems.Contains(m_levelItem) ||
                m_levelItem is LevelItemBombs
                || m_levelItem.IsCarriage
                || m_levelItem.InPanel
                || !(m_levelItem.isActiveAndEnabled)
                || m_tutorialLevelHandler.TutorialPairs.Contains(m_levelItem))
            {
                m_levelItem = null;
                return;
            }

            if (m_levelItem != null)
            {
                SwichState(State.Move);
            }
            else
            {
                SwichState(State.Nop);
            }
        }

        private void Wait()
        {
            // Because of <=, the wait ends on the first frame after m_currentTime passes
            // m_duration; m_currentTime is reset only when a move ends.
            if (m_currentTime <= m_duration)
            {
                m_currentTime += Time.deltaTime;
            }
            else
            {
                SwichState(State.Serch);
            }
        }

        private void Move()
        {

            if (m_movingTime >= m_duration)
            {
                // SetPosition receives the last interpolated position, not m_endPos, because the
                // final Lerp ran while m_movingTime was still below m_duration.
                m_levelItem.SetPosition(m_levelItem.transform.localPosition);
                m_levelItem = null;
                m_currentTime = 0;
                SwichState(State.Wait);
            }
            else
            {
                m_levelItem.transform.localPosition = Vector3.Lerp(m_startPos, m_endPos, Sinus(m_movingTime, m_duration));
                m_movingTime += Time.deltaTime;
            }
        }

        private float Sinus(float time, float duration)
        {
            // Cosine ease from 0 to 1 with zero slope at both ends: time 0 gives (cos(-π)+1)/2 =
            // 0, half the duration gives 0.5 and the full duration gives 1.
            return (Mathf.Cos(time / duration * Mathf.PI - Mathf.PI) + 1f) / 2f;
        }

        public class FactoryMovingService : Zenject.PlaceholderFactory<LevelIsMovingService>
        {
        }

        private enum State
        {
            Nop, Serch, Wait, Move
        }

        public void Dispose()
        {
        }

        #endregion
    }
}
