/*
 * Runs the pre-level preview window. It fills a view model with the level's main mode and modifier
 * icons, energy, crystals, stars and event widgets, and tracks which pre-level boosters the player
 * has picked. When Play is pressed it charges energy and boosters, then raises the level-load
 * event. The caller must call SetModel, then SetUpWindow, then DisplayWindow, and
 * WindowCloseAction when the window closes; the button handlers read m_choosedBoost, m_levelMode,
 * m_subModesList and m_levelNumber, which SetUpWindow fills. Boost slot indices,
 * NonConsumableLevelBoostType values and the order of the view model's boost lists are cast into
 * one another freely, so all three must stay in the same order.
 */
using Assets.Scripts.Core.GameEvents;
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.Services.UnlimBoostersService;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.DataBase.Models.LevelDecorDifficulty;
using Assets.Scripts.System.DataBase.Models.UnlimBoosters;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.EnergyCountHandler;
using Assets.Scripts.UI.Spine_Elements.Events.CommonEventsProgress.Controller;
using Assets.Scripts.UI.Spine_Elements.Events.Flowers_Event.FlowersIdle.Controller;
using Assets.Scripts.UI.Window.Cups_Event.CupLevelPreviewController;
using Assets.Scripts.UI.Window.LevelPreviewWindow.RuntimeData;
using Assets.Scripts.UI.Window.LevelPreviewWindow.ViewModel;
using Assets.Scripts.UI.Window.ShopWindow;
using DG.Tweening;
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Tools.AdsBurst.Models.AddTime;
using System.Tools.AdsBurst.Models.Doublescore;
using System.Tools.AdsBurst.Models.Magnete;
using System.Tools.AdsBurst.Models.Wildcart;
using TMPro;
using UI.Panel.InGamePanel;
using UI.Spine_Elements.Events.Bags_Event.BagsUpgrade.Controller;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.UI.Window.LevelPreviewWindow.Mediator
{
	/// <summary>
	/// Subclasses supply four hooks: the callback the shop calls to reopen this window, the score
	/// display, the difficulty colours and the event decor. Everything else about the preview
	/// (modes, boosters, energy, events and tutorials) is handled here.
	/// </summary>
	public abstract class LevelPreviewMediatorBase : ILevelPreviewMediator
	{
		/// <summary>
		/// Slot indices of the four boost buttons. They are cast to and from
		/// NonConsumableLevelBoostType, so each must equal the matching enum value.
		/// </summary>
		private const int ADD_TIME_INDEX = 0;
		private const int TRIPPLE_WILD_INDEX = 1;
		private const int DOUBLE_SCORE_INDEX = 2;
		private const int MAGNET_INDEX = 3;
		
		/// <summary>
		/// Level type and modifier keys. CurrentLevelModel.Type is compared against them, GetSprite
		/// maps them to icons, and they form part of the help localization keys.
		/// </summary>
		private const string ODD_ONE_TYPE = "associativeSeries";
		private const string ODD_ONE_TRIPPLE_TYPE = "associativeSeriesTriple";
		private const string RIVER_FLOW_TYPE = "train";
		private const string RIVER_FLOW_HALF_TYPE = "trainHalf";
		private const string MEMORIES_TYPE = "memories";

        /// <summary>
        /// These keys feed three places: the SetData sub-mode checks, the SetMainMode splits and
        /// the GetSprite lookup.
        /// </summary>
        private const string MATCH_THREE_TYPE = "matchthree";
        private const string TRANSFORMATION_TRIPPLES_TYPE = "transformationTripples";
		private const string TRANSFORMATION_TRIPPLES_PAIRS_TYPE = "transformationTripplesPairs";
		private const string TRANSFORMATION_HALVES_TYPE = "transformationHalves";
		private const string TRANSFORMATION_BIG_SMALL_TYPE = "transformationBigSmol";
		private const string PAIRS_TYPE = "pairs";
		private const string TRIPPLES_TYPE = "tripples";
		private const string TRIPPLES_PAIRS_TYPE = "tripplespairs";
		private const string BIG_SMALL_TYPE = "bigsmall";
		private const string TRANSFORMATION_TYPE = "transformation";
		private const string CARDSPOT_TYPE = "cardspot";
		private const string HALVES_TYPE = "halves";
		private const string IS_BW_TYPE = "isBW";
		private const string IS_DOUBLE_TYPE = "isDouble";
		private const string IS_BOMB_TYPE = "isBomb";
		private const string IS_LEAVES_TYPE = "isLeaves";
		private const string IS_COLOR_TYPE = "isColor";
		private const string IS_HEAP_TYPE = "isHeap";
		private const string IS_MOVING_TYPE = "isMoving";
		private const string IS_STAYING_TYPE = "isStaying";
		private const string IS_SILUET_TYPE = "isSiluet";
		private const string IS_WORD_TYPE = "isWord";
		private const string IS_BOT_TYPE = "isBot";
		private const string ASSOCIATIONS_TYPE = "associations";
		private const string IS_CARD_TYPE = "isCard";
		private const string IS_BOXES_TYPE = "isBoxes";
		private const string IS_FOG_TYPE = "isFog";

		/// <summary>
		/// Fragments that are joined with a help path and a mode key to build tip localization
		/// terms.
		/// </summary>
		private const string LEVEL_MODE_LOCALIZATION = "levelmode_";
		private const string SUB_MODE_LOCALIZATION = "submode_";
		private const string TIP_HEADER_LOCALIZATION = "_tipHeader";
		private const string TIP_MESSAGE_LOCALIZATION = "_tips";
		
		/// <summary>
		/// Terms under the common localization path, used for the tip shown when a gated booster is
		/// tapped.
		/// </summary>
		private const string BOOST_LOCKED_HEADER_LOCALIZATION = "boostLocked_header";
		private const string BOOST_LOCKED_MESSAGE_LOCALIZATION = "boostLocked_message";
		
		protected readonly EventHolder m_eventHolder;
		protected readonly GlobalConst m_globalConst;
		protected readonly DataBaseHolder m_dataBaseHolder;
		protected readonly ILevelPreviewWindowRuntimeData m_runtimeData;

		protected ILevelPreviewViewModel m_viewModelBase;
		protected bool m_totalDisconnect;
		protected int m_levelNumber;
		/// <summary>
		/// Modifier keys in display order. Index i here matches SubMods[i] and
		/// OnModifierButtonClick(i).
		/// </summary>
		protected List<string> m_subModesList;
		protected float m_oldEnergyCount;
		/// <summary>
		/// Boosters chosen for the next level, passed to OnLevelLoad. AddNonConsumable keeps each
		/// type at most once.
		/// </summary>
		protected List<NonConsumableLevelBoostType> m_choosedBoost;
		protected RealtimeTimer m_adTimer;
		protected CupLevelPreviewController m_cupsPreviewController;
		protected PartTimeEventType m_currentActiveEvent;
		protected BagUpgradeController m_bagEventController;
		protected FlowerIdleController m_flowersEventController;
		protected CommonEventProgressController m_commonEventProgressBarController;
		/// <summary>
		/// Slide-in and slide-out tweens for the event label. They are stored so that a new run or
		/// DisposeTweens can stop the old one.
		/// </summary>
		protected Sequence m_eventLabelSequence;
		protected Sequence m_eventHideSequence;
		/// <summary>
		/// Delay before an event's entry popup. It is killed and rebuilt on each CheckGameEvents
		/// call.
		/// </summary>
		protected Sequence m_eventDelaySequence;
		protected EnergyUpdateCountHandler m_energyUpdateHandler;
		/// <summary>
		/// Main mode keys. A combined level type is split into two entries, and OnModeButtonClick
		/// indexes into this list.
		/// </summary>
		protected List<string> m_levelMode = new List<string>();
		protected UnlimBoostHub m_unlimBoostHub;

		/// <summary>
		/// Passed to the shop as its return callback, so the preview can come back after a
		/// purchase.
		/// </summary>
		protected abstract void ReopenWindow();
		protected abstract void InitializeCurrentScore();
		protected abstract void UpdateSpritesDifficultyColor();
		protected abstract void CheckWindowEventDecor();

		/// <summary>
		/// These values are read from the application singleton's constants on each access, not
		/// from the injected m_globalConst.
		/// </summary>
		protected string m_easyLocalizationPath => Singleton<ApplicationContainer>.Instance.GlobalConst.EASY_LEVEL_LABLE;
		protected string m_hardLocalizationPath => Singleton<ApplicationContainer>.Instance.GlobalConst.HARD_LEVEL_LABLE;
		protected string m_veryHardLocalizationPath => Singleton<ApplicationContainer>.Instance.GlobalConst.VERY_HARD_LEVEL_LABLE;
		protected int m_hardLevelCyrstalRewardCount => Singleton<ApplicationContainer>.Instance.GlobalConst.HARD_LEVEL_CRYSTAL_REWARD;
		protected int m_veryHardLevelCyrstalRewardCount => Singleton<ApplicationContainer>.Instance.GlobalConst.VERY_HARD_LEVEL_CRYSTAL_REWARD;

		/// <summary>
		/// The runtime data arrives as the concrete class but is stored through its interface. All
		/// dependencies are kept for the window's lifetime.
		/// </summary>
		public LevelPreviewMediatorBase(EventHolder eventHolder, 
			GlobalConst globalConst, 
			DataBaseHolder dataBaseHolder, 
			LevelPreviewWindowRuntimeData runtimeData,
			UnlimBoostHub unlimBoostHub)
		{
			m_eventHolder = eventHolder;
			m_globalConst = globalConst;
			m_dataBaseHolder = dataBaseHolder;
			m_runtimeData = runtimeData;
			m_unlimBoostHub = unlimBoostHub;
		}

		/// <summary>
		/// The as-cast leaves m_viewModelBase null if the model is not an ILevelPreviewViewModel,
		/// and every later view access would then fail.
		/// </summary>
		public virtual void SetModel(IViewModel viewModel) => 
			m_viewModelBase = viewModel as ILevelPreviewViewModel;

		/// <summary>
		/// Unlimited energy skips the energy animation and loads at once. With enough energy, the
		/// bar animation plays first and LoadLevel runs as its finish callback. Otherwise the
		/// shop's energy tab opens.
		/// </summary>
		public virtual void OnOkButtonClick()
		{
			if(Singleton<ApplicationContainer>.Instance.EnergyController.IsEnergyUnlimit())
			{
				LoadLevel();
				return;
			}
			if(Singleton<ApplicationContainer>.Instance.EnergyController.CanLoadLevel)
			{
				m_eventHolder.OnEnergyValueChanged();
				DoEnergyBarAnimation(LoadLevel, m_viewModelBase.PlayButtonCentral);
				return;
			}
			NoEnergyAction();
		}

		/// <summary>
		/// The type is an int from the button, cast to the enum. A booster that is unlimited but
		/// not gated is ignored, because it is already applied.
		/// </summary>
		public virtual void OnChooseBoostClick(int type)
		{
			var boost = (NonConsumableLevelBoostType)type;
			if (IsBoosterUnlimited(boost) && !IsBoosterOpened(type)) return;

			// When IsBoosterOpened is true, the tap shows a tip anchored on the button instead.
			// The tip gives the visible number of that booster's tutorial level.
			if (IsBoosterOpened(type))
			{
				Singleton<ApplicationContainer>
					.Instance.UIController.ShowTips(I2.Loc.LocalizationManager.GetTranslation($"{m_globalConst.COMMON_LOCALIZATION_PATH}{BOOST_LOCKED_HEADER_LOCALIZATION}"), string.Format(I2.Loc.LocalizationManager.GetTranslation($"{m_globalConst.COMMON_LOCALIZATION_PATH}{BOOST_LOCKED_MESSAGE_LOCALIZATION}"),
						m_dataBaseHolder.LevelDataController.GetVisibleLevelNumber(m_globalConst.TUTOR_NCBOOST_LEVEL[boost])), m_viewModelBase.BoostButtons[type].transform.position);
				return;
			}

			// While an ad burst grants this booster it stays selected, so taps are ignored.
			if(IsAdsBoostEnable(type))
				return;
			// A second tap on a chosen booster toggles it off.
			if(m_choosedBoost.Contains(boost))
			{
				DeselectBoost(boost);
				return;
			}
			SelectBoost((NonConsumableLevelBoostType)type);
		}

		/// <summary>
		/// The window is closed before the shop opens. ReopenWindow lets the shop bring it back.
		/// </summary>
		public void OnEnergyButtonClick()
		{
			m_eventHolder.OnWindowCloseNew(m_viewModelBase.ThisWindow, true);
			m_eventHolder.ShowShopWindow(ShopWindow.ShopWindow.ShopWindowTab.EnergyTab, false, ReopenWindow);
		}

		public void OnCrystalButtonClick()
		{
			m_eventHolder.OnWindowCloseNew(m_viewModelBase.ThisWindow, true);
			m_eventHolder.ShowShopWindow(ShopWindow.ShopWindow.ShopWindowTab.CrystalTab, false, ReopenWindow);
		}

		/// <summary>
		/// Ad-burst boosts are switched off before leaving, so they do not carry into the next
		/// preview.
		/// </summary>
		public void OnCloseButtonClick()
		{
			SendBoostExpireAnalyticsIfNeeded();
			Singleton<ApplicationContainer>.Instance.AdsBurstService.DisableAllBoost();
            CloseWindow();
		}

        private void SendBoostExpireAnalyticsIfNeeded()
        {
        }

        /// <summary>
        /// Tip terms are HELP path + "levelmode_" + mode + suffix. For a default "pairs" level,
        /// index 0 yields ...levelmode_pairs_tipHeader and ...levelmode_pairs_tips, and the tip is
        /// anchored at MainModeImages[0].
        /// </summary>
        public void OnModeButtonClick(int index) => Singleton<ApplicationContainer>
			.Instance.UIController
			.ShowTips(I2.Loc.LocalizationManager.GetTranslation($"{m_globalConst.HELP_LOCALIZATION_PATH}{LEVEL_MODE_LOCALIZATION}{m_levelMode[index]}{TIP_HEADER_LOCALIZATION}"), I2.Loc.LocalizationManager.GetTranslation($"{m_globalConst.HELP_LOCALIZATION_PATH}{LEVEL_MODE_LOCALIZATION}{m_levelMode[index]}{TIP_MESSAGE_LOCALIZATION}"), m_viewModelBase.MainModeImages[index].transform.position);

		/// <summary>
		/// Builds the tip from the modifier key at this index with the header and message suffixes,
		/// and anchors it on the matching SubMods image.
		/// </summary>
		public void OnModifierButtonClick(int index) => Singleton<ApplicationContainer>
			.Instance.UIController
			.ShowTips(I2.Loc.LocalizationManager.GetTranslation($"{m_globalConst.HELP_LOCALIZATION_PATH}{LEVEL_MODE_LOCALIZATION}{m_subModesList[index]}{TIP_HEADER_LOCALIZATION}"), I2.Loc.LocalizationManager.GetTranslation($"{m_globalConst.HELP_LOCALIZATION_PATH}{SUB_MODE_LOCALIZATION}{m_subModesList[index]}{TIP_MESSAGE_LOCALIZATION}"), m_viewModelBase.SubMods[index].transform.position);

		/// <summary>
		/// Sets the window up for one opening. The order matters: the boost list is created and the
		/// energy handler fetched before SetData uses them.
		/// </summary>
		public void SetUpWindow()
		{
			m_choosedBoost = new List<NonConsumableLevelBoostType>();
			m_energyUpdateHandler = Singleton<ApplicationContainer>.Instance.EnergyUpdateCountHandler;

			// The current model is reset to the original first. SetData may then replace it with a
			// bonus sub-level, and without this reset that choice would carry over into the next
			// opening.
			m_runtimeData.CurrentLevelModel = m_runtimeData.OriginalLevelModel;

			InitializeUnlimitedBoosterPanels();
			CheckWindowEventDecor();
			// SetData runs before the boosters panel is initialised, so the panel receives the
			// level model after any sub-level swap.
			SetData(m_runtimeData.PreSelectedBoosters, m_runtimeData.BonusIndex);
			m_viewModelBase.LevelPreviewBoosters.Initialize(
				m_viewModelBase.ThisWindow, 
				m_runtimeData.CurrentLevelModel.LevelNumber, 
				m_runtimeData.CurrentLevelModel, LoadLevel, NoEnergyAction);
		}

		/// <summary>
		/// Shows the window. Finished label tweens are cleared first so a reopened window does not
		/// resume an old animation.
		/// </summary>
		public void DisplayWindow()
		{
			DisposeTweens();

			m_viewModelBase.EnergyAndCrystalPanel.DOPlay();

			UpdateSpritesDifficultyColor();
			m_viewModelBase.PlayButtonCentral.gameObject.SetActive(true);

			// Event widgets and entry popups are skipped while a tutorial is running.
			if(Singleton<ApplicationContainer>.Instance.TutorialController.IsActive is false)
			{
				CheckGameEvents();
			}

			m_viewModelBase.LevelPreviewBoosters.Show();
		}

		/// <summary>
		/// Fills the mode and modifier icons, inventory, energy, score and tutorial state, then
		/// applies preselected boosters. bonuseIndex -1 keeps the original level; any other value
		/// picks that sub-level.
		/// </summary>
		private void SetData(List<NonConsumableLevelBoostType> preSelectedBoosters, int bonuseIndex)
		{
			m_viewModelBase.PlayButtonCentral.interactable = true;
			// The level number is taken before the sub-level swap below. m_levelNumber therefore
			// always refers to the original level, even when CurrentLevelModel is a sub-level.
			m_levelNumber = m_runtimeData.CurrentLevelModel.LevelNumber;


			int i = 0;

			m_subModesList = new List<string>();

			if(bonuseIndex != -1)
			{
				m_runtimeData.CurrentLevelModel = m_runtimeData.CurrentLevelModel.GetSubLevels()[bonuseIndex];
			}

			// For match-three levels the modifiers are the task element enum names: one, or two
			// when TaskTwoType is not -1. GetSprite has no case for these names, so their icons
			// are null.
			if (m_runtimeData.CurrentLevelModel.Type == MATCH_THREE_TYPE)
			{
				m_subModesList.Add(((MatchThreeElementType)m_runtimeData.CurrentLevelModel.ModelForMatchTree.TaskOneType).ToString());
				if (m_runtimeData.CurrentLevelModel.ModelForMatchTree.TaskTwoType != -1)
				{
					m_subModesList.Add(((MatchThreeElementType)m_runtimeData.CurrentLevelModel.ModelForMatchTree.TaskTwoType).ToString());
				}
			}
			else
			{
				// For other level types, each active feature adds its key in the order checked
				// here, and that order decides which icons fill the three slots.
				if (m_runtimeData.CurrentLevelModel.BotSpeed > 0f)
				{
					m_subModesList.Add(IS_BOT_TYPE);
				}
				if (m_runtimeData.CurrentLevelModel.IsBlackWhite)
				{
					m_subModesList.Add(IS_BW_TYPE);
				}

				if (m_runtimeData.CurrentLevelModel.IsDouble)
				{
					m_subModesList.Add(IS_DOUBLE_TYPE);
				}

				if (m_runtimeData.CurrentLevelModel.CountOfBombs > 0)
				{
					m_subModesList.Add(IS_BOMB_TYPE);
				}

				if (m_runtimeData.CurrentLevelModel.CountOfLeaves > 0)
				{
					m_subModesList.Add(IS_LEAVES_TYPE);
				}

				if (m_runtimeData.CurrentLevelModel.IsColor)
				{
					m_subModesList.Add(IS_COLOR_TYPE);
				}

				if (m_runtimeData.CurrentLevelModel.IsHeap)
				{
					m_subModesList.Add(IS_HEAP_TYPE);
				}

				if (m_runtimeData.CurrentLevelModel.IsMoving)
				{
					m_subModesList.Add(IS_MOVING_TYPE);
				}

				if (m_runtimeData.CurrentLevelModel.IsStaying)
				{
					m_subModesList.Add(IS_STAYING_TYPE);
				}

				if(m_runtimeData.CurrentLevelModel.CardSpot > 0)
				{
					m_subModesList.Add(IS_CARD_TYPE);
				}

				if(m_runtimeData.CurrentLevelModel.Boxes.Count > 0)
				{
					m_subModesList.Add(IS_BOXES_TYPE);
				}

				// The silhouette marker is not added for the association and odd-one-out types.
				if (m_runtimeData.CurrentLevelModel.Siluet > 0 && m_runtimeData.CurrentLevelModel.Type != ASSOCIATIONS_TYPE
					&& m_runtimeData.CurrentLevelModel.Type != ODD_ONE_TYPE && m_runtimeData.CurrentLevelModel.Type != ODD_ONE_TRIPPLE_TYPE)
				{
					m_subModesList.Add(IS_SILUET_TYPE);
				}
				if (m_runtimeData.CurrentLevelModel.Word > 0)
				{
					m_subModesList.Add(IS_WORD_TYPE);
				}
				if (m_runtimeData.CurrentLevelModel.IsFog)
				{
					m_subModesList.Add(IS_FOG_TYPE);
				}
				if (m_runtimeData.CurrentLevelModel.IsHalves)
				{
					m_subModesList.Add(HALVES_TYPE);
				}
			}
			// With no modifiers, all three slots are hidden. The code assumes SubMods holds at
			// least three images.
			if (m_subModesList.Count <= 0)
			{
				m_viewModelBase.SubMods[0].gameObject.SetActive(false);
				m_viewModelBase.SubMods[1].gameObject.SetActive(false);
				m_viewModelBase.SubMods[2].gameObject.SetActive(false);
			}
			else
			{
				ShowAllSubImages();
				m_viewModelBase.BackSubMods.gameObject.SetActive(true);

				// With one or two modifiers only those slots are filled and the rest are hidden.
				// From three upwards the loop fills every SubMods slot, so modifiers past the slot
				// count are not shown: five modifiers and three slots shows the first three.
				if (m_subModesList.Count == 1)
				{
					m_viewModelBase.SubMods[0].sprite = GetSprite(m_subModesList[0]);
					m_viewModelBase.SubMods[0].preserveAspect = true;
					m_viewModelBase.SubMods[1].gameObject.SetActive(false);
					m_viewModelBase.SubMods[2].gameObject.SetActive(false);
				}
				else if (m_subModesList.Count == 2)
				{
					m_viewModelBase.SubMods[0].sprite = GetSprite(m_subModesList[0]);
					m_viewModelBase.SubMods[0].preserveAspect = true;
					m_viewModelBase.SubMods[1].sprite = GetSprite(m_subModesList[1]);
					m_viewModelBase.SubMods[1].preserveAspect = true;
					m_viewModelBase.SubMods[2].gameObject.SetActive(false);
				}
				else if (m_subModesList.Count >= 3)
				{
					for (i = 0; i < m_viewModelBase.SubMods.Count; i++)
					{
						m_viewModelBase.SubMods[i].sprite = GetSprite(m_subModesList[i]);
						m_viewModelBase.SubMods[i].preserveAspect = true;
					}
				}
			}
			// UpdateInventory resets all boost highlights and counters, so it must run before
			// SetSelectedBoosters or the new selections would be wiped from view. ShowTutorial
			// also depends on the counters set here.
			SetMainMode();
			UpdateEnergyCount();
			UpdateInventory();
			InitializeCurrentScore();
			ShowTutorial();
			SetSelectedBoosters(preSelectedBoosters);
		}

		/// <summary>
		/// Cleanup on close: tweens end, the boosters panel closes and the in-game panel returns to
		/// the map state. The bag controller exists only if a Bags event was set up.
		/// </summary>
		public void WindowCloseAction()
		{
			DisposeTweens();
			m_viewModelBase.LevelPreviewBoosters.Close();
			m_eventHolder.OnSwitchInGamePanelState(InGamePanelStateType.MapPanelState);
			m_bagEventController?.Dispose();
		}

		/// <summary>
		/// Leaving from the game scene first exits to the map and reloads the current map index.
		/// After that, boosters are applied with their default argument, the window closes and
		/// listeners are told energy may have changed.
		/// </summary>
		private void CloseWindow()
		{
			if(Singleton<ApplicationContainer>.Instance.ApplicationController.CurrentScene == SceneLoaded.Game)
			{
				m_eventHolder.OnExitToMap(false);
				m_eventHolder.OnLoadMap(m_dataBaseHolder.LevelDataController.GetCurrentMapIndex(), false);
			}
			
			m_viewModelBase.LevelPreviewBoosters.ApplyPreLevelBoosters();
			m_eventHolder.OnWindowCloseNew(m_viewModelBase.ThisWindow, true);
			m_eventHolder.OnEnergyValueChanged();
		}

		/// <summary>
		/// Complete runs each sequence to its end, callbacks included, before Kill. The label is
		/// therefore left at its final place instead of frozen midway, and a finished exit sequence
		/// hides the event holder.
		/// </summary>
		private void DisposeTweens()
		{
			m_eventLabelSequence?.Complete();
			m_eventLabelSequence?.Kill();
			m_eventHideSequence?.Complete();
			m_eventHideSequence?.Kill();
		}

		/// <summary>
		/// Shows the first N star images, where N is the stars count of the completion data built
		/// for m_levelNumber + 1, and hides the rest. For example, 2 stars out of 3 images turns
		/// Stars[0] and Stars[1] on and Stars[2] off.
		/// </summary>
		protected void InitializeStars()
		{
			var levelData = new LevelCompleteData(m_levelNumber + 1);
			int i;
			var starsCount = levelData.GetStarsCount();
			for (i = 0; i < starsCount; i++)
			{
				m_viewModelBase.Stars[i].gameObject.SetActive(true);
			}
			for (; i < m_viewModelBase.Stars.Count; i++)
			{
				m_viewModelBase.Stars[i].gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Starts the level. Order: the window closes, chosen boosters are charged, energy is
		/// charged, counters and popup triggers are cleared, and the load event fires last with the
		/// original level number, the possibly swapped model and the chosen boosts.
		/// </summary>
		public virtual void LoadLevel()
		{
			m_eventHolder.RestoreTutorialHighlitedUIObjects();
			
			m_viewModelBase.LevelPreviewBoosters.ApplyPreLevelBoosters(false);
			m_eventHolder.OnWindowCloseNew(m_viewModelBase.ThisWindow, true);
			// Boosters are charged here, not when they are selected. The counter text shown during
			// selection is only a count-minus-one preview.
			DebitSelectedBooster();

			Singleton<ApplicationContainer>.Instance.EnergyController.DebitForLevel();
			Singleton<ApplicationContainer>.Instance.MotivationADSHolder.MotivationTriggerRestoreCharges(MotivationTriggerType.RewardFreeze);
			
			m_dataBaseHolder.LevelDataController.IncreasePlaysCount();

			// These popup flags are cleared because a level is being started, so the energy and
			// personal-offer popups can trigger again later.
			m_dataBaseHolder.GameState.RemoveState(m_globalConst.ENERGY_POPUP_TRIGGERED);
			m_dataBaseHolder.GameState.RemoveState(m_globalConst.PERSONAL_OFFER_TRIGGERED);
			Singleton<ApplicationContainer>.Instance.PopupQueueController.RemoveExecutionTrigger();
			Singleton<ApplicationContainer>.Instance.PopupShowController.RemovePopupShown(PopupType.Energy);
			
			m_dataBaseHolder.SessionData.PlayedAnyLevel = true;
			
			m_eventHolder.OnLevelLoad(m_levelNumber, m_runtimeData.CurrentLevelModel, m_choosedBoost, m_runtimeData.IsCupLevel);
		}

		/// <summary>
		/// Same route as the energy button. It is used when Play is pressed without enough energy
		/// and as the boosters panel's fallback.
		/// </summary>
		private void NoEnergyAction()
		{
			m_eventHolder.OnWindowCloseNew(m_viewModelBase.ThisWindow, true);
			m_eventHolder.ShowShopWindow(ShopWindow.ShopWindow.ShopWindowTab.EnergyTab, false, ReopenWindow);
		}

		private void TriggerCupsLevelIfNeeded()
		{
			if(!m_runtimeData.IsCupLevel) return;
		}

		/// <summary>
		/// Subtracts one stored charge for each chosen booster, except while it is unlimited or
		/// granted by an active ad burst, because those cost nothing. The new count is saved
		/// together with m_levelNumber.
		/// </summary>
		private void DebitSelectedBooster()
		{
			if (m_choosedBoost.Contains(NonConsumableLevelBoostType.AddTime) && IsBoosterUnlimited(NonConsumableLevelBoostType.AddTime) is false && !IsAdsBoostEnable(ADD_TIME_INDEX))
			{
				m_dataBaseHolder.Profiles.SetBoostCount(NonConsumableLevelBoostType.AddTime, m_dataBaseHolder.Profiles.GetBoostCount(NonConsumableLevelBoostType.AddTime) - 1, m_levelNumber);
			}

			if(m_choosedBoost.Contains(NonConsumableLevelBoostType.TrippleWildcard) && IsBoosterUnlimited(NonConsumableLevelBoostType.TrippleWildcard) is false && !IsAdsBoostEnable(TRIPPLE_WILD_INDEX))
			{
				m_dataBaseHolder.Profiles.SetBoostCount(NonConsumableLevelBoostType.TrippleWildcard, m_dataBaseHolder.Profiles.GetBoostCount(NonConsumableLevelBoostType.TrippleWildcard) - 1, m_levelNumber);
			}

			if (m_choosedBoost.Contains(NonConsumableLevelBoostType.DoubleScore) && IsBoosterUnlimited(NonConsumableLevelBoostType.DoubleScore) is false && !IsAdsBoostEnable(DOUBLE_SCORE_INDEX))
			{
				m_dataBaseHolder.Profiles.SetBoostCount(NonConsumableLevelBoostType.DoubleScore, m_dataBaseHolder.Profiles.GetBoostCount(NonConsumableLevelBoostType.DoubleScore) - 1, m_levelNumber);
			}

			if(m_choosedBoost.Contains(NonConsumableLevelBoostType.Magnet) && IsBoosterUnlimited(NonConsumableLevelBoostType.Magnet) is false && !IsAdsBoostEnable(MAGNET_INDEX))
			{
				m_dataBaseHolder.Profiles.SetBoostCount(NonConsumableLevelBoostType.Magnet, m_dataBaseHolder.Profiles.GetBoostCount(NonConsumableLevelBoostType.Magnet) - 1, m_levelNumber);
			}
		}

		private void ShowAllSubImages()
		{
			foreach(var m in m_viewModelBase.SubMods)
			{
				m.gameObject.SetActive(true);
			}
		}
		
		/// <summary>
		/// Maps a mode or modifier key to an icon by a fixed position in ListImage, so that list's
		/// order must match these cases. The card-spot type and the card modifier share index 5.
		/// Any other key, including match-three element names, returns null.
		/// </summary>
		private Sprite GetSprite(string type)
		{
			switch (type)
			{
				case PAIRS_TYPE:
					return m_viewModelBase.ListImage[0];
				case TRIPPLES_TYPE:
					return m_viewModelBase.ListImage[1];
				case TRIPPLES_PAIRS_TYPE:
					return m_viewModelBase.ListImage[2];
				case BIG_SMALL_TYPE:
					return m_viewModelBase.ListImage[3];
				case TRANSFORMATION_TYPE:
					return m_viewModelBase.ListImage[4];
				case CARDSPOT_TYPE:
				case IS_CARD_TYPE:
					return m_viewModelBase.ListImage[5];
				case HALVES_TYPE:
					return m_viewModelBase.ListImage[6];
				case IS_BW_TYPE:
					return m_viewModelBase.ListImage[7];
				case IS_DOUBLE_TYPE:
					return m_viewModelBase.ListImage[8];
				case IS_BOMB_TYPE:
					return m_viewModelBase.ListImage[9];
				case IS_LEAVES_TYPE:
					return m_viewModelBase.ListImage[10];
				case IS_COLOR_TYPE:
					return m_viewModelBase.ListImage[11];
				case IS_HEAP_TYPE:
					return m_viewModelBase.ListImage[12];
				case IS_MOVING_TYPE:
					return m_viewModelBase.ListImage[13];
				case IS_STAYING_TYPE:
					return m_viewModelBase.ListImage[14];
				case IS_SILUET_TYPE:
					return m_viewModelBase.ListImage[15];
				case IS_WORD_TYPE:
					return m_viewModelBase.ListImage[16];
				case IS_BOT_TYPE:
					return m_viewModelBase.ListImage[17];
				case ASSOCIATIONS_TYPE:
					return m_viewModelBase.ListImage[18];
				case MEMORIES_TYPE:
					return m_viewModelBase.ListImage[19];
				case ODD_ONE_TYPE:
					return m_viewModelBase.ListImage[20];
				case RIVER_FLOW_TYPE:
					return m_viewModelBase.ListImage[21];
				default:
					return null;
			}
		}
		
		/// <summary>
		/// Rebuilds m_levelMode from the level type. Each combined type is split into two keys,
		/// shown in MainModeImages[0] and a reactivated [1]; for example "transformationHalves"
		/// gives halves then transformation. Any other type is used as its own single key.
		/// </summary>
		private void SetMainMode()
		{
			m_levelMode = new List<string>();
			switch (m_runtimeData.CurrentLevelModel.Type)
			{
				case TRANSFORMATION_TRIPPLES_PAIRS_TYPE:
					m_levelMode.Add(TRIPPLES_PAIRS_TYPE);
					m_levelMode.Add(TRANSFORMATION_TYPE);
					m_viewModelBase.MainModeImages[0].sprite = GetSprite(m_levelMode[0]);
					m_viewModelBase.MainModeImages[1].gameObject.SetActive(true);
					m_viewModelBase.MainModeImages[1].sprite = GetSprite(m_levelMode[1]);
					break;
				case TRANSFORMATION_TRIPPLES_TYPE:
					m_levelMode.Add(TRANSFORMATION_TYPE);
					m_levelMode.Add(TRIPPLES_TYPE);
					m_viewModelBase.MainModeImages[0].sprite = GetSprite(m_levelMode[0]);
					m_viewModelBase.MainModeImages[1].gameObject.SetActive(true);
					m_viewModelBase.MainModeImages[1].sprite = GetSprite(m_levelMode[1]);
					break;
				case TRANSFORMATION_HALVES_TYPE:
					m_levelMode.Add(HALVES_TYPE);
					m_levelMode.Add(TRANSFORMATION_TYPE);
					m_viewModelBase.MainModeImages[0].sprite = GetSprite(m_levelMode[0]);
					m_viewModelBase.MainModeImages[1].gameObject.SetActive(true);
					m_viewModelBase.MainModeImages[1].sprite = GetSprite(m_levelMode[1]);
					break;
				case TRANSFORMATION_BIG_SMALL_TYPE:
					m_levelMode.Add(BIG_SMALL_TYPE);
					m_levelMode.Add(TRANSFORMATION_TYPE);
					m_viewModelBase.MainModeImages[0].sprite = GetSprite(m_levelMode[0]);
					m_viewModelBase.MainModeImages[1].gameObject.SetActive(true);
					m_viewModelBase.MainModeImages[1].sprite = GetSprite(m_levelMode[1]);
					break;
				case ODD_ONE_TRIPPLE_TYPE:
					m_levelMode.Add(ODD_ONE_TYPE);
					m_levelMode.Add(TRIPPLES_TYPE);
					m_viewModelBase.MainModeImages[0].sprite = GetSprite(m_levelMode[0]);
					m_viewModelBase.MainModeImages[1].gameObject.SetActive(true);
					m_viewModelBase.MainModeImages[1].sprite = GetSprite(m_levelMode[1]);
					break;
				case RIVER_FLOW_HALF_TYPE:
					m_levelMode.Add(RIVER_FLOW_TYPE);
					m_levelMode.Add(HALVES_TYPE);
					m_viewModelBase.MainModeImages[0].sprite = GetSprite(m_levelMode[0]);
					m_viewModelBase.MainModeImages[1].gameObject.SetActive(true);
					m_viewModelBase.MainModeImages[1].sprite = GetSprite(m_levelMode[1]);
					break;
				// Only slot 0 is set here. MainModeImages[1] is left as it was.
				default:
					m_levelMode.Add(m_runtimeData.CurrentLevelModel.Type);
					m_viewModelBase.MainModeImages[0].sprite = GetSprite(m_runtimeData.CurrentLevelModel.Type);
					break;
			}

			m_viewModelBase.MainModeImages[0].preserveAspect = true;
		}

		/// <summary>
		/// Crystals are read from the current profile. The booster buttons are then rebuilt from
		/// stored counts, which also clears any selection highlight.
		/// </summary>
		public void UpdateInventory()
		{
			m_viewModelBase.CrystalCount.text = m_dataBaseHolder.Profiles.CurrentProfile.CristalCount.ToString();
			UpdateBoosterButtons();
		}

		/// <summary>
		/// A fresh counter model wraps the bar, text and infinity sign on each call, and the shared
		/// handler is re-initialised with it before drawing.
		/// </summary>
		public void UpdateEnergyCount()
		{
			var model = new EnergyCounterModel(m_viewModelBase.EnergyBarRect, m_viewModelBase.EnergyCount, m_viewModelBase.InfinityEnergySign);
			m_energyUpdateHandler.Initialize(model);
			m_energyUpdateHandler.UpdateEnergyCount();
		}

		/// <summary>
		/// Locks or unlocks every control during the energy animation. The boosters panel may be
		/// absent, so it is null-checked.
		/// </summary>
		private void SetInteractable(bool value)
		{
			m_viewModelBase.PlayButtonCentral.interactable = value;
			m_viewModelBase.CloseButton.interactable = value;
			m_viewModelBase.EnergyButton.interactable = value;
			m_viewModelBase.EnergyShopButton.interactable = value;
			m_viewModelBase.CrystalsButton.interactable = value;
			m_viewModelBase.EventFirstInfoButton.interactable = value;

			if(m_viewModelBase.LevelPreviewBoosters != null)
			{
				m_viewModelBase.LevelPreviewBoosters.LevelPreviewButton.interactable = value;
			}

			for (int i = 0; i < m_viewModelBase.BoostButtons.Count; i++)
			{
				m_viewModelBase.BoostButtons[i].interactable = value;
			}
		}

		/// <summary>
		/// Text is the translated difficulty label, a space, then the visible level number for
		/// m_levelNumber.
		/// </summary>
		protected void SetLevelDifficultyText(string localizationPath) =>
			m_viewModelBase.NumberText.text = $"{I2.Loc.LocalizationManager.GetTranslation($"{m_globalConst.COMMON_LOCALIZATION_PATH}{localizationPath}")} {m_dataBaseHolder.LevelDataController.GetVisibleLevelNumber(m_levelNumber).ToString()}";

		/// <summary>
		/// A difficulty with no decor entry leaves the current frames and font as they are.
		/// </summary>
		protected void UpdateWindowDecorView(LevelDifficulty currentDifficulty)
		{
			LevelDifficultyDecorModel currentDecorModel = m_viewModelBase.DecorContainer.GetCurrentLevelDecor(currentDifficulty);

			if (currentDecorModel == null)
				return;

			m_viewModelBase.WindowFrameImage.sprite = currentDecorModel.WindowFrameSprite;
			m_viewModelBase.HeaderFrameImage.sprite = currentDecorModel.HeaderBackgroundSprite;
			m_viewModelBase.OkButtonFrameImage.sprite = currentDecorModel.ButtonFrameSprite;
			m_viewModelBase.AdBoostButtonFrameImage.sprite = currentDecorModel.ButtonFrameSprite;

			m_viewModelBase.NumberText.fontMaterial = currentDecorModel.FontMaterial;
		}

		/// <summary>
		/// Defaults hide the label with no sprite and a reward of 0. The reward number is written
		/// as plain text.
		/// </summary>
		protected void EnableDifficultyLable(bool isEnabled, Sprite currentSprite = null, int currentCrystalReward = 0)
		{
			m_viewModelBase.DiffucultyLableImage.gameObject.SetActive(isEnabled);
			m_viewModelBase.DiffucultyLableImage.sprite = currentSprite;
			m_viewModelBase.CurrentDifficultyCrystalText.text = string.Format($"{currentCrystalReward}");
		}

		/// <summary>
		/// Picks the first active timed event after syncing and sets up its preview widget. Only
		/// Flowers and Bags events get one. TreasurePath and other types do nothing.
		/// </summary>
		private void CheckGameEvents()
		{
			var instance = Singleton<ApplicationContainer>.Instance;
			GameEventsHub eventsHub = instance.GameEventsHub;
			if (eventsHub == null)
				return;
			UpdateScheduleEventsStatus();
			eventsHub.Sync();
			ITimedGameEvent currentEvent = eventsHub.FindFirstActiveTimedEvent();
			if (currentEvent == null || currentEvent.Info.Type == GameEventType.TreasurePath)
				return;

			Action onEventInitialized = null;

			// The Flowers flag is reset at once, but the Bags flag is reset only inside its
			// callback, after the widget is built.
			if (currentEvent.Info.Type == GameEventType.Flowers)
			{
				((GameEventFlowers)currentEvent).IsWinLevel = false;

				onEventInitialized = () => InitializeFlowersEvent((GameEventFlowers)currentEvent);
			}
			else
			{
				if (currentEvent.Info.Type == GameEventType.Bags)
				{
					onEventInitialized = () =>
					{
						InitializeBagsEvent((GameEventBags)currentEvent);
						((GameEventBags)currentEvent).IsWinLevel = false;
					};
				}
			}
			if (onEventInitialized == null) return;

			// When the event's entry popup is ready, the widget setup waits: after a 0.5 s delay
			// the popup opens and receives setup as its callback. Any earlier pending delay is
			// killed first so only one popup is queued.
			if(currentEvent.Info.IsEntryPopupReady)
			{
				m_eventDelaySequence?.Pause();
				m_eventDelaySequence?.Kill();

				m_eventDelaySequence = DOTween.Sequence();
				m_eventDelaySequence.AppendInterval(0.5f);
				m_eventDelaySequence.AppendCallback(() =>
				{
					currentEvent.ShowEntryWindow(onEventInitialized);
				});
				return;
			}
			onEventInitialized();
		}

		/// <summary>
		/// When this level has no completion data or zero stars, every scheduled event that can
		/// start is marked as seen in the preview.
		/// </summary>
		private void UpdateScheduleEventsStatus()
		{
			var instance = Singleton<ApplicationContainer>.Instance;
			GameEventsHub eventsHub = instance.GameEventsHub;
			if (eventsHub == null)
				return;
			List<ITimedGameEvent> launchList = eventsHub.FindAllScheduledTimedEvents();
			LevelCompleteData levelData = m_dataBaseHolder.LevelDataController.GetLCData(m_levelNumber);
			if (levelData == null || levelData.GetStarsCount() == 0)
			{
				foreach (ITimedGameEvent gameEvent in launchList)
				{
					if (gameEvent.CanBeStarted()) gameEvent.Info.IsLevelPreviewViewed = true;
				}
			}
		}

		/// <summary>
		/// Builds the Flowers widget. Without a view model or flowers model nothing is set up.
		/// Listeners are cleared before adding, so reopening the window does not stack click
		/// handlers.
		/// </summary>
		private void InitializeFlowersEvent(GameEventFlowers evt)
		{
			if (m_viewModelBase == null || m_viewModelBase.FlowersEventModel == null)
				return;

			m_flowersEventController = new FlowerIdleController(m_viewModelBase.FlowersEventModel);
			m_commonEventProgressBarController = new CommonEventProgressController(m_viewModelBase.EventProgressBarModel);

			m_viewModelBase.EventFirstInfoButton.onClick.RemoveAllListeners();
			m_viewModelBase.EventFirstInfoButton.onClick.AddListener(() =>
			{
				m_eventHolder.OnShowFlowerPowerMainWindow();
			});

			m_viewModelBase.EventFirstInfoButton.gameObject.SetActive(false);
			m_viewModelBase.EventFirstTimerHolder.gameObject.SetActive(false);

			// An inactive event stops here, with the info button and timer already hidden.
			if (evt == null || !evt.IsActive())
				return;
			m_flowersEventController.SetCurrentAnimationSkin(evt.Progress.RewardsLevel);

			// The bar shows win streak against LevelsCountToUpgrade. finalResult is true once the
			// rewards level equals the configured maximum.
			bool finalResult = evt.Progress.RewardsLevel == evt.Config.MaxRewardsLevel;
			m_commonEventProgressBarController.UpdateProgressBar(evt.Progress.WinStreakCount, evt.Config.LevelsCountToUpgrade, finalResult);
			m_viewModelBase.CommonEventImageHolder.SetActive(true);

			m_viewModelBase.EventFirstInfoButton.gameObject.SetActive(true);
			m_viewModelBase.EventFirstTimerHolder.gameObject.AddComponentOnce<TimerView>().Init(evt.SecondsLeft, TimerView.Format.Interval, int.MaxValue);
			m_viewModelBase.EventFirstTimerHolder.gameObject.SetActive(true);

			AnimateEventLabel(m_viewModelBase.EventFirstItemHolder);
			evt.OnEventFinished += FinishEvent;
		}

		/// <summary>
		/// Called when the event ends. If the label was animated in, it is animated out; otherwise
		/// the holder is simply hidden.
		/// </summary>
		public void FinishEvent()
		{
			if (m_eventLabelSequence != null)
			{
				AnimateEventExit(m_viewModelBase.EventFirstItemHolder);
			}
			else
			{
				m_viewModelBase.CommonEventImageHolder.SetActive(false);
			}
		}

		/// <summary>
		/// New energy may make the level playable, which the booster tutorial branch of
		/// ShowTutorial requires, so the tutorial check runs again.
		/// </summary>
		public void HandleNewEnergyValueAdd()
		{
			ShowTutorial();
		}

		/// <summary>
		/// Same flow as the Flowers setup, but with the bag controller playing its idle animation
		/// for the current rewards level.
		/// </summary>
		private void InitializeBagsEvent(GameEventBags evt)
		{
			m_bagEventController = new BagUpgradeController(m_viewModelBase.BagEventModel);
			m_commonEventProgressBarController = new CommonEventProgressController(m_viewModelBase.EventProgressBarModel);

			m_viewModelBase.EventFirstInfoButton.onClick.RemoveAllListeners();
			m_viewModelBase.EventFirstInfoButton.onClick.AddListener(() =>
			{
				m_eventHolder.OnShowGoodieBagsMainWindow();
			});

			m_viewModelBase.EventFirstInfoButton.gameObject.SetActive(false);
			m_viewModelBase.EventFirstTimerHolder.gameObject.SetActive(false);

			if (evt == null || !evt.IsActive())
				return;
			m_bagEventController.TriggerNewAnimation(BagPreviewAnimationType.Idle, evt.Progress.RewardsLevel);

			bool finalResult = evt.Progress.RewardsLevel == evt.Config.MaxRewardsLevel;
			m_commonEventProgressBarController.UpdateProgressBar(evt.Progress.WinStreakCount, evt.Config.LevelsCountToUpgrade, finalResult);
			m_viewModelBase.CommonEventImageHolder.SetActive(true);

			m_viewModelBase.EventFirstInfoButton.gameObject.SetActive(true);
			m_viewModelBase.EventFirstTimerHolder.gameObject.AddComponentOnce<TimerView>().Init(evt.SecondsLeft, TimerView.Format.Interval, int.MaxValue);
			m_viewModelBase.EventFirstTimerHolder.gameObject.SetActive(true);

			AnimateEventLabel(m_viewModelBase.EventFirstItemHolder);
			evt.OnEventFinished += FinishEvent;
		}

		/// <summary>
		/// Clearing anchoredPosition gives the label's resting local position. The label is then
		/// lifted by its own height, slides back with OutQuint easing, and ends with a punch scale
		/// of vibrato 4. Any previous label sequence is killed first.
		/// </summary>
		private void AnimateEventLabel(RectTransform rt)
		{
			rt.anchoredPosition = Vector2.zero;

			var finalPosition = rt.localPosition;

			rt.localPosition = new Vector3(finalPosition.x, finalPosition.y + rt.sizeDelta.y, finalPosition.z);

			m_eventLabelSequence?.Pause();
			m_eventLabelSequence?.Kill();

			m_eventLabelSequence = DOTween.Sequence();
			m_eventLabelSequence.SetEase(Ease.OutQuint);
			m_eventLabelSequence.Append(rt.DOLocalMove(finalPosition, m_viewModelBase.EvenLabelShowDuration));
			m_eventLabelSequence.Append(rt.DOPunchScale(m_viewModelBase.EventFirstLabelPunchForce, m_viewModelBase.EventLabelPunchDuration, 4));
		}

		/// <summary>
		/// Reverses the entry: a half-length punch, then the progress bar hides, then the label
		/// slides up by its height, then the event holder hides.
		/// </summary>
		private void AnimateEventExit(RectTransform rt)
		{
			if(rt == null)
				return;

			var finalPosition = rt.localPosition;
			finalPosition.y += rt.sizeDelta.y;

			m_eventHideSequence?.Pause();
			m_eventHideSequence?.Kill();

			m_eventHideSequence = DOTween.Sequence();
			m_eventHideSequence.SetEase(Ease.InQuint);
			
			m_eventHideSequence.Append(rt.DOPunchScale(m_viewModelBase.EventFirstLabelPunchForce, m_viewModelBase.EventLabelPunchDuration / 2, 4));
			m_eventHideSequence.AppendCallback(() => m_viewModelBase.EventProgressBarModel.ProgressBarHolder.SetActive(false));
			m_eventHideSequence.Append(rt.DOLocalMove(finalPosition, m_viewModelBase.EvenLabelShowDuration));
			m_eventHideSequence.AppendCallback(() => m_viewModelBase.CommonEventImageHolder.SetActive(false));
		}

		/// <summary>
		/// Resets each boost button: enabled, not highlighted, and showing the stored count. The
		/// per-index helpers then grey out boosters whose tutorial key is not yet in the game
		/// state. The chosen boost list is left unchanged.
		/// </summary>
		public void UpdateBoosterButtons()
		{
			for (int i = 0; i < m_viewModelBase.BoostButtons.Count; i++)
			{
				m_viewModelBase.BoostButtons[i].interactable = true;

				m_viewModelBase.BoostHighliteImage[i].gameObject.SetActive(false);

				var currentCount = m_dataBaseHolder.Profiles.GetBoostCount((NonConsumableLevelBoostType)i);
				
				m_viewModelBase.BoostCounterText[i].text = currentCount.ToString();

				switch (i)
				{
					case ADD_TIME_INDEX:
						UpdateAddTimeBooster(currentCount);
						break;
					case MAGNET_INDEX:
						UpdateMagnetBooster(currentCount);
						break;
					case TRIPPLE_WILD_INDEX:
						UpdateTrippleWildBooster(currentCount);
						break;
					case DOUBLE_SCORE_INDEX:
						UpdateDoubleScoreBooster(currentCount);
						break;
				}
			}
		}

		/// <summary>
		/// Tripple wildcard: without its tutorial key the button is greyed with the black-and-white
		/// material and grey text, and the counter badge shows only when at least one charge is
		/// stored.
		/// </summary>
		private void UpdateTrippleWildBooster(int currentCount)
		{
			if (!m_dataBaseHolder.GameState.HasKey(m_globalConst.TUTORIAL_KEY_TRIPPLEWILD))
			{
				m_viewModelBase.BoostImages[TRIPPLE_WILD_INDEX].material = Singleton<ApplicationContainer>.Instance.UIController.BWMaterial;
				m_viewModelBase.BoostButtons[TRIPPLE_WILD_INDEX].image.material = Singleton<ApplicationContainer>.Instance.UIController.BWMaterial;
				m_viewModelBase.BoosterCounters[TRIPPLE_WILD_INDEX].material = Singleton<ApplicationContainer>.Instance.UIController.BWMaterial;
				m_viewModelBase.BoostCounterText[TRIPPLE_WILD_INDEX].fontMaterial = m_viewModelBase.GreyTextColorMaterial;
				m_viewModelBase.BoostCounterText[TRIPPLE_WILD_INDEX].transform.parent.gameObject.SetActive(currentCount > 0);
			}
		}

		/// <summary>
		/// Same grey-out rule as above, for the add time booster.
		/// </summary>
		private void UpdateAddTimeBooster(int currentCount)
		{
			if (!m_dataBaseHolder.GameState.HasKey(m_globalConst.TUTORIAL_KEY_ADDTIME))
			{
				m_viewModelBase.BoostImages[ADD_TIME_INDEX].material = Singleton<ApplicationContainer>.Instance.UIController.BWMaterial;
				m_viewModelBase.BoostButtons[ADD_TIME_INDEX].image.material = Singleton<ApplicationContainer>.Instance.UIController.BWMaterial;
				m_viewModelBase.BoosterCounters[ADD_TIME_INDEX].material = Singleton<ApplicationContainer>.Instance.UIController.BWMaterial;
				m_viewModelBase.BoostCounterText[ADD_TIME_INDEX].fontMaterial = m_viewModelBase.GreyTextColorMaterial;
				m_viewModelBase.BoostCounterText[ADD_TIME_INDEX].transform.parent.gameObject.SetActive(currentCount > 0);
			}
		}

		/// <summary>
		/// Same grey-out rule, for the magnet.
		/// </summary>
		private void UpdateMagnetBooster(int currentCount)
		{
			if (!m_dataBaseHolder.GameState.HasKey(m_globalConst.TUTORIAL_KEY_MAGNET))
			{
				m_viewModelBase.BoostImages[MAGNET_INDEX].material = Singleton<ApplicationContainer>.Instance.UIController.BWMaterial;
				m_viewModelBase.BoostButtons[MAGNET_INDEX].image.material = Singleton<ApplicationContainer>.Instance.UIController.BWMaterial;
				m_viewModelBase.BoosterCounters[MAGNET_INDEX].material = Singleton<ApplicationContainer>.Instance.UIController.BWMaterial;
				m_viewModelBase.BoostCounterText[MAGNET_INDEX].fontMaterial = m_viewModelBase.GreyTextColorMaterial;
				m_viewModelBase.BoostCounterText[MAGNET_INDEX].transform.parent.gameObject.SetActive(currentCount > 0);
			}
		}

		/// <summary>
		/// Same grey-out rule, for double score.
		/// </summary>
		private void UpdateDoubleScoreBooster(int currentCount)
		{
			if (!m_dataBaseHolder.GameState.HasKey(m_globalConst.TUTORIAL_KEY_DOUBLESCORE))
			{
				m_viewModelBase.BoostImages[DOUBLE_SCORE_INDEX].material = Singleton<ApplicationContainer>.Instance.UIController.BWMaterial;
				m_viewModelBase.BoostButtons[DOUBLE_SCORE_INDEX].image.material = Singleton<ApplicationContainer>.Instance.UIController.BWMaterial;
				m_viewModelBase.BoosterCounters[DOUBLE_SCORE_INDEX].material = Singleton<ApplicationContainer>.Instance.UIController.BWMaterial;
				m_viewModelBase.BoostCounterText[DOUBLE_SCORE_INDEX].fontMaterial = m_viewModelBase.GreyTextColorMaterial;
				m_viewModelBase.BoostCounterText[DOUBLE_SCORE_INDEX].transform.parent.gameObject.SetActive(currentCount > 0);
			}
		}

		/// <summary>
		/// Takes a slot index cast to the boost enum and asks the ad-burst service whether the
		/// matching burst model is active. Any other value returns false.
		/// </summary>
		private bool IsAdsBoostEnable(int type)
		{
			switch ((NonConsumableLevelBoostType)type)
			{
				case NonConsumableLevelBoostType.AddTime:
					return Singleton<ApplicationContainer>.Instance.AdsBurstService.IsActiveAdsBurst<IAddTimeAdsBurstModel>();
				case NonConsumableLevelBoostType.TrippleWildcard:
					return Singleton<ApplicationContainer>.Instance.AdsBurstService.IsActiveAdsBurst<IWildcartBurstAdsModel>();
				case NonConsumableLevelBoostType.DoubleScore:
					return Singleton<ApplicationContainer>.Instance.AdsBurstService.IsActiveAdsBurst<IDoubleBurstAdsModel>();
				case NonConsumableLevelBoostType.Magnet:
					return Singleton<ApplicationContainer>.Instance.AdsBurstService.IsActiveAdsBurst<IMagneteBurstAdsModel>();
				default:
					return false;
			}
		}

		/// <summary>
		/// True while the booster is still gated: its tutorial key is missing, the completed level
		/// count is at most its tutorial level, and this is not that tutorial level. On the
		/// tutorial level itself the result is false, so the tutorial can use the button.
		/// </summary>
		protected bool IsBoosterOpened(int index)
		{
			if (index == ADD_TIME_INDEX)
			{
				return !m_dataBaseHolder.GameState.HasKey(m_globalConst.TUTORIAL_KEY_ADDTIME) &&
					   m_dataBaseHolder.LevelDataController.GetLevelCountComplete() <= m_globalConst.TUTOR_NCBOOST_LEVEL[(NonConsumableLevelBoostType)index] &&
					   m_levelNumber != m_globalConst.TUTOR_NCBOOST_LEVEL[(NonConsumableLevelBoostType)index];
			}
			if (index == TRIPPLE_WILD_INDEX)
			{
				return !m_dataBaseHolder.GameState.HasKey(m_globalConst.TUTORIAL_KEY_TRIPPLEWILD) &&
					   m_dataBaseHolder.LevelDataController.GetLevelCountComplete() <= m_globalConst.TUTOR_NCBOOST_LEVEL[(NonConsumableLevelBoostType)index] &&
					   m_levelNumber != m_globalConst.TUTOR_NCBOOST_LEVEL[(NonConsumableLevelBoostType)index];
			}
			if (index == DOUBLE_SCORE_INDEX)
			{
				return !m_dataBaseHolder.GameState.HasKey(m_globalConst.TUTORIAL_KEY_DOUBLESCORE) &&
					   m_dataBaseHolder.LevelDataController.GetLevelCountComplete() <= m_globalConst.TUTOR_NCBOOST_LEVEL[(NonConsumableLevelBoostType)index] &&
					   m_levelNumber != m_globalConst.TUTOR_NCBOOST_LEVEL[(NonConsumableLevelBoostType)index];
			}
			if (index == MAGNET_INDEX)
			{
				return !m_dataBaseHolder.GameState.HasKey(m_globalConst.TUTORIAL_KEY_MAGNET) &&
					   m_dataBaseHolder.LevelDataController.GetLevelCountComplete() <= m_globalConst.TUTOR_NCBOOST_LEVEL[(NonConsumableLevelBoostType)index] &&
					   m_levelNumber != m_globalConst.TUTOR_NCBOOST_LEVEL[(NonConsumableLevelBoostType)index];
			}
			return false;
		}

		/// <summary>
		/// Ignores duplicates, so repeated selection from ads, unlimited and manual paths leaves
		/// one entry.
		/// </summary>
		public void AddNonConsumable(NonConsumableLevelBoostType boost)
		{
			if (m_choosedBoost.Contains(boost)) return;

			m_choosedBoost.Add(boost);
		}

		private void RemoveNonConsumable(NonConsumableLevelBoostType boost) =>
			m_choosedBoost.Remove(boost);

		/// <summary>
		/// Slots 0 to 3 are checked first. An active ad burst selects its boost directly. A
		/// preselected boost that is ad-granted or unlimited is removed from the caller's list so
		/// the final loop does not charge-preview it again. What remains goes through SelectBoost.
		/// </summary>
		private void SetSelectedBoosters(List<NonConsumableLevelBoostType> selectedBoosters)
		{
			for(int i = 0; i < 4; i++)
			{
				if(IsAdsBoostEnable(i))
				{
					SelectAdsBoost((NonConsumableLevelBoostType)i);

					if (selectedBoosters != null && selectedBoosters.Contains((NonConsumableLevelBoostType)i))
					{
						selectedBoosters.Remove((NonConsumableLevelBoostType)i);

						continue;
					}
				}
				if(IsBoosterUnlimited((NonConsumableLevelBoostType)i))
				{
					if (selectedBoosters != null && selectedBoosters.Contains((NonConsumableLevelBoostType)i))
					{
						selectedBoosters.Remove((NonConsumableLevelBoostType)i);

						continue;
					}
				}

			}

			if (selectedBoosters == null)
			{
				return;
			}

			foreach(var boost in selectedBoosters)
			{
				SelectBoost(boost);
			}
		}

		/// <summary>
		/// Outside a tutorial, a booster whose tutorial state is not above zero cannot be selected.
		/// With stored charges it is highlighted and the counter shows one less, for example 3
		/// shows 2. If it is unlimited it is added silently. Otherwise the window closes and the
		/// purchase hook runs.
		/// </summary>
		protected void SelectBoost(NonConsumableLevelBoostType type)
		{
			if (!Singleton<ApplicationContainer>.Instance.TutorialController.IsActive)
			{
				if (!HasFinishedBoosterTutorial(type))
				{
					return;
				}
			}

			if (m_dataBaseHolder.Profiles.GetBoostCount(type) >= 1)
			{
				m_viewModelBase.BoostHighliteImage[(int)type].gameObject.SetActive(true);
				m_viewModelBase.BoostCounterText[(int)type].text = (m_dataBaseHolder.Profiles.GetBoostCount(type) - 1).ToString();
				AddNonConsumable(type);
			}
			else if(IsBoosterUnlimited(type))
			{
				AddNonConsumable(type);
				return;
			}
			else
			{
				m_eventHolder.OnWindowCloseNew(m_viewModelBase.ThisWindow, true);
				TriggerNonConsumableBoosterWindow(type);
			}
		}

		/// <summary>
		/// Base hook: when something is chosen, the list is rebuilt to keep only boosters that are
		/// not currently unlimited.
		/// </summary>
		protected virtual void TriggerNonConsumableBoosterWindow(NonConsumableLevelBoostType type)
		{
			if (m_choosedBoost.Count <= 0)
			{
				return;
			}
			
			var removedItems = new List<NonConsumableLevelBoostType>();
			for (var i = 0; i < m_choosedBoost.Count; i++)
			{
				if (!IsBoosterUnlimited(m_choosedBoost[i]))
				{
					removedItems.Add(m_choosedBoost[i]);
				}
			}
			
			m_choosedBoost.Clear();
			m_choosedBoost.AddRange(removedItems);
		}

		/// <summary>
		/// A booster's tutorial counts as finished when its stored state value is above zero.
		/// Unknown types count as not finished.
		/// </summary>
		private bool HasFinishedBoosterTutorial(NonConsumableLevelBoostType type)
		{
			switch (type)
			{
				case NonConsumableLevelBoostType.AddTime:
					return m_dataBaseHolder.GameState.GetStateIntValue(m_globalConst.TUTORIAL_KEY_ADDTIME) > 0;
				case NonConsumableLevelBoostType.Magnet:
					return m_dataBaseHolder.GameState.GetStateIntValue(m_globalConst.TUTORIAL_KEY_MAGNET) > 0;
				case NonConsumableLevelBoostType.TrippleWildcard:
					return m_dataBaseHolder.GameState.GetStateIntValue(m_globalConst.TUTORIAL_KEY_TRIPPLEWILD) > 0;
				case NonConsumableLevelBoostType.DoubleScore:
					return m_dataBaseHolder.GameState.GetStateIntValue(m_globalConst.TUTORIAL_KEY_DOUBLESCORE) > 0;
				default:
					return false;
			}
		}

		/// <summary>
		/// Highlights the ad-granted boost (its image may be missing) and previews one charge less,
		/// the same display as a paid selection.
		/// </summary>
		private void SelectAdsBoost(NonConsumableLevelBoostType type)
		{
			var boostHightlitedImage = m_viewModelBase.BoostHighliteImage[(int)type];
			if (boostHightlitedImage != null)
			{
				boostHightlitedImage.gameObject.SetActive(true);
			}
			m_viewModelBase.BoostCounterText[(int)type].text = (m_dataBaseHolder.Profiles.GetBoostCount(type) - 1).ToString();
			AddNonConsumable(type);
		}

		/// <summary>
		/// Puts back the full stored count that SelectBoost displayed as one less, then clears the
		/// highlight and the choice.
		/// </summary>
		private void DeselectBoost(NonConsumableLevelBoostType type)
		{
			m_viewModelBase.BoostCounterText[(int)type].text = m_dataBaseHolder.Profiles.GetBoostCount(type).ToString();
			m_viewModelBase.BoostHighliteImage[(int)type].gameObject.SetActive(false);
			RemoveNonConsumable(type);
		}

		/// <summary>
		/// All unlimited panels start hidden. CheckForUnlimitedBoosters shows the ones that are
		/// active.
		/// </summary>
		private void InitializeUnlimitedBoosterPanels()
		{
			foreach(var model in m_viewModelBase.UnlimitedBoosterViewModels)
			{
				model.BoosterPanelObject.SetActive(false);
			}
		}

		/// <summary>
		/// Works out the booster type from the model's interface; other model types are ignored.
		/// EndTime is passed as the remaining-time value, which is shown as an interval.
		/// </summary>
		public void CheckForUnlimitedBoosters(IUnlimPreLevelBoostModel typPreLevel)
		{
			NonConsumableLevelBoostType boostType = NonConsumableLevelBoostType.TrippleWildcard;
			switch (typPreLevel)
			{
				case IUnlimWildCard unlimWildCard:
					boostType = NonConsumableLevelBoostType.TrippleWildcard;
					break;
				case IUnlimDoubleScore unlimDoubleScore:
					boostType = NonConsumableLevelBoostType.DoubleScore;
					break;
				case IUnlimAddTime unlimAddTime:
					boostType = NonConsumableLevelBoostType.AddTime;
					break;
				case IUnlimMagnet unlimMagnetd:
					boostType = NonConsumableLevelBoostType.Magnet;
					break;
				default:
					return;
			}
			SetCurrentUnlimitedModel(typPreLevel.IsEnable, boostType, typPreLevel.EndTime);
		}

		/// <summary>
		/// A type with no matching view model is ignored. The panel is shown and the counter hidden
		/// only when the booster is enabled with time above zero; otherwise the booster is dropped
		/// from the choice. When active, the timer text uses the whole seconds of timeLeft, so 90.7
		/// shows as 90.
		/// </summary>
		private void SetCurrentUnlimitedModel(bool isEnabled, NonConsumableLevelBoostType type, double timeLeft)
		{
			var model = m_viewModelBase.UnlimitedBoosterViewModels.Find(it => it.BoosterType == type);
			if (model is null)
			{
				return;
			}

			bool enablePanel = isEnabled && timeLeft > 0;

			model.BoosterPanelObject.SetActive(enablePanel);
			model.BoosterCounterObject.SetActive(!enablePanel);
			
			if (timeLeft <= 0)
			{
				model.IsCurrentlyActive = false;
				RemoveNonConsumable(model.BoosterType);
			}

			if (enablePanel is false)
			{
				RemoveNonConsumable(model.BoosterType);
			}
			
			if (enablePanel is false)
			{
				return;
			}

			AddNonConsumable(model.BoosterType);
			model.IsCurrentlyActive = true;
			model.BoosterTimerText.text = Fmt.FmtInterval((int)timeLeft, false, true);
		}
		
		/// <summary>
		/// False when the view has no unlimited panel for this type. For the four known types the
		/// unlimited boost hub decides. Any other value falls back to the panel's active flag.
		/// </summary>
		private bool IsBoosterUnlimited(NonConsumableLevelBoostType currentType)
		{
			var model = m_viewModelBase.UnlimitedBoosterViewModels.Find(it => it.BoosterType == currentType);
			if (model is null)
			{
				return false;
			}
			
			switch (currentType)
			{
				case NonConsumableLevelBoostType.Magnet:
					return m_unlimBoostHub.IsEnaleBoost<IUnlimMagnet>();
				case NonConsumableLevelBoostType.AddTime:
					return m_unlimBoostHub.IsEnaleBoost<IUnlimAddTime>();
				case NonConsumableLevelBoostType.DoubleScore:
					return m_unlimBoostHub.IsEnaleBoost<IUnlimDoubleScore>();
				case NonConsumableLevelBoostType.TrippleWildcard:
					return m_unlimBoostHub.IsEnaleBoost<IUnlimWildCard>();
				default:
					return model.IsCurrentlyActive;
			}
		}

		/// <summary>
		/// Moves the scripted tutorials forward. At step 0 the game-start tutorial completes and
		/// the first-level tutorial starts at step 1. At step 1 of the first-level tutorial only
		/// Play stays usable. Otherwise, when energy allows, a booster tutorial starts on its
		/// tutorial level.
		/// </summary>
		public void ShowTutorial()
		{
			if (Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialName == m_globalConst.TUTORIAL_KEY_GAMESTART)
			{
				if (Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialStepIndex == 0)
				{
					m_eventHolder.TutorialTriggered(TutorialTriggerType.Complete, m_globalConst.TUTORIAL_KEY_GAMESTART, 0);
					m_eventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConst.TUTORIAL_KEY_FIRSTLEVEL, 1);
				}
			}
			else if(Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialName == m_globalConst.TUTORIAL_KEY_FIRSTLEVEL)
			{
				if (Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialStepIndex == 0)
				{
					m_eventHolder.TutorialTriggered(TutorialTriggerType.NextStep, m_globalConst.TUTORIAL_KEY_FIRSTLEVEL, 0);
				}
				else if(Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialStepIndex == 1)
				{
					m_eventHolder.TutorialHighliteObjectsUI(new List<Transform> { m_viewModelBase.PlayButtonCentral.transform});
					m_viewModelBase.CloseButton.interactable = false;
					m_viewModelBase.CrystalsButton.interactable = false;
					m_viewModelBase.EnergyButton.interactable = false;
					m_viewModelBase.EnergyShopButton.interactable = false;

					for (int i = 0; i < m_viewModelBase.BoostButtons.Count; i++)
					{
						m_viewModelBase.BoostButtons[i].interactable = false;
					}
				}
			}
			else if(Singleton<ApplicationContainer>.Instance.EnergyController.CanLoadLevel)
			{
				if (m_levelNumber == m_globalConst.TUTOR_NCBOOST_LEVEL[NonConsumableLevelBoostType.AddTime] && m_dataBaseHolder.GameState.GetStateIntValue(m_globalConst.TUTORIAL_KEY_ADDTIME) == 0)
				{
					if(m_choosedBoost.Contains(NonConsumableLevelBoostType.AddTime))	
					{
						DeselectBoost(NonConsumableLevelBoostType.AddTime);
					}
					m_eventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConst.TUTORIAL_KEY_ADDTIME);
					m_viewModelBase.BoostButtons[0].interactable = true;
					m_viewModelBase.BoostImages[0].material = m_viewModelBase.MainModeImages[0].material;
					m_viewModelBase.BoostButtons[0].image.material = m_viewModelBase.MainModeImages[0].material;
					m_viewModelBase.BoosterCounters[0].material = null;
					m_viewModelBase.BoostCounterText[0].fontMaterial = m_viewModelBase.GreenTextColorMaterial;
					m_viewModelBase.BoostCounterText[0].transform.parent.gameObject.SetActive(true);
					m_eventHolder.TutorialHighliteObjectsUI(new List<Transform> { m_viewModelBase.BoostButtons[ADD_TIME_INDEX].transform });
				}
				else if (m_levelNumber == m_globalConst.TUTOR_NCBOOST_LEVEL[NonConsumableLevelBoostType.Magnet] && m_dataBaseHolder.GameState.GetStateIntValue(m_globalConst.TUTORIAL_KEY_MAGNET) == 0)
				{
					if (m_choosedBoost.Contains(NonConsumableLevelBoostType.Magnet))
					{
						DeselectBoost(NonConsumableLevelBoostType.Magnet);
					}
					m_eventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConst.TUTORIAL_KEY_MAGNET);
					m_viewModelBase.BoostButtons[MAGNET_INDEX].interactable = true;
					m_viewModelBase.BoostImages[MAGNET_INDEX].material = m_viewModelBase.MainModeImages[0].material;
					m_viewModelBase.BoostButtons[MAGNET_INDEX].image.material = m_viewModelBase.MainModeImages[0].material;
					m_viewModelBase.BoosterCounters[MAGNET_INDEX].material = null;
					m_viewModelBase.BoostCounterText[MAGNET_INDEX].fontMaterial = m_viewModelBase.GreenTextColorMaterial;
					m_viewModelBase.BoostCounterText[MAGNET_INDEX].transform.parent.gameObject.SetActive(true);
					m_eventHolder.TutorialHighliteObjectsUI(new List<Transform> { m_viewModelBase.BoostButtons[MAGNET_INDEX].transform });
				}
				else if (m_levelNumber == m_globalConst.TUTOR_NCBOOST_LEVEL[NonConsumableLevelBoostType.TrippleWildcard] && m_dataBaseHolder.GameState.GetStateIntValue(m_globalConst.TUTORIAL_KEY_TRIPPLEWILD) == 0)
				{
					if (m_choosedBoost.Contains(NonConsumableLevelBoostType.TrippleWildcard))
					{
						DeselectBoost(NonConsumableLevelBoostType.TrippleWildcard);
					}
					m_eventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConst.TUTORIAL_KEY_TRIPPLEWILD);
					m_viewModelBase.BoostButtons[TRIPPLE_WILD_INDEX].interactable = true;
					m_viewModelBase.BoostImages[TRIPPLE_WILD_INDEX].material = m_viewModelBase.MainModeImages[0].material;
					m_viewModelBase.BoostButtons[TRIPPLE_WILD_INDEX].image.material = m_viewModelBase.MainModeImages[0].material;
					m_viewModelBase.BoosterCounters[TRIPPLE_WILD_INDEX].material = null;
					m_viewModelBase.BoostCounterText[TRIPPLE_WILD_INDEX].fontMaterial = m_viewModelBase.GreenTextColorMaterial;
					m_viewModelBase.BoostCounterText[TRIPPLE_WILD_INDEX].transform.parent.gameObject.SetActive(true);
					m_eventHolder.TutorialHighliteObjectsUI(new List<Transform> { m_viewModelBase.BoostButtons[TRIPPLE_WILD_INDEX].transform });
				}
				else if (m_levelNumber == m_globalConst.TUTOR_NCBOOST_LEVEL[NonConsumableLevelBoostType.DoubleScore] && m_dataBaseHolder.GameState.GetStateIntValue(m_globalConst.TUTORIAL_KEY_DOUBLESCORE) == 0)
				{
					m_eventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConst.TUTORIAL_KEY_DOUBLESCORE);
					m_viewModelBase.BoostImages[DOUBLE_SCORE_INDEX].material = m_viewModelBase.MainModeImages[0].material;
					m_viewModelBase.BoostButtons[DOUBLE_SCORE_INDEX].image.material = m_viewModelBase.MainModeImages[0].material;
					m_viewModelBase.BoosterCounters[DOUBLE_SCORE_INDEX].material = null;
					m_viewModelBase.BoostCounterText[DOUBLE_SCORE_INDEX].fontMaterial = m_viewModelBase.GreenTextColorMaterial;
					m_viewModelBase.BoostCounterText[DOUBLE_SCORE_INDEX].transform.parent.gameObject.SetActive(true);
					m_eventHolder.TutorialHighliteObjectsUI(new List<Transform> { m_viewModelBase.BoostButtons[DOUBLE_SCORE_INDEX].transform });
				}
			}
		}

		/// <summary>
		/// Reacts to tutorial steps switching on or off. Game-start step 1 locks and greys the
		/// window and writes a fixed energy text; when that step turns off, the window closes.
		/// Booster and max-combo steps lock the side buttons and the ads button, and step 1
		/// highlights Play. Turning these steps off re-enables only Close.
		/// </summary>
		public void SwitchTutorialObjects(string name, int index, bool isActive)
		{
			if(name == m_globalConst.TUTORIAL_KEY_GAMESTART)
			{
				if(index == 1)
				{
					if (isActive)
					{
						m_viewModelBase.EnergyCount.text = "72/72";
						m_viewModelBase.CloseButton.interactable = false;
						m_viewModelBase.CrystalsButton.interactable = false;
						m_viewModelBase.EnergyButton.interactable = false;
						m_viewModelBase.EnergyShopButton.interactable = false;
						m_viewModelBase.CloseButton.image.material = Singleton<ApplicationContainer>.Instance.UIController.BWMaterial;
						m_viewModelBase.PlayButtonCentral.image.material = Singleton<ApplicationContainer>.Instance.UIController.BWMaterial;
						m_viewModelBase.CrystalsButton.gameObject.SetActive(false);

						for(int i = 0; i < m_viewModelBase.BoostButtons.Count; i++)
						{
							m_viewModelBase.BoostButtons[i].interactable = false;
						}
					}
					else
					{
						CloseWindow();
					}
				}
			}
			else if(name == m_globalConst.TUTORIAL_KEY_FIRSTLEVEL)
			{
				if(index == 1 )
				{
					if (isActive)
					{
						m_viewModelBase.CloseButton.interactable = false;
						m_viewModelBase.CrystalsButton.interactable = false;
						m_viewModelBase.EnergyButton.interactable = false;
						m_viewModelBase.EnergyShopButton.interactable = false;
						m_viewModelBase.CrystalsButton.gameObject.SetActive(false);
					}
				}
			}
			else if(name == m_globalConst.TUTORIAL_KEY_MAXCOMBO ||
					name == m_globalConst.TUTORIAL_KEY_TRIPPLEWILD||
					name == m_globalConst.TUTORIAL_KEY_DOUBLESCORE ||
					name == m_globalConst.TUTORIAL_KEY_MAGNET ||
					name == m_globalConst.TUTORIAL_KEY_ADDTIME)
			{
				if (isActive)
				{
					m_viewModelBase.CloseButton.interactable = false;
					m_viewModelBase.CrystalsButton.interactable = false;
					m_viewModelBase.EnergyButton.interactable = false;
					m_viewModelBase.EnergyShopButton.interactable = false;
					m_viewModelBase.LevelPreviewBoosters.DisableButtonADS(false);
	
					if (index == 1)
						m_eventHolder.TutorialHighliteObjectsUI(new List<Transform> { m_viewModelBase.PlayButtonCentral.transform });
				}
				else
				{
					m_viewModelBase.CloseButton.interactable = true;
				}
			}
		}

		/// <summary>
		/// Locks the window, then runs the animation on the window's MonoBehaviour for 1 second,
		/// from current energy down to energy minus the level price. The coroutine belongs to that
		/// window, so if its object deactivates first, onFinish does not run.
		/// </summary>
		public void DoEnergyBarAnimation(Action onFinish, Button button)
		{
			SetInteractable(false);

			m_viewModelBase.ThisWindow.StartCoroutine(
				EnergyDecreaceAnimation(
					m_viewModelBase.EnergyFill,
					m_viewModelBase.RightEnergySide,
					m_viewModelBase.EnergyBarRect,
					m_viewModelBase.EnergyCount,
					Singleton<ApplicationContainer>.Instance.EnergyController.EnergyCount,
					Singleton<ApplicationContainer>.Instance.EnergyController.EnergyCount - Singleton<ApplicationContainer>.Instance.EnergyController.LevelPrice,
					m_viewModelBase.EnergyIcon.transform.position,
					button.transform.position, 1,
					onFinish));
		}

		/// <summary>
		/// Waits for the count text fade helper (arguments 1 and 0.4), then each frame eases the
		/// shown value toward finishValue, scales the bar width, and pulses the text and fill while
		/// three copies of the energy icon fly toward the button. The copies are destroyed before
		/// onFinish.
		/// </summary>
		public IEnumerator EnergyDecreaceAnimation(Image image,
			Image rightEnergySide,
			RectTransform energyRect,
			TextMeshProUGUI counter,
			float startValue,
			float finishValue,
			Vector3 startPosition,
			Vector3 finishPosition,
			float duration,
			Action onFinish)
		{
			yield return Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.Fade(
				m_viewModelBase.EnergyCount,
				1,
				0.4f);
			
			float movingTime = 0;
			Image icon1 = UnityEngine.Object.Instantiate(m_viewModelBase.EnergyIcon, m_viewModelBase.EnergyIcon.gameObject.transform.parent);
			Image icon2 = UnityEngine.Object.Instantiate(m_viewModelBase.EnergyIcon, m_viewModelBase.EnergyIcon.gameObject.transform.parent);
			Image icon3 = UnityEngine.Object.Instantiate(m_viewModelBase.EnergyIcon, m_viewModelBase.EnergyIcon.gameObject.transform.parent);

			// t runs from 0 to about 1. The value follows the Sinus curve: with start 60, finish
			// 54 and MaxEnergy 100, t = 0.5 gives v = 57, a width of 0.57 of the full bar and the
			// text "57/100".
			while (movingTime <= duration)
			{
				float t = movingTime / duration;
				float v = Mathf.Lerp(startValue, finishValue, Sinus(t));

				float f = Mathf.Min((float)((v) / (Singleton<ApplicationContainer>.Instance.EnergyController.MaxEnergy)), 1);

				energyRect.sizeDelta = new Vector2(m_globalConst.GLOBAL_ENERGY_BAR_WIDTH * f, energyRect.sizeDelta.y);
				counter.text = string.Format("{0}/{1}", (Mathf.Round(v)).ToString(), Singleton<ApplicationContainer>.Instance.EnergyController.MaxEnergy);

				// The pulsation completes three cycles over t, so the text grows up to 1.3x and
				// the fill dims to 0.8 three times, ending back at rest.
				var sinusPulsation = SinusPulsation(t);

				counter.transform.localScale = Vector3.one + Vector3.one * 0.3f * sinusPulsation;
				image.color = (Vector4.one - Vector4.one * 0.2f * sinusPulsation);
				rightEnergySide.color = (Vector4.one - Vector4.one * 0.2f * sinusPulsation);

				// In the first half the icons travel at 1.2, 1.0 and 0.8 of t, spread around the
				// middle one; at t = 0.5 they sit at 0.6, 0.5 and 0.4. The second-half formulas
				// continue from those points and all meet at 1.0 when t = 1, while alpha sqrt(2(1
				// - t)) fades from 1 to 0.
				if (movingTime <= duration / 2)
				{
					icon1.transform.position = Vector3.Lerp(startPosition, finishPosition, 1.2f*t);
					icon2.transform.position = Vector3.Lerp(startPosition, finishPosition, t);
					icon3.transform.position = Vector3.Lerp(startPosition, finishPosition, 0.8f*t);
				}
				else
				{
					icon1.transform.position = Vector3.Lerp(startPosition, finishPosition, 0.8f * t + 0.2f);
					icon1.color = new Vector4(1, 1, 1, Mathf.Sqrt(-2 * (t - 1)));

					icon2.transform.position = Vector3.Lerp(startPosition, finishPosition, t);
					icon2.color = new Vector4(1, 1, 1, Mathf.Sqrt(-2 * (t - 1)));

					icon3.transform.position = Vector3.Lerp(startPosition, finishPosition, 1.2f*t-0.2f);
					icon3.color = new Vector4(1, 1, 1, Mathf.Sqrt(-2 * (t - 1)));
				}

				movingTime += Time.deltaTime;
				yield return null;
			}

			UnityEngine.Object.Destroy(icon1.gameObject);
			UnityEngine.Object.Destroy(icon2.gameObject);
			UnityEngine.Object.Destroy(icon3.gameObject);

			onFinish?.Invoke();
		}

		/// <summary>
		/// Half-cosine ease from 0 to 1: t = 0 gives 0, t = 0.5 gives 0.5 and t = 1 gives 1, with
		/// slow ends.
		/// </summary>
		private float Sinus(float t)
		{
			return (Mathf.Cos(t * Mathf.PI - Mathf.PI) + 1) / 2;
		}

		private float SinusScale(float t)
		{
			return (Mathf.Cos(t * 2 * Mathf.PI - Mathf.PI) + 1) / 2;
		}

		/// <summary>
		/// Runs from 0 to 1 and back three times as t goes from 0 to 1, peaking at t = 1/6, 1/2 and
		/// 5/6.
		/// </summary>
		private float SinusPulsation(float t)
		{
			return (Mathf.Cos(t * 6 *Mathf.PI - Mathf.PI) + 1) / 2;
		}
	}
}
