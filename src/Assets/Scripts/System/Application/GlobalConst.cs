/*
 * Gathers the game's fixed values in one object: prefab path strings exposed as get-only
 * properties, string keys for stored flags and counters, balance numbers for the match-three,
 * memory and pipeline levels, shop and offer prices, and seasonal date windows. No member does any
 * work beyond its field initializer, so the only ordering is C# initialization: each time a
 * GlobalConst is constructed, its fields are filled top to bottom, including the new lists,
 * dictionaries, vectors and StreamingAssets path strings. Many groups are tied by plain
 * arithmetic, such as 12 levels per chapter, 6 chapters per location and cumulative season level
 * counts, so changing one number usually means checking its neighbours. Every member belongs to an
 * instance, and readonly fixes only the field reference, so callers can still edit the lists and
 * dictionaries. The camera tuning fields and two debug offer timers are not readonly at all.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.Purchasing;

namespace Assets.Scripts.System.Application
{
	/// <summary>
	/// Nothing here is const or static, so callers need an instance to read any value, and two
	/// instances never share their collections. Because every collection is allocated in an
	/// initializer, building this class is far from free: it creates dozens of lists and
	/// dictionaries, the large price table among them.
	/// </summary>
	public class GlobalConst
	{
		/// <summary>
		/// Код нашего продукта
		/// </summary>
		public readonly string APP_CODE = "wt";

		/// <summary>
		/// Наименование платформы под которую идет компиляция
		/// </summary>
		public readonly string APP_PLATFORM = "standalone";

		/// <summary>
		/// Адрес сервера
		/// </summary>
		public readonly string APP_SERVER_URL = "gameserver.example";

		/// <summary>
		/// Адрес сервера временной папки с даными
		/// </summary>
		public readonly string APP_SERVER_DATA_FOLDER = "data";

		/// <summary>
		/// Имя архива настроек
		/// </summary>
		public readonly string ZIP_ARCHIVE_NAME = "Configs.zip";

		/// <summary>
		/// Prefab paths are exposed as get-only properties, so unlike the public fields they cannot
		/// be reassigned. Each read returns the same interned string literal, so repeated reads
		/// allocate nothing.
		/// </summary>
		public string PlayerTogleObject
		{
			get{ return "Prefabs/UI/UIControls/Player"; }
		}


		/// <summary>
		/// This is one of a set of level prefab paths, one for each mini-game type. The folder
		/// segments, odd spellings included, are part of the lookup text and have to match the
		/// asset folders character for character.
		/// </summary>
		public string LevelHoObject
		{
			get{ return "Prefabs/Application/Levels/Level_ho"; }
		}

		public string LevelMatchThreeObject
		{
			get{ return "Prefabs/Application/Levels/MatchThree/LevelMatchThree"; }
		}

		public string LevelMemoryObject
		{
			get{ return "Prefabs/Application/Levels/Memoty/Level_Memory"; }
		}

		public string LevelPeplineObject
		{
			get{ return "Prefabs/Application/Levels/Pepline/Level_Pepline"; }
		}

		/// <summary>
		/// This is the prefab path for the on-screen hint marker. It is separate from
		/// CIRCLEHINT_DURATION, which sets how long that hint is shown.
		/// </summary>
		public string HintObject
		{
			get{ return "Prefabs/UI/UIControls/HintCirckle_1"; }
		}

		/// <summary>
		/// There are two main-menu prefabs, a regular one and a NewYear variant with the same
		/// folder and a different asset name. Nothing in this class decides which one is shown.
		/// </summary>
		public string UIMainMenyPath
		{
			get{ return "Prefabs/UI/Panels/MainMenu"; }
		}

		public string UIMainMenyNYPath
		{
			get{ return "Prefabs/UI/Panels/MainMenuNewYear"; }
		}

		/// <summary>
		/// This splash panel prefab is separate from SPLASH_FOLDER_NAME and SPLASH_SHOW_INTERVAL,
		/// which name the folder of splash images and how long each image is shown.
		/// </summary>
		public string UISplashScreenPath
		{
			get{ return "Prefabs/UI/Panels/Expanded/SplashScreen"; }
		}

		/// <summary>
		/// Window prefabs live under Windows/Expanded and panels under Panels or Panels/Expanded.
		/// Moving a prefab between these folders means editing its string here, because the path
		/// text is the only link.
		/// </summary>
		public string UIOptionsPath
		{
			get{ return "Prefabs/UI/Windows/Expanded/OptionsSettings"; }
		}

		public string UIFlowerPowerMain_WindowPath
		{
			get{ return "Prefabs/UI/Windows/Expanded/FlowerPowerMain_Window"; }
		}

		public string UIFlowerPowerHelp_WindowPath
		{
			get{ return "Prefabs/UI/Windows/Expanded/FlowerPowerHelp_Window"; }
		}

		public string UIGoodiesBagMain_WindowPath
		{
			get{ return "Prefabs/UI/Windows/Expanded/GoodiesBagMain_Window"; }
		}

		public string UIBagsGoodiesHelp_WindowPath
		{
			get{ return "Prefabs/UI/Windows/Expanded/BagsGoodiesHelp_Window"; }
		}

		public string UIChoosAvatarWindowPath
		{
			get{ return "Prefabs/UI/Windows/Expanded/ChooseAvatarWindow"; }
		}

		public string UIExtraEnergyMessageWindowPath
		{
			get{ return "Prefabs/UI/Windows/Expanded/ExtraEnergyMessage"; }
		}

		public string UIFaceBoockSyncWindowPath
		{
			get{ return "Prefabs/UI/Windows/Expanded/FaceBookSyncWindow"; }
		}

		public string UIFaceBookAttentionWindowWindowPath
		{
			get{ return "Prefabs/UI/Windows/Expanded/FaceBookAttentionWindow"; }
		}

		public string UIFacebookOverrideSyncWindowPath
		{
			get{ return "Prefabs/UI/Windows/Expanded/FaceBookOverrideSyncWindow"; }
		}

		public string UIOptionsProfilePath
		{
			get{ return "Prefabs/UI/Windows/Expanded/OptionsProfile"; }
		}

		public string UIYesNoDialogWindowPath
		{
			get{ return "Prefabs/UI/Windows/Expanded/YesNoDialog"; }
		}

		public string UIYMessageWindowWindowPath
		{
			get{ return "Prefabs/UI/Windows/Expanded/MessageWindow"; }
		}

		public string UIYStarbuildingEndsWindowWindowPath
		{
			get{ return "Prefabs/UI/Windows/Expanded/StarbuildingEndsWindow"; }
		}

		/// <summary>
		/// There are two in-game panel prefabs, an expanded one and a Standalone one in the plain
		/// Panels folder. APP_PLATFORM is set to "standalone", but this class does not itself
		/// connect that value to this choice.
		/// </summary>
		public string UISIngamePanelPath
		{
			get{ return "Prefabs/UI/Panels/Expanded/IngamePanel"; }
		}

		public string UISIngamePanelStandelonPath
		{
			get{ return "Prefabs/UI/Panels/IngamePanelStandalone"; }
		}

		public string UIMirrorsHallWhitchPath
		{
			get{ return "Prefabs/UI/Panels/MirrorHallWhitch"; }
		}

		public string UICreditsPath
		{
			get{ return "Prefabs/UI/Panels/Credits"; }
		}

		/// <summary>
		/// Unlike the windows and panels, this path points into the Elements folder, which holds a
		/// reusable avatar preset element.
		/// </summary>
		public string UIAvatarButtonPatch
		{
			get{ return "Prefabs/UI/Elements/Expanded/ProfileAvatarPreset"; }
		}

		public string UIScreenHistoryPath
		{
			get{ return "Prefabs/UI/Panels/Expanded/ScreenHistory"; }
		}

		public string UILoadingScreenPath
		{
			get{ return "Prefabs/UI/Panels/Expanded/LoadingScreen"; }
		}

		public string UILoadingSwipeVisualsPath
		{
			get{ return "Prefabs/UI/Panels/Expanded/SwipeVisualsPanel"; }
		}

		public string UIPaywallPath
		{
			get{ return "Prefabs/UI/Panels/Paywall"; }
		}

		public string UISPuzzleLoadingPath
		{
			get{ return "Prefabs/UI/Panels/Expanded/PuzzleLoadingPanel"; }
		}

		public string UISMapFromPuzzleLoadingPath
		{
			get{ return "Prefabs/UI/Panels/Expanded/MapFromPuzzleLoadingPanel"; }
		}

		/// <summary>
		/// The path ends in "Map_" and so names no asset on its own. Callers have to append a
		/// suffix to reach an actual map chapter prefab.
		/// </summary>
		public string MapChapterPath
		{
			get{ return "Prefabs/Application/Levels/Map/Map_"; }
		}


		/// <summary>
		/// Match-three effect prefabs sit under Prefabs/Match3, and some of them use subfolders for
		/// families of related effects.
		/// </summary>
		public string BombExplosionPath 
		{
			get{ return "Prefabs/Match3/bomb_explosion"; }
		}

		/// <summary>
		/// Like MapChapterPath, this ends in an underscore and needs a suffix appended before it
		/// names a single bomb idle prefab.
		/// </summary>
		public string BombIdlePath 
		{
			get{ return "Prefabs/Match3/bombs_idle/bomb_idle_"; }
		}

		public string GrassDestroyAnnimPath 
		{
			get{ return "Prefabs/Match3/grass_leaves_destroy"; }
		}

		public string HammerHighLightPath
		{
			get{ return "Prefabs/Match3/hammerHighlight"; }
		}

		/// <summary>
		/// The six chip-destroy paths cover white, blue, red, green, purple and yellow. That is the
		/// same six colours, in the same order, as the balloon types listed in
		/// MATCHTHREE_BALLOONS_TYPES.
		/// </summary>
		public string ChipDestroyWhitPath
		{
			get{ return "Prefabs/Match3/chips_destroy/chip_white_destroy"; }
		}

		public string ChipDestroyBluePath
		{
			get{ return "Prefabs/Match3/chips_destroy/chip_blue_destroy"; }
		}

		public string ChipDestroyRedPath
		{
			get{ return "Prefabs/Match3/chips_destroy/chip_red_destroy"; }
		}

		public string ChipDestroyGreenPath
		{
			get{ return "Prefabs/Match3/chips_destroy/chip_green_destroy"; }
		}

		public string ChipDestroyPurplePath
		{
			get{ return "Prefabs/Match3/chips_destroy/chip_purple_destroy"; }
		}

		public string ChipDestroyYellowPath
		{
			get{ return "Prefabs/Match3/chips_destroy/chip_yellow_destroy"; }
		}

		/// <summary>
		/// The carton box has three destroy-animation prefabs, numbered 01 to 03. The numbering is
		/// zero-padded, while the field names use plain 1 to 3.
		/// </summary>
		public string CartonBox_1_DestroyAnimPath
		{
			get{ return "Prefabs/Match3/cartonBox/CartonBoxDestroy_01"; }
		}

		public string CartonBox_2_DestroyAnimPath
		{
			get{ return "Prefabs/Match3/cartonBox/CartonBoxDestroy_02"; }
		}

		public string CartonBox_3_DestroyAnimPath
		{
			get{ return "Prefabs/Match3/cartonBox/CartonBoxDestroy_03"; }
		}


		/// <summary>
		/// These two chain prefabs, chain_main1 and chain_main2, are separate from
		/// ChainDestroyPath, which points to chains_anim directly in the Match3 folder.
		/// </summary>
		public string Chain_1_DestroyPath
		{
			get{ return "Prefabs/Match3/chains/chain_main1"; }
		}

		public string Chain_2_DestroyPath
		{
			get{ return "Prefabs/Match3/chains/chain_main2"; }
		}

		public string FreekDestroyAnimPath
		{
			get{ return "Prefabs/Match3/freak_destroy_anim_prefab"; }
		}

		public string ChainDestroyPath
		{
			get{ return "Prefabs/Match3/chains_anim"; }
		}

		public string IceDestroyPath
		{
			get{ return "Prefabs/Match3/ice_destroy_anim"; }
		}

		public string SlimeDestroyAnimPath
		{
			get{ return "Prefabs/Match3/SlimeDestroyAnim"; }
		}

		/// <summary>
		/// The rainbow effect prefabs all share the RainbowAnimations subfolder. Separate entries
		/// cover the idle start, the steady idle, the comet flight, the show animation and the
		/// two-rainbow explosion and boom.
		/// </summary>
		public string RainbowIdleStartPath 
		{
			get{ return "Prefabs/Match3/RainbowAnimations/rainbow_idle_start"; }
		}

		public string CometaFlyScalePath
		{
			get{ return "Prefabs/Match3/RainbowAnimations/cometa_fly_scale"; }
		}

		public string TwoRainbowExploidPath
		{
			get{ return "Prefabs/Match3/RainbowAnimations/2rainbows_exploson"; }
		}

		public string TwoRainbowBoomPath 
		{
			get{ return "Prefabs/Match3/RainbowAnimations/2rainbows_boom"; }
		}

		public string RainbowIdlePath 
		{
			get{ return "Prefabs/Match3/RainbowAnimations/rainbow_idle"; }
		}

		public string RainbowShowAnimPath
		{
			get{ return "Prefabs/Match3/RainbowAnimations/RainbowShowAnim"; }
		}

		/// <summary>
		/// The hammer prefab goes with HammerHighLightPath, MATCHTHREE_LEVEL_FOR_HAMMER_ACTIVE and
		/// MATCHTHREE_HAMMER_CURSOR_HOT_SPOT elsewhere in this class.
		/// </summary>
		public string HammerPath
		{
			get{ return "Prefabs/Match3/hammer"; }
		}

		public string BoxDestroyAnimPath
		{
			get{ return "Prefabs/Match3/box_destroy_anim"; }
		}

		public string BoxOpenEmptyAnimPath
		{
			get{ return "Prefabs/Match3/box_Open_empty"; }
		}

		public string BoxOpenFeatherAnimPath
		{
			get{ return "Prefabs/Match3/box_Open_feather"; }
		}

		public string DarknessDestroyAnimPath 
		{
			get{ return "Prefabs/Match3/DarknessDestroyAnim"; }
		}

		public string OreDestroyAnimPath 
		{
			get{ return "Prefabs/Match3/OreDestroyAnim_BIG"; }
		}

		public string BombCreatingHighLight 
		{
			get{ return "Prefabs/Match3/bombCreatingHighLight"; }
		}

		/// <summary>
		/// The portal exit and portal enter prefabs share the portals subfolder. They are declared
		/// apart, with the anchor getter between them.
		/// </summary>
		public string PortalExitIdlePath 
		{
			get{ return "Prefabs/Match3/portals/portal_exit"; }
		}

		public string AnchorGetterPath
		{
			get{ return "Prefabs/Match3/anchorGetter/anchorGetterArow"; }
		}

		public string PortalEnterIdlePath 
		{
			get{ return "Prefabs/Match3/portals/portal_enter"; }
		}

		/// <summary>
		/// This is another prefix path ending in an underscore. A suffix has to be appended to
		/// select one balloon idle prefab.
		/// </summary>
		public string BalloonsIdlePath 
		{
			get{ return "Prefabs/Match3/balloonsAnims/Balloon_idle_"; }
		}

		/// <summary>
		/// Both story background paths end in a slash. Callers append a bare asset name straight
		/// after it, with no separator of their own.
		/// </summary>
		public string StoryBeginBackgroundPath
		{
			get{ return "Prefabs/Application/Story_Background_Data/Story_Begin/"; }
		}

		public string StoryEndBackgroundPath
		{
			get{ return "Prefabs/Application/Story_Background_Data/Story_End/"; }
		}

		/// <summary>
		/// This is named like a field constant but is a get-only property, the same as the other
		/// prefab paths above.
		/// </summary>
		public string ENERGY_FLY_PARTICLE_PATH
		{
			get{ return "Prefabs/FX/FlyingTotalscoreObject"; }
		}

		public readonly string PRIVACY_POLICY_URL = "https://publisher.example/privacy.html";

		/// <summary>
		/// All of the string keys below are lookup keys. Renaming a field is harmless, but editing
		/// the text inside the quotes makes any value kept under the old text unreachable through
		/// the new one.
		/// </summary>
		public readonly string KEY_PROFILES = "name_profiles";

		/// <summary>
		/// These are the profile setting keys. Each one is a separate key text, so a new profile
		/// setting needs a new distinct string.
		/// </summary>
		public readonly string PROFILE_SCORE = "profile_score";
		public readonly string PROFILE_AVATAR = "profile_avatar";
		public readonly string PROFILE_MODE = "profile_mode";
		public readonly string PROFILE_MUSIC_VOLUME = "profile_music_volume";
		public readonly string PROFILE_SOUND_VOLUME = "profile_sound_volume";
		public readonly string PROFILE_VS_DIFFICULTY = "profile_vs_difficulty";
		public readonly string PROFILE_IS_FULLSCREEN = "profile_is_fullscreen";
		public readonly string PROFILE_IS_SYSTEMCURSOR = "profile_is_systemcursor";
		public readonly string PROFILE_STATE_KEYS = "profile_state_keys";
		public readonly string LAST_PROFILE_NAME = "last_profile_name";
		public readonly string PROFILE_NAME = "profile_name";
		public readonly string PLAYER_CRISTAL_COUNT = "player_cristal_count";
		public readonly string PLAYER_STRONGBOX_CRYSTAL_COUNT = "player_strongbox_crystal_count";
		public readonly string PLAYER_ERASE_COUNT = "player_erase_count";
		/// <summary>
		/// This is an integer limit placed among the string keys, not a key. It caps the player
		/// count at 5.
		/// </summary>
		public readonly int MAX_PLAYER_COUNT = 5;
		public readonly string PLAYER_CRISTAL_SPEND = "player_cristal_spend";
		public readonly string PLAYER_ENERGY_SPEND = "player_energy_spend";
		public readonly string PLAYER_BOOSTS_SPEND = "player_boosts_spend";
		public readonly string PLAYER_WOF_SPINS_COUNT = "player_wof_spins_count";

		/// <summary>
		/// The hard-mode coefficient is 0.2. Nothing in this class shows what it is multiplied
		/// against.
		/// </summary>
		public readonly float HARD_MOD_COOFICIENT = 0.2f;
		/// <summary>
		/// A value of -1 is outside any zero-based index. Code that reads this default has to test
		/// for it before using it to index an avatar list, or the indexer will throw.
		/// </summary>
		public readonly int DEFAULT_PLAYER_AVATAR_INDEX = -1;

		public readonly string SUMM_SESSIONS_TIME = "summ_sessoins_time";

		public readonly string IS_QUIT_FROM_SB = "isQuitFromSB";

		public readonly string PROFILE_CREATION_TIME = "profile_creation_time";

		public readonly string PROFILE_GOLDEN_AVATAR_FRAME = "profile_avatar_golden_frame";

		/// <summary>
		/// The fallback scenario version is kept as the text "0.0.1", not as a parsed version
		/// number.
		/// </summary>
		public readonly string DEFAULT_SCENARIO_VERSION = "0.0.1";
		/// <summary>
		/// Последняя использованная версия сценария.
		/// </summary>
		public readonly string LAST_USED_SCENARIO_KEY = "last_used_scenario";

		/// <summary>
		/// Key for current history which corresponds to the episode that the user left the game in.
		/// </summary>
		public readonly string CURRENT_HISTORY_KEY = "current_history";

		/// <summary>
		/// The field name and the key text differ. Lookups depend only on the quoted text.
		/// </summary>
		public readonly string CURRENT_LEVEL_COMPLETE_CHAPTER = "current_level_complete_chapter";
		public readonly string PUZZLE_ASSEMBLY_COMPLETE = "current_puzzle_complete_chapter";

		public readonly string PUZZLES = "puzzles";

		public readonly string PUZZLE_PLACED = "puzzle_placed";


		/// <summary>
		/// These are per-level score and loss keys. The last-loss time key that follows is a
		/// separate entry.
		/// </summary>
		public readonly string LEVEL_SCORE = "level_score";
		public readonly string LEVEL_LOSE_COUNT = "level_lose_count";

		public readonly string LEVEL_LAST_LOSE_TIME = "level_last_lose_time";

		public readonly string CHAPTER_FRAGMENT_ACTIVATE = "chapter_fragment_activate";

		// Key for progress type (e.g. free or recent progress).
		public readonly string PROGRESS_TYPE = "progress_type";

		/// <summary>
		/// The star thresholds rise from 0.25 to 0.625 to 1. Measured against
		/// SCORE_FULL_PROGRESSBAR (1.25), they fall at 0.2, 0.5 and 0.8 of the bar's length, which
		/// leaves room on the bar beyond three stars.
		/// </summary>
		public readonly float NEEDE_SCORE_FOR_ONE_STAR = 0.25f;
		public readonly float NEEDE_SCORE_FOR_TWO_STAR = 0.625f;
		public readonly float NEEDE_SCORE_FOR_THREE_STAR = 1f;

		/// <summary>
		/// A full bar is 1.25 on the same scale as the star thresholds, so a score at the
		/// three-star threshold of 1 fills 80% of it.
		/// </summary>
		public readonly float SCORE_FULL_PROGRESSBAR = 1.25f;

		/// <summary>
		/// Индексы левелов на которых должен появляться координариум для перехода на экран истории
		/// </summary>
		public readonly List<int> LEVEL_CHAPTER_NUMBERS_FOR_HISTORY_SCREEN = new List<int>{11,23,35,47,59,71,83,95,107,119,131,143,155,167,179,191,203,215,227,239,251,263,275,287,299,311,323,335,347,359,371,383,395,407,419,431};
		/// <summary>
		/// Индексы левелов на которых автоматом на экран истории должна переходить нужная глава после попдапа епизода
		/// </summary>
		public readonly List<int> LEVEL_NUMBERS_FOR_HISTORY_ON_START_CHAPTER = new List<int>{12,24,36,48,60,72,84,96,108,120,132,156,168,180,192,204,216,228,240,252,264,276,288,300,312,324,336,348,360,372,384,396,408,420,432};
		/// <summary>
		/// Индексы левелов которые должны отсылать идентификаторы на Аналитику
		/// </summary>
		public readonly Dictionary<int,string> EVENT_IDS_FOR_UNLOCK_ANALYTICS = new Dictionary<int, string>{{25,"e46gzq"},{50,"tvrakt"},{75,"a9hk5q"},{100,"ax0b6o"},{125,"8v3m7p"},{150,"kqg0yz"},{175,"t4nx12"},{200,"gh7it1"},{225,"y68usu"},{250,"vlo8ab"},{275,"ijky2q"}};
		/// <summary>
		/// Индексы левелов которые должны отсылать идентификаторы на Adjust
		/// </summary>
		public readonly Dictionary<int,string> LEVEL_NUMBERS_FOR_ADJUST = new Dictionary<int, string>{{1,"d6z08k"},{10,"ciayom"},{25,"wrrp09"},{50,"69jkvz"},{100,"7696xc"},{250,"4ypmrv"},{400,"go6rt1"}};
		/// <summary>
		/// крайние значения полученных карт для передачи на Adjust
		/// </summary>
		public readonly Dictionary<int,string> REWARD_NUMBERS_FOR_ADJUST = new Dictionary<int, string>{{1,"u0tx6f"},{5,"1q603w"},{25,"k6ebqs"},{50,"wp0iw1"}};

		/// <summary>
		/// This key prefix ends in an underscore and gets a level identifier appended to make one
		/// key per level.
		/// </summary>
		public readonly string FIRST_LEVEL_ENTER = "first_level_enter_";

		/// <summary>
		/// This flag key is kept apart from FIRST_ENTER and FIRST_ENTER_DATETIME, which are
		/// declared further down.
		/// </summary>
		public readonly string FIRST_OPEN_TRIGGERED = "first_open_triggered";

		/// <summary>
		/// Ключ для плейристения анимации зеркала-->+
		/// </summary>
		public readonly string PART_MIRROR_PLAYANIM = "mirror_part_anim_";
		/// <summary>
		/// Ключ для анимационного проигрывания одновременно ВСЕХ зеркал-->!!!
		/// </summary>
		public readonly string ALL_MIRROR_ANIM = "all_mirror_anim_";

		//Количество левелов между калюровками
		public readonly int LEVELCOUNT_BY_CHAPTER = 12;

		// SBLocationRepaired_ keys
		public readonly string IS_REPAIRED_SBLOCATION_1 = "SBLocationRepaired_1";
		/// <summary>
		/// The repaired-location keys follow a single pattern, SBLocationRepaired_ followed by the
		/// location number from 1 to 6. Six entries match MAX_AREAS.
		/// </summary>
		public readonly string IS_REPAIRED_SBLOCATION_2 = "SBLocationRepaired_2";
		public readonly string IS_REPAIRED_SBLOCATION_3 = "SBLocationRepaired_3";
		public readonly string IS_REPAIRED_SBLOCATION_4 = "SBLocationRepaired_4";
		public readonly string IS_REPAIRED_SBLOCATION_5 = "SBLocationRepaired_5";
		public readonly string IS_REPAIRED_SBLOCATION_6 = "SBLocationRepaired_6";



		// SBLocationComplete_ keys
		public readonly string IS_COMPLETE_SBLOCATION_1 = "SBLocationComplete_1";
		/// <summary>
		/// Calling string.Format on IS_COMPLETE_SBLOCATION_TEMPLATE with 4 produces exactly the
		/// text of IS_COMPLETE_SBLOCATION_4. The fixed fields and the template therefore read the
		/// same entries, and editing one without the other splits them.
		/// </summary>
		public readonly string IS_COMPLETE_SBLOCATION_2 = "SBLocationComplete_2";
		public readonly string IS_COMPLETE_SBLOCATION_3 = "SBLocationComplete_3";
		public readonly string IS_COMPLETE_SBLOCATION_4 = "SBLocationComplete_4";
		public readonly string IS_COMPLETE_SBLOCATION_5 = "SBLocationComplete_5";
		public readonly string IS_COMPLETE_SBLOCATION_6 = "SBLocationComplete_6";

        /// <summary>
        /// Шаблон для генерации ключа завершения локации по id.
        /// </summary>
        public readonly string IS_COMPLETE_SBLOCATION_TEMPLATE = "SBLocationComplete_{0}";

		// isGiftRewardReady
		public readonly string IS_GIFT_REWARD_READY = "Gift_Reward_Ready";

		/// <summary>
		/// This prefix ends in an underscore so that a chapter identifier can be appended, giving
		/// one crown counter per chapter.
		/// </summary>
		public readonly string COLLECTED_CROWNS_BY_CHAPTER = "Collected_Crowns_by_chapter_";

		// Player session play count
		public readonly string PLAY_COUNT = "play_count";
		/// <summary>
		/// PLAY_COUNT_RESET_HOURS (24) is the interval constant that sits alongside these
		/// play-count keys.
		/// </summary>
		public readonly string PLAY_COUNT_TRIGGERED = "play_count_triggered";

		/// <summary>
		/// The last-play time key is separate from FIRST_ENTER_DATETIME and ADS_LAST_SHOW_DATETIME.
		/// Each one tracks its own moment.
		/// </summary>
		public readonly string LAST_PLAY_DATETIME = "last_play_datetime";

		/// <summary>
		/// This key is distinct from LAST_COMPLETED_LEVEL_INDEX further down, and the two have
		/// different texts.
		/// </summary>
		public readonly string LAST_COMPLETE_LEVEL = "last_complete_level";

		// // // First enter btn click key
		public readonly string FIRST_ENTER_DATETIME = "first_enter_datetime";

		/// <summary>
		/// Флаг инициализации попапа "наполнения энергетических батареечек"
		/// </summary>
		public readonly string ENERGY_POPUP_TRIGGERED = "energy_popup_triggered";

		// // ключ для главы для проигрывания анимации бонуса за главу - сундука
		public readonly string CHAPTER_GIFT_REWARDED = "_data_is_reward_claimed";

		// ///////////// keys for Strongbox /////////////////
		public readonly string STRONGBOX_FIRST_OPEN = "Strongbox_first_opened";
		/// <summary>
		/// These strongbox flags cover the first open, the first shown and the fill-unavailable
		/// states, one key each.
		/// </summary>
		public readonly string STRONGBOX_FIRST_SHOWN = "Strongbox_first_shown";
		public readonly string STRONGBOX_FILL_UNAVAILABLE = "Strongbox_fill_unavailable";

		/// <summary>
		/// "popup_shown_" is itself the start of "popup_shown_once_". A prefix match on
		/// POPUP_SHOWN_PREFIX therefore also catches every key built from POPUP_SHOWN_ONCE_PREFIX.
		/// </summary>
		public readonly string POPUP_SHOWN_PREFIX = "popup_shown_";
		public readonly string POPUP_SHOWN_ONCE_PREFIX = "popup_shown_once_";

		/// <summary>
		/// Season indices start at 1, while the AREA*_INDEX values start at 0. Mixing the two bases
		/// shifts the result by one.
		/// </summary>
		public readonly int FIRST_SEASON_INDEX = 1;
		public readonly int SECOND_SEASON_INDEX = 2;
		public readonly int THIRD_SEASON_INDEX = 3;
		public readonly int FOURTH_SEASON_INDEX = 4;

		/// <summary>
		/// Three stars per level matches the three NEEDE_SCORE_FOR_*_STAR thresholds above.
		/// </summary>
		public readonly int STARS_COUNT_PER_LEVEL = 3;

		/// <summary>
		/// Places are counted from 1 here, so first place is 1, not 0.
		/// </summary>
		public readonly int FIRST_PLACE_INDEX = 1;

		/// <summary>
		/// These scenario names are relative and have no extension. The *_IN_BUILD fields below are
		/// absolute paths that include the .xml extension.
		/// </summary>
		public readonly string NAME_XML_STARBUILDING = "Scenario/starbuilding";
		public readonly string NAME_XML_DIALOGUES = "Scenario/dialogue_scenario";
		public readonly string NAME_XML_AVATARS = "Scenario/avatars_scenario";
		public readonly string NAME_XML_BOT_SETTINGS = "Scenario/bot_settings";
		public readonly string NAME_XML_OFFER_PRESETS = "Scenario/offer_presets";
		public readonly string NAME_XML_DIFFICULTY_SETTINGS = "Scenario/difficulty_settings";
		/// <summary>
		/// UnityEngine.Application.streamingAssetsPath is read once, when this instance is
		/// constructed, and the result is kept as a fixed absolute path string.
		/// </summary>
		public readonly string NAME_XML_POPUP_SETTINGS_IN_BUILD = UnityEngine.Application.streamingAssetsPath + "/Scenario/popup_settings.xml";
		public readonly string NAME_XML_OFFER_SETTINGS_IN_BUILD = UnityEngine.Application.streamingAssetsPath + "/Scenario/offer_settings.xml";
		public readonly string NAME_XML_DOC_BOT_SETTING_IN_BUILD = UnityEngine.Application.streamingAssetsPath + "/Scenario/bot_settings.xml";
		public readonly string NAME_XML_DOC_DIFFICULTY_SETTING_IN_BUILD = UnityEngine.Application.streamingAssetsPath + "/Scenario/difficulty_settings.xml";
		/// <summary>
		/// These two scenario entries follow the same relative, extension-free form as the other
		/// Scenario/ names.
		/// </summary>
		public readonly string NAME_XML_HISTORY = "Scenario/storyAvatars";
		public readonly string NAME_XML_PRODUCT_META = "Scenario/product_meta";

		/// <summary>
		/// The match-three markup and bomb explosion definitions live in their own MatchThreeMarkup
		/// folder, separate from Scenario.
		/// </summary>
		public readonly string NAME_XML_MATCH_MARKUP = "MatchThreeMarkup/matchMarkup";
		public readonly string NAME_XML_MATCH_BOMBS_EXPLOSIONS = "MatchThreeMarkup/bombExplosion";

		/// <summary>
		/// The music and sound folder prefixes end in a slash, so a bare clip name can be appended
		/// directly.
		/// </summary>
		public readonly string MUSIC_PATH = "music/";
		public readonly string SOUNDS_PATH = "sounds/";

		/// <summary>
		/// The base resolution is 1920 by 1080, an aspect ratio of about 1.78. That lies between
		/// ASPECT_RATIO_16X10 (1.6) and HD_ASPECT_RATIO (1.8).
		/// </summary>
		public readonly float BASE_SCREEN_WIDTH = 1920;
		public readonly float BASE_SCREEN_HEIGHT = 1080;

		/// <summary>
		/// The default zoom of 5.6 equals CAMERA_MAX_ZOOM, so the camera starts at its widest
		/// allowed setting.
		/// </summary>
		public readonly float CAMERA_DEFAULT_ZOOM = 5.6f;

		/// <summary>
		/// This field is not readonly, so any holder of the instance can change it at runtime. The
		/// change affects only that instance.
		/// </summary>
		public float CAMERA_MIN_ZOOM = 3f;

		public float CAMERA_MAX_ZOOM = 5.6f;

		/// <summary>
		/// Horizontal pan speed is 12.5 against 9 vertically, a ratio of about 1.39.
		/// </summary>
		public float CAMERA_PAN_SPEED_X = 12.5f;

		public float CAMERA_PAN_SPEED_Y = 9f;

		/// <summary>
		/// This zoom speed is a mutable tuning value like the other camera fields nearby.
		/// </summary>
		public float CAMERA_ZOOM_SPEED = 0.085f;

		/// <summary>
		/// The deceleration rate is mutable and sits next to the pan speeds it presumably slows.
		/// </summary>
		public float CAMERA_DESELERATION_RATE = 3f;

		/// <summary>
		/// Unlike the other camera tuning values, the bounce amount is readonly and cannot be
		/// changed at runtime.
		/// </summary>
		public readonly float CAMERA_ZOOM_BOUNSING = 1f;

		/// <summary>
		/// The match-three board is 13 columns by 10 rows, or 130 cells at most.
		/// </summary>
		public readonly int MATCHTHREE_COLUMNS_COUNT = 13;
		public readonly int MATCHTHREE_ROWS_COUNT = 10;
		/// <summary>
		/// The chip size plus its border is 102, two units more than the bare chip size of 100.
		/// </summary>
		public readonly int CHIP_SIZE = 100;
		public readonly int CHIP_SIZE_AND_BORDER = 102;
		/// <summary>
		/// The collider size is a float (1.45), on a different scale from the integer chip sizes
		/// above.
		/// </summary>
		public readonly float CHIP_COLLIDER_SIZE = 1.45f;
		/// <summary>
		/// The left and top offsets are floats (-6 and 4.5), while the right and bottom offsets are
		/// integers (300 and 200). They are on different scales and cannot be swapped for one
		/// another.
		/// </summary>
		public readonly float MATCHTHREE_OFFSET_LEFT = -6;
		public readonly float MATCHTHREE_OFFSET_TOP = 4.5f;
		public readonly int MATCHTHREE_OFFSET_RIGHT = 300;
		public readonly int MATCHTHREE_OFFSET_BOTTOM = 200;

		/// <summary>
		/// This position correction moves only along z, by -3.
		/// </summary>
		public readonly Vector3 MATCHTHREE_ITEM_CORRECT_POSITION = new Vector3(0,0,-3);


		/// <summary>
		/// Each rainbow bomb score is 0.17 times the bomb level: 0.17, 0.34, 0.51 and 0.68 for
		/// levels 1 to 4.
		/// </summary>
		public readonly int MATCHTHREE_SCORE_FOR_RAINBOW = 1;
		public readonly float MATCHTHREE_RAINBOW_SCORE_BOMB_1 = 0.17f;
		public readonly float MATCHTHREE_RAINBOW_SCORE_BOMB_2 = 0.34f;
		public readonly float MATCHTHREE_RAINBOW_SCORE_BOMB_3 = 0.51f;
		public readonly float MATCHTHREE_RAINBOW_SCORE_BOMB_4 = 0.68f;



		/// <summary>
		/// The auto hint waits 2 before it repeats and moves at 0.22.
		/// </summary>
		public readonly float MATCHTHREE_WAIHT_FOR_AUTO_HINT_REPLAY = 2;
		public readonly float MATCHTHREE_AUTO_HINT_MOVE_SPEED = 0.22f;

		/// <summary>
		/// A plain match, a tile match and a combo each score 10.
		/// </summary>
		public readonly int MATCHTHREE_SCORE_MATCH = 10;
		public readonly int MATCHTHREE_SCORE_TILE_MATCH = 10;
		public readonly int MATCHTHREE_SCORE_COMBO = 10;
		/// <summary>
		/// Bomb scores double at each level: 20, 40, 80 and 160.
		/// </summary>
		public readonly int MATCHTHREE_SCORE_BOMB_1 = 20;
		public readonly int MATCHTHREE_SCORE_BOMB_2 = 40;
		public readonly int MATCHTHREE_SCORE_BOMB_3 = 80;
		public readonly int MATCHTHREE_SCORE_BOMB_4 = 160;

		/// <summary>
		/// Matching two rainbows scores 200, which is more than any single bomb level.
		/// </summary>
		public readonly int MATCHTHREE_SCORE_TWO_RAINBOW_MATCH = 200;

		/// <summary>
		/// The two per-move score variants are 20 and 40.
		/// </summary>
		public readonly int MATCHTHREE_SCORE_FOR_ONE_MOVE_V1 = 20;
		public readonly int MATCHTHREE_SCORE_FOR_ONE_MOVE_V2 = 40;

		/// <summary>
		/// Each diagonal is the sum of two unit vectors. Top-left is (-1, 1), top-right (1, 1),
		/// bottom-left (-1, -1) and bottom-right (1, -1).
		/// </summary>
		public readonly Vector2 MATCHTHREE_DIAGONAL_TOP_LEFT = Vector2.left+Vector2.up;
		public readonly Vector2 MATCHTHREE_DIAGONAL_TOP_RIGHT = Vector2.right+Vector2.up;
		public readonly Vector2 MATCHTHREE_DIAGONAL_BOTTOM_LEFT = Vector2.left+Vector2.down;
		public readonly Vector2 MATCHTHREE_DIAGONAL_BOTTOM_RIGHT = Vector2.right+Vector2.down;
		/// <summary>
		/// The z offsets, from least to most negative, are tile-under -1, portal -1.5, item
		/// correction -3, tile-over -5 and tile-over2 -6.
		/// </summary>
		public readonly Vector3 MATCHTHREE_PORTAL_POS = new Vector3(0,0,-1.5f);
		public readonly Vector3 MATCHTHREE_TILE_POS_UNDER = new Vector3(0,0,-1f);
		public readonly Vector3 MATCHTHREE_TILE_POS_OVER = new Vector3(0,0,-5f);
		public readonly Vector3 MATCHTHREE_TILE_POS_OVER2 = new Vector3(0,0,-6f);

		/// <summary>
		/// Items are scaled to 0.7 and tiles to 0.8. Portal objects use 0.86 on y, which stretches
		/// them slightly compared with tiles.
		/// </summary>
		public readonly Vector3 MATCHTHREE_NORMAL_ITEM_SCALE = new Vector3(0.7f,0.7f,1);
		public readonly Vector3 MATCHTHREE_NORMAL_TILE_SCALE = new Vector3(0.8f,0.8f,1);
		public readonly Vector3 MATCHTHREE_PORTAL_OBJECT_SCALE = new Vector3(0.8f,0.86f,1);

		/// <summary>
		/// The priorities fall into four tiers: 300 for darkness, ice, box and ore, 200 for chains,
		/// 100 for grass, clouds and slime, and 10 for gnomes. Types within the same tier tie with
		/// each other.
		/// </summary>
		public readonly int MATCHTHREE_DARKNESS_PRIORITY = 300;
		public readonly int MATCHTHREE_ICE_PRIORITY = 300;
		public readonly int MATCHTHREE_BOX_PRIORITY = 300;
		public readonly int MATCHTHREE_ORE_PRIORITY = 300;
		public readonly int MATCHTHREE_CHAINS_PRIORITY = 200;
		public readonly int MATCHTHREE_GRASS_PRIORITY = 100;
		public readonly int MATCHTHREE_CLOUDS_PRIORITY = 100;
		public readonly int MATCHTHREE_SLIME_PRIORITY = 100;
		public readonly int MATCHTHREE_GNOMES_PRIORITY = 10;

		/// <summary>
		/// Buying extra moves grants 5, and the hammer becomes active from level 8
		/// (MATCHTHREE_LEVEL_FOR_HAMMER_ACTIVE).
		/// </summary>
		public readonly int MATCHTHREE_BUY_ADDITIONAL_MOVES = 5;
		public readonly int MATCHTHREE_LEVEL_FOR_HAMMER_ACTIVE = 8;
		/// <summary>
		/// The six balloon types follow the same colour order as the chip-destroy paths: white,
		/// blue, red, green, purple and yellow.
		/// </summary>
		public readonly List<MatchThreeElementType> MATCHTHREE_BALLOONS_TYPES = new List<MatchThreeElementType>{MatchThreeElementType.M3_Balloon_White,MatchThreeElementType.M3_Balloon_Blue,MatchThreeElementType.M3_Balloon_Red,MatchThreeElementType.M3_Balloon_Green,MatchThreeElementType.M3_Balloon_Purple,MatchThreeElementType.M3_Balloon_Yellow};
		/// <summary>
		/// The move count for timeless levels is 30.
		/// </summary>
		public readonly int MATCHTHREE_TIMELESS_MOVES_COUNT = 30;

		/// <summary>
		/// The hammer cursor hotspot is (33, 33).
		/// </summary>
		public readonly Vector2 MATCHTHREE_HAMMER_CURSOR_HOT_SPOT = new Vector2(33f,33f);

		/// <summary>
		/// The bonus for finishing without boosts is 150, ten times the base match score of 15.
		/// </summary>
		public readonly int BASE_MATCH_SCORE = 15;
		public readonly int BOOSTFREE_BONUS_SCORE = 150;

		/// <summary>
		/// Move-and-rotate lasts 0.3 and the word animation 0.33.
		/// </summary>
		public readonly float MOVE_AND_ROTATE_DURATION = 0.3f;

		public readonly float WORDS_ANIMATION_DURATION = 0.33f;

		/// <summary>
		/// The base time score multiplier is 10. Extra time uses a separate multiplier of 2.
		/// </summary>
		public readonly float BASE_TIME_SCORE_MULTIPLIER = 10f;

		/// <summary>
		/// Restoring time gives 30, the same amount as ADD_TIME. LEVEL_EXTRA_TIME (90) is three
		/// times that.
		/// </summary>
		public readonly float LEVEL_TIME_RESTORE_COUNT = 30f;

		public readonly float LEVEL_EXTRA_TIME = 90;

		public readonly float EXTRA_TIME_SCORE_MULTIPLIER = 2f;

		/// <summary>
		/// The combo factor is capped at 6.
		/// </summary>
		public readonly int MAX_COMBO_FACTOR = 6;

		public readonly float ADD_TIME = 30;

		/// <summary>
		/// The magnet booster pulls 4 pairs.
		/// </summary>
		public readonly int MAGNET_BOOSTER_PAIR_COUNT = 4;

		/// <summary>
		/// This wild card charge count of 3 is an integer, while WILDCARDBOOST_COUNT holds the same
		/// 3 as a float.
		/// </summary>
		public readonly int REGULAR_WILD_CARD_CHARGES_COUNT = 3;

		/// <summary>
		/// The default combo delay is 5.
		/// </summary>
		public readonly float DEFAULT_COMBO_DELAY = 5f;

		/// <summary>
		/// The default mistake allowance is 4, with factors of 2 for pairs and 3 for triples.
		/// </summary>
		public readonly int DEFAULT_MISTAKE_COUNT = 4 ;

		public readonly int COMBO_PAIR_MISTAKE_FACTOR = 2;

		public readonly int COMBO_TRIPPLE_MISTAKE_FACTOR = 3;

		/// <summary>
		/// A level's base crystal reward is 50. HARD_LEVEL_CRYSTAL_REWARD (100) and
		/// VERY_HARD_LEVEL_CRYSTAL_REWARD (150) are twice and three times that.
		/// </summary>
		public readonly int BASE_CRYSTAL_FOR_LEVEL = 50;

		/// <summary>
		/// At 100 combo score per crystal, a combo score of 300 corresponds to 3 crystals.
		/// </summary>
		public readonly int COMBOSCORE_PER_CRYSTAL = 100;

		/// <summary>
		/// Big items are scaled by 1.2, halves by 1.15 and small items by 0.8.
		/// </summary>
		public readonly float BIG_ITEM_SCALE_COEFF = 1.2f;

		public readonly float HALVES_IPAD_SCALE_COEFF = 1.15f;

		public readonly float SMALL_ITEM_SCALE_COEFF = 0.8f;

		/// <summary>
		/// Leaves move over 0.4 and use a scale factor of 1, which leaves their size unchanged.
		/// </summary>
		public readonly float LEAVES_MOVE_DURATION = 0.4f;

		public readonly float LEAVES_SCALE_FACTOR = 1f;

		/// <summary>
		/// Unity allows layers 0 through 31, so layer 14 has to exist in the project's layer
		/// settings for objects placed on it to behave as expected.
		/// </summary>
		public readonly int ONMATCH_ITEM_LAYER = 14;
		//SB
		public readonly int HARD_LEVEL_CRYSTAL_REWARD = 100;

		/// <summary>
		/// The very hard reward is 150, half again the hard reward of 100.
		/// </summary>
		public readonly int VERY_HARD_LEVEL_CRYSTAL_REWARD = 150;
		/// <summary>
		/// Animation time for the selected odd plate to change to original position
		/// </summary>
		public readonly float ONE_ODD_PLATE_ANIM_TIME = 0.5f;
		/// <summary>
		/// Количество рядов в комнате без комода.
		/// </summary>
		public readonly int REGULAR_ITEM_GRID_ROWS = 3;
		/// <summary>
		/// Количество рядов в комнате с комодом.
		/// </summary>
		public readonly int WITH_BOTTOM_PANEL_ITEM_GRID_ROWS = 2;
		/// <summary>
		/// Количество колонок в комнате без комода.
		/// </summary>
		public readonly int REGULAR_ITEM_GRID_COLUMNS = 4;
		/// <summary>
		/// Количество колонок в комнате с комодом.
		/// </summary>
		public readonly int WITH_BOTTOM_PANEL_ITEM_GRID_COLUMNS = 4;

		/// <summary>
		/// The vertex count of 4 matches a grid drawn as quadrilaterals.
		/// </summary>
		public readonly int GRID_VERTICES_COUNT = 4;
		/// <summary>
		/// Gap value for renderer signs on grids.
		/// </summary>
		public readonly float OFFSET_BETWEEN_GRIDS = 0.3f;
		/// <summary>
		/// Тестовое значение отступа от верхней границы у комнаты без нижнего комода
		/// </summary>
		public readonly float HORIZONTAL_BORDERS_OFFSET = 1f;

		// ////////////////////// BOOSTS ////////////////////

		// Const for one hit level glare animations
		public readonly string ONE_HIT_LEVEL = "one_hit_level_";

		/// <summary>
		/// These difficulty names are plain strings, so any comparison against them has to match
		/// their exact lowercase text, including the underscore in "very_hard".
		/// </summary>
		public readonly string EASY_DIFFICULTY = "easy";
		public readonly string HARD_DIFFICULTY = "hard";
		public readonly string VERY_HARD_DIFFICULTY = "very_hard";



		/// <summary>
		/// Ключ начального количества бустеров
		/// </summary>
		public readonly int START_BOOSTS_COUNT = 3;
		/// <summary>
		/// Ключ начального количества хинтов
		/// </summary>
		public readonly int START_HINT_COUNT = 3;
		/// <summary>
		/// Ключ первого получения бустера с номером
		/// </summary>
		public readonly string START_BOOST_EARNED_KEY = "startBoost_{0}_Earned";



		/// <summary>
		/// Словарь для связывания закупаемых бустов с левелами обучения
		/// </summary>
		public readonly Dictionary<ConsumableLevelBoostType, int> TUTOR_CBOOST_LEVEL = new Dictionary<ConsumableLevelBoostType, int>()
		{
			{ConsumableLevelBoostType.Hint, 0},
			{ConsumableLevelBoostType.FreezeTime, 2},
			{ConsumableLevelBoostType.LineHint, 4}
		};

		/// <summary>
		/// Словарь для связывания незакупаемых бустов с левелами обучения
		/// </summary>
		public readonly Dictionary<NonConsumableLevelBoostType, int> TUTOR_NCBOOST_LEVEL = new Dictionary<NonConsumableLevelBoostType, int>()
		{
			{NonConsumableLevelBoostType.DoubleScore, 6},
			{NonConsumableLevelBoostType.AddTime, 8},
			{NonConsumableLevelBoostType.TrippleWildcard, 13},
			{NonConsumableLevelBoostType.Magnet, 10}
		};

		/// <summary>
		/// The circle hint lasts 4 and the time freeze 15.8.
		/// </summary>
		public readonly float CIRCLEHINT_DURATION = 4f;

		public readonly float FREEZINGTIME_BOOST_DURATION = 15.8f;

		/// <summary>
		/// This count of 3 is a float, unlike REGULAR_WILD_CARD_CHARGES_COUNT, which holds the same
		/// value as an int.
		/// </summary>
		public readonly float WILDCARDBOOST_COUNT = 3f;


		/// <summary>
		/// The card thickness is 0.4, the same number as CARD_FLIP_DURATION but a different kind of
		/// quantity.
		/// </summary>
		public readonly float CARD_THICKNESS = 0.4f;

		/// <summary>
		/// A flip takes 0.4 and a shift 0.75, so a shift lasts nearly twice as long.
		/// </summary>
		public readonly float CARD_FLIP_DURATION = 0.4f;

		public readonly float CARD_SHIFT_DURATION = 0.75f;

		/// <summary>
		/// FACE_UP is Vector3.forward, which is (0, 0, 1).
		/// </summary>
		public readonly Vector3 FACE_UP = Vector3.forward;

		/// <summary>
		/// FACE_DOWN is Vector3.back, which is (0, 0, -1), the exact opposite of FACE_UP.
		/// </summary>
		public readonly Vector3 FACE_DOWN = Vector3.back;

		/// <summary>
		/// The stack shift moves each card by -0.5 along z, which is more than CARD_THICKNESS
		/// (0.4).
		/// </summary>
		public readonly Vector3 STACK_SHIFT = new Vector3(0, 0, -1 * 0.5f);

		/// <summary>
		/// The fake card index shift is 4.
		/// </summary>
		public readonly int FAKECARD_INDEX_SHIFT = 4;

		/// <summary>
		/// The total puzzle piece count is 11.
		/// </summary>
		public readonly int TOTAL_PUZZLE_PIECES = 11;

		/// <summary>
		/// Each value is 12 times the chapter number minus 1. For example, chapter 2 gives 24 - 1 =
		/// 23. Only chapters 1 to 3 are listed, so the indexer throws KeyNotFoundException for any
		/// other key.
		/// </summary>
		public readonly Dictionary<int, int> LAST_CHAPTER = new Dictionary<int, int> {
			{ 1, 11 },
			{ 2, 23 },
			{ 3, 35 }
		};

		/// <summary>
		/// Each array holds the inclusive minimum and maximum for its chapter, from 12*(c-1) to
		/// 12*c-1, which is 12 levels per chapter. The maximum always equals LAST_CHAPTER for the
		/// same key.
		/// </summary>
		public readonly Dictionary<int, int[]> CHAPTER_MIN_MAX = new Dictionary<int, int[]> {
			{ 1, new int[]{ 0, 11 } },
			{ 2, new int[]{ 12, 23 } },
			{ 3, new int[]{ 24, 35 } }
		};

		/// <summary>
		/// The values are cumulative: 144, 288 and 432. A season is 144 levels (12 chapters of 12).
		/// The value 144 reappears as AREA3_ACTIVE_LEVEL, and 288 as BOT_AVATARS_BY_ID keys.
		/// </summary>
		public readonly Dictionary<int, int> SEASON_LEVEL_COUNT = new Dictionary<int, int> {
			{ 1, 12 * 12 },
			{ 2, 12 * 12 + 12 * 12 },
			{ 3, 12 * 12 + 12 * 12 + 12 * 12 }
		};

		
		/// <summary>
		/// MaxAreas: Количество доступных на данный момент локаций.
		/// AreaChapterOffset: Оффсет между номером главы и именем локации.
		/// Location_Decorated_*: Ключ декорации локации.
		/// </summary>
		public readonly int MAX_AREAS = 6;
		/// <summary>
		/// Applying the offset to location 4 gives (4 - 1) * 6 = 18, which matches
		/// AREA4_ACTIVE_CHAPTER.
		/// </summary>
		public readonly int AREA_CHAPTER_OFFSET = 6;
		/// <summary>
		/// This prefix gets a location identifier appended to make one decoration key per location.
		/// </summary>
		public readonly string LOCATION_DECORATED = "Location_Decorated_";

		/// <summary>
		/// Сдвиги глав локаций. Для второй локации - 6ая глава, для третьей - 12ая, и т.д.
		/// </summary>
		/// <remarks>
		/// Найти главу, на которой начинается локация 5 можно так: (5 - 1) * AREA_CHAPTER_OFFSET.
		/// Для локации 1 смещение равно 0, поэтому для этих расчетов и вводится AREA_CHAPTER_OFFSET.
		/// Данный подход будет работать, пока каждая локация состоит из одинакового количества глав.
		/// </remarks>

		public readonly int AREA2_ACTIVE_CHAPTER = 6;
		/// <summary>
		/// The active chapters step by 6 from chapter 6 to chapter 30, one step per location.
		/// </summary>
		public readonly int AREA3_ACTIVE_CHAPTER = 12;
		/// <summary>
		/// This equals 12 chapters times 12 levels. It is the same as the first season's length in
		/// SEASON_LEVEL_COUNT.
		/// </summary>
		public readonly int AREA3_ACTIVE_LEVEL = 144;
		public readonly int AREA4_ACTIVE_CHAPTER = 18;
		public readonly int AREA5_ACTIVE_CHAPTER = 24;
		public readonly int AREA6_ACTIVE_CHAPTER = 30;



		/// <summary>
		/// Наименования локаций, используются для чтения данных из Starbuilding.xml и других конфигов.
		/// </summary>
		public readonly string AREA1_NAME = "Area1";
		/// <summary>
		/// Each name is "Area" followed by the location number, which is one more than the matching
		/// AREA*_INDEX.
		/// </summary>
		public readonly string AREA2_NAME = "Area2";
		public readonly string AREA3_NAME = "Area3";
		public readonly string AREA4_NAME = "Area4";
		public readonly string AREA5_NAME = "Area5";
		public readonly string AREA6_NAME = "Area6";

	    /// <summary>
	    /// These indices are zero-based, so AREAn_INDEX equals n - 1.
	    /// </summary>
	    public readonly int AREA1_INDEX = 0;
		public readonly int AREA2_INDEX = 1;
		public readonly int AREA3_INDEX = 2;
		public readonly int AREA4_INDEX = 3;
		public readonly int AREA5_INDEX = 4;
		public readonly int AREA6_INDEX = 5;

		/// <summary>
		/// Последняя глава перед окончательным улучшением СБ. Совпадает со смещениями глав локаций (AINDEXOFFSET).
		/// </summary> 
		public readonly int AREA1_IMPROVE_CHAPTER = 6;
		/// <summary>
		/// The improve chapters alternate in steps of 5 and 7: 6, 11, 18, 23, 30, 35. The values
		/// 11, 23 and 35 appear again as SB_2, SB_4 and SB_6 _IMPROVE_CHAPTER_INDEX.
		/// </summary>
		public readonly int AREA2_IMPROVE_CHAPTER = 11;
		public readonly int AREA3_IMPROVE_CHAPTER = 18;
		public readonly int AREA4_IMPROVE_CHAPTER = 23;
		public readonly int AREA5_IMPROVE_CHAPTER = 30;
		public readonly int AREA6_IMPROVE_CHAPTER = 35;

		/// <summary>
		/// Название стадий для отображения гипса.
		/// </summary>
		public readonly string FIX_STAGE_NAME = "fix";
		/// <summary>
		/// These two stage names are plain strings compared by exact text.
		/// </summary>
		public readonly string IMPROVE_STAGE_NAME = "improve";

		/// <summary>
	    /// Время, за который локация плывет к новой позиции.
		/// </summary>
		public readonly float OPEN_LOCATION_TUTORIAL_DELAY = 2f;

		/// <summary>
		/// Индекс левелов, на которых должна будет появиться вкладка открытия второй локации.
		/// </summary>
		public readonly int SB_2_OPEN_LEVEL_NUMBER = 72;

		/// <summary>
		/// Индекс глав, с первой по которую должна будет открыться вторая локация.
		/// </summary>
		public readonly int SB_2_OPEN_CHAPTER_INDEX = 6;

		/// <summary>
		/// Индекс главы, с первой по которую должна будет открыться третья локация.
		/// </summary>
		public readonly int SB_3_OPEN_CHAPTER_INDEX = 12;

		/// <summary>
		/// Индекс левелов, на которых должна будет появиться вкладка открытия четвертой локации.
		/// </summary>
		public readonly int SB_4_OPEN_LEVEL_NUMBER = 216;

		/// <summary>
		/// Индекс глав, с первой по которую должна будет открыться четвертая локация.
		/// </summary>
		public readonly int SB_4_OPEN_CHAPTER_INDEX = 18;

		/// <summary>
		/// Индекс левелов, на которых должна будет появиться вкладка открытия пятой локации.
		/// </summary>
		public readonly int SB_5_OPEN_LEVEL_NUMBER = 289;

		/// <summary>
		/// Индекс глав, с первой по которую должна будет открыться пятая локация.
		/// </summary>
		public readonly int SB_5_OPEN_CHAPTER_INDEX = 24;

		/// <summary>
		/// Индекс левелов, на которых должна будет появиться вкладка открытия шестой локации.
		/// </summary>
		public readonly int SB_6_OPEN_LEVEL_NUMBER = 360;

		/// <summary>
		/// Индекс глав, с первой по которую должна будет открыться шестая локация.
		/// </summary>
		public readonly int SB_6_OPEN_CHAPTER_INDEX = 30;
		
		/// <summary>
		/// Индекс левелов, на котором берется первый камень.
		/// </summary>
		public readonly int SB_1_IMPROVE_LEVEL_NUMBER = 73;

		/// <summary>
		/// Индекс левелов, на которых берется второй камень.
		/// </summary>
		public readonly int SB_2_IMPROVE_LEVEL_NUMBER = 133;
		/// <summary>
		/// Индекс глав, с первой по которую его можно будет брать.
		/// </summary>
		public readonly int SB_2_IMPROVE_CHAPTER_INDEX = 11;

		/// <summary>
		/// Индекс левелов, на котором берется третий камень.
		/// </summary>
		public readonly int SB_3_IMPROVE_LEVEL_NUMBER = 217;

		/// <summary>
		/// Индекс левелов, на котором берется четвертый камень.
		/// </summary>
		public readonly int SB_4_IMPROVE_LEVEL_NUMBER = 276;
		/// <summary>
		/// Индекс глав, с первой по которую его можно будет брать.
		/// </summary>
		public readonly int SB_4_IMPROVE_CHAPTER_INDEX = 23;

		/// <summary>
		/// Индекс левелов, на котором берется пятый камень.
		/// </summary>
		public readonly int SB_5_IMPROVE_LEVEL_NUMBER = 361;

		/// <summary>
		/// Индекс левелов, на котором берется шестой камень.
		/// </summary>
		public readonly int SB_6_IMPROVE_LEVEL_NUMBER = 420;
		/// <summary>
		/// Индекс глав, с первой по которую его можно будет брать.
		/// </summary>
		public readonly int SB_6_IMPROVE_CHAPTER_INDEX = 35;

		/// <summary>
		/// Ключ для шейдера черно-белого изображения
		/// </summary>
		public readonly string SHADER_BLACK_AND_WHITE = "Custom/Sprites/Black and white";

		/// <summary>
		/// Time in seconds for each splash frame to be shown
		/// </summary>
		public readonly float SPLASH_SHOW_INTERVAL = 2.0f;
		/// <summary>
		/// Splash-images folder name. Must match default build folder name / bundle
		/// </summary>
		public readonly string SPLASH_FOLDER_NAME = "/Splash";

		/// <summary>
		/// Tips count
		/// </summary>
		public readonly int MAX_TIPS_INDEX = 9;

		/// <summary>
		/// Размер игрового поля для пайплайнов
		/// </summary>
		public readonly Vector2Int SIZE_PEPLINE_FIELD = new Vector2Int(7, 7);
		/// <summary>
		/// Возможные цвета фигур в пайплайнах
		/// </summary>
		public readonly List<Color32> COLORS = new List<Color32>
        {
            Color.red,
            Color.green,
            Color.blue,
            new Color32(255, 255, 0, 255),
            Color.cyan,
            Color.magenta
        };
		/// <summary>
		/// Количество наборов карточек на лёгком уровне сложности
		/// </summary>
		public readonly int EASY_POOLSIZE = 3;
		/// <summary>
		/// Количество наборов карточек на нормальном уровне сложности
		/// </summary>
		public readonly int NORMAL_POOLSIZE = 5;
		/// <summary>
		/// Количество наборов карточек на сложном уровне сложности
		/// </summary>
		public readonly int HARD_POOLSIZE = 9;
		/// <summary>
		/// Количество цветов на легком уровне сложности
		/// </summary>
		public readonly int EASY_COLOR_COUNT = 3;
		/// <summary>
		/// Количество цветов на среднем уровне сложности
		/// </summary>
		public readonly int NORMAL_COLOR_COUNT = 5;
		/// <summary>
		/// Количество цветов на тяжелом уровне сложности
		/// </summary>
		public readonly int HARD_COLOR_COUNT = 5;
		/// <summary>
		/// Количество карточек в наборе на легком уровне сложности
		/// </summary>
		public readonly int EASY_ONCARD_COUNT = 1;
		/// <summary>
		/// Количество карточек в наборе на среднем уровне сложности
		/// </summary>
		public readonly int NORMAL_ONCARD_COUNT = 2;
		/// <summary>
		/// Количество карточек в наборе на тяжелом уровне сложности
		/// </summary>
		public readonly int HARD_ONCARD_COUNT = 3;
		/// <summary>
		/// Время сияния фигуры на левеле-сборщике фигур
		/// </summary>
		public readonly float ITEM_HIGHLITE_DURATION = 1f;

		/// <summary>
		/// A single WaitForSeconds object is made per instance and can be yielded by coroutines
		/// again and again, so no new wait object is allocated for each delay.
		/// </summary>
		public readonly WaitForSeconds MEMORIES_DELAY_BEFORE_FORCED_BOOST = new WaitForSeconds(4.6f);  //дополнительное время, необходимое для размещения пары жетонов на поле при принудительной подсказке, в секундах

		// ////TUTORIAL STUFF
		public readonly string TUTORIAL_KEY_FINISHED_FIRST_TUTORIALS = "Has_Finished_Startup_Tutorials";
		/// <summary>
		/// The tutorial completion keys come next. Each one is its own flag, and their texts mix
		/// casing and separators, so they have to be copied exactly rather than typed from memory.
		/// </summary>
		public readonly string TUTORIAL_KEY_GAMESTART = "Gamestart_Tutorial";
		public readonly string TUTORIAL_KEY_ENTERNAME = "EnterName_Tutorial";
		public readonly string TUTORIAL_KEY_ENTER_TO_SB_FIRST = "Enter_To_SB_First";
		public readonly string TUTORIAL_KEY_OUT_TO_MAP_FIRST = "Out_to_Map_First";
		public readonly string TUTORIAL_KEY_ENTER_TO_SB_SECOND = "Enter_To_SB_Second";
		public readonly string TUTORIAL_KEY_NOTCOMPLETEPUZZLE = "NotCompletePuzzleDemonstrate_Tutorial";
		public readonly string TUTORIAL_KEY_HALFCOMPLETEPUZZLE = "HalfCompletePuzzleDemonstrate_Tutorial";
		public readonly string TUTORIAL_KEY_SBALLTASKCOMPLETE = "SBAllTaskComplete_Tutorial";
		public readonly string TUTORIAL_KEY_LOCATIONSCROLL = "LocationScroll_Tutorial";
		public readonly string TUTORIAL_KEY_GOTOSTBSCENE = "GoToSBScene_Tutorial";
		public readonly string TUTORIAL_KEY_FREE_BOOST_ADS = "free_boost_ads";
		public readonly string TUTORIAL_KEY_GOTOPUZZLESCENE = "GoToPuzzleScene_Tutorial";
		public readonly string TUTORIAL_KEY_GOTOPUZZLESCENEFIRST = "GoToPuzzleSceneFirst_Tutorial";
		public readonly string TUTORIAL_KEY_COMPLETEPUZZLE = "CompletePuzzle_Tutorial";
		public readonly string TUTORIAL_KEY_WAITFORCOMPLETEPUZZLE = "WaitForCompletePuzzle_Tutorial";
		public readonly string TUTORIAL_KEY_GOTO_NEXT_CHAPTER = "tutorial_goto_nextChapter";
		public readonly string CROWN_PROGRESS_BAR_SHOWN = "crown_progress_bar_shown";
		/// <summary>
		/// These keys count boost uses before a tutorial. Their texts follow a
		/// "&lt;boost&gt;_count_before_tutor" pattern.
		/// </summary>
		public readonly string WILD_CARD_BEFORE_TUTOR_COUNT= "cards_count_before_tutor";
		public readonly string DOUBLE_SCORE_BEFORE_TUTOR_COUNT="doubleScore_count_before_tutor";
		public readonly string ADD_TIME_BEFORE_TUTOR_COUNT = "addTime_count_before_tutor";
		public readonly string MAGNET_BEFORE_TUTOR_COUNT = "magnet_count_before_tutor";
		public readonly string MAX_COMBO_BEFORE_TUTOR_COUNT="maxCombo_count_before_tutor";
		public readonly string TUTORIAL_KEY_FIRSTLEVEL = "FirstLevel_Tutorial";
		public readonly string TUTORIAL_KEY_HEAP = "HeapLevel_Tutorial";
		public readonly string TUTORIAL_KEY_DOUBLEHEAP = "DoubleHeapLevel_Tutorial";
		public readonly string TUTORIAL_KEY_TIMEFREEZE = "TimeFreeze_Tutorial";
		public readonly string TUTORIAL_KEY_LINEHINT = "Linehint_Tutorial";
		public readonly string TUTORIAL_KEY_MAXCOMBO = "MaxCombo_Tutorial";
		public readonly string TUTORIAL_KEY_TRIPPLEWILD = "Tripplewild_Tutorial";
		public readonly string TUTORIAL_KEY_DOUBLESCORE = "Doublescore_Tutorial";
		public readonly string TUTORIAL_KEY_LEVELBOT = "LevelBot_Tutorial";
		public readonly string TUTORIAL_KEY_DYNAMITE = "Dynamite_Tutorial";
		public readonly string TUTORIAL_KEY_LEAVES = "Leaves_Tutorial";
		public readonly string TUTORIAL_KEY_COLOR = "Color_Tutorial";
		public readonly string TUTORIAL_KEY_STAYING = "Steing_Tutorial";
		public readonly string TUTORIAL_KEY_CARDSPOT = "Cardspot_Tutorial";
		public readonly string TUTORIAL_KEY_TRANSFORMATION_LEVEL = "TransformationLevel_Tutorial";
		public readonly string TUTORIAL_KEY_CARDSPOT_FAKE = "Cardspot_Fake_Tutorial";
		public readonly string TUTORIAL_KEY_ASSOCIATION ="association_tutorial";
		public readonly string TUTORIAL_KEY_ASSOCIATIVE_SERIAS = "associativeSerial_Tutorial";
		public readonly string TUTORIAL_KEY_TRAIN = "train_tgutorial";
		public readonly string TUTORIAL_KEY_ADDTIME = "AddTime_Tutorial";
		public readonly string TUTORIAL_KEY_MAGNET = "Magnet_Tutorial";
		public readonly string TUTORIAL_IN_LEVEL_AD_BOOSTER = "InLevelAdBooster_Tutorial";
		public readonly string TUTORIAL_KEY_OPEN_SB_2 = "Open_SB_2_Tutorial";
		public readonly string TUTORIAL_KEY_THIRD_LOCATION_1 = "ThirdLocation_Tutorial_1";
		public readonly string TUTORIAL_KEY_OPEN_SB_4 = "Open_SB_4_New_Tutorial";
		public readonly string TUTORIAL_KEY_OPEN_SB_5 = "Open_SB_5_Tutorial";
		public readonly string TUTORIAL_KEY_OPEN_SB_6 = "Open_SB_6_Tutorial";


		/// <summary>
		/// The six improve keys differ only in the location number, 1 to 6, which lines up with the
		/// six locations and their sprite indices.
		/// </summary>
		public readonly string TUTORIAL_KEY_IMPROVE_SB_1 = "Improve_SB_1_Tutorial";
		public readonly string TUTORIAL_KEY_IMPROVE_SB_2 = "Improve_SB_2_Tutorial";
		public readonly string TUTORIAL_KEY_IMPROVE_SB_3 = "Improve_SB_3_Tutorial";
		public readonly string TUTORIAL_KEY_IMPROVE_SB_4 = "Improve_SB_4_Tutorial";
		public readonly string TUTORIAL_KEY_IMPROVE_SB_5 = "Improve_SB_5_Tutorial";
		public readonly string TUTORIAL_KEY_IMPROVE_SB_6 = "Improve_SB_6_Tutorial";
		public readonly string TUTORIAL_KEY_FINALSTORY = "FinalStory_Tutorial";
		public readonly string TUTORIAL_KEY_FINALSTORY_SEASON_2 = "FinalStory_Season_2_Tutorial";
		public readonly string TUTORIAL_KEY_ACHIEVEMENTS = "Achievements_Tutorial";
		public readonly string TUTORIAL_KEY_WOF = "WheelOfFortune_Tutorial";
		public readonly string DEPRECATED_TUTORIAL = "deprecated_Tutorial";
		/// <summary>
		/// This prefix gets a tutorial identifier appended to store one step number per tutorial.
		/// </summary>
		public readonly string TUTORIAL_STEP_NUMBER = "tutorial_stap_number_";
		public readonly string TUTORIAL_COMPLITE = "tutorial_complite";
		public readonly string TUTORIAL_KEY_LEVEL_COMPLETE = "level_complete_tutorial";


		/// <summary>
		/// The achievements tutorial opens at level 13, the same level as STRONGBOX_AFTER_LEVEL and
		/// the TrippleWildcard entry in TUTOR_NCBOOST_LEVEL.
		/// </summary>
		public readonly int ACHIEVEMENTS_TUTOR_OPEN_LEVEL = 13;


		// obj tubrial Z position
		public readonly int TUTORIAL_OBJECT_Z = 210;
		/// <summary>
		/// The match-three tutorial layer sits at z 291, 81 beyond the general tutorial value of
		/// 210.
		/// </summary>
		public readonly int MATCHTHREE_TUTORIAL_OBJECT_Z = 291;

		// // ///////////Story> ///////////

		public readonly string SB_MIN_STARST_TASK_KEY = "sb_minimum_stars_needed";
		/// <summary>
		/// The history and chapter-end prefixes end in an underscore so that an identifier can be
		/// appended.
		/// </summary>
		public readonly string HISTORY_BEGIN = "history_begin_";
		public readonly string HISTORY_END = "history_end_";
		public readonly string CHAPTER_END = "chapter_end_";
		public readonly string FIRST_ENTER = "first_enter";
		public readonly string START_CHAPTER_HISTORY = "start_chapter_history";
		/// <summary>
		/// This is the same -1 value as DEFAULT_PLAYER_AVATAR_INDEX, and the same check before
		/// indexing applies.
		/// </summary>
		public readonly int DEFAULT_AVATAR_INDEX = -1;

		/// <summary>
		/// For location n, counting from 1, the sprite index of the first stage is 2*(n-1) and that
		/// of the improve stage is 2*(n-1)+1. Location 4, for example, gives 6 and 7.
		/// </summary>
		public readonly int FIRST_SB_FIX_SPRITE_INDEX = 0;
		public readonly int FIRST_SB_IMPROVE_SPRITE_INDEX = 1;
		public readonly int SECOND_SB_FIX_SPRITE_INDEX = 2;
		public readonly int SECOND_SB_IMPROVE_SPRITE_INDEX = 3;
		public readonly int THIRD_SB_FIX_SPRITE_INDEX = 4;
		public readonly int THIRD_SB_IMPROVE_SPRITE_INDEX = 5;
		public readonly int FOURTH_SB_FIX_SPRITE_INDEX = 6;
		public readonly int FOURTH_SB_IMPROVE_SPRITE_INDEX = 7;
		public readonly int FIFTH_SB_FIX_SPRITE_INDEX = 8;
		public readonly int FIFTH_SB_IMPROVE_SPRITE_INDEX = 9;
		public readonly int SIXTH_SB_FIX_SPRITE_INDEX = 10;
		public readonly int SIXTH_SB_IMPROVE_SPRITE_INDEX = 11;

		/// <summary>
		/// Chapter 6 ends the V1 bot multiplier table and chapter 13 ends V2.
		/// </summary>
		public readonly int BOT_MULTIPLIER_V1_END_CHAPTER = 6;
		public readonly int BOT_MULTIPLIER_V2_END_CHAPTER = 13;

		/// <summary>
		/// Neighbouring multipliers differ by 0.05, five times this 0.01 range difference.
		/// </summary>
		public readonly float MULTIPLIER_RANGE_DIFFERENCE = 0.01f;

		/// <summary>
		/// Each bot multiplier list has 11 entries. After the first entry, the values fall by 0.05
		/// from 0.90 to 0.45.
		/// </summary>
		public readonly List<float> BOT_SCORE_MULTIPLIER_V1 = new List<float>
		{ 
			1.06f,	//1
			0.90f,
			0.85f,
			0.80f,
			0.75f,
			0.70f,
			0.65f,	//7
			0.60f,
			0.55f,
			0.50f,
			0.45f	//11
		};

		/// <summary>
		/// V2 matches V1 except for its first entry, 1.10 instead of 1.06.
		/// </summary>
		public readonly List<float> BOT_SCORE_MULTIPLIER_V2 = new List<float>
		{
			1.10f,	//1
			0.90f,
			0.85f,
			0.80f,
			0.75f,
			0.70f,
			0.65f,	//7
			0.60f,
			0.55f,
			0.50f,
			0.45f	//11
		};

		/// <summary>
		/// V3 matches V1 and V2 except for its first entry, 1.15.
		/// </summary>
		public readonly List<float> BOT_SCORE_MULTIPLIER_V3 = new List<float>
		{
			1.15f,	//1
			0.90f,
			0.85f,
			0.80f,
			0.75f,
			0.70f,
			0.65f,	//7
			0.60f,
			0.55f,
			0.50f,
			0.45f	//11
		};

		/// <summary>
		/// These bot preview flags use plain lowercase key texts.
		/// </summary>
		public readonly string BOT_ARROW_SHOWN = "bot_arrow_shown";
		public readonly string BOT_NEED_SHOW_ARROW = "bot_need_show_arrow";
		public readonly string CAN_SCIP_BOT_PREVIEW = "can_scip_bot_preview";

		/// <summary>
		/// Словарь для связывания ID бота с его названием
		/// </summary>
		public readonly Dictionary<int, string> BOT_NAMES_BY_ID = new Dictionary<int, string>
		{
			{ 0, "Characters/circe" },
			{ 1, "Characters/prince_percydal" },
			{ 2, "Characters/princess_rapunzel" },
			{ 3, "Characters/alice" },
			{ 4, "Characters/prince_philip" },
			{ 5, "Characters/princess_aurora" },
			{ 6, "Characters/dr_henry" },
			{ 7, "Characters/victor" },
			{ 8, "Characters/mr_plantastick" },
			{ 9, "Characters/la_faint" },
			{ 10, "Characters/merlout" },
			{ 11, "Characters/margareth" },
			{ 12, "Characters/florian" }
		};
			
        /// <summary>
        /// Словарь для связывания ID бота с его аватарами
        /// </summary>
		public readonly Dictionary<int, Dictionary<int, int>> BOT_AVATARS_BY_ID = new Dictionary<int, Dictionary<int, int>>
		{
			{ 0,
				new Dictionary<int, int> {
					{ 0, 0 },
					{ 420, 14 }
				}
			},
			{ 1,
				new Dictionary<int, int> {
					{ 0, 1 },
					{ 288, 15 }
				}
			},
			{ 2,
				new Dictionary<int, int> {
					{ 0, 2 }
				}
			},
			{ 3,
				new Dictionary<int, int> {
					{ 0, 3 }
				}
			},
			{ 4,
				new Dictionary<int, int> {
					{ 0, 4 },
					{ 144, 13 }
				}
			},
			{ 5,
				new Dictionary<int, int> {
					{ 0, 5 }
				}
			},
			{ 6,
				new Dictionary<int, int> {
					{ 0, 6 }
				}
			},
			{ 7,
				new Dictionary<int, int> {
					{ 0, 7 }
				}
			},
			{ 8,
				new Dictionary<int, int> {
					{ 0, 8 }
				}
			},
			{ 9,
				new Dictionary<int, int> {
					{ 0, 9 }
				}
			},
			{ 10,
				new Dictionary<int, int> {
					{ 0, 10 }
				}
			},
			{ 11,
				new Dictionary<int, int> {
					{ 288, 11 }
				}
			},
			{ 12,
				new Dictionary<int, int> {
					{ 288, 12 },
					{ 408, 16 }
				}
			}
		};

		/// <summary>
		/// The first season lists bot ids 0 through 10, 11 ids in all.
		/// </summary>
		public readonly List<int> BOT_IDS_S1 = new List<int> { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
		/// <summary>
		/// The second season uses the same eleven ids as the first.
		/// </summary>
		public readonly List<int> BOT_IDS_S2 = new List<int> { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
		/// <summary>
		/// The third season still has 11 ids, but it drops 2 and 5 and adds 11 and 12. In
		/// BOT_AVATARS_BY_ID, those two bots have avatar entries only from key 288 upward, and 288
		/// is SEASON_LEVEL_COUNT for season 2.
		/// </summary>
		public readonly List<int> BOT_IDS_S3 = new List<int> { 0, 1, 3, 4, 6, 7, 8, 9, 10, 11, 12 };

		// // // ////STORY ANIM
		// // // unlock chapter animation played key build "01"
		public readonly string ANIM_UNLOK_PLAYED = "anim_anlock_played_";

		// // // crown animation played key build "crown_animation_played_1_288"
		public readonly string ANIM_CROWN_PLAYED = "anim_crown_played_";

		/// <summary>
		/// The star animation prefix ends in an underscore, the same as the unlock and crown
		/// animation prefixes.
		/// </summary>
		public readonly string ANIM_STAR_PLAYED = "anim_star_played_";

		// // // Animation for crown progressbar animation build "crown_animation_played"
		public readonly string ANIM_CROWN_BAR_PLAYED = "anim_crown_bar_played";

		/// <summary>
		/// The animation runs from 0.95 to 1.05, symmetric around 1, over 0.75.
		/// </summary>
		public readonly float TTC_ANIM_START = 0.95f;
		public readonly float TTC_ANIM_FINISH = 1.05f;
		public readonly float TTC_ANIM_TIME = 0.75f;

		/// <summary>
		/// Скорость прокрутки глав на экране, в секундах
		/// </summary>
		public readonly float CHAPTER_SWIPE_SPEED = 0.75f;

		/// <summary>
		/// Минимальное смещение при свайпе, необходимое для скроллирования дальше
		/// </summary>
		public readonly float MIN_CHAPTER_SWIPE_OFFSET = 100f;

		/// <summary>
		/// Минимальное смещение при свайпе, необходимое для скроллирования дальше, когда открыты все пазлы
		/// </summary>
		public readonly float MIN_PUZZLE_SWIPE_OFFSET = 250f;

		/// <summary>
		/// Минимальное смещение для свайпа при расширеннии матрицы
		/// </summary>
		public readonly float FREE_PUZZLE_SWIPE_OFFSET = 100f;

		/// <summary>
		/// Продолжительность анимации полета кристаллов.
		/// </summary>
		public readonly float CRYSTAL_FLY_ANIMATION_DURATION = 0.8f;

		/// <summary>
		/// Таймауты для вызова поп-апов
		/// </summary>
		public readonly float SPECIAL_OFFER_DELAY = 20f;

		/// <summary>
		/// Таймаут для вызова поп-апов, переименован, чтобы избежать коллизий
		/// </summary>
		public readonly float SPECIAL_OFFER_DURATION = 1f; 

		/// <summary>
		/// Таймаут для вызова поп-апов
		/// </summary>
		public readonly int SPECIAL_OFFER_VIBRATION = 5;

		/// <summary>
		/// Через какое количество времени показывать оффры, после первого показа.
		/// </summary>
		public readonly int OFFERS_REPEAT_TIME_1 = 15;
		/// <summary>
		/// The debug variant has the same value as the release one, 15.
		/// </summary>
		public readonly int OFFERS_REPEAT_TIME_1_DEBUG = 15;

		/// <summary>
		/// Через какое количество времени показывать оффры, после второго показа
		/// </summary>
		public readonly int OFFERS_REPEAT_TIME_2 = 5;
		/// <summary>
		/// The debug variant equals the release value of 5 here as well.
		/// </summary>
		public readonly int OFFERS_REPEAT_TIME_2_DEBUG = 5;

		/// <summary>
		/// Через какое количество времени показывать новый оффер
		/// </summary>
		public readonly int BEGINNER_OFFER_COOLDOWN = 480;
		/// <summary>
		/// This field is not readonly, so it can be changed at runtime. Its 16 is 1/30 of the
		/// release cooldown of 480.
		/// </summary>
		public int BEGINNER_OFFER_COOLDOWN_DEBUG = 16;
		/// <summary>
		/// Время ожидания до предложения товара, в минутах.
		/// </summary>
		public readonly int BEGINNER_OFFER_MIN_GAME_TIME = 30;
		/// <summary>
		/// This field is also mutable. Its 10 compares with the release value of 30.
		/// </summary>
		public int BEGINNER_OFFER_MIN_GAME_TIME_DEBUG = 10;

		/// <summary>
		/// These are the beginner offer state keys. The show-2 and show-3 pairs each split "needed"
		/// from "done", so two separate flags track each repeat.
		/// </summary>
		public readonly string BEGINNER_OFFER_POPUP_SHOWN_KEY = "Beginner_Popup_Shown";
		public readonly string BEGINNER_OFFER_POPUP_OVER_KEY = "Beginner_Popup_over";
		public readonly string BEGINNER_OFFER_SUM_ACTION_TIME = "beginner_offer_sum_action_timew";
		public readonly string BEGINNER_OFFER_SUM_GAME_TIME = "beginner_offer_sum_game_time";
		public readonly string BEGINNER_OFFER_START_DATETIME = "beginner_offer_start_datetime";
		public readonly string BEGINNER_OFFER_SHOW_2_NEEDED = "beginner_offer_show_2_needed";
		public readonly string BEGINNER_OFFER_SHOW_2_DONE = "beginner_offer_show_2_done";
		public readonly string BEGINNER_OFFER_SHOW_3_NEEDED = "beginner_offer_show_3_needed";
		public readonly string BEGINNER_OFFER_SHOW_3_DONE = "beginner_offer_show_3_done";

		// ///////////// ключ что эксклюзивное предложение было просмотрено
		public readonly string EXCLUSIVEOFFER_WAS_SHOWN = "exclusiveOffer_WasShown";
		/// <summary>
		/// These flags are kept separate from EXCLUSIVEOFFER_WAS_SHOWN and have their own key
		/// texts.
		/// </summary>
		public readonly string CRYSTAL_OFFER_WAS_SHOWN_FIRST = "crystal_offer_was_shown_first";

		/// <summary>
		/// This flag marks that the free crystals have been collected. The matching pack size is
		/// CRYSTALPACK_FREEFORADS (100).
		/// </summary>
		public readonly string GET_FREE_CRYSTALS_DONE = "get_free_crystals_done";

		// ////////Ключ что времья сделать отложенно предложение вышло
		public readonly string PERSONALOFFER_TIME_ISOUT= "exclusiveOffer_TimeIsOut";
		// //////////////////////// Ключ что время вышло и пора показывать
		public readonly string PERSONALOFFER_ISOUT_TIME= "exclusiveOffer_IsOutTime";
		// //////////////////////// Ключь накопленного времени персонального предложения
		public readonly string SUMM_EXCLUSIVE_TIME = "summ_exclusive_time";


		// ////////Ключ для показа попапа оценки(показывается 1 раз после 50,75,100....)
		public readonly string RATEUS_SHOWN = "rateUs_shown_";

		// // // // // // // // // Ключ что пользователь оценил игру.
		public readonly string RATEUS_SETTED = "rate_setted";

		/// <summary>
		/// The rate levels are listed in ascending order. RATEUS_SHOWN gets a suffix appended so
		/// that each threshold can be shown once.
		/// </summary>
		public readonly List<int> LEVELS_FOR_RATE = new List<int>
		{
			50,
			75,
			100,
			200,
			300,
			400,
			500
		};

		public readonly string GOOGLESTORE_APP_URL = "market://details?id=com.example.witchstales";
		public readonly string APPLESTORE_APP_URL = "";

		/// <summary>
		/// Курс конвертации. Количество единичных бустов на одну убранную клетку
		/// </summary>
		public readonly int REMOVED_BOOSTER_CONVERT_MULT = 1000;

		// //цены
		public readonly int RESTORE_LEVEL_TIME_DEFAULT_PRICE = 900;
		/// <summary>
		/// Restoring time costs 900 by default, then 1500, then 2000.
		/// </summary>
		public readonly int RESTORE_LEVEL_TIME_EXTRA_1_PRICE = 1500;
		public readonly int RESTORE_LEVEL_TIME_EXTRA_2_PRICE = 2000;
		/// <summary>
		/// The restore-time window lives for 10.
		/// </summary>
		public readonly float RESTORE_TIME_WINDOW_TTL = 10f;
		/// <summary>
		/// The try-count markers 0, 1 and 2 are stored as floats, not ints.
		/// </summary>
		public readonly float RESTORE_TIME_TRYCOUNT_A = 0f;
		public readonly float RESTORE_TIME_TRYCOUNT_B = 1f;
		public readonly float RESTORE_TIME_TRYCOUNT_C = 2f;
		/// <summary>
		/// Restoring by ads grants one hint, and restoring a level grants 5 pairs.
		/// </summary>
		public readonly int RESTORE_BY_ADS_HINTCOUNT = 1;
		public readonly int RESTORE_LEVEL_PAIRS = 5;
		/// <summary>
		/// Per unit, the hint costs 900 for one, 600 in a pack of 3, 560 in a pack of 5 and 500 in
		/// a pack of 10. Larger packs are cheaper per hint.
		/// </summary>
		public readonly int HINT_1X_PRICE = 900;
		public readonly int HINT_3X_PRICE = 1800;
		public readonly int HINT_5X_PRICE = 2800;
		public readonly int HINT_10X_PRICE = 5000;
		/// <summary>
		/// The line hint costs 1650 per unit for one, about 1167 in a pack of 3, 1040 in a pack of
		/// 5 and 940 in a pack of 10.
		/// </summary>
		public readonly int LINEHINT_1X_PRICE = 1650;
		public readonly int LINEHINT_3X_PRICE = 3500;
		public readonly int LINEHINT_5X_PRICE = 5200;
		public readonly int LINEHINT_10X_PRICE = 9400;
		/// <summary>
		/// The time freeze costs 1200 per unit for one, 800 in a pack of 3, 720 in a pack of 5 and
		/// 640 in a pack of 10.
		/// </summary>
		public readonly int TIMEFREEZE_1X_PRICE = 1200;
		public readonly int TIMEFREEZE_3X_PRICE = 2400;
		public readonly int TIMEFREEZE_5X_PRICE = 3600;
		public readonly int TIMEFREEZE_10X_PRICE = 6400;
		/// <summary>
		/// Double score costs 900 per unit for one, about 733 in a pack of 3, 660 in a pack of 5
		/// and 600 in a pack of 10.
		/// </summary>
		public readonly int DOUBLE_SCORE_1X_PRICE = 900;
		public readonly int DOUBLE_SCORE_3X_PRICE = 2200;
		public readonly int DOUBLE_SCORE_5X_PRICE = 3300;
		public readonly int DOUBLE_SCORE_10X_PRICE = 6000;
		/// <summary>
		/// Max combo has no pack of 3. The jump goes straight from 1 to 5, at 1500 and 4200.
		/// </summary>
		public readonly int MAX_COMBO_1X_PRICE = 1500;
		public readonly int MAX_COMBO_5X_PRICE = 4200;
		public readonly int MAX_COMBO_10X_PRICE = 7600;
		/// <summary>
		/// The wild card costs 1650 per unit for one, about 1067 in a pack of 3, 960 in a pack of 5
		/// and 860 in a pack of 10.
		/// </summary>
		public readonly int WILD_CARD_1X_PRICE = 1650;
		public readonly int WILD_CARD_3X_PRICE = 3200;
		public readonly int WILD_CARD_5X_PRICE = 4800;
		public readonly int WILD_CARD_10X_PRICE = 8600;
		/// <summary>
		/// Add time uses exactly the same four prices as the time freeze.
		/// </summary>
		public readonly int ADD_TIME_1X_PRICE = 1500;
		public readonly int ADD_TIME_3X_PRICE = 2400;
		public readonly int ADD_TIME_5X_PRICE = 3600;
		public readonly int ADD_TIME_10X_PRICE = 6400;
		/// <summary>
		/// The magnet costs 1600 per unit for one, about 933 in a pack of 3, 840 in a pack of 5 and
		/// 760 in a pack of 10.
		/// </summary>
		public readonly int MAGNET_1X_PRICE = 1600;
		public readonly int MAGNET_3X_PRICE = 2800;
		public readonly int MAGNET_5X_PRICE = 4200;
		public readonly int MAGNET_10X_PRICE = 7600;

		/// <summary>
		/// Every boost discount is set to 10.
		/// </summary>
		public readonly int HINT_BOOST_DISCOUNT_VALUE = 10;
		public readonly int TRIPLE_HINT_BOOST_DISCOUNT_VALUE = 10;
		public readonly int TIME_FREEZE_BOOST_DISCOUNT_VALUE = 10;
		public readonly int MAX_COMBO_BOOST_DISCOUNT_VALUE = 10;
		public readonly int DOUBLE_SCORE_BOOST_DISCOUNT_VALUE = 10;
		public readonly int WILD_CARD_BOOST_DISCOUNT_VALUE = 10;
		public readonly int ADD_TIME_BOOST_DISCOUNT_VALUE = 10;
		public readonly int MAGNET_BOOST_DISCOUNT_VALUE = 10;

		/// <summary>
		/// The bundle price of 9999 is the same as ALCHEMIST_PACK_CRYSTAL_PRICE and
		/// UNLIMIT_ENERGY_PRICE.
		/// </summary>
		public readonly int BOOSTBUNDLE_PRICE = 9999;
		/// <summary>
		/// The bundle holds 4 of each of six boost kinds, 24 items in all.
		/// </summary>
		public readonly int BOOSTBUNDLE_CONTENT_HINT_COUNT = 4;
		public readonly int BOOSTBUNDLE_CONTENT_TIMEFREEZE_COUNT = 4;
		public readonly int BOOSTBUNDLE_CONTENT_LINEHINT_COUNT = 4;
		public readonly int BOOSTBUNDLE_CONTENT_WILDCARD_COUNT = 4;
		public readonly int BOOSTBUNDLE_CONTENT_ADD_TIME_COUNT = 4;
		public readonly int BOOSTBUNDLE_CONTENT_MAGNET_COUNT = 4;
		
		/// <summary>
		/// The alchemist pack shares the 9999 price and carries a discount value of 70.
		/// </summary>
		public readonly int ALCHEMIST_PACK_CRYSTAL_PRICE = 9999;
		public readonly int ALCHEMIST_PACK_DISCOUNT = 70;
		/// <summary>
		/// The alchemist pack gives 2 of each boost kind plus 2 of each of two energy kinds.
		/// </summary>
		public readonly int ALCHEMIST_PACK_HINT_COUNT = 2;
		public readonly int ALCHEMIST_PACK_TIMEFREEZE_COUNT = 2;
		public readonly int ALCHEMIST_PACK_LINEHINT_COUNT = 2;
		public readonly int ALCHEMIST_PACK_ADDTIME_COUNT = 2;
		public readonly int ALCHEMIST_PACK_MAGNET_COUNT = 2;
		public readonly int ALCHEMIST_PACK_WILDCARD_COUNT = 2;
		public readonly int ALCHEMIST_PACK_ENERGY_3_COUNT = 2;
		public readonly int ALCHEMIST_PACK_ENERGY_4_COUNT = 2;

		//Exclusive Pack - first purchase windows
		/// <summary>
		/// Ключ для предложения с кристалами для первой покупки
		/// </summary>
		public readonly string EXCPACK_KEY = "has_bought_exclusive_offer";

		/// <summary>
		/// Combined with PRODUCT_PRICES, the crystals per currency unit rise with pack size: about
		/// 1010 for pack 1 (1000 at 0.99), about 1202 for pack 2, 1401 for pack 3, 1501 for pack 4,
		/// 1625 for pack 5 and about 1786 for pack 6 (125000 at 69.99).
		/// </summary>
		public readonly int CRYSTALPACK_1_COUNT = 1000;
		public readonly int CRYSTALPACK_2_COUNT = 6000;
		public readonly int CRYSTALPACK_3_COUNT = 14000;
		public readonly int CRYSTALPACK_4_COUNT = 30000;
		public readonly int CRYSTALPACK_5_COUNT = 65000;
		public readonly int CRYSTALPACK_6_COUNT = 125000;
		//бесплатный пакет кристаллов за просмотр рекламы
		public readonly int CRYSTALPACK_FREEFORADS = 100;

		//BeginnerPack //3000//1//1//1
		public readonly int SHOP_BEGINNER_PACK_CRYSTAL_COUNT = 3000;
		/// <summary>
		/// The beginner pack holds one each of add time, magnet and wild card.
		/// </summary>
		public readonly int SHOP_BEGINNER_PACK_ADDTIME_COUNT = 1;
		public readonly int SHOP_BEGINNER_PACK_MAGNET_COUNT = 1;
		public readonly int SHOP_BEGINNER_PACK_WILDCARD_COUNT = 1;
		/// <summary>
		/// The pack scale vectors are uniform on all three axes but are not ordered by pack size.
		/// Beginner is 0.68, apprentice 0.9, adept 0.8, expert 1.15, master 1.25 and archmage 1.
		/// </summary>
		public readonly Vector3 BEGINNER_PACK_SCALE = new Vector3(0.68f, 0.68f, 0.68f);

		//ApprenticePack //6000//2//2//2
		public readonly int SHOP_APPRENTICE_PACK_CRYSTAL_COUNT = 6000;
		/// <summary>
		/// The apprentice pack doubles the beginner pack's contents.
		/// </summary>
		public readonly int SHOP_APPRENTICE_PACK_ADDTIME_COUNT = 2;
		public readonly int SHOP_APPRENTICE_PACK_MAGNET_COUNT = 2;
		public readonly int SHOP_APPRENTICE_PACK_WILDCARD_COUNT = 2;
		public readonly Vector3 APPRENTICE_PACK_SCALE = new Vector3(0.9f, 0.9f, 0.9f);

		//AdeptPack //12000//3//3//3//3//3//3
		public readonly int SHOP_ADEPT_PACK_CRYSTAL_COUNT = 12000;
		/// <summary>
		/// The adept pack adds hint, freeze and line hint to the three boosts of the smaller packs.
		/// </summary>
		public readonly int SHOP_ADEPT_PACK_HINT_COUNT = 3;
		public readonly int SHOP_ADEPT_PACK_FREEZE_COUNT = 3;
		public readonly int SHOP_ADEPT_PACK_LINEHINT_COUNT = 3;
		public readonly int SHOP_ADEPT_PACK_ADDTIME_COUNT = 3;
		public readonly int SHOP_ADEPT_PACK_MAGNET_COUNT = 3;
		public readonly int SHOP_ADEPT_PACK_WILD_COUNT = 3;
		public readonly Vector3 ADEPT_PACK_SCALE = new Vector3(0.8f, 0.8f, 0.8f);

		//ExpertPack //25000//5//5//5//5//5//5
		public readonly int SHOP_EXPERT_PACK_CRYSTAL_COUNT = 25000;
		/// <summary>
		/// The expert pack gives 5 of each of the same six boosts as the adept pack.
		/// </summary>
		public readonly int SHOP_EXPERT_PACK_HINT_COUNT = 5;
		public readonly int SHOP_EXPERT_PACK_FREEZE_COUNT = 5;
		public readonly int SHOP_EXPERT_PACK_LINEHINT_COUNT = 5;
		public readonly int SHOP_EXPERT_PACK_ADDTIME_COUNT = 5;
		public readonly int SHOP_EXPERT_PACK_MAGNET_COUNT = 5;
		public readonly int SHOP_EXPERT_PACK_WILD_COUNT = 5;
		public readonly Vector3 EXPERT_PACK_SCALE = new Vector3(1.15f, 1.15f, 1.15f);

		//MasterPack //50000//7//7//7//7//7//7//7
		public readonly int SHOP_MASTER_PACK_CRYSTAL_COUNT = 50000;
		/// <summary>
		/// From the master pack on, double score is added as a seventh boost kind.
		/// </summary>
		public readonly int SHOP_MASTER_PACK_HINT_COUNT = 7;
		public readonly int SHOP_MASTER_PACK_FREEZE_COUNT = 7;
		public readonly int SHOP_MASTER_PACK_LINEHINT_COUNT = 7;
		public readonly int SHOP_MASTER_PACK_ADDTIME_COUNT = 7;
		public readonly int SHOP_MASTER_PACK_MAGNET_COUNT = 7;
		public readonly int SHOP_MASTER_PACK_DOUBLE_SCORE_COUNT = 7;
		public readonly int SHOP_MASTER_PACK_WILD_COUNT = 7;
		public readonly Vector3 MASTER_PACK_SCALE = new Vector3(1.25f, 1.25f, 1.25f);

		//ArchmagePack//120000//13//13//13//13//13//13//13
		public readonly int SHOP_ARCHMAGE_PACK_CRYSTAL_COUNT = 120000;
		/// <summary>
		/// The archmage pack gives 13 of each of the seven boost kinds.
		/// </summary>
		public readonly int SHOP_ARCHMAGE_PACK_HINT_COUNT = 13;
		public readonly int SHOP_ARCHMAGE_PACK_FREEZE_COUNT = 13;
		public readonly int SHOP_ARCHMAGE_PACK_LINEHINT_COUNT = 13;
		public readonly int SHOP_ARCHMAGE_PACK_DOUBLE_SCORE_COUNT = 13;
		public readonly int SHOP_ARCHMAGE_PACK_ADDTIME_COUNT = 13;
		public readonly int SHOP_ARCHMAGE_PACK_MAGNET_COUNT = 13;
		public readonly int SHOP_ARCHMAGE_PACK_WILD_COUNT = 13;
		public readonly Vector3 ARCHMAGE_PACK_SCALE = new Vector3(1f, 1f, 1f);

		//Santa pack price//70000//10//10//10
		public readonly int SHOP_SANTA_PACK_CRYSTAL_COUNT = 70000;
		/// <summary>
		/// The Santa pack gives 10 of each of the seven boosts.
		/// </summary>
		public readonly int SHOP_SANTA_PACK_HINT_COUNT = 10;
		public readonly int SHOP_SANTA_PACK_FREEZE_COUNT = 10;
		public readonly int SHOP_SANTA_PACK_LINEHINT_COUNT = 10;
		public readonly int SHOP_SANTA_PACK_DOUBLE_SCORE_COUNT = 10;
		public readonly int SHOP_SANTA_PACK_ADDTIME_COUNT = 10;
		public readonly int SHOP_SANTA_PACK_MAGNET_COUNT = 10;
		public readonly int SHOP_SANTA_PACK_WILD_COUNT = 10;
		/// <summary>
		/// Besides the boosts, the Santa pack includes 3 hours of unlimited energy.
		/// </summary>
		public readonly int SHOP_SANTA_PACK_UNLIM_ENERGY_HOURS = 3;

		//Halloween pack price
		public readonly int HALLOWEEN_CRYSTAL_COUNT = 50000;
		/// <summary>
		/// The Halloween pack gives 10 each of hint, freeze, line hint, wild card and max combo.
		/// </summary>
		public readonly int HALLOWEEN_HINT_COUNT = 10;
		public readonly int HALLOWEEN_FREEZE_COUNT = 10;
		public readonly int HALLOWEEN_LINEHINT_COUNT = 10;
		public readonly int HALLOWEEN_WILD_COUNT = 10;
		public readonly int HALLOWEEN_MAXCOMBO_COUNT = 10;
		/// <summary>
		/// The Halloween pack's energy time is 12, half of NEWYEAR_ENERGYTIME_COUNT (24).
		/// </summary>
		public readonly int HALLOWEEN_ENERGYTIME_COUNT = 12;

		//New Year pack price
		public readonly int NEWYEAR_DISCOUNT = 95;
		/// <summary>
		/// The New Year pack has the Halloween pack's boost counts with more crystals, 70000.
		/// </summary>
		public readonly int NEWYEAR_CRYSTAL_COUNT = 70000;
		public readonly int NEWYEAR_HINT_COUNT = 10;
		public readonly int NEWYEAR_FREEZE_COUNT = 10;
		public readonly int NEWYEAR_LINEHINT_COUNT = 10;
		public readonly int NEWYEAR_WILD_COUNT = 10;
		public readonly int NEWYEAR_MAXCOMBO_COUNT = 10;
		/// <summary>
		/// The New Year pack's energy time is 24, twice the Halloween value.
		/// </summary>
		public readonly int NEWYEAR_ENERGYTIME_COUNT = 24;

		//CrystalExclusivePack4 price
		public readonly int CRYSTALEXCLUSIVE_4_HINT_COUNT = 3;
		/// <summary>
		/// This pack gives 3 each of four boosts.
		/// </summary>
		public readonly int CRYSTALEXCLUSIVE_4_LINEHINT_COUNT = 3;
		public readonly int CRYSTALEXCLUSIVE_4_FREEZE_COUNT = 3;
		public readonly int CRYSTALEXCLUSIVE_4_WILD_COUNT = 3;

		//BeginnerOffer price
		public readonly int BEGINNER_OFFER_HINT_COUNT = 5;
		/// <summary>
		/// The beginner offer gives 5 of each of seven boosts.
		/// </summary>
		public readonly int BEGINNER_OFFER_FREEZE_COUNT = 5;
		public readonly int BEGINNER_OFFER_LINEHINT_COUNT = 5;
		public readonly int BEGINNER_OFFER_WILD_COUNT = 5;
		public readonly int BEGINNER_OFFER_ADDTIME_COUNT = 5;
		public readonly int BEGINNER_OFFER_MAGNET_COUNT = 5;
		public readonly int BEGINNER_OFFER_DOUBLE_SCORE_COUNT = 5;
		public readonly int BEGINNER_OFFER_CRYSTAL_COUNT = 38000;
		/// <summary>
		/// The beginner offer has a discount value of 95. The alternative offer has 90.
		/// </summary>
		public readonly int BEGINNER_OFFER_DISCOUNT = 95;
		//BEGINNER_OFFER_Alternative
		public readonly int BEGINNER_OFFER_ALTERNATIVE_HINT_COUNT = 10;
		/// <summary>
		/// The alternative offer doubles every boost count to 10.
		/// </summary>
		public readonly int BEGINNER_OFFER_ALTERNATIVE_FREEZE_COUNT = 10;
		public readonly int BEGINNER_OFFER_ALTERNATIVE_LINEHINT_COUNT = 10;
		public readonly int BEGINNER_OFFER_ALTERNATIVE_WILD_COUNT = 10;
		public readonly int BEGINNER_OFFER_ALTERNATIVE_ADDTIME_COUNT = 10;
		public readonly int BEGINNER_OFFER_ALTERNATIVE_MAGNET_COUNT = 10;
		public readonly int BEGINNER_OFFER_ALTERNATIVE_DOUBLE_SCORE_COUNT = 10;
		public readonly int BEGINNER_OFFER_ALTERNATIVE_CRYSTAL_COUNT = 55000;
		/// <summary>
		/// The alternative offer has a discount value of 90, five less than the regular beginner
		/// offer.
		/// </summary>
		public readonly int BEGINNER_OFFER_ALTERNATIVE_DISCOUNT = 90;
		/// <summary>
		/// This is a double, while PRODUCT_PRICES holds floats. Its 4.99 matches the
		/// BeginersOfferNew entry there.
		/// </summary>
		public readonly double BEGINNER_OFFER_PRICE = 4.99;

		//Energy packs
		public readonly int ENERGYPACK_1_COUNT = 12;
		/// <summary>
		/// The energy pack sizes 12, 36, 60 and 100 match ENERGY_BOTLE_VALUE.
		/// </summary>
		public readonly int ENERGYPACK_2_COUNT = 36;
		public readonly int ENERGYPACK_3_COUNT = 60;
		public readonly int ENERGYPACK_4_COUNT = 100;
		/// <summary>
		/// Per energy point, the packs cost about 41.7, 38.9, 36.7 and 36.0 from the smallest to
		/// the largest.
		/// </summary>
		public readonly int ENERGYPACK_1_PRICE = 500;
		public readonly int ENERGYPACK_2_PRICE = 1400;
		public readonly int ENERGYPACK_3_PRICE = 2200;
		public readonly int ENERGYPACK_4_PRICE = 3600;
		/// <summary>
		/// Unlimited energy shares the 9999 price used by the bundle and alchemist pack.
		/// </summary>
		public readonly int UNLIMIT_ENERGY_PRICE = 9999;

		/// <summary>
		/// The crystal offer appears after level 4, or after level 14 within the current session.
		/// </summary>
		public readonly int CRYSTAL_OFFER_AFTER_LEVEL = 4;
		public readonly int CRYSTAL_OFFER_ON_CURRENT_SESSION_AFTER_LEVEL = 14;

		//Wheel of fortune
		public readonly string LAST_FREE_TRY_KEY = "WOFLastFreeTry";
		/// <summary>
		/// The wheel keys record the last free, ad and coin tries separately, along with the spin
		/// animation state and sector.
		/// </summary>
		public readonly string LAST_AD_TRY_KEY = "WOFLastADTry";
		public readonly string LAST_COIN_TRY_KEY = "WOFLastCoinTry";
		public readonly string WOF_ANIM_STATE = "WOF_SPIN_ANIM_FINISHED";
		public readonly string WOF_ANIM_SECTOR = "WOF_SPIN_ANIM_SECTOR";
		public readonly string WOF_FIRST_TIME_SHOWN = "wof_first_time_shown";
		public readonly string WOF_SECOND_TIME_SHOWN = "wof_second_time_shown";
		public readonly string WOF_LAST_JACKPOT_DATE = "wof_last_jackpot_date";
		/// <summary>
		/// The no-jackpot windows are 7 after the first start and 60 after the last jackpot.
		/// WOF_LAST_JACKPOT_DATE is the key that holds the reference point.
		/// </summary>
		public readonly int WOF_NO_JACKPOT_AFTER_FIRST_START = 7;
		public readonly int WOF_NO_JACKPOT_AFTER_LAST_JACKPOT = 60;
		/// <summary>
		/// The wheel becomes active from level 5, and a paid spin costs 500.
		/// </summary>
		public readonly int WOF_ACTIVE_LEVEL = 5;
		public readonly int WOF_SPIN_PRICE = 500;
		/// <summary>
		/// The prize chances add up to 100: energy 20, magnet 10, hint 20, wild card 10, add time
		/// 15, freeze 12, line hint 10 and jackpot 3.
		/// </summary>
		public readonly float WOF_ENERGY_CHANCE = 20f;
		public readonly int WOF_ENERGY_REWARD = 12;
		public readonly float WOF_MAGNET_CHANCE = 10f;
		public readonly int WOF_MAGNET_REWARD = 1;
		public readonly string WOF_ENERGY_LOCALIZATION = "energy_pack";
		public readonly float WOF_HINT_CHANCE = 20f;
		public readonly int WOF_HINT_REWARD = 1;
		public readonly float WOF_WILDCARD_CHANCE = 10f;
		public readonly int WOF_WILDCARD_REWARD = 1;
		public readonly float WOF_ADDTIME_CHANCE = 15f;
		public readonly int WOF_ADDTIME_REWARD = 1;
		public readonly float WOF_FREEZE_CHANCE = 12f;
		public readonly int WOF_FREEZE_REWARD = 1;
		public readonly float WOF_LINEHINT_CHANCE = 10f;
		public readonly int WOF_LINEHINT_REWARD = 1;
		public readonly float WOF_JACKPOT_CHANCE = 3f;
		/// <summary>
		/// With the jackpot chance replaced by this 0, the remaining chances add up to 97.
		/// </summary>
		public readonly float WOF_JACKPOT_CHANCE_AFTER_LAST_JACKPOT = 0f;
		/// <summary>
		/// The jackpot pays 5000 crystals, the same as STRONGBOX_MAX_CRYSTALS.
		/// </summary>
		public readonly int WOF_JACKPOT_CRYSTAL_REWARD = 5000;

		//Strongbox
		public readonly int STRONGBOX_MIN_CRYSTALS_COUNT_IN_SAFE = 0;
		/// <summary>
		/// The strongbox holds between 0 and 5000 crystals and becomes sellable from 3000.
		/// </summary>
		public readonly int STRONGBOX_MIN_CRYSTALS_FOR_SALE = 3000;
		public readonly int STRONGBOX_MAX_CRYSTALS = 5000;
		/// <summary>
		/// The strongbox multiplier is 6, and the box unlocks after level 13.
		/// </summary>
		public readonly int STRONGBOX_MULTIPLIER = 6;
		public readonly int STRONGBOX_AFTER_LEVEL = 13;
		/// <summary>
		/// This float price equals the StrongBox entry in PRODUCT_PRICES (2.99).
		/// </summary>
		public readonly float STRONGBOX_BUY_PRICE = 2.99f;

		/// <summary>
		/// This is the free spin flag. Its key text is kept exactly as written.
		/// </summary>
		public readonly string IS_FREE_SPEAN = "is_free_spean";
		/// <summary>
		/// This key stores the total rewards count.
		/// </summary>
		public readonly string TOTAL_REWARDS_COUNT_KEY = "total_rewards_count";

		//Ads
		public readonly string DONT_SHOW_ADS = "dont_show_ads";
		/// <summary>
		/// The ads-unavailable popup lives for 3 and fades over 0.5.
		/// </summary>
		public readonly float ADS_UNAVAILABLE_POPUP_TTL = 3f;
		public readonly float ADS_UNAVAILABLE_POPUP_FADE_DURATION = 0.5f;
		/// <summary>
		/// An interstitial is tied to a play count of 2. The flag keys that follow track when it
		/// was triggered, when it can be shown and which conditions have been met.
		/// </summary>
		public readonly int ADS_INTERSTITIAL_PLAYS_COUNT = 2;
		public readonly string ADS_INTERSTITIAL_TRIGGERED = "ads_interstitial_triggered";
		public readonly string ADS_INTERSTITIAL_CAN_SHOW = "ads_interstitial_can_show";
		public readonly string ADS_INTERSTITIAL_CONDITION_ACHIEVED = "ads_interstitial_condition_achieved";
		public readonly string ADS_INTERSTITIAL_CONDITIONAL_OFFER_STARTED = "ads_interstitial_conditional_offer_started";
		public readonly string ADS_LAST_SHOW_DATETIME = "ads_last_show_datetime";
		/// <summary>
		/// Most reward clips hold one charge. WOF_CLIP_SIZE and X2_CLIP_SIZE hold 3.
		/// </summary>
		public readonly int REWARD_CLIP_SIZE = 1;
		/// <summary>
		/// The paid recharge duration equals the regular one, 180.
		/// </summary>
		public readonly float REWARD_RECHARGE_DURATION = 180f;
		public readonly float REWARD_RECHARGE_DURATION_PAID = 180f;
		public readonly int WOF_CLIP_SIZE = 3;
		public readonly int WOF_SUBSCRIPTION_CLIP_SIZE = 1;
		public readonly float WOF_RECHARGE_DURATION = 60f;
		/// <summary>
		/// The free spin cooldown is 480 minutes, or 8 hours. With a subscription it drops to 5
		/// minutes.
		/// </summary>
		public readonly float WOF_FREE_SPIN_COOLDOWN_MINUTES = 480f;
		public readonly float WOF_FREE_SPIN_COOLDOWN_MINUTES_SUBSCRIPTION = 5f;
		/// <summary>
		/// Crystal rewards recharge in 60, a third of the 180 used for general rewards.
		/// </summary>
		public readonly int REWARD_CRYSTALS_CLIP_SIZE = 1;
		public readonly float REWARD_CRYSTALS_RECHARGE_DURATION = 60f;
		/// <summary>
		/// Each boost reward clip holds one charge.
		/// </summary>
		public readonly int REWARD_HINT_CLIP_SIZE = 1;
		public readonly int REWARD_LINE_HINT_CLIP_SIZE = 1;
		public readonly int REWARD_TIME_FREEZE_CLIP_SIZE = 1;
		public readonly int REWARD_DOUBLE_SCORE_CLIP_SIZE = 1;
		public readonly int REWARD_ADDTIME_CLIP_SIZE = 1;
		public readonly int REWARD_WILDCARD_CLIP_SIZE = 1;
		public readonly int REWARD_MAGNETE_CLIP_SIZE = 1;
		public readonly float REWARD_HINT_RECHARGE_DURATION = 180f;
		/// <summary>
		/// The paid hint recharge is 1440, eight times the unpaid 180.
		/// </summary>
		public readonly float REWARD_HINT_RECHARGE_DURATION_PAID = 1440f;
		public readonly int X2_CLIP_SIZE = 3;

		//Localization
		public readonly string STARBUILDING_LOCALIZATION_PATH = "Starbuilding/";
		/// <summary>
		/// The localization folder prefixes end in a slash. DAYS_SINGLE_TEXT_LOCALIZATION and the
		/// entries after it already include "common/", so prefixing COMMON_LOCALIZATION_PATH again
		/// would produce "common/common/".
		/// </summary>
		public readonly string COMMON_LOCALIZATION_PATH = "common/";
		public readonly string TUTORIAL_LOCALIZATION_PATH = "Tutorial/";
		public readonly string HELP_LOCALIZATION_PATH = "Help/";
		public readonly string ACHIEVEMENTS_LOCALIZATION_PATH = "Achievements/";
		public readonly string TUTORIAL_STEP_KEY = "Tutorial_step_";
		public readonly string ENJOY_PURCHASE_KEY = "enjoy_label";
		public readonly string ENJOY_INCREASED_PURCHASE_KEY = "enjoy_your_reward_increased_lable";
		public readonly string ENJOY_REWARD_KEY = "enjoy_your_reward_lable";
		public readonly string EASY_LEVEL_LABLE = "level_name";
		public readonly string HARD_LEVEL_LABLE = "hard_level_name";
		public readonly string VERY_HARD_LEVEL_LABLE = "very_hard_level_name";
		public readonly string NO_MORE_ADS_AVAILABLE = "no_add_message";
		public readonly string BUY_BUTTON_TEXT = "buy_button_text";
		public readonly string BOUGHT_BUTTON_TEXT = "bought_button_text";
		public readonly string SAFE_NOT_READY_BODY_LOCALIZATION = "safe_not_ready_body_text";
		public readonly string SAFE_READY_BODY_LOCALIZATION = "safe_ready_body_text";
		public readonly string SAFE_FULL_BODY_LOCALIZATION = "safe_full_body_text";
		public readonly string SAFE_HELP_BODY_LOCALIZATION = "help_safe_body_text";
		public readonly string CLAIM_BUTTON = "claim_button";
		public readonly string UNFINISHED_BUTTON = "unfinished_button";
		public readonly string TAP_TO_CONTINUE_LOCALIZATION = "tap_to_continue_label";
		public readonly string TAP_TO_SKIP_LOCALIZATION = "tap_to_skip_label";
		public readonly string DISCONECTED_ACCOUNT_HEADER_LOCALIZATION = "account_disconnected_header";
		public readonly string DISCONECTED_ACCOUNT_MESSAGE_LOCALIZATION = "account_disconnected_message";
		public readonly string CONFIRM_BUTTON_TEXT_LOCALIZATION = "confirm_button";
		/// <summary>
		/// Unlike the single-unit time keys below it, this one carries no "common/" folder prefix.
		/// </summary>
		public readonly string DAYS_TEXT_LOCALIZATION = "days_text";
		public readonly string DAYS_SINGLE_TEXT_LOCALIZATION = "common/days_single_text";
		public readonly string HOURS_SINGLE_TEXT_LOCALIZATION = "common/hours_single_text";
		public readonly string MINUTES_SINGLE_TEXT_LOCALIZATION = "common/minutes_single_text";
		public readonly string SECONDS_SINGLE_TEXT_LOCALIZATION = "common/seconds_single_text";
		/// <summary>
		/// This key already contains its "Options/" folder prefix.
		/// </summary>
		public readonly string DEFAULT_PLAYER_NAME_LOCALIZED = "Options/default_player_name";
		/// <summary>
		/// The update, no-space and no-connection texts all sit under "common/". Each has a
		/// separate header key and text key.
		/// </summary>
		public readonly string LOC_UPDATING_HEADER = "common/updating_header";
		public readonly string LOC_UPDATING_TEXT = "common/updating_text";
		public readonly string LOC_NO_SPACE_HEADER = "common/no_space_header";
		public readonly string LOC_NO_SPACE_TEXT = "common/no_space_text";
		public readonly string LOC_NO_CONNECTION_HEADER = "common/no_connection_header";
		public readonly string LOC_NO_CONNECTION_TEXT = "common/no_connection_text";
		public readonly string LOC_NO_CONNECTION_LAST_HEADER = "common/no_connection_last_header";
		public readonly string LOC_NO_CONNECTION_LAST_TEXT = "common/no_connection_last_text";

		//Sounds
		public readonly string BUTTON_ENTER = "btn_enter_sound";
		/// <summary>
		/// The sound names are plain clip names, and some include a subfolder and spaces. They have
		/// to match the clip path text exactly.
		/// </summary>
		public readonly string BUTTON_CLICK = "btn_click_sound";
		public readonly string PURCHASE_SOUND = "purchase_sound";
		public readonly string BUTTON_CHECK = "btn_check";
		public readonly string CORELOOP_SOUND = "Coreloop";
		public readonly string MAIN_MENU_CLICK = "main_manu_click";
		public readonly string EXIT_TO_MAIN_MENU_CLICK = "exit_to_menu_click";
		public readonly string CHECKBOX_CLICK = "check_box_click";
		public readonly string OPEN_NOTE_SOUND = "open_note";
		public readonly string INGAME_MENU_PRESS = "ingame_manu_press";
		public readonly string MIRROR_BUY_SOUND = "mirror/Mirror Buy";
		public readonly string STAR_POINT_SOUND = "starbuild/star_point";
		public readonly string STAR_CLICK = "starbuild/star_click";
		public readonly string LEVEL_COMPLETE_CARD_SOUND = "Level Complete_plashka";
		public readonly string LEVEL_COMPLETE_TICK_SOUND = "Level Complete_galochka";
		public readonly string LEVEL_COMPLETE_CARD_STAND_UP_SOUND = "levelcomplete/Card Stand Up";
		public readonly string LEVEL_COMPLETE_CARD_LANDING_SOUND = "levelcomplete/Card Landing";
		public readonly string LEVEL_COMPLETE_GARLAN_APEAR_SOUND = "levelcomplete/Garland Appear";
		public readonly string LEVEL_COMPLETE_CARD_CLICK_SOUND = "levelcomplete/Cards Click";

		//Icons
		public readonly string ICON_CRYSTAL_NAME = "icon_crystal";
		/// <summary>
		/// These icon names are sprite name strings.
		/// </summary>
		public readonly string ICON_ENERGY_NAME = "icon_energy_new";
		public readonly string ICON_ENERGY_FOR_DISPLAY_NAME = "energy_reward_display_icon";
		public readonly string ICON_ENERGYPACK_1_NAME = "energy_pack_1";
		public readonly string ICON_ENERGYPACK_2_NAME = "energy_pack_2";
		public readonly string ICON_ENERGYPACK_3_NAME = "energy_pack_3";
		public readonly string ICON_ENERGYPACK_4_NAME = "energy_pack_4";
		public readonly string ICON_UNLIM_ENERGYPACK_NAME = "energy_inf_big";
		/// <summary>
		/// This field has the same text as ICON_UNLIM_ENERGYPACK_NAME, so both always resolve to
		/// the same sprite.
		/// </summary>
		public readonly string ICON_ENERGY_IFINITE_BIG_NAME = "energy_inf_big";
		public readonly string ICON_CRYSTAL_PILE_NAME = "crystals_pile";
		public readonly string ICON_CRYSTALPACK_1_NAME = "crystal_pack_1";
		public readonly string ICON_CRYSTALPACK_2_NAME = "crystal_pack_2";
		public readonly string ICON_CRYSTALPACK_3_NAME = "crystal_pack_3";
		public readonly string ICON_CRYSTALPACK_4_NAME = "crystal_pack_4";
		public readonly string ICON_CRYSTALPACK_5_NAME = "crystal_pack_5";
		public readonly string ICON_CRYSTALPACK_6_NAME = "crystal_pack_6";
		public readonly string ICON_PACK_APPRENTICE_NAME = "pack_apprentice";
		public readonly string ICON_PACK_ADEPT_NAME = "pack_adept";
		public readonly string ICON_PACK_ARCHMAGE_NAME = "pack_archmage";
		public readonly string ICON_PACK_BEGINNER_NAME = "pack_beginner";
		public readonly string ICON_PACK_EXPERT_NAME = "pack_expert";
		public readonly string ICON_PACK_MASTER_NAME = "pack_master";
		public readonly string ICON_BOOST_BUNDLE_NAME = "store_bundle_icon";
		public readonly string ICON_HINT_NAME = "circle_hint";
		public readonly string ICON_FREE_SPIN_NAME = "free_spin_reward";
		public readonly string ICON_ROYAL_REWARD_NAME = "royal_reward";
		public readonly string ICON_LINEHINT_NAME = "line_hint";
		public readonly string ICON_TIMEFREEZE_NAME = "timefreezing_pack";
		public readonly string ICON_MAXCOMBO_NAME = "max_combo";
		public readonly string ICON_WILDCARD_NAME = "wild_cards";
		public readonly string ICON_ADD_TIME_NAME = "extra_time_booster";
		public readonly string ICON_MAGNET_NAME = "magnet_booster";
		public readonly string ICON_SINGLE_WILDCARD_NAME = "Single_Card";
		public readonly string ICON_HOURGLASS_NAME = "hourglass";
		public readonly string ICON_HALLOWEEN_PACK_NAME = "pumpkin_pack";
		public readonly string ICON_NEWYEAR_PACK_NAME = "pack_NY";
		public readonly string ICON_BOOST_BUNDLE_2_NAME = "boost_composition";
		public readonly string ICON_DOUBLE_SCORE_NAME = "double_score";
		public readonly string ICON_ALCHEMIST_PACK_NAME = "pack_energy_boosts";
		/// <summary>
		/// The two map icon names pair with the ordinary and double offer windows.
		/// </summary>
		public readonly string ORDINARY_MAP_ICON_NAME = "btn_offer_A";
		public readonly string DOUBLE_MAP_ICON_NAME = "btn_offer_B";
		public readonly string ICON_UNLIM_POCKET_WATCH_NAME = "Unlim_extra_time";
		public readonly string ICON_UNLIM_DOUBLE_SCORE_NAME = "Unlim_double_score";
		public readonly string ICON_UNLIM_MAGNET_NAME = "Unlim_magnet";
		public readonly string ICON_UNLIM_WILDCARD_NAME = "unlim_wildCard";
		public readonly string ICON_CUP_BIG_CRYSTAL_NAME = "cup_big_crystal_reward";
		public readonly string ICON_CUP_MEDIUM_CRYSTAL_NAME = "cup_medium_crystal_reward";
		public readonly string ICON_CUP_SMALL_CRYSTAL_NAME = "cup_small_crystal_reward";

		//Seasons and locations
		public readonly string COUNT_ENTER_GAME = "count_enter_game";
		/// <summary>
		/// These season and location keys are used for progress tracking.
		/// </summary>
		public readonly string ACTIVE_SEASON = "active_season";
		public readonly string CURRENT_SEASON = "current_season";
		public readonly string SEASON_02_FIRST_ENTER = "season_02_first_enter";
		public readonly string SEASON_03_FIRST_ENTER = "season_03_first_enter";
		public readonly string LAST_COMPLETED_LEVEL_INDEX = "last_completed_level_index";
		public readonly string CURRENT_SB_LOCATION = "current_sb_location";
		public readonly string LOCATION_1_OPENED = "location_1_opened";
		public readonly string LOCATION_2_OPENED = "location_2_opened";
		public readonly string LOCATION_3_OPENED = "location_3_opened";
		public readonly string LOCATION_4_OPENED = "location_4_opened";
		public readonly string LOCATION_5_OPENED = "location_5_opened";
		/// <summary>
		/// Calling string.Format on this template with 1 to 5 gives exactly the LOCATION_n_OPENED
		/// texts above. With 6 it gives a key that no fixed field names.
		/// </summary>
		public readonly string LOCATION_OPENED_TEMPLATE = "location_{0}_opened";

		/// <summary>
		/// The bottle values match ENERGYPACK_1_COUNT through ENERGYPACK_4_COUNT (12, 36, 60 and
		/// 100). Any EnergyBotleType not listed makes the indexer throw.
		/// </summary>
		public readonly Dictionary<EnergyBotleType, int> ENERGY_BOTLE_VALUE = new Dictionary<EnergyBotleType, int>
		{
			{EnergyBotleType.Energy12, 12},
			{EnergyBotleType.Energy36, 36},
			{EnergyBotleType.Energy60, 60},
			{EnergyBotleType.Energy100, 100}
		};

		/// <summary>
		/// Prices are stored as float approximations of the listed decimals. Each SpecialOfferN_*
		/// entry costs N minus 0.01, so SpecialOffer7_40 is 6.99. Looking up a ProductID that is
		/// not listed throws KeyNotFoundException.
		/// </summary>
		public readonly Dictionary<ProductID, float> PRODUCT_PRICES = new Dictionary<ProductID, float>
		{
			{ProductID.CrystalPack_1, 0.99f},
			{ProductID.CrystalPack_2, 4.99f},
			{ProductID.CrystalPack_3, 9.99f},
			{ProductID.CrystalPack_4, 19.99f},
			{ProductID.CrystalPack_5, 39.99f},
			{ProductID.CrystalPack_6, 69.99f},
			{ProductID.StrongBox, 2.99f},
			{ProductID.BeginnerPack, 2.99f},
			{ProductID.ApprenticePack, 6.99f},
			{ProductID.AdeptPack, 14.99f},
			{ProductID.ExpertPack, 29.99f},
			{ProductID.MasterPack, 49.99f},
			{ProductID.ArchmagePack, 99.99f},
			{ProductID.BeginersOffer, 2.99f},
			{ProductID.SpecialOffer1_40, 0.99f},
			{ProductID.SpecialOffer1_50, 0.99f},
			{ProductID.SpecialOffer1_60, 0.99f},
			{ProductID.SpecialOffer1_70, 0.99f},
			{ProductID.SpecialOffer1_80, 0.99f},
			{ProductID.SpecialOffer1_90, 0.99f},
			{ProductID.SpecialOffer2_40, 1.99f},
			{ProductID.SpecialOffer2_50, 1.99f},
			{ProductID.SpecialOffer2_60, 1.99f},
			{ProductID.SpecialOffer2_70, 1.99f},
			{ProductID.SpecialOffer3_40, 2.99f},
			{ProductID.SpecialOffer3_50, 2.99f},
			{ProductID.SpecialOffer3_60, 2.99f},
			{ProductID.SpecialOffer3_70, 2.99f},
			{ProductID.SpecialOffer3_80, 2.99f},
			{ProductID.SpecialOffer3_85, 2.99f},
			{ProductID.SpecialOffer5_20, 4.99f},
			{ProductID.SpecialOffer5_30, 4.99f},
			{ProductID.SpecialOffer5_40, 4.99f},
			{ProductID.SpecialOffer5_50, 4.99f},
			{ProductID.SpecialOffer5_60, 4.99f},
			{ProductID.SpecialOffer5_70, 4.99f},
			{ProductID.SpecialOffer5_80, 4.99f},
			{ProductID.SpecialOffer5_85, 4.99f},
			{ProductID.SpecialOffer7_20, 6.99f},
			{ProductID.SpecialOffer7_30, 6.99f},
			{ProductID.SpecialOffer7_40, 6.99f},
			{ProductID.SpecialOffer7_50, 6.99f},
			{ProductID.SpecialOffer7_60, 6.99f},
			{ProductID.SpecialOffer7_70, 6.99f},
			{ProductID.SpecialOffer7_80, 6.99f},
			{ProductID.SpecialOffer7_85, 6.99f},
			{ProductID.SpecialOffer10_20, 9.99f},
			{ProductID.SpecialOffer10_30, 9.99f},
			{ProductID.SpecialOffer10_40, 9.99f},
			{ProductID.SpecialOffer10_50, 9.99f},
			{ProductID.SpecialOffer10_60, 9.99f},
			{ProductID.SpecialOffer10_70, 9.99f},
			{ProductID.SpecialOffer10_80, 9.99f},
			{ProductID.SpecialOffer10_85, 9.99f},
			{ProductID.SpecialOffer15_20, 14.99f},
			{ProductID.SpecialOffer15_30, 14.99f},
			{ProductID.SpecialOffer15_40, 14.99f},
			{ProductID.SpecialOffer15_50, 14.99f},
			{ProductID.SpecialOffer15_60, 14.99f},
			{ProductID.SpecialOffer15_70, 14.99f},
			{ProductID.SpecialOffer15_80, 14.99f},
			{ProductID.SpecialOffer15_85, 14.99f},
			{ProductID.SpecialOffer20_20, 19.99f},
			{ProductID.SpecialOffer20_30, 19.99f},
			{ProductID.SpecialOffer20_40, 19.99f},
			{ProductID.SpecialOffer20_50, 19.99f},
			{ProductID.SpecialOffer20_60, 19.99f},
			{ProductID.SpecialOffer20_70, 19.99f},
			{ProductID.SpecialOffer20_80, 19.99f},
			{ProductID.SpecialOffer20_85, 19.99f},
			{ProductID.SpecialOffer30_20, 29.99f},
			{ProductID.SpecialOffer30_30, 29.99f},
			{ProductID.SpecialOffer30_40, 29.99f},
			{ProductID.SpecialOffer30_50, 29.99f},
			{ProductID.SpecialOffer30_60, 29.99f},
			{ProductID.SpecialOffer30_70, 29.99f},
			{ProductID.SpecialOffer40_20, 39.99f},
			{ProductID.SpecialOffer40_30, 39.99f},
			{ProductID.SpecialOffer40_40, 39.99f},
			{ProductID.SpecialOffer40_50, 39.99f},
			{ProductID.SpecialOffer40_60, 39.99f},
			{ProductID.SpecialOffer40_70, 39.99f},
			{ProductID.SpecialOffer50_20, 49.99f},
			{ProductID.SpecialOffer50_30, 49.99f},
			{ProductID.SpecialOffer50_40, 49.99f},
			{ProductID.SpecialOffer50_50, 49.99f},
			{ProductID.SpecialOffer50_60, 49.99f},
			{ProductID.SpecialOffer50_70, 49.99f},
			{ProductID.SpecialOffer70_20, 69.99f},
			{ProductID.SpecialOffer70_30, 69.99f},
			{ProductID.SpecialOffer70_40, 69.99f},
			{ProductID.SpecialOffer70_50, 69.99f},
			{ProductID.SpecialOffer70_60, 69.99f},
			{ProductID.SpecialOffer70_70, 69.99f},
			{ProductID.SpecialOffer100_20, 99.99f},
			{ProductID.SpecialOffer100_30, 99.99f},
			{ProductID.SpecialOffer100_40, 99.99f},
			{ProductID.SpecialOffer100_50, 99.99f},
			{ProductID.SpecialOffer100_60, 99.99f},
			{ProductID.SpecialOffer100_70, 99.99f},
			{ProductID.SantaPack, 4.99f},
			{ProductID.ArchmagePackDiscount, 6.99f},
			{ProductID.RoyalClub, 19.99f},
			{ProductID.RoyalCrowns1, 4.99f},
			{ProductID.RoyalCrowns2, 6.99f},
			{ProductID.RoyalSubscription1, 4.99f},
			{ProductID.RoyalSubscription2, 9.99f},
			{ProductID.BeginersOfferNew, 4.99f},
			{ProductID.RoyalCrowns3, 0.99f},
			{ProductID.RoyalCrowns4, 2.99f},
			{ProductID.RoyalCrowns5, 4.99f},
			{ProductID.RoyalCrowns6, 6.99f},
			{ProductID.RoyalCrowns7, 9.99f},
			{ProductID.SubscriptionOffer1, 4.99f}
		};

		//Screen
		public readonly float IPAD_ASPECT_RATIO = 1.45f;
		/// <summary>
		/// The aspect ratios in ascending order are 1.45, 1.6, 1.8, 2 and 2.2. The 1920 by 1080
		/// base, about 1.78, falls just under HD_ASPECT_RATIO.
		/// </summary>
		public readonly float HD_ASPECT_RATIO = 1.8f;
		public readonly float FULL_HD_ASPECT_RATIO = 2f;
		public readonly float ULTRA_WIDE_ASPECT_RATIO = 2.2f;
		public readonly float ASPECT_RATIO_16X10 = 1.6f;
		/// <summary>
		/// These resolutions have width-to-height ratios of about 1.78, 1.78 and 2.17.
		/// </summary>
		public readonly Vector2Int IPHONE_5_RESOLUTION = new Vector2Int(1136, 640);
		public readonly Vector2Int IPHONE_6_RESOLUTION = new Vector2Int(1334, 750);
		public readonly Vector2Int IPHONE_X_RESOLUTION = new Vector2Int(2436, 1125);
		/// <summary>
		/// The energy bar width is 116. HUNDRED_PERCENT_VALUE treats 1 as a full bar, so
		/// percentages here are fractions between 0 and 1.
		/// </summary>
		public readonly float GLOBAL_ENERGY_BAR_WIDTH = 116f;
		public readonly float HUNDRED_PERCENT_VALUE = 1f;
		/// <summary>
		/// The pixel area offset is 1.3.
		/// </summary>
		public readonly float IPHONE_X_PIXEL_AREA_OFFSET = 1.3f;

		//PersonalSpecialOffer
		//initial generation params
		/// <summary>
		/// Шанс, что должен будет рандом выдавать, чтобы показать кит.
		/// </summary>
		public readonly int PERSONAL_OFFER_DOLPHIN_MIN_DISCOUNT = 40;
		/// <summary>
		/// The dolphin discount range is 40 to 85.
		/// </summary>
		public readonly int PERSONAL_OFFER_DOLPHIN_MAX_DISCOUNT = 85;

		public readonly int PERSONAL_OFFER_WHALE_MIN_DISCOUNT = 40;
		/// <summary>
		/// The whale range starts at the same 40 but is capped lower, at 70.
		/// </summary>
		public readonly int PERSONAL_OFFER_WHALE_MAX_DISCOUNT = 70;

		//final params (after first purchase)
		public readonly int PERSONAL_OFFER_MAX_GO_DOWN_TIMES = 7;

		/// <summary>
		/// This text is the shared start of every ProductID.SpecialOffer* member name.
		/// </summary>
		public readonly string PERSONAL_OFFER_PURCHASE_PREFIX = "SpecialOffer";

		/// <summary>
		/// These keys record the state of the last personal offer: price, discount, repeat count,
		/// buyer data steps, cooldowns and the JSON snapshots of the offer and purchase history.
		/// </summary>
		public readonly string PERSONAL_OFFER_FIRST_OFFER_SHOWN = "personal_offer_first_offer_sown";
		public readonly string PERSONAL_OFFER_LAST_PRICE = "personal_offer_last_price";
		public readonly string PERSONAL_OFFER_LAST_DISCOUNT = "personal_offer_last_discount";
		public readonly string PERSONAL_OFFER_LAST_REPEATED_TIMES = "personal_offer_last_repeated_times";
		public readonly string PERSONAL_OFFER_LAST_BUYER_DATA_CLASS = "personal_offer_last_buyer_data_class";
		public readonly string PERSONAL_OFFER_LAST_BUYER_DATA_ALGO_STEP_I = "personal_offer_last_buyer_data_algo_step_I";
		public readonly string PERSONAL_OFFER_LAST_BUYER_DATA_ALGO_STEP_J = "personal_offer_last_buyer_data_algo_step_J";
		public readonly string PERSONAL_OFFER_LAST_BUYER_DATA_ALGO_FORCE_J = "personal_offer_last_buyer_data_algo_force _J";
		public readonly string PERSONAL_OFFER_LAST_BUYER_DATA_ALGO_REPEATED_PROPOSAL = "personal_offer_last_buyer_data_algo_repeated_proposal";
		public readonly string PERSONAL_OFFER_LAST_BUYER_DATA_BOUGHT_PREVIOUS_OFFER = "personal_offer_last_buyer_data_bought_previous_offer";
		public readonly string PERSONAL_OFFER_LAST_BUYER_DATA_OFFER_STEP = "personal_offer_last_buyer_data_offer_step";
		public readonly string PERSONAL_OFFER_LAST_BUYER_DATA_EVENT_TYPE = "personal_offer_last_buyer_data_event_type";
		/// <summary>
		/// There are three cooldown records, for action, idle and date, each under its own key.
		/// </summary>
		public readonly string PERSONAL_OFFER_LAST_COOLDOWN_ACTION = "personal_offer_last_cooldown_action";
		public readonly string PERSONAL_OFFER_LAST_COOLDOWN_IDLE = "personal_offer_last_cooldown_idle";
		public readonly string PERSONAL_OFFER_LAST_COOLDOWN_DATE = "personal_offer_last_cooldown_date";
		public readonly string PERSONAL_OFFER_LAST_OFFER_JSON = "personal_offer_last_offer_json";
		public readonly string PERSONAL_OFFER_PURCHASE_HISTORY_JSON = "personal_offer_purchase_history_json";

		//EventSystem ###########################################################
		//Ключ интервала суммарного времени действий. 
		public readonly string PERSONAL_OFFER_SUM_ACTION_TIME = "personal_offer_sum_action_time";  
		//Ключ интервала суммарного времени ожидания.
		public readonly string PERSONAL_OFFER_SUM_IDLE_TIME = "personal_offer_sum_idle_time";
		//Ключ адаптации под старую игру.
		public readonly string PERSONAL_OFFER_WAS_SHOWN = "personal_offer_was_shown";
		/// <summary>
		/// The trigger flag sits next to PERSONAL_OFFER_WAS_SHOWN, which its preceding comment ties
		/// to the older game.
		/// </summary>
		public readonly string PERSONAL_OFFER_TRIGGERED = "personal_offer_triggered";

		///////PreCooldownState
		public readonly string PERSONAL_OFFER_LAST_PRE_COOLDOWN = "personal_offer_last_pre_cooldown";
		/// <summary>
		/// These keys track the state before the cooldown: the last value, the set value and the
		/// accumulated time.
		/// </summary>
		public readonly string PERSONAL_OFFER_SETTED_PRE_COOLDOWN = "personal_offer_setted_pre_cooldown";
		public readonly string PERSONAL_OFFER_SUM_PRE_TIME = "personal_offer_sum_pre_time";
		//Начал ли игрок прикол ещё не отобразив оффер
		public readonly string PERSONAL_OFFER_PRE_COOLDOWN_STARTED = "personal_offer_sum_pre_cooldown_started";
		/// <summary>
		/// The pre-cooldown started, over and start-time keys all share the
		/// "personal_offer_sum_pre_cooldown" stem.
		/// </summary>
		public readonly string PERSONAL_OFFER_PRE_COOLDOWN_OVER = "personal_offer_sum_pre_cooldown_over";
		public readonly string PERSONAL_OFFER_PRE_COOLDOWN_START_DATE_TIME = "personal_offer_sum_pre_cooldown_start_date_time   ";
		//###################################################################
		//EventSystem end
				//Popup count check
		public readonly string PERSONAL_OFFER_SHOW_2_NEEDED = "personal_offer_show_2_needed";
		/// <summary>
		/// These keys mirror the BEGINNER_OFFER_SHOW_2 and SHOW_3 needed and done pairs for the
		/// personal offer.
		/// </summary>
		public readonly string PERSONAL_OFFER_SHOW_2_DONE = "personal_offer_show_2_done";
		public readonly string PERSONAL_OFFER_SHOW_3_NEEDED = "personal_offer_show_3_needed";
		public readonly string PERSONAL_OFFER_SHOW_3_DONE = "personal_offer_show_3_done";

		//Пребывание игрока в состоянии PurchaseState.
		public readonly string FIRST_PURCHASE_OFFER_PURCHASED_KEY = "first_purchase_offer_purchased_";
		/// <summary>
		/// The purchased, start count and sum keys end in an underscore so that an identifier can
		/// be appended. The over, generated and shown keys do not.
		/// </summary>
		public readonly string FIRST_PURCHASE_OFFER_OVER_KEY = "first_purchase_offer_over";
		public readonly string FIRST_PURCHASE_OFFER_START_COUNT_KEY = "first_purchase_offer_start_count_";
		public readonly string FIRST_PURCHASE_OFFER_SUM_ACTION_TIME_KEY = "first_purchase_offer_sum_action_time_";
		public readonly string FIRST_PURCHASE_OFFER_SUM_COOLDOWN_TIME_KEY = "first_purchase_offer_sum_action_time_";
		public readonly string FIRST_PURCHASE_OFFER_GENERATED = "first_purchase_offer_generated";
		public readonly string FIRST_PURCHASE_OFFER_SHOWN = "first_purchase_offer_shown";


		//Apple login
		public readonly string LOGIN_APPLE_WAS_LOGGED_IN = "login_apple_was_logged_in";
		/// <summary>
		/// These are the key names under which login identity values are looked up. They hold no
		/// values themselves.
		/// </summary>
		public readonly string LOGIN_CREDENTIALS_USER_ID = "login_credentials_user_id";
		public readonly string LOGIN_CREDENTIALS_AUTH_TOKEN = "login_credentials_auth_token";
		public readonly string LOGIN_CREDENTIALS_USER_NAME = "login_credentials_user_name";

		//hints
		public readonly string IS_SHOW_HELP_FLOWERS = "is_show_help_flowers";
		/// <summary>
		/// These two help flags cover the flowers and goodie bags help screens.
		/// </summary>
		public readonly string IS_SHOW_HELP_GOODIE_BAGS_HELP = "is_show_help_goodie_bags_help";

		/// <summary>
		/// The default group is ExperimentGroup.Experiment. The default name is the literal text
		/// "None", not null, so a check for a missing name has to compare against that text.
		/// </summary>
		public readonly string FC_EXPERIMENT_GROUP_KEY = "experiment_group";
		public readonly ExperimentGroup FC_EXPERIMENT_GROUP_DEFAULT = ExperimentGroup.Experiment;
		public readonly string FC_EXPERIMENT_NAME_KEY = "experiment_name";
		public readonly string FC_EXPERIMENT_NAME_DEFAULT = "None";

		/// <summary>
		/// The popup queue is stored as JSON under one key.
		/// </summary>
		public readonly string POPUP_QUEUE_JSON = "popup_queue_json";

		/// <summary>
		/// Максимальная емкость бути для энергии.
		/// </summary>
		/// <remarks>Обычный</remarks>
		public readonly int ENERGY_MAX_REGULAR = 72;

		/// <summary>
		/// Максимальная емкость бути для энергии.
		/// </summary>
		/// <remarks>Для владельца спец. оффера.</remarks>
		public readonly int ENERGY_MAX_ROYAL = 108;

		//PopUps
		public readonly string ROYAL_CLUB_POPUP_SHOWN_KEY = "royal_club_popup_Shown";
		/// <summary>
		/// These are the royal club state keys.
		/// </summary>
		public readonly string ROYAL_CLUB_PURCHASED_KEY = "royal_club_purchased";
		public readonly string ROYAL_CLUB_CROWNS_COUNT_KEY ="royal_club_crowns_count_time";
		/// <summary>
		/// The royal club starts at level 6 and its popup can be shown up to 8 times.
		/// </summary>
		public readonly int ROYAL_CLUB_START_LEVEL = 6;
		public readonly int ROYAL_CLUB_POPUP_MAX_COUNT = 8;
		/// <summary>
		/// The strongbox rate for royal club members is 50 percent.
		/// </summary>
		public readonly int ROYAL_CLUB_STRONGBOX_RATE_PERCENT = 50;
		public readonly int ROYAL_CLUB_INFINITE_COUNT_VALUE = 2;
		/// <summary>
		/// The royal club offers grant 15 and 25 crowns.
		/// </summary>
		public readonly int ROYAL_CLUB_FIRST_OFFER_CROWNS_COUNT = 15;
		public readonly int ROYAL_CLUB_SECOND_OFFER_CROWNS_COUNT = 25;

		//prices
		//free_offer
		public readonly string HAS_PURCHASED_FREE_OFFER = "is_royal_free_offer_purchased";
		/// <summary>
		/// The free royal offer count is 2.
		/// </summary>
		public readonly int FREE_ROYAL_OFFER_COUNT = 2;
		/// <summary>
		/// Matched against PRODUCT_PRICES, the crown bundles are RoyalCrowns3 with 3 at 0.99,
		/// RoyalCrowns4 with 15 at 2.99, RoyalCrowns5 with 30 at 4.99, RoyalCrowns6 with 50 at 6.99
		/// and RoyalCrowns7 with 100 at 9.99.
		/// </summary>
		public readonly Dictionary<ProductID, int> ROYAL_CLUB_NEW_OFFERS_CROWN_COUNT = new Dictionary<ProductID, int>
		{
			{ProductID.RoyalCrowns3,3},
			{ProductID.RoyalCrowns4,15},
			{ProductID.RoyalCrowns5,30},
			{ProductID.RoyalCrowns6,50},
			{ProductID.RoyalCrowns7,100}
		};

		/// <summary>
		/// The royal bonus energy is 36, the same as the Energy36 bottle.
		/// </summary>
		public readonly int ROYAL_CLUB_BONUS_ENERGY_COUNT = 36;

		/// <summary>
		/// The play count reset interval is 24 hours.
		/// </summary>
		public readonly int PLAY_COUNT_RESET_HOURS = 24;

		/// <summary>
		/// These are the waterfall offer state keys.
		/// </summary>
		public readonly string WATERFALL_BUNDLE_HISTORY_KEY = "waterfall_bundle_history";
		public readonly string WATERFALL_BUNDLE_INDEX_KEY = "waterfall_bundle_index";
		public readonly string WATERFALL_REWARD_INDEX_KEY = "waterfall_reward_index";
		public readonly string WATERFALL_START_DATETIME_KEY = "waterfall_start_datetime";
		public readonly string WATERFALL_OVER_KEY = "waterfall_over";
		public readonly string WATERFALL_SHOWN_KEY = "waterfall_shown";
		public readonly string WATERFALL_FREE_OFFER_SHOWN_KEY = "waterfall_free_offer_shown";
		public readonly string WATERFALL_POPUP_EXTRA_SHOWN_KEY = "waterfall_popup_extra_shown";
		public readonly string WATERFALL_OFFER_GENERATION_COUNT_KEY = "waterfall_offer_generation_count";
		/// <summary>
		/// The last 6 bundles are checked.
		/// </summary>
		public readonly int WATERFALL_LAST_BUNDLES_CHECK_COUNT = 6;

		// Daily calendar bonus and reward popup related keys
		public readonly string DAILY_CALENDAR_REWARD_COLLECTED_KEY = "daily_calendar_reward_collected";
		/// <summary>
		/// These daily calendar keys cover the collected flag, the last visit, the day progress,
		/// the date offset, the condition flag and the end popup.
		/// </summary>
		public readonly string DAILY_CALENDAR_REWARD_LAST_VISIT_DATETIME_KEY = "daily_calendar_reward_last_visit_datetime";
		public readonly string DAILY_CALENDAR_REWARD_DAY_PROGRESS_KEY = "daily_calendar_reward_day_progress";
		public readonly string DAILY_CALENDAR_DATE_OFFSET_KEY = "daily_calendar_day_offset";
		public readonly string DAILY_CALENDAR_REWARD_CONDITION_REACHED_KEY = "daily_calendar_condition_reached";
		public readonly string DAILY_END_WINDOW_SHOWN_KEY = "daily_calendar_shown_end_popup";

		//Daily Tarot Offer
		public readonly string DAILY_TAROT_REWARD_LAST_VISIT_DATETIME_KEY = "daily_tarot_reward_last_visit_datetime";
		/// <summary>
		/// The tarot offer keys use the "daily_tarot_" stem, apart from the tutorial key, which
		/// follows the "*_Tutorial" casing.
		/// </summary>
		public readonly string DAILY_TAROT_REWARD_DAY_PROGRESS_KEY = "daily_tarot_reward_day_progress";
		public readonly string DAILY_TAROT_DATE_OFFSET_KEY = "daily_tarot_day_offset";
		public readonly string DAILY_TAROT_LAST_DECK_FOR_BUNDLE_KEY = "daily_tarot_last_deck_for_bundle";
		public readonly string DAILY_TAROT_TUTORIAL_KEY = "Daily_Tarot_Tutorial";

		/// <summary>
		/// These two keys hold a cached purchase validation request and the product id it belongs
		/// to.
		/// </summary>
		public readonly string PLAYFAB_CACHED_VALIDATION_REQUEST = "playfab_cached_validation_request";
		public readonly string PLAYFAB_CACHED_PRODUCT_ID = "playfab_cached_product_id";

		/// <summary>
		/// Crystal placement prices are 300 for the lower tiers, 500 and 750 in the middle, and
		/// 1000 for DailyCardTier4. Looking up any CrystalPlacementType not listed throws.
		/// </summary>
		public readonly Dictionary<CrystalPlacementType, int> CRYSTAL_PLACEMENT_PRICES = new Dictionary<CrystalPlacementType, int>
		{
			{CrystalPlacementType.BulbHint, 300 },
			{CrystalPlacementType.BulbFreeze, 500 },
			{CrystalPlacementType.DailyCardTier1, 300 },
			{CrystalPlacementType.DailyCardTier2, 500 },
			{CrystalPlacementType.DailyCardTier3, 750 },
			{CrystalPlacementType.DailyCardTier4, 1000 },
			{CrystalPlacementType.FreeEnergy, 300 },
			{CrystalPlacementType.PrelevelBoostHint, 300 },
			{CrystalPlacementType.PrelevelBoostLineHint, 500 },
		};

		/// <summary>
		/// Set k, counting from 1, holds 3k-2, 3k-1 and 3k, so the 12 sets together cover 1 to 36
		/// with no gaps.
		/// </summary>
		public readonly List<List<int>> ADDRESSABLE_BUNDLE_SETS = new List<List<int>>
		{
		// [Winter]
			new List<int>{1,2,3},		            //1
			new List<int>{4,5,6},                   //2
		// [All]
			new List<int>{7,8,9},					//3
			new List<int>{10,11,12},				//4
			new List<int>{13,14,15},				//5
			new List<int>{16,17,18},				//6
			new List<int>{19,20,21},				//7	
			new List<int>{22,23,24},				//8
			new List<int>{25,26,27},				//9
			new List<int>{28,29,30},				//10
			new List<int>{31,32,33},				//11
			new List<int>{34,35,36}					//12
		};
		/// <summary>
		/// The 12 entries pair up as 1,1 through 6,6, so position p, counting from 0, holds p/2 + 1
		/// in integer division.
		/// </summary>
		public readonly List<int> ADDRESSABLE_STARBUILDING_SETS = new List<int> {	1,1,
																			2,2,
																			3,3,
																			4,4,
																			5,5,
																			6,6
																		 };
		/// <summary>
		/// The 36 entries hold i/3 in integer division for position i, counting from 0. For
		/// example, position 7 holds 2, and ADDRESSABLE_BUNDLE_SETS[2] is {7, 8, 9}, which contains
		/// 7 + 1.
		/// </summary>
		public readonly List<int> ADDRESSABLE_CHAPTERS_FOR_SETS = new List<int> {
																		0,0,0,						//1
																		1,1,1,						//2
																		2,2,2,						//3
																		3,3,3,						//4
																		4,4,4,						//5
																		5,5,5,						//6
																		6,6,6,						//7
																		7,7,7,						//8
																		8,8,8,						//9
																		9,9,9,						//10
																		10,10,10,					//11
																		11,11,11					//12
		};
		/// <summary>
		/// The update window stays up for at least 5.
		/// </summary>
		public readonly int ADDRESSABLE_UPDATE_WINDOW_MINIMUM_TIME = 5;
		/// <summary>
		/// Both problem-window keys end in an underscore so that a suffix can be appended.
		/// </summary>
		public readonly string ADDRESSABLE_PROBLEM_WINDOW_NO_SPACE_TRIGGERED = "addressable_problem_window_no_space_triggered_";
		public readonly string ADDRESSABLE_PROBLEM_WINDOW_NO_INTERNET_TRIGGERED = "addressable_problem_window_no_internet_triggered_";

		/// <summary>
		/// This key stores the id of the previous cups event.
		/// </summary>
		public readonly string CUPS_PREVIOUS_EVENT_ID_KEY = "cups_event_previous_game_id";



		// // ////////PopUps 
		public string UIPreLevelBoostAcquireWindowPath
		{
			// The popup paths below use block-bodied getters, but they behave just like the
			// single-line ones above and return a fixed string.
			get
			{
				return "Prefabs/UI/Windows/Expanded/PreLevel_Boost_Acquire_Window";
			}
		}

		public string UIExtraStarWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/Extra_Star_Window";
			}
		}

		public string UIExtraCrystalWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/Extra_Crystal_Window";
			}
		}

		public string UICrownCoreLoopWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/CrownCollection_Coreloop_Window";
			}
		}

		public string UIInGameMenuWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/IngameLevelMenu";
			}
		}

		public string UILevelExitWarningWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/LevelExitWarningWindow";
			}
		}

		public string UILevelHelpWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/LevelHelpWindow";
			}
		}

		public string UIBotBattlePreviewWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/BotBattlePreviewWindow";
			}
		}

		public string UIFirstPurchaseOfferWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/FirstPurchaseOfferWindow";
			}
		}

		public string UILoseLevelWindowPath
		{
			get
			{
				// The property name and the prefab name differ. Loading depends only on the
				// returned text, TimeIsOut.
				return "Prefabs/UI/Windows/Expanded/TimeIsOut";
			}
		}

		public string UIRewardPopupWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/RewardPopupWindow";
			}
		}

		public string UIBeginnerOfferWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/Beginner_Offer_Window";
			}
		}

		public string UIWheelOfFortuneWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/WheelOfFortuneWindow";
			}
		}

		public string UIBuldInfoWindowPath
		{
			get
			{
				// The property name and the asset name are spelled differently. The returned path
				// is what counts.
				return "Prefabs/UI/Windows/Expanded/BuildInfoWindow";
			}
		}

		public string UIOrdinaryOfferWindowPath
		{
			get
			{
				// This ordinary offer window goes with ORDINARY_MAP_ICON_NAME.
				return "Prefabs/UI/Windows/Expanded/Ordinary_Special_Offer_Window";
			}
		}

		public string UIDoubleOfferWindowPath
		{
			get
			{
				// The property says Double, but the prefab it returns is
				// Special_Event_Offer_Window. It goes with DOUBLE_MAP_ICON_NAME.
				return "Prefabs/UI/Windows/Expanded/Special_Event_Offer_Window";
			}
		}

		public string UIGetRewardWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/GetRewardWindow";
			}
		}

		public string UIGetItemWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/GetItemWindow";
			}
		}

		public string UIShopWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/ShopWindow";
			}
		}

		public string UIPurchaseBoostWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/PurchaseBoostWindow";
			}
		}

		public string UIICreateProfilWindowsPath
		{
			get
			{
				// The profile creation window sits under the same Windows/Expanded folder as the
				// options windows.
				return "Prefabs/UI/Windows/Expanded/CreateProfile";
			}
		}

		public string UIOptionsLangueWindowPatch
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/OptionsLanguage";
			}
		}

		public string UILocationCompleteWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/LocationCompleteWindow";
			}
		}

		public string UILeaderboardHelpWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/LeaderboardHelp_Window";
			}
		}

		/// <summary>
		/// The cups event prefabs cover the main window, the core loop, the leaderboard and the
		/// finalize window.
		/// </summary>
		public string UICupsEventMain_WindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/CupsEventMain_Window";
			}
		}

		public string UICupsEventCoreloop_WindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/CupsEventCoreloop_Window";
			}
		}

		public string UICups_LeaderboardWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/Cups_LeaderboardWindow";
			}
		}

		public string UICups_EventFinalizeWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/Cups_Event_Finalize_Window";
			}
		}

		public string UIStoryEndsWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/StoryEndsWindow";
			}
		}

		public string UIPuzzleWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/PuzzleWindow";
			}
		}

		public string UIMainTasksWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/Main_Tasks_Window";
			}
		}

		public string UICoreLoopPuzzleWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/CoreLoopPuzzleWindow";
			}
		}

		public string UISeasonsWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/SeasonsWindow";
			}
		}

		public string UICoreLoopSBWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/CoreLoopSBWindow";
			}
		}

		/// <summary>
		/// The safe prefabs cover the main, help, complete and fill windows.
		/// </summary>
		public string UISafe_Main_WindowWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/Safe_Main_Window";
			}
		}

		public string UISafe_Help_WindowWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/Safe_Help_Window";
			}
		}


		public string UISafe_Complete_WindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/Safe_Complete_Window";
			}
		}

		public string UISafe_Fill_WindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/Safe_Fill_Window";
			}
		}
		/// <summary>
		/// These are the pending, no-connection and ads-not-ready windows.
		/// </summary>
		public string UIADSTriggerWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/ADSTriggerWindow";
			}
		}
		public string UIPendingWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/PendingWindowAnimated";
			}
		}
		public string UINoWiFIWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/NoWiFIWindow";
			}
		}
		
		public string UIAdsNotReadyPopupPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/AdsNotReadyPopup";
			}
		}

		public string UITransactionFailedWIndowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/TransactionFailedWIndow";
			}
		}
		public string UITransactionСancelledWIndowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/TransactionСancelledWIndow";
			}
		}
		public string UIDataSourceSelectionWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/DataSourceSelectionWindow";
			}
		}
		public string UIConfirmMessageWideWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/ConfirmMessageWideWindow";
			}
		}
		public string UIDataUploadToCloudWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/DataUploadToCloudWindow";
			}
		}

		public string UIRateUsWindowWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/RateUsWindow";
			}
		}
		/// <summary>
		/// The level preview and level complete windows each have a Cycled variant with its own
		/// prefab.
		/// </summary>
		public string UILevelPreviewWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/LevelPreviewWindow";
			}
		}
		public string UICycledLevelPreviewWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/Cycled_LevelPreview_Window";
			}
		}
		public string UIBoosterRemoveWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/Booster_Remove_Window";
			}
		}
		public string UILevelCompleteAnimatedPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/LevelCompleteAnimated";
			}
		}
		public string UICycledLevelCompleteAnimatedPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/LevelCompleteCycleAnimated";
			}
		}
		public string UILevelComplete_loserPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/LevelComplete_loser";
			}
		}
		/// <summary>
		/// These addressables and auto-update windows are separate from the ADDRESSABLE_* timing
		/// and key fields above.
		/// </summary>
		public string UIAddressablesProblemWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/Adressables_Problem_Window";
			}
		}
		public string UIAutoUpdateWarningWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/Auto_Update_Warning_Window";
			}
		}
		public string UIAutoUpdateConfirmWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/Auto_Update_Confirm_Window";
			}
		}
		public string UILoseLevelAdPlacementWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/Lose_Level_AdPlacement_Window";
			}
		}
		public string UINewYearPopupPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/NewYear_Popup";
			}
		}

		/// <summary>
		/// These are the waterfall, daily and tarot offer popups.
		/// </summary>
		public string UIWaterFallPopupPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/Waterfall_Popup";
			}
		}

		public string UIDailyOfferPopupPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/Daily_Offer_Popup";
			}
		}

		public string UIDailyOfferCoreLoopPopupPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/Daily_Coreloop_Popup";
			}
		}

		public string UIDailyOfferEndWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/Daily_End_Popup";
			}
		}

		public string UITaroOfferPopupPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/Taro_Offer_Popup";
			}
		}

		public string UIStarterPackOfferPopupPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/StarterPackOffer_Popup";
			}
		}

		public string UIDiscardStarterPackOfferPopupPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/DiscardStarterPackOffer_Popup";
			}
		}

		public string UIDoubleSbRewardCloudWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/Doubled_Sb_Cloud_Window";
			}
		}

		public string UISnakeOfferPopupPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/SnakeOffer_Popup";
			}
		}

		public string UINoAdPlacementPopup
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/No_Ads_Placement_Popup";
			}
		}

		/// <summary>
		/// The royal club window has Pad and Phone variants, and each has an Old version as well.
		/// </summary>
		public string UIRoyalClubWindowPadPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/Royal_Club_Ipad_Window";
			}
		}

		public string UIRoyalClubWindowPhonePath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/Royal_Club_IPhone_Window";
			}
		}

		public string UIOldRoyalClubWindowPadPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/Old_Royal_Club_Ipad_Window";
			}
		}

		public string UIOldRoyalClubWindowPhonePath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/Old_Royal_Club_IPhone_Window";
			}
		}

		public string UIRoyalClubPurchasedWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/Royal_Club_Purchased_Window";
			}
		}

		/// <summary>
		/// The purchased window has Wide and Square variants, matching the separate Wide and Square
		/// club windows further down.
		/// </summary>
		public string UIRoyalClubPurchasedSteamWindowWidePath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/Royal_Club_Steam_Purchased_Window_Wide";
			}
		}

		public string UIRoyalClubPurchasedSteamWindowSquarePath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/Royal_Club_Steam_Purchased_Window_Square";
			}
		}

		public string UIRoyalClubCoreLoopWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/Royal_Club_CoreLoop_Window";
			}
		}

		public string UIRoyalClubBigShopWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/Royal_Club_BigShop_Window";
			}
		}

		/// <summary>
		/// These are the mystery balloon popup and the free crystals window.
		/// </summary>
		public string UIMysteryBalloonPopupPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/Mystery_Balloon_Popup";
			}
		}

		public string UIFreeCrystalWindowPath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/FreeCrystalsWindow";
			}
		}

		/// <summary>
		/// These Square and Wide club windows are separate prefabs from the purchased variants
		/// above.
		/// </summary>
		public string UIRoyalClubSteamSquarePath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/Royal_Club_Steam_Window_Square";
			}
		}

		public string UIRoyalClubSteamWidePath
		{
			get
			{
				return "Prefabs/UI/Windows/Expanded/Royal_Club_Steam_Window_Wide";
			}
		}

		//|||||||||||||||||||||||||||
		//   HALLOWEEN & NEW YEAR  |||||||||||||||||||||||||||
		//|||||||||||||||||||||||||||

		//HALLOWEEN
		public DateTime StartHalloween
		{
			get
			{
				// A new value is built on each read. DateTime(year, month, day) gives midnight
				// with Kind Unspecified, so it carries no time zone and compares by ticks with
				// whatever clock value it is set against.
				var startHalloween = new DateTime(2020, 10, 26);
				return startHalloween;
			}
		}

		public DateTime EndtHalloween
		{
			get
			{
				// This is also midnight at the start of its day, so a test of now < end excludes
				// that whole day, while now <= end includes only its first instant.
				var endHalloween = new DateTime(2020, 11, 5);
				return endHalloween;
			}
		}

		//NEW YEAR
		public DateTime StartNewYear
		{
			get
			{
				// The start is built the same way, at midnight with Kind Unspecified, and a new
				// value is made on every read.
				var startNewYear = new DateTime(2023, 12, 7);
				return startNewYear;
			}
		}

		public DateTime EndtNewYear
		{
			get
			{
				// The end of the NewYear window falls in the year after its start, so a check made
				// only within a single year would miss part of the window.
				var endNewYear = new DateTime(2024, 1, 15);
				return endNewYear;
			}
		}
	}
}
