/*
 * Moves a pointer across the level and raises bot clicks, one element at a time, on a batch of
 * elements supplied by a caller function: it waits, glides to the element, pauses briefly, then
 * clicks. Only one move coroutine is tracked in m_move, and each retarget stops it before
 * AnalyzeItems fetches a fresh batch and restarts from index 0. Global events stop, pause, resume
 * or restart the cycle, and a player click on a pending element retargets the bot. Initialize sets
 * the speed, wait and event wiring, and OnDestroy unsubscribes from the events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Core.Level.HO;
using Zenject;
using Assets.Scripts.System.DataBase.Tools;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.System.DataBase.Models.Bot;
using Console = Assets.Scripts.System.Application.Console;

namespace Assets.Scripts.Core.Level
{
    public class BotController : MonoBehaviour
    {
        [SerializeField] private Transform m_botPointer;

        private List<HO_Element> m_hoElements = new List<HO_Element>();
        /// <summary>
        /// Called on each retarget to get the next batch; a null or empty result leaves the bot
        /// idle until an event triggers AnalyzeItems again.
        /// </summary>
        private Func<List<HO_Element>> m_getElement;

        /// <summary>
        /// Pointer speed in world units per second, passed to Vector3.MoveTowards.
        /// </summary>
        private float m_moveSpeed = 10f;
        /// <summary>
        /// Seconds the bot waits before starting each glide.
        /// </summary>
        private float m_waitTime = 1f;
        /// <summary>
        /// Seconds between arriving at a target and clicking it.
        /// </summary>
        private float m_clickDelay = 0.5f;

        /// <summary>
        /// Position in m_hoElements of the element being approached; it is reset to 0 each time a
        /// batch is fetched.
        /// </summary>
        private int m_index;
        /// <summary>
        /// The running Move coroutine; it is stopped before a restart so an older glide is not left
        /// running.
        /// </summary>
        private Coroutine m_move;

        private LevelModel m_levelModel;
        private bool m_isActive;
        private bool m_isCardspot;
        private BotSettingsModel m_botSettings;
        private FileManager m_fileManager;

        /// <summary>
        /// Zenject calls this to inject the file manager.
        /// </summary>
        [Inject]
        private void Construct(FileManager fileManager)
        {
            m_fileManager = fileManager;
        }

        public void Initialize(Func<List<HO_Element>> getElement, float botSpeed, float botWaitTime, LevelModel levelModel)
        {
            string path = Application.persistentDataPath + "/Scenario/bot_settings.xml";
            if (global::System.IO.File.Exists(path))
            {
                try
                {
                    m_botSettings = null;
                }
                catch
                {
                    global::System.IO.File.Delete(path);
                    m_botSettings = null;
                }
            }
            else
                m_botSettings = null;

            InitBotSpeed(ref botSpeed, ref botWaitTime, levelModel);

            RestartBot(getElement, botSpeed, botWaitTime, levelModel);
            InitEvent();
            // On cardspot levels, player clicks are ignored and the bot stops after its batch
            // instead of fetching another.
            m_isCardspot = levelModel.Type == "cardspot";
        }

        /// <summary>
        /// Runs only when settings are loaded; it lowers botSpeed and raises botWaitTime through
        /// ref parameters, so the caller's variables carry the result.
        /// </summary>
        private void InitBotSpeed(ref float botSpeed, ref float botWaitTime, LevelModel levelModel)
        {
            if (m_botSettings == null)
                return;

            var loseCount = Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLoseCount(levelModel.LevelNumber);
            var maxLevel = Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete();
            // The Hard and VeryHard classes use the hard minimum-loss threshold; all other classes
            // use the easy one.
            var minSteps = (levelModel.LevelClass == (int) LevelClasses.Hard || levelModel.LevelClass == (int) LevelClasses.VeryHard) ? m_botSettings.MinimalLosesHard : m_botSettings.MinimalLosesEasy;

            Console.LOG($"[Bot] Level preconditions. Max level: {maxLevel}, current level: {levelModel.LevelNumber}, lose count: {loseCount}, level class: {levelModel.LevelClass}");
            Console.LOG($"[Bot] Settings. Speed deg: {m_botSettings.SpeedDegradation}, wait deg: {m_botSettings.WaitingDegradation}, easy steps: {m_botSettings.EasySteps}, hard steps: {m_botSettings.HardySteps}, min lose easy: {m_botSettings.MinimalLosesEasy}, min lose hard: {m_botSettings.MinimalLosesHard}, max iterations easy: {m_botSettings.MaxIterationsEasy}, max iterations hard: {m_botSettings.MaxIterationsHard}");

            // There is no slowdown if more levels are complete than this level's number, or if the
            // player has lost fewer times than the threshold.
            if (maxLevel > levelModel.LevelNumber || loseCount < minSteps)
            {
                Console.LOG("[Bot] No conditions for bot degradation");
                return;
            }
                
            Console.LOG("[Bot] Slowing down");

            // Gives one iteration at the threshold and one more per extra loss: a lose count of 5
            // with a threshold of 3 gives 3.
            var size = loseCount - minSteps + 1;
            if (levelModel.IsModeHard)
            {
                Console.LOG("[Bot] Level belongs to second category");
                size = Math.Min(size, m_botSettings.MaxIterationsHard);

                Console.LOG($"[Bot] Current degradation iteration: " + size);

                // In hard mode the first iteration uses the hard step size and the rest use the
                // easy one; e.g. 3 iterations, speed degradation 0.5, 4 hard steps and 1 easy step
                // take 2 + 0.5 + 0.5 = 3 off the speed.
                for (int i = 1; i <= size; i++)
                {
                    if (i == 1)
                    {
                        botSpeed -= m_botSettings.SpeedDegradation * m_botSettings.HardySteps;
                        botWaitTime += m_botSettings.WaitingDegradation * m_botSettings.HardySteps;
                    }                        
                    else
                    {
                        botSpeed -= m_botSettings.SpeedDegradation * m_botSettings.EasySteps;
                        botWaitTime += m_botSettings.WaitingDegradation * m_botSettings.EasySteps;
                    }
                }
            }
            else
            {
                // Outside hard mode the cap uses the hard maximum only for the Hard class, so
                // VeryHard gets the easy cap here.
                size = Math.Min(size, levelModel.LevelClass == (int) LevelClasses.Hard ? m_botSettings.MaxIterationsHard : m_botSettings.MaxIterationsEasy);

                Console.LOG($"[Bot] Current degradation iteration: " + size);

                for (int i = 1; i <= size; i++)
                {
                    botSpeed -= m_botSettings.SpeedDegradation * m_botSettings.EasySteps;
                    botWaitTime += m_botSettings.WaitingDegradation * m_botSettings.EasySteps;
                }
            }
        }

        private void InitEvent()
        {
            ApplicationContainer.Instance.EventHolder.OnItemActiveEvent += OnPlayerClick;
            ApplicationContainer.Instance.EventHolder.OnBotStopEvent += Stop;
            ApplicationContainer.Instance.EventHolder.OnBotWaitEvent += Wait;
            ApplicationContainer.Instance.EventHolder.OnBotResumeEvent += Resume;
            ApplicationContainer.Instance.EventHolder.OnBombActiveEvent += RestartAfterBomb;
        }

        /// <summary>
        /// The null check lets OnDestroy run even when the container is already gone.
        /// </summary>
        private void UninitEvent()
        {
            if (ApplicationContainer.Instance == null)
                return;

            ApplicationContainer.Instance.EventHolder.OnItemActiveEvent -= OnPlayerClick;
            ApplicationContainer.Instance.EventHolder.OnBotStopEvent -= Stop;
            ApplicationContainer.Instance.EventHolder.OnBotWaitEvent -= Wait;
            ApplicationContainer.Instance.EventHolder.OnBotResumeEvent -= Resume;
            ApplicationContainer.Instance.EventHolder.OnBombActiveEvent -= RestartAfterBomb;
        }

        public Vector3 BotPointerPosition()
        {
            return m_botPointer.position;
        }

        private void AnalyzeItems()
        {
            // The index resets before the fetch, even when the fetch returns nothing.
            m_index = 0;
            List<HO_Element> elements = m_getElement.Invoke();
            // On a null or empty batch, m_hoElements keeps its old batch and no move starts.
            if (elements == null || elements.Count == 0)
                return;

            m_hoElements = elements;
            MoveToCurrentTarget();

            // On static card spots, every element of the batch is marked as targeted at once.
            if (m_levelModel.CardSpot == (int) CardSpotType.Static)
            {
                foreach (var item in m_hoElements)
                    item.IsTargetedByBot = true;
            }
        }

        public void RestartBot(Func<List<HO_Element>> getElement, float botSpeed, float botWaitTime, LevelModel levelModel)
        {
            Console.LOG(string.Format("[Bot] Starting bot with params: speed = {0}; waiting time = {1}", botSpeed, botWaitTime));
            m_botPointer.gameObject.SetActive(true);
            m_isActive = true;
            // A z of 100 matches the z that Move gives its targets, so the arrival check
            // effectively compares only x and y.
            m_botPointer.position = new Vector3(0.0f, 0.0f, 100.0f);
            m_getElement = getElement;
            m_moveSpeed = botSpeed;
            m_waitTime = botWaitTime;
            m_levelModel = levelModel;
            AnalyzeItems();
        }

        private void Resume()
        {
            AnalyzeItems();
        }

        /// <summary>
        /// Unlike Stop, Wait keeps the bot active and empties the batch, so Resume can start moving
        /// again straight away.
        /// </summary>
        private void Wait()
        {
            foreach (var item in m_hoElements)
            {
                item.IsTargetedByBot = false;
                item.DeactivateItem();
            }

            if (m_move != null)
            {
                StopCoroutine(m_move);
                m_move = null;
            }
            m_hoElements.Clear();
        }

        private void Stop()
        {
            // With m_isActive false, MoveToCurrentTarget starts no glides, even when later events
            // call AnalyzeItems.
            m_isActive = false;
            m_botPointer.gameObject.SetActive(false);

            foreach (var item in m_hoElements)
            {
                item.IsTargetedByBot = false;
                item.DeactivateItem();
            }

            if (m_move != null)
            {
                StopCoroutine(m_move);
                m_move = null;
            }
        }

        private void OnPlayerClick(LevelItem item)
        {
            if (m_isCardspot)
                return;

            // Retargets only when the player clicked an element of the current batch that the bot
            // has not activated yet.
            bool move = false;
            foreach (var hoItem in m_hoElements)
            {
                if (hoItem == item && !hoItem.IsActiveByBot)
                {
                    move = true;
                    break;
                }
            }

            if (move)
            {
                foreach (var hoItem in m_hoElements)
                    hoItem.IsTargetedByBot = false;

                if (m_move != null)
                {
                    StopCoroutine(m_move);
                    m_move = null;
                }

                AnalyzeItems();
            }
        }

        private void RestartAfterBomb(Vector3 position)
        {
            // Stops the current glide and fetches a fresh batch; the bomb position is not used.
            if (m_move != null)
            {
                StopCoroutine(m_move);
                m_move = null;
            }

            AnalyzeItems();
        }

        private void MoveToCurrentTarget()
        {
            if (m_isActive)
                m_move = StartCoroutine(Move());
        }

        private void OnMoveFinish()
        {
            BotClick();
        }

        private void BotClick()
        {
            // Outside cardspot, every element in the batch is marked as active by the bot on each
            // click; in cardspot, only the clicked element is marked.
            if (!m_isCardspot)
            {
                foreach (var item in m_hoElements)
                    item.IsActiveByBot = true;
            }
            else
                m_hoElements[m_index].IsActiveByBot = true;

            if (!m_isCardspot)
            {
                ApplicationContainer.Instance.EventHolder.OnBotClick(m_hoElements[m_index]);

                m_index++;
                // After the last element a new batch is fetched, so the bot keeps going.
                if (m_index >= m_hoElements.Count)
                    AnalyzeItems();
                else
                    MoveToCurrentTarget();
            }
            else
            {
                ApplicationContainer.Instance.EventHolder.OnBotClick(m_hoElements[m_index]);

                m_index++;
                // In cardspot the bot goes idle after the last element until an event restarts it.
                if (m_index < m_hoElements.Count)
                    MoveToCurrentTarget();
            }
            
        }

        private IEnumerator Move()
        {
            yield return new WaitForSeconds(m_waitTime);

            // The target position is read once per glide, after the wait, so a target that moves
            // later is not followed.
            Vector3 endPosition = m_hoElements[m_index].transform.position;
            endPosition = new Vector3(endPosition.x, endPosition.y, 100.0f);
            bool move = true;

            while (move)
            {
                // MoveTowards lands exactly on the target, which lets the equality check end the
                // loop.
                m_botPointer.position = Vector3.MoveTowards(m_botPointer.position, endPosition, Time.deltaTime * m_moveSpeed);
                if (m_botPointer.position == endPosition)
                {
                    move = false;
                    yield return new WaitForSeconds(m_clickDelay);
                    // OnMoveFinish can start the next Move and overwrite m_move while this
                    // coroutine finishes its last frame.
                    OnMoveFinish();
                }
                yield return null;
            }
        }

        private void OnDestroy()
        {
            UninitEvent();
        }
    }
}
