/*
 * Builds and plays one series of popups per call to ShowOffers. Initialize, run through the
 * constructor's two event subscriptions or called directly, loads popup settings from XML and
 * empties the queue, and it must have run before ShowOffers, which reads both. ShowOffers rebuilds
 * the priority list and hands it to the update handler chosen for the current algorithm type. It
 * then chains the returned items so that each popup's close callback shows the next one after a
 * half-second DOTween delay. The caller's finish callback, stored in m_onFinish, is the shared
 * token that every chain step checks, and InterruptQueue clears it to stop the chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.System.Application;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.System.Tools.Popup
{
    public class PopupQueueController
    {
        /// <summary>
        /// Seconds DOTween waits in ShowWindowDelayed before each popup is shown, including the
        /// first popup of a series.
        /// </summary>
        private const float DELAY_BEFORE_POPUP_WINDOW = 0.5f;
        //-----------------------------------------------------------------------------
        private EventHolder m_eventHolder;
        private FeatureConfigManager m_featureConfigManager;
        private readonly IPopupShowController m_popupShowController;

        /// <summary>
        /// Every configured popup wrapped with its current priority, sorted ascending by major and
        /// then minor priority; rebuilt on every ShowOffers.
        /// </summary>
        private List<PopupQueueItem> m_priorityList;
        /// <summary>
        /// Raw settings read from XML by Initialize; null until Initialize has run.
        /// </summary>
        private List<PopupQueueItemModel> m_popupItemModelList;
        /// <summary>
        /// Items picked for the current series in show order; each item is removed just before it
        /// is shown as the chain advances.
        /// </summary>
        private PopupQueueModel m_popupQueue;

        /// <summary>
        /// Passed unchanged to whichever update handler UpdateQueue builds.
        /// </summary>
        private int m_shownItemsCount;
        /// <summary>
        /// Number of series that showed at least one popup; the initial-user handler chooses its
        /// mix of lists from it.
        /// </summary>
        private int m_popupSeriesIndex;

        /// <summary>
        /// Set by ShowOffers and cleared only by RemoveExecutionTrigger, so it allows one series
        /// per trigger.
        /// </summary>
        private bool m_popupExecutionTriggered;
        /// <summary>
        /// The pending delay before the next popup, kept so it can be killed when a new delay
        /// starts or the queue is interrupted.
        /// </summary>
        private Sequence m_delaySequence;
        
        public bool IsPopupSequenceActive => m_isPopupSequenceActive;
        public bool IsPopupsExecuted => m_isPopupsExecuted;

        private bool m_isPopupSequenceActive;
        private bool m_isPopupsExecuted;
        /// <summary>
        /// Finish callback of the running series. Each chain step compares its captured callback
        /// with this field by reference and stops when they differ, which is how interruption
        /// cancels an older chain.
        /// </summary>
        private Action m_onFinish;
        
        private PopupPriorityAlgorithmType m_algorithmType;
        
        //-----------------------------------------------------------------------------
        public PopupQueueController(EventHolder eventHolder, FeatureConfigManager featureConfigManager, IPopupShowController popupShowController)
        {
            m_featureConfigManager = featureConfigManager;
            m_eventHolder = eventHolder;
            m_popupShowController = popupShowController;
            // Both events re-run Initialize, which replaces the settings list and discards any
            // queued items.
            m_eventHolder.OnReInitPopUpQueueEvent += Initialize;
            m_eventHolder.OnReReadXMLEvent += Initialize;
        }
        
        //-----------------------------------------------------------------------------
        public void Initialize()
        {
            var fileXmlPath = m_featureConfigManager.GetFileXmlPath("popup_settings", false);
            m_popupItemModelList = Singleton<ApplicationContainer>.Instance
                                    .FileManager.ReadXMLPopupSettings(fileXmlPath);
            
            // A fresh empty queue replaces any items left over from a previous series.
            m_popupQueue = new PopupQueueModel
            {
                Queue = new List<PopupQueueItem>()
            };
        }

        //-----------------------------------------------------------------------------
        private void UpdatePriorityList()
        {
            var levelComplete = Singleton<ApplicationContainer>.Instance
                .DataBaseHolder
                .LevelDataController
                .GetLevelCountComplete();
            
            // Fallback level threshold used when no config is loaded; the config value replaces
            // it.
            var enableLevel = 14;
            if (m_featureConfigManager != null && m_featureConfigManager.Config != null)
            {
                enableLevel = m_featureConfigManager.Config.InitialPopupPriorityMaxLevel;
            }
            
            var isPayingUser = Singleton<ApplicationContainer>.Instance
                .PurchaseController
                .IsPayingUser;

            // Initial priority applies only to non-paying users below the threshold. For example,
            // 10 completed levels against 14 gives true, while 14 completed levels or any paying
            // user gives false.
            var isInitialPriority = levelComplete < enableLevel && !isPayingUser;
            
            UpdateAlgorithmType(isInitialPriority);
            
            Debug.Log($"[QueueCotnroller] UpdateAlgorithmType. is initial: {isInitialPriority}. level: {levelComplete} / {enableLevel}. Algo: {m_algorithmType}");

            // Each item chooses its own priority status and values from this flag in its
            // constructor.
            m_priorityList = m_popupItemModelList
                .Select(itemModel => new PopupQueueItem(itemModel, isInitialPriority))
                .ToList();
            
            // Ascending order, so lower numbers come first; the minor value only breaks ties
            // within a major value.
            m_priorityList = m_priorityList
                .OrderBy(s => s.ActualPriorityMajor)
                .ThenBy(s => s.ActualPriorityMinor)
                .ToList();

            // Re-registers every type's respawn interval each time the list is rebuilt.
            foreach (var popupItem in m_priorityList)
            {
                m_popupShowController.SetPopupRespawn(popupItem.Type, popupItem.RespawnMins);
            }
        }
        
        //-----------------------------------------------------------------------------
        public void RemoveExecutionTrigger()
        {
            m_popupExecutionTriggered = false;
        }
        
        //-----------------------------------------------------------------------------
        private void ResetCurrentPopupStatus()
        {
            // Also moves the in-game panel elements back; ShowOffers appends this method to every
            // finish callback.
            m_isPopupSequenceActive = false;;
            m_eventHolder.IngamePanelElementsMove(false);
        }
        
        //-----------------------------------------------------------------------------
        public void ShowOffers(Action onFinish)
        {
            // A repeat call before RemoveExecutionTrigger shows nothing, but it still resets the
            // panel state and calls onFinish so the caller is not left waiting.
            if (m_popupExecutionTriggered)
            {
                ResetCurrentPopupStatus();
                Debug.Log("[QueueController] Popup execution already triggered");
                onFinish?.Invoke();
                return;
            }

            m_popupExecutionTriggered = true;
            m_isPopupsExecuted = true;

            var onCloseActions = new List<Action>();

            //-----------------------------------------------------------------------------
            // Порядок отображения боковых панелей и попапов
            //-----------------------------------------------------------------------------
            UpdateQueue();
            // Every path that finishes the series now also clears the active flag and the panel
            // state. This combined delegate is also the identity token that is compared against
            // m_onFinish.
            onFinish += ResetCurrentPopupStatus;
            
            Debug.Log(m_popupQueue.Queue.Aggregate("[QueueController] Ready-to-show queue items:\n", (current, popupItem) => 
                current + $">>> Queue Item {popupItem.Type}, priority {popupItem.ActualPriorityMajor}.{popupItem.ActualPriorityMinor}. Status: {popupItem.PriorityStatus}\n"));
            
            //-----------------------------------------------------------------------------
            var maxPopupCount = Math.Min(m_featureConfigManager.Config.MaxPopupCount, m_popupQueue.Queue.Count);
            // The count is capped by the config maximum and by the queue length. When it is zero
            // the series finishes at once, and m_onFinish is cleared so no chain step from an
            // earlier series can run.
            if (maxPopupCount == 0)
            {
                Debug.Log("[QueueController] No items to show");
                m_onFinish = null;
                onFinish?.Invoke();
                return;
            }

            m_onFinish = onFinish;
            // Panel elements move only when at least one popup will show; ResetCurrentPopupStatus
            // moves them back.
            m_eventHolder.IngamePanelElementsMove(true);
            var isFirstPopup = true;
            var bottomPopupItems = new List<PopupQueueItem>();
            // Builds the chain backwards so each step can capture the step after it. With queue A,
            // B, C, C's step gets the final finish action, B's step gets C's step, A's step gets
            // B's, and A's step ends up at index 0.
            for (int i = maxPopupCount - 1; i >= 0; --i) //reverse order
            {
                Action elementAction;
                if (isFirstPopup){
                    elementAction = () =>
                    {
                        // Closing the last popup ends the series; m_onFinish is cleared before
                        // invoking so the same finish cannot run twice.
                        if (!ReferenceEquals(m_onFinish, onFinish)) return;
                        m_onFinish = null;
                        onFinish?.Invoke();
                    };
                }
                else
                {
                    // The step inserted in the previous iteration, which is the step for the next
                    // queue item.
                    elementAction = onCloseActions.First();
                }
                isFirstPopup = false;

                // The type is captured now because queue indices shift once items are removed
                // while the chain runs.
                var cachedType = m_popupQueue.Queue[i].Type;
                onCloseActions.Insert(0,() => {
                    // Stops the chain if the series was interrupted or replaced after this step
                    // was built.
                    if (!ReferenceEquals(m_onFinish, onFinish)) return;
                    // Removes the item by type before showing it, so the queue keeps only popups
                    // not yet shown.
                    var queueItem = FindItemByType(cachedType);
                    if (queueItem != null)
                    {
                        RemoveFromQueue(queueItem);
                    }

                    ShowWindowDelayed(cachedType, elementAction);
                });
                bottomPopupItems.Add(m_popupQueue.Queue[i]);
            }
            
            SaveData();
            // Only series that got past the zero check are counted.
            m_popupSeriesIndex++;
            
            if (onCloseActions.Count > 0)
            {
                m_isPopupSequenceActive = true;
                // Starts the chain with the first queue item; the rest follow from each popup's
                // close callback.
                onCloseActions.First().Invoke();
            }

        }

        private void RemoveFromQueue(PopupQueueItem queueItem)
        {
            m_popupQueue.Queue.Remove(queueItem);
        }

        private void KillSequences()
        {
            // Kills the pending delay only while DOTween still reports it active.
            if (m_delaySequence != null && m_delaySequence.IsActive())
                m_delaySequence.Kill();
        }

        private void ShowWindowDelayed(PopupType type, Action onClose)
        {
            // Only one delay is pending at a time, so starting a new one cancels the previous
            // delay and its popup is never shown.
            KillSequences();
            
            m_delaySequence = DOTween.Sequence();
            m_delaySequence.AppendInterval(DELAY_BEFORE_POPUP_WINDOW);
            m_delaySequence.AppendCallback(() =>
            {
                m_popupShowController.ShowPopup(type, onClose);
            });
            // Auto-kill lets DOTween dispose of the sequence after the callback fires.
            m_delaySequence.SetAutoKill(true);
            m_delaySequence.Play();
        }

        //-----------------------------------------------------------------------------
        private void UpdateQueue()
        {
            Debug.Log("[QueueController] Updating queue");

            // Cleared first because the handler receives this list; the list the handler returns
            // then replaces it.
            m_popupQueue.Queue.Clear();
            // This call also sets m_algorithmType, which the switch below reads.
            UpdatePriorityList();
            
            IPopupQueueUpdateHandler popupQueueUpdateHandler = null;
            
            // Paying and NotPaying share the main handler; the type itself is passed in so the
            // handler can tell them apart.
            switch (m_algorithmType) {
                case PopupPriorityAlgorithmType.None:
                    popupQueueUpdateHandler = new PopupQueueOldUpdateHandler(
                        m_algorithmType, m_priorityList, m_popupQueue.Queue, m_featureConfigManager, 
                        m_popupShowController, m_shownItemsCount, m_popupSeriesIndex);
                    break;
                case PopupPriorityAlgorithmType.Initial:
                    popupQueueUpdateHandler = new PopupQueueInitialUpdateHandler(
                        m_algorithmType, m_priorityList, m_popupQueue.Queue, m_featureConfigManager, 
                        m_popupShowController, m_shownItemsCount, m_popupSeriesIndex);
                    break;
                case PopupPriorityAlgorithmType.NotPaying:
                case PopupPriorityAlgorithmType.Paying:
                    popupQueueUpdateHandler = new PopupQueueMainUpdateHandler(
                        m_algorithmType, m_priorityList, m_popupQueue.Queue, m_featureConfigManager, 
                        m_popupShowController, m_shownItemsCount, m_popupSeriesIndex);
                    break;
            }
            m_popupQueue.Queue = popupQueueUpdateHandler.UpdateQueue();
        }

        //-----------------------------------------------------------------------------
        private void SaveData()
        {
        }
        
        //-----------------------------------------------------------------------------
        public void InterruptQueue() 
        {
            // Cleared before invoking, so a second interrupt does nothing.
            KillSequences();
            // Clearing m_onFinish makes every remaining chain step fail its reference check, so
            // this series shows no further popup.
            var onFinish = m_onFinish;
            m_onFinish = null;
            onFinish?.Invoke();
        }

        /// <summary>
        /// Returns the first queued item of the given type, or null when none is queued.
        /// </summary>
        private PopupQueueItem FindItemByType(PopupType type)
        {
            if (!m_popupQueue.Queue.Exists(item => item.Type == type))
                return null;
            
            return m_popupQueue.Queue.Find(item => item.Type == type);
        }

        //-----------------------------------------------------------------------------
        private void UpdateAlgorithmType(bool isInitial)
        {
            // Compared with == false, so a missing manager or config gives null rather than false
            // and falls through to the advanced algorithms; only an explicit false selects None.
            if (m_featureConfigManager?.Config?.EnableAdvancedPopupPriorityAlgorithms == false)
            {
                m_algorithmType = PopupPriorityAlgorithmType.None;
                return;
            }
            
            // Initial mode takes precedence over the paying check.
            if (isInitial)
            {
                m_algorithmType = PopupPriorityAlgorithmType.Initial;
                return;
            }

            var isPaying = Singleton<ApplicationContainer>.Instance
                .PurchaseController
                .IsPayingUser;
            
            m_algorithmType = isPaying 
                ? PopupPriorityAlgorithmType.Paying 
                : PopupPriorityAlgorithmType.NotPaying;
        }
    }
}
