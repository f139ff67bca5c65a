/*
 * Runs the cups-event leaderboard window: it requests the score table, spawns one row per entry,
 * and sets the main button label and the timer by whether the event is still running and has a
 * reward. ExecutInitialize starts the request, finds the active cups event and picks the window
 * state. The request callback later builds the rows and either centers the list on the player or,
 * when the saved player index shows a climb, plays a rank-up animation. The chosen state routes
 * the play and close buttons, and a raycast blocker covers the window until the rows settle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.GameEvents;
using Assets.Scripts.Core.GameEvents.CupsEvent;
using Assets.Scripts.System.Application;
using static Assets.Scripts.System.DataBase.Networck.PlayFabService;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.Cups_Event.Cups_LeaderboardWindow.Data;
using Assets.Scripts.UI.Window.Cups_Event.Cups_LeaderboardWindow.Models;
using Assets.Scripts.UI.Window.Cups_Event.Cups_LeaderboardWindow.RuntimeData;
using Core.GameEvents.CupsEvent;
using UI.Window.Cups_Event.Cups_LeaderboardElement;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Assets.Scripts.UI.Window.Cups_Event.Cups_LeaderboardWindow.Mediator
{
    public sealed class CupsLeaderboardWindowMediator : ICupsLeaderboardWindowMediator
    {
        private const string FINISHED_LOCALIZATION_KEY = "common/finished_label_text";
        private const string LOCALIZED_PLAY_KEY = "common/btn_play_game";
        private const string LOCALIZED_CLAIM_REWARD_KEY = "common/btn_claim_rewards";
        private const string LOCALIZED_CONTINUE_KEY = "common/continue_button";
        /// <summary>
        /// Game-state key for the player's zero-based row from the last table fetch;
        /// GenerateCupsLeaderboard reads it to decide on the rank-up animation and then overwrites
        /// it.
        /// </summary>
        private const string PLAYER_LAST_INDEX_KEY = "cup_my_last_index";
        
        /// <summary>
        /// Set by SetUpWindowView; both button handlers switch on it and throw for any value
        /// outside the three handled states.
        /// </summary>
        private CupsLeaderboardWindowState m_currentWindowState;
        
        private readonly CupsEventLeaderboardRuntimeData m_runtimeData;
        private ICupsLeaderboardWindowViewModel m_viewModel;

        /// <summary>
        /// True when the saved player index is greater than the current one, meaning the player
        /// climbed; it is assigned only while GenerateCupsLeaderboard handles the IsMe row.
        /// </summary>
        private bool m_isNeedAnim;
        private List<CupsLeaderboardData> m_currentLeaderboardData;
        /// <summary>
        /// Spawned rows, kept in the same order as the generated data and as their sibling order
        /// under the content holder; during a rank-up this list holds two player rows, with the new
        /// place first.
        /// </summary>
        private readonly List<CupsLeaderboardElement> m_cachedElements = new List<CupsLeaderboardElement>();
        private GameEventCups m_cupsEvent;

        /// <summary>
        /// Used as a DOTween duration in seconds; PlayAnimationAsync chooses it from how far the
        /// player moved.
        /// </summary>
        private float m_currentAnimationSpeed;
        /// <summary>
        /// The player's new row, the extra row at the previous place, and a cloned copy that flies
        /// between them during the rank-up animation.
        /// </summary>
        private CupsLeaderboardElement m_newPlayerElement;
        private CupsLeaderboardElement m_oldPlayerElement;
        private CupsLeaderboardElement m_flyingPlayerElement;

        public CupsLeaderboardWindowMediator(CupsEventLeaderboardRuntimeData runtimeData)
        {
            m_runtimeData = runtimeData;
        }
        
        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as ICupsLeaderboardWindowViewModel;
        }

        /// <summary>
        /// Destroys the spawned rows first; a window in either finished state also ends the event
        /// when it closes.
        /// </summary>
        public void ExecutClose()
        {
            ClearAllLeaderboardContent();
            if (m_currentWindowState == CupsLeaderboardWindowState.InActiveEventWithReward || m_currentWindowState == CupsLeaderboardWindowState.InActiveEventWithOutReward)
            {
                m_cupsEvent.TriggerEventEnd();
            }
        }

        public void OnPlayButtonClicked()
        {
            ApplicationContainer.Instance.AudioController.OnButtonClickSound();

            // While the event runs, the button loads the next level; once the event has ended, it
            // either claims the reward or finishes the event, matching the label set in
            // SetUpWindowView.
            switch (m_currentWindowState)
            {
                case CupsLeaderboardWindowState.ActiveEvent:
                    LevelLoadButtonAction();
                    break;
                case CupsLeaderboardWindowState.InActiveEventWithReward:
                    ClaimRewardsButtonAction();
                    break;
                case CupsLeaderboardWindowState.InActiveEventWithOutReward:
                    FinishEventButtonAction();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        public void OnHelpButtonClick()
        {
            ApplicationContainer.Instance.EventHolder.OnShowCupsCoreloopWindow();
            ApplicationContainer.Instance.AudioController.OnButtonClickSound();
        }

        public void OnCloseButtonClick()
        {
            ApplicationContainer.Instance.AudioController.OnButtonClickSound();

            // Closing a finished event does the same as the main button, so the window cannot be
            // dismissed without claiming or finishing; only the active state simply closes.
            switch (m_currentWindowState)
            {
                case CupsLeaderboardWindowState.ActiveEvent:
                    m_runtimeData.OnClose?.Invoke();
                    ApplicationContainer.Instance.EventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
                    break;
                case CupsLeaderboardWindowState.InActiveEventWithReward:
                    ClaimRewardsButtonAction();
                    break;
                case CupsLeaderboardWindowState.InActiveEventWithOutReward:
                    FinishEventButtonAction();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        private void LevelLoadButtonAction()
        {
            ApplicationContainer.Instance.PopupQueueController.InterruptQueue();
            ApplicationContainer.Instance.EventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
            m_cupsEvent.OpenNextLevel();
        }

        private CupsLeaderboardElement FindPlayerElement()
        {
            // Returns the first player row in list order; after a rank-up there are two, and the
            // first one is the new place.
            return m_cachedElements.Find(it => it.IsPlayer);
        }

        public void ClaimRewardsButtonAction()
        {
            // Because Find picks the first player row, the reward is applied for the current
            // place, not the earlier one; the collect animation starts before ApplyReward is
            // called.
            var claimingElement = FindPlayerElement();
            claimingElement.TriggerRewardCollect(m_viewModel.RewardCollectElement);
            m_cupsEvent.ApplyReward(claimingElement.Place);
        }
        
        private void FinishEventButtonAction()
        {
            m_cupsEvent.Finish(false);
            m_runtimeData.OnClose?.Invoke();
            ApplicationContainer.Instance.EventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
        }

        public void ExecutInitialize()
        {
            // Order matters: the table request only starts here and its callback runs later, while
            // SetUpWindowView needs the m_cupsEvent that InitializeEvent sets.
            InitializeLeaderboardContent();
            InitializeEvent();
            SetUpWindowView();
        }

        private void InitializeEvent()
        {
            var gameHub = ApplicationContainer.Instance.GameEventsHub;
            if (gameHub == null) return;
            m_cupsEvent = gameHub.FindActivePermanentEvent(GameEventType.Cups) as GameEventCups;
        }

        private void InitializeLeaderboardContent()
        {
            // The blocker is raised before the request and is lowered on failure, on the
            // non-animated path, or at the end of PlayAnimationAsync.
            SwitchWindowRaycast(true);
            ApplicationContainer.Instance.EventHolder.ShowPendingWindow();
            ApplicationContainer.Instance.DataBaseHolder.PlayFabService.Cup_GetScoreTable(data =>
            {
                ApplicationContainer.Instance.EventHolder.ClosePendingWindow();
                // Generating the data also sets m_isNeedAnim and, when it is true, adds a second
                // player row.
                m_currentLeaderboardData = GenerateCupsLeaderboard(data);
                for (var i = 0; i < m_currentLeaderboardData.Count; i++)
                {
                    var spawnedElement = Object.Instantiate(m_viewModel.LeaderboardElement, m_viewModel.ContentHolder);
                    spawnedElement.Initialize(m_currentLeaderboardData[i]);
                    m_cachedElements.Add(spawnedElement);
                }
                // Uses the raw entry count, the same condition under which GenerateCupsLeaderboard
                // added the extra row, so PlayAnimationAsync finds two player rows.
                if (m_isNeedAnim && data.Count > 1) PlayAnimationAsync().Forget();
                else
                {
                    var playerElement = m_cachedElements.Find(it => it.IsPlayer);
                    // Centering waits one frame so the newly spawned rows have been laid out
                    // first.
                    UpdateListToCurrentPosDelayed(playerElement).Forget();
                    SwitchWindowRaycast(false);
                }
            }, ()=>
                {
                    // On failure no rows are spawned; the pending window closes and input is
                    // unblocked.
                    ApplicationContainer.Instance.EventHolder.ClosePendingWindow();
                    SwitchWindowRaycast(false);
                }
                );
        }

        private void SetUpWindowView()
        {
            // Reads m_cupsEvent, so it must run after InitializeEvent; in both ended states the
            // finished label replaces the timer text.
            if (!m_runtimeData.IsEventActive)
            {
                if (m_cupsEvent.HasRewardAfterEventEnd())
                {
                    SetButtonText(LOCALIZED_CLAIM_REWARD_KEY);
                    m_currentWindowState = CupsLeaderboardWindowState.InActiveEventWithReward;
                    m_viewModel.TimerText.text = LocalizationManager.GetTranslation(FINISHED_LOCALIZATION_KEY);
                }
                else
                {
                    SetButtonText(LOCALIZED_CONTINUE_KEY);
                    m_currentWindowState = CupsLeaderboardWindowState.InActiveEventWithOutReward;
                    m_viewModel.TimerText.text = LocalizationManager.GetTranslation(FINISHED_LOCALIZATION_KEY);
                }
            }
            else
            {
                SetButtonText(LOCALIZED_PLAY_KEY);
                m_currentWindowState = CupsLeaderboardWindowState.ActiveEvent;
            }
        }

        private void SetButtonText(string key)
        {
            var translation = LocalizationManager.GetTranslation(key);
            m_viewModel.PlayButtonText.SetText(translation);
        }

        public void TimerTick(TimeSpan span)
        {
            // Any remaining time above zero is formatted; zero or negative time shows the finished
            // label.
            if (span.TotalSeconds > 0)
            {
                m_viewModel.TimerText.text = Assets.Scripts.System.Tools.Fmt.FmtInterval((float)span.TotalSeconds);
            }
            else
            {
                m_viewModel.TimerText.text = LocalizationManager.GetTranslation(FINISHED_LOCALIZATION_KEY);
            }
        }

        private void ClearAllLeaderboardContent()
        {
            if(m_cachedElements.Count <= 0) return;
            // Destroys every cached row, including the extra rank-up row, and empties the cache.
            foreach (var element in m_cachedElements)
            {
                Object.Destroy(element.gameObject);
            }
            m_cachedElements.Clear();
        }

        private List<CupsEventRewardModel> GenerateRewardsList()
        {
            var resultList = new List<CupsEventRewardModel>();
            var gameHub = ApplicationContainer.Instance.GameEventsHub;
            if (gameHub == null) return resultList;
            // Looks the event up again instead of using m_cupsEvent; a missing hub or event yields
            // an empty list.
            var cupsEvent = gameHub.FindActivePermanentEvent(GameEventType.Cups);
            if (cupsEvent == null) return resultList;

            // Every tier entry whose key type equals the progress's current tier adds its rewards,
            // in enumeration order; the same list is then passed to every row.
            var tierListItem = cupsEvent.Config.LeaderboardTierRewards
                .Where(kvp => kvp.Key.TierType == cupsEvent.Progress.CurrentRewardTierType);

            foreach (var listItems in tierListItem)
            {
                resultList.AddRange(listItems.Value);
            }

            return resultList;
        }

        private List<CupsLeaderboardData> GenerateCupsLeaderboard(List<CupScoreDTO> data)
        {
            var resultList = new List<CupsLeaderboardData>();
            
            var rewardsList = GenerateRewardsList();
            var playerIndex = -1;
            // Defaults to -1 when nothing has been saved, which is never greater than a real
            // index, so a first visit never animates.
            var playerLastCachedIndex = ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(PLAYER_LAST_INDEX_KEY, -1);
            
            CupsLeaderboardData currentData;
            string elementName;
            int elementIndex;
            int elementScore;
            Sprite elementAvatar;

            for (var i = 0; i < data.Count; i++)
            {
                // Rows keep the server order, and each place is the index plus one.
                if (data[i].IsMe)
                {
                    playerIndex = i;
                    elementName = data[i].Name;
                    elementAvatar = ApplicationContainer.Instance.DataBaseHolder.AvatarContainer
                        .GetAvatarByIndex(ApplicationContainer.Instance.DataBaseHolder.Profiles.CurrentProfile.AvatarIndex);
                    elementIndex = i + 1;
                    elementScore = data[i].Score;
                    // Example: saved index 7 and current index 3 mean the player climbed from
                    // place 8 to place 4, so the animation runs and this row starts flattened to a
                    // tenth of its height.
                    m_isNeedAnim = playerLastCachedIndex > playerIndex;
                    Vector3 scaleToApply = m_isNeedAnim ? new Vector3(1f,0.1f,1f) : Vector3.one;
                    currentData = new CupsLeaderboardData(
                        true,
                        elementName,
                        elementAvatar,
                        elementIndex,
                        elementScore,
                        rewardsList,
                        scaleToApply);
                    resultList.Add(currentData);
                }
                else
                {
                    elementName = data[i].Name;
                    elementAvatar = ApplicationContainer.Instance.DataBaseHolder.AvatarContainer
                        .GetAvatarByIndex(data[i].IconID);
                    elementIndex = i + 1;
                    elementScore = data[i].Score;
                    currentData = new CupsLeaderboardData(
                        false,
                        elementName,
                        elementAvatar,
                        elementIndex,
                        elementScore,
                        rewardsList,
                        Vector3.one);
                    resultList.Add(currentData);
                }
            }

            // The extra row shows the old place, the saved index plus one, and is inserted at the
            // saved index, ahead of the row that now holds that place; with a saved index of 7 it
            // becomes list item 7 with place 8, and the list grows by one.
            if (m_isNeedAnim && data.Count > 1)
            {
                var newPlayerElementIndex = playerLastCachedIndex + 1;
                elementName = data[playerIndex].Name;
                elementAvatar = ApplicationContainer.Instance.DataBaseHolder.AvatarContainer
                    .GetAvatarByIndex(ApplicationContainer.Instance.DataBaseHolder.Profiles.CurrentProfile.AvatarIndex);
                elementScore = data[playerIndex].Score;
                currentData = new CupsLeaderboardData(
                    true,
                    elementName,
                    elementAvatar,
                    newPlayerElementIndex,
                    elementScore,
                    rewardsList,
                    Vector3.one);
                resultList.Insert(playerLastCachedIndex, currentData);
            }
            
            // The current zero-based index is saved for the next visit, whether or not the
            // animation runs.
            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(PLAYER_LAST_INDEX_KEY, playerIndex);
            return resultList;
        }

        private void SwitchWindowRaycast(bool isWindowBlocked)
        {
            m_viewModel.WindowRaycastBlocker.SetActive(isWindowBlocked);
        }

        private async UniTask PlayAnimationAsync()
        {
            // Expects two player rows: the first in list order is the new, higher place, and the
            // second is the inserted old one.
            var playerList = m_cachedElements.FindAll(it => it.IsPlayer);
            m_newPlayerElement = playerList[0];
            m_oldPlayerElement = playerList[1];
            
            // Moves the old row one sibling later, past the row that shares its place number, then
            // marks the layout for rebuild.
            var tempIndex = m_oldPlayerElement.transform.GetSiblingIndex();
            m_oldPlayerElement.transform.SetSiblingIndex(tempIndex + 1);
            LayoutRebuilder.MarkLayoutForRebuild(m_oldPlayerElement.Rect);
            
            // Waiting one frame at the end of the player loop lets the layout rebuild before row
            // positions are used.
            await UniTask.DelayFrame(1, PlayerLoopTiming.LastPostLateUpdate);
            
            // Example with eight visible rows: a jump of 10 or of 2 gives double
            // AnimationDuration, and a jump of 5 gives AnimationDuration itself.
            var visualElementsOffset = Mathf.Abs(m_oldPlayerElement.Place - m_newPlayerElement.Place);
            if (visualElementsOffset > m_viewModel.TotalVisibleElementsCount)
            {
                m_currentAnimationSpeed = m_viewModel.AnimationDuration * 2f;
            }
            else if (visualElementsOffset <= 2)
            {
                m_currentAnimationSpeed = m_viewModel.AnimationDuration * 2f;
            }
            else
            {
                m_currentAnimationSpeed = m_viewModel.AnimationDuration;
            }

            int visualOldPos = m_oldPlayerElement.Place;
            int visualNewPos = m_newPlayerElement.Place;
            
            await UniTask.DelayFrame(1, PlayerLoopTiming.LastPostLateUpdate); // Give time for layout to rebuild

            HideNewElement(); // Make new element invisible
            HideOldElement(); // Make old element invisible

            await UniTask.DelayFrame(1, PlayerLoopTiming.LastPostLateUpdate);

            DuplicateFakeFlyingElement(); // Duplicate old element with specail behaviours
            await UniTask.DelayFrame(1, PlayerLoopTiming.LastPostLateUpdate);
            
            // Center the old element in the viewport
            UpdateListToCurrentPos(m_oldPlayerElement);
            // The 0.6 s interval runs first, then all five tweens start together, with hide and
            // show lasting half the duration; their targets are computed while the sequence is
            // built, before the rows resize.
            await DOTweenModuleUnityVersion.AsyncWaitForCompletion(
                DOTween.Sequence()
                    .AppendInterval(0.6f)
                    .Append(AnimateElementHide()) // Animate old element hide
                    .Join(MoveFakeElementToRealPosition()) // Animate fake element move
                    .Join(AnimateLeaderboardScroll()) // Animate content scroll
                    .Join(AnimateRealPlayerPlaceChange(visualOldPos, visualNewPos)) // Animate fake element's value
                    .Join(AnimateElementShow()) // Animate new element show
                    .SetAutoKill());
            
            // Input is unblocked only after the whole sequence completes.
            SwitchWindowRaycast(false);
        }


        private async UniTask UpdateListToCurrentPosDelayed(CupsLeaderboardElement element)
        {
            await UniTask.DelayFrame(1, PlayerLoopTiming.LastPostLateUpdate);
            UpdateListToCurrentPos(element);
        }
        
        private void UpdateListToCurrentPos(CupsLeaderboardElement element)
        {
            if (element == null)
            {
                return;
            }
            var position = GetScrollCenteredByElement(element);
            SetCurrentScrollPos(position);
        }
        
        private void SetCurrentScrollPos(Vector2 position)
        {
            // Sets the content's y directly and keeps x; a larger y shifts the content up to
            // reveal lower rows.
            m_viewModel.ScrollRect.anchoredPosition = position;
        }
        
        private Vector2 GetScrollCenteredByElement(CupsLeaderboardElement element)
        {
            int totalVisible = m_viewModel.TotalVisibleElementsCount;
            float elementHeight = m_viewModel.ElementHeight;
            // Example with 8 visible rows of height 100: place 6 gives offset 2 and a scroll of
            // 200; place 2 gives -200, clamped to 0; place 20 gives |20 - 4| = 16, so 1600, capped
            // by (row count - 8) * 100.
            int centerOffset = totalVisible / 2;

            int elementPlacement;
            if (element.Place <= totalVisible)
            {
                elementPlacement = element.Place - centerOffset;
            }
            else
            {
                elementPlacement = Mathf.Abs(element.Place - 4);
            }

            // The maximum scroll is the height of the rows beyond one screen, counting any extra
            // rank-up row.
            float maxScrollDistance = (m_cachedElements.Count - totalVisible) * elementHeight;
            float targetYScroll = elementPlacement * elementHeight;
            targetYScroll = Mathf.Abs(Mathf.Clamp(targetYScroll, 0, maxScrollDistance));

            Vector2 newPosition = new Vector2(m_viewModel.ScrollRect.anchoredPosition.x, targetYScroll);
            return newPosition;
        }

        private void DuplicateFakeFlyingElement()
        {
            // The clone copies the old row after HideOldElement set its alpha to 0, so alpha is
            // restored on the copy.
            m_flyingPlayerElement = Object.Instantiate(m_oldPlayerElement, m_oldPlayerElement.Rect.parent);

            // Ignoring layout lets the copy be positioned freely, without the layout group moving
            // it or making room for it.
            m_flyingPlayerElement.gameObject.AddComponentOnce<LayoutElement>().ignoreLayout = true;
            m_flyingPlayerElement.CanvasGroup.alpha = 1f;
            // It shows the new row's data but the old place number, which
            // AnimateRealPlayerPlaceChange then counts toward the new place.
            m_flyingPlayerElement.Initialize(m_newPlayerElement.CurrentData);
            m_flyingPlayerElement.SetPlaceIndex(m_oldPlayerElement.Place);

            // The copy is anchored at the top-left and given the old row's anchoredPosition as its
            // starting point.
            m_flyingPlayerElement.Rect.anchorMin = new Vector2(0f, 1f);
            m_flyingPlayerElement.Rect.anchorMax = new Vector2(0f, 1f);

            m_flyingPlayerElement.Rect.anchoredPosition = m_oldPlayerElement.Rect.anchoredPosition;
            m_flyingPlayerElement.transform.localScale = Vector3.one;
            
            LayoutRebuilder.MarkLayoutForRebuild(m_flyingPlayerElement.Rect);
        }

        private void HideOldElement()
        {
            m_oldPlayerElement.CanvasGroup.alpha = 0f;
        }
        
        private void HideNewElement()
        {
            m_newPlayerElement.CanvasGroup.alpha = 0f;
            // Collapses the new row to zero height so the list closes up around it;
            // AnimateElementShow grows it back later.
            var oldSize = m_newPlayerElement.Rect.sizeDelta;
            var targetSize = new Vector2(oldSize.x, 0);
            m_newPlayerElement.Rect.sizeDelta = targetSize;
            m_newPlayerElement.transform.localScale = Vector3.one;
            LayoutRebuilder.MarkLayoutForRebuild(m_newPlayerElement.Rect);
        }

        private Tween AnimateLeaderboardScroll()
        {
            // Tweens the content's local y to the centered value for the new row, computed once
            // when the sequence is built.
            var targetPosition = GetScrollCenteredByElement(m_newPlayerElement);
            return m_viewModel.ScrollRect
                .DOLocalMoveY(targetPosition.y, m_currentAnimationSpeed)
                .SetAutoKill();
        }
        
        private Tween MoveFakeElementToRealPosition()
        {
            var estimatedEndPos = m_newPlayerElement.Rect.anchoredPosition;
            // The end point is the new row's anchored y, read at build time, minus half a row
            // height; the copy's local y is tweened there with the custom curve.
            estimatedEndPos.y -= m_viewModel.ElementHeight/2f;
            return m_flyingPlayerElement.Rect
                .DOLocalMoveY(estimatedEndPos.y, m_currentAnimationSpeed)
                .SetEase(m_viewModel.CustomEaseCurve);
        }

        private Tween AnimateElementHide()
        {
            var targetSize = new Vector2(m_oldPlayerElement.Rect.sizeDelta.x, 0);
            // Shrinks the old row to zero height with a layout rebuild on every update so the rows
            // after it slide up, then deactivates it when done.
            return m_oldPlayerElement.Rect.DOSizeDelta(targetSize, m_currentAnimationSpeed/2f)
                .OnUpdate(() =>
                {
                    LayoutRebuilder.MarkLayoutForRebuild(m_oldPlayerElement.Rect);
                })
                .OnComplete(() =>
                {
                    m_oldPlayerElement.gameObject.SetActive(false);
                })
                .SetAutoKill();
        }

        private Tween AnimateElementShow()
        {
            // Sets alpha and height to zero again, then grows the row to ElementHeight over half
            // the duration, rebuilding the layout each step so the rows after it move down.
            m_newPlayerElement.CanvasGroup.alpha = 0f;
            var startSize = m_newPlayerElement.Rect.sizeDelta;
            var targetSize = new Vector2(startSize.x, 0);
            var activeSize = new Vector2(startSize.x, m_viewModel.ElementHeight);
            m_newPlayerElement.Rect.sizeDelta = targetSize;
            
            return m_newPlayerElement.Rect.DOSizeDelta(activeSize, m_currentAnimationSpeed / 2f)
                .OnUpdate(() =>
                {
                    LayoutRebuilder.MarkLayoutForRebuild(m_newPlayerElement.Rect);
                })
                .SetAutoKill();
        }
        
        private Tween AnimateRealPlayerPlaceChange(int oldPlace, int newPlace)
        {
            // Counts the flying copy's place from the old value to the new one over the same
            // duration as the move.
            return m_flyingPlayerElement.StartLeaderboardPlaceAnimation(oldPlace, newPlace, m_currentAnimationSpeed);
        }
    }
}
