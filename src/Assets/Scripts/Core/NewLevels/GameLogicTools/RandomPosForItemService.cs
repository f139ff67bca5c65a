/*
 * Turns the screen safe area into world-space borders and spawn areas through the main camera,
 * stores them on the shared LevelBorderDataModel, and picks random item positions inside them. The
 * constructor computes the borders once and initializes ItemGridService. SetCurrentLevelBorders
 * must then run for each level before any position is drawn, because it reads the LevelModel,
 * moves the bottom bounds and rebuilds the grid models. Grid-based methods draw a cell from
 * ItemGridService, pick a point in it and clamp it to the spawn area shrunk by the item's collider
 * offset, while fake items skip the grid.
 */
using Assets.Scripts.Core.NewLevels.Items;
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using UnityEngine;

namespace Assets.Scripts.Core.NewLevels.GameLogicTools
{
    public class RandomPosForItemService
    {
        /// <summary>
        /// These values are world units or factors of the resolution aspect ratio. The first three
        /// are used in InitializeItemSpawnArea and the last two in SetOffSetForPanel.
        /// </summary>
        private const float FAKE_ITEMS_SPAWN_OFFSET_MULTIPLIER = 1.2f;
        private const float BOTTOM_UI_MIN_Y_OFFSET_MULTIPLIER = 3f;
        private const float BOTTOM_UI_OFFSET_MULTIPLIER = 1.5f;
        private const float SAFE_AREA_BOTTOM_OFFSET = 0.5f;
        private const float SPAWN_AREA_BOTTOM_OFFSET = 1.5f;

        private LevelBorderDataModel m_levelBorderDataModels;
        private ItemGridService m_itemGridService;
        private GlobalConst m_globalConst;

        /// <summary>
        /// Null until SetCurrentLevelBorders runs, and both offset methods read it.
        /// </summary>
        private LevelModel m_levelModel;

        public LevelBorderDataModel LevelBorderDataModel => m_levelBorderDataModels;

        public RandomPosForItemService(LevelBorderDataModel levelBorderDataModel, ItemGridService itemGridService, GlobalConst globalConst)
        {
            m_levelBorderDataModels = levelBorderDataModel;
            m_itemGridService = itemGridService;
            m_globalConst = globalConst;
            Initialize();
            m_itemGridService.Initialize();
        }

        public void SetCurrentLevelBorders(LevelModel levelModel)
        {
            m_levelModel = levelModel;
            // Levels with words, silhouettes or a train type get the bottom panel layout, and
            // every other level uses the layout without it.
            if (m_levelModel.Word > 0 || m_levelModel.Siluet > 0
                                 || m_levelModel.Type == "train" || m_levelModel.Type == "trainHalf")
            {
                SetOffSetForPanel();
                return;
            }
            SetOffsetWithoutPanel();
        }

        public Vector2 RandomTripleItemPos(LevelItem item)
        {
            // Passes the item's ID to the grid service, while RandomPairItemPos asks for a cell
            // without one.
            ItemGridModel grid = m_itemGridService.GetNextRandomGrid(item.ID);
            // Random.Range on floats can return either end, and Clamp then keeps the collider
            // inside the spawn area. With grid MinX -2, MinXSpawnArea -2.5 and ColliderOffset.x 1,
            // a draw of -1.9 becomes -1.5.
            float x = Mathf.Clamp(UnityEngine.Random.Range(grid.MinX, grid.MaxX), m_levelBorderDataModels.MinXSpawnArea + item.ColliderOffset.x, m_levelBorderDataModels.MaxXSpawnArea - item.ColliderOffset.x);
            float y = Mathf.Clamp(UnityEngine.Random.Range(grid.MinY, grid.MaxY), m_levelBorderDataModels.MinYSpawnArea + item.ColliderOffset.y, m_levelBorderDataModels.MaxYSpawnArea - item.ColliderOffset.y);
            return new Vector2(x, y);
        }

        public Vector2 RandomPairItemPos(LevelItem item)
        {
            ItemGridModel grid = m_itemGridService.GetNextRandomGrid();
            float x = Mathf.Clamp(UnityEngine.Random.Range(grid.MinX, grid.MaxX), m_levelBorderDataModels.MinXSpawnArea + item.ColliderOffset.x, m_levelBorderDataModels.MaxXSpawnArea - item.ColliderOffset.x);
            float y = Mathf.Clamp(UnityEngine.Random.Range(grid.MinY, grid.MaxY), m_levelBorderDataModels.MinYSpawnArea + item.ColliderOffset.y, m_levelBorderDataModels.MaxYSpawnArea - item.ColliderOffset.y);
            return new Vector2(x, y);
        }

        public void ClearGrid()
        {
            m_itemGridService.ClearItemsInGrid();
        }

        public Vector2 RandomFakeItemPos(LevelItem item)
        {
            float x = UnityEngine.Random.Range(m_levelBorderDataModels.MinXSpawnArea + item.ColliderOffset.x, m_levelBorderDataModels.MaxXSpawnArea - item.ColliderOffset.x);
            // There is no grid and no clamp here. The range itself is inset by the collider
            // offset, and its bottom is FakeItemMinYSpawnArea, which sits above MinYSpawnArea as
            // set at construction.
            float y = UnityEngine.Random.Range(m_levelBorderDataModels.FakeItemMinYSpawnArea + item.ColliderOffset.y, m_levelBorderDataModels.MaxYSpawnArea - item.ColliderOffset.y);
            return new Vector2(x, y);
        }

        public Vector2 RandomPosForBWLeft(LevelItem item)
        {
            ItemGridModel grid = m_itemGridService.GetNextRandomGridForBW(true);
            // The x range is cut at 0, so the item and its collider stay on the left half of the
            // world. RandomPosForBWRight mirrors this on the right.
            float x = Mathf.Clamp(UnityEngine.Random.Range(grid.MinX, 0f), m_levelBorderDataModels.MinXSpawnArea + item.ColliderOffset.x, 0f - item.ColliderOffset.x);
            float y = Mathf.Clamp(UnityEngine.Random.Range(grid.MinY, grid.MaxY), m_levelBorderDataModels.MinYSpawnArea + item.ColliderOffset.y, m_levelBorderDataModels.MaxYSpawnArea - item.ColliderOffset.y);
            return new Vector2(x, y);
        }

        public Vector2 RandomPosForBWRight(LevelItem item)
        {
            ItemGridModel grid = m_itemGridService.GetNextRandomGridForBW(false);
            float x = Mathf.Clamp(UnityEngine.Random.Range(0f, grid.MaxX), 0f + item.ColliderOffset.x, m_levelBorderDataModels.MaxXSpawnArea - item.ColliderOffset.x);
            float y = Mathf.Clamp(UnityEngine.Random.Range(grid.MinY, grid.MaxY), m_levelBorderDataModels.MinYSpawnArea + item.ColliderOffset.y, m_levelBorderDataModels.MaxYSpawnArea - item.ColliderOffset.y);
            return new Vector2(x, y);
        }

        private void Initialize()
        {
            InitializeSafeArea();
            InitializeItemSpawnArea();
        }

        private void SetOffSetForPanel()
        {
            // Only half of the aspect-ratio margin is added here, plus SAFE_AREA_BOTTOM_OFFSET on
            // the next line, while the no-panel layout adds the full margin.
            m_levelBorderDataModels.MinY = Camera.main.ScreenToWorldPoint(new Vector2(Screen.safeArea.xMin, Screen.safeArea.yMin)).y + m_levelBorderDataModels.OffSetScreen / 2f;
            m_levelBorderDataModels.MinY += SAFE_AREA_BOTTOM_OFFSET;
            // Adds to the current value instead of assigning it, so the result builds on whatever
            // MinYSpawnArea already holds. Associative-series and train levels add 1.5 × 1.5 =
            // 2.25 units, and the rest add 1.5.
            m_levelBorderDataModels.MinYSpawnArea += SPAWN_AREA_BOTTOM_OFFSET * 
                                                     ((m_levelModel.Type == "associativeSeries" || m_levelModel.Type == "associativeSeriesTriple" || m_levelModel.Type == "train" || m_levelModel.Type == "trainHalf") ? 1.5f : 1f);
            m_itemGridService.InitializeNewGridModels(m_levelModel.IsBlackWhite, true);
        }

        private void SetOffsetWithoutPanel()
        {
            m_levelBorderDataModels.MinY = Camera.main.ScreenToWorldPoint(new Vector2(Screen.safeArea.xMin, Screen.safeArea.yMin)).y + m_levelBorderDataModels.OffSetScreen;
            // Assigns the bottom of the whole screen, pixel (0, 0), not the safe area bottom, and
            // this also replaces any amount that SetOffSetForPanel added earlier.
            m_levelBorderDataModels.MinYSpawnArea = Camera.main.ScreenToWorldPoint(new Vector2(0, 0)).y;
            m_itemGridService.InitializeNewGridModels(m_levelModel.IsBlackWhite, false);
        }

        private void InitializeSafeArea()
        {
            Debug.Log("Saf Area X = " + Screen.safeArea.size.x + " Y = " + Screen.safeArea.size.y + " Min = " + Camera.main.ScreenToWorldPoint(Screen.safeArea.center).ToString());
            // Width over height of the safe area, used as a world-unit margin. A 1080 × 2160 safe
            // area gives 0.5, so MinY sits 0.5 above and MaxY 0.5 below the safe area edges.
            m_levelBorderDataModels.OffSetScreen = Screen.safeArea.size.x / Screen.safeArea.size.y;
            m_levelBorderDataModels.UnitsScreen = Screen.safeArea.size / 100f;
            // The horizontal borders are pulled in from the safe area sides by
            // HORIZONTAL_BORDERS_OFFSET.
            m_levelBorderDataModels.MinX = Camera.main.ScreenToWorldPoint(new Vector2(Screen.safeArea.xMin, Screen.safeArea.yMin)).x + m_globalConst.HORIZONTAL_BORDERS_OFFSET;
            m_levelBorderDataModels.MinY = Camera.main.ScreenToWorldPoint(new Vector2(Screen.safeArea.xMin, Screen.safeArea.yMin)).y + m_levelBorderDataModels.OffSetScreen;
            m_levelBorderDataModels.MaxX = Camera.main.ScreenToWorldPoint(new Vector2(Screen.safeArea.xMax, Screen.safeArea.yMax)).x - m_globalConst.HORIZONTAL_BORDERS_OFFSET;
            m_levelBorderDataModels.MaxY = Camera.main.ScreenToWorldPoint(new Vector2(Screen.safeArea.xMax, Screen.safeArea.yMax)).y - m_levelBorderDataModels.OffSetScreen;
        }

        private void InitializeItemSpawnArea()
        {
            // Aspect ratio of the current resolution. For 1080 × 1920 it is 0.5625, so the spawn
            // area reaches about 0.07 past each safe area side and its top drops about 0.28. The
            // same value puts the bottom UI value 1.69 and fake items 0.675 above the spawn
            // bottom, and insets the bottom x positions by about 0.84.
            float oxOyDif = (float)Screen.currentResolution.width / (float)Screen.currentResolution.height;
            Vector3 min = Camera.main.ScreenToWorldPoint(Screen.safeArea.min);
            Vector3 max = Camera.main.ScreenToWorldPoint(Screen.safeArea.max);
            m_levelBorderDataModels.MinXSpawnArea = min.x - oxOyDif / 8f;
            m_levelBorderDataModels.MinYSpawnArea = min.y;
            m_levelBorderDataModels.MaxXSpawnArea = max.x + oxOyDif / 8f;
            m_levelBorderDataModels.MaxYSpawnArea = max.y - oxOyDif / 2;
            m_levelBorderDataModels.BottomUIMinYValue = m_levelBorderDataModels.MinYSpawnArea + oxOyDif * BOTTOM_UI_MIN_Y_OFFSET_MULTIPLIER;
            m_levelBorderDataModels.FakeItemMinYSpawnArea = m_levelBorderDataModels.MinYSpawnArea + oxOyDif * FAKE_ITEMS_SPAWN_OFFSET_MULTIPLIER;
            m_levelBorderDataModels.BottomMinXPosition = m_levelBorderDataModels.MinXSpawnArea + oxOyDif * BOTTOM_UI_OFFSET_MULTIPLIER;
            m_levelBorderDataModels.BottomMaxXPosition = m_levelBorderDataModels.MaxXSpawnArea - oxOyDif * BOTTOM_UI_OFFSET_MULTIPLIER;
        }
    }
}
