/*
 * Moves falling match-three items one cell at a time and carries the overlays stored on their
 * cells with them: bomb, rainbow, ice, ore and balloon. It also turns a cell's item into a bomb,
 * plays bomb explosions now or after a delay, clears a matched item and updates score and goal
 * counters, checks cells for cloud tiles and collects cells holding a given tile type. The methods
 * share the board in m_fieldCellsArray and the m_listOfMovingItems and m_listOfMatchingItems
 * lists. They also share the two goal counters and a factory request count that is raised through
 * IncreaseFactoryrequest and lowered through DecreaseFactoryRequest. MoveItem calls itself again
 * after each landing while another cell is found, and it ends with SwapCollapse on the cell where
 * the item settles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.DataTools;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.System.Tools;
using Assets.Scripts.Core.Level.MatchThree;
using Assets.Scripts.Core.Level.MatchThree.MatchThreeItems;
using Assets.Scripts.Core.Level.MatchThree.MatchThreeTiles;
using DG.Tweening;
using MorfingSystem.Scripts;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Core.Level.MatchThree
{
    public partial class LevelMatchThree : LevelBase
    {
        /// <summary>
        /// Starts one leg of a fall and chains further legs through its own callback. The same
        /// moveModel is reused and changed on every leg, so it carries the overlays and the speed
        /// from cell to cell until the item settles.
        /// </summary>
        public void MoveItem(MatchThreeMoveModel moveModel)
        {
            m_isMoving = true;
            // The item is added here on every leg, and the landing callback removes it once per
            // leg. Over a whole chain it is therefore listed once while it falls.
            m_listOfMovingItems.Add(moveModel.ItemToMove);
            moveModel.ItemToMove.SetCollider(false);
            moveModel.EndColumn = moveModel.ItemToMove.CurrentCell.Column;

            // The first callback moves the overlays off StartCell into moveModel. The second
            // receives a speed and decides whether the fall goes on. The target is offset by
            // m_itemPosCorrection, the same offset used for the destroy effects in ItemMatch.
            moveModel.ItemToMove.MoveToMatchThree( moveModel.EndPosition+m_itemPosCorrection, delegate
            {
                // StartCell can be null, and then there are no overlays to carry. On later legs it
                // is set to the item's cell just before the recursive call.
                if (moveModel.StartCell != null)
                {
                    if (moveModel.StartCell.CellModel.BombOnCell != null)
                    {
                        moveModel.BombOnCell = moveModel.StartCell.CellModel.BombOnCell;
                        moveModel.StartCell.CellModel.BombOnCell = null;
                    }
                    if (moveModel.StartCell.CellModel.RainbowOnCell != null)
                    {
                        moveModel.RainbowOnCell = moveModel.StartCell.CellModel.RainbowOnCell;
                        moveModel.StartCell.CellModel.RainbowOnCell = null;
                    }
                    if (moveModel.StartCell.CellModel.IceOnCell != null)
                    {
                        moveModel.IceOnCell = moveModel.StartCell.CellModel.IceOnCell;
                        // Ice and ore are tiles, so they are also removed from TilesOnCell and
                        // unlinked from the cell. At landing they are added back to the new cell's
                        // list.
                        moveModel.StartCell.CellModel.TilesOnCell.Remove(moveModel.IceOnCell);
                        moveModel.StartCell.CellModel.IceOnCell.CurrentCell = null;
                        moveModel.StartCell.CellModel.IceOnCell = null;
                    }
                    if (moveModel.StartCell.CellModel.OreOnCell != null)
                    {
                        (moveModel.StartCell.CellModel.OreOnCell as TileOre).StartMoving();
                        moveModel.OreOnCell = moveModel.StartCell.CellModel.OreOnCell;
                        moveModel.StartCell.CellModel.TilesOnCell.Remove(moveModel.OreOnCell);
                        ReloadTileOnNeighbours(moveModel.StartCell, moveModel.OreOnCell.CurrentMatchThreeType , false);
                        moveModel.StartCell.CellModel.OreOnCell.CurrentCell = null;
                        moveModel.StartCell.CellModel.OreOnCell = null;
                    }
                    if (moveModel.StartCell.CellModel.BalloonOnCell != null)
                    {
                        moveModel.BalloonOnCell = moveModel.StartCell.CellModel.BalloonOnCell;
                        moveModel.StartCell.CellModel.BalloonOnCell = null;
                    }
                    // The start cell is marked empty once its overlays are taken, even when it
                    // held none.
                    moveModel.StartCell.CellModel.CellType = TypeOfCell.Cell_Emty;
                }
            }, delegate(float speed)
            {
                MatchThreeCell cellTo = null;
                MatchThreeCell cellFrom = null;
                // Without a portal, the next cell comes from OnCheckBottom with argument 1.
                // cellFrom is set only when EndCell is not in the last row, so Row + 1 stays
                // inside rowsCount. For example, with 9 rows and EndCell.Row 8, no cellFrom is
                // read.
                if (moveModel.ItemToMove.CurrentCell.CellModel.PortalOnCell == null)
                {
                    cellTo =
                        Singleton<ApplicationContainer>.Instance.EventHolder.OnCheckBottom(
                            moveModel.ItemToMove.CurrentCell, 1);
                    if (cellTo != null && moveModel.EndCell.Row < m_currentLevelModel.rowsCount - 1)
                    {
                        cellFrom = m_fieldCellsArray[moveModel.EndCell.Row + 1, moveModel.EndCell.Column];
                    }
                }
                else
                {
                    // With a portal, the fall continues only when TeleportAction returns true. The
                    // next cell is looked up from the portal's AnotherSide with argument 0, and
                    // the item's current cell becomes cellFrom.
                    if (moveModel.ItemToMove.CurrentCell.CellModel.PortalOnCell.TeleportAction())
                    {
                        cellTo =
                            Singleton<ApplicationContainer>.Instance.EventHolder.OnCheckBottom(
                                moveModel.ItemToMove.CurrentCell.CellModel.PortalOnCell.AnotherSide, 0);
                        cellFrom = moveModel.ItemToMove.CurrentCell;
                    }
                }
                if (cellTo != null)
                {
                    if (cellFrom != null)
                    {
                        // SwapCollapse runs on cellFrom before the item is swapped into cellTo.
                        SwapCollapse(cellFrom);
                    }
                    // The speed reported by the finished leg becomes StartSpeed, so the next
                    // MoveToMatchThree call starts from it. EndCell and StartCell are moved one
                    // step along the path.
                    moveModel.StartSpeed = speed;
                    moveModel.EndPosition = cellTo.transform.position;
                    moveModel.EndColumn = cellTo.Column;
                    moveModel.EndCell = cellTo;
                    moveModel.StartCell = moveModel.ItemToMove.CurrentCell;
                    // An item whose name contains "Bomb" and whose type is M3_None gets
                    // M3_Emty_Item before the swap. CreateBomb names bomb items this way, and
                    // ItemMatch applies the same rule.
                    if (moveModel.EndCell.CellModel.ItemOnCell != null && moveModel.EndCell.CellModel.ItemOnCell.name.Contains("Bomb"))
                    {
                       if (moveModel.EndCell.CellModel.ItemOnCell.CurrentMatchThreeType == MatchThreeElementType.M3_None)
                       {
                           moveModel.EndCell.CellModel.ItemOnCell.CurrentMatchThreeType =
                               MatchThreeElementType.M3_Emty_Item;
                       }
                    }
                    // The item being displaced from cellTo is dropped from the matching list
                    // before the two cells swap contents.
                    m_listOfMatchingItems.Remove(moveModel.EndCell.CellModel.ItemOnCell);
                    SwapTwoCells(moveModel.ItemToMove.CurrentCell, cellTo);

                    MoveItem(moveModel);
                    // This removal balances the Add that the recursive MoveItem call just made, so
                    // the list keeps one entry for this item.
                    m_listOfMovingItems.Remove(moveModel.ItemToMove);
                }
                else
                {

                    // The falling sound is only started when it is not already playing, so many
                    // items landing together do not stack the sound.
                    if (!Singleton<ApplicationContainer>.Instance.AudioController.IsPlaying("Match 3_fishka_falling"))
                    {
                        Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("m3/Match 3_fishka_falling");
                    }

                    if (!MatchThreeLineModel.IsAllGoalsComplete)
                    {
                        // On level 4 or level 9, while the matching tutorial step key is absent
                        // from GameState, the landed item keeps its collider off. Otherwise the
                        // collider is turned back on, but only while some goal is still open.
                        if ((m_currentLevelModel.LevelNumber == 4 &&
                        !Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + "103"))
                        || (m_currentLevelModel.LevelNumber == 9 &&
                        !Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + "107")))
                        {
                            moveModel.ItemToMove.SetCollider(false);
                        }
                        else
                        {
                            moveModel.ItemToMove.SetCollider(true);
                        }
                    }

                    moveModel.ItemToMove.CurrentCell.CellModel.CellType = TypeOfCell.Cell_Full;
                    // Bomb, rainbow and balloon are written back even when they are null, which
                    // clears any value the landing cell held.
                    moveModel.ItemToMove.CurrentCell.CellModel.BombOnCell = moveModel.BombOnCell;
                    moveModel.ItemToMove.CurrentCell.CellModel.RainbowOnCell = moveModel.RainbowOnCell;
                    moveModel.ItemToMove.CurrentCell.CellModel.BalloonOnCell = moveModel.BalloonOnCell;

                    // The animation layer is reset before Idle and then FallDown are played on the
                    // item's Animator.
                    moveModel.ItemToMove.MorphingRenderer.animationLayerIndex = 0;

                    moveModel.ItemToMove.MorphingRenderer.GetComponent<Animator>().Play("Idle");
                    moveModel.ItemToMove.MorphingRenderer.GetComponent<Animator>().Play("FallDown");

                    if (moveModel.IceOnCell != null)
                    {
                        moveModel.ItemToMove.CurrentCell.CellModel.IceOnCell = moveModel.IceOnCell;
                        moveModel.ItemToMove.CurrentCell.CellModel.TilesOnCell.Add(moveModel.IceOnCell);
                        moveModel.ItemToMove.CurrentCell.CellModel.IceOnCell.CurrentCell = moveModel.ItemToMove.CurrentCell;
                    }
                    if (moveModel.OreOnCell != null)
                    {
                        moveModel.ItemToMove.CurrentCell.CellModel.OreOnCell = moveModel.OreOnCell;
                        moveModel.ItemToMove.CurrentCell.CellModel.TilesOnCell.Add(moveModel.OreOnCell);
                        moveModel.ItemToMove.CurrentCell.CellModel.OreOnCell.CurrentCell = moveModel.ItemToMove.CurrentCell;
                        // A cell that receives ore has its type changed from Cell_Full to
                        // Cell_Ore. The ore's type is then reloaded on the cell and its neighbours
                        // with true.
                        moveModel.ItemToMove.CurrentCell.CellModel.OreOnCell.CurrentCell.CellModel.CellType = TypeOfCell.Cell_Ore;

                        ReloadTileOnCell(moveModel.ItemToMove.CurrentCell, moveModel.ItemToMove.CurrentCell.CellModel.OreOnCell.CurrentMatchThreeType, true);
                        ReloadTileOnNeighbours(moveModel.ItemToMove.CurrentCell, moveModel.ItemToMove.CurrentCell.CellModel.OreOnCell.CurrentMatchThreeType , true);
                    }

                    // The chain ends here, so the last entry for this item leaves the moving list.
                    m_listOfMovingItems.Remove(moveModel.ItemToMove);
                    if (moveModel.ItemToMove.CurrentMatchThreeType == MatchThreeElementType.M3_Anchor)
                    {
                        // An anchor that settles is passed with its cell to AnchorCollector before
                        // the collapse check below.
                        AnchorCollector( moveModel.ItemToMove.CurrentCell);
                    }



                    // This reads the cell above, at Row - 1; an item landed in row 0 has none. If
                    // that neighbour is Cell_In_Action and holds the same type, the collapse is
                    // held back while there is a vertical match. If no match is found, or the
                    // neighbour differs or is missing, SwapCollapse runs on the landing cell.
                    if (moveModel.ItemToMove.CurrentCell.Row > 0 &&
                        m_fieldCellsArray[moveModel.ItemToMove.CurrentCell.Row - 1, moveModel.ItemToMove.CurrentCell.Column].CellModel.CellType == TypeOfCell.Cell_In_Action &&
                        (m_fieldCellsArray[moveModel.ItemToMove.CurrentCell.Row - 1, moveModel.ItemToMove.CurrentCell.Column].CellModel.ItemOnCell.CurrentMatchThreeType ==
                         moveModel.ItemToMove.CurrentMatchThreeType))
                    {
                        if (m_matchThreeAnalyzer.GetMatchesVertically(moveModel.ItemToMove.CurrentCell,
                            FieldCellsArray,false).Count <= 0)
                        {
                            SwapCollapse(moveModel.ItemToMove.CurrentCell);
                        }
                    }
                    else
                    {
                        SwapCollapse(moveModel.ItemToMove.CurrentCell);
                    }
                }

            }, moveModel.StartSpeed, 1.1f);
        }

        /// <summary>
        /// A coroutine that logs Time.time, then checks morphRange every 0.02 seconds until it
        /// reaches 1, and logs the time again. Because it is a do-while loop, at least one wait
        /// happens even when morphRange is already 1.
        /// </summary>
        private IEnumerator StopFallMorpf(MorphingRenderer morphingRenderer)
        {
            float coef = 0;
            Debug.Log("Start= " + Time.time);
            do
            {
                var t = Time.deltaTime;
                coef += 0.01f;
                yield return new WaitForSeconds(0.02f);
            } while (morphingRenderer.morphRange < 1);

            Debug.Log("End= " + Time.time);

            yield return null;
        }

        /// <summary>
        /// Turns the item on currentCell into a bomb, and does nothing if the cell already has a
        /// bomb. coef selects the level: 4 to 7 give M3_Bomb_1 to M3_Bomb_4 with idle sprite suffix
        /// 1 to 4. For example, coef 5 loads BombIdlePath + 2 and sets M3_Bomb_2.
        /// </summary>
        private void CreateBomb(MatchThreeCell currentCell, int coef)
        {
            if (currentCell.CellModel.BombOnCell == null)
            {
                DecreaseFactoryRequest();
                Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("m3/poyavlenie_bomby");
                SpriteRenderer bombSprite = null;
                MatchThreeElementType elementType = MatchThreeElementType.M3_None;
                switch (coef)
                {
                    case (4):
                        elementType = MatchThreeElementType.M3_Bomb_1;
                        bombSprite =
                            ObjectCreator<SpriteRenderer>.Create(Singleton<ApplicationContainer>.Instance.GlobalConst
                                .BombIdlePath + 1);
                        break;
                    case (5):
                        elementType = MatchThreeElementType.M3_Bomb_2;
                        bombSprite =
                            ObjectCreator<SpriteRenderer>.Create(Singleton<ApplicationContainer>.Instance.GlobalConst
                                .BombIdlePath + 2);
                        break;
                    case (6):
                        elementType = MatchThreeElementType.M3_Bomb_3;
                        bombSprite =
                            ObjectCreator<SpriteRenderer>.Create(Singleton<ApplicationContainer>.Instance.GlobalConst
                                .BombIdlePath + 3);
                        break;
                    case (7):
                        elementType = MatchThreeElementType.M3_Bomb_4;
                        bombSprite =
                            ObjectCreator<SpriteRenderer>.Create(Singleton<ApplicationContainer>.Instance.GlobalConst
                                .BombIdlePath + 4);
                        break;
                }
                // The item's fade is stopped, and its own sprite is hidden through zero alpha, a
                // null sprite and a morph offset of (-1, -1). After this only the bomb sprite
                // shows.
                Singleton<ApplicationContainer>.Instance.EventHolder.OnStopFade(currentCell.CellModel.ItemOnCell);
                currentCell.CellModel.ItemOnCell.SpriteRenderer.color = new Color(currentCell.CellModel.ItemOnCell.SpriteRenderer.color.r, 
                    currentCell.CellModel.ItemOnCell.SpriteRenderer.color.g, 
                    currentCell.CellModel.ItemOnCell.SpriteRenderer.color.b, 0);
                currentCell.CellModel.ItemOnCell.SpriteRenderer.sprite = null;
                currentCell.CellModel.ItemOnCell.MorphingRenderer.offset = new Vector2(-1, -1);
                // The bomb sprite is parented to the item so it moves with it, and placed at z -4
                // in front of the cell. BombOnCell stores this object, which MoveItem carries from
                // cell to cell.
                bombSprite.transform.parent = currentCell.CellModel.ItemOnCell.transform;
                bombSprite.transform.position = currentCell.transform.position+new Vector3(0,0,-4);
                bombSprite.transform.localScale = Vector3.one;
                currentCell.CellModel.BombOnCell = bombSprite.gameObject;
                currentCell.CellModel.ItemOnCell.ItemHoldType = ItemHoldType.Item_Can_Move_Diagonal;
                currentCell.CellModel.ItemOnCell.IsItemColor = MatchItemColor.NONE;

                currentCell.CellModel.ItemOnCell.CurrentMatchThreeType = elementType;
                // The name starts with the element type, for example "M3_Bomb_2_3_4". MoveItem and
                // ItemMatch find bombs through name.Contains("Bomb").
                currentCell.CellModel.ItemOnCell.name = elementType + "_" + currentCell.Row + "_" + currentCell.Column;
                currentCell.CellModel.CellType = TypeOfCell.Cell_Full;

                if (!MatchThreeLineModel.IsAllGoalsComplete)
                {
                    currentCell.CellModel.ItemOnCell.SetCollider(true);
                }

              
                // When m_needLastBombing is set, a highlight animation is created under the cell
                // at its local origin.
                if (m_needLastBombing)
                {
                    var bombHileLight =
                        ObjectCreator<AnimationEventHolder>.Create(
                            Singleton<ApplicationContainer>.Instance.GlobalConst.BombCreatingHighLight, currentCell.transform);
                    bombHileLight.transform.localPosition=Vector3.zero;
                }
            }
        }

        /// <summary>
        /// When time is 0, the explosion animation is created right away under the cell at z -50.
        /// It is scaled by inxres on x and y, and onFinish is attached as its OnTimeTrigger. Any
        /// other time is passed to the timed overload.
        /// </summary>
        private void CreateBombAnimExplosion(MatchThreeCell currentCell, float inxres, Action onFinish=null, float time = 0)
        {
            if (time == 0)
            {
                    var bombExplosion = ObjectCreator<AnimationEventHolder>.Create(
                        Singleton<ApplicationContainer>.Instance.GlobalConst
                            .BombExplosionPath, currentCell.transform);
                    bombExplosion.name = currentCell.name + "_" + bombExplosion.name;
                    bombExplosion.transform.localPosition = new Vector3( 0,0,-50);
                    bombExplosion.transform.localScale = new Vector3(inxres, inxres, 1);
                    if (onFinish != null)
                    {
                        bombExplosion.OnTimeTrigger = onFinish;
                    }
            }
            else
            {
                // The float in third place matches the overload that takes (cell, float, float,
                // Action). That overload schedules the call.
                CreateBombAnimExplosion
                (currentCell,inxres,time,onFinish);
            }
        }

        /// <summary>
        /// Starts a timer from AddTimer for time. When it fires, the call (cell, inxres, onFinish)
        /// resolves to the first overload with time defaulting to 0, so the explosion is created
        /// then.
        /// </summary>
        private void CreateBombAnimExplosion(MatchThreeCell currentCell, float inxres, float time, Action onFinish = null)
        {
            AddTimer().Initialize(time, delegate
            {
                CreateBombAnimExplosion
                (currentCell, inxres, onFinish);
            });
        }



        /// <summary>
        /// Clears one matched item. Each item in its column loses its collider first. When
        /// bombCollapse is set and the cell has a bomb, only the factory request count is lowered.
        /// Otherwise frozen items, items in action and rainbows only update bookkeeping. Other
        /// items that can move diagonally are emptied, spawn a destroy effect, add score and may
        /// count toward a goal.
        /// </summary>
        private void ItemMatch(MatchThreeItem item, bool bombCollapse = false ,MatchThreeCell bCell =null)
        {
            // The row count comes from m_levelModel, and every row of the item's column is
            // visited.
            for (int y = 0; y < m_levelModel.ModelForMatchTree.RowsCount; y++)
            {
                
                    if (m_fieldCellsArray[y, item.CurrentCell.Column].CellModel.ItemOnCell != null)
                    {
                        m_fieldCellsArray[y, item.CurrentCell.Column].CellModel.ItemOnCell
                            .SetCollider(false);
                    }
              
            }

            if (bombCollapse && item.CurrentCell.CellModel.ItemOnCell != null && item.CurrentCell.CellModel.ItemOnCell.name.Contains("Bomb"))
            {
                     if (item.CurrentCell.CellModel.ItemOnCell.CurrentMatchThreeType == MatchThreeElementType.M3_None)
                         {
                            item.CurrentCell.CellModel.ItemOnCell.CurrentMatchThreeType =
                                        MatchThreeElementType.M3_Emty_Item;
                         }
            }
            if (bombCollapse && item.CurrentCell.CellModel.BombOnCell != null)
            {
                DecreaseFactoryRequest();
            }
            else
            {
                // An item in action or a rainbow lowers the request count and leaves the matching
                // list. The condition below then keeps it from being cleared by this call.
                if (item.CurrentCell.CellModel.CellType == TypeOfCell.Cell_In_Action
                    || item.CurrentMatchThreeType == MatchThreeElementType.M3_Rainbow )
                {
                    DecreaseFactoryRequest();
                    m_listOfMatchingItems.Remove(item);
                }

               
                // An item with IceLevel above 0 is not cleared, and the request count is lowered
                // instead in the else branch.
                if (item.IceLevel == 0)
                {
                    // An anchor hit by a bomb collapse is kept, as are items in action, rainbows
                    // and items whose hold type is not Item_Can_Move_Diagonal.
                    if (item.CurrentCell.CellModel.CellType != TypeOfCell.Cell_In_Action && item.CurrentMatchThreeType!= MatchThreeElementType.M3_Rainbow &&
                        (!bombCollapse || item.CurrentMatchThreeType != MatchThreeElementType.M3_Anchor) &&
                        item.ItemHoldType == ItemHoldType.Item_Can_Move_Diagonal)
                    {
                        item.CurrentCell.CellModel.CellType = TypeOfCell.Cell_Emty;
                        item.SpriteRenderer.color = new Color(item.SpriteRenderer.color.r, item.SpriteRenderer.color.g,
                            item.SpriteRenderer.color.b, 0);
                        item.MorphingRenderer.offset = new Vector2(-1, -1);

                        // Each chip colour and the freak spawn their own destroy effect at the
                        // cell plus m_itemPosCorrection and raise the request count. Balloons only
                        // remove their balloon object and list entry and do not raise the count.
                        switch (item.CurrentMatchThreeType)
                        {
                            case (MatchThreeElementType.M3_Chip_White):

                                ObjectCreator<GameObject>.CreateGameObject(
                                    Singleton<ApplicationContainer>.Instance.GlobalConst.ChipDestroyWhitPath, item.CurrentCell.transform).transform.position =
                                    item.CurrentCell.transform.position + m_itemPosCorrection;
                                IncreaseFactoryrequest();
                                break;
                            case (MatchThreeElementType.M3_Chip_Blue):
                                ObjectCreator<GameObject>.CreateGameObject(
                                    Singleton<ApplicationContainer>.Instance.GlobalConst.ChipDestroyBluePath, item.CurrentCell.transform).transform.position =
                                    item.CurrentCell.transform.position+ m_itemPosCorrection ;
                                IncreaseFactoryrequest();
                                break;
                            case (MatchThreeElementType.M3_Chip_Red):
                                ObjectCreator<GameObject>.CreateGameObject(
                                    Singleton<ApplicationContainer>.Instance.GlobalConst.ChipDestroyRedPath, item.CurrentCell.transform).transform.position =
                                    item.CurrentCell.transform.position + m_itemPosCorrection;
                                IncreaseFactoryrequest();
                                break;
                            case (MatchThreeElementType.M3_Chip_Green):
                                ObjectCreator<GameObject>.CreateGameObject(
                                    Singleton<ApplicationContainer>.Instance.GlobalConst.ChipDestroyGreenPath, item.CurrentCell.transform).transform.position =
                                    item.CurrentCell.transform.position + m_itemPosCorrection ;
                                IncreaseFactoryrequest();
                                break;
                            case (MatchThreeElementType.M3_Chip_Purple):
                                ObjectCreator<GameObject>.CreateGameObject(
                                    Singleton<ApplicationContainer>.Instance.GlobalConst.ChipDestroyPurplePath, item.CurrentCell.transform).transform.position =
                                    item.CurrentCell.transform.position + m_itemPosCorrection;
                                IncreaseFactoryrequest();
                                break;
                            case (MatchThreeElementType.M3_Chip_Yellow):
                                ObjectCreator<GameObject>.CreateGameObject(
                                    Singleton<ApplicationContainer>.Instance.GlobalConst.ChipDestroyYellowPath, item.CurrentCell.transform).transform.position =
                                    item.CurrentCell.transform.position + m_itemPosCorrection;
                                IncreaseFactoryrequest();
                                break;
                            case (MatchThreeElementType.M3_Anchor):
                                // The anchor goal counter is read from whichever task tracks
                                // anchors, task one first. If it is above AnchorsOnMoment, one
                                // more anchor is queued: _anchorsForBorn goes up and
                                // _movesToAnotherAnchor is set to 1. If neither task tracks
                                // anchors, the counter stays 0.
                                int counter = 0;
                                if (m_taskOneType == MatchThreeElementType.M3_Anchor )
                                {
                                    counter = m_taskOneCounter;
                                }
                                else
                                {
                                    if (m_taskTwoType == MatchThreeElementType.M3_Anchor)
                                    {
                                        counter = m_taskTwoCounter;
                                    }
                                }

                                if (counter > m_levelModel.ModelForMatchTree.AnchorsOnMoment)
                                {
                                    _movesToAnotherAnchor = 1;
                                    _anchorsForBorn++;
                                }

                                IncreaseFactoryrequest();
                                break;
                            case (MatchThreeElementType.M3_Freak):
                                ObjectCreator<GameObject>.CreateGameObject(
                                        Singleton<ApplicationContainer>.Instance.GlobalConst.FreekDestroyAnimPath, item.CurrentCell.transform)
                                    .transform.position = item.CurrentCell.transform.position + m_itemPosCorrection;
                                IncreaseFactoryrequest();
                                break;
                            case (MatchThreeElementType.M3_ItemAddMove):
                                IncreaseMove((item as ItemAddMove)
                                    .AddMoveCount);
                                Destroy((item as ItemAddMove)
                                    .AddMoveText.gameObject);

                                IncreaseFactoryrequest();
                                break;
                            case (MatchThreeElementType.M3_Balloon_White):
                            case (MatchThreeElementType.M3_Balloon_Blue):
                            case (MatchThreeElementType.M3_Balloon_Red):
                            case (MatchThreeElementType.M3_Balloon_Green):
                            case (MatchThreeElementType.M3_Balloon_Purple):
                            case (MatchThreeElementType.M3_Balloon_Yellow):
                                Debug.Log("ItemMatch= "+item.CurrentCell.CellModel.BalloonOnCell);
                                Destroy(item.CurrentCell.CellModel.BalloonOnCell);
                                    MatchThreeLineModel.RemoveFromBalloonsOnField(item);
                                break;
                        }

                        // MATCHTHREE_SCORE_MATCH is added for every item cleared on this path,
                        // including balloons.
                        CalculateScore(Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_SCORE_MATCH);

                        // Task one is tried first and is decremented only while its counter is
                        // above 0. Any balloon colour counts toward a balloon goal of any colour.
                        // An item that matches task one when that counter is already 0 falls
                        // through to task two.
                        if ((item.CurrentMatchThreeType == m_taskOneType || (item.CurrentMatchThreeType.ToString().Contains("Balloon") && m_taskOneType.ToString().Contains("Balloon") ))
                            && m_taskOneCounter > 0)
                        {
                                MatchThreeElementType type = m_taskOneType;
                                if (item.CurrentMatchThreeType.ToString().Contains("Balloon") && m_taskOneType.ToString().Contains("Balloon"))
                                {
                                    type = item.CurrentMatchThreeType;
                                }
                                ItemData itemData = new ItemData();
                                itemData.Texture = GetSprite(type);
                                itemData.Position = item.CurrentCell.transform.position;
                                m_taskOneCounter--;
                        }
                        else
                        {
                            if (item.CurrentMatchThreeType == m_taskTwoType || (item.CurrentMatchThreeType.ToString().Contains("Balloon") && m_taskTwoType.ToString().Contains("Balloon")))
                            {
                                if (m_taskTwoCounter > 0)
                                {
                                    MatchThreeElementType type = m_taskTwoType;
                                    if (item.CurrentMatchThreeType.ToString().Contains("Balloon") && m_taskTwoType.ToString().Contains("Balloon"))
                                    {
                                        type = item.CurrentMatchThreeType;
                                    }
                                    ItemData itemData = new ItemData();
                                    itemData.Texture =
                                        GetSprite(type);
                                    itemData.Position = item.CurrentCell.transform.position;
                                    m_taskTwoCounter--;
                                }
                            }
                        }

                        // The item is marked M3_Emty_Item once it has been counted, so its old
                        // type cannot be counted again.
                        item.CurrentMatchThreeType = MatchThreeElementType.M3_Emty_Item;
                    }
                }
                else
                {
                    DecreaseFactoryRequest();
                }
            }
        }

        /// <summary>
        /// Returns true when ACell has a cloud tile. When BCell is given and ACell carries a
        /// rainbow or a bomb, a cloud on BCell also makes it true. For example, a bomb on ACell and
        /// a cloud only on BCell gives true, while a plain item on ACell with a cloud only on BCell
        /// gives false.
        /// </summary>
        private bool CheckCellForClouds(MatchThreeCell ACell, MatchThreeCell BCell = null)
        {
            bool check = false;
            if (ACell.CellModel.TilesOnCell.Where(x => x.CurrentMatchThreeType == MatchThreeElementType.M3_Clouds)
                    .Count() > 0)
            {
                check = true;
            }

            if (BCell != null)
            {
                if (ACell.CellModel.RainbowOnCell != null ||
                    ACell.CellModel.BombOnCell != null)
                {
                    if (!check)
                    {
                        if (BCell.CellModel.TilesOnCell.Where(x => x.CurrentMatchThreeType == MatchThreeElementType.M3_Clouds)
                                .Count() > 0)
                        {
                            check = true;
                        }
                    }
                }
                else
                {
                    if (ACell.CellModel.RainbowOnCell != null && BCell.CellModel.BombOnCell != null)
                    {
                        if (ACell.CellModel.TilesOnCell.Where(x => x.CurrentMatchThreeType == MatchThreeElementType.M3_Clouds)
                                .Count() > 0)
                        {
                            check = true;
                        }
                    }
                }
            }

            return check;
        }

        /// <summary>
        /// The running total is sent to OnAddScore, not the amount just added.
        /// </summary>
        private void CalculateScore(float scoreCount)
        {
            m_score += scoreCount;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnAddScore(m_score, false);
        }

        private void ChangeMovesText(float movesChanger)
        {
        }

        /// <summary>
        /// Builds a new array on every call and stores it in m_tilesArray, sized by the global row
        /// and column constants. A cell is copied in when any tile on it has tileType, and every
        /// other slot stays null. The search in a cell stops at the first matching tile.
        /// </summary>
        private MatchThreeCell[,] GetTilesArray(MatchThreeElementType tileType)
        {
            m_tilesArray = new MatchThreeCell[
                Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_ROWS_COUNT,
                Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_COLUMNS_COUNT];

            for (var i = 0; i < Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_ROWS_COUNT; i++)
                for (var j = 0; j < Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_COLUMNS_COUNT;
                    j++)
                {
                    if (m_fieldCellsArray[i, j].CellModel.TilesOnCell.Count > 0)
                    {
                        foreach (var tile in m_fieldCellsArray[i, j].CellModel.TilesOnCell)
                        {
                            if (tile.CurrentMatchThreeType == tileType)
                            {
                                m_tilesArray[i, j] = m_fieldCellsArray[i, j];
                                break;
                            }
                        }
                    }
                }

            return m_tilesArray;
        }
    }
}
