/*
 * Implements part of the match-three level: how tiles on a matched cell react (chains, grass, ice,
 * slime and gnomes), the hammer erase toggle, rainbow actions against one item type or against a
 * second rainbow, turning a random chip into a rainbow, and a prefab lookup by item type. Tile
 * reactions count down whichever of the two level task counters tracks that tile type and set
 * level-wide flags such as m_blockedTileDestroyed and m_destroyedSlime. The rainbow coroutines
 * switch item colliders off, clear the IsSwap flags on the swapped cells, destroy target items
 * from animation callbacks, and pass the collected cells to TotalCollapse to process the field.
 * All field scans walk m_fieldCellsArray over both dimensions, inclusive of the upper bounds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core.Level.MatchThree;
using Assets.Scripts.Core.Level.MatchThree.MatchThreeItems;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Core.Level.MatchThree
{
    public partial class LevelMatchThree : LevelBase
    {
#region ***STARTING LAUNCH AND BUTTONS***

        #region ***BLOCKS_DESTROYING***

        /// <summary>
        /// Picks the tile with the highest Priority on the cell and removes one layer from it.
        /// Returns true for chain and ice tiles and false for grass, slime, an empty list or no
        /// chosen tile. Ties keep the first tile in list order. Example: tiles with priorities 1
        /// and 3 handle only the priority-3 tile, and the other stays for a later match.
        /// </summary>
        private bool ChangeTileOnMatch(MatchThreeCell cell)
        {
            List<MatchThreeTile> tileList = cell.CellModel.TilesOnCell;
            // Starting at 0 means a tile needs a Priority of at least 1 to be chosen; if every
            // tile has priority 0, targetTile stays null, nothing changes, no score is added and
            // false is returned.
            int priority = 0;
            MatchThreeTile targetTile = null;
            bool stop = false;
            if (tileList != null && tileList.Count > 0)
            {
                foreach (MatchThreeTile tile in tileList)
                {
                    if (tile.Priority > priority)
                    {
                        priority = tile.Priority;
                        targetTile = tile;
                    }
                }

                if (targetTile != null)
                {
                    switch (targetTile.CurrentMatchThreeType)
                    {
                        // Last chain layer: the tile leaves the list and is destroyed. The item is
                        // marked IsDestroyByBomb (and IsDestroyByNeighbour if it is a Freak), gets
                        // diagonal movement, and the cell becomes Cell_Full.
                        case MatchThreeElementType.M3_Chain_1:
                            cell.CellModel.ItemOnCell.IsDestroyByBomb = true;
                            if (cell.CellModel.ItemOnCell.CurrentMatchThreeType == MatchThreeElementType.M3_Freak)
                                cell.CellModel.ItemOnCell.IsDestroyByNeighbour = true;
                            cell.CellModel.TilesOnCell.Remove(targetTile);
                            cell.CellModel.ItemOnCell.ItemHoldType = ItemHoldType.Item_Can_Move_Diagonal;
                            cell.CellModel.CellType = TypeOfCell.Cell_Full;
                            targetTile.Destroy();
                            CreateDestroyAnimation(
                                Singleton<ApplicationContainer>.Instance.GlobalConst.Chain_1_DestroyPath, cell);
                            // Runs after the cell is set to Cell_Full, so the column's factory
                            // connection is recalculated with the freed cell.
                            ChangeFactoryConnectOnColumn(cell.Column);
                            m_blockedTileDestroyed = true;
                            stop = true;
                            AnchorCollector(cell);
                            break;

                        // A two-layer chain only drops to one layer: type and sprite change and
                        // the tile stays on the cell. m_blockedTileDestroyed and stop are still
                        // set.
                        case MatchThreeElementType.M3_Chain_2:
                            targetTile.CurrentMatchThreeType = MatchThreeElementType.M3_Chain_1;
                            targetTile.SpriteRenderer.sprite = GetSprite(MatchThreeElementType.M3_Chain_1);
                            CreateDestroyAnimation(
                               Singleton<ApplicationContainer>.Instance.GlobalConst.Chain_2_DestroyPath, cell);
                            m_blockedTileDestroyed = true;
                            stop = true;
                            break;

                        // Only one task counter is decremented per tile: the first task if it
                        // tracks grass and is unfinished, otherwise the second. A finished or
                        // unrelated task is left alone.
                        case MatchThreeElementType.M3_Grass_1:
                            if (m_taskOneType == MatchThreeElementType.M3_Grass_1 && m_taskOneCounter > 0)
                            {
                                m_taskOneCounter--;
                            }
                            else if (m_taskTwoType == MatchThreeElementType.M3_Grass_1 && m_taskTwoCounter > 0)
                            {
                                m_taskTwoCounter--;
                            }
                            // Runs before the tile is removed, so a gnome lying under this cell
                            // loses the cell from its PartList whenever a one-layer grass clears
                            // here.
                            CheckGnomes(cell);
                            cell.CellModel.TilesOnCell.Remove(targetTile);
                            targetTile.Destroy();
                            // The effect is parented to the cell and placed at the cell position
                            // plus m_itemPosCorrection, the same placement as the Grass_2 case.
                            ObjectCreator<GameObject>.CreateGameObject(
                                Singleton<ApplicationContainer>.Instance.GlobalConst.GrassDestroyAnnimPath,
                                 cell.transform).transform.position = cell.transform.position + m_itemPosCorrection;
                            break;

                        // Grass_2 drops to Grass_1 with no task change; stop stays false.
                        case MatchThreeElementType.M3_Grass_2:
                            targetTile.CurrentMatchThreeType = MatchThreeElementType.M3_Grass_1;
                            targetTile.SpriteRenderer.sprite = GetSprite(MatchThreeElementType.M3_Grass_1);
                           
                            ObjectCreator<GameObject>.CreateGameObject(
                                Singleton<ApplicationContainer>.Instance.GlobalConst.GrassDestroyAnnimPath,
                                cell.transform).transform.position = cell.transform.position + m_itemPosCorrection;
                            break;

                        // Last ice layer: counts toward an ice task, frees the item (IceOnCell
                        // null, IceLevel 0) and returns true.
                        case MatchThreeElementType.M3_Ice_1:
                            if (m_taskOneType == MatchThreeElementType.M3_Ice_1 && m_taskOneCounter > 0)
                            {
                                m_taskOneCounter--;
                            }
                            else if (m_taskTwoType == MatchThreeElementType.M3_Ice_1 && m_taskTwoCounter > 0)
                            {
                                m_taskTwoCounter--;
                            }
                            cell.CellModel.ItemOnCell.IsDestroyByBomb = true;
                            cell.CellModel.TilesOnCell.Remove(targetTile);
                            // Clearing IceOnCell as well as the tile matters because
                            // AddRainbowToField skips any cell whose IceOnCell is set.
                            cell.CellModel.IceOnCell = null;
                            targetTile.Destroy();
                            cell.CellModel.ItemOnCell.IceLevel = 0;
                            m_blockedTileDestroyed = true;
                            CreateDestroyAnimation(
                                Singleton<ApplicationContainer>.Instance.GlobalConst.IceDestroyPath, cell);
                            stop = true;
                            AnchorCollector(cell);
                            break;

                        // Ice_2 keeps its tile and becomes Ice_1; IceLevel 1 keeps the item's
                        // state in step with the one-layer sprite.
                        case MatchThreeElementType.M3_Ice_2:
                            targetTile.CurrentMatchThreeType = MatchThreeElementType.M3_Ice_1;
                            targetTile.SpriteRenderer.sprite = GetSprite(MatchThreeElementType.M3_Ice_1);
                            cell.CellModel.ItemOnCell.IceLevel = 1;
                            CreateDestroyAnimation(
                                Singleton<ApplicationContainer>.Instance.GlobalConst.IceDestroyPath, cell);
                            stop = true;
                            break;

                        // Slime counts toward a slime task, raises m_destroyedSlime and asks
                        // ReloadTileOnNeighbours to update M3_Slim on the neighbouring cells.
                        case MatchThreeElementType.M3_Slim:
                            if (m_taskOneType == MatchThreeElementType.M3_Slim && m_taskOneCounter > 0)
                            {
                                m_taskOneCounter--;
                            }
                            else if (m_taskTwoType == MatchThreeElementType.M3_Slim && m_taskTwoCounter > 0)
                            {
                                m_taskTwoCounter--;
                            }
                            m_destroyedSlime = true;
                            cell.CellModel.TilesOnCell.Remove(targetTile);
                            targetTile.Destroy();
                            CreateDestroyAnimation(
                                Singleton<ApplicationContainer>.Instance.GlobalConst.SlimeDestroyAnimPath, cell);
                            ReloadTileOnNeighbours(cell, MatchThreeElementType.M3_Slim, true);
                            break;
                    }
                    // Added once for any chosen tile, including a tile whose type no case above
                    // handles.
                    CalculateScore(Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_SCORE_TILE_MATCH);
                }
            }
            return stop;
        }

        /// <summary>
        /// Removes this cell from its gnome's PartList; only when that empties the list does the
        /// gnome count and get destroyed. Cells not in the list, or a gnome with an empty list,
        /// change nothing.
        /// </summary>
        private void CheckGnomes(MatchThreeCell currentCell)
        {
            if (currentCell.CellModel.GnomeOnCell != null && currentCell.CellModel.GnomeOnCell.PartList.Count > 0)
            {
                if (currentCell.CellModel.GnomeOnCell.PartList.Contains(currentCell))
                {
                    currentCell.CellModel.GnomeOnCell.PartList.Remove(currentCell);
                    // Example: a gnome over three cells needs three such calls; the third leaves
                    // Count at 0.
                    if (currentCell.CellModel.GnomeOnCell.PartList.Count == 0)
                    {
                        // DestroyGnome gets 2 only when the second task counted the gnome; it gets
                        // 1 when the first task did and also when no task matched.
                        int varian = 1;
                        if (m_taskOneType == MatchThreeElementType.M3_Gnome && m_taskOneCounter > 0)
                        {
                            m_taskOneCounter--;
                            varian = 1;
                        }
                        else if (m_taskTwoType == MatchThreeElementType.M3_Gnome && m_taskTwoCounter > 0)
                        {
                            varian = 2;
                            m_taskTwoCounter--;
                        }
                        currentCell.CellModel.GnomeOnCell.DestroyGnome(varian);
                    }
                }
            }
        }

        #endregion

        #region ***ERASE***

        /// <summary>
        /// Flips hammer mode. Entering stops potential-match checks and sets m_eraseActive and
        /// m_eraseMove with the hammer cursor; leaving restarts the checks, clears both flags and
        /// restores the default cursor.
        /// </summary>
        private void EraseToggle()
        {
            if (m_eraseActive == false)
            {
                StopCheckForPotentialMatches();
                m_eraseActive = true;
                m_eraseMove = true;
                Singleton<ApplicationContainer>.Instance.SetHammerCursor();
            }
            else
            {
                StartCheckForPotentialMatches();
                m_eraseActive = false;
                m_eraseMove = false;
                Singleton<ApplicationContainer>.Instance.SetDefaultCursor();
            }
            // Listeners get the new state after both flags and the cursor have changed.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnEraseChange(m_eraseActive);
        }

        /// <summary>
        /// Clears only m_eraseActive and restores the cursor. m_eraseMove and the potential-match
        /// checks are left as they are. Then it sends OnShowHammerHighLight with Vector3.zero and
        /// true.
        /// </summary>
        private void EraseDeactivate()
        {
            Singleton<ApplicationContainer>.Instance.SetDefaultCursor();
            m_eraseActive = false;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnEraseChange(m_eraseActive);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnShowHammerHighLight(Vector3.zero,true);
        }
        #endregion ***ERASE***

        #region ***RAINBOW***

        #region ***RAINBOW_AND_ITEM_ACTION___DESTROYING_RULES***

        /// <summary>
        /// Уничтожения клеток с айтемами выбранного типа под "Колдырем"
        /// </summary>
        /// <param name="rainbow">rainbow</param>
        /// <param name="actionItem">bomb/chips</param>
        private IEnumerator RainbowAction(MatchThreeItem rainbow, MatchThreeItem actionItem, bool swapBombCreating = false)
        {
            
            // Captured before the comets run so this object can be destroyed later, after the
            // loop.
            GameObject rainbowObjct = rainbow.CurrentCell.CellModel.RainbowOnCell;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnMatchThreeItemsActivityChangeColiders(false);

            bool needAddClouds = false;

            // A move is charged only while some level goal is unfinished.
            if (MatchThreeLineModel.IsAllGoalsComplete == false)
                DecreaseMove(1);

            // Restarted at the very end of the method whichever branch runs, so field analysis is
            // paused for the whole action.
            StopCoroutine(m_AnalysisCoroutine);

            List<MatchThreeCell> tempList = new List<MatchThreeCell>();

            MatchThreeElementType itemType = actionItem.CurrentMatchThreeType;

            MatchThreeCell[,] cells = m_fieldCellsArray;
            int cellsIUpperBound = cells.GetUpperBound(0);
            int cellsJUpperBound = cells.GetUpperBound(1);
            for (int cellsI = cells.GetLowerBound(0); cellsI <= cellsIUpperBound; cellsI++)
            {
                for (int cellsJ = cells.GetLowerBound(1); cellsJ <= cellsJUpperBound; cellsJ++)
                {
                    MatchThreeCell cell = cells[cellsI, cellsJ];

                    // Cells without an item or of type Cell_Virtual_Hold are never targets.
                    if (cell.CellModel.ItemOnCell != null && cell.CellModel.CellType != TypeOfCell.Cell_Virtual_Hold)
                    {
                        // тип итема на текущей ячейке
                        MatchThreeElementType itemCurentType = cell.CellModel.ItemOnCell.CurrentMatchThreeType;

                        // Freak targets: both the action item and the cell's item must be
                        // M3_Freak.
                        bool rainbowTheSame = itemType == itemCurentType && itemCurentType == MatchThreeElementType.M3_Freak; 

                        // Chips and balloons match by enum name and by equal IsItemColor. Example:
                        // a red chip action item collects every red chip and every balloon with
                        // the same IsItemColor, but not blue chips; the action item's own cell is
                        // collected too.
                        bool chipsAndBalloons  = (itemType.ToString().Contains("Chip") || itemType.ToString().Contains("Balloon")) && (itemCurentType.ToString().Contains("Chip")|| itemCurentType.ToString().Contains("Balloon"))  && 
                            actionItem.IsItemColor == cell.CellModel.ItemOnCell.IsItemColor;


                        if (rainbowTheSame || chipsAndBalloons)
                        {
                            tempList.Add(cell);
                        }
                    }
                }
            }
            


            // если цепочки найдены
            if (tempList.Count > 0)
            {
                // что бы анализ полей не запускался прежде времени
                rainbow.CurrentCell.IsSwap = false;
                // Both swap flags are cleared before any comet fires, so analysis cannot start
                // while the targets are still being destroyed.
                actionItem.CurrentCell.IsSwap = false;

                foreach (MatchThreeCell cell in tempList)
                {
                    // Checked on every pass, so comets stop being sent once the rainbow object is
                    // gone from the cell.
                    if (rainbow.CurrentCell.CellModel.RainbowOnCell != null)
                    {
                        Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("m3/rainbow_lasers");
                        // Each target is matched only when its comet animation raises
                        // OnTimeTrigger, not here. CheckCellForClouds runs for each comet until
                        // one returns true.
                        CreateCometAnimation(rainbow.CurrentCell, cell).GetComponent<AnimationEventHolder>().OnTimeTrigger += () =>
                        {
                            if (!needAddClouds)
                                needAddClouds = CheckCellForClouds(cell, rainbow.CurrentCell);
                            ItemMatch(cell.CellModel.ItemOnCell, false, null);
                        };

                        // Comets are staggered 0.05 s apart; 10 targets take about 0.5 s to
                        // launch.
                        yield return new WaitForSeconds(0.05f);    
                    }
                }
                
            Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("m3/rainbow_magic");
                Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("m3/rainbow_magic");
                
                // Анимация энергии для взрыва радуги.
                
                GameObject animObjct = ObjectCreator<GameObject>.CreateGameObject(
                    Singleton<ApplicationContainer>.Instance.GlobalConst.RainbowIdleStartPath,
                    rainbow.transform);

                animObjct.transform.localPosition = new Vector3(0, 0, -5);
                // Prefixing the rainbow's name ties the effect object to its rainbow in the scene
                // hierarchy.
                animObjct.name = rainbow.name + "_" + animObjct.name;

                // добавляем текущую ячейку, чтобы энимация началась уже после взрыва ячеек.
                tempList.Add(rainbow.CurrentCell);

                Destroy(rainbowObjct);
                Destroy(animObjct);
                
                // The wait grows with the list, which now includes the rainbow cell: 10 targets
                // plus 1 gives 0.33 s.
                yield return new WaitForSeconds(tempList.Count*0.03f);

                // Делаем ячейку и предмет пустой
                rainbow.CurrentCell.CellModel.CellType = TypeOfCell.Cell_Emty;
                // The rainbow item stays in place as an empty, fully transparent item on a
                // Cell_Emty cell, ready for the collapse.
                rainbow.CurrentMatchThreeType = MatchThreeElementType.M3_Emty_Item;
                rainbow.SpriteRenderer.color = new Color(rainbow.SpriteRenderer.color.r,
                    rainbow.SpriteRenderer.color.g, rainbow.SpriteRenderer.color.b, 0);

                // Clouds are added only if some target cell passed the cloud check and
                // m_boostBeOnCloud is still set. Clearing the flag makes later rainbow actions
                // skip this until it is set again.
                if (needAddClouds && m_boostBeOnCloud)
                {
                    m_boostBeOnCloud = false;
                    AddTileToCells(MatchThreeElementType.M3_Clouds, FilteringCellsForClouds(tempList));
                }

                // Запускаем обработку всего поля.
                TotalCollapse(tempList, true, true, false, null);
                
            }

            else if (tempList.Count == 0 & swapBombCreating)
            {
                // With no targets during bomb creation by swap, only the rainbow cell's swap flag
                // is cleared.
                rainbow.CurrentCell.IsSwap = false;
            }

             // Runs whether targets were found or not: a Bomb action item that is not part of swap
             // creation triggers OnBombCollaps on its own cell.
             if (actionItem.CurrentMatchThreeType.ToString().Contains("Bomb") && swapBombCreating == false)
            {
                rainbow.CurrentCell.IsSwap = false;
                actionItem.CurrentCell.IsSwap = false;
                Singleton<ApplicationContainer>.Instance.EventHolder.OnBombCollaps(actionItem.CurrentCell, null);
            }
            

            StartCoroutine(m_AnalysisCoroutine);
        }

        #endregion  ***RAINBOW_AND_ITEM_ACTION___DESTROYING_RULES***

        #region ***RAINBOW_ADD_RULES***

        /// <summary>
        /// Stretches a comet sprite, parented to the rainbow cell, toward the destination: rotation
        /// is the line direction plus 180 degrees and x scale is the distance divided by 5.5.
        /// Example: cells 11 units apart give an x scale of 2.
        /// </summary>
        private GameObject CreateCometAnimation(MatchThreeCell rainbowCell, MatchThreeCell destinationCell)
        {
            SpriteRenderer tmp =
                ObjectCreator<SpriteRenderer>.Create(
                    Singleton<ApplicationContainer>.Instance.GlobalConst.CometaFlyScalePath, rainbowCell.transform);
            tmp.transform.localPosition = new Vector3(0, 0, -5);
            tmp.transform.eulerAngles = new Vector3(0f, 0f,
                Singleton<ApplicationContainer>.Instance.Utility.VectorMath.GetLineDirection(rainbowCell.transform.position, destinationCell.transform.position) + 180);
            float distance = Vector2.Distance(rainbowCell.transform.position, destinationCell.transform.position)/5.5f;
            tmp.transform.localScale = new Vector3(distance, 0.7f, 1f);
            tmp.name = rainbowCell.name + "_" + tmp.name;

            return tmp.gameObject;
        }
        #endregion ***RAINBOW_ADD_RULES***


        #region ***TWO_RAINBOW_COLLAPS_ACTION_RULE***

        /// <summary>
        /// When two rainbows meet, plays the energy and boom effects and, when the boom animation
        /// raises OnTimeTrigger, collects every cell of the listed types, scores and removes bombs,
        /// empties both rainbow cells and calls TotalCollapse. The coroutine itself ends after
        /// subscribing; the field work happens later, in the callback.
        /// </summary>
        private IEnumerator TwoRainbowsCollapseAction(MatchThreeItem rainbowA, MatchThreeItem rainbowB)
        {
            if (m_currentLevelModel.LevelNumber == 5)
            {
                // On level 5 the key is TUTORIAL_STEP_NUMBER followed by "112". Saving it as 1
                // makes this tutorial close-out run only while that key is absent.
                if (
                    !Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(
                        Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 112.ToString()))
                {
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(
                        Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 112.ToString(), 1);
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnCloseStepTutorial();
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnToggleMatchControls(true);
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnStartCheckForPotentialMatches();
                }
            }
            Singleton<ApplicationContainer>.Instance.EventHolder.OnMatchThreeItemsActivityChangeColiders(false);

            rainbowA.CurrentCell.IsSwap = false;
            rainbowB.CurrentCell.IsSwap = false;
            // Unlike RainbowAction, the move is charged whether or not goals are complete.
            DecreaseMove(1);
            CalculateScore(Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_SCORE_TWO_RAINBOW_MATCH);
            Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("m3/double_rainbow_boom");
            List<MatchThreeCell> tempList = new List<MatchThreeCell>();

            GameObject rainbowActionAnimA = ObjectCreator<GameObject>.CreateGameObject(
                Singleton<ApplicationContainer>.Instance.GlobalConst.RainbowIdleStartPath,
                rainbowA.transform);
            rainbowActionAnimA.transform.localPosition = new Vector3(0, 0, -5);
            rainbowActionAnimA.name = rainbowA.name + "_" + rainbowActionAnimA.name;

            GameObject rainbowActionAnimB = ObjectCreator<GameObject>.CreateGameObject(
                Singleton<ApplicationContainer>.Instance.GlobalConst.RainbowIdleStartPath,
                rainbowB.transform);
            rainbowActionAnimB.transform.localPosition = new Vector3(0, 0, -5);
            rainbowActionAnimB.name = rainbowB.name + "_" + rainbowActionAnimB.name;

            GameObject rainbowEnergyAnim = ObjectCreator<GameObject>.CreateGameObject(
                Singleton<ApplicationContainer>.Instance.GlobalConst.TwoRainbowExploidPath,
                m_itemsParent.transform);

            // The energy effect sits midway between the rainbows and turns 90 degrees when they
            // are in different rows.
            rainbowEnergyAnim.transform.position = (rainbowA.transform.position + rainbowB.transform.position) / 2;
            rainbowEnergyAnim.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            if (rainbowA.CurrentCell.Row != rainbowB.CurrentCell.Row)
                rainbowEnergyAnim.transform.eulerAngles = new Vector3(0f, 0f, 90f);

            rainbowEnergyAnim.name = rainbowEnergyAnim.name + "_" + rainbowA.name + "_" + rainbowB.name;
            // Half a second of energy animation before the boom is spawned.
            yield return new WaitForSeconds(0.5f);
            GameObject sprite = ObjectCreator<GameObject>.CreateGameObject(
                Singleton<ApplicationContainer>.Instance.GlobalConst.TwoRainbowBoomPath,
                m_itemsParent.transform);
            sprite.transform.position = rainbowEnergyAnim.transform.position + new Vector3(0, 0, -1);
            sprite.transform.localScale = new Vector3(8, 8, 8);
            // Everything below runs only when the boom animation fires its event, after the
            // rainbow objects and effects are destroyed.
            sprite.GetComponent<AnimationEventHolder>().OnTimeTrigger += () =>
                {
                    Destroy(rainbowA.CurrentCell.CellModel.RainbowOnCell);
                    Destroy(rainbowB.CurrentCell.CellModel.RainbowOnCell);
                    Destroy(rainbowEnergyAnim);
                    Destroy(rainbowActionAnimA);
                    Destroy(rainbowActionAnimB);


                    MatchThreeCell[,] cells = m_fieldCellsArray;
                    int cellsIUpperBound = cells.GetUpperBound(0);
                    int cellsJUpperBound = cells.GetUpperBound(1);
                    for (int cellsI = cells.GetLowerBound(0); (cellsI <= cellsIUpperBound); cellsI += 1)
                    {
                        for (int cellsJ = cells.GetLowerBound(1); (cellsJ <= cellsJUpperBound); cellsJ += 1)
                        {
                            MatchThreeCell cell = cells[cellsI, cellsJ];

                            // Only cells of these types go into the collapse list.
                            if (cell.CellModel.CellType == TypeOfCell.Cell_Emty 
                                || cell.CellModel.CellType == TypeOfCell.Cell_Block_Item 
                                
                                || cell.CellModel.CellType == TypeOfCell.Cell_Virtual 
                                || cell.CellModel.CellType == TypeOfCell.Cell_Full
                                || cell.CellModel.CellType == TypeOfCell.Cell_Virtual_Color
                                || cell.CellModel.CellType == TypeOfCell.Cell_Virtual_Hold
                                )
                            {
                                tempList.Add(cell);
                                // Only a full cell with a bomb object scores, by bomb tier; other
                                // item types still lose the bomb object, and the cell becomes
                                // Cell_Emty.
                                if (cell.CellModel.BombOnCell != null && cell.CellModel.CellType == TypeOfCell.Cell_Full)
                                {
                                    switch (cell.CellModel.ItemOnCell.CurrentMatchThreeType)
                                    {
                                        case MatchThreeElementType.M3_Bomb_1:
                                            AddRainbowScore(
                                                Singleton<ApplicationContainer>.Instance.GlobalConst
                                                    .MATCHTHREE_RAINBOW_SCORE_BOMB_1);
                                            break;
                                        case MatchThreeElementType.M3_Bomb_2:
                                            AddRainbowScore(
                                                Singleton<ApplicationContainer>.Instance.GlobalConst
                                                    .MATCHTHREE_RAINBOW_SCORE_BOMB_2);
                                            break;
                                        case MatchThreeElementType.M3_Bomb_3:
                                            AddRainbowScore(
                                                Singleton<ApplicationContainer>.Instance.GlobalConst
                                                    .MATCHTHREE_RAINBOW_SCORE_BOMB_3);
                                            break;
                                        case MatchThreeElementType.M3_Bomb_4:
                                            AddRainbowScore(
                                                Singleton<ApplicationContainer>.Instance.GlobalConst
                                                    .MATCHTHREE_RAINBOW_SCORE_BOMB_4);
                                            break;
                                    }
                                    Destroy(cell.CellModel.BombOnCell);
                                    cell.CellModel.CellType = TypeOfCell.Cell_Emty;
                                }
                            }
                        }
                    }

                    // Both rainbow cells are emptied and their items made transparent after the
                    // scan. If their cell type was one of the listed types, the scan has already
                    // added them.
                    rainbowA.CurrentCell.CellModel.CellType = TypeOfCell.Cell_Emty;
                    rainbowA.SpriteRenderer.color = new Color(rainbowA.SpriteRenderer.color.r,
                        rainbowA.SpriteRenderer.color.g, rainbowA.SpriteRenderer.color.b, 0);
                    rainbowB.CurrentCell.CellModel.CellType = TypeOfCell.Cell_Emty;
                    rainbowB.SpriteRenderer.color = new Color(rainbowB.SpriteRenderer.color.r,
                        rainbowB.SpriteRenderer.color.g, rainbowB.SpriteRenderer.color.b, 0);

                    // The move-start state and m_twoRainbowAction are set before TotalCollapse is
                    // called.
                    SetMoveStart(true);
                    m_twoRainbowAction = true;
                TotalCollapse(tempList, true, false, false, null);
                };
        }

        #endregion ***TWO_RAINBOW_COLLAPS_ACTION_RULE***

        #region ***RAINBOW_ADD_RULES***

        /// <summary>
        /// Decrements m_rainbowWhenMoveEnd, then collects chip cells that are full, not active and
        /// free of ice, and turns one at random into a rainbow. With no such cell only the
        /// decrement happens and colliders stay as they are.
        /// </summary>
        private void AddRainbowToField()
        {
            m_rainbowWhenMoveEnd--;
            List<MatchThreeCell> chipCells = new List<MatchThreeCell>();
            MatchThreeCell[,] cells = m_fieldCellsArray;
            int cellsIUpperBound = cells.GetUpperBound(0);
            int cellsJUpperBound = cells.GetUpperBound(1);
            for (int cellsI = cells.GetLowerBound(0); cellsI <= cellsIUpperBound; cellsI++)
            {
                for (int cellsJ = cells.GetLowerBound(1); cellsJ <= cellsJUpperBound; cellsJ++)
                {
                    MatchThreeCell cell = cells[cellsI, cellsJ];
            
                    if (cell.CellModel.CellType == TypeOfCell.Cell_Full 
                        
                        && cell.IsActive == false 
                        && cell.CellModel.IceOnCell == null)
                    {
                        // Chips are recognised by the enum name containing "Chip", so every chip
                        // colour qualifies.
                        if (cell.CellModel.ItemOnCell.CurrentMatchThreeType.ToString().Contains("Chip"))
                        {
                            chipCells.Add(cell);
                        }
                    }
                }
            }
            // The integer Range excludes its maximum, giving 0..Count-1. With zero chips it
            // returns 0, which is then unused.
            int randomNumber = UnityEngine.Random.Range(0, chipCells.Count);
            if (chipCells.Count > 0)
            {
                // Colliders go off here and are switched back on in AddRainbowFly's completion
                // callback.
                Singleton<ApplicationContainer>.Instance.EventHolder.OnMatchThreeItemsActivityChangeColiders(false);
                StartCoroutine(AddRainbowFly(chipCells[randomNumber]));
            }
        }

    /// <summary>
    /// Turns the chip into a rainbow at once (type, color NONE, name, diagonal movement, Cell_Full,
    /// RainbowOnCell), then flies the rainbow object from double scale down to the item. The visual
    /// finish happens in the move callback; the coroutine itself ends after one frame.
    /// </summary>
    private IEnumerator AddRainbowFly(MatchThreeCell cell)
    {
        ItemRainbow tempRainbowGo = ObjectCreator<ItemRainbow>.Create(Singleton<ApplicationContainer>.Instance.GlobalConst.RainbowIdlePath);
        tempRainbowGo.transform.localScale = Vector3.one * 2;
        // Parented under the item so the rainbow follows it when the item moves.
        tempRainbowGo.transform.parent = cell.CellModel.ItemOnCell.transform;
        cell.CellModel.ItemOnCell.ItemHoldType = ItemHoldType.Item_Can_Move_Diagonal;
        cell.CellModel.ItemOnCell.IsItemColor = MatchItemColor.NONE;
        cell.CellModel.ItemOnCell.CurrentMatchThreeType = MatchThreeElementType.M3_Rainbow;
        // Names follow the pattern M3_Rainbow_row_column.
        cell.CellModel.ItemOnCell.name = MatchThreeElementType.M3_Rainbow + "_" + cell.Row + "_" + cell.Column;
        cell.CellModel.CellType = TypeOfCell.Cell_Full;
        cell.CellModel.RainbowOnCell = tempRainbowGo.gameObject;
        tempRainbowGo.MoveAndScaleToMatchThreeLocal(Vector3.zero, Vector3.one, 1, null, () =>
            {
                // After the flight, the item's own sprite is cleared so only the rainbow object
                // shows.
                cell.CellModel.ItemOnCell.FadeIn(0, null);
                cell.CellModel.ItemOnCell.SpriteRenderer.sprite = null;
                cell.CellModel.ItemOnCell.MorphingRenderer.offset = new Vector2(-1, -1);
                tempRainbowGo.SpriteRenderer.sortingOrder = 0;
                tempRainbowGo.CircleIdleAnim.sortingOrder = 0;

                GameObject tmp = ObjectCreator<GameObject>.CreateGameObject(
                    Singleton<ApplicationContainer>.Instance.GlobalConst.RainbowShowAnimPath,
                    tempRainbowGo.transform);
                tmp.transform.localPosition = Vector3.zero;
                // The show effect removes itself after 2 seconds.
                Destroy(tmp, 2f);

                tempRainbowGo.ScaleTo(new Vector3(1.1f, 1.1f, 1.1f), 0.3f, null);
                // Colliders return only after the rainbow has arrived, matching the disable in
                // AddRainbowToField.
                Singleton<ApplicationContainer>.Instance.EventHolder.OnMatchThreeItemsActivityChangeColiders(true);
                
            });
        yield return null;
    }

    #endregion ***RAINBOW_ADD_RULES***
#endregion ***RAINBOW***
        /// <summary>
        /// The empty item and every chip colour share m_itemChip and Freak uses m_itemFreak; every
        /// other type, including rainbows, bombs and balloons, returns null.
        /// </summary>
        public GameObject GetItemPrefab(MatchThreeElementType currentType)
        {
            switch (currentType)
            {
                case MatchThreeElementType.M3_Emty_Item:
                case MatchThreeElementType.M3_Chip_Red:
                case MatchThreeElementType.M3_Chip_Yellow:
                case MatchThreeElementType.M3_Chip_Green:
                case MatchThreeElementType.M3_Chip_Blue:
                case MatchThreeElementType.M3_Chip_Orange:
                case MatchThreeElementType.M3_Chip_Purple:
                case MatchThreeElementType.M3_Chip_White:
                    return m_itemChip;
                case MatchThreeElementType.M3_Freak:
                    return m_itemFreak;
            }
            return null;
        }
#endregion ***STARTING LAUNCH AND BUTTONS***
    }
}
