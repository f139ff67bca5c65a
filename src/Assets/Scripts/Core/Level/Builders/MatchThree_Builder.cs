/*
 * Turns a LevelModel's markup grids into scene objects for a match-three board and wires them into
 * the shared MatchThreeCell grid. The caller is expected to run BuildCells first, because it fills
 * the grid with cells and their CellType. BuildItem then reads those cells to place items.
 * BuildTile adds tiles and gnomes that read or reparent the items. BuildMatchThreeObjects adds
 * portals, boxes and extra-move items using the level and grid passed to the constructor. Every
 * placed object gets its local position from GetCurrentGoPosition, and cross-board lists such as
 * factories and balloons are collected in MatchThreeLineModel's static state.
 */
using Assets.Scripts.Core.Level.MatchThree;
using Assets.Scripts.Core.Level.MatchThree.MatchThreeItems;
using Assets.Scripts.Core.Level.MatchThree.MatchThreeTiles;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.System.Tools;

namespace Assets.Scripts.Core.Level.Builders
{
    /// <summary>
    /// Keeps the sprite, prefab and offset callbacks between calls, so a Build method can rely on a
    /// delegate stored by an earlier call or by the constructor.
    /// </summary>
    public class MatchThree_Builder
    {
        /// <summary>
        /// Sprite per element type, first set by the constructor and replaced by BuildTile; used
        /// for items, tiles, gnomes and objects.
        /// </summary>
        Func<MatchThreeElementType, Sprite> m_getSprite;
        /// <summary>
        /// Maps a generator's icon string to the sprite shown on a generator cell.
        /// </summary>
        Func<string, Sprite> m_getGeneratorSprite;
        /// <summary>
        /// Returns the sprite set for a layer name ("Field", "Ore", "RaysOfGoodness", "Slime",
        /// "Darkness") at a grid position; it receives the row and column as a Vector2 plus the
        /// element type and level, so a result can depend on neighbouring cells.
        /// </summary>
        Func<Vector2, string, MatchThreeElementType, LevelModel, List<Sprite>> m_getSpriteList;

        /// <summary>
        /// Level whose ObjectsOnCellMarkup is read by CreateMatchThreeObjects, which takes no
        /// parameters.
        /// </summary>
        LevelModel m_currentLevelModel;
        /// <summary>
        /// Used only when items are randomly filled, to reject colours that would form a match at
        /// build time.
        /// </summary>
        MatchThreeAnalyzer m_matchThreeAnalyzer;
        /// <summary>
        /// Prefab per tile type, set by BuildTile and also used for the gnome prefab.
        /// </summary>
        Func<MatchThreeElementType, GameObject> m_getTilePrefab;
        /// <summary>
        /// Prefab per item type, used only for M3_Freak and types whose name contains "Chip".
        /// </summary>
        Func<MatchThreeElementType, GameObject> m_getItemPrefab;
        Vector2 m_currentOffset;
        /// <summary>
        /// Grid that CreateMatchThreeObjects writes into; the other Build methods write into the
        /// array passed as their argument instead.
        /// </summary>
        MatchThreeCell[,] m_mainObjectArray;
        Func<MatchThreeElementType, GameObject> m_getMatchElementPrefab;
        /// <summary>
        /// Per-type offset applied to an item's MorphingRenderer; set by BuildItem and again by
        /// BuildTile.
        /// </summary>
        Func<MatchThreeElementType, Vector2> m_getOffset;
        Transform m_goParent;
        List<MatchThreeCell> m_randomItemsList;

        /// <summary>
        /// Number of rows that hold at least one cell whose type is not M3_None; stays -1 until
        /// BuildCells has run.
        /// </summary>
        public int pureRowsCount => m_pureRowsCount;
        private int m_pureRowsCount = -1;

        /// <summary>
        /// The constructor is the only place that calls InitMatchThreeLineModel, and that call
        /// comes before any cell, tile or item is added to MatchThreeLineModel's lists.
        /// </summary>
        public MatchThree_Builder(LevelModel levelModel, MatchThreeCell[,] mainObjectArray, MatchThreeAnalyzer matchThreeAnalyzer, GameObject goParent, Func<MatchThreeElementType, GameObject> getMatchElementPrefab, Func<MatchThreeElementType, Sprite> currentSprite, Func<string, Sprite> generatorSprite)
        {
            MatchThreeLineModel.InitMatchThreeLineModel();
            m_currentLevelModel = levelModel;
            m_matchThreeAnalyzer = matchThreeAnalyzer;
            m_mainObjectArray = mainObjectArray;
            m_goParent = goParent.transform;
            m_getMatchElementPrefab = getMatchElementPrefab;
            m_getSprite = currentSprite;
            m_getGeneratorSprite = generatorSprite;
        }

        /// <summary>
        /// Stores the sprite-list callback before building, because CreateCells calls it for every
        /// cell.
        /// </summary>
        public void BuildCells(LevelModel levelModel, GameObject goPrefab, GameObject goParent, MatchThreeCell[,] mainObjectArray, Func<Vector2, string, MatchThreeElementType, LevelModel, List<Sprite>> currentSprite)
        {
            m_getSpriteList = currentSprite;
            CreateCells(levelModel, goPrefab, goParent.transform, mainObjectArray);
        }

        /// <summary>
        /// goPrefabOLD is the default item prefab. currentPrefab is used only for Freak and Chip
        /// items, and currentOffset must be set before CreateItems calls SetSpriteAndMeshSetting.
        /// </summary>
        public void BuildItem(LevelModel levelModel, Func<MatchThreeElementType, GameObject> currentPrefab, GameObject goPrefabOLD, GameObject goParent, MatchThreeCell[,] mainObjectArray, Func<MatchThreeElementType, Vector2> currentOffset)
        {
            m_getOffset = currentOffset;            
            m_getItemPrefab = currentPrefab;
            CreateItems(levelModel, goPrefabOLD, goParent.transform, mainObjectArray);
        }

        /// <summary>
        /// Replaces all four delegates and then builds tiles before gnomes. Both steps expect the
        /// grid to hold cells already, and several tile types also need an item on the cell.
        /// </summary>
        public void BuildTile(LevelModel levelModel, Func<MatchThreeElementType, GameObject> currentPrefab, GameObject goParent, MatchThreeCell[,] mainObjectArray, Func<MatchThreeElementType, Sprite> currentSprite, Func<Vector2, string, MatchThreeElementType, LevelModel, List<Sprite>> currentSpriteList, Func<MatchThreeElementType, Vector2> currentOffset)
        {
            m_getSprite = currentSprite;
            m_getOffset = currentOffset;
            m_getSpriteList = currentSpriteList;
            m_getTilePrefab = currentPrefab;
            CreateTilesModesObjects(levelModel, goParent.transform, mainObjectArray);
            CreateGnomeObjects(levelModel, goParent.transform, mainObjectArray);
        }

        public void BuildMatchThreeObjects()
        {
            CreateMatchThreeObjects();
        }

        #region BUILD_CELLS

        /// <summary>
        /// Creates one cell per markup entry, row by row, and counts rows that are not entirely
        /// M3_None. For example, with 9 rows of which 2 contain only M3_None, m_pureRowsCount
        /// becomes 7, whether or not those empty rows sit at the edge.
        /// </summary>
        void CreateCells(LevelModel levelModel, GameObject go, Transform goParent, MatchThreeCell[,] mainObjectArray)
        {
            int tempPureRowsCount = levelModel.rowsCount;

            for (int i = 0; i < levelModel.rowsCount; i++)
            {

                bool IsEmptyRow = true;

                for (int j = 0; j < levelModel.columnsCount; j++)
                {
                    MatchThreeCell tempGo = GameObject.Instantiate(go, goParent).GetComponent<MatchThreeCell>();
                    // The integer markup value is turned into an enum name and parsed back. A
                    // value with no MatchThreeElementType name yields a null name, and Enum.Parse
                    // then throws.
                    var currenItemValue = levelModel.ModelForMatchTree.CellsMarkup[i, j];
                    var currenItemString = Enum.GetName(typeof(MatchThreeElementType), currenItemValue);                                        
                    MatchThreeElementType mTType = MatchThreeElementType.M3_None;
                    mTType = (MatchThreeElementType)(Enum.Parse(typeof(MatchThreeElementType), currenItemString));

                    if(mTType != MatchThreeElementType.M3_None)
                    {
                        IsEmptyRow = false;
                    }

                    // The cell's sprites come from the "Field" layer for this row and column, so
                    // the callback can choose them based on neighbouring markup.
                    tempGo.Initialize(m_getSpriteList(new Vector2(i, j), "Field", mTType, levelModel));
                    tempGo.transform.localScale = new Vector3(0.85f, 0.85f, 1f);                                       
                    tempGo.transform.localPosition = GetCurrentGoPosition(i, j);
                    // The object name joins the type name, row and column, for example
                    // "M3_None_2_5".
                    tempGo.name = currenItemString + "_" + i.ToString() + "_" + j.ToString();

                    // A cell becomes a generator only when its first on-cell object has a
                    // non-empty generatorPatern; any further objects on the cell are not checked
                    // here.
                    if (levelModel.ModelForMatchTree.ObjectsOnCellMarkup[i, j] != null && levelModel.ModelForMatchTree.ObjectsOnCellMarkup[i, j].Count > 0 && levelModel.ModelForMatchTree.ObjectsOnCellMarkup[i, j][0].generatorPatern.Count > 0)
                    {
                        tempGo.CellModel.GeneratorPatern = levelModel.ModelForMatchTree.ObjectsOnCellMarkup[i, j][0].generatorPatern;
                        tempGo.IsGenereator = true;
                        tempGo.GeneratorObject.SetActive(true);
                        tempGo.GeneratorTarget.sprite = m_getGeneratorSprite(levelModel.ModelForMatchTree.ObjectsOnCellMarkup[i, j][0].generatorIcon);
                        // Generator cells sit 0.05 lower and 1 unit further along negative z than
                        // plain cells.
                        tempGo.transform.localPosition += new Vector3(0, -0.05f, -1f);
                    }

                    tempGo.Row = i;
                    tempGo.Column = j;

                    mainObjectArray[i, j] = tempGo;

                    // Before the conversion to TypeOfCell, the markup value 550 is read as 3,
                    // because TypeOfCell is resolved by name from the same integer. Any other
                    // value must also exist in TypeOfCell, or the parse throws.
                    currenItemValue = currenItemValue == 550 ? 3 : currenItemValue;
                    mainObjectArray[i, j].CellModel.CellType = (TypeOfCell)Enum.Parse(typeof(TypeOfCell), Enum.GetName(typeof(TypeOfCell), currenItemValue));

                    // In anchor-generator levels, only factory cells that are also generators join
                    // AllFactorysOnField; in other levels every factory cell does.
                    if (mainObjectArray[i, j].CellModel.CellType == TypeOfCell.Cell_Factory)
                    {
                        // Если это левел с якорем-приемником, то добавляем в список только приемники
                        if (!levelModel.ModelForMatchTree.IsAnchorGeneratorLevel || mainObjectArray[i, j].IsGenereator)
                        {
                            MatchThreeLineModel.AllFactorysOnField.Add(mainObjectArray[i, j]);
                        }
                    }
                }

                // A row is subtracted once, after all its columns have been seen, and only if none
                // of them had a non-None type.
                if (IsEmptyRow)
                {
                    tempPureRowsCount -= 1;
                }
            }

            m_pureRowsCount = tempPureRowsCount;
        }

        #endregion

        #region BUILD_ITEMS

        /// <summary>
        /// Runs in two passes. The first places the items fixed in ItemsMarkup. The second fills
        /// cells marked 100 with random colours from LevelColors, rerolling a colour whenever it
        /// would form a match.
        /// </summary>
        void CreateItems(LevelModel levelModel, GameObject goItemOLD, Transform goParent, MatchThreeCell[,] mainObjectArray)
        {
            // The colours that random fill picks from. An empty list makes Random.Range(0, 0)
            // return 0, and indexing the list then throws.
            List<int> _itemMarkupEditor = levelModel.ModelForMatchTree.LevelColors;

            for (int i = 0; i < levelModel.rowsCount; i++)
            {
                for (int j = 0; j < levelModel.columnsCount; j++)
                {
                    var currenItemValue = levelModel.ModelForMatchTree.ItemsMarkup[i, j];
                    // Inside the loop, the continue in each case skips to the next column, so
                    // values 100 and 207 get no item in this pass; 100 is filled by the second
                    // pass.
                    switch (currenItemValue)
                    {
                        case 100:
                            continue;

                        case 207:
                            continue;
                    }

                    // Cells whose type is Cell_Emty (as set in CreateCells) get no item.
                    if (mainObjectArray[i, j].CellModel.CellType != TypeOfCell.Cell_Emty)
                    {
                        MatchThreeElementType mTType = MatchThreeElementType.M3_None;
                        var currenItemString = Enum.GetName(typeof(MatchThreeElementType), currenItemValue);                        
                        mTType = (MatchThreeElementType)(Enum.Parse(typeof(MatchThreeElementType), currenItemString));

                        MatchThreeItem tempGo = null;

                        // The type is tested by its enum name, so any type whose name contains
                        // "Chip" uses its own prefab; all other types share goItemOLD.
                        if (mTType == MatchThreeElementType.M3_Freak || mTType.ToString().Contains("Chip"))
                        {
                            tempGo = GameObject.Instantiate(m_getItemPrefab(mTType), goParent).GetComponent<MatchThreeItem>();
                        }
                        else
                        {
                            tempGo = GameObject.Instantiate(goItemOLD, goParent).GetComponent<MatchThreeItem>();
                        }
                        
                        tempGo.Initialize(m_getSprite(mTType));
                        // The sprite set by Initialize is cleared right after, and the item's look
                        // comes from the MorphingRenderer offset for its type.
                        SetSpriteAndMeshSetting(tempGo, mTType);
                        tempGo.CurrentMatchThreeType = mTType;

                        tempGo.name = currenItemString + "_" + i.ToString() + "_" + j.ToString();

                        // CurrentCell must be set before CreateBombsObject, which positions the
                        // bomb from the cell's transform.
                        tempGo.CurrentCell = mainObjectArray[i, j];
                        mainObjectArray[i, j].CellModel.ItemOnCell = tempGo;

                        tempGo.transform.localScale = Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_NORMAL_ITEM_SCALE;
                        // Items sit 3 units along negative z from the cell's position; bombs use
                        // -4 relative to the cell.
                        tempGo.transform.localPosition =  GetCurrentGoPosition(i, j) + new Vector3(0, 0, -3f);

                        if (mTType == MatchThreeElementType.M3_Rainbow)
                        {
                            CreateRainbowObject(tempGo);
                        }
                        else if (mTType >= MatchThreeElementType.M3_Bomb_1 && mTType <= MatchThreeElementType.M3_Bomb_4)
                        {
                            CreateBombsObject(mTType, tempGo);
                        }

                        // Markup value 4 leaves factory cells as factories and turns other cells
                        // into Cell_Emty; every other item value marks the cell Cell_Full.
                        if (currenItemValue != 4)
                        {
                            mainObjectArray[i, j].CellModel.CellType = TypeOfCell.Cell_Full;
                        }
                        else
                        {
                            if (currenItemValue == 4 && mainObjectArray[i, j].CellModel.CellType != TypeOfCell.Cell_Factory)
                            {
                                mainObjectArray[i, j].CellModel.CellType = TypeOfCell.Cell_Emty;
                            }
                        }

                        MatchThreeLineModel.SetCurrentItemColor(tempGo);

                        
                        // Only values above 200 whose type name contains "Balloon" are set up as
                        // balloons and registered in the field-wide balloon list.
                        if (currenItemValue > 200)
                        {
                            if (tempGo.CurrentMatchThreeType.ToString().Contains("Balloon"))
                            {
                                tempGo.MorphingRenderer.offset = new Vector2(-1, -1);
                                MatchThreeLineModel.CreateBalloonsObject(tempGo.CurrentMatchThreeType, tempGo);
                                MatchThreeLineModel.AddToAllBalloonsOnField(tempGo);
                            }
                        }
                        // Every item placed in this pass ends up as Item_Can_Move_Diagonal; tile
                        // creation later overrides this for chains, darkness and boxes.
                        tempGo.ItemHoldType = ItemHoldType.Item_Can_Move_Diagonal;

                    }                                        
                }
            }

            m_randomItemsList = new List<MatchThreeCell>();

            // The random fill starts at row 1, so a 100 in row 0 gets no item in either pass.
            for (int i = 1; i < levelModel.rowsCount; i++)
            {
                for (int j = 0; j < levelModel.columnsCount; j++)
                {
                    var currenItemValue = levelModel.ModelForMatchTree.ItemsMarkup[i, j];
                    if (currenItemValue == 100)
                    {
                        MatchThreeItem tempGo = null;
                        MatchThreeElementType mTType = MatchThreeElementType.M3_None;
                        // Random.Range with integer bounds excludes the upper bound, so every
                        // index of LevelColors can be drawn.
                        var randomIndex = UnityEngine.Random.Range(0, _itemMarkupEditor.Count());
                        var currenItemString = Enum.GetName(typeof(MatchThreeElementType), _itemMarkupEditor[randomIndex]);
                        mTType = (MatchThreeElementType)(Enum.Parse(typeof(MatchThreeElementType), currenItemString));

                        tempGo = GameObject.Instantiate(goItemOLD, goParent).GetComponent<MatchThreeItem>();
                        tempGo.Initialize(m_getSprite(mTType));

                        if (tempGo.MorphingRenderer != null)
                        {
                            tempGo.MorphingRenderer.offset = m_getOffset(mTType);
                        }

                        tempGo.SpriteRenderer.sprite = null;
                        tempGo.transform.localScale = Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_NORMAL_ITEM_SCALE;
                        tempGo.transform.localPosition = GetCurrentGoPosition(i, j) + new Vector3(0, 0, -3f);

                        // Each attempt first writes the candidate into the cell (type, colour,
                        // name, ItemOnCell, Cell_Full), so that GetAllMatches, which is given the
                        // cell and the whole grid, evaluates it in place. A result of 3 or more
                        // cells draws a new colour and retries. A result of 2 or fewer keeps the
                        // colour. The loop has no other way out.
                        while (true)
                        {
                            tempGo.CurrentMatchThreeType = mTType;

                            tempGo.CurrentCell = mainObjectArray[i, j];

                            MatchThreeLineModel.SetCurrentItemColor(tempGo);
                            tempGo.name = currenItemString + "_" + i.ToString() + "_" + j.ToString();
                            mainObjectArray[i, j].CellModel.ItemOnCell = tempGo;
                            mainObjectArray[i, j].CellModel.CellType = TypeOfCell.Cell_Full;

                            var itemList = m_matchThreeAnalyzer.GetAllMatches(mainObjectArray[i, j], mainObjectArray, false);

                            if (itemList.Count < 3)
                            {
                                break;
                            }

                            randomIndex = UnityEngine.Random.Range(0, _itemMarkupEditor.Count());
                            currenItemString = Enum.GetName(typeof(MatchThreeElementType), _itemMarkupEditor[randomIndex]);
                            mTType = (MatchThreeElementType)(Enum.Parse(typeof(MatchThreeElementType), currenItemString));

                            // A rerolled colour reuses the same object: only its sprite and
                            // MorphingRenderer offset change, and the name and colour are
                            // rewritten at the top of the next attempt.
                            tempGo.ChangeSprite(m_getSprite(mTType));
                            if (tempGo.MorphingRenderer != null)
                            {
                                tempGo.MorphingRenderer.offset = m_getOffset(mTType);
                            }

                            tempGo.SpriteRenderer.sprite = null;
                        }

                        tempGo.ItemHoldType = ItemHoldType.Item_Can_Move_Diagonal;

                    }
                }
            }
        }

        #endregion

        #region Build_Tiles

        /// <summary>
        /// Each cell's tile entry is a colon-separated list of element numbers, for example "12:35"
        /// gives two tiles. Empty pieces are skipped, and surrounding whitespace is trimmed before
        /// int.Parse, which throws on any other text. Tiles are applied in list order, so a later
        /// tile can overwrite the CellType or ItemHoldType set by an earlier one.
        /// </summary>
        void CreateTilesModesObjects(LevelModel levelModel, Transform goParent, MatchThreeCell[,] mainObjectArray)
        {
            
            for (int i = 0; i < levelModel.rowsCount; i++)
            {
                for (int j = 0; j < levelModel.columnsCount; j++)
                {

                    if (levelModel.ModelForMatchTree.TilesOnCellMarkup[i, j] != null)
                    {
                        var tempTilesStringArray = levelModel.ModelForMatchTree.TilesOnCellMarkup[i, j].Split(':');
                        foreach (var tempTileType in tempTilesStringArray)
                        {
                            if (!String.IsNullOrEmpty(tempTileType))
                            {
                                var tempTileTypeString = Enum.GetName(typeof(MatchThreeElementType), int.Parse(tempTileType.Trim(new char[4] { '\n', '\r', '\t', ' ' })));

                                MatchThreeElementType mTType = MatchThreeElementType.M3_None;
                                mTType = (MatchThreeElementType)(Enum.Parse(typeof(MatchThreeElementType), tempTileTypeString));
                                // M3_Emty_Tile creates nothing.
                                if (mTType != MatchThreeElementType.M3_Emty_Tile)
                                {
                                    // A balloon generator creates no tile object; it only flags
                                    // the cell and adds it to AllBalloonsFactoryOnField.
                                    if(mTType == MatchThreeElementType.M3_Balloon_Generator)
                                    {
                                        mainObjectArray[i, j].CellModel.IsBalloonGenerator = true;
                                        MatchThreeLineModel.AllBalloonsFactoryOnField.Add(mainObjectArray[i, j]);
                                    }
                                    else
                                    {
                                        MatchThreeTile tempGo = GameObject.Instantiate(m_getTilePrefab(mTType), goParent).GetComponent<MatchThreeTile>();
                                        tempGo.name = tempTileTypeString + "_" + i.ToString() + "_" + j.ToString();

                                        tempGo.transform.localScale = Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_NORMAL_TILE_SCALE;
                                        tempGo.CurrentCell = mainObjectArray[i, j];

                                        // The anchor getter is stored in its own slot and is not
                                        // added to TilesOnCell.
                                        if (mTType == MatchThreeElementType.M3_Anchor_Getter)
                                        {
                                            mainObjectArray[i, j].CellModel.AnchorGetter = tempGo;
                                        }
                                        else
                                        {
                                            mainObjectArray[i, j].CellModel.TilesOnCell.Add(tempGo);
                                        }

                                        // The ore, ice, chain, darkness and box cases read
                                        // ItemOnCell without checking it, so those tiles need an
                                        // item on the cell. Grass, clouds and slime check for one
                                        // first.
                                        switch (mTType)
                                        {
                                            case MatchThreeElementType.M3_Rock_Ore_1:
                                            case MatchThreeElementType.M3_Rock_Ore_2:
                                            case MatchThreeElementType.M3_Rock_Ore_3:
                                                (tempGo as TileOre).Initialize(m_getSpriteList(new Vector2(i, j), "Ore", mTType, levelModel), m_getSprite(mTType), true, true);
                                                tempGo.transform.localPosition = GetCurrentGoPosition(i, j) + Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_TILE_POS_OVER;
                                                tempGo.transform.parent = mainObjectArray[i, j].CellModel.ItemOnCell.transform;
                                                mainObjectArray[i, j].CellModel.OreOnCell = tempGo;
                                                mainObjectArray[i, j].CellModel.ItemOnCell.ItemHoldType = ItemHoldType.Item_Can_Move_Diagonal;
                                                mainObjectArray[i, j].CellModel.CellType = TypeOfCell.Cell_Ore;
                                                break;

                                            case MatchThreeElementType.M3_Ice_1:
                                                // Ice is parented to the item and stores its level
                                                // on the item: 1 here and 2 for M3_Ice_2. Both ice
                                                // levels also make the item immune to bombs.
                                                tempGo.Initialize(m_getSprite(mTType));
                                                tempGo.transform.localPosition = GetCurrentGoPosition(i, j) + Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_TILE_POS_OVER;
                                                mainObjectArray[i, j].CellModel.ItemOnCell.ItemHoldType = ItemHoldType.Item_Can_Move_Diagonal;
                                                tempGo.transform.parent = mainObjectArray[i, j].CellModel.ItemOnCell.transform;
                                                mainObjectArray[i, j].CellModel.IceOnCell = tempGo;
                                                mainObjectArray[i, j].CellModel.ItemOnCell.IceLevel = 1;
                                                mainObjectArray[i, j].CellModel.ItemOnCell.IsDestroyByBomb = false;
                                                break;

                                            case MatchThreeElementType.M3_Ice_2:
                                                tempGo.Initialize(m_getSprite(mTType));
                                                tempGo.transform.localPosition = GetCurrentGoPosition(i, j) + Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_TILE_POS_OVER;
                                                mainObjectArray[i, j].CellModel.ItemOnCell.ItemHoldType = ItemHoldType.Item_Can_Move_Diagonal;
                                                tempGo.transform.parent = mainObjectArray[i, j].CellModel.ItemOnCell.transform;
                                                mainObjectArray[i, j].CellModel.IceOnCell = tempGo;
                                                mainObjectArray[i, j].CellModel.ItemOnCell.IceLevel = 2;
                                                mainObjectArray[i, j].CellModel.ItemOnCell.IsDestroyByBomb = false;
                                                break;

                                            case MatchThreeElementType.M3_Chain_1:
                                                // Chains leave the item visible but held, make the
                                                // cell Cell_Virtual_Hold_Matching, and stop
                                                // neighbours from destroying the item. Unlike ice
                                                // and ore, the chain stays under goParent.
                                                tempGo.Initialize(m_getSprite(mTType));
                                                tempGo.transform.localPosition = GetCurrentGoPosition(i, j) + Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_TILE_POS_OVER;
                                                mainObjectArray[i, j].CellModel.ItemOnCell.ItemHoldType = ItemHoldType.Item_Hold_Visible;                                                
                                                mainObjectArray[i, j].CellModel.ItemOnCell.IsDestroyByNeighbour = false;
                                                mainObjectArray[i, j].CellModel.CellType = TypeOfCell.Cell_Virtual_Hold_Matching;
                                                break;

                                            case MatchThreeElementType.M3_Chain_2:
                                                tempGo.Initialize(m_getSprite(mTType));
                                                tempGo.transform.localPosition = GetCurrentGoPosition(i, j) + Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_TILE_POS_OVER;
                                                mainObjectArray[i, j].CellModel.ItemOnCell.ItemHoldType = ItemHoldType.Item_Hold_Visible;
                                                mainObjectArray[i, j].CellModel.ItemOnCell.IsDestroyByNeighbour = false;
                                                mainObjectArray[i, j].CellModel.CellType = TypeOfCell.Cell_Virtual_Hold_Matching;
                                                break;

                                            // Grass, clouds and slime sit at the UNDER offset and
                                            // leave the item free to move diagonally.
                                            case MatchThreeElementType.M3_Grass_1:
                                                tempGo.Initialize(m_getSprite(mTType));
                                                tempGo.transform.localPosition = GetCurrentGoPosition(i, j) + Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_TILE_POS_UNDER;

                                                if (mainObjectArray[i, j].CellModel.ItemOnCell != null)
                                                {
                                                    mainObjectArray[i, j].CellModel.ItemOnCell.ItemHoldType = ItemHoldType.Item_Can_Move_Diagonal;
                                                }
                                                break;

                                            case MatchThreeElementType.M3_Grass_2:
                                                tempGo.Initialize(m_getSprite(mTType));
                                                tempGo.transform.localPosition = GetCurrentGoPosition(i, j) + Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_TILE_POS_UNDER;
                                                if (mainObjectArray[i, j].CellModel.ItemOnCell != null)
                                                {
                                                    mainObjectArray[i, j].CellModel.ItemOnCell.ItemHoldType = ItemHoldType.Item_Can_Move_Diagonal;
                                                }
                                                    break;

                                            case MatchThreeElementType.M3_Grass_3:
                                                tempGo.Initialize(m_getSprite(mTType));
                                                tempGo.transform.localPosition = GetCurrentGoPosition(i, j) + Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_TILE_POS_UNDER;
                                                if (mainObjectArray[i, j].CellModel.ItemOnCell != null)
                                                {
                                                    mainObjectArray[i, j].CellModel.ItemOnCell.ItemHoldType = ItemHoldType.Item_Can_Move_Diagonal;
                                                }
                                                    break;

                                            case MatchThreeElementType.M3_Clouds:
                                                (tempGo as TileClouds).Initialize(m_getSpriteList(new Vector2(i, j), "RaysOfGoodness", mTType, levelModel));
                                                tempGo.transform.localPosition = GetCurrentGoPosition(i, j) + Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_TILE_POS_UNDER;
                                                if (mainObjectArray[i, j].CellModel.ItemOnCell != null)
                                                {
                                                    mainObjectArray[i, j].CellModel.ItemOnCell.ItemHoldType = ItemHoldType.Item_Can_Move_Diagonal;
                                                }
                                                break;

                                            case MatchThreeElementType.M3_Slim:
                                                (tempGo as TileSlime).Initialize(m_getSpriteList(new Vector2(i, j), "Slime", mTType, levelModel));
                                                tempGo.transform.localPosition = GetCurrentGoPosition(i, j) + Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_TILE_POS_UNDER;
                                                if (mainObjectArray[i, j].CellModel.ItemOnCell != null)
                                                {
                                                    mainObjectArray[i, j].CellModel.ItemOnCell.ItemHoldType = ItemHoldType.Item_Can_Move_Diagonal;
                                                }
                                                break;

                                            // Darkness uses its own OVER2 offset, hides the item
                                            // and makes the cell Cell_Virtual_Hold.
                                            case MatchThreeElementType.M3_Darkness:
                                                (tempGo as TileDarkness).Initialize(m_getSpriteList(new Vector2(i, j), "Darkness", mTType, levelModel));
                                                tempGo.transform.localPosition = GetCurrentGoPosition(i, j) + Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_TILE_POS_OVER2;
                                                mainObjectArray[i, j].CellModel.ItemOnCell.ItemHoldType = ItemHoldType.Item_Hold_Not_Visible;
                                                mainObjectArray[i, j].CellModel.CellType = TypeOfCell.Cell_Virtual_Hold;
                                                break;

                                            // All four box levels share the same setup: an
                                            // OVER-offset sprite, a hidden item and a
                                            // Cell_Virtual_Hold_Matching cell.
                                            case MatchThreeElementType.M3_Box_1:
                                                tempGo.Initialize(m_getSprite(mTType));
                                                tempGo.transform.localPosition = GetCurrentGoPosition(i, j) + Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_TILE_POS_OVER;
                                                mainObjectArray[i, j].CellModel.CellType = TypeOfCell.Cell_Virtual_Hold_Matching;
                                                mainObjectArray[i, j].CellModel.ItemOnCell.ItemHoldType = ItemHoldType.Item_Hold_Not_Visible;
                                                break;

                                            case MatchThreeElementType.M3_Box_2:
                                                tempGo.Initialize(m_getSprite(mTType));
                                                tempGo.transform.localPosition = GetCurrentGoPosition(i, j) + Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_TILE_POS_OVER;
                                                mainObjectArray[i, j].CellModel.CellType = TypeOfCell.Cell_Virtual_Hold_Matching;
                                                mainObjectArray[i, j].CellModel.ItemOnCell.ItemHoldType = ItemHoldType.Item_Hold_Not_Visible;
                                                break;

                                            case MatchThreeElementType.M3_Box_3:
                                                tempGo.Initialize(m_getSprite(mTType));
                                                tempGo.transform.localPosition = GetCurrentGoPosition(i, j) + Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_TILE_POS_OVER;
                                                mainObjectArray[i, j].CellModel.CellType = TypeOfCell.Cell_Virtual_Hold_Matching;
                                                mainObjectArray[i, j].CellModel.ItemOnCell.ItemHoldType = ItemHoldType.Item_Hold_Not_Visible;
                                                break;

                                            case MatchThreeElementType.M3_Box_4:
                                                tempGo.Initialize(m_getSprite(mTType));
                                                tempGo.transform.localPosition = GetCurrentGoPosition(i, j) + Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_TILE_POS_OVER;
                                                mainObjectArray[i, j].CellModel.CellType = TypeOfCell.Cell_Virtual_Hold_Matching;
                                                mainObjectArray[i, j].CellModel.ItemOnCell.ItemHoldType = ItemHoldType.Item_Hold_Not_Visible;
                                                break;
                                        }
                                        tempGo.CurrentMatchThreeType = mTType;
                                    }
                                        
                                }
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Runs in two passes. The first spawns a gnome at each anchor cell, meaning a cell whose
        /// first collecting object has objectRowsCount &gt; 0. The second attaches every cell with
        /// objectCollectingIndex &gt; 0 to the gnome at position index - 1 in the list sorted by
        /// GnomeNumber. Collecting indices are therefore expected to run 1..n with one anchor per
        /// index, or the lookup goes out of range.
        /// </summary>
        void CreateGnomeObjects(LevelModel levelModel, Transform goParent, MatchThreeCell[,] mainObjectArray)
        {
            List<TileGnomes> tempGnomeList = new List<TileGnomes>();

            for (int i = 0; i < levelModel.rowsCount; i++)
            {
                for (int j = 0; j < levelModel.columnsCount; j++)
                {
                    var tempCollectingObject = levelModel.ModelForMatchTree.GnomesMarkup[i, j];

                    if (tempCollectingObject != null && tempCollectingObject.collectingObject.Count > 0 && tempCollectingObject.collectingObject[0].objectRowsCount > 0)
                    {
                        var tempGnomeGO = GameObject.Instantiate(m_getTilePrefab(MatchThreeElementType.M3_Gnome), goParent).GetComponent<TileGnomes>();
                        tempGnomeList.Add(tempGnomeGO);
                        tempGnomeGO.CurrentCell = mainObjectArray[i, j];
                        tempGnomeGO.Initialize(m_getSprite(MatchThreeElementType.M3_Gnome));
                        tempGnomeGO.PartList = new List<MatchThreeCell>();
                        tempGnomeGO.GnomeNumber = tempCollectingObject.collectingObject[0].objectCollectingIndex;
                        tempGnomeGO.name = "Gnome_" + tempGnomeGO.GnomeNumber;
                        // Centres the gnome over its block. For a 2-column by 3-row gnome, deltaX
                        // = 0.95 * 1 / 2 = 0.475 and deltaY = -(0.95 * 2 / 2) = -0.95, with 0.95
                        // used as the per-cell step.
                        float deltaX = 0.95f * (tempCollectingObject.collectingObject[0].objectColumnsCount - 1) / 2;
                        float deltaY = 0.95f * (tempCollectingObject.collectingObject[0].objectRowsCount - 1) / 2 * -1;

                        if (tempCollectingObject.collectingObject[0].objectRotation == 0)
                        {
                            tempGnomeGO.transform.localPosition = GetCurrentGoPosition(i, j) + new Vector3(deltaX, deltaY, -0.5f);
                            // Scale is 0.25 per covered cell, so the 2 x 3 gnome becomes (0.5,
                            // 0.75, 1). For ±90 degree rotations the two factors swap.
                            tempGnomeGO.transform.localScale = new Vector3(tempCollectingObject.collectingObject[0].objectColumnsCount * 0.25f, tempCollectingObject.collectingObject[0].objectRowsCount * 0.25f, 1);
                        }
                        else if (tempCollectingObject.collectingObject[0].objectRotation == 90)
                        {
                            // For a 90 degree rotation, y rises by 0.95 * (rows - 1). For the
                            // 3-row example that is 1.9, which moves deltaY from -0.95 to 0.95.
                            tempGnomeGO.transform.localPosition = GetCurrentGoPosition(i, j) + new Vector3(deltaX, deltaY + 0.95f * (tempCollectingObject.collectingObject[0].objectRowsCount - 1), -0.5f);
                            tempGnomeGO.transform.localScale = new Vector3(tempCollectingObject.collectingObject[0].objectRowsCount * 0.25f, tempCollectingObject.collectingObject[0].objectColumnsCount * 0.25f, 1);
                        }
                        else if (tempCollectingObject.collectingObject[0].objectRotation == -90)
                        {
                            tempGnomeGO.transform.localPosition = GetCurrentGoPosition(i, j) + new Vector3(deltaX - (0.95f * tempCollectingObject.collectingObject[0].objectColumnsCount - 1), deltaY, -0.5f);
                            tempGnomeGO.transform.localScale = new Vector3(tempCollectingObject.collectingObject[0].objectRowsCount * 0.25f, tempCollectingObject.collectingObject[0].objectColumnsCount * 0.25f, 1);
                        }

                        // Rotations other than 0, 90 and -90 keep the prefab's position and scale
                        // but still apply the angle.
                        tempGnomeGO.transform.eulerAngles = new Vector3(0, 0, tempCollectingObject.collectingObject[0].objectRotation);
                        mainObjectArray[i, j].CellModel.TilesOnCell.Add(tempGnomeGO);
                        tempGnomeGO.CurrentMatchThreeType = MatchThreeElementType.M3_Gnome;
                    }
                }
            }

            // Sorting by GnomeNumber means list position k holds the gnome whose collecting index
            // is k + 1.
            var tempGnomeOrderedList = tempGnomeList.OrderBy(t => t.GnomeNumber).ToList();
            if (tempGnomeList.Count > 0)
            {
                for (int i = 0; i < levelModel.rowsCount; i++)
                {
                    for (int j = 0; j < levelModel.columnsCount; j++)
                    {
                        var tempCollectingObject = levelModel.ModelForMatchTree.GnomesMarkup[i, j];

                        if (tempCollectingObject != null && tempCollectingObject.collectingObject.Count > 0 && tempCollectingObject.collectingObject[0].objectCollectingIndex > 0)
                        {
                            if (tempGnomeOrderedList[tempCollectingObject.collectingObject[0].objectCollectingIndex - 1].PartList == null)
                            {
                                tempGnomeOrderedList[tempCollectingObject.collectingObject[0].objectCollectingIndex - 1].PartList = new List<MatchThreeCell>();
                            }

                            tempGnomeOrderedList[tempCollectingObject.collectingObject[0].objectCollectingIndex - 1].PartList.Add(mainObjectArray[i, j]);
                            // The anchor cell also carries an index greater than 0 in normal data,
                            // so it is added to its own gnome's PartList like every other part.
                            mainObjectArray[i, j].CellModel.GnomeOnCell = tempGnomeOrderedList[tempCollectingObject.collectingObject[0].objectCollectingIndex - 1];
                        }
                    }
                }
            }
        }

        #endregion

        #region BUILD_OBJECTS

        /// <summary>
        /// Uses m_currentLevelModel and m_mainObjectArray from the constructor. It can run only
        /// after items exist, because carton boxes and extra-move items read or replace ItemOnCell.
        /// </summary>
        void CreateMatchThreeObjects()
        {
            var tempModel = m_currentLevelModel;

            for (int i = 0; i < tempModel.rowsCount; i++)
            {
                for (int j = 0; j < tempModel.columnsCount; j++)
                {
                    if (tempModel.ModelForMatchTree.ObjectsOnCellMarkup[i, j] != null && tempModel.ModelForMatchTree.ObjectsOnCellMarkup[i, j].Count() > 0)
                    {
                        foreach (var elementInCell in tempModel.ModelForMatchTree.ObjectsOnCellMarkup[i, j])
                        {  
                            // Entries with elementIndex 550 create nothing here; CreateCells reads
                            // the generator data from the first entry of the same list.
                            if(elementInCell.elementIndex != 550)
                            {
                                MatchThreeElementType mTType = MatchThreeElementType.M3_None;
                                // Parsing the number's string accepts any integer, including one
                                // that has no named enum member.
                                mTType = (MatchThreeElementType)(Enum.Parse(typeof(MatchThreeElementType), elementInCell.elementIndex.ToString()));

                                if (mTType != MatchThreeElementType.M3_Emty_Tile)
                                {
                                    MatchThreeElement tempGo = GameObject.Instantiate(m_getMatchElementPrefab(mTType), m_goParent).GetComponent<MatchThreeElement>();
                                    tempGo.name = mTType.ToString() + "_" + i.ToString() + "_" + j.ToString();
                                    tempGo.transform.localScale = Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_NORMAL_ITEM_SCALE;
                                    tempGo.CurrentCell = m_mainObjectArray[i, j];
                                    tempGo.CurrentMatchThreeType = mTType;

                                    var tempType = mTType.ToString();
                                    if (tempType.Contains("M3_Portal_"))
                                    {
                                        tempGo.Initialize(m_getSprite(mTType));
                                        tempGo.transform.localPosition = GetCurrentGoPosition(i, j) + Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_PORTAL_POS;
                                        tempGo.transform.localScale = Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_PORTAL_OBJECT_SCALE;
                                        m_mainObjectArray[i, j].CellModel.PortalOnCell = tempGo as MatchThreePortal;
                                        // The paired cell is found from portalConnect, with one
                                        // added to the first entry for the row. For example, {2,
                                        // 4} links to cell [3, 4]. That cell must exist in the
                                        // grid.
                                        m_mainObjectArray[i, j].CellModel.PortalOnCell.AnotherSide = m_mainObjectArray[elementInCell.portalConnect[0] + 1, elementInCell.portalConnect[1]];
                                        m_mainObjectArray[i, j].CellModel.TilesOnCell.Add(tempGo as MatchThreeTile);

                                        // The entry portal gets its idle effect and sits 0.25
                                        // lower; the exit portal gets its own effect and sits 0.25
                                        // higher.
                                        if (mTType == MatchThreeElementType.M3_Portal_IN)
                                        {
                                            ObjectCreator<GameObject>.CreateGameObject(Singleton<ApplicationContainer>.Instance.GlobalConst.PortalEnterIdlePath, tempGo.transform);
                                            tempGo.transform.localPosition += new Vector3(0f, -0.25f, 0);
                                        }
                                        else if (mTType == MatchThreeElementType.M3_Portal_OUT)
                                        {
                                            ObjectCreator<GameObject>.CreateGameObject(Singleton<ApplicationContainer>.Instance.GlobalConst.PortalExitIdlePath, tempGo.transform);
                                            tempGo.transform.localPosition += new Vector3(0f, 0.25f, 0);
                                        }
                                    }
                                    else if (tempType.Contains("M3_Carton_Box_"))
                                    {
                                        tempGo.Initialize(m_getSprite(mTType));
                                        tempGo.transform.localPosition = GetCurrentGoPosition(i, j) + Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_TILE_POS_OVER;
                                        m_mainObjectArray[i, j].CellModel.CellType = TypeOfCell.Cell_Virtual_Hold_Matching;
                                        m_mainObjectArray[i, j].CellModel.ItemOnCell.ItemHoldType = ItemHoldType.Item_Hold_Not_Visible;
                                        // The carton hides the item object unless that item is
                                        // M3_Emty_Item; the cell keeps referencing the hidden
                                        // item.
                                        if (m_mainObjectArray[i, j].CellModel.ItemOnCell.CurrentMatchThreeType != MatchThreeElementType.M3_Emty_Item)
                                        {
                                            m_mainObjectArray[i, j].CellModel.ItemOnCell.gameObject.SetActive(false);
                                        }                                        
                                        m_mainObjectArray[i, j].CellModel.TilesOnCell.Add(tempGo as MatchThreeTile);
                                    }
                                    else if (tempType.Contains("M3_ItemAddMove"))
                                    {
                                        tempGo.Initialize(m_getSprite(mTType));
                                        tempGo.transform.localPosition = GetCurrentGoPosition(i, j) + Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_ITEM_CORRECT_POSITION;
                                        // The extra-move element takes over the cell's ItemOnCell,
                                        // so its prefab must carry both a MatchThreeItem and an
                                        // ItemAddMove component.
                                        m_mainObjectArray[i, j].CellModel.ItemOnCell = tempGo as MatchThreeItem;
                                        m_mainObjectArray[i, j].CellModel.CellType = TypeOfCell.Cell_Full;
                                        (tempGo as MatchThreeItem).ItemHoldType = ItemHoldType.Item_Can_Move_Diagonal;
                                        (tempGo as ItemAddMove).SetAddMoveText(elementInCell.addMoveCount);
                                        
                                    }                                    
                                }
                            }                            
                        }
                    }
                }
            }
        }

        int[] ChoicePlaceFromList(List<MatchThreeCell> placeForBoosts, int placeCount)
        {
            var tempGoList = new List<MatchThreeCell>(placeForBoosts);
            int[] randomNumbersDecorations = new int[placeCount];

            for (int i = 0; i < placeCount; i++)
            {
                int randomIndex = UnityEngine.Random.Range(0, tempGoList.Count());

                while (randomNumbersDecorations.Contains(randomIndex))
                {
                    randomIndex = UnityEngine.Random.Range(0, tempGoList.Count());
                }
                randomNumbersDecorations[i] = randomIndex;
                tempGoList.RemoveAt(randomNumbersDecorations[i]);
            }

            return randomNumbersDecorations;
        }

        /// <summary>
        /// Attaches a numbered bomb visual (1 to 4) from BombIdlePath to the item. The item's own
        /// sprite is made fully transparent, keeping its RGB, and its colour is marked NONE. The
        /// bomb sits 4 units along negative z from the cell's world position, and the bomb object
        /// is recorded on the cell.
        /// </summary>
        void CreateBombsObject(MatchThreeElementType tempType, MatchThreeItem tempGo)
        {
            SpriteRenderer tempTime = null;
            switch (tempType)
            {
                case MatchThreeElementType.M3_Bomb_1:
                    tempTime = ObjectCreator<SpriteRenderer>.Create(Singleton<ApplicationContainer>.Instance.GlobalConst.BombIdlePath + 1.ToString());
                    break;
                case MatchThreeElementType.M3_Bomb_2:
                    tempTime = ObjectCreator<SpriteRenderer>.Create(Singleton<ApplicationContainer>.Instance.GlobalConst.BombIdlePath + 2.ToString());
                    break;
                case MatchThreeElementType.M3_Bomb_3:
                    tempTime = ObjectCreator<SpriteRenderer>.Create(Singleton<ApplicationContainer>.Instance.GlobalConst.BombIdlePath + 3.ToString());
                    break;
                case MatchThreeElementType.M3_Bomb_4:
                    tempTime = ObjectCreator<SpriteRenderer>.Create(Singleton<ApplicationContainer>.Instance.GlobalConst.BombIdlePath + 4.ToString());
                    break;
            }
            tempTime.transform.parent = tempGo.transform;
            tempGo.SpriteRenderer.color = new Color(tempGo.SpriteRenderer.color.r, tempGo.SpriteRenderer.color.g, tempGo.SpriteRenderer.color.b, 0f);
            tempTime.transform.position = tempGo.CurrentCell.transform.position + new Vector3(0, 0, -4f);
            tempTime.transform.localScale = new Vector3(1f, 1f, 1f);
            tempGo.IsItemColor = MatchItemColor.NONE;

            tempGo.CurrentCell.CellModel.BombOnCell = tempTime.gameObject;
        }

        /// <summary>
        /// Places the rainbow visual at the item's origin at 1.1 scale, records it on the cell,
        /// puts both of its renderers at sorting order 0, and marks the item's colour NONE.
        /// </summary>
        void CreateRainbowObject(MatchThreeItem tempGo)
        {
            var tempTime = ObjectCreator<ItemRainbow>.Create(Singleton<ApplicationContainer>.Instance.GlobalConst.RainbowIdlePath);
            tempTime.transform.parent = tempGo.transform;
            tempTime.transform.localPosition = Vector3.zero;
            tempTime.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
            tempGo.CurrentCell.CellModel.RainbowOnCell = tempTime.gameObject;

            tempTime.SpriteRenderer.sortingOrder = 0;
            tempTime.CircleIdleAnim.sortingOrder = 0;

            tempGo.IsItemColor = MatchItemColor.NONE;
        }

        #endregion

        /// <summary>
        /// Requires m_getOffset to be set (by BuildItem or BuildTile); the sprite renderer is
        /// cleared even when there is no MorphingRenderer.
        /// </summary>
        void SetSpriteAndMeshSetting(MatchThreeItem matchThreeItem, MatchThreeElementType currentType)
        {
            if (matchThreeItem.MorphingRenderer != null)
            {
                matchThreeItem.MorphingRenderer.offset = m_getOffset(currentType);
            }

            matchThreeItem.SpriteRenderer.sprite = null;

        }

        /// <summary>
        /// Lays cells out on a grid spaced CHIP_SIZE_AND_BORDER / 100 units apart, with columns
        /// going right and rows going down. For example, with a spacing value of 90, row 2 and
        /// column 3 give (2.7, -1.8, 0). Callers add their own z or offset afterwards.
        /// </summary>
        public Vector3 GetCurrentGoPosition(int row, int column)
        {
            float xPos = Singleton<ApplicationContainer>.Instance.GlobalConst.CHIP_SIZE_AND_BORDER * column / 100f;
            float yPos = -(Singleton<ApplicationContainer>.Instance.GlobalConst.CHIP_SIZE_AND_BORDER * row / 100f);

            return new Vector3(xPos, yPos, 0f) ;         
        }
    }
}
