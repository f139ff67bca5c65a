/*
 * Acts as a shared message hub for the program. Each public delegate field holds the listeners for
 * one kind of game, UI, camera, offer or download notification, and the method beside it raises
 * that field with its arguments. Code that produces a notification calls the method, and code that
 * reacts attaches a handler to the field, so neither side references the other. Fields typed as
 * Func turn the same pattern into a query: the method returns the attached handler's answer, or a
 * fixed fallback such as -1, 0, false, null, Vector3.zero or a new empty model when nothing is
 * attached. Nothing besides the delegates is stored or queued, so a handler attached after a call
 * never sees that call, and every call runs its handlers synchronously on the caller's thread.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Assets.Scripts.Core.Level;
using Assets.Scripts.Core.Map;
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.Core.Puzzle;
using Assets.Scripts.Core.SpecialEvent.Events;
using Assets.Scripts.Core.Level.HO;
using Assets.Scripts.Core.Level.MatchThree;
using Assets.Scripts.Core.Level.Pepline;
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.DataTools;
using Assets.Scripts.System.DataBase.Model.BuildInfo;
using Assets.Scripts.DataBase.Models.Achievements.AchievementReward;
using Assets.Scripts.System.DataBase.Models.DoTweenConfigurations.SpecialOffersConfig.Data;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.System.DataBase.Models.PersonalOffer;
using Assets.Scripts.System.DataBase.Models.Rewards;
using Assets.Scripts.System.DataBase.Models.StarBuilding;
using Assets.Scripts.System.DataBase.Models.UnlimBoosters;
using Assets.Scripts.System.Tools.Purchasing;
using Assets.Scripts.UI.Panel;
using Assets.Scripts.UI.Window;
using Assets.Scripts.UI.Window.ConfirmMessageWideWindow;
using Assets.Scripts.UI.Window.ShopWindow;
using Assets.Scripts.UI.Window.RoyalClubSteam.Data;
using Core.Level.Starbuilding;
using UI.Panel.InGamePanel;
using UI.Window.Cups_Event.CupsEventFinalize.Data;
using UI.Window.MainTasksWindow.TasksController;
using UnityEngine;
using UnityEngine.Purchasing;
using Vector3 = UnityEngine.Vector3;
using Assets.Scripts.UI.Window.FirstPurchaseOffer.Data;
using Assets.Scripts.UI.Window.LevelBoostersAcquireWindow;
using UnityEngine.UI;

namespace Assets.Scripts.System.Tools
{
    /// <summary>
    /// Members are plain public delegate fields, not C# event declarations. Any code can subscribe
    /// with +=, but it can also replace every other listener with =, clear a field to null, or
    /// invoke a field directly and skip its wrapper, so subscribing with += and -= is what keeps
    /// other listeners intact. Region names such as MapEvents, StarBuildingEvents and
    /// InGamePanelEvents appear more than once, and a FreeCrystal region is nested inside
    /// PopupLogic. Regions only group code in the editor and do not change which field a method
    /// raises.
    /// </summary>
    public class EventHolder
    {
        #region GameFlowEvents

        /// <summary>
        /// Null until the first handler is attached; listeners attach to the public field directly
        /// rather than through a registration method.
        /// </summary>
        public Action OnSwitchInGameViewSceneEvent;

        public void Initialize()
        {
        }

        /// <summary>
        /// The ?. operator reads the field once, so a call with no listener attached does nothing.
        /// With several listeners, they run in the order they were attached; if one throws, the
        /// remaining ones are skipped and the exception reaches the caller. Every Action wrapper in
        /// this class follows the same rule.
        /// </summary>
        public void OnSwitchInGameViewScene()
        {
            OnSwitchInGameViewSceneEvent?.Invoke();
        }

        #endregion

        #region MainMenu

        public Action OnInitializePlayFabEvent;

        public void OnInitializePlayFab()
        {
            OnInitializePlayFabEvent?.Invoke();
        }

        public Action OnPlayButtonClickEvent;

        public void OnPlayButtonClick()
        {
            OnPlayButtonClickEvent?.Invoke();
        }

        public Action<bool> OnShowIngamePanelEvent;

        public void OnShowIngamePanel(bool value)
        {
            OnShowIngamePanelEvent?.Invoke(value);
        }

        public Action<int> OnPuzzleButtonClickEvent;

        /// <summary>
        /// No range check is made here; a negative or out-of-range step reaches handlers exactly as
        /// given.
        /// </summary>
        public void OnPuzzleButtonClick(int step)
        {
            OnPuzzleButtonClickEvent?.Invoke(step);
        }

        public Action<int, bool> OnPuzzleMapOpenCloseEvent;

        /// <summary>
        /// Raises OnPuzzleMapOpenCloseEvent with the step first and the open flag second, the order
        /// in which Action&lt;int, bool&gt; handlers receive them. The method lacks the On prefix
        /// its field carries, so searching for OnPuzzleMapOpenClose finds only the field.
        /// </summary>
        public void PuzzleMapOpenClose(int step, bool isOpen)
        {
            OnPuzzleMapOpenCloseEvent?.Invoke(step, isOpen);
        }

        public Action OnChapterSwitchAnimationFinishEvent;

        public void OnChapterSwitchAnimationFinish()
        {
            OnChapterSwitchAnimationFinishEvent?.Invoke();
        }

        public Action<bool> OnIngamePanelElementsMoveEvent;

        /// <summary>
        /// Both values of isHide go to the same handlers; this method does not split hiding and
        /// showing into separate fields.
        /// </summary>
        public void IngamePanelElementsMove(bool isHide)
        {
            OnIngamePanelElementsMoveEvent?.Invoke(isHide);
        }

        public Action<int> OnInGamePanelElementsInstantMoveEvent;

        /// <summary>
        /// With the default argument, OnInGamePanelElementsInstantMove() delivers index 0, so
        /// handlers cannot tell a caller that omitted the index from one that passed 0.
        /// </summary>
        public void OnInGamePanelElementsInstantMove(int index = 0)
        {
            OnInGamePanelElementsInstantMoveEvent?.Invoke(index);
        }

        public Action OnFirstPlayEvent;

        public void OnFirstPlay()
        {
            OnFirstPlayEvent?.Invoke();
        }

        /// <summary>
        /// A separate field from OnPlayButtonClickEvent. Raising OnPlayButtonClickFirst does not
        /// run handlers attached to OnPlayButtonClickEvent, nor the reverse, so a listener that
        /// needs both must attach to both.
        /// </summary>
        public Action OnPlayButtonClickEventFirst;

        public void OnPlayButtonClickFirst()
        {
            OnPlayButtonClickEventFirst?.Invoke();
        }

        public Action OnShowGamemodeSelectWindowEvent;

        public void ShowGamemodeSelectWindow()
        {
            OnShowGamemodeSelectWindowEvent?.Invoke();
        }

        public Action OnSettingButtonClickEvent;

        public void OnSettingButtonClick()
        {
            OnSettingButtonClickEvent?.Invoke();
        }

        public Action OnCreditsButtonClickEvent;

        public void OnCreditsButtonClick()
        {
            OnCreditsButtonClickEvent?.Invoke();
        }


        #endregion

        #region Profiles Menu

        public Action OnProfileButtonClickEvent;

        public void OnProfileButtonClick()
        {
            OnProfileButtonClickEvent?.Invoke();
        }

        public Action OnExitButtonClickEvent;

        public void OnExitButtonClick()
        {
            OnExitButtonClickEvent?.Invoke();
        }

        /// <summary>
        /// Note the plural name. This field is raised with the requested profile name, while
        /// OnProfileChangedEvents below carries no argument; the two are distinct notifications
        /// with separate listener lists.
        /// </summary>
        public Action<string> OnChangeProfileEvents;

        public void OnChangeProfile(string name)
        {
            OnChangeProfileEvents?.Invoke(name);
        }

        public Action OnProfileChangedEvents;

        public void OnProfileChanged()
        {
            OnProfileChangedEvents?.Invoke();
        }

        /// <summary>
        /// The answering handler for a new-profile request; unlike the Action fields, it returns a
        /// value to whoever calls OnAddNewProfile.
        /// </summary>
        public Func<string, bool> OnAddNewProfileEvent;

        /// <summary>
        /// Returns false when nothing is attached, because &amp;&amp; stops before Invoke. With
        /// several handlers attached, all of them run but only the last one's result comes back.
        /// For example, if the first returns true and the second false, the call returns false. A
        /// false result therefore does not tell the caller whether any handler ran.
        /// </summary>
        public bool OnAddNewProfile(string name)
        {
            return OnAddNewProfileEvent != null && OnAddNewProfileEvent.Invoke(name);
        }

        public Func<bool> OnCloneProfileEvent;

        /// <summary>
        /// Same rule as OnAddNewProfile: false with no handler, otherwise the answer of the last
        /// attached handler.
        /// </summary>
        public bool CloneProfile()
        {
            return OnCloneProfileEvent != null && OnCloneProfileEvent.Invoke();
        }

        public Action<string> OnDeleteProfileEvent;

        public void OnDeleteProfile(string name)
        {
            OnDeleteProfileEvent?.Invoke(name);
        }

        #endregion

        #region Alert Windows

        public Action<IWindow> OnChangeStateWindowEvent;

        /// <summary>
        /// Passes the window reference itself, so every handler sees the same object, and a change
        /// one handler makes to it is visible to those that run after it.
        /// </summary>
        public void OnChangeStateWindow(IWindow window)
        {
            OnChangeStateWindowEvent?.Invoke(window);
        }

        #endregion

        #region UI

        public Action OnShowEnterNameWindowEvent;

        public void ShowEnterNameWindow()
        {
            OnShowEnterNameWindowEvent?.Invoke();
        }

        public Action OnShowEndLevelPanelEvent;

        public void OnShowEndLevelPanel()
        {
            OnShowEndLevelPanelEvent?.Invoke();
        }

        public Action<Action> OnShowX2WindowEvent;

        /// <summary>
        /// onFinish is handed to the handlers, not called here. With no handler attached it is
        /// dropped, so a caller that continues its flow only inside onFinish stops there. With two
        /// handlers, each receives the same delegate and either may call it.
        /// </summary>
        public void OnShowX2Window(Action onFinish)
        {
            OnShowX2WindowEvent?.Invoke(onFinish);
        }

        public Action<IPanel> OnClosePanelEvent;

        public void OnClosePanel(IPanel panel)
        {
            OnClosePanelEvent?.Invoke(panel);
        }

        public Action<IWindow, bool> OnWindowCloseEvent;

        /// <summary>
        /// isShowPanel defaults to true, so OnWindowClose(window) delivers (window, true).
        /// </summary>
        public void OnWindowClose(IWindow window, bool isShowPanel = true)
        {
            OnWindowCloseEvent?.Invoke(window, isShowPanel);
        }

        public Action<IBaseWindow, bool, bool> OnWindowCloseNewEvent;

        /// <summary>
        /// Raises OnWindowCloseNewEvent, a separate list from OnWindowCloseEvent, typed on
        /// IBaseWindow instead of IWindow. Handlers on one field do not hear closes sent through
        /// the other. With both defaults, OnWindowCloseNew(window) delivers (window, true, true).
        /// </summary>
        public void OnWindowCloseNew(IBaseWindow window, bool isRemoveFromPool = true, bool isShowPanel = true)
        {
            OnWindowCloseNewEvent?.Invoke(window, isRemoveFromPool, isShowPanel);
        }

        #endregion

        #region ProfileWindow

        public Action OnProfileNameChangedEvent;

        public void OnProfileNameChanged()
        {
            OnProfileNameChangedEvent?.Invoke();
        }


        public Action OnReloadProfileLisEvent;

        public void OnReloadProfileLis()
        {
            OnReloadProfileLisEvent?.Invoke();
        }

        public Action<string> OnSelectProfileEvent;

        /// <summary>
        /// Profile names travel as plain strings; no null or empty check happens before handlers
        /// run.
        /// </summary>
        public void OnSelectProfile(string name)
        {
            OnSelectProfileEvent?.Invoke(name);
        }

        public Action OnSaveProfileEvent;

        public void OnSaveProfile()
        {
            OnSaveProfileEvent?.Invoke();
        }

        #endregion

        #region MapEvents

        public Action<int> OnChangeStarBuildingLocationEvent;

        /// <summary>
        /// step goes to handlers exactly as given, without bounds checking.
        /// </summary>
        public void OnChangeStarBuildingLocation(int step)
        {
            OnChangeStarBuildingLocationEvent?.Invoke(step);
        }

        public Action OnOpenCurrentStarBuildingLocationEvent;

        public void OnOpenCurrentStarBuildingLocation()
        {
            OnOpenCurrentStarBuildingLocationEvent?.Invoke();
        }

        public Action<bool> OnStarBuildingOpenEvent;

        /// <summary>
        /// isShowLoadingScreen defaults to true; OnStarBuildingOpen() delivers true, and only an
        /// explicit false delivers false.
        /// </summary>
        public void OnStarBuildingOpen(bool isShowLoadingScreen = true)
        {
            OnStarBuildingOpenEvent?.Invoke(isShowLoadingScreen);
        }

        public Action<int, bool> OnNextChapterEvent;

        /// <summary>
        /// OnNextChapter(3) delivers (3, false); the flag is true only when the caller passes it.
        /// </summary>
        public void OnNextChapter(int index, bool isActiveAfterPuzzle = false)
        {
            OnNextChapterEvent?.Invoke(index, isActiveAfterPuzzle);
        }

        #endregion

        #region LevelEvents

        public Action<int, LevelModel, List<NonConsumableLevelBoostType>, bool> OnLevelLoadEvent;

        /// <summary>
        /// The boost list is a reference, not a copy. Every handler receives the same List
        /// instance, so a handler that adds or removes entries changes what later handlers and the
        /// caller see. A null list is forwarded as null.
        /// </summary>
        public void OnLevelLoad(int levelNumber, LevelModel levelModel, List<NonConsumableLevelBoostType> boost, bool isCycledLevel)
        {
            OnLevelLoadEvent?.Invoke(levelNumber, levelModel, boost, isCycledLevel);
        }

        public Action OnUnloadMapEvent;

        public void OnUnloadMap()
        {
            OnUnloadMapEvent?.Invoke();
        }

        public Action OnUnloadPuzzleEvent;

        public void OnUnloadPuzzle()
        {
            OnUnloadPuzzleEvent?.Invoke();
        }

        public Action<LevelModel> OnLevelStartEvent;

        public void OnLevelStart(LevelModel levelModel)
        {
            OnLevelStartEvent?.Invoke(levelModel);
        }

        public Action<InGamePanelStateType> OnSwitchInGamePanelStateEvent;

        /// <summary>
        /// The state value is forwarded as is. This class keeps no record of the current panel
        /// state, so a handler attached later cannot ask for it here.
        /// </summary>
        public void OnSwitchInGamePanelState(InGamePanelStateType stateType)
        {
            OnSwitchInGamePanelStateEvent?.Invoke(stateType);
        }

        public Action OnMapActiveEvent;

        public void OnMapActive()
        {
            OnMapActiveEvent?.Invoke();
        }

        public Action<bool, int> OnCurrentPuzzleSetEvent;

        /// <summary>
        /// Argument order is (isActive, currentPuzzle), matching Action&lt;bool, int&gt;.
        /// </summary>
        public void OnCurrentPuzzleSet(bool isActive, int currentPuzzle)
        {
            OnCurrentPuzzleSetEvent?.Invoke(isActive, currentPuzzle);
        }

        public Action<bool> OnPuzzleActiveEvent;

        public void OnPuzzleActive(bool isShowCounter)
        {
            OnPuzzleActiveEvent?.Invoke(isShowCounter);
        }

        public Action<bool> OnPuzzleFinishedEvent;

        /// <summary>
        /// clickByPuzzle defaults to true, so OnPuzzleFinished() delivers true.
        /// </summary>
        public void OnPuzzleFinished(bool clickByPuzzle = true)
        {
            OnPuzzleFinishedEvent?.Invoke(clickByPuzzle);
        }

        public Action OnAllItemsDeactivateEvent;

        public void OnAllItemsDeactivate()
        {
            OnAllItemsDeactivateEvent?.Invoke();
        }

        /// <summary>
        /// This field and OnItemActiveByBotEvent below are separate lists; activations routed
        /// through OnItemActiveByBot do not reach handlers of this field.
        /// </summary>
        public Action<LevelItem> OnItemActiveEvent;

        public void OnItemActive(LevelItem item)
        {
            OnItemActiveEvent?.Invoke(item);
        }

        public Action<int> OnClickItemEvent;

        /// <summary>
        /// Only the integer ID is sent, unlike the LevelItem-based item events around it.
        /// </summary>
        public void OnClickItem(int ID)
        {
            OnClickItemEvent?.Invoke(ID);
        }

        public Action<LevelItem> OnItemDeactivateEvent;

        public void OnItemDeactivate(LevelItem item)
        {
            OnItemDeactivateEvent?.Invoke(item);
        }

        public Action<LevelItem> OnItemActiveByBotEvent;

        public void OnItemActiveByBot(LevelItem item)
        {
            OnItemActiveByBotEvent?.Invoke(item);
        }

        public Action<MatchThreeCell> OnMatchThreeItemActiveEvent;

        public void OnMatchThreeItemActive(MatchThreeCell item)
        {
            OnMatchThreeItemActiveEvent?.Invoke(item);
        }

        public Action<LevelItem> OnStopFadeEvent;

        public void OnStopFade(LevelItem item)
        {
            OnStopFadeEvent?.Invoke(item);
        }

        /// <summary>
        /// OnStopFade and OnStopScale raise separate fields with the same LevelItem argument;
        /// stopping one effect through this class does not notify listeners of the other.
        /// </summary>
        public Action<LevelItem> OnStopScaleEvent;

        public void OnStopScale(LevelItem item)
        {
            OnStopScaleEvent?.Invoke(item);
        }

        public Action<float, bool> OnAddScoreEvent;

        /// <summary>
        /// score is a float, while OnChangePlayerScore sends an int. The two fields are raised
        /// independently, so adding score here does not raise the player-score field.
        /// </summary>
        public void OnAddScore(float score, bool showScore)
        {
            OnAddScoreEvent?.Invoke(score, showScore);
        }

        public Action<string> OnChangeTimInIngamePanelEvent;

        /// <summary>
        /// The time arrives already as a string; this method does no formatting.
        /// </summary>
        public void OnChangeTimInIngamePanel(string time)
        {
            OnChangeTimInIngamePanelEvent?.Invoke(time);
        }

        public Action<int> OnChangePairInIngamePanelEvent;

        public void OnChangePairInIngamePanel(int pairCount)
        {
            OnChangePairInIngamePanelEvent?.Invoke(pairCount);
        }

        public Action<int> OnChangePlayerScoreEvent;

        public void OnChangePlayerScore(int playerScore)
        {
            OnChangePlayerScoreEvent?.Invoke(playerScore);
        }

        public Action<int> OnChangeBotScoreEvent;

        /// <summary>
        /// Bot and player scores use separate fields. SetBotUI further down sends both, together
        /// with the aim score, in one call on a third field.
        /// </summary>
        public void OnChangeBotScore(int botScore)
        {
            OnChangeBotScoreEvent?.Invoke(botScore);
        }

        public Action OnDestroyItemEvent;

        public void OnDestroyItem()
        {
            OnDestroyItemEvent?.Invoke();
        }

        public Action OnLevelMenuButtonClickEvent;

        public void OnLevelMenuButtonClick()
        {
            OnLevelMenuButtonClickEvent?.Invoke();
        }

        public Action OnEraseButtonClickEvent;

        public void OnEraseButtonClick()
        {
            OnEraseButtonClickEvent?.Invoke();
        }

        public Action OnReloadButtonClickEvent;

        public void OnReloadButtonClick()
        {
            OnReloadButtonClickEvent?.Invoke();
        }

        public Action OnDifficultyChangedEvent;

        public void OnDifficultyChanged()
        {
            OnDifficultyChangedEvent?.Invoke();
        }

        public Action<float, bool, bool, bool, bool> OnLevelTimeRestoredEvent;

        /// <summary>
        /// restorePairs defaults to false, so OnLevelTimeRestored(30f, true, false, false) delivers
        /// (30, true, false, false, false). All five values travel positionally in the field's
        /// order, so swapping two bool arguments at a call site compiles but changes their meaning.
        /// </summary>
        public void OnLevelTimeRestored(float time, bool bonusWild, bool bonusHint, bool bonusFreeze, bool restorePairs = false)
        {
            OnLevelTimeRestoredEvent?.Invoke(time, bonusWild, bonusHint, bonusFreeze, restorePairs);
        }

        public Action OnShowPuzzleLoopWindowEvent;

        public void OnShowPuzzleLoopWindow()
        {
            OnShowPuzzleLoopWindowEvent?.Invoke();
        }

        public Action<float> OnLevelTimeReinitEvent;

        /// <summary>
        /// Raises OnLevelTimeReinitEvent; the method drops the On prefix its field carries.
        /// </summary>
        public void LevelTimeReinit(float time)
        {
            OnLevelTimeReinitEvent?.Invoke(time);
        }

        public Action<float> OnConsoleLoseLevelEvent;

        public void OnConsoleLoseLevel(float value)
        {
            OnConsoleLoseLevelEvent?.Invoke(value);
        }

        public Action<LevelData, LevelModel> OnShowLevelCompleteWindowEvent;

        /// <summary>
        /// The second parameter is a LevelModel despite its name; handlers receive (levelData,
        /// levelDataModel) in that order.
        /// </summary>
        public void OnShowLevelCompleteWindow(LevelData levelData, LevelModel levelDataModel)
        {
            OnShowLevelCompleteWindowEvent?.Invoke(levelData, levelDataModel);
        }

        public Action<LevelData, bool> OnLevelCompleteEvent;

        /// <summary>
        /// Both outcomes pass through this one field and are told apart only by isWin.
        /// OnLevelLoseComplete and OnLevelLose below are separate fields and are not raised from
        /// here.
        /// </summary>
        public void OnLevelComplete(LevelData levelData, bool isWin)
        {
            OnLevelCompleteEvent?.Invoke(levelData, isWin);
        }

        public Action<bool> OnInitializeEventDataAfterLevelEvent;

        public void OnInitializeEventDataAfterLevel(bool isWin)
        {
            OnInitializeEventDataAfterLevelEvent?.Invoke(isWin);
        }

        public Action<LevelData, LevelModel> OnLevelLoseCompleteEvent;

        public void OnLevelLoseComplete(LevelData levelData, LevelModel levelDataModel)
        {
            OnLevelLoseCompleteEvent?.Invoke(levelData, levelDataModel);
        }

        public Action OnLevelCanceledEvent;

        public void OnLevelCanceled()
        {
            OnLevelCanceledEvent?.Invoke();
        }

        public Action OnCardLevelCompleteEvent;

        public void OnCardLevelComplete()
        {
            OnCardLevelCompleteEvent?.Invoke();
        }

        public Action OnCardLevelLoseEvent;

        /// <summary>
        /// Card win and card loss each have their own field, separate from OnLevelCompleteEvent;
        /// raising one does not raise the others.
        /// </summary>
        public void OnCardLevelLose()
        {
            OnCardLevelLoseEvent?.Invoke();
        }

        public Action OnConstraintCloseEvent;

        public void OnConstraintClose()
        {
            OnConstraintCloseEvent?.Invoke();
        }

        public Action<bool, Action> OnShowHistoryScrenEvent;

        /// <summary>
        /// onComplete defaults to null and is passed through uncalled. With no handler attached,
        /// nothing runs when the screen would finish.
        /// </summary>
        public void OnShowHistoryScren(bool isBegin, Action onComplete = null)
        {
            OnShowHistoryScrenEvent?.Invoke(isBegin, onComplete);
        }

        public Action OnWinLevelCommandEvent;

        public void OnWinLevelCommand()
        {
            OnWinLevelCommandEvent?.Invoke();
        }

        public Action<int> OnWinNewLevelCommandEvent;

        public void OnWinNewLevelCommand(int score)
        {
            OnWinNewLevelCommandEvent?.Invoke(score);
        }

        public Action<int> OnWinLevelWithScoreCommandEvent;

        /// <summary>
        /// Three win commands exist: OnWinLevelCommand without a score, and OnWinNewLevelCommand
        /// and this one with an int score. Each raises its own field, so a listener on one does not
        /// hear the others.
        /// </summary>
        public void OnWinLevelWithScoreCommand(int score)
        {
            OnWinLevelWithScoreCommandEvent?.Invoke(score);
        }

        public Action<int, int, float> OnSaveProfileLevelResultEvent;

        /// <summary>
        /// Order is (cristalCount, eraseCount, score), with score as a float; swapping the two int
        /// arguments compiles without warning.
        /// </summary>
        public void OnSaveProfileLevelResult(int cristalCount, int eraseCount, float score)
        {
            OnSaveProfileLevelResultEvent?.Invoke(cristalCount, eraseCount, score);
        }

        public Action OnInventoryCounterChangedEvent;

        public void OnInventoryCounterChanged()
        {
            OnInventoryCounterChangedEvent?.Invoke();
        }

        public Action<Vector3, int> OnSpawnFlyingCrystalEvent;

        /// <summary>
        /// startPosition is a Vector3 struct, so each handler gets its own copy; changing it in one
        /// handler does not affect the next.
        /// </summary>
        public void OnSpawnFlyingCrystal(Vector3 startPosition, int rewardCount)
        {
            OnSpawnFlyingCrystalEvent?.Invoke(startPosition, rewardCount);
        }

        public Action<int> OnChangeEraseCountEvent;

        /// <summary>
        /// The parameter is named hintCount, but it is forwarded as the only argument of
        /// OnChangeEraseCountEvent.
        /// </summary>
        public void OnChangeEraseCount(int hintCount)
        {
            OnChangeEraseCountEvent?.Invoke(hintCount);
        }

        public Action OnCristalFaundEvent;

        public void OnCristalFaund()
        {
            OnCristalFaundEvent?.Invoke();
        }

        public Action<MatchThreeCell, MatchThreeCell, bool> OnMatchThreeItemMoveFinishEvent;

        /// <summary>
        /// isMovedByHand defaults to false, so a call with only the two cells delivers (ACell,
        /// BCell, false).
        /// </summary>
        public void OnMatchThreeItemMoveFinish(MatchThreeCell ACell, MatchThreeCell BCell, bool isMovedByHand = false)
        {
            OnMatchThreeItemMoveFinishEvent?.Invoke(ACell, BCell, isMovedByHand);
        }

        public Action OnMatchThreeLevelBuildCompleteEvent;

        public void OnMatchThreeLevelBuildComplete()
        {
            OnMatchThreeLevelBuildCompleteEvent?.Invoke();
        }

        public Action<int, int> OnCellEmptyEvent;

        /// <summary>
        /// Order is (row, colum). No bounds check is made, so negative or off-grid indices reach
        /// handlers unchanged.
        /// </summary>
        public void OnCellEmpty(int row, int colum)
        {
            OnCellEmptyEvent?.Invoke(row, colum);
        }

        public Action<Vector3> OnBombActiveEvent;

        public void OnBombActive(Vector3 position)
        {
            OnBombActiveEvent?.Invoke(position);
        }

        public Func<Vector2, Vector2> OnLeavesEndDragEvent;

        /// <summary>
        /// Lets a handler adjust the drop position. With a handler attached, its result is
        /// returned. With none, ?. yields null and ?? falls back to pos, so OnLeavesEndDrag(new
        /// Vector2(3, 4)) returns (3, 4) unchanged. With several handlers, only the last one's
        /// result is returned.
        /// </summary>
        public Vector2 OnLeavesEndDrag(Vector2 pos)
        {
            return OnLeavesEndDragEvent?.Invoke(pos) ?? pos;
        }

        public Action<Vector2> OnLeavesStartDragEvent;

        public void OnLeavesStartDrag(Vector2 pos)
        {
            OnLeavesStartDragEvent?.Invoke(pos);
        }

        public Action<MatchThreeCell, MatchThreeCell> OnCellsStateCheckEvent;

        public void OnCellsStateCheck(MatchThreeCell Acell, MatchThreeCell Bcell)
        {
            OnCellsStateCheckEvent?.Invoke(Acell, Bcell);
        }

        #endregion

        #region OptionsEvents

        public Action<byte> OnSetModeEvent;

        /// <summary>
        /// mode is a byte, so any value from 0 to 255 can arrive; nothing here narrows that range.
        /// </summary>
        public void OnSetMode(byte mode)
        {
            OnSetModeEvent?.Invoke(mode);
        }

        public Action<float> OnSetMusicVolumeEvent;

        /// <summary>
        /// volume is forwarded as given; nothing here clamps it to 0..1 or to any other range.
        /// </summary>
        public void OnSetMusicVolume(float volume)
        {
            OnSetMusicVolumeEvent?.Invoke(volume);
        }

        public Action<float> OnSetSoundVolumeEvent;

        public void OnSetSoundVolume(float volume)
        {
            OnSetSoundVolumeEvent?.Invoke(volume);
        }

        public Action<float> OnSetVSDifficultyEvent;

        /// <summary>
        /// The same float pass-through; no range limit is applied.
        /// </summary>
        public void OnSetVSDifficulty(float value)
        {
            OnSetVSDifficultyEvent?.Invoke(value);
        }

        public Action<bool> OnSetFullScreenEvent;

        public void OnSetFullScreen(bool value)
        {
            OnSetFullScreenEvent?.Invoke(value);
        }

        public Action<bool> OnSetSystemCursorEvent;

        public void OnSetSystemCursor(bool value)
        {
            OnSetSystemCursorEvent?.Invoke(value);
        }
        #endregion

        #region CheatsEvents

        public Action<int> OnAddHintEvent;

        /// <summary>
        /// Raises OnAddHintEvent; search for that field name, not CheatAddHint, to find listeners.
        /// </summary>
        public void CheatAddHint(int value)
        {
            OnAddHintEvent?.Invoke(value);
        }

        public Action<int> OnAddWatchEvent;

        public void OnAddWatch(int value)
        {
            OnAddWatchEvent?.Invoke(value);
        }

        #endregion

        #region MapEvents

        public Action OnLoadMapControllerEvent;

        /// <summary>
        /// Raises OnLoadMapControllerEvent; the method name and field name differ in spelling.
        /// </summary>
        public void OnLoadContrillerMap()
        {
            OnLoadMapControllerEvent?.Invoke();
        }

        public Action OnShowMainMenuEvent;

        public void OnShowMainMenu()
        {
            OnShowMainMenuEvent?.Invoke();
        }

        public Action OnRotatePepletEvent;

        public void OnRotatePeplet()
        {
            OnRotatePepletEvent?.Invoke();
        }

        public Action OnRotatePepletStartEvent;

        /// <summary>
        /// OnRotatePeplet and OnRotatePepletStart raise separate fields; a listener on one does not
        /// hear the other.
        /// </summary>
        public void OnRotatePepletStart()
        {
            OnRotatePepletStartEvent?.Invoke();
        }

        public Action<PeplineItem, bool> OnCheckFinishEvent;

        /// <summary>
        /// Order is (item, flag).
        /// </summary>
        public void OnCheckFinish(PeplineItem item, bool flag)
        {
            OnCheckFinishEvent?.Invoke(item, flag);
        }

        public Action<int, bool> OnLoadMapEvent;

        /// <summary>
        /// isActiveAfterPuzzle defaults to false, so OnLoadMap(2) delivers (2, false).
        /// </summary>
        public void OnLoadMap(int chapterNumber, bool isActiveAfterPuzzle = false)
        {
            OnLoadMapEvent?.Invoke(chapterNumber, isActiveAfterPuzzle);
        }

        public Action<bool, int, bool> OnExitToMapEvent;

        /// <summary>
        /// With all defaults, OnExitToMap() delivers (false, -1, true). A chapter of -1 is only a
        /// value passed through; this method gives it no special handling.
        /// </summary>
        public void OnExitToMap(bool useDoorAnim = false, int chapter = -1, bool useLoadingScreen = true)
        {
            OnExitToMapEvent?.Invoke(useDoorAnim, chapter, useLoadingScreen);
        }
        #endregion

        #region MirroredUpdate
        public Action<int> OnSetStarCountEvent;

        public void OnSetStarCount(int starCount)
        {
            OnSetStarCountEvent?.Invoke(starCount);
        }

        public Action OnRfreshMirrorFragmentEvent;

        public void OnRfreshMirrorFragment()
        {
            OnRfreshMirrorFragmentEvent?.Invoke();
        }

        public Action OnStoryEndEvent;

        public void OnStoryEnd()
        {
            OnStoryEndEvent?.Invoke();
        }

        public Action OnLoadMainSceneCompleteEvent;

        public void OnLoadMainSceneComplete()
        {
            OnLoadMainSceneCompleteEvent?.Invoke();
        }

        #endregion

        #region Match3LevelEvents

        public Action<MatchThreeCell, int> OnFactoryActionEvent;

        /// <summary>
        /// needNewAnchor is an int, not a bool, and is forwarded unchanged along with the cell.
        /// </summary>
        public void OnFactoryAction(MatchThreeCell cell, int needNewAnchor)
        {
            OnFactoryActionEvent?.Invoke(cell, needNewAnchor);
        }

        public Action OnLevelLosePostActionEvent;

        public void OnLevelLosePostAction()
        {
            OnLevelLosePostActionEvent?.Invoke();
        }

        /// <summary>
        /// The field name ends in Envent; handlers must attach to OnSwapTwoCellsEnvent under that
        /// spelling.
        /// </summary>
        public Action<MatchThreeCell, MatchThreeCell> OnSwapTwoCellsEnvent;

        public void OnSwapTwoCells(MatchThreeCell Acell, MatchThreeCell BCell)
        {
            OnSwapTwoCellsEnvent?.Invoke(Acell, BCell);
        }

        public Func<MatchThreeCell, bool> OnAnalyzAllCellsInColumnEvent;

        /// <summary>
        /// Returns false when no handler is attached; otherwise it returns the last attached
        /// handler's bool.
        /// </summary>
        public bool OnAnalyzAllCellsInColumn(MatchThreeCell Acell)
        {
            return OnAnalyzAllCellsInColumnEvent != null && OnAnalyzAllCellsInColumnEvent.Invoke(Acell);
        }

        public Func<MatchThreeCell, int, MatchThreeCell> OnCheckBottomEvent;

        /// <summary>
        /// With a handler attached, that handler's cell is returned. With none, a freshly
        /// constructed MatchThreeCell comes back instead of null, so each unanswered call yields a
        /// new object that is not reference-equal to any existing cell.
        /// </summary>
        public MatchThreeCell OnCheckBottom(MatchThreeCell cell, int coef)
        {
            if (OnCheckBottomEvent != null)
                return OnCheckBottomEvent.Invoke(cell, coef);

            return new MatchThreeCell();
        }

        public Action OnEraseActivateEvent;

        public void OnEraseActivate()
        {
            OnEraseActivateEvent?.Invoke();
        }

        #endregion

        #region Tutorial

        public Action<TutorialData> OnShowTutorialEvent;

        public void OnShowTutorial(TutorialData data)
        {
            OnShowTutorialEvent?.Invoke(data);
        }

        public Action<TutorialTriggerType, string, int> OnTutorialTriggeredEvent;

        /// <summary>
        /// index defaults to 0, so TutorialTriggered(type, name) delivers (type, name, 0).
        /// </summary>
        public void TutorialTriggered(TutorialTriggerType type, string name, int index = 0)
        {
            OnTutorialTriggeredEvent?.Invoke(type, name, index);
        }

        public Action<string, int, bool> OnSwitchObjectsForTutorialEvent;

        /// <summary>
        /// Order is (name, index, isActive). It uses the same name and index pairing as
        /// TutorialTriggered but is raised on a separate field.
        /// </summary>
        public void SwitchObjectsForTutorial(string name, int index, bool isActive)
        {
            OnSwitchObjectsForTutorialEvent?.Invoke(name, index, isActive);
        }

        public Action<List<GameObject>> OnTutorialHighliteObjectsEvent;

        /// <summary>
        /// Two overloads share this name. The List&lt;GameObject&gt; one raises
        /// OnTutorialHighliteObjectsEvent, and the List&lt;Transform&gt; one below raises
        /// OnTutorialHighliteObjectsTransformEvent. The compiler picks by the argument's static
        /// type, and a bare null argument fails to compile because both overloads accept it.
        /// </summary>
        public void TutorialHighliteObjects(List<GameObject> objects)
        {
            OnTutorialHighliteObjectsEvent?.Invoke(objects);
        }

        public Action<List<Transform>> OnTutorialHighliteObjectsTransformEvent;

        /// <summary>
        /// The Transform overload; listeners of the GameObject field are not called from here.
        /// </summary>
        public void TutorialHighliteObjects(List<Transform> objects)
        {
            OnTutorialHighliteObjectsTransformEvent?.Invoke(objects);
        }

        public Action<List<GameObject>, bool> OnTutorialHighliteObjectsByArrowEvent;

        /// <summary>
        /// leftSideArrow defaults to true. The list is forwarded by reference, so the caller and
        /// all handlers share one instance.
        /// </summary>
        public void TutorialHighliteObjectsByArrow(List<GameObject> objects, bool leftSideArrow = true)
        {
            OnTutorialHighliteObjectsByArrowEvent?.Invoke(objects, leftSideArrow);
        }

        public Action<List<Transform>> OnTutorialHighliteObjectsUIEvent;

        /// <summary>
        /// A third highlight path for Transform lists, separate from the
        /// TutorialHighliteObjects(List&lt;Transform&gt;) overload; which field fires depends only
        /// on which method is called.
        /// </summary>
        public void TutorialHighliteObjectsUI(List<Transform> objects)
        {
            OnTutorialHighliteObjectsUIEvent?.Invoke(objects);
        }

        public Action OnRestoreTutorialHighlitedUIObjectsEvent;

        /// <summary>
        /// Takes no arguments. This class keeps no record of which objects were highlighted, so any
        /// state needed to restore them is held outside it.
        /// </summary>
        public void RestoreTutorialHighlitedUIObjects()
        {
            OnRestoreTutorialHighlitedUIObjectsEvent?.Invoke();
        }

        public Action<TutorialStepData> OnShowTutorialPanelEvent;

        public void ShowTutorialPanel(TutorialStepData tutorialStepData)
        {
            OnShowTutorialPanelEvent?.Invoke(tutorialStepData);
        }

        public Action OnCloseStepTutorialEvent;

        public void OnCloseStepTutorial()
        {
            OnCloseStepTutorialEvent?.Invoke();
        }

        public Action<string> OnStartedTutorialEvent;

        public void OnStartedTutorial(string tutorialName)
        {
            OnStartedTutorialEvent?.Invoke(tutorialName);
        }

        public Action OnFinishedTutorialEvent;

        /// <summary>
        /// OnStartedTutorial carries the tutorial name, while this call carries nothing, so a
        /// listener cannot learn from it which tutorial finished.
        /// </summary>
        public void OnFinishedTutorial()
        {
            OnFinishedTutorialEvent?.Invoke();
        }

        public Func<int> OnGetTutorialStepEvent;

        /// <summary>
        /// Returns the last attached handler's step, or -1 when none is attached; a handler that
        /// itself returns -1 looks the same to the caller.
        /// </summary>
        public int OnGetTutorialStep()
        {
            if (OnGetTutorialStepEvent != null)
                return OnGetTutorialStepEvent.Invoke();

            return -1;
        }

        public Action<string, int, bool> OnShowTutorialTextEvent;

        /// <summary>
        /// Order is (text, tutorialStep, needOkBtn).
        /// </summary>
        public void OnShowTutorialText(string text, int tutorialStep, bool needOkBtn)
        {
            OnShowTutorialTextEvent?.Invoke(text, tutorialStep, needOkBtn);
        }

        public Action OnSetTutorialStepEvent;

        /// <summary>
        /// Raises OnSetTutorialStepEvent with no value. It is not connected to OnGetTutorialStep,
        /// which reads a step through a separate Func field.
        /// </summary>
        public void OnSetTutorialStep()
        {
            OnSetTutorialStepEvent?.Invoke();
        }
        #endregion

        #region Match3

        public Action OnEraseDeactivateEvent;

        public void OnEraseDeactivate()
        {
            OnEraseDeactivateEvent?.Invoke();
        }

        public Action OnReloadProgresEvent;

        public void OnReloadProgres()
        {
            OnReloadProgresEvent?.Invoke();
        }

        public Action<bool> OnEraseChangeEvent;

        public void OnEraseChange(bool currentState)
        {
            OnEraseChangeEvent?.Invoke(currentState);
        }

        public Action<bool> OnActionPendingEvent;

        public void OnActionPending(bool currentState)
        {
            OnActionPendingEvent?.Invoke(currentState);
        }

        public Action<MatchThreeCell> OnEraseCellEvent;

        public void OnEraseCell(MatchThreeCell cell)
        {
            OnEraseCellEvent?.Invoke(cell);
        }

        public Action<MatchThreeCell, MatchThreeCell> OnBombCollapsEvent;

        /// <summary>
        /// Order is (Acell, Bcell); the two cells are forwarded unchanged.
        /// </summary>
        public void OnBombCollaps(MatchThreeCell Acell, MatchThreeCell Bcell)
        {
            OnBombCollapsEvent?.Invoke(Acell, Bcell);
        }

        #endregion

        #region MainApp

        public Action OnUnloadLevelEvent;

        /// <summary>
        /// OnUnloadLevelEvent is separate from OnUnloadMapEvent and OnUnloadPuzzleEvent; raising
        /// one does not raise the others.
        /// </summary>
        public void OnUnloadLevel()
        {
            OnUnloadLevelEvent?.Invoke();
        }

        #endregion

        #region LowEnergy

        public Action<LevelModel, List<NonConsumableLevelBoostType>, int> OnShowLevelPreviewEvent;

        /// <summary>
        /// The defaults are a null booster list and bonuseIndex -1, so ShowLevelPreview(model)
        /// delivers (model, null, -1). A supplied booster list is shared by reference with every
        /// handler.
        /// </summary>
        public void ShowLevelPreview(LevelModel levelModel, List<NonConsumableLevelBoostType> preSelectedBoosters = null, int bonuseIndex = -1)
        {
            OnShowLevelPreviewEvent?.Invoke(levelModel, preSelectedBoosters, bonuseIndex);
        }

        public Action OnLoadCurrentLevelEvent;

        public void LoadCurrentLevel()
        {
            OnLoadCurrentLevelEvent?.Invoke();
        }

        /// <summary>
        /// This field lacks the Event suffix that most fields carry. The method that raises it is
        /// AddNonConsumableBoost, so the field and method names read inverted compared with their
        /// neighbours.
        /// </summary>
        public Action<NonConsumableLevelBoostType> OnAddNonConsumableBoost;
        public void AddNonConsumableBoost(NonConsumableLevelBoostType boost)
        {
            OnAddNonConsumableBoost?.Invoke(boost);
        }
        
        public Action<Action, Button> OnDoLevelPreviewEnergyAnimEvent;

        /// <summary>
        /// onFinish is not called here, and with no handler attached it is dropped. Every handler
        /// receives the same Button reference.
        /// </summary>
        public void DoLevelPreviewEnergyAnim(Action onFinish, Button button)
        {
            OnDoLevelPreviewEnergyAnimEvent?.Invoke(onFinish, button);
        }

        public Action<LevelModel, int> OnShowLowEnergyWindowEvent;

        /// <summary>
        /// bonuseIndex defaults to -1, as in ShowLevelPreview.
        /// </summary>
        public void ShowLowEnergyWindow(LevelModel currenLevelModel, int bonuseIndex = -1)
        {
            OnShowLowEnergyWindowEvent?.Invoke(currenLevelModel, bonuseIndex);
        }
        #endregion

        #region Popups
        public Action<ShopWindow.ShopWindowTab, bool, Action, bool> OnShowShopWindowEvent;

        /// <summary>
        /// With only a tab, ShowShopWindow(tab) delivers (tab, false, null, true); onCloseClick is
        /// handed over uncalled.
        /// </summary>
        public void ShowShopWindow(ShopWindow.ShopWindowTab tab, bool fullsize = false, Action onCloseClick = null, bool outOnClose = true)
        {
            OnShowShopWindowEvent?.Invoke(tab, fullsize, onCloseClick, outOnClose);
        }

        public Action<List<ItemRewardModel>, RewardClaimType, Sprite, Action> OnShowGetItemWindowEvent;

        /// <summary>
        /// onFinish defaults to null. rewardModels is passed by reference, so a handler that
        /// changes the list changes it for later handlers and for the caller.
        /// </summary>
        public void ShowGetItemWindow(List<ItemRewardModel> rewardModels, RewardClaimType rewardClaimType, Sprite packMainSprite, Action onFinish = null)
        {
            OnShowGetItemWindowEvent?.Invoke(rewardModels, rewardClaimType, packMainSprite, onFinish);
        }

        public Action<List<ItemRewardModel>, RewardClaimType, Action> OnShowGetRewardWindowEvent;

        /// <summary>
        /// claimType defaults to RewardClaimType.Rewarded, so ShowGetRewardWindow(list) delivers
        /// (list, Rewarded, null). This raises a different field from ShowGetItemWindow, which also
        /// requires a Sprite.
        /// </summary>
        public void ShowGetRewardWindow(List<ItemRewardModel> rewardModels, RewardClaimType claimType = RewardClaimType.Rewarded, Action onFinish = null)
        {
            OnShowGetRewardWindowEvent?.Invoke(rewardModels, claimType, onFinish);
        }

        public Action<ConsumableLevelBoostType, int, LevelDataModel> OnShowPurchaseConsumableBoostWindowEvent;

        /// <summary>
        /// Takes a LevelDataModel, while the non-consumable variant below takes a LevelModel and a
        /// booster list.
        /// </summary>
        public void ShowPurchaseConsumableBoostWindow(ConsumableLevelBoostType type, int currentLevel, LevelDataModel levelDataModel)
        {
            OnShowPurchaseConsumableBoostWindowEvent?.Invoke(type, currentLevel, levelDataModel);
        }

        public Action<NonConsumableLevelBoostType, int, LevelModel, List<NonConsumableLevelBoostType>, bool> OnShowPurchaseNonConsumableBoostWindowEvent;

        /// <summary>
        /// isLevelCycled defaults to false; all five values go positionally into
        /// OnShowPurchaseNonConsumableBoostWindowEvent.
        /// </summary>
        public void ShowPurchaseNonConsumableBoostWindow(NonConsumableLevelBoostType type, int currentLevel, LevelModel levelModel, List<NonConsumableLevelBoostType> preSelectedBoosters, bool isLevelCycled = false)
        {
            OnShowPurchaseNonConsumableBoostWindowEvent?.Invoke(type, currentLevel, levelModel, preSelectedBoosters, isLevelCycled);
        }

        public Action<string, List<string>, Action> OnShowLevelBeginEvent;

        /// <summary>
        /// onfinish is forwarded uncalled; with no handler attached it never runs.
        /// </summary>
        public void OnShowLevelBegin(string main, List<string> subSprites, Action onfinish)
        {
            OnShowLevelBeginEvent?.Invoke(main, subSprites, onfinish);
        }

        public Action OnAllGoalsCompleteEvent;

        public void OnAllGoalsComplete()
        {
            OnAllGoalsCompleteEvent?.Invoke();
        }

        public Action<bool> OnStartBombingEvent;

        public void OnStartBombing(bool isStart)
        {
            OnStartBombingEvent?.Invoke(isStart);
        }

        public Action<List<PanelElementType>, bool, Action> OnCloseIngamePanelEvent;

        /// <summary>
        /// isInstant defaults to true and onFinish to null, so OnCloseIngamePanel(types) delivers
        /// (types, true, null).
        /// </summary>
        public void OnCloseIngamePanel(List<PanelElementType> panelElementTypes, bool isInstant = true, Action onFinish = null)
        {
            OnCloseIngamePanelEvent?.Invoke(panelElementTypes, isInstant, onFinish);
        }

        public Action<bool> OnToggleMatchControlsEvent;

        public void OnToggleMatchControls(bool value)
        {
            OnToggleMatchControlsEvent?.Invoke(value);
        }

        public Action OnLevelLoseEvent;

        /// <summary>
        /// Raises its own field with no arguments, separate from OnLevelLoseCompleteEvent, which
        /// carries level data.
        /// </summary>
        public void OnLevelLose()
        {
            OnLevelLoseEvent?.Invoke();
        }

        public Action OnReloadIngamePanelEvent;

        public void OnReloadIngamePanel()
        {
            OnReloadIngamePanelEvent?.Invoke();
        }

        public Action OnLOadMirrorRoomEvent;

        public void OnLOadMirrorRoom()
        {
            OnLOadMirrorRoomEvent?.Invoke();
        }

        public Action<List<GameObject>, bool> OnShowMatchThreeTutorialEvent;

        /// <summary>
        /// Both arguments are optional: OnShowMatchThreeTutorial() delivers (null, false), so
        /// handlers can receive a null list.
        /// </summary>
        public void OnShowMatchThreeTutorial(List<GameObject> tmpList = null, bool isLevelStart = false)
        {
            OnShowMatchThreeTutorialEvent?.Invoke(tmpList, isLevelStart);
        }

        #endregion

        #region EventChangers
        public Func<int> OnGetCurrentLevelEvent;

        /// <summary>
        /// Returns the last attached handler's level number, or -1 when nothing is attached; a
        /// genuine -1 from a handler is indistinguishable from no handler.
        /// </summary>
        public int OnGetCurrentLevel()
        {
            if (OnGetCurrentLevelEvent != null)
                return OnGetCurrentLevelEvent.Invoke();

            return -1;
        }

        public Func<LevelDataModel> OnGetLevelDataModelEvent;

        /// <summary>
        /// With no handler, a new LevelDataModel is constructed on each call, so changes a caller
        /// makes to that fallback object are not seen by any later call.
        /// </summary>
        public LevelDataModel OnGetLevelDataModel()
        {
            if (OnGetLevelDataModelEvent != null)
                return OnGetLevelDataModelEvent.Invoke();

            return new LevelDataModel();
        }

        public Action<int> OnChangeNeedAnchorBoolEvent;

        /// <summary>
        /// needAnchor is an int although the field name says Bool; the value is forwarded
        /// unchanged.
        /// </summary>
        public void OnChangeNeedAnchorBool(int needAnchor)
        {
            OnChangeNeedAnchorBoolEvent?.Invoke(needAnchor);
        }

        public Action OnStartCheckForPotentialMatchesEvent;

        public void OnStartCheckForPotentialMatches()
        {
            OnStartCheckForPotentialMatchesEvent?.Invoke();
        }

        public Action OnStopCheckForPotentialMatchesEvent;

        /// <summary>
        /// Starting and stopping the potential-match check are separate fields; a listener that
        /// tracks both must attach to each.
        /// </summary>
        public void OnStopCheckForPotentialMatches()
        {
            OnStopCheckForPotentialMatchesEvent?.Invoke();
        }

        public Action OnMoveEndEvent;

        public void OnMoveEnd()
        {
            OnMoveEndEvent?.Invoke();
        }

        public Action OnResumTimerEvent;

        public void OnResumTimer()
        {
            OnResumTimerEvent?.Invoke();
        }

        public Action<float> OnIncreaseLevelTimeEvent;

        /// <summary>
        /// seconds is a float forwarded unchanged; negative values are not rejected here.
        /// </summary>
        public void OnIncreaseLevelTime(float seconds)
        {
            OnIncreaseLevelTimeEvent?.Invoke(seconds);
        }
        #endregion

        #region Loading
        public Action<Action> OnShowLoadingScreenEvent;

        /// <summary>
        /// invock defaults to null and is passed to handlers uncalled. If nothing is attached, the
        /// action is never run, so any work placed in it does not happen.
        /// </summary>
        public void ShowLoadingScreen(Action invock = null)
        {
            OnShowLoadingScreenEvent?.Invoke(invock);
        }
        #endregion

        #region MatchThreeLevel

        public Action OnGrassTextCounterChangeEvent;

        public void OnGrassTextCounterChange()
        {
            OnGrassTextCounterChangeEvent?.Invoke();
        }

        #endregion

        #region OneOddLevel
        public Action OnCloseAllWindowsEvent;

        public void OnCloseAllWindows()
        {
            OnCloseAllWindowsEvent?.Invoke();
        }

        public Action<string> OnNetClickEvent;

        public void OnNetClick(string message)
        {
            OnNetClickEvent?.Invoke(message);
        }
        #endregion

        #region DynamicPuzzle

        public Action OnPepletClickEvent;

        public void OnPepletClick()
        {
            OnPepletClickEvent?.Invoke();
        }

        public Action<bool> OnShowHidBlockEvent;

        public void OnShowHidBlock(bool flag)
        {
            OnShowHidBlockEvent?.Invoke(flag);
        }

        public Action OnAnimUnlockCompliteEvent;

        public void OnAnimUnlockComplite()
        {
            OnAnimUnlockCompliteEvent?.Invoke();
        }

        public Action OnUnlockChapterItemAfterPuzzleEvent;

        public void UnlockChapterItemAfterPuzzle()
        {
            // Raises OnUnlockChapterItemAfterPuzzleEvent; the method name has no On prefix.
            OnUnlockChapterItemAfterPuzzleEvent?.Invoke();
        }

        public Action<bool> OnMatchThreeItemsActivityChangeColidersEvent;

        public void OnMatchThreeItemsActivityChangeColiders(bool active)
        {
            OnMatchThreeItemsActivityChangeColidersEvent?.Invoke(active);
        }

        public Action<int> OnShowPuzzleWindowEvent;

        public void OnShowPuzzleWindow(int puzzles)
        {
            OnShowPuzzleWindowEvent?.Invoke(puzzles);
        }

        #endregion

        #region Kabanchik_LevelEvents
        public Action OnShowStarMenuEvent;

        public void OnShowStarMenu()
        {
            OnShowStarMenuEvent?.Invoke();
        }

        public Action OnShowStarMenuWindowEvent;

        public void OnShowStarMenuWindow()
        {
            // OnShowStarMenu and OnShowStarMenuWindow raise separate fields; neither call triggers
            // the other.
            OnShowStarMenuWindowEvent?.Invoke();
        }

        public Action<bool> OnMouseDownActionEvent;

        public void OnMouseDownAction(bool isDown)
        {
            OnMouseDownActionEvent?.Invoke(isDown);
        }

        public Action<Vector3, bool> OnShowHammerHighLightEvent;

        public void OnShowHammerHighLight(Vector3 currentPos, bool needHide)
        {
            // Order is (currentPos, needHide); the Vector3 is copied to each handler.
            OnShowHammerHighLightEvent?.Invoke(currentPos, needHide);
        }

        public Action OnItemMatchFactoryEvent;

        public void OnItemMatchFactory()
        {
            OnItemMatchFactoryEvent?.Invoke();
        }

        public Action<LevelItem> OnBotClickEvent;

        public void OnBotClick(LevelItem hoElement)
        {
            OnBotClickEvent?.Invoke(hoElement);
        }

        public Action<Vector3> OnBotClickHalvesEvent;

        public void OnBotClickHalves(Vector3 position)
        {
            // OnBotClick passes a LevelItem, while this method passes only a Vector3 position;
            // they feed separate fields.
            OnBotClickHalvesEvent?.Invoke(position);
        }

        public Action<int, int, int> OnSetBotUIEvent;

        public void SetBotUI(int playerScore, int botScore, int aimScore)
        {
            // Order is (playerScore, botScore, aimScore). All three are plain ints, so transposing
            // two of them at a call site compiles and sends them in the wrong slots without error.
            OnSetBotUIEvent?.Invoke(playerScore, botScore, aimScore);
        }

        public Action<List<Sprite>, bool, int> OnChangeSiluetItemsEvent;

        /// <summary>
        /// Order is (sprites, isFirstTime, firstBigSmallPair); the sprite list is shared by
        /// reference with every handler.
        /// </summary>
        public void OnChangeSiluetItems(List<Sprite> sprites, bool isFirstTime, int firstBigSmallPair)
        {
            OnChangeSiluetItemsEvent?.Invoke(sprites, isFirstTime, firstBigSmallPair);
            
        }

        public Func<Sprite> OnGetFirstAssociationObjectiveEvent;
        /// <summary>
        /// Returns the last attached handler's sprite, or null when none is attached, because ?. on
        /// a Func that returns a reference type yields null.
        /// </summary>
        public Sprite OnGetFirstAssociationObjective()
        {
            return OnGetFirstAssociationObjectiveEvent?.Invoke();
        }

        public Action<List<string>, bool, int> OnChangeWordsEvent;

        /// <summary>
        /// Raises OnChangeWordsEvent (plural), although the method name is singular.
        /// </summary>
        public void OnChangeWord(List<string> words, bool isFirstTime, int firstBigSmallPair)
        {
            OnChangeWordsEvent?.Invoke(words, isFirstTime, firstBigSmallPair);
        }

        public Func<string, MatchThreeElementType, List<Sprite>> OnGenerateSquareTileEvent;

        /// <summary>
        /// Returns the handler's sprite list, or null when nothing is attached; callers that
        /// iterate the result need a null check.
        /// </summary>
        public List<Sprite> OnGenerateSquareTile(string spritePrefix, MatchThreeElementType tileType)
        {
            if (OnGenerateSquareTileEvent != null)
                return OnGenerateSquareTileEvent.Invoke(spritePrefix, tileType);

            return null;
        }

        public Action OnHelpButtonClickEvent;

        public void OnHelpButtonClick()
        {
            OnHelpButtonClickEvent?.Invoke();
        }


        public Action OnBombDoneEvent;

        public void OnBombDone()
        {
            OnBombDoneEvent?.Invoke();
        }

        public Action OnSkipCardButtonClickEvent;

        public void OnSkipCardButtonClick()
        {
            OnSkipCardButtonClickEvent?.Invoke();
        }
        #endregion

        #region StarBuildingEvents

        /// <summary>
        /// This field and the two after it have no On prefix, and the methods that raise them share
        /// their names minus Event.
        /// </summary>
        public Action<string> UpgradeStarBuildingItemEvent;

        public void UpgradeStarBuildingItem(string itemName)
        {
            UpgradeStarBuildingItemEvent?.Invoke(itemName);
        }

        public Action UpdateStarCountEvent;

        public void UpdateStarCount()
        {
            UpdateStarCountEvent?.Invoke();
        }

        public Action BlockAllCardsEvent;

        public void BlockAllCards()
        {
            BlockAllCardsEvent?.Invoke();
        }

        public Action OnBotStopEvent;

        public void OnBotStop()
        {
            OnBotStopEvent?.Invoke();
        }

        public Action OnBotWaitEvent;

        public void OnBotWait()
        {
            OnBotWaitEvent?.Invoke();
        }

        public Action OnBotResumeEvent;

        /// <summary>
        /// Stop, wait and resume are three separate fields. OnBotResume only runs handlers attached
        /// to OnBotResumeEvent; it does not reverse anything itself.
        /// </summary>
        public void OnBotResume()
        {
            OnBotResumeEvent?.Invoke();
        }

        public Action<Vector3, bool, bool> ShowMagicForCardEvent;
        /// <summary>
        /// Order is (position, isTargetCounter, isTargetPlayerPortrait). Both flags are forwarded
        /// as given, and nothing here prevents both from being true.
        /// </summary>
        public void ShowMagicForCard(Vector3 position, bool isTargetCounter, bool isTargetPlayerPortrait)
        {
            ShowMagicForCardEvent?.Invoke(position, isTargetCounter, isTargetPlayerPortrait);
        }
        #endregion

        #region BotEvents
        public Action<int, Action> OnShowBotBattlePreviewWindowEvent;

        /// <summary>
        /// onFinish is handed to the handlers uncalled; with no handler attached it never runs.
        /// </summary>
        public void ShowBotBattlePreviewWindow(int botIndex, Action onFinish)
        {
            OnShowBotBattlePreviewWindowEvent?.Invoke(botIndex, onFinish);
        }

        public Action<Sprite, bool, int> OnChangeImageInSiluetEvent;

        public void OnChangeImageInSiluet(Sprite replace, bool isFirstTime, int keyPair)
        {
            OnChangeImageInSiluetEvent?.Invoke(replace, isFirstTime, keyPair);
        }

        public Action<string, bool, int> OnChangeStringInWordsEvent;

        /// <summary>
        /// The image and word variants raise separate fields with the same (replacement,
        /// isFirstTime, keyPair) shape.
        /// </summary>
        public void OnChangeStringInWords(string replace, bool isFirstTime, int keyPair)
        {
            OnChangeStringInWordsEvent?.Invoke(replace, isFirstTime, keyPair);
        }

        #endregion

        #region KabanchikMatch3

        public Action<bool> OnChangeEraseClickableEvent;
        
        public void OnChangeEraseClickable(bool value)
        {
            OnChangeEraseClickableEvent?.Invoke(value);
        }

        public Action<MatchThreeCell, MatchThreeCell, bool, bool> OnSwapCollapseEvent;

        /// <summary>
        /// When only the cells are given, the defaults deliver (ACell, BCell, false, false).
        /// isBalloonMove exists only on this field, not on OnMatchThreeItemMoveFinishEvent.
        /// </summary>
        public void OnSwapCollapse(MatchThreeCell ACell, MatchThreeCell BCell, bool isMovedByHand = false, bool isBalloonMove = false)
        {
            OnSwapCollapseEvent?.Invoke(ACell, BCell, isMovedByHand, isBalloonMove);
        }

        public Action<bool> OnSetIsFallingEvent;

        public void OnSetIsFalling(bool isFalling)
        {
            OnSetIsFallingEvent?.Invoke(isFalling);
        }

        public Action<bool> OnSetMoveStartEvent;

        /// <summary>
        /// The parameter is named isFalling, but the value goes to OnSetMoveStartEvent, a separate
        /// field from OnSetIsFallingEvent above.
        /// </summary>
        public void OnSetMoveStart(bool isFalling)
        {
            OnSetMoveStartEvent?.Invoke(isFalling);
        }

        public Action OnShowAutoHintEvent;

        public void OnShowAutoHint()
        {
            OnShowAutoHintEvent?.Invoke();
        }

        #endregion

        #region TheBirdDecree

        public Action<float, SpriteRendererGroup, Action> OnScrollStBCabinEvent;

        /// <summary>
        /// Order is (index, go, action); index is a float, and action is forwarded uncalled.
        /// </summary>
        public void OnScrollStBCabin(float index, SpriteRendererGroup go, Action action)
        {
            OnScrollStBCabinEvent?.Invoke(index, go, action);
        }

        public Action<int, bool> OnSetActivateScrollButtonEvent;

        /// <summary>
        /// Order is (tempButton, active).
        /// </summary>
        public void OnSetActivateScrollButton(int tempButton, bool active)
        {
            OnSetActivateScrollButtonEvent?.Invoke(tempButton, active);
        }


        public Action<bool> OnSetIsMouseOverEvent;

        public void OnSetIsMouseOver(bool active)
        {
            OnSetIsMouseOverEvent?.Invoke(active);
        }

        public Action OnShowSBTutorialEvent;

        public void OnShowSBTutorial()
        {
            OnShowSBTutorialEvent?.Invoke();
        }
        #endregion

        #region ChooseAvatars
        public Action OnPlayerAvatarChangedEvent;

        public void OnPlayerAvatarChanged()
        {
            OnPlayerAvatarChangedEvent?.Invoke();
        }

        public Action<int> OnSetBotAvatarEvent;

        public void OnSetBotAvatar(int index)
        {
            OnSetBotAvatarEvent?.Invoke(index);
        }

        public Action OnShowChooseAvatarWindowEvent;

        public void OnShowChooseAvatarWindow()
        {
            OnShowChooseAvatarWindowEvent?.Invoke();
        }

        #endregion

        #region PuzzleEvents

        public Action<bool> OnActivePuzzleDoorEvent;

        public void OnActivePuzzleDoor(bool open)
        {
            OnActivePuzzleDoorEvent?.Invoke(open);
        }

        public Action<int> OnActivateDoorOnMapEvent;

        public void ActivateDoorOnMap(int chapter)
        {
            // OnActivePuzzleDoor carries an open flag, while ActivateDoorOnMap carries a chapter
            // number; they feed separate fields.
            OnActivateDoorOnMapEvent?.Invoke(chapter);
        }
        #endregion

        #region KITBEvents

        public Action<bool> SetHintActiveEvent;

        public void SetHintActive(bool isHintActive)
        {
            // The field and method have no On prefix; the bool is forwarded as given.
            SetHintActiveEvent?.Invoke(isHintActive);
        }
        #endregion

        #region Kabanchik_Tutorial

        public Action OnShowStarBuyTutorialEvent;

        public void OnShowStarBuyTutorial()
        {
            OnShowStarBuyTutorialEvent?.Invoke();
        }

        public Action OnShowPuzzleTutorialEvent;

        public void OnShowPuzzleTutorial()
        {
            OnShowPuzzleTutorialEvent?.Invoke();
        }
        #endregion

        #region StarMirror

        public Action<int> OnSetCurrentCHapterNumberEvent;

        public void OnSetCurrentChapterNumber(int chapter)
        {
            // Raises OnSetCurrentCHapterNumberEvent, whose capitalisation differs from this
            // method's name; search for the field's spelling to find listeners.
            OnSetCurrentCHapterNumberEvent?.Invoke(chapter);
        }
        #endregion

        #region CustomPuzzle

        public Action<bool> OnSetActiveMainMenuEffectsEvent;

        public void OnSetActiveMainMenuEffects(bool active)
        {
            OnSetActiveMainMenuEffectsEvent?.Invoke(active);
        }

        public Action<bool> OnSetActiveSkipPuzzleButtonEvent;

        public void OnSetActiveSkipPuzzleButton(bool value)
        {
            OnSetActiveSkipPuzzleButtonEvent?.Invoke(value);
        }

        #endregion

        #region StarBuildingEvents

        public Action OnPuzzleButtonCoreLoopClickEvent;

        public void OnPuzzleButtonCoreLoopClick()
        {
            OnPuzzleButtonCoreLoopClickEvent?.Invoke();
        }

        public Action OnSkipPuzzleButtonActionEvent;

        public void OnSkipPuzzleButtonAction()
        {
            OnSkipPuzzleButtonActionEvent?.Invoke();
        }

        public Action<bool> OnSetActiveStarBuildingControlsEvent;

        public void OnSetActiveStarBuildingControls(bool value)
        {
            OnSetActiveStarBuildingControlsEvent?.Invoke(value);
        }

        #endregion

        #region ChapterPipeLine
        public Action OnResumePipelineTimerEvent;
        
        public void OnResumePipelineTimer()
        {
            OnResumePipelineTimerEvent?.Invoke();
        }
        public Func<int> OnRequestCurrentOpenedChapterEvent;

        /// <summary>
        /// Returns the last attached handler's chapter, or -1 when none is attached.
        /// </summary>
        public int OnRequestCurrentOpenedChapter()
        {
            if (OnRequestCurrentOpenedChapterEvent != null)
                return OnRequestCurrentOpenedChapterEvent.Invoke();

            return -1;
        }
        #endregion

        #region MainWindow

        public Action<bool> OnChangeCardMovingEvent;

        public void OnChangeCardMoving(bool value)
        {
            OnChangeCardMovingEvent?.Invoke(value);
        }

        public Action<int> OnBoxClickEvent;

        public void OnBoxClick(int value)
        {
            OnBoxClickEvent?.Invoke(value);
        }

        public Action<int> OnBoxEnterEvent;

        /// <summary>
        /// Click and enter raise separate fields with the same int argument.
        /// </summary>
        public void OnBoxEnter(int value)
        {
            OnBoxEnterEvent?.Invoke(value);
        }
        #endregion

        #region InGamePanelEvents

        public Action<bool> OnSetEraseInteractableEvent;

        public void OnSetEraseInteractable(bool value)
        {
            OnSetEraseInteractableEvent?.Invoke(value);
        }

        public Action<bool, bool> OnSetGamePausedEvent;

        /// <summary>
        /// isADS defaults to false, so OnSetGamePaused(true) delivers (true, false).
        /// </summary>
        public void OnSetGamePaused(bool value, bool isADS = false)
        {
            OnSetGamePausedEvent?.Invoke(value, isADS);
        }

        public Action<NonConsumableLevelBoostType, int, int> OnSetNCBoostCountEvent;

        /// <summary>
        /// Two OnSetBoostCount overloads exist. This one takes a NonConsumableLevelBoostType and
        /// raises OnSetNCBoostCountEvent, with currentLevel defaulting to 0. The overload below
        /// takes a ConsumableLevelBoostType and raises OnSetCBoostCountEvent. The compiler picks
        /// between them by the enum type of the first argument.
        /// </summary>
        public void OnSetBoostCount(NonConsumableLevelBoostType type, int count, int currentLevel = 0)
        {
            OnSetNCBoostCountEvent?.Invoke(type, count, currentLevel);
        }

        public Action<ConsumableLevelBoostType, int> OnSetCBoostCountEvent;

        /// <summary>
        /// There is no currentLevel here, so OnSetBoostCount(consumableType, 5) delivers
        /// (consumableType, 5).
        /// </summary>
        public void OnSetBoostCount(ConsumableLevelBoostType type, int count)
        {
            OnSetCBoostCountEvent?.Invoke(type, count);
        }


        public Action<bool> OnSetActiveHoTimerModifingEvent;

        public void OnSetActiveHoTimerModifing(bool active)
        {
            OnSetActiveHoTimerModifingEvent?.Invoke(active);
        }

        public Action<float> OnHoTimerFillImageEvent;

        public void OnHoTimerFillImage(float coef)
        {
            // coef is forwarded unchanged; no clamping happens here.
            OnHoTimerFillImageEvent?.Invoke(coef);
        }

        #endregion

        #region OneOddInGamePanel
        public Action<List<Sprite>> OnFillSiluetPanelsEvent;

        public void FillSiluetPanels(List<Sprite> objectives)
        {
            OnFillSiluetPanelsEvent?.Invoke(objectives);
        }

        public Action OnFillOneOddPanelImagesEvent;
        public void OnFillOneOddPanelImages()
        {
            OnFillOneOddPanelImagesEvent?.Invoke();
        }
        
        public Action<int> OnPlayIncorrectOneOddPlateAnimationEvent;
        public void OnPlayIncorrectOneOddPlateAnimation(int plateIndex)
        {
            OnPlayIncorrectOneOddPlateAnimationEvent?.Invoke(plateIndex);
        }
        
        public Action OnPlayCorrectOneOddPlateAnimationEvent;
        public void OnPlayCorrectOneOddPlateAnimation()
        {
            // The incorrect and correct plate animations use separate fields; only the incorrect
            // one carries a plate index.
            OnPlayCorrectOneOddPlateAnimationEvent?.Invoke();
        }

        public Action<Sprite, int, Action, float> OnChangeSiluetPanelEvent;

        /// <summary>
        /// fill defaults to 1 and onFinish to null, so ChangeSiluetPanel(sprite, 2) delivers
        /// (sprite, 2, null, 1). onFinish is forwarded uncalled.
        /// </summary>
        public void ChangeSiluetPanel(Sprite objective, int index, Action onFinish = null, float fill = 1)
        {
            OnChangeSiluetPanelEvent?.Invoke(objective, index, onFinish, fill);
        }

        public Action<Sprite, int, float> OnSetSiluetPanelSubimageEvent;

        /// <summary>
        /// fill defaults to 1 here too, so SetSiluetPanelSubimage(sprite, 0) delivers (sprite, 0,
        /// 1).
        /// </summary>
        public void SetSiluetPanelSubimage(Sprite objective, int index, float fill = 1)
        {
            OnSetSiluetPanelSubimageEvent?.Invoke(objective, index, fill);
        }

        public Func<int, Transform> OnGetSiluetItemPositionsEvent;

        /// <summary>
        /// Returns the last attached handler's Transform, or null when nothing is attached.
        /// </summary>
        public Transform GetSiluetItemPositions(int index)
        {
            if (OnGetSiluetItemPositionsEvent != null)
                return OnGetSiluetItemPositionsEvent.Invoke(index);

            return null;
        }

        public Func<GameObject, Vector3, Quaternion, Transform, GameObject> OnCreateInGamePanelNewObjectEvent;

        /// <summary>
        /// Returns null when no handler is attached. This class does not instantiate the prefab
        /// itself; only an answering handler can produce an object.
        /// </summary>
        public GameObject OnCreateInGamePanelNewObject(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent)
        {
            return OnCreateInGamePanelNewObjectEvent?.Invoke(prefab, position, rotation, parent);
        }

        public Func<GameObject, GameObject> OnCreateInGamePanelNewObjectNoParentEvent;

        /// <summary>
        /// Same as the parented version but takes only the prefab; returns null with no handler
        /// attached.
        /// </summary>
        public GameObject OnCreateInGamePanelNewObjectNoParent(GameObject prefab)
        {
            return OnCreateInGamePanelNewObjectNoParentEvent?.Invoke(prefab);
        }

        public Action<GameObject> OnDestroyInGamePanelObjectEvent;

        /// <summary>
        /// Raises OnDestroyInGamePanelObjectEvent, whose name is longer than this method's. With no
        /// handler attached, the object is left in place.
        /// </summary>
        public void OnDestroyObject(GameObject objectToDestroy)
        {
            OnDestroyInGamePanelObjectEvent?.Invoke(objectToDestroy);
        }

        public Func<int, Vector3> OnGetOneOddItemPositionsEvent;

        /// <summary>
        /// Returns Vector3.zero when no handler is attached; a handler's answer of (0, 0, 0) cannot
        /// be told apart from that fallback.
        /// </summary>
        public Vector3 OnGetOneOddItemPosByIndex(int index)
        {
            if (OnGetOneOddItemPositionsEvent != null)
                return OnGetOneOddItemPositionsEvent.Invoke(index);

            return Vector3.zero;
        }

        public Action<List<string>> OnFillWordsPanelsEvent;

        public void FillWordsPanels(List<string> objectives)
        {
            OnFillWordsPanelsEvent?.Invoke(objectives);
        }

        public Action<string, int, Action> OnChangeWordsPanelEvent;

        public void ChangeWordsPanel(string objective, int index, Action onFinish = null)
        {
            OnChangeWordsPanelEvent?.Invoke(objective, index, onFinish);
        }

        public Func<int, Vector3> OnGetWordsItemPositionsEvent;

        /// <summary>
        /// Uses the same Vector3.zero fallback as the one-odd position lookup.
        /// </summary>
        public Vector3 GetWordsItemPositions(int index)
        {
            if (OnGetWordsItemPositionsEvent != null)
                return OnGetWordsItemPositionsEvent.Invoke(index);

            return Vector3.zero;
        }

        public Action OnDiasablePuzzlePanelEvent;

        public void DiasablePuzzlePanel()
        {
            OnDiasablePuzzlePanelEvent?.Invoke();
        }

        public Action OnIceElementMouceEnterEvent;

        public void OnIceElementMouceEnter()
        {
            OnIceElementMouceEnterEvent?.Invoke();
        }

        public Action OnIceElementMouceExitEvent;

        public void OnIceElementMouceExit()
        {
            OnIceElementMouceExitEvent?.Invoke();
        }

        public Action<float, float, float> OnRefreshComboCounterEvent;

        /// <summary>
        /// Order is (startValue, endValue, time), three floats; swapping any two compiles without
        /// warning.
        /// </summary>
        public void RefreshComboCounter(float startValue, float endValue, float time)
        {
            OnRefreshComboCounterEvent?.Invoke(startValue, endValue, time);
        }

        public Action<bool> OnStopComboProgresBarEvent;

        public void OnStopComboProgresBar(bool isStop)
        {
            OnStopComboProgresBarEvent?.Invoke(isStop);
        }

        public Action<float, float, float> OnRefreshComboCounterAmountEvent;

        /// <summary>
        /// Unlike RefreshComboCounter, the first value is an amount to decrease rather than a start
        /// value, and it goes to a different field.
        /// </summary>
        public void RefreshComboCounterAmount(float amountToDecrease, float newEndValue, float time)
        {
            OnRefreshComboCounterAmountEvent?.Invoke(amountToDecrease, newEndValue, time);
        }

        public Action<int, float, float> OnShowComboTipEvent;

        /// <summary>
        /// posX and posY are separate floats rather than a vector.
        /// </summary>
        public void ShowComboTip(int number, float posX, float posY)
        {
            OnShowComboTipEvent?.Invoke(number, posX, posY);
        }

        public Action<int> OnComboChangedEvent;

        public void ComboChanged(int number)
        {
            OnComboChangedEvent?.Invoke(number);
        }

        public Func<Vector3> OnGetWildcardIconPositionEvent;

        public Vector3 GetWildcardIconPosition()
        {
            // Returns Vector3.zero when nothing answers.
            if (OnGetWildcardIconPositionEvent != null)
                return OnGetWildcardIconPositionEvent.Invoke();

            return Vector3.zero;
        }
        
        public Action<Action> OnPlayWildcardDefaultAnimationEvent;

        public void PlayWildcardDefaultAnimation(Action onFinish = null)
        {
            OnPlayWildcardDefaultAnimationEvent?.Invoke(onFinish);
        }
        
        public Action<Vector3, Action> OnPlayWildcartMatchAnimationEvent;

        /// <summary>
        /// Raises OnPlayWildcartMatchAnimationEvent, whose name is spelled differently from this
        /// method; onFinish defaults to null.
        /// </summary>
        public void PlayWildcardMatchAnimation(Vector3 position, Action onFinish = null)
        {
            OnPlayWildcartMatchAnimationEvent?.Invoke(position, onFinish);
        }

        public Action OnPlayWildCardEventCreationAnimationEvent;

        public void OnPlayWildCardEventCreationAnimation()
        {
            OnPlayWildCardEventCreationAnimationEvent?.Invoke();
        }

        public Action<int, bool> OnPlayWildCardAddAnimationEvent;

        /// <summary>
        /// isEventAdd defaults to false, so OnPlayWildCardAddAnimation(2) delivers (2, false).
        /// </summary>
        public void OnPlayWildCardAddAnimation(int addedCardCount, bool isEventAdd = false)
        {
            OnPlayWildCardAddAnimationEvent?.Invoke(addedCardCount, isEventAdd);
        }

        public Action OnWildcardClickEvent;

        public void OnWildcardClick()
        {
            OnWildcardClickEvent?.Invoke();
        }

        public Action<int, Action> OnCrystalAddAnimationEvent;

        /// <summary>
        /// onCompleteAction is required here, unlike OnPlayCrystalAddVFX further down where it is
        /// optional; both forward it uncalled.
        /// </summary>
        public void OnCrystalAddAnimation(int addedCount, Action onCompleteAction)
        {
            OnCrystalAddAnimationEvent?.Invoke(addedCount, onCompleteAction);
        }
        #endregion

        #region InGamePanelEvents

        public Action OnEnergyValueChangedEvent;

        public void OnEnergyValueChanged()
        {
            OnEnergyValueChangedEvent?.Invoke();
        }
        
        public Action<LevelDataModel, int, bool, string, Action> OnShowLoselevelWindowEvent;

        /// <summary>
        /// All five arguments are required. onDiscard is forwarded uncalled and is never run when
        /// nothing is attached.
        /// </summary>
        public void ShowLoselevelWindow(LevelDataModel levelModel, int tryCount, bool isBot, string levelModificationType, Action onDiscard)
        {
            OnShowLoselevelWindowEvent?.Invoke(levelModel, tryCount, isBot, levelModificationType, onDiscard);
        }
        #endregion

        #region CameraTouchHandlerEvents

        public Action<bool> OnCameraTouchHandlerSetActiveEvent;

        public void CameraTouchHandlerSetActive(bool value)
        {
            OnCameraTouchHandlerSetActiveEvent?.Invoke(value);
        }
        
        public Action<bool> OnCameraTouchHandlerSetActiveTemporaryEvent;

        /// <summary>
        /// A separate field from OnCameraTouchHandlerSetActiveEvent; raising one does not raise the
        /// other.
        /// </summary>
        public void CameraTouchHandlerSetActiveTemporary(bool value)
        {
            OnCameraTouchHandlerSetActiveTemporaryEvent?.Invoke(value);
        }
        
        public Action<bool> OnMultiTouchSetActiveEvent;

        public void OnMultiTouchSetActive(bool value)
        {
            OnMultiTouchSetActiveEvent?.Invoke(value);
        }
        
        public Action OnCameraZoomInEvent;
        
        public void OnCameraZoomIn()
        {
            OnCameraZoomInEvent?.Invoke();
        }
        
        public Action OnCameraZoomOutEvent;
        
        public void OnCameraZoomOut()
        {
            OnCameraZoomOutEvent?.Invoke();
        }

        public Action<float> OnSetCameraZoomClampedEvent;

        public void SetCameraZoomClamped(float value)
        {
            OnSetCameraZoomClampedEvent?.Invoke(value);
        }

        public Action<float> OnSetCameraZoomEvent;

        /// <summary>
        /// SetCameraZoom and SetCameraZoomClamped raise separate fields with the same float;
        /// neither method applies any clamping itself.
        /// </summary>
        public void SetCameraZoom(float value)
        {
            OnSetCameraZoomEvent?.Invoke(value);
        }

        public Action OnCameraRestoreDefaultZoomEvent;

        public void CameraRestoreDefaultZoom()
        {
            OnCameraRestoreDefaultZoomEvent?.Invoke();
        }

        public Action<Vector3, float, Action> OnCameraMoveToEvent;

        /// <summary>
        /// duration defaults to 1f, so CameraMoveTo(target) delivers (target, 1, null).
        /// </summary>
        public void CameraMoveTo(Vector3 destination, float duration = 1f, Action onMoveFinish = null)
        {
            OnCameraMoveToEvent?.Invoke(destination, duration, onMoveFinish);
        }

        public Action<Vector3, Vector3, float, Action> OnCameraMoveToOnSurfaceEvent;

        /// <summary>
        /// Order is (destination, normal, duration, onMoveFinish).
        /// </summary>
        public void CameraMoveToOnSurface(Vector3 destination, Vector3 normal, float duration = 1f, Action onMoveFinish = null)
        {
            OnCameraMoveToOnSurfaceEvent?.Invoke(destination, normal, duration, onMoveFinish);
        }

        public Action<Vector3, Vector3, float, Action> OnCameraMoveToAlongAxisEvent;

        /// <summary>
        /// Same shape as CameraMoveToOnSurface, but the second vector goes to a separate field as
        /// an axis.
        /// </summary>
        public void CameraMoveToAlongAxis(Vector3 destination, Vector3 axis, float duration = 1f, Action onMoveFinish = null)
        {
            OnCameraMoveToAlongAxisEvent?.Invoke(destination, axis, duration, onMoveFinish);
        }

        public Action<float, float, Action> OnCameraZoomToEvent;

        /// <summary>
        /// duration defaults to 1f here as well.
        /// </summary>
        public void CameraZoomTo(float value, float duration = 1f, Action onMoveFinish = null)
        {
            OnCameraZoomToEvent?.Invoke(value, duration, onMoveFinish);
        }

        public Func<ICameraObserver> GetCameraObserverEvent;

        /// <summary>
        /// Returns null when no handler is attached, so callers must check before using the
        /// observer.
        /// </summary>
        public ICameraObserver GetCameraObserver()
        {
            if (GetCameraObserverEvent != null)
                return GetCameraObserverEvent.Invoke();

            return null;
        }

        #endregion

        #region Ingame

        public Action<ConsumableLevelBoostType, bool> OnConsumableLevelBoostInvokeEvent;

        /// <summary>
        /// spentFromInventory defaults to true, so ConsumableLevelBoostInvoke(type) delivers (type,
        /// true).
        /// </summary>
        public void ConsumableLevelBoostInvoke(ConsumableLevelBoostType type, bool spentFromInventory = true)
        {
            OnConsumableLevelBoostInvokeEvent?.Invoke(type, spentFromInventory);
        }
        public Action OnRestoreHintByADSEvent;

        public void RestoreHintByADS()
        {
            OnRestoreHintByADSEvent?.Invoke();
        }
        

        #endregion

        #region Hint
        public Action<bool> OnShowNextHintLineEvent;
        public void ShowNextHintLine(bool debitTry)
        {
            // debitTry has no default, so every caller must choose it.
            OnShowNextHintLineEvent?.Invoke(debitTry);
        }

        public Action OnDestroyHintLineEvent;

        public void DestroyHintLine()
        {
            OnDestroyHintLineEvent?.Invoke();
        }
        #endregion

        #region WheelOfFortune
        public Action<bool, Action> OnShowWOFWindowEvent;

        /// <summary>
        /// Both arguments are optional: ShowWheelOfFortuneWindow() delivers (false, null).
        /// </summary>
        public void ShowWheelOfFortuneWindow(bool openShop = false, Action onClose = null)
        {
            OnShowWOFWindowEvent?.Invoke(openShop, onClose);
        }
        #endregion

        #region SpecialOffer
        public Action<EventBase, bool> OnShowSpecialOfferWindowEvent;

        public void OnShowSpecialOfferWindow(EventBase eventBase, bool closeable)
        {
            // closeable has no default, so every caller must state it.
            OnShowSpecialOfferWindowEvent?.Invoke(eventBase, closeable);
        }
        #endregion

        #region MainTasksWindow

        public Func<List<StarBuildingItemMenuData>> GetStarBuildingMenuDataEvent;
        /// <summary>
        /// Returns null when no handler is attached; callers that loop over the list need a null
        /// check.
        /// </summary>
        public List<StarBuildingItemMenuData> GetStarBuildingMenuData()
        {
            if (GetStarBuildingMenuDataEvent != null)
                return GetStarBuildingMenuDataEvent.Invoke();
            return null;
        }

        public Func<ChapterTasksProgress> GetCurrentChapterProgressEvent;

        /// <summary>
        /// With no handler, a new ChapterTasksProgress is constructed on each call, so the fallback
        /// is never shared between callers.
        /// </summary>
        public ChapterTasksProgress GetCurrentChapterProgress()
        {
            if (GetCurrentChapterProgressEvent != null)
                return GetCurrentChapterProgressEvent.Invoke();

            return new ChapterTasksProgress();
        }

        public Action UpdateSBTaskProgressBarEvent;

        /// <summary>
        /// Raises UpdateSBTaskProgressBarEvent; here the method carries the On prefix and the field
        /// does not.
        /// </summary>
        public void OnUpdateSBTaskProgressBar()
        {
            UpdateSBTaskProgressBarEvent?.Invoke();
        }

        /// <summary>
        /// This field has no Event suffix; OnUpdateCurrentChapterProgress raises it.
        /// </summary>
        public Action UpdateCurrentChapterProgress;

        public void OnUpdateCurrentChapterProgress()
        {
            UpdateCurrentChapterProgress?.Invoke();
        }

        public Action<Action> OnCheckForSBGiftEvent;

        /// <summary>
        /// onFinish is forwarded uncalled; with no handler attached it never runs.
        /// </summary>
        public void OnCheckForSBGift(Action onFinish)
        {
            OnCheckForSBGiftEvent?.Invoke(onFinish);
        }

        public Func<int> GetStarBuildingLocationIndexEvent;

        /// <summary>
        /// Returns -1 when nothing is attached.
        /// </summary>
        public int GetStarBuildingLocationIndex()
        {
            if (GetStarBuildingLocationIndexEvent != null)
                return GetStarBuildingLocationIndexEvent.Invoke();

            return -1;
        }

        #endregion

        #region MapEvents

        public Func<LevelItem, Vector2> OnGetLevelAreaSafePositionEvent;

        /// <summary>
        /// Returns Vector2.zero when nothing is attached. Note the 2D type, unlike the Vector3
        /// lookups elsewhere in the class.
        /// </summary>
        public Vector2 GetLevelAreaSafePosition(LevelItem element)
        {
            if (OnGetLevelAreaSafePositionEvent != null)
                return OnGetLevelAreaSafePositionEvent.Invoke(element);

            return Vector2.zero;
        }

        public Action<bool> OnLoadingScreenFinishEvent;

        public void OnLoadingScreenFinish(bool isAnimated)
        {
            OnLoadingScreenFinishEvent?.Invoke(isAnimated);
        }

        #endregion

        #region InGamePanelElements

        public Action<ConsumableLevelBoostType, bool, List<Transform>> OnRunBoostAnimationEvent;

        /// <summary>
        /// When only the boost type is given, the defaults deliver (type, false, null); a supplied
        /// Transform list is shared by reference.
        /// </summary>
        public void RunBoostAnimation(ConsumableLevelBoostType type, bool isFinish = false, List<Transform> objects = null)
        {
            OnRunBoostAnimationEvent?.Invoke(type, isFinish, objects);
        }

        public Action OnSetHintBoostAnimationFinishEvent;

        public void OnSetHintBoostAnimationFinish()
        {
            OnSetHintBoostAnimationFinishEvent?.Invoke();
        }

        #endregion

        #region TheBird

        public Action OnShowOptionsProfileWindowEvent;

        public void ShowOptionsProfileWindow()
        {
            OnShowOptionsProfileWindowEvent?.Invoke();
        }

        public Action OnShowOptionsLanguageWindowEvent;

        public void ShowOptionsLanguageWindow()
        {
            OnShowOptionsLanguageWindowEvent?.Invoke();
        }

        public Action<Action> OnShowExtraEnergyMessageEvent;

        /// <summary>
        /// onClose is required and forwarded uncalled.
        /// </summary>
        public void ShowextraEnergyMessage(Action onClose)
        {
            OnShowExtraEnergyMessageEvent?.Invoke(onClose);
        }

        #endregion

        #region LineHint

        public Action OnLinehintCompleteEvent;

        public void OnLinehintComplete()
        {
            OnLinehintCompleteEvent?.Invoke();
        }

        #endregion

        #region LoadingPanel
        public Action<Action, Action, bool, int> OnShowLoadingPuzzlePanelEvent;

        /// <summary>
        /// The two callbacks, onMiddle and onFinish, are both forwarded uncalled; handlers receive
        /// (onMiddle, onFinish, isOpen, step) in that order.
        /// </summary>
        public void ShowLoadingPuzzlePanel(Action onMiddle, Action onFinish, bool isOpen, int step)
        {
            OnShowLoadingPuzzlePanelEvent?.Invoke(onMiddle, onFinish, isOpen, step);
        }

        public Action OnShowLoadingMapPanelEvent;

        public void ShowLoadingMapPanel()
        {
            OnShowLoadingMapPanelEvent?.Invoke();
        }
        #endregion

        #region StarBuilding

        public Action<int, Action> OnShowLocationCompleteWindowEvent;

        public void ShowLocationCompleteWindow(int caseIndex, Action onComplete)
        {
            OnShowLocationCompleteWindowEvent?.Invoke(caseIndex, onComplete);
        }

        public Action<bool> OnShowStarbuildingCoreLoopWindowEvent;

        /// <summary>
        /// showSBMenu defaults to false.
        /// </summary>
        public void ShowStarbuildingCoreLoopWindow(bool showSBMenu = false)
        {
            OnShowStarbuildingCoreLoopWindowEvent?.Invoke(showSBMenu);
        }

        public Func<Transform> OnGetShopEnergyCounterTransformEvent;

        /// <summary>
        /// Returns null when nothing is attached.
        /// </summary>
        public Transform GetShopEnergyCounterTransform()
        {
            if (OnGetShopEnergyCounterTransformEvent != null)
                return OnGetShopEnergyCounterTransformEvent.Invoke();

            return null;
        }

        public Action<float, float> OnPlayShopEnergyCounterAnimationEvent;

        public void PlayShopEnergyCounterAnimation(float startValue, float finishValue)
        {
            // Order is (startValue, finishValue).
            OnPlayShopEnergyCounterAnimationEvent?.Invoke(startValue, finishValue);
        }

        public Action<int, string> OnSBLocationOpenEvent;

        /// <summary>
        /// Order is (index, key).
        /// </summary>
        public void OnSBLocationOpen(int index, string key)
        {
            OnSBLocationOpenEvent?.Invoke(index, key);
        }

        public Action<LevelModel> OnShowLevelHelpWindowEvent;

        /// <summary>
        /// Raises OnShowLevelHelpWindowEvent; the word order in the method name differs from the
        /// field's.
        /// </summary>
        public void ShowLevelWindowHelp(LevelModel levelModel)
        {
            OnShowLevelHelpWindowEvent?.Invoke(levelModel);
        }

        public Action<Action> OnCheckNewCrownAnimationEvent;

        /// <summary>
        /// onFinish defaults to null and is forwarded uncalled.
        /// </summary>
        public void OnCheckNewCrownAnimation(Action onFinish = null)
        {
            OnCheckNewCrownAnimationEvent?.Invoke(onFinish);
        }

        public Action<bool, int> OnHighliteSiluelByHintEvent;

        /// <summary>
        /// index defaults to 0, so HighliteSiluelByHint(true) delivers (true, 0).
        /// </summary>
        public void HighliteSiluelByHint(bool isActive, int index = 0)
        {
            OnHighliteSiluelByHintEvent?.Invoke(isActive, index);
        }

        //ASSOCIATION_SERIE

        public Action<int> OnItemsMatchEvent;

        /// <summary>
        /// Raises OnItemsMatchEvent (plural), declared just above this method.
        /// </summary>
        public void OnItemMatch(int key)
        {
            OnItemsMatchEvent?.Invoke(key);
        }

        public Action<bool> OnItemsMatchFinishEvent;

        /// <summary>
        /// The bool parameter is named key and goes to OnItemsMatchFinishEvent unchanged.
        /// </summary>
        public void OnItemsMatchFinish(bool key)
        {
            OnItemsMatchFinishEvent?.Invoke(key);
        }

        public Action OnCardsMatchCompleteEvent;

        public void OnCardsMatchComplete()
        {
            OnCardsMatchCompleteEvent?.Invoke();
        }

        public Action OnCardShiftFinishEvent;

        public void OnCardShiftFinish()
        {
            OnCardShiftFinishEvent?.Invoke();
        }

        #endregion

        #region LevelExitWindow

        public Action<Action, Action> OnShowLevelExitWarningEvent;

        /// <summary>
        /// Order is (closeAction, continueAction). Both are forwarded uncalled, so with no handler
        /// attached neither runs.
        /// </summary>
        public void ShowLevelExitWarning(Action closeAction, Action continueAction)
        {
            OnShowLevelExitWarningEvent?.Invoke(closeAction, continueAction);
        }

        public Func<LevelExitDataContainer> OnGetLevelExitDataEvent;

        /// <summary>
        /// Returns null when nothing is attached.
        /// </summary>
        public LevelExitDataContainer GetLevelExitData()
        {
            if (OnGetLevelExitDataEvent != null)
                return OnGetLevelExitDataEvent.Invoke();

            return null;
        }

        public Action OnDestroyAllHintObjectsEvent;

        public void DestroyAllHintObjects()
        {
            OnDestroyAllHintObjectsEvent?.Invoke();
        }

        #endregion

        #region CameraSettings

        public Action<float, float> OnSetCameraMinMaxZoomEvent;
        /// <summary>
        /// Order is (min, max); nothing here checks that min is below max.
        /// </summary>
        public void SetCameraMinMaxZoom(float min, float max)
        {
            OnSetCameraMinMaxZoomEvent?.Invoke(min, max);
        }

        public Action<float, float> OnSetCameraPanSpeedXYEvent;
        public void SetCameraPanSpeedXY(float X, float Y)
        {
            OnSetCameraPanSpeedXYEvent?.Invoke(X, Y);
        }

        public Action<float> OnSetCameraZoomSpeedEvent;
        public void SetCameraZoomSpeed(float value)
        {
            OnSetCameraZoomSpeedEvent?.Invoke(value);
        }

        public Action<float> OnSetCameraDecelerationRateEvent;
        public void SetCameraDecelerationRate(float value)
        {
            OnSetCameraDecelerationRateEvent?.Invoke(value);
        }


        #endregion

        #region Ads_Problems

        /// <summary>
        /// The fields in this group are declared together ahead of their methods, unlike the rest
        /// of the class; each one still pairs with exactly one method below.
        /// </summary>
        public Action<Action, Action> OnShowNoConnectionWindowEvent;
        public Action<AdressableProblemType, Action, Action> OnShowAdressableProblemWindowEvent;
        public Action OnShowPendingWindowEvent;
        public Action OnClosePendingWindowEvent;
        public Action<float> OnCloseInTimePendingWindowEvent;
        public Action<Action> OnShowRateUsWindowEvent;
        public Action<Action> OnShowADSUnavailableWindowEvent;

        /// <summary>
        /// onClose defaults to null, while onRetry is required; both are forwarded uncalled.
        /// </summary>
        public void ShowNoConnectionWindow(Action onRetry, Action onClose = null)
        {
            OnShowNoConnectionWindowEvent?.Invoke(onRetry, onClose);
        }

        /// <summary>
        /// All three arguments are required.
        /// </summary>
        public void ShowAdressableProblemWindow(AdressableProblemType problemType, Action onRetry, Action onClose)
        {
            OnShowAdressableProblemWindowEvent?.Invoke(problemType, onRetry, onClose);
        }

        public void ShowPendingWindow()
        {
            OnShowPendingWindowEvent?.Invoke();
        }

        public void ClosePendingWindow()
        {
            OnClosePendingWindowEvent?.Invoke();
        }

        /// <summary>
        /// ClosePendingWindow and this method raise separate fields; only the timed one carries a
        /// float.
        /// </summary>
        public void OnCloseInTimePendingWindow(float time)
        {
            OnCloseInTimePendingWindowEvent?.Invoke(time);
        }

        public void ShowRateUsWindow(Action onCloseOrTriggered = null)
        {
            // onCloseOrTriggered defaults to null.
            OnShowRateUsWindowEvent?.Invoke(onCloseOrTriggered);
        }

        public void ShowADSUnavailableWindow(Action onClose)
        {
            OnShowADSUnavailableWindowEvent?.Invoke(onClose);
        }

        #endregion

        #region FreeCrystal

        public Action OnSwitchWOFButtonIngamePanelEvent;

        public void SwitchWOFButtonIngamePanel()
        {
            OnSwitchWOFButtonIngamePanelEvent?.Invoke();
        }

        public Action OnSetupFreeCrystalButtonIngamePanelEvent;

        public void OnSetupFreeCrystalButtonIngamePanel()
        {
            OnSetupFreeCrystalButtonIngamePanelEvent?.Invoke();
        }

        #endregion

        #region PersonalOffer

        public Action<string> OnShowTransactionFailedWindowEvent;

        public void ShowTransactionFailedWindow(string id)
        {
            OnShowTransactionFailedWindowEvent?.Invoke(id);
        }

        public Action<string> OnShowTransactionCancelledWindowEvent;

        /// <summary>
        /// Failed and cancelled transactions raise separate fields with the same string id.
        /// </summary>
        public void ShowTransactionCancelledWindow(string id)
        {
            OnShowTransactionCancelledWindowEvent?.Invoke(id);
        }

        public Action<TimeSpan> OnPersonalOfferTimeTickEvent;

        /// <summary>
        /// TimeSpan is a struct, so each handler gets its own copy.
        /// </summary>
        public void OnPersonalOfferTimeTick(TimeSpan span)
        {
            OnPersonalOfferTimeTickEvent?.Invoke(span);
        }

        #endregion

        #region BeginnerOffer

        /// <summary>
        /// In this block each field sits directly above its method. The TimeSpan tick and the
        /// start, reset and cooldown signals are all separate fields.
        /// </summary>
        public Action<TimeSpan> OnFirstMultiplierTimerTickEvent;
        public void OnFirstMultiplierTimerTick(TimeSpan span)
        {
            OnFirstMultiplierTimerTickEvent?.Invoke(span);
        }

        public Action OnResetFirstMultiplierTimerEvent;
        public void OnResetFirstMultiplierTimer()
        {
            OnResetFirstMultiplierTimerEvent?.Invoke();
        }

        public Action OnStartFirstMultiplierTimerEvent;
        public void OnStartFirstMultiplierTimer()
        {
            OnStartFirstMultiplierTimerEvent?.Invoke();
        }

        public Action OnStartFirstMultiplierCooldownTimerEvent;
        public void OnStartFirstMultiplierCooldownTimer()
        {
            OnStartFirstMultiplierCooldownTimerEvent?.Invoke();
        }

        public Action<TimeSpan> OnBeginnerOfferTimeTickEvent;
        public void OnBeginnerOfferTimeTick(TimeSpan span)
        {
            OnBeginnerOfferTimeTickEvent?.Invoke(span);
        }

        public Action OnTriggerBeginnerOfferFinishEvent;
        public void OnTriggerBeginnerOfferFinish()
        {
            OnTriggerBeginnerOfferFinishEvent?.Invoke();
        }

        #endregion

        #region Timers

        public Action<TimeSpan, Action> OnStartFreeCrystalTimerEvent;

        /// <summary>
        /// onComplete defaults to null and is forwarded uncalled. This method starts nothing
        /// itself, so with no handler attached no timer runs.
        /// </summary>
        public void StartFreeCrystalTimer(TimeSpan span, Action onComplete = null)
        {
            OnStartFreeCrystalTimerEvent?.Invoke(span, onComplete);
        }

        public Action OnStartPersonalOfferTimerEvent;

        /// <summary>
        /// Unlike StartFreeCrystalTimer, this start method and the others in the region pass no
        /// duration.
        /// </summary>
        public void OnStartPersonalOfferTimer()
        {
            OnStartPersonalOfferTimerEvent?.Invoke();
        }

        public Action OnStartPreCooldownTimerEvent;

        public void OnStartPreCooldownTimer()
        {
            OnStartPreCooldownTimerEvent?.Invoke();
        }

        public Action OnStartBeginnerOfferTimerEvent;

        public void OnStartBeginnerOfferTimer()
        {
            OnStartBeginnerOfferTimerEvent?.Invoke();
        }

        public Action OnStartWaterfallOfferTimerEvent;

        public void StartWaterfallOfferTimer()
        {
            OnStartWaterfallOfferTimerEvent?.Invoke();
        }

        public Action OnStartSnakeOfferTimerEvent;

        public void StartSnakeOfferTimer()
        {
            OnStartSnakeOfferTimerEvent?.Invoke();
        }

        public Action OnStartToNextPersonalOfferTimerEvent;

        public void OnStartToNextPersonalOfferTimer()
        {
            OnStartToNextPersonalOfferTimerEvent?.Invoke();
        }

        public Action<TimeSpan> OnFreeCrystalTimeTickEvent;

        public void OnFreeCrystalTimeTick(TimeSpan span)
        {
            // Ticks and the start for the free-crystal timer use separate fields; the tick field
            // receives whatever TimeSpan the caller passes.
            OnFreeCrystalTimeTickEvent?.Invoke(span);
        }

        #endregion

        #region StarBuildingWindow

        public Action OnShowSBEndWindowEvent;

        public void ShowSBEndWindow()
        {
            OnShowSBEndWindowEvent?.Invoke();
        }

        #endregion

        #region Halloween

        public Action<string> OnHelloweenActiveEvent;

        public void OnHelloweenActive(string value)
        {
            // value is a string forwarded unchanged.
            OnHelloweenActiveEvent?.Invoke(value);
        }
        #endregion

        #region SisonWindowEvents

        public Action<IPanel, Action> OnShowSisonWindowEvent;

        /// <summary>
        /// onWindowCloseButtonClick defaults to null; the parent panel reference is shared with
        /// every handler.
        /// </summary>
        public void OnShowSisonWindow(IPanel parent, Action onWindowCloseButtonClick = null)
        {
            OnShowSisonWindowEvent?.Invoke(parent, onWindowCloseButtonClick);
        }

        public Action<bool> OnSetBorderCammerEvent;

        public void OnSetBorderCammer(bool isArea3)
        {
            OnSetBorderCammerEvent?.Invoke(isArea3);
        }
        #endregion

        #region DataControllers

        public Action<NetworkFTPStatus> OnLoadScenarioDoneEvent;

        public void OnLoadScenarioDone(NetworkFTPStatus status)
        {
            OnLoadScenarioDoneEvent?.Invoke(status);
        }

        public Action<NetworkFTPStatus> OnLoadDifficultySettingsEvent;

        /// <summary>
        /// Scenario and difficulty loads report through separate fields with the same
        /// NetworkFTPStatus argument.
        /// </summary>
        public void OnLoadDifficultySettings(NetworkFTPStatus status)
        {
            OnLoadDifficultySettingsEvent?.Invoke(status);
        }

        public Action<RewardPopupType, Action> OnShowRewardPopupEvent;

        /// <summary>
        /// onClose is required and forwarded uncalled.
        /// </summary>
        public void ShowRewardPopup(RewardPopupType value, Action onClose)
        {
            OnShowRewardPopupEvent?.Invoke(value, onClose);
        }

        #endregion

        #region Transforms
        public Action<Vector3> OnFlyCristalEvent;

        public void OnFlyCristal(Vector3 pos)
        {
            OnFlyCristalEvent?.Invoke(pos);
        }

        public Action<Vector3> OnFlyEnergyEvent;

        /// <summary>
        /// The crystal and energy fly effects use separate fields with the same Vector3 shape.
        /// </summary>
        public void OnFlyEnergy(Vector3 pos)
        {
            OnFlyEnergyEvent?.Invoke(pos);
        }
        #endregion

        #region Map

        public Action OnMapLeftButtonTapEvent;

        public void OnMapLeftButtonTap()
        {
            OnMapLeftButtonTapEvent?.Invoke();
        }

        public Action OnMapRightButtonTapEvent;

        public void OnMapRightButtonTap()
        {
            OnMapRightButtonTapEvent?.Invoke();
        }
        #endregion

        #region Puzzle

        public Action OnStartPuzzleDragEvent;
        public void OnStartPuzzleDrag()
        {
            OnStartPuzzleDragEvent?.Invoke();
        }

        public Action OnEndPuzzleDragEvent;

        public void OnEndPuzzleDrag()
        {
            // The start and end of a drag are separate fields.
            OnEndPuzzleDragEvent?.Invoke();
        }

        public Action<PuzzleItem> OnSetPuzzlesPositionsEvent;

        public void OnSetPuzzlesPositions(PuzzleItem lastDraggedPuzzle)
        {
            OnSetPuzzlesPositionsEvent?.Invoke(lastDraggedPuzzle);
        }

        public Action<bool> OnChangeCurrentPuzzlesActivityEvent;

        public void OnChangeCurrentPuzzlesActivity(bool isActive)
        {
            OnChangeCurrentPuzzlesActivityEvent?.Invoke(isActive);
        }

        #endregion

        #region Safe

        public Action<bool> OnShowMainTasksWindowEvent;

        /// <summary>
        /// isOpenedFromMap has no default.
        /// </summary>
        public void ShowMainTasksWindow(bool isOpenedFromMap)
        {
            OnShowMainTasksWindowEvent?.Invoke(isOpenedFromMap);
        }

        public Action<bool, Action> OnShowSafeWindowEvent; // (isOpenedFirstTime, onClosedOrTriggered)

        /// <summary>
        /// With both defaults, OnShowSafeWindow() delivers (false, null).
        /// </summary>
        public void OnShowSafeWindow(bool isOpenedFirstTime = false, Action onClosedOrTriggered = null)
        {
            OnShowSafeWindowEvent?.Invoke(isOpenedFirstTime, onClosedOrTriggered);
        }

        public Action<Action> OnShowSafeHelpWindowEvent;

        public void OnShowSafeHelpWindow(Action onFinish = null)
        {
            OnShowSafeHelpWindowEvent?.Invoke(onFinish);
        }

        public Action<Action> OnShowSafeCompleteWindowEvent;

        public void OnShowSafeCompleteWindow(Action onComplete = null)
        {
            OnShowSafeCompleteWindowEvent?.Invoke(onComplete);
        }

        public Action OnUpdateSafeStateEvent;

        public void OnUpdateSafeState()
        {
            OnUpdateSafeStateEvent?.Invoke();
        }

        public Action<Action> OnShowSafeFillWindowEvent;

        public void OnShowSafeFillWindow(Action onFinish)
        {
            // onFinish is required here, unlike the optional callbacks of the help and complete
            // windows above.
            OnShowSafeFillWindowEvent?.Invoke(onFinish);
        }

        #endregion

        #region FlowerPower

        public Action<Action> OnShowFlowerPowerMainWindowEvent;
        public void OnShowFlowerPowerMainWindow(Action onWindowClosed = null)
        {
            OnShowFlowerPowerMainWindowEvent?.Invoke(onWindowClosed);
        }

        public Action<Action> OnShowFlowerHelpWindowEvent;
        /// <summary>
        /// The main window's callback above is optional, while this help window's callback is
        /// required.
        /// </summary>
        public void OnShowFlowerHelpWindow(Action onWindowClosed)
        {
            OnShowFlowerHelpWindowEvent?.Invoke(onWindowClosed);
        }

        #endregion

        #region GoodieBags

        public Action<Action> OnShowGoodieBagsMainWindowEvent;
        public void OnShowGoodieBagsMainWindow(Action onWindowClosed = null)
        {
            OnShowGoodieBagsMainWindowEvent?.Invoke(onWindowClosed);
        }

        public Action<Action> OnShowGoodieHelpWindowEvent;
        public void OnShowGoodieHelpWindow(Action onWindowClosed)
        {
            OnShowGoodieHelpWindowEvent?.Invoke(onWindowClosed);
        }

        #endregion

        #region CupsLeaderboards

        public Action OnShowLeaderboardHelpWindowEvent;

        public void OnShowLeaderboardHelpWindow()
        {
            OnShowLeaderboardHelpWindowEvent?.Invoke();
        }

        #endregion

        #region Cups

        public Action<Action> OnShowCupsEventMainWindowEvent;
        /// <summary>
        /// onConfirmButtonClicked defaults to null.
        /// </summary>
        public void OnShowCupsEventMainWindow(Action onConfirmButtonClicked = null)
        {
            OnShowCupsEventMainWindowEvent?.Invoke(onConfirmButtonClicked);
        }

        public Action OnShowCupsCoreloopWindowEvent;

        public void OnShowCupsCoreloopWindow()
        {
            OnShowCupsCoreloopWindowEvent?.Invoke();
        }

        public Action<bool, Action> OnShowCupsLeaderboardWindowEvent;

        /// <summary>
        /// isEventActive defaults to true, so OnShowCupsLeaderboardWindow() delivers (true, null).
        /// </summary>
        public void OnShowCupsLeaderboardWindow(bool isEventActive = true, Action onClose = null)
        {
            OnShowCupsLeaderboardWindowEvent?.Invoke(isEventActive, onClose);
        }

        #endregion

        #region MainTasks

        /// <summary>
        /// This field has no Event suffix; ReloadMainTasksWindow raises it.
        /// </summary>
        public Action OnReloadMainTasksWindow;

        public void ReloadMainTasksWindow()
        {
            OnReloadMainTasksWindow?.Invoke();
        }

        public Action OnCloseMainTasksWindowEvent;

        public void OnCloseMainTasksWindow()
        {
            OnCloseMainTasksWindowEvent?.Invoke();
        }

        public Action<bool> OnSetMainTaskButtonsActivityEvent;

        public void OnSetMainTaskButtonsActivity(bool isInteractable)
        {
            OnSetMainTaskButtonsActivityEvent?.Invoke(isInteractable);
        }

        public Func<int, bool, int> OnGetLocationProgressItemEvent;

        /// <summary>
        /// include_decorations defaults to true. The call returns the last handler's value, or -1
        /// with no handler attached, so OnGetLocationProgressItem(4) with nothing attached returns
        /// -1.
        /// </summary>
        public int OnGetLocationProgressItem(int location, bool include_decorations = true)
        {
            if (OnGetLocationProgressItemEvent != null)
                return OnGetLocationProgressItemEvent.Invoke(location, include_decorations);

            return -1;
        }

        public Func<int> OnGetCurrentCrystalWinCountEvent;

        /// <summary>
        /// Returns 0 when nothing is attached, unlike the -1 fallback of most int lookups here; a
        /// caller cannot tell an unanswered call from a real count of 0.
        /// </summary>
        public int OnGetCurrentCrystalWinCount()
        {
            if (OnGetCurrentCrystalWinCountEvent != null)
                return OnGetCurrentCrystalWinCountEvent.Invoke();

            return 0;
        }

        public Action OnFreezeTimeTutorialFinishEvent;

        public void OnFreezeTimeTutorialFinish()
        {
            OnFreezeTimeTutorialFinishEvent?.Invoke();
        }

        public Action OnAchievementsProgressUpdatedEvent;

        public void OnAchievementsProgressUpdated()
        {
            OnAchievementsProgressUpdatedEvent?.Invoke();
        }

        public Action OnLevelCompleteTutorialCompleteEvent;

        public void OnLevelCompleteTutorialComplete()
        {
            OnLevelCompleteTutorialCompleteEvent?.Invoke();
        }

        #endregion

        #region EventOffers

        public Action<List<OfferModel>, Action> OnShowSpecialEventOfferWindowEvent;

        /// <summary>
        /// onCloseOrTriggered defaults to null; the offer list is shared by reference.
        /// </summary>
        public void OnShowSpecialEventOfferWindow(List<OfferModel> offerModels, Action onCloseOrTriggered = null)
        {
            OnShowSpecialEventOfferWindowEvent?.Invoke(offerModels, onCloseOrTriggered);
        }

        public Action OnCloseSpecialEventOfferWindowEvent;

        /// <summary>
        /// Raises OnCloseSpecialEventOfferWindowEvent; the method name omits Offer.
        /// </summary>
        public void OnCloseSpecialEventWindow()
        {
            OnCloseSpecialEventOfferWindowEvent?.Invoke();
        }

        public Action OnWithdrawStrongBoxEvent;

        public void WithdrawStrongBox()
        {
            OnWithdrawStrongBoxEvent?.Invoke();
        }

        public Action<bool> OnLoadSBSceneFromMapEvent;

        /// <summary>
        /// openSBWindow has no default.
        /// </summary>
        public void OnLoadSBSceneFromMap(bool openSBWindow)
        {
            OnLoadSBSceneFromMapEvent?.Invoke(openSBWindow);
        }

        public Action<OfferModel, Action> OnShowOrdinaryEventOfferWindowEvent;

        public void OnShowOrdinaryEventOfferWindow(OfferModel offerModel, Action onCloseOrTriggered = null)
        {
            OnShowOrdinaryEventOfferWindowEvent?.Invoke(offerModel, onCloseOrTriggered);
        }

        public Action OnAchievementWindowScrollEvent;

        public void OnAchievementWindowScroll()
        {
            OnAchievementWindowScrollEvent?.Invoke();
        }

        public Func<Action, bool> OnShowPersonalOfferIfNeededEvent;

        /// <summary>
        /// Returns false when nothing is attached, and in that case onCloseOrTrigger is never run.
        /// With handlers attached, the last one's bool is returned.
        /// </summary>
        public bool ShowPersonalOfferIfNeeded(Action onCloseOrTrigger = null)
        {
            return OnShowPersonalOfferIfNeededEvent != null && OnShowPersonalOfferIfNeededEvent.Invoke(onCloseOrTrigger);
        }

        public Action OnPersonalOfferCheckIdleCooldownEvent;

        public void PersonalOfferCheckIdleCooldown()
        {
            OnPersonalOfferCheckIdleCooldownEvent?.Invoke();
        }

        public Action OnResetCooldownIfNeededEvent;

        public void ResetCooldownIfNeeded()
        {
            OnResetCooldownIfNeededEvent?.Invoke();
        }

        public Action OnGenerateNextPersonalOfferEvent;

        public void GenerateNextPersonalOffer()
        {
            OnGenerateNextPersonalOfferEvent?.Invoke();
        }

        public Action<OfferModel> OnPersonalOfferPurchaseEvent;

        public void OnPersonalOfferPurchase(OfferModel offerModel)
        {
            OnPersonalOfferPurchaseEvent?.Invoke(offerModel);
        }

        #endregion

        #region Common

        public Action OnLocalizationChangeEvent;

        /// <summary>
        /// Raises OnLocalizationChangeEvent; the method name ends in Changed, while the field uses
        /// Change.
        /// </summary>
        public void OnLocalizationChanged()
        {
            OnLocalizationChangeEvent?.Invoke();
        }

        public Action OnResumeBotAfterLoseEvent;

        public void OnResumeBotAfterLose()
        {
            OnResumeBotAfterLoseEvent?.Invoke();
        }

        public Action<int> OnForceItemsTransformEvent;

        public void OnForceItemsTransform(int pairID)
        {
            OnForceItemsTransformEvent?.Invoke(pairID);
        }

        public Func<float> OnGetBottomUIMaxYPositionEvent;

        /// <summary>
        /// Returns 0f when nothing is attached.
        /// </summary>
        public float OnGetBottomUIMaxYPosition()
        {
            if (OnGetBottomUIMaxYPositionEvent != null)
                return OnGetBottomUIMaxYPositionEvent.Invoke();

            return 0f;
        }

        public Action<SBLocation> OnSetSBButtonsActivityEvent;

        public void OnSetSBButtonsActivity(SBLocation location)
        {
            OnSetSBButtonsActivityEvent?.Invoke(location);
        }

        public Action OnForceHintBoosterEvent;

        public void OnForceHintBooster()
        {
            OnForceHintBoosterEvent?.Invoke();
        }

        public Action<bool> OnCloseMainTasksWindowAnimatedEvent;

        /// <summary>
        /// showWindow defaults to true. This field is separate from OnCloseMainTasksWindowEvent,
        /// which carries no flag.
        /// </summary>
        public void OnCloseMainTasksWindowAnimated(bool showWindow = true)
        {
            OnCloseMainTasksWindowAnimatedEvent?.Invoke(showWindow);
        }

        public Action OnForceCaptureTimeEvent;

        public void ForceCaptureTime()
        {
            OnForceCaptureTimeEvent?.Invoke();
        }

        public Action OnForceCaptureTimeNextEvent;

        /// <summary>
        /// Raises OnForceCaptureTimeNextEvent, which is distinct from OnForceCaptureTimeEvent
        /// above.
        /// </summary>
        public void ForceCaptureTimeNex()
        {
            OnForceCaptureTimeNextEvent?.Invoke();
        }

        public Action<bool> OnSetRaycastBlockerActivityEvent;

        public void OnSetRaycastBlockerActivity(bool value)
        {
            OnSetRaycastBlockerActivityEvent?.Invoke(value);
        }

        #endregion

        #region CloudSync

        public Action OnShowFacebookSyncWidowEvent;

        /// <summary>
        /// Raises OnShowFacebookSyncWidowEvent. The field is spelled Widow and the method Window,
        /// while the next two methods keep Widow in both names.
        /// </summary>
        public void OnShowFacebookSyncWindow()
        {
            OnShowFacebookSyncWidowEvent?.Invoke();
        }

        public Action OnShowFacebookOverrideSyncWidowEvent;

        public void OnShowFacebookOverrideSyncWidow()
        {
            OnShowFacebookOverrideSyncWidowEvent?.Invoke();
        }

        public Action OnShowFacebookAttentionWidowEvent;

        public void OnShowFacebookAttentionWidow()
        {
            OnShowFacebookAttentionWidowEvent?.Invoke();
        }

        public Action<string, string, Action, Action> OnShowConfirmMessageWideWindowEvent;

        /// <summary>
        /// Order is (headerText, messageText, onOkAction, onCancelAction). Both actions are
        /// forwarded uncalled, so with no handler attached neither runs.
        /// </summary>
        public void OnShowConfirmMessageWideWindow(string headerText, string messageText, Action onOkAction, Action onCancelAction)
        {
            OnShowConfirmMessageWideWindowEvent?.Invoke(headerText, messageText, onOkAction, onCancelAction);
        }

        public Action<string, string, Action, Action> OnShowDataSourceEvent;

        /// <summary>
        /// Same shape as the confirm window, but it raises OnShowDataSourceEvent; the parameter
        /// names mark the first action as local and the second as cloud.
        /// </summary>
        public void OnShowDataSourceWindow(string headerText, string messageText, Action onLocalSourceAction, Action onCloudActionSourceAction)
        {
            OnShowDataSourceEvent?.Invoke(headerText, messageText, onLocalSourceAction, onCloudActionSourceAction);
        }

        public Action<string, string> OnShowDataUploadToCloudEvent;

        /// <summary>
        /// Carries only text, with no callbacks.
        /// </summary>
        public void OnShowDataUploadToCloudWindow(string headerText, string messageText)
        {
            OnShowDataUploadToCloudEvent?.Invoke(headerText, messageText);
        }

        #endregion

        #region Crowns

        public Action OnShowCrownCollectionCoreLoopWindowEvent;

        public void OnShowCrownCollectionCoreLoopWindow()
        {
            OnShowCrownCollectionCoreLoopWindowEvent?.Invoke();
        }

        public Action OnDisableLeaderboardTipEvent;

        public void OnDisableLeaderboardTip()
        {
            OnDisableLeaderboardTipEvent?.Invoke();
        }

        public Action OnGenerateLocalLeaderboardEvent;

        public void OnGenerateLocalLeaderboard()
        {
            OnGenerateLocalLeaderboardEvent?.Invoke();
        }

        public Action<bool> OnEnableDisbleAnimWildCardEvent;

        public void OnEnableDisbleAnimWildCard(bool flag)
        {
            OnEnableDisbleAnimWildCardEvent?.Invoke(flag);
        }

        public Action<Action> OnTriggerBagSpawnAnimationEvent;

        public void OnTriggerBagSpawnAnimation(Action onBagShown = null)
        {
            // onBagShown defaults to null and is forwarded uncalled.
            OnTriggerBagSpawnAnimationEvent?.Invoke(onBagShown);
        }

        public Action<EventsRewardType, Action> OnTriggerBagCollectAnimationEvent;

        public void OnTriggerBagCollectAnimation(EventsRewardType rewardType, Action onRewardCollectedAction = null)
        {
            // onRewardCollectedAction defaults to null.
            OnTriggerBagCollectAnimationEvent?.Invoke(rewardType, onRewardCollectedAction);
        }

        public Action<Action> OnTriggerFlowerSpawnAnimationEvent;

        public void OnTriggerFlowerSpawnAnimation(Action onFlowerShown = null)
        {
            OnTriggerFlowerSpawnAnimationEvent?.Invoke(onFlowerShown);
        }

        public Action OnDestroyAllBagRewardsEvent;

        public void OnDestroyAllBagRewards()
        {
            OnDestroyAllBagRewardsEvent?.Invoke();
        }

        public Action<float> OnPlayTimeAddAnimationEvent;

        public void OnPlayTimeAddAnimation(float increaseTimeSeconds)
        {
            OnPlayTimeAddAnimationEvent?.Invoke(increaseTimeSeconds);
        }

        public Action<LevelDataModel> OnPlayerMakeTurnEvent;

        public void OnPlayerMakeTurn(LevelDataModel levelDataModel)
        {
            // The LevelDataModel reference is shared with every handler.
            OnPlayerMakeTurnEvent?.Invoke(levelDataModel);
        }

        public Action<float> OnBagsProgressBarFillEvent;

        public void OnBagsProgressBarFill(float value)
        {
            OnBagsProgressBarFillEvent?.Invoke(value);
        }

        public Action<EventsRewardType, int> OnClaimEventRewardEvent;

        public void OnClaimEventReward(EventsRewardType rewardType, int count)
        {
            // Order is (rewardType, count); count is forwarded without a range check.
            OnClaimEventRewardEvent?.Invoke(rewardType, count);
        }

        public Action<ConsumableLevelBoostType> OnForceLevelBoostEvent;

        public void OnForceLevelBoost(ConsumableLevelBoostType boostType)
        {
            OnForceLevelBoostEvent?.Invoke(boostType);
        }

        public Func<List<MapElement>> OnInitializeCurrentChapterElementsEvent;

        /// <summary>
        /// Returns null when no handler is attached.
        /// </summary>
        public List<MapElement> OnInitializeCurrentChapterElements()
        {
            return OnInitializeCurrentChapterElementsEvent?.Invoke();
        }

        public Action<Action> OnInitializeCurrentCrownProgressEvent;

        /// <summary>
        /// onFinish is required and forwarded uncalled.
        /// </summary>
        public void OnInitializeCurrentCrownProgress(Action onFinish)
        {
            OnInitializeCurrentCrownProgressEvent?.Invoke(onFinish);
        }

        public Action<Action> OnSpawnCrownProgressBarEvent;

        public void OnSpawnCrownProgressBar(Action onFinish = null)
        {
            OnSpawnCrownProgressBarEvent?.Invoke(onFinish);
        }

        public Action<Action> OnActivateAnimatedProgressBarFillEvent;

        public void OnActivateAnimatedProgressBarFill(Action onFinish = null)
        {
            OnActivateAnimatedProgressBarFillEvent?.Invoke(onFinish);
        }

        public Func<bool> OnCheckForChestRewardOnMapEvent;

        /// <summary>
        /// Returns false when nothing is attached; otherwise it returns the last handler's bool.
        /// </summary>
        public bool OnCheckForChestRewardOnMap()
        {
            return OnCheckForChestRewardOnMapEvent != null && OnCheckForChestRewardOnMapEvent.Invoke();
        }

        public Action<Action> OnUpdateChapterCrownsProgressBarEvent;

        public void OnUpdateChapterCrownsProgressBar(Action onCompleteOrTrigger)
        {
            OnUpdateChapterCrownsProgressBarEvent?.Invoke(onCompleteOrTrigger);
        }

        #endregion

        #region RoyalClub

        public Action<Action> OnShowBeginnerOfferWindowEvent;

        public void OnShowBeginnerOfferWindow(Action onWindowClosedOrTriggered = null)
        {
            OnShowBeginnerOfferWindowEvent?.Invoke(onWindowClosedOrTriggered);
        }

        public Action<Action> OnShowRoyalClubWindowEvent;

        /// <summary>
        /// ShowRoyalClubWindow drops the On prefix its neighbours use; the field is
        /// OnShowRoyalClubWindowEvent.
        /// </summary>
        public void ShowRoyalClubWindow(Action onWindowClosedOrTriggered = null)
        {
            OnShowRoyalClubWindowEvent?.Invoke(onWindowClosedOrTriggered);
        }

        public Action<Action> OnShowRoyalClubBigShopWindowEvent;

        public void OnShowRoyalClubBigShopWindow(Action onWindowClosedOrTriggered = null)
        {
            OnShowRoyalClubBigShopWindowEvent?.Invoke(onWindowClosedOrTriggered);
        }

        public Action OnShowRoyalClubCoreLoopWindowEvent;

        public void OnShowRoyalClubCoreLoopWindow()
        {
            OnShowRoyalClubCoreLoopWindowEvent?.Invoke();
        }

        public Action<bool, int, Action> OnShowRoyalClubPurchasedWindowEvent;

        /// <summary>
        /// Order is (isUnlimReward, rewardedCrownCount, onWindowClosedOrTriggered), and the
        /// callback is optional.
        /// </summary>
        public void OnShowRoyalClubPurchasedWindow(bool isUnlimReward, int rewardedCrownCount, Action onWindowClosedOrTriggered = null)
        {
            OnShowRoyalClubPurchasedWindowEvent?.Invoke(isUnlimReward, rewardedCrownCount, onWindowClosedOrTriggered);
        }

        public Action<Action> OnShowRoyalClubPurchasedSteamWindowEvent;

        public void OnShowRoyalClubPurchasedSteamWindow(Action onWindowClosedOrTriggered = null)
        {
            OnShowRoyalClubPurchasedSteamWindowEvent?.Invoke(onWindowClosedOrTriggered);
        }

        public Action<RoyalSteamWindowEntryType, Action> OnShowRoyalClubSteamWindowEvent;

        /// <summary>
        /// entryType is required; the callback is optional.
        /// </summary>
        public void OnShowRoyalClubSteamWindow(RoyalSteamWindowEntryType entryType, Action onWindowClosedOrTriggered = null)
        {
            OnShowRoyalClubSteamWindowEvent?.Invoke(entryType, onWindowClosedOrTriggered);
        }

        public Action<BuildInfoModel, Action> OnShowBuildInfoWindowEvent;

        /// <summary>
        /// The BuildInfoModel reference is shared with every handler.
        /// </summary>
        public void OnShowBuildInfoWindow(BuildInfoModel buildInfo, Action onWindowClosedOrTriggered = null)
        {
            OnShowBuildInfoWindowEvent?.Invoke(buildInfo, onWindowClosedOrTriggered);
        }

        public Action<TimeSpan> OnExclusiveOfferTimeTickEvent;

        public void OnExclusiveOfferTimeTick(TimeSpan span)
        {
            OnExclusiveOfferTimeTickEvent?.Invoke(span);
        }

        public Action OnSwitchExclusiveButtonIngamePanelEvent;

        public void SwitchExclusiveButtonIngamePanel()
        {
            OnSwitchExclusiveButtonIngamePanelEvent?.Invoke();
        }

        public Action<Vector3> OnTriggerCrownStarParticleEvent;

        public void OnTriggerCrownStarParticle(Vector3 startPosition)
        {
            OnTriggerCrownStarParticleEvent?.Invoke(startPosition);
        }

        public Action OnCloseShopWindowEvent;

        public void CloseShopWindow()
        {
            OnCloseShopWindowEvent?.Invoke();
        }

        public Action<bool> OnSwitchShopCloseButtonStatusEvent;

        public void OnSwitchShopCloseButtonStatus(bool isInteractable)
        {
            OnSwitchShopCloseButtonStatusEvent?.Invoke(isInteractable);
        }

        public Action OnSwitchPersonalOfferButtonEvent;

        public void SwitchPersonalOfferButton()
        {
            OnSwitchPersonalOfferButtonEvent?.Invoke();
        }

        public Action OnSwitchBeginnerOfferButtonEvent;

        public void OnSwitchBeginnerOfferButton()
        {
            OnSwitchBeginnerOfferButtonEvent?.Invoke();
        }

        public Action OnSwitchRoyalClubButtonEvent;

        /// <summary>
        /// The personal, beginner and royal club button switches are separate fields; only the
        /// beginner one keeps the On prefix on its method.
        /// </summary>
        public void SwitchRoyalClubButton()
        {
            OnSwitchRoyalClubButtonEvent?.Invoke();
        }

        #endregion

        #region LevelView

        public Action<bool> OnSwitchInGameFadePanelEvent;

        public void OnSwitchInGameFadePanel(bool isActive)
        {
            OnSwitchInGameFadePanelEvent?.Invoke(isActive);
        }

        public Action<bool> OnSwitchLevelButtonActivityEvent;

        public void OnSwitchLevelButtonActivity(bool isActive)
        {
            OnSwitchLevelButtonActivityEvent?.Invoke(isActive);
        }

        public Action<bool> OnSetCardSpotSkipButtonAnimationStatusEvent;

        public void OnSetCardSpotSkipButtonAnimationStatus(bool isActive)
        {
            OnSetCardSpotSkipButtonAnimationStatusEvent?.Invoke(isActive);
        }

        public Action OnEnableCardSpotHintSkipButtonEvent;

        public void OnEnableCardSpotHintSkipButton()
        {
            OnEnableCardSpotHintSkipButtonEvent?.Invoke();
        }

        public Action<List<AchievementRewardModel>, Action> OnChestRewardSpawnedEvent;

        /// <summary>
        /// The reward list is shared by reference; onFinish is required and forwarded uncalled.
        /// </summary>
        public void OnChestRewardSpawned(List<AchievementRewardModel> reward, Action onFinish)
        {
            OnChestRewardSpawnedEvent?.Invoke(reward, onFinish);
        }

        public Action<ConsumableLevelBoostType> OnForceDrawWildCardBWEvent;

        public void OnForceDrawWildCardBW(ConsumableLevelBoostType currentBoost)
        {
            OnForceDrawWildCardBWEvent?.Invoke(currentBoost);
        }

        public Action<float, Vector2, bool> OnShowSwipeVisualsEvent;

        /// <summary>
        /// isInner defaults to false, so OnShowSwipeVisuals(0.5f, p) delivers (0.5, p, false).
        /// </summary>
        public void OnShowSwipeVisuals(float offset, Vector2 point, bool isInner = false)
        {
            OnShowSwipeVisualsEvent?.Invoke(offset, point, isInner);
        }

        public Action<bool> OnApplicationFocusEvent;

        /// <summary>
        /// Raises OnApplicationFocusEvent, although the method is named UpdateApplicationFocus.
        /// </summary>
        public void UpdateApplicationFocus(bool hasFocus)
        {
            OnApplicationFocusEvent?.Invoke(hasFocus);
        }

        public Action OnCheckTutorialInPreviweWindowEvent;

        public void OnCheckTutorialInPreviweWindow()
        {
            OnCheckTutorialInPreviweWindowEvent?.Invoke();
        }

        public Action OnUseFreeBoostEvent;

        public void OnUseFreeBoost()
        {
            OnUseFreeBoostEvent?.Invoke();
        }

        public Action<Action> OnAddStarAdsEvent;

        public void OnAddStarAds(Action callback)
        {
            // callback is required and forwarded uncalled; with no handler attached it is never
            // run.
            OnAddStarAdsEvent?.Invoke(callback);
        }

        public Action OnMarkLevelExtraStarWatchedEvent;

        public void OnMarkLevelExtraStarWatched()
        {
            OnMarkLevelExtraStarWatchedEvent?.Invoke();
        }

        #endregion

        #region WheelOfFortuneTimer

        public Action OnSwitchWheelOfFortuneButtonsEvent;

        public void OnSwitchWheelOfFortuneButtons()
        {
            OnSwitchWheelOfFortuneButtonsEvent?.Invoke();
        }

        public Action<TimeSpan, Action> OnStartWOFTimeTickEvent;

        public void OnStartWOFTimeTick(TimeSpan span, Action onComplete = null)
        {
            // onComplete defaults to null. Start and tick are separate fields, and this one
            // receives the initial span.
            OnStartWOFTimeTickEvent?.Invoke(span, onComplete);
        }

        public Action<TimeSpan> OnWOFTimeTickEvent;

        public void OnWOFTimeTick(TimeSpan span)
        {
            OnWOFTimeTickEvent?.Invoke(span);
        }

        #endregion

        #region OfferButtons

        public Action<Action> OnShowPreLevelBoostAcquireWindowEvent;

        public void OnShowPreLevelBoostAcquireWindow(Action onCloseAction)
        {
            // onCloseAction is required and forwarded uncalled.
            OnShowPreLevelBoostAcquireWindowEvent?.Invoke(onCloseAction);
        }

        public Action OnShowExtraStarWindowEvent;

        public void OnShowExtraStarWindow()
        {
            OnShowExtraStarWindowEvent?.Invoke();
        }

        public Action OnResetNewYearOfferMapButtonEvent;

        public void OnResetNewYearOfferMapButton()
        {
            OnResetNewYearOfferMapButtonEvent?.Invoke();
        }

        public Action<SpecialOfferStateType> OnSwitchNewYearOfferButtonAnimationEvent;

        public void OnSwitchNewYearOfferButtonAnimation(SpecialOfferStateType offerStateType)
        {
            OnSwitchNewYearOfferButtonAnimationEvent?.Invoke(offerStateType);
        }

        public Action OnResetBeginnerOfferMapButtonEvent;

        public void OnResetBeginnerOfferMapButton()
        {
            OnResetBeginnerOfferMapButtonEvent?.Invoke();
        }

        public Action<SpecialOfferStateType> OnSwitchBeginnerOfferButtonAnimationEvent;

        /// <summary>
        /// The new-year and beginner offers use separate fields with the same SpecialOfferStateType
        /// argument.
        /// </summary>
        public void OnSwitchBeginnerOfferButtonAnimation(SpecialOfferStateType offerStateType)
        {
            OnSwitchBeginnerOfferButtonAnimationEvent?.Invoke(offerStateType);
        }

        public Action OnResetSpecialOfferMapButtonEvent;

        public void OnResetSpecialOfferMapButton()
        {
            OnResetSpecialOfferMapButtonEvent?.Invoke();
        }

        public Action OnForceDrawBoostBWEvent;

        public void OnForceDrawBoostBW()
        {
            OnForceDrawBoostBWEvent?.Invoke();
        }

        public Action OnPlayCurrentSBTrackEvent;

        public void OnPlayCurrentSBTrack()
        {
            OnPlayCurrentSBTrackEvent?.Invoke();
        }

        public Action<bool> OnSwitchZoomAvailabilityEvent;

        public void OnSwitchZoomAvailability(bool isActive)
        {
            OnSwitchZoomAvailabilityEvent?.Invoke(isActive);
        }

        public Action OnPlayMapEnergyUpdateAnimationEvent;

        public void OnPlayMapEnergyUpdateAnimation()
        {
            OnPlayMapEnergyUpdateAnimationEvent?.Invoke();
        }

        #endregion

        #region LevelBoosters

        public Action OnStartMgneteEvent;

        public void OnStartMgnete()
        {
            OnStartMgneteEvent?.Invoke();
        }

        public Action<List<AnimatedAcquireBoosterModel>, bool> OnShowLevelBoosterAcquireWindowEvent;

        public void OnShowLevelBoosterAcquireWindow(List<AnimatedAcquireBoosterModel> boosterModels, bool needShowFadePanel = true)
        {
            // needShowFadePanel defaults to true; the booster model list is shared by reference.
            OnShowLevelBoosterAcquireWindowEvent?.Invoke(boosterModels, needShowFadePanel);
        }

        public Func<Vector3> OnGetWildCardElementPositionEvent;

        public Vector3 OnGetWildCardElementPosition()
        {
            // ?. yields a nullable Vector3, and ?? turns a missing handler into Vector3.zero. With
            // a handler returning (1, 2, 0) the call returns (1, 2, 0); with none it returns (0,
            // 0, 0).
            return OnGetWildCardElementPositionEvent?.Invoke() ?? Vector3.zero;
        }

        public Func<Vector3> OnGetAddTimeEndPositionEvent;

        public Vector3 OnGetAddTimeEndPosition()
        {
            // Uses the same zero fallback as OnGetWildCardElementPosition, as does the magnet
            // lookup below.
            return OnGetAddTimeEndPositionEvent?.Invoke() ?? Vector3.zero;
        }

        public Func<Vector3> OnGetMagnetEndPositionEvent;

        public Vector3 OnGetMagnetEndPosition()
        {
            return OnGetMagnetEndPositionEvent?.Invoke() ?? Vector3.zero;
        }

        public Action<float> OnAnimateAddTimeTextEvent;

        public void OnAnimateAddTimeText(float timeAddValue)
        {
            OnAnimateAddTimeTextEvent?.Invoke(timeAddValue);
        }

        public Action<int> OnAnimateAddMagnetMatchTextEvent;

        public void OnAnimateAddMagnetMatchText(int pairsCountValue)
        {
            // Time text takes a float and magnet text an int; they feed separate fields.
            OnAnimateAddMagnetMatchTextEvent?.Invoke(pairsCountValue);
        }

        public Action<float> OnActivateDoubleScoreTextFadeEvent;

        public void OnActivateDoubleScoreTextFade(float duration)
        {
            OnActivateDoubleScoreTextFadeEvent?.Invoke(duration);
        }

        public Action<IUnlimPreLevelBoostModel> GetUnlimBoostTimeEvent;

        /// <summary>
        /// Despite the Get name, this returns nothing; it only passes the model to handlers.
        /// </summary>
        public void GetUnlimBoostTime(IUnlimPreLevelBoostModel typPreLevel)
        {
            GetUnlimBoostTimeEvent?.Invoke(typPreLevel);
        }

        public Action<string, string, int, int> OnShowBoosterRemoveWindowEvent;

        /// <summary>
        /// Order is (localizedBoosterName, boosterImageName, currentBoosterCount,
        /// refundCrystalMult). The two strings, and likewise the two ints, can be swapped at a call
        /// site without a compile error.
        /// </summary>
        public void OnShowBoosterRemoveWindow(string localizedBoosterName, string boosterImageName, int currentBoosterCount, int refundCrystalMult)
        {
            OnShowBoosterRemoveWindowEvent?.Invoke(localizedBoosterName, boosterImageName, currentBoosterCount, refundCrystalMult);
        }

        public Action<int, Action> OnPlayCrystalAddVFXEvent;

        /// <summary>
        /// onCompleteAction defaults to null.
        /// </summary>
        public void OnPlayCrystalAddVFX(int rewardedCrystalCount, Action onCompleteAction = null)
        {
            OnPlayCrystalAddVFXEvent?.Invoke(rewardedCrystalCount, onCompleteAction);
        }

        public Action OnCheckAutoCompleteTutorialEvent;

        public void OnCheckAutoCompleteTutorial()
        {
            OnCheckAutoCompleteTutorialEvent?.Invoke();
        }

        public Action OnCheckSBCameraInputAvailabilityEvent;

        public void OnCheckSBCameraInputAvailability()
        {
            OnCheckSBCameraInputAvailabilityEvent?.Invoke();
        }

        public Action<bool> OnForceChangeSBCameraInputAvailabilityEvent;

        public void OnForceChangeSBCameraInputAvailability(bool isCameraInputAvailable)
        {
            // Unlike OnCheckSBCameraInputAvailability, which carries no value, this passes the
            // availability flag directly on a separate field.
            OnForceChangeSBCameraInputAvailabilityEvent?.Invoke(isCameraInputAvailable);
        }

        public Action OnDisdoseAssociativeSerieEvent;

        public void OnDisdoseAssociativeSerie()
        {
            OnDisdoseAssociativeSerieEvent?.Invoke();
        }

        public Action OnActivateAssociativeSeriesTutorialViewEvent;

        public void OnActivateAssociativeSeriesTutorialView()
        {
            OnActivateAssociativeSeriesTutorialViewEvent?.Invoke();
        }

        #endregion

        #region Downloads

        public Action<int> OnPreloadNeighbourChaptersEvent;

        public void PreloadNeighbourChapters(int currentChapter)
        {
            OnPreloadNeighbourChaptersEvent?.Invoke(currentChapter);
        }

        public Action<string> OnAssetDownloadCompleteEvent;

        public void AssetDownloadComplete(string asset)
        {
            // The asset string is forwarded unchanged.
            OnAssetDownloadCompleteEvent?.Invoke(asset);
        }

        public Action OnSetDownloadCompleteEvent;

        public void SetDownloadComplete()
        {
            OnSetDownloadCompleteEvent?.Invoke();
        }

        public Action OnSetDownloadFailedEvent;

        public void SetDownloadFailed()
        {
            // Complete and failed raise separate fields, so a listener that needs either outcome
            // must attach to both.
            OnSetDownloadFailedEvent?.Invoke();
        }

        public Action<float> OnSetDownloadPercentageUpdateEvent;

        public void UpdateSetDownloadPercent(float percent)
        {
            // percent is forwarded as given; whether it runs 0..1 or 0..100 is not fixed here.
            OnSetDownloadPercentageUpdateEvent?.Invoke(percent);
        }

        public Action<Action> OnShowAutoUpdateWarningWindowEvent;

        public void OnShowAutoUpdateWarningWindow(Action onButtonClickAction)
        {
            OnShowAutoUpdateWarningWindowEvent?.Invoke(onButtonClickAction);
        }

        public Action<int, Action> OnShowAutoUpdateConfirmWindowEvent;

        public void OnShowAutoUpdateConfirmWindow(int rewardedEnergyValueInMinutes, Action onButtonClickAction)
        {
            // Order is (rewardedEnergyValueInMinutes, onButtonClickAction).
            OnShowAutoUpdateConfirmWindowEvent?.Invoke(rewardedEnergyValueInMinutes, onButtonClickAction);
        }

        public Action OnStartProgressLoadingEvent;

        public void StartProgressLoading()
        {
            OnStartProgressLoadingEvent?.Invoke();
        }

        public Action OnDownloadInternetErrorEvent;

        public void OnDownloadInternetError()
        {
            OnDownloadInternetErrorEvent?.Invoke();
        }

        public Action OnDataValidatCompleteEvent;

        public void OnDataValidatComplete()
        {
            OnDataValidatCompleteEvent?.Invoke();
        }

        public Action OnForcCloudSaveEvent;

        public void OnForcCloudSave()
        {
            OnForcCloudSaveEvent?.Invoke();
        }

        public Action OnUpdateLevelUnlimBoostersViewEvent;

        public void OnUpdateLevelUnlimBoostersView()
        {
            OnUpdateLevelUnlimBoostersViewEvent?.Invoke();
        }

        #endregion

        #region AdPlacements

        public Func<MotivationTriggerType, bool> OnHasActivePlacementCoolDownEvent;

        /// <summary>
        /// Returns false when nothing is attached.
        /// </summary>
        public bool OnHasActivePlacementCoolDown(MotivationTriggerType placementType)
        {
            return OnHasActivePlacementCoolDownEvent != null && OnHasActivePlacementCoolDownEvent.Invoke(placementType);
        }

        public Func<MotivationTriggerType, float> OnGetPlacementCoolDownDurationInSecondsEvent;

        /// <summary>
        /// Returns 0f when nothing is attached; a caller cannot tell that from a real cooldown of
        /// zero.
        /// </summary>
        public float OnGetPlacementCoolDownDurationInSeconds(MotivationTriggerType placementType)
        {
            if (OnGetPlacementCoolDownDurationInSecondsEvent != null)
                return OnGetPlacementCoolDownDurationInSecondsEvent.Invoke(placementType);

            return 0f;
        }

        public Action OnShowExtraCrystalWindowEvent;

        public void OnShowExtraCrystalWindow()
        {
            OnShowExtraCrystalWindowEvent?.Invoke();
        }

        public Action<MotivationTriggerType, float, Action> OnAddLevelBoosterAdPlacementEvent;

        public void OnAddLevelBoosterAdPlacement(MotivationTriggerType placementType, float coolDownDuration, Action onTimerEndAction = null)
        {
            // onTimerEndAction defaults to null; the duration is a float forwarded unchanged.
            OnAddLevelBoosterAdPlacementEvent?.Invoke(placementType, coolDownDuration, onTimerEndAction);
        }

        public Action<int> OnShowAdsLevelComponentEvent;

        public void OnShowAdsLevelComponent(int value)
        {
            OnShowAdsLevelComponentEvent?.Invoke(value);
        }

        public Action<float> OnTickAdsLevelComponentEvent;

        public void OnTickAdsLevelComponent(float value)
        {
            // Show, tick and start are separate fields; show carries an int and tick a float.
            OnTickAdsLevelComponentEvent?.Invoke(value);
        }

        public Action OnStartAdsLevelComponentEvent;

        public void OnStartAdsLevelComponent()
        {
            OnStartAdsLevelComponentEvent?.Invoke();
        }

        public Action OnLevelAdsButtonClickEvent;

        public void OnLevelAdsButtonClick()
        {
            OnLevelAdsButtonClickEvent?.Invoke();
        }

        public Action<ConsumableLevelBoostType> OnSetImageAdsLevelEvent;

        public void OnSetImageAdsLevel(ConsumableLevelBoostType typeImage)
        {
            OnSetImageAdsLevelEvent?.Invoke(typeImage);
        }

        public Action OnRsumeLevelEvent;

        public void OnRsumeLevel()
        {
            OnRsumeLevelEvent?.Invoke();
        }

        public Action<float> OnApplyMultipliedCrystalCloudRewardEvent;

        public void OnApplyMultipliedCrystalCloudReward(float multiplicator)
        {
            OnApplyMultipliedCrystalCloudRewardEvent?.Invoke(multiplicator);
        }

        public Action<bool, bool, bool, bool, bool, LevelDataModel> OnShowLoseLevelAdPlacementWindowEvent;

        public void OnShowLoseLevelAdPlacementWindow(bool hasAppliedExtraTime, bool hasAppliedExtraMatches, bool hasAppliedWildCard, bool hasAppliedLineHint, bool hasAppliedTimeFreeze, LevelDataModel levelDataModel)
        {
            // Six positional values: five bools in the order time, matches, wild card, line hint
            // and time freeze, then the model. Swapping any two bools compiles without warning.
            OnShowLoseLevelAdPlacementWindowEvent?.Invoke(hasAppliedExtraTime, hasAppliedExtraMatches, hasAppliedWildCard, hasAppliedLineHint, hasAppliedTimeFreeze, levelDataModel);
        }

        #endregion

        #region SeasonOffers

        public Action<Action> OnShowNewYearPopupEvent;

        public void OnShowNewYearPopup(Action onClose = null)
        {
            // onClose defaults to null.
            OnShowNewYearPopupEvent?.Invoke(onClose);
        }

        public Action<TimeSpan> OnNewYearTimerTickEvent;

        public void OnNewYearTimerTick(TimeSpan span)
        {
            OnNewYearTimerTickEvent?.Invoke(span);
        }

        public Action<TimeSpan> OnWaterfallTimerTickEvent;

        public void WaterfallTimerTick(TimeSpan span)
        {
            // Each seasonal offer has its own tick field and its own over field; a TimeSpan tick
            // on one does not reach listeners of another.
            OnWaterfallTimerTickEvent?.Invoke(span);
        }

        public Action OnWaterfallOverEvent;

        public void WaterfallOver()
        {
            OnWaterfallOverEvent?.Invoke();
        }

        public Action<TimeSpan> OnSnakeTimerTickEvent;

        public void SnakeTimerTick(TimeSpan span)
        {
            OnSnakeTimerTickEvent?.Invoke(span);
        }

        public Action OnSnakeOverEvent;

        public void SnakeOver()
        {
            OnSnakeOverEvent?.Invoke();
        }

        #endregion

        #region Purchasing

        public Action<ProductID> OnProductPurchasedEvent;

        public void OnProductPurchased(ProductID productId)
        {
            OnProductPurchasedEvent?.Invoke(productId);
        }

        public Action<ProductID> OnDebugSubscriptionPurchasedEvent;

        public void OnDebugSubscriptionPurchased(ProductID productId)
        {
            // Real purchases and debug subscription purchases raise separate fields with the same
            // ProductID argument.
            OnDebugSubscriptionPurchasedEvent?.Invoke(productId);
        }

        public Action<bool> OnSetLevelPreviewButtonsIntractableEvent;

        public void OnSetLevelPreviewButtonsIntractable(bool isActive)
        {
            OnSetLevelPreviewButtonsIntractableEvent?.Invoke(isActive);
        }

        public Action<bool> OnChangeBoosterLandingCloseButtonIntractableStatusEvent;

        public void OnChangeBoosterLandingCloseButtonIntractableStatus(bool isActive)
        {
            OnChangeBoosterLandingCloseButtonIntractableStatusEvent?.Invoke(isActive);
        }

        public Action<FirstPurchaseOfferShowType, bool, Action> OnShowFirstPurchaseOfferWindowEvent;

        public void ShowFirstPurchaseOfferWindow(FirstPurchaseOfferShowType showType, bool isOpenedFromShop = true, Action onCloseAction = null)
        {
            // isOpenedFromShop defaults to true and onCloseAction to null, so
            // ShowFirstPurchaseOfferWindow(t) delivers (t, true, null).
            OnShowFirstPurchaseOfferWindowEvent?.Invoke(showType, isOpenedFromShop, onCloseAction);
        }

        public Action OnUpdateCurrentActiveCouponRibbonsEvent;

        public void OnUpdateCurrentActiveCouponRibbons()
        {
            OnUpdateCurrentActiveCouponRibbonsEvent?.Invoke();
        }

        public Action OnUpdateMapOfferViewEvent;

        public void OnUpdateMapOfferView()
        {
            OnUpdateMapOfferViewEvent?.Invoke();
        }

        public Action OnPurchaseControllerInitializedEvent;

        public void OnPurchaseControllerInitialized()
        {
            OnPurchaseControllerInitializedEvent?.Invoke();
        }

        public Action OnTriggerRoyalEnergyOnMapEvent;

        public void OnTriggerRoyalEnergyOnMap()
        {
            OnTriggerRoyalEnergyOnMapEvent?.Invoke();
        }

        public Action OnSwitchRoyalClubSafeLabelEvent;

        public void OnSwitchRoyalClubSafeLabel()
        {
            OnSwitchRoyalClubSafeLabelEvent?.Invoke();
        }

        public Action<Action> OnShowTreasurePathInviteWindowEvent;

        public void OnShowTreasurePathInviteWindow(Action onWindowClosed = null)
        {
            // onWindowClosed defaults to null.
            OnShowTreasurePathInviteWindowEvent?.Invoke(onWindowClosed);
        }

        public Action OnTryScheduleEventsEvent;

        public void OnTryScheduleEvents()
        {
            OnTryScheduleEventsEvent?.Invoke();
        }

        #endregion

        #region CycledLevels

        public Action<LevelModel, List<NonConsumableLevelBoostType>, int> OnShowCycledLevelPreviewEvent;

        /// <summary>
        /// Same signature and defaults as ShowLevelPreview, but it raises
        /// OnShowCycledLevelPreviewEvent, so listeners of the ordinary preview are not called.
        /// </summary>
        public void ShowCycledLevelPreview(LevelModel levelModel, List<NonConsumableLevelBoostType> preSelectedBoosters = null, int bonuseIndex = -1)
        {
            OnShowCycledLevelPreviewEvent?.Invoke(levelModel, preSelectedBoosters, bonuseIndex);
        }

        public Action<LevelData, bool> OnLevelCompleteCycleEvent;

        /// <summary>
        /// Separate from OnLevelCompleteEvent, though it carries the same (LevelData, bool)
        /// arguments.
        /// </summary>
        public void OnLevelCompleteCycle(LevelData levelData, bool isWin)
        {
            OnLevelCompleteCycleEvent?.Invoke(levelData, isWin);
        }

        public Action<LevelData, LevelModel> OnShowCycledLevelCompleteWindowEvent;

        public void OnShowCycledLevelCompleteWindow(LevelData levelData, LevelModel levelModel)
        {
            OnShowCycledLevelCompleteWindowEvent?.Invoke(levelData, levelModel);
        }

        #endregion

        #region CupsEvent

        public Action<TimeSpan> OnCupsEventTimeTickEvent;

        public void OnCupsEventTimeTick(TimeSpan span)
        {
            OnCupsEventTimeTickEvent?.Invoke(span);
        }

        public Action<float> OnLevelEventProgressBarFillEvent;

        public void OnLevelEventProgressBarFill(float value)
        {
            OnLevelEventProgressBarFillEvent?.Invoke(value);
        }

        public Action OnUpdateCupsEventMapViewEvent;

        public void OnUpdateCupsEventMapView()
        {
            OnUpdateCupsEventMapViewEvent?.Invoke();
        }

        public Action<TimeSpan> OnStartCupsEventTimerEvent;

        public void OnStartCupsEventTimer(TimeSpan span)
        {
            OnStartCupsEventTimerEvent?.Invoke(span);
        }

        public Action<TimeSpan> OnStartCupsScoreCountTimerEvent;

        /// <summary>
        /// The event timer and the score-count timer start on separate fields, each receiving the
        /// caller's span.
        /// </summary>
        public void OnStartCupsScoreCountTimer(TimeSpan span)
        {
            OnStartCupsScoreCountTimerEvent?.Invoke(span);
        }

        public Action<CupsEventFinalizeType, Action> OnShowCupsEventFinalizeWindowEvent;

        public void OnShowCupsEventFinalizeWindow(CupsEventFinalizeType type, Action onClose)
        {
            // onClose is required.
            OnShowCupsEventFinalizeWindowEvent?.Invoke(type, onClose);
        }

        public Action<TimeSpan> OnCupsScoreCountTimeTickEvent;

        public void OnCupsScoreCountTimeTick(TimeSpan span)
        {
            OnCupsScoreCountTimeTickEvent?.Invoke(span);
        }

        #endregion

        #region MapRewards

        public Action<AnimatedMapRewardsFX, Vector3, int, Sprite, Action> OnTriggerMapRewardVFXEvent;

        /// <summary>
        /// When only the effect and position are given, the defaults deliver (fx, position, 0,
        /// null, null); a null image reaches handlers as null.
        /// </summary>
        public void OnTriggerMapRewardVFX(AnimatedMapRewardsFX rewardsFX, Vector3 globalStartPosition, int rewardCount = 0, Sprite image = null, Action onCompleteAction = null)
        {
            OnTriggerMapRewardVFXEvent?.Invoke(rewardsFX, globalStartPosition, rewardCount, image, onCompleteAction);
        }

        #endregion

        #region FreezeTimer

        public Action<string> OnTimerFreezeTickEvent;

        /// <summary>
        /// The time arrives as a preformatted string.
        /// </summary>
        public void OnTimerFreezeTick(string time)
        {
            OnTimerFreezeTickEvent?.Invoke(time);
        }

        #endregion

        #region PopupControllers

        public Action OnReReadXMLEvent;

        public void OnReReadXML()
        {
            OnReReadXMLEvent?.Invoke();
        }

        public Action OnReInitPopUpQueueEvent;

        public void OnReInitPopUpQueue()
        {
            OnReInitPopUpQueueEvent?.Invoke();
        }

        public Action<Action, bool> OnShowWaterFallPopupEvent;

        public void OnShowWaterFallPopup(Action onCloseAction, bool hasApplierRewardFromMap = false)
        {
            // hasApplierRewardFromMap defaults to false; onCloseAction is required.
            OnShowWaterFallPopupEvent?.Invoke(onCloseAction, hasApplierRewardFromMap);
        }

        public Action<Action> OnShowDailyOfferPopupEvent;

        public void OnShowDailyOfferPopup(Action onCloseOrTrigger)
        {
            OnShowDailyOfferPopupEvent?.Invoke(onCloseOrTrigger);
        }

        public Action OnShowDailyOfferCoreLoopPopupEvent;

        public void OnShowDailyOfferCoreLoopPopup()
        {
            OnShowDailyOfferCoreLoopPopupEvent?.Invoke();
        }

        public Action<Action> OnShowDailyOfferEndPopupEvent;

        public void OnShowDailyOfferEndPopup(Action onCloseAction)
        {
            OnShowDailyOfferEndPopupEvent?.Invoke(onCloseAction);
        }

        public Action<Action> OnShowTaroOfferPopupEvent;

        public void OnShowTaroOfferPopup(Action onCloseOrTrigger)
        {
            OnShowTaroOfferPopupEvent?.Invoke(onCloseOrTrigger);
        }

        #endregion

        #region PlayFab

        public Action OnPlayFabLoginedEvent;

        public void OnPlayFabLogined()
        {
            OnPlayFabLoginedEvent?.Invoke();
        }

        #endregion

        #region PopupLogic

        public Action<Action> OnShowStarterPackOfferPopupEvent;

        public void OnShowStarterPackOfferPopup(Action onExitAction)
        {
            OnShowStarterPackOfferPopupEvent?.Invoke(onExitAction);
        }

        public Action<Action, Action> OnShowDiscardStarterPackOfferPopupEvent;

        public void OnShowDiscardStarterPackOfferPopup(Action onWatchAdAction, Action onDiscardAction)
        {
            // Order is (onWatchAdAction, onDiscardAction); neither is run here.
            OnShowDiscardStarterPackOfferPopupEvent?.Invoke(onWatchAdAction, onDiscardAction);
        }

        public Action OnShowDoubleSbRewardCloudWindowEvent;

        public void OnShowDoubleSbRewardCloudWindow()
        {
            OnShowDoubleSbRewardCloudWindowEvent?.Invoke();
        }

        public Action<Action> OnShowSnakeOfferPopupEvent;

        public void OnShowSnakeOfferPopup(Action onCloseAction)
        {
            OnShowSnakeOfferPopupEvent?.Invoke(onCloseAction);
        }

        public Action OnDateShiftEvent;

        public void OnDateShift()
        {
            OnDateShiftEvent?.Invoke();
        }

        public Action OnShowNoAdsPopupEvent;

        public void OnShowNoAdsPopup()
        {
            OnShowNoAdsPopupEvent?.Invoke();
        }

        public Action OnNewEnergyAddedTriggerEvent;
        public void OnNewEnergyAddedTrigger()
        {
            OnNewEnergyAddedTriggerEvent?.Invoke();
        }

        public Action OnTryHideSnakePlateTipsEvent;
        public void OnTryHideSnakePlateTips()
        {
            OnTryHideSnakePlateTipsEvent?.Invoke();
        }

        public Action<StarBuildingStatusType> OnTriggerStarBuildingStatusChangeEvent;

        public void OnTriggerStarBuildingStatusChange(StarBuildingStatusType status)
        {
            OnTriggerStarBuildingStatusChangeEvent?.Invoke(status);
        }

        #region FreeCrystal

        public Action<Action> OnShowFreeCrystalWindowEvent;

        /// <summary>
        /// onClose is required and forwarded uncalled; with no handler attached it never runs.
        /// </summary>
        public void OnShowFreeCrystalWindow(Action onClose)
        {
            OnShowFreeCrystalWindowEvent?.Invoke(onClose);
        }

        #endregion

        #endregion
    }
}
