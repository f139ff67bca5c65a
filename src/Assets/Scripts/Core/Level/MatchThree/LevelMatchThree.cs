/*
 * Sets up and restarts a match-three level scene. Initialize builds the board from a LevelModel
 * through MatchThree_Builder in a fixed sequence: cells, items, tiles, then board objects. It then
 * places the three board layers by screen shape, creates the factory, loads the move count and up
 * to two task goals, and starts the AnalyzAll coroutine. OnRestart stops coroutines and calls
 * UnInitEvents on the old analyzer and factory, then rebuilds all of this on a new grid. The grid
 * m_fieldCellsArray is shared by the builder, the factory and the analyzer. OnLoadingEnd, the
 * loading-screen callback, starts the tutorial and the potential-match checks.
 */
using Assets.Scripts.Core.Level.Builders;
using Assets.Scripts.System;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.System.DataBase.Models.Rewards;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.Core.Level.MatchThree
{
	public partial class LevelMatchThree : LevelBase
	{
		/// <summary>
		/// Prefab handed to BuildCells and instantiated for the board's cells.
		/// </summary>
		[SerializeField]
		protected GameObject m_levelCellObj;

		[SerializeField]
		protected GameObject m_tileObject;

		[SerializeField]
		public SpriteAtlas m_spriteAtlas;

		[SerializeField]
		protected GameObject m_blackFrame;

		/// <summary>
		/// Read as consecutive left/right pairs, element 2k on the left and 2k+1 on the right. This
		/// set is used when AspectRatio is at least 1.5.
		/// </summary>
		[Header("Background")]
		[SerializeField]
		protected Sprite[] m_bgImages16x9;

		/// <summary>
		/// Paired the same way as the 16x9 set, but used when AspectRatio is below 1.5.
		/// </summary>
		[SerializeField]
		protected Sprite[] m_bgImages3x4;

		[SerializeField]
		protected SpriteRenderer m_bgLeftSide;

		[SerializeField]
		protected SpriteRenderer m_bgRightSide;

		[Header("Items")]
		[SerializeField]
		private GameObject m_itemFreak;

		[SerializeField]
		private GameObject m_itemChip;

		[SerializeField]
		private GameObject m_itemAddMove;

		[Header("Tiles")]
		[SerializeField]
		protected GameObject m_tileBox;

		[SerializeField]
		protected GameObject m_tileChains;

		[SerializeField]
		protected GameObject m_tileClouds;

		[SerializeField]
		protected GameObject m_tileDarkness;

		[SerializeField]
		protected GameObject m_tileGnomes;

		[SerializeField]
		protected GameObject m_tileIce;

		[SerializeField]
		protected GameObject m_tileGrass;

		[SerializeField]
		protected GameObject m_tileSlime;

		[SerializeField]
		protected GameObject m_tileOre;

		[SerializeField]
		protected GameObject m_tileAnchorGetter;

		[SerializeField]
		protected GameObject m_tileCartonBox;

		[Header("Portal")]
		[SerializeField]
		protected GameObject m_portalPrefab;

		/// <summary>
		/// Scaled by 0.9 in Initialize when width divided by height is at most 1.6.
		/// </summary>
		[Header("Parents")]
		[SerializeField]
		protected Transform m_gamefieldParent;

		/// <summary>
		/// The cells, items and tile parents always receive the same localPosition and localScale,
		/// so the three layers stay aligned over one another.
		/// </summary>
		[SerializeField]
		protected GameObject m_cellsParent;

		[SerializeField]
		protected GameObject m_itemsParent;

		[SerializeField]
		protected GameObject m_tilesModesParent;

		/// <summary>
		/// Created only in Initialize from HammerHighLightPath under the items parent, then parked
		/// at (-10, 0, 300). OnRestart only moves it back, so Initialize must run first.
		/// </summary>
		private SpriteRenderer m_hammerHlObject;

		[Header("Generator")]
		[SerializeField]
		protected List<Sprite> m_generatorIcons;

		private MatchThree_Builder m_builder;

		private MatchThreeCell[,] m_tilesArray;

		private MatchThreeBombExplosionMarkUpModel m_bombsExplosionsModel;

		private float m_rainbowScore;

		private bool m_eraseActive;

		private bool m_eraseMove;

		private MatchThreeFactory m_factory;

		private MatchThreeAnalyzer m_matchThreeAnalyzer;

		/// <summary>
		/// Indexed [row, column] with size rowsCount by columnsCount. OnRestart replaces it with a
		/// new array, so the builder, factory and analyzer are each given the new reference again.
		/// </summary>
		private MatchThreeCell[,] m_fieldCellsArray;

		public MatchThreeCell[,] FieldCellsArray
        {
            get 
            {
				return this.m_fieldCellsArray;
            }
            set 
            {
				this.m_fieldCellsArray = value;
            }
        }  

		/// <summary>
		/// Set to the level's MovesCount when the current profile's Mode is 1, and to 0 otherwise.
		/// </summary>
		private int m_movesCount;

		private bool m_needNewAnchor;

		/// <summary>
		/// Set only when the matching task count in the model is above 0. Otherwise it keeps
		/// whatever value it already held.
		/// </summary>
		private int m_taskOneCounter;

		private int m_taskTwoCounter;

		private LevelModel m_levelModel;

		private IEnumerator m_CheckPotentialMatchesCoroutine;

		private IEnumerator m_AnimatePotentialMatchesCoroutine;

		private IEnumerator m_MovePotentialMatchesCoroutine;

		private List<MatchThreeItem> m_potentialMatches;

		/// <summary>
		/// Set to true when either task type's enum name contains "Chip".
		/// </summary>
		private bool m_isСollectingMatch;

		private bool m_onComplete;

		private bool m_isAllGoalsComplete;

		private bool m_isMoving;

		/// <summary>
		/// Holds the AnalyzAll enumerator started at the end of Initialize and OnRestart. OnRestart
		/// stops all coroutines before replacing it.
		/// </summary>
		private IEnumerator m_AnalysisCoroutine;

		private int m_factoryRequestCounter;

		private bool m_destroyedDakness;

		private bool m_destroyedSlime;

		private int m_rainbowWhenMoveEnd;

		private bool m_startMove;

		private bool m_collapsedSomething;

		private bool m_blockedTileDestroyed;

		private bool m_moveFromFactory;

		private bool m_boostBeOnCloud;

		private bool m_needLastBombing;

		private bool m_isBalloonsGoneUp;

		private int m_tempNum;

		private int _anchorsForBorn;

		private int _quantityOfNewBalloons;

		private bool _noMorePotentionalMatches;

		private bool _balloonsStartMove;

		private bool _balloonsEndMove;

		private bool m_twoRainbowAction;

		/// <summary>
		/// Logs one column from the highest row index down to 0. Cells whose type is 0 or
		/// Cell_Factory log only their type. Every other cell type also logs its item and tile
		/// details, which reads ItemOnCell directly.
		/// </summary>
		private void serviceDebug(int column, string tempStr)
		{
			Debug.Log("Service_Check= " + tempStr);
			for (int i = this.m_currentLevelModel.rowsCount - 1; i >= 0; i--)
			{
				if (this.m_fieldCellsArray[i, column].CellModel.CellType != 0 && this.m_fieldCellsArray[i, column].CellModel.CellType != TypeOfCell.Cell_Factory)
				{
					Debug.Log("r= " + i + "c= " + column + " CellType= " + this.m_fieldCellsArray[i, column].CellModel.CellType + " _Item_name " + this.m_fieldCellsArray[i, column].CellModel.ItemOnCell.name + " ___ItemType= " + this.m_fieldCellsArray[i, column].CellModel.ItemOnCell.CurrentMatchThreeType + " __itemType= " + this.m_fieldCellsArray[i, column].CellModel.ItemOnCell.ItemHoldType + " count= " + this.m_fieldCellsArray[i, column].CellModel.TilesOnCell.Count + " color= " + this.m_fieldCellsArray[i, column].CellModel.ItemOnCell.IsItemColor + " Swap " + this.m_fieldCellsArray[i, column].IsSwap);
				}
				else
				{
					Debug.Log("r= " + i + "c= " + column + " CellType= " + this.m_fieldCellsArray[i, column].CellModel.CellType);
				}
			}
		}

		internal override void Initialize(LevelModel levelModel, List<NonConsumableLevelBoostType> boost)
		{
			m_levelModel = levelModel;
			base.Initialize(m_levelModel, boost);
			// This is a static flag, so it would otherwise carry its value over from a previous
			// level; clearing it here starts the new level at false.
			MatchThreeLineModel.IsAllGoalsComplete = false;
			Singleton<ApplicationContainer>.Instance.AudioController.PlayRandomMusic();
			// The builder and the factory are created afterwards with callbacks to this class,
			// such as GetSprite, SetOffset and MoveItem.
			m_matchThreeAnalyzer = new MatchThreeAnalyzer(m_levelModel, m_tilesArray, MoveItem);
			FieldCellsArray = new MatchThreeCell[m_levelModel.rowsCount, m_levelModel.columnsCount];
			m_builder = new MatchThree_Builder(m_levelModel, FieldCellsArray, m_matchThreeAnalyzer, m_itemsParent, GetMatchElementPrefab, GetSprite, GetGeneratorSprite);
			m_builder.BuildCells(levelModel, m_levelCellObj, m_cellsParent, FieldCellsArray, GenerateTiledSprites);
			m_builder.BuildItem(levelModel, GetItemPrefab, m_levelItemObj, m_itemsParent, FieldCellsArray, SetOffset);
			m_builder.BuildTile(levelModel, GetTilePrefab, m_tilesModesParent, FieldCellsArray, GetSprite, GenerateTiledSprites, SetOffset);
			m_builder.BuildMatchThreeObjects();
			// Defaults for the layer offset. On narrow screens both values are recomputed, and the
			// Vector3 is built as (y, x), so y holds the horizontal offset here.
			float x = 0.45f;
			float y = 1.15f;
			if ((float)Screen.width / (float)Screen.height <= 1.6f)
			{
				m_gamefieldParent.localScale = m_gamefieldParent.localScale * 0.9f;
				x = 0.36f;
				y = 1.31f;
				// Moves left by half the grid width (columns/2 chips of CHIP_SIZE_AND_BORDER/100
				// units) and back by half a chip, so the first and last column centres sit
				// symmetrically. A further 2 units is subtracted after that.
				y += -((float)m_levelModel.ModelForMatchTree.ColumnsCount / 2f * (Singleton<ApplicationContainer>.Instance.GlobalConst.CHIP_SIZE_AND_BORDER / 100f)) + Singleton<ApplicationContainer>.Instance.GlobalConst.CHIP_SIZE_AND_BORDER / 200f - 2f;
				// Does the same in the vertical direction using the row count, but with the
				// opposite signs.
				x += (float)((double)((float)m_levelModel.ModelForMatchTree.RowsCount / 2f * (Singleton<ApplicationContainer>.Instance.GlobalConst.CHIP_SIZE_AND_BORDER / 100f)) - (double)(float)(Singleton<ApplicationContainer>.Instance.GlobalConst.CHIP_SIZE_AND_BORDER / 200f));
				Vector3 localPosition = new Vector3(y, x, 0f);
				m_cellsParent.transform.localPosition = localPosition;
				m_itemsParent.transform.localPosition = localPosition;
				m_tilesModesParent.transform.localPosition = localPosition;
			}
			// A second layout that divides the chip size by 117 instead of 100 and adds fixed ±1.4
			// margins. It is applied only when AspectRatio is at least 1.6, and then it overrides
			// the narrow-screen positions.
			x = -((float)m_levelModel.ModelForMatchTree.ColumnsCount / 2f * (Singleton<ApplicationContainer>.Instance.GlobalConst.CHIP_SIZE_AND_BORDER / 117f)) + Singleton<ApplicationContainer>.Instance.GlobalConst.CHIP_SIZE_AND_BORDER / 234f - 1.4f;
			y = (float)((double)((float)m_levelModel.ModelForMatchTree.RowsCount / 2f * (Singleton<ApplicationContainer>.Instance.GlobalConst.CHIP_SIZE_AND_BORDER / 117f)) - (double)(Singleton<ApplicationContainer>.Instance.GlobalConst.CHIP_SIZE_AND_BORDER / 234f) + 1.4000000953674316);
			// With 6 rows the board drops a further 0.6 units, and with 8 rows it drops half a
			// chip. Any other row count gets no extra shift.
			switch (m_levelModel.ModelForMatchTree.RowsCount)
			{
			case 6:
				y -= 0.6f;
				break;
			case 8:
				y -= Singleton<ApplicationContainer>.Instance.GlobalConst.CHIP_SIZE_AND_BORDER / 234f / 2f;
				break;
			}
			Vector3 localPosition2 = new Vector3(x, y, 0f);
			Vector3 localScale = new Vector3(1f, 1f, 1f);
			if (Singleton<ApplicationContainer>.Instance.AspectRatio >= 1.6f)
			{
				m_cellsParent.transform.localScale = localScale;
				m_itemsParent.transform.localScale = localScale;
				m_tilesModesParent.transform.localScale = localScale;
				m_cellsParent.transform.localPosition = localPosition2;
				m_itemsParent.transform.localPosition = localPosition2;
				m_tilesModesParent.transform.localPosition = localPosition2;
			}
			// Created after the builder has filled m_fieldCellsArray, so the factory receives the
			// grid with its cells already built.
			m_factory = new MatchThreeFactory(m_levelModel, m_fieldCellsArray, GetSprite, MoveItem, SetOffset);
			if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.Mode == 1)
			{
				m_movesCount = m_levelModel.ModelForMatchTree.MovesCount;
			}
			else
			{
				m_movesCount = 0;
			}
			ChangeMovesText(m_movesCount);
			List<int> taskCounts = new List<int>();
			List<Sprite> taskSprites = new List<Sprite>();
			if (m_levelModel.ModelForMatchTree.TaskOneCount > 0)
			{
				// The int type stored in the model is converted with Enum.ToObject, and GetSprite
				// then looks up its goal icon.
				m_taskOneType = (MatchThreeElementType)Enum.ToObject(typeof(MatchThreeElementType), m_levelModel.ModelForMatchTree.TaskOneType);
				m_taskOneCounter = m_levelModel.ModelForMatchTree.TaskOneCount;
				taskCounts.Add(m_taskOneCounter);
				taskSprites.Add(GetSprite(m_taskOneType));
			}
			if (m_levelModel.ModelForMatchTree.TaskTwoCount > 0)
			{
				m_taskTwoType = (MatchThreeElementType)Enum.ToObject(typeof(MatchThreeElementType), m_levelModel.ModelForMatchTree.TaskTwoType);
				m_taskTwoCounter = m_levelModel.ModelForMatchTree.TaskTwoCount;
				taskCounts.Add(m_taskTwoCounter);
				taskSprites.Add(GetSprite(m_taskTwoType));
			}
			// Compares enum names as text, so any task type whose name contains "Chip" turns on
			// match collecting.
			if (m_taskOneType.ToString().Contains("Chip") || m_taskTwoType.ToString().Contains("Chip"))
			{
				m_isСollectingMatch = true;
			}
			m_bombsExplosionsModel = Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.BombsMarkup;
			m_rainbowScore = 0f;
			RainbowProgressLineChange(m_rainbowScore);
			// The highlight is parked away from the board, with a large z value, until it is
			// needed.
			m_hammerHlObject = ObjectCreator<SpriteRenderer>.Create(Singleton<ApplicationContainer>.Instance.GlobalConst.HammerHighLightPath, m_itemsParent.transform);
			m_hammerHlObject.transform.localPosition = new Vector3(-10f, 0f, 300f);
			InitEvent();
			InitializeMatchBackground();
			// The tutorial and the potential-match checks start only through OnLoadingEnd. If
			// there is no loading screen, Initialize starts neither.
			if (Singleton<ApplicationContainer>.Instance.UIController.Loadingscreen != null)
			{
				Singleton<ApplicationContainer>.Instance.UIController.Loadingscreen.FinalizeLoading(OnLoadingEnd);
			}
			m_score = 0f;
			CalculateScore(m_score);
			SetFactoryConnectOnStart();
			// Analysis starts last, after the grid, factory, goals and factory connections are all
			// in place.
			m_AnalysisCoroutine = AnalyzAll();
			StartCoroutine(m_AnalysisCoroutine);
		}

/// <summary>
/// Runs the teardown before the rebuild: it shows the loading screen, stops every coroutine and the
/// potential-match loops, resets state, and calls UnInitEvents on the old analyzer and factory
/// before they are replaced. The screen layout and InitEvent are not repeated here, so the board
/// parents keep the transforms set by Initialize.
/// </summary>
public override void OnRestart()
{
    Singleton<ApplicationContainer>.Instance.EventHolder.ShowLoadingScreen(null);
    base.OnRestart();
    base.StopAllCoroutines();
    StopCheckForPotentialMatches();
    ResetVariables();
    EraseDeactivate();
    MatchThreeLineModel.IsAllGoalsComplete = false;
    Singleton<ApplicationContainer>.Instance.EventHolder.OnDestroyItem();
    m_matchThreeAnalyzer.UnInitEvents();
    m_factory.UnInitEvents();
    Singleton<ApplicationContainer>.Instance.AudioController.PlayRandomMusic();
    m_matchThreeAnalyzer = new MatchThreeAnalyzer(m_levelModel, m_tilesArray, MoveItem);
    // A new grid is created. The previous array stays referenced only by objects created before
    // this point.
    FieldCellsArray = new MatchThreeCell[m_levelModel.rowsCount, m_levelModel.columnsCount];
    m_builder = new MatchThree_Builder(m_levelModel, FieldCellsArray, m_matchThreeAnalyzer, m_itemsParent, GetMatchElementPrefab, GetSprite, GetGeneratorSprite);
    m_builder.BuildCells(m_levelModel, m_levelCellObj, m_cellsParent, FieldCellsArray, GenerateTiledSprites);
    m_builder.BuildItem(m_levelModel, GetItemPrefab, m_levelItemObj, m_itemsParent, FieldCellsArray, SetOffset);
    m_builder.BuildTile(m_levelModel, GetTilePrefab, m_tilesModesParent, FieldCellsArray, GetSprite, GenerateTiledSprites, SetOffset);
    m_builder.BuildMatchThreeObjects();

    m_factory = new MatchThreeFactory(m_levelModel, m_fieldCellsArray, GetSprite, MoveItem, SetOffset);
    if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.Mode == 1)
    {
        m_movesCount = m_levelModel.ModelForMatchTree.MovesCount;
    }
    else
    {
        m_movesCount = 0;
    }
    // Returns the existing highlight to its parked spot. This throws if Initialize never created
    // it.
    m_hammerHlObject.transform.localPosition = new Vector3(-10f, 0f, 300f);
    ChangeMovesText(m_movesCount);
    List<int> taskCounts = new List<int>();
    List<Sprite> taskSprites = new List<Sprite>();
    if (m_levelModel.ModelForMatchTree.TaskOneCount > 0)
    {
        m_taskOneType = (MatchThreeElementType)Enum.ToObject(typeof(MatchThreeElementType), m_levelModel.ModelForMatchTree.TaskOneType);
        m_taskOneCounter = m_levelModel.ModelForMatchTree.TaskOneCount;
        taskCounts.Add(m_taskOneCounter);
        taskSprites.Add(GetSprite(m_taskOneType));
    }
    if (m_levelModel.ModelForMatchTree.TaskTwoCount > 0)
    {
        m_taskTwoType = (MatchThreeElementType)Enum.ToObject(typeof(MatchThreeElementType), m_levelModel.ModelForMatchTree.TaskTwoType);
        m_taskTwoCounter = m_levelModel.ModelForMatchTree.TaskTwoCount;
        taskCounts.Add(m_taskTwoCounter);
        taskSprites.Add(GetSprite(m_taskTwoType));
    }
    if (m_taskOneType.ToString().Contains("Chip") || m_taskTwoType.ToString().Contains("Chip"))
    {
        m_isСollectingMatch = true;
    }
    m_bombsExplosionsModel = Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.BombsMarkup;
    m_rainbowScore = 0f;
    RainbowProgressLineChange(m_rainbowScore);
    // OnRestart starts the tutorial and the potential-match checks straight away. They are started
    // again through OnLoadingEnd when a loading screen is present.
    ShowMatchThreeTutorial(null, true);
    StartCheckForPotentialMatches();
    InitializeMatchBackground();
    // The new analyzer is handed the rebuilt grid explicitly here. Initialize does not make this
    // call.
    m_matchThreeAnalyzer.GetCellsArray(m_fieldCellsArray);
    m_score = 0f;
    CalculateScore(m_score);
    if (Singleton<ApplicationContainer>.Instance.UIController.Loadingscreen != null)
    {
        Singleton<ApplicationContainer>.Instance.UIController.Loadingscreen.FinalizeLoading(OnLoadingEnd);
    }
    SetFactoryConnectOnStart();
    // The analysis restarts from a new coroutine over the rebuilt board.
    m_AnalysisCoroutine = AnalyzAll();
    StartCoroutine(m_AnalysisCoroutine);
}


		/// <summary>
		/// Picks one random background pair for the screen shape and places the left and right
		/// halves symmetrically.
		/// </summary>
		private void InitializeMatchBackground()
		{
			if (Singleton<ApplicationContainer>.Instance.AspectRatio < 1.5f)
			{
				// The integer Random.Range excludes its upper bound, so pairIndex picks a whole pair. A
				// trailing unpaired sprite is never chosen. An empty array gives 0, and the
				// indexing then throws.
				int pairIndex = UnityEngine.Random.Range(0, m_bgImages3x4.Length / 2);
				m_bgLeftSide.sprite = m_bgImages3x4[pairIndex * 2];
				// The x position scales with the aspect ratio. At about 1.78 (16:9) it is roughly
				// -9.64, and at 1.33 (4:3) it is about -7.23. The y value is kept and z is set to
				// -1.
				m_bgLeftSide.transform.localPosition = new Vector3(-9.6f * (Singleton<ApplicationContainer>.Instance.AspectRatio / 1.77f), m_bgLeftSide.transform.localPosition.y, -1f);
				m_bgRightSide.sprite = m_bgImages3x4[pairIndex * 2 + 1];
				m_bgRightSide.transform.localPosition = new Vector3(9.6f * (Singleton<ApplicationContainer>.Instance.AspectRatio / 1.77f), m_bgRightSide.transform.localPosition.y, -1f);
			}
			else
			{
				// Follows the same pair rule as the 3x4 branch, including that an empty array
				// gives index 0 and the indexing then throws.
				int pairIndex = UnityEngine.Random.Range(0, m_bgImages16x9.Length / 2);
				m_bgLeftSide.sprite = m_bgImages16x9[pairIndex * 2];
				m_bgLeftSide.transform.localPosition = new Vector3(-9.6f * (Singleton<ApplicationContainer>.Instance.AspectRatio / 1.77f), m_bgLeftSide.transform.localPosition.y, -1f);
				m_bgRightSide.sprite = m_bgImages16x9[pairIndex * 2 + 1];
				m_bgRightSide.transform.localPosition = new Vector3(9.6f * (Singleton<ApplicationContainer>.Instance.AspectRatio / 1.77f), m_bgRightSide.transform.localPosition.y, -1f);
			}
		}

	/// <summary>
	/// Passed to FinalizeLoading, so it runs once the loading screen has finished.
	/// </summary>
	private void OnLoadingEnd()
	{
    ShowMatchThreeTutorial(null, true);
    StartCheckForPotentialMatches();
		}
	}
}
