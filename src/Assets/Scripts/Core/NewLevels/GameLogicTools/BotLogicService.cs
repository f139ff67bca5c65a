/*
 * Runs a computer-controlled pointer that competes with the player by picking matching items on
 * its own. Tick drives a small state machine: Wait counts down a delay, Serch picks a group of
 * same-ID targets, and Move glides the pointer to each target and hands it to the click service.
 * The targets and the pointer object live on the shared BotDataModel. InitBot must run before the
 * bot acts, because the bot starts in Nope, where Tick only shows the pointer. InitBot loads
 * settings, slows the bot after repeated losses, subscribes to three global events and enters
 * Wait; Dispose removes those subscriptions.
 */
using static Assets.Scripts.Core.NewLevels.Items.LevelBotPointer;
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Bot;
using Assets.Scripts.System.DataBase.Models.Level;
using System;
using System.Collections.Generic;
using Zenject;
using Console = Assets.Scripts.System.Application.Console;

namespace Assets.Scripts.Core.NewLevels.GameLogicTools
{
    public class BotLogicService : IDisposable
    {
        public class FactoryBotLogicService : PlaceholderFactory<BotLogicService>
        {
        }

        private enum State
        {
            Wait,
            Serch,
            Move,
            Nope
        }

        private LevelDataModel m_levelDataModel;
        private ResourceLevelService m_resourceLevelService;
        private BotDataModel m_botdataModel;

        private BotSettingsModel m_botSettings;

        /// <summary>
        /// Starting in Nope keeps Tick from doing anything but showing the pointer until InitBot
        /// switches to Wait.
        /// </summary>
        private State m_currentState = State.Nope;

        private float m_botSpeed;
        private float m_botWaitTime;

        /// <summary>
        /// Seconds spent in the current Wait; SwitchState resets it only when Wait is entered from
        /// another state.
        /// </summary>
        private float m_currentTime;
        private UnityEngine.Vector3 m_endPos = UnityEngine.Vector3.zero;
        /// <summary>
        /// Position in TargetBotItem of the item being moved to. Search and SearchOnCards set it to
        /// 0, and Wait advances it before each later move.
        /// </summary>
        private int m_index = -1;
        private ActiveItemDataModel m_activItem;

        private FactoryBotPointer m_botPointerFactory;
        private bool m_botPointerInited;

        private ClickItemService m_clickItemService;
        private TutorialLevelHandler m_tutorialLevelHandler;

        /// <summary>
        /// The pointer is created here and pushed to z = 100, the same depth Move uses for its
        /// targets, then hidden until the first Tick that passes the tutorial and pause checks.
        /// </summary>
        public BotLogicService(LevelDataModel levelDataModel, ResourceLevelService resourceLevelService,
            BotDataModel botDataModel, ActiveItemDataModel activeItemDataModel, FactoryBotPointer factoryBotPointer,
            ClickItemService clickItemService, TutorialLevelHandler tutorialLevelHandler)
        {
            m_levelDataModel = levelDataModel;
            m_resourceLevelService = resourceLevelService;
            m_botdataModel = botDataModel;
            m_activItem = activeItemDataModel;
            m_botPointerFactory = factoryBotPointer;
            m_clickItemService = clickItemService;

            m_botdataModel.CurrentBotPointer = m_botPointerFactory.Create();
            m_botdataModel.CurrentBotPointer.transform.position = new UnityEngine.Vector3(
                m_botdataModel.CurrentBotPointer.transform.position.x,
                m_botdataModel.CurrentBotPointer.transform.position.y,
                100);

            m_botdataModel.CurrentBotPointer.gameObject.SetActive(false);

            m_tutorialLevelHandler = tutorialLevelHandler;
        }

        /// <summary>
        /// Order matters: tutorial and pause return before the pointer is shown, so it stays
        /// hidden. Freeze time and boost are checked after, so the pointer is visible but does not
        /// act.
        /// </summary>
        public void Tick()
        {
            if (m_tutorialLevelHandler.IsTutorActive)
            {
                return;
            }

            if (m_levelDataModel.IsPause)
            {
                return;
            }

            if (!m_botPointerInited)
            {
                m_botPointerInited = true;
                m_botdataModel.CurrentBotPointer.gameObject.SetActive(true);
            }

            if (m_levelDataModel.IsActiveFreezTime || m_botdataModel.IsBoostActive)
            {
                return;
            }

            switch (m_currentState)
            {
                case State.Wait:
                    Wait();
                    break;
                case State.Serch:
                    Search();
                    break;
                case State.Move:
                    Move();
                    break;
                case State.Nope:
                    break;
            }
        }

        /// <summary>
        /// GetBotSettings must run before InitBotSetting, which reads the minimal-loss and
        /// iteration limits from m_botSettings.
        /// </summary>
        public void InitBot(LevelModel levelModel)
        {
            m_botSettings = m_resourceLevelService.GetBotSettings(levelModel);

            InitBotSetting(levelModel);

            InitEvents();

            SwitchState(State.Wait);
        }

        private void InitEvents()
        {
            Singleton<ApplicationContainer>
                    .Instance
                    .EventHolder
                    .OnResumeBotAfterLoseEvent += ResumeBotAfterLose;

            Singleton<ApplicationContainer>
                .Instance
                .EventHolder
                .OnCardsMatchCompleteEvent += CardsMatchComplete;

            Singleton<ApplicationContainer>
                .Instance
                .EventHolder
                .OnCardShiftFinishEvent += CardShiftFinish;
        }

        /// <summary>
        /// Starts from the level's base speed and wait, then weakens the bot once per degradation
        /// iteration when the player keeps losing a level they have not passed. For example, 5
        /// losses with a minimum of 3 give 5 - 3 + 1 = 3 iterations. With SpeedDegradation 0.5 and
        /// EasySteps 2, that lowers the speed by 3 × 0.5 × 2 = 3.
        /// </summary>
        private void InitBotSetting(LevelModel levelModel)
        {
            m_botSpeed = levelModel.BotSpeed;
            m_botWaitTime = levelModel.BotWaitTime;
            Console.LOG($"[Bot]Bot Speed base = {m_botSpeed} Bot Wait base = {m_botWaitTime}");

            int currentLoseCount = Singleton<ApplicationContainer>
                    .Instance
                    .DataBaseHolder
                    .LevelDataController
                    .GetLoseCount(levelModel.LevelNumber);

            var completeLevelCount = Singleton<ApplicationContainer>
                .Instance
                .DataBaseHolder
                .LevelDataController
                .GetLevelCountComplete();

            // Level classes 2 and 3 use the hard loss threshold. In the non-hard-mode branch
            // below, though, only class 3 uses the hard iteration cap.
            int minimalLoses = levelModel.LevelClass == 3 || levelModel.LevelClass == 2 ?
                m_botSettings.MinimalLosesHard : m_botSettings.MinimalLosesEasy;

            // No degradation when the completed-level count is above this level's number, or when
            // losses are still below the threshold; the extra 0.5 s at the end is skipped too.
            if (completeLevelCount > levelModel.LevelNumber ||
                currentLoseCount < minimalLoses)
            {
                return;
            }

            int currentDegradationIteration = currentLoseCount - minimalLoses + 1;

            if (levelModel.IsModeHard)
            {
                currentDegradationIteration =
                    Math.Min(currentDegradationIteration, m_botSettings.MaxIterationsHard);

                // In hard mode the first iteration weakens the bot by HardySteps, and each later
                // one by EasySteps.
                for (int i = 1; i <= currentDegradationIteration; i++)
                {
                    if (i == 1)
                    {
                        m_botSpeed -= m_botSettings.SpeedDegradation * m_botSettings.HardySteps;
                        m_botWaitTime += m_botSettings.WaitingDegradation * m_botSettings.HardySteps;
                    }
                    else
                    {
                        m_botSpeed -= m_botSettings.SpeedDegradation * m_botSettings.EasySteps;
                        m_botWaitTime += m_botSettings.WaitingDegradation * m_botSettings.EasySteps;
                    }
                }
            }
            else
            {
                currentDegradationIteration =
                    Math.Min(
                        currentDegradationIteration,
                        levelModel.LevelClass == 3 ? m_botSettings.MaxIterationsHard : m_botSettings.MaxIterationsEasy);

                for (int i = 1; i <= currentDegradationIteration; i++)
                {
                    m_botSpeed -= m_botSettings.SpeedDegradation * m_botSettings.EasySteps;
                    m_botWaitTime += m_botSettings.WaitingDegradation * m_botSettings.EasySteps;
                }
            }

            Console.LOG($"[Bot]Current Lose Count = {currentLoseCount} " +
                $"Current deg iteration = {currentDegradationIteration}");

            Console.LOG($"[Bot]Bot Speed cerrent = {m_botSpeed} Bot Wait current = {m_botWaitTime}");

            // This extra half second of wait is applied only on the degraded path.
            m_botWaitTime += 0.5f;
        }

        private void SwitchState(State state)
        {
            // Re-entering the same state is ignored. For example, a resume event that arrives
            // while the bot is already in Wait keeps the elapsed time instead of restarting the
            // delay.
            if (state == m_currentState)
            {
                return;
            }

            m_currentState = state;

            switch (state)
            {
                case State.Wait:
                    m_currentTime = 0.0f;
                    break;
                case State.Serch:
                    break;
                case State.Move:
                    break;
                case State.Nope:
                    break;
            }
        }

        /// <summary>
        /// Only after the wait time has been exceeded does the bot either move to the next stored
        /// target or search again.
        /// </summary>
        private void Wait()
        {
            if (m_currentTime <= m_botWaitTime)
            {
                m_currentTime += UnityEngine.Time.deltaTime;
                return;
            }

            if (m_botdataModel.TargetBotItem.Count == 0)
            {
                SwitchState(State.Serch);
                return;
            }

            // Advances to the next target. The first target was already reached straight from
            // Search without a wait, so the second move uses index 1.
            m_index++;

            // Past the end of the list, or after Move cleared it, a fresh search is needed.
            if (m_botdataModel.TargetBotItem.Count <= m_index)
            {
                SwitchState(State.Serch);
                return;
            }

            SwitchState(State.Move);
        }

        /// <summary>
        /// Outside card mode, picks the highest ID among usable items, meaning not ID -1 and not
        /// locked by a hint. An ID is skipped when it equals the first active item's ID, or when
        /// EnableItem is non-empty and lacks it. If no item qualifies, maxId stays 0 and any items
        /// with ID 0 become the targets. If there are none, the bot stops in Nope.
        /// </summary>
        private void Search()
        {
            m_botdataModel.TargetBotItem.Clear();

            if (m_levelDataModel.IsCardspot)
            {
                SearchOnCards();
                return;
            }

            var itemList = m_levelDataModel.LevelItems.FindAll(it => it.ID != -1 && !it.LockByHint);

            if (itemList.Count == 0)
            {
                SwitchState(State.Nope);
                return;
            }

            int maxId = 0;

            for (int i = 0; i < itemList.Count; i++)
            {
                if (itemList[i].ID > maxId)
                {
                    if (m_activItem.ActiveItems.Count > 0)
                    {
                        if (m_activItem.ActiveItems[0].ID == itemList[i].ID)
                        {
                            continue;
                        }
                    }

                    if (m_levelDataModel.EnableItem.Count > 0 && !m_levelDataModel.EnableItem.Contains(itemList[i].ID))
                    {
                        continue;
                    }

                    maxId = itemList[i].ID;
                }
            }

            var targetsItems = itemList.FindAll(it => it.ID == maxId);

            // In BigSmall mode a four-item group drops its Type 1 item, so the bot takes the other
            // three.
            if (targetsItems.Count == 4 && m_levelDataModel.IsBigSmall)
            {
                var itemToRemove = targetsItems.Find(it => it.Type == 1);
                targetsItems.Remove(itemToRemove);
            }

            // Targets go to Move at once with index 0; there is no wait before the first one.
            if (targetsItems.Count > 0)
            {
                m_botdataModel.TargetBotItem.AddRange(targetsItems);
                m_index = 0;
                SwitchState(State.Move);
                return;
            }

            SwitchState(State.Nope);
        }

        /// <summary>
        /// Targets the first item in ItemsForBot whose ID appears more than once, together with all
        /// items sharing that ID. If the list is null or has no pair, the state stays Serch, and
        /// Search clears the targets and retries on the next Tick.
        /// </summary>
        private void SearchOnCards()
        {
            if(m_levelDataModel.ItemsForBot == null)
            {
                return;
            }

            foreach (var item in m_levelDataModel.ItemsForBot)
            {
                var targetsItems = m_levelDataModel.ItemsForBot.FindAll(it => it.ID == item.ID);

                if(targetsItems.Count > 1)
                {
                    m_index = 0;
                    m_botdataModel.TargetBotItem.Clear();
                    m_botdataModel.TargetBotItem.AddRange(targetsItems);
                    SwitchState(State.Move);
                    return;
                }
            }
        }

        /// <summary>
        /// Moves the pointer toward the current target by at most speed × deltaTime per frame.
        /// MoveTowards returns the exact end point once it is within reach, so the equality test
        /// detects arrival.
        /// </summary>
        private void Move()
        {
            if (m_botdataModel.TargetBotItem.Count == 0)
            {
                SwitchState(State.Wait);
                return;
            }

            m_endPos = new UnityEngine.Vector3(m_botdataModel.TargetBotItem[m_index].transform.position.x, 
                m_botdataModel.TargetBotItem[m_index].transform.position.y, 100);

            m_botdataModel.CurrentBotPointer.transform.position = UnityEngine.Vector3.MoveTowards(
                m_botdataModel.CurrentBotPointer.transform.position, m_endPos, m_botSpeed * UnityEngine.Time.deltaTime);

            if (m_botdataModel.CurrentBotPointer.transform.position == m_endPos)
            {
                // The reached item is added as the bot's active item. After the last target the
                // list is cleared, so the next Wait leads to a new search.
                m_clickItemService.AddInActiveItemBot(m_botdataModel.TargetBotItem[m_index]);

                if (m_index == m_botdataModel.TargetBotItem.Count - 1)
                {
                    m_botdataModel.TargetBotItem.Clear();
                }

                SwitchState(State.Wait);
            }
        }

        private void ResumeBotAfterLose()
        {
            SwitchState(State.Wait);
        }

        /// <summary>
        /// A finished card match stops the bot until another event switches it back to Wait.
        /// </summary>
        private void CardsMatchComplete()
        {
            SwitchState(State.Nope);
        }

        /// <summary>
        /// Clearing the targets after a shift makes the next Wait search again, since the stored
        /// items may no longer be valid.
        /// </summary>
        private void CardShiftFinish()
        {
            m_botdataModel.TargetBotItem.Clear();
            SwitchState(State.Wait);
        }

        /// <summary>
        /// Removes the same three handlers added in InitEvents; the global event holder would
        /// otherwise keep calling into this instance.
        /// </summary>
        public void Dispose()
        {
            Singleton<ApplicationContainer>
                    .Instance
                    .EventHolder
                    .OnResumeBotAfterLoseEvent -= ResumeBotAfterLose;

            Singleton<ApplicationContainer>
                .Instance
                .EventHolder
                .OnCardsMatchCompleteEvent -= CardsMatchComplete;

            Singleton<ApplicationContainer>
                .Instance
                .EventHolder
                .OnCardShiftFinishEvent -= CardShiftFinish;
        }
    }
}
