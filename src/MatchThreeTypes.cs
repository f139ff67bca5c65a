/*
 * Static match-three helpers: a global model of per-level lists and flags, color assignment from
 * element type, balloon object creation and a cloud check on cells. InitMatchThreeLineModel
 * creates fresh lists and clears the flags. It must run before the add and remove helpers, which
 * do nothing while their list is still null. The state is static and shared by every caller, so
 * each new level needs another Init call to drop the previous level's entries. LoseLevelCount is
 * not touched by Init and keeps its value across levels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.Level.MatchThree;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using UnityEngine;

/// <summary>
/// Pairs a sprite with a BoxType for inspector lists. boxType defaults to BoxType.none.
/// </summary>
[Serializable]
public class SortingToolsList
{
    public Sprite sprite;
    public BoxType boxType = BoxType.none;
}

public static class MatchThreeLineModel
{
    public static bool IsAllGoalsComplete { get; set; }
    public static List<MatchThreeCell> AllFactorysOnField { get; set; }
    public static List<MatchThreeItem> AllBalloonsOnField { get; set; }
    public static List<MatchThreeCell> AllBalloonsFactoryOnField { get; set; }
    public static List<MatchThreeCell> TeleportingItems { get; set; }
    public static int LoseLevelCount;

    public static bool LastBombing;

    public static void InitMatchThreeLineModel()
    {
        IsAllGoalsComplete = false;
        AllFactorysOnField = new List<MatchThreeCell>();
        AllBalloonsOnField = new List<MatchThreeItem>();
        AllBalloonsFactoryOnField = new List<MatchThreeCell>();
        TeleportingItems = new List<MatchThreeCell>();
        LastBombing = false;
    }

    /// <summary>
    /// Duplicates are not filtered. Adding the same item twice stores it twice, and
    /// RemoveFromBalloonsOnField then removes only one occurrence per call.
    /// </summary>
    public static void AddToAllBalloonsOnField(MatchThreeItem matchThreeItem)
    {
        if (AllBalloonsOnField != null)
        {
            AllBalloonsOnField.Add(matchThreeItem);
        }
    }

    public static void RemoveFromBalloonsOnField(MatchThreeItem matchThreeItem)
    {
        if (AllBalloonsOnField != null)
        {
            AllBalloonsOnField.Remove(matchThreeItem);
        }
    }

    public static void AddToBalloonsFactory(MatchThreeCell matchThreeCell)
    {
        if (AllBalloonsFactoryOnField != null)
        {
            AllBalloonsFactoryOnField.Add(matchThreeCell);
        }
    }

    /// <summary>
    /// Chip and balloon types of one color map to the same MatchItemColor; for example, both
    /// M3_Chip_Red and M3_Balloon_Red set RED. Any other type leaves IsItemColor unchanged, and the
    /// truth test skips a null item.
    /// </summary>
    public static void SetCurrentItemColor(MatchThreeItem matchThreeItem)
    {
        if (matchThreeItem)
        {
            switch (matchThreeItem.CurrentMatchThreeType)
            {
                case MatchThreeElementType.M3_Chip_White:
                case MatchThreeElementType.M3_Balloon_White:
                    matchThreeItem.IsItemColor = MatchItemColor.WHITE;
                    break;
                case MatchThreeElementType.M3_Chip_Blue:
                case MatchThreeElementType.M3_Balloon_Blue:
                    matchThreeItem.IsItemColor = MatchItemColor.BLUE;
                    break;
                case MatchThreeElementType.M3_Chip_Red:
                case MatchThreeElementType.M3_Balloon_Red:
                    matchThreeItem.IsItemColor = MatchItemColor.RED;
                    break;
                case MatchThreeElementType.M3_Chip_Green:
                case MatchThreeElementType.M3_Balloon_Green:
                    matchThreeItem.IsItemColor = MatchItemColor.GREEN;
                    break;
                case MatchThreeElementType.M3_Chip_Purple:
                case MatchThreeElementType.M3_Balloon_Purple:
                    matchThreeItem.IsItemColor = MatchItemColor.PURPLE;
                    break;
                case MatchThreeElementType.M3_Chip_Yellow:
                case MatchThreeElementType.M3_Balloon_Yellow:
                    matchThreeItem.IsItemColor = MatchItemColor.YELLOW;
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Instantiates the idle balloon for tempType from BalloonsIdlePath plus the enum's integer
    /// value as text, attaches it to tempGo and records it on tempGo's current cell. Only the six
    /// balloon types choose a prefab, so tempType must be one of them, and tempGo must have a
    /// CurrentCell.
    /// </summary>
    public static void CreateBalloonsObject(MatchThreeElementType tempType, MatchThreeItem tempGo)
    {
        GameObject temp = null;

        switch (tempType)
        {
            case MatchThreeElementType.M3_Balloon_White:
                temp = ObjectCreator<GameObject>.CreateGameObject(ApplicationContainer.Instance.GlobalConst.BalloonsIdlePath + ((int)MatchThreeElementType.M3_Balloon_White).ToString());
                break;
            case MatchThreeElementType.M3_Balloon_Blue:
                temp = ObjectCreator<GameObject>.CreateGameObject(ApplicationContainer.Instance.GlobalConst.BalloonsIdlePath + ((int)MatchThreeElementType.M3_Balloon_Blue).ToString());
                break;
            case MatchThreeElementType.M3_Balloon_Red:
                temp = ObjectCreator<GameObject>.CreateGameObject(ApplicationContainer.Instance.GlobalConst.BalloonsIdlePath + ((int)MatchThreeElementType.M3_Balloon_Red).ToString());
                break;
            case MatchThreeElementType.M3_Balloon_Green:
                temp = ObjectCreator<GameObject>.CreateGameObject(ApplicationContainer.Instance.GlobalConst.BalloonsIdlePath + ((int)MatchThreeElementType.M3_Balloon_Green).ToString());
                break;
            case MatchThreeElementType.M3_Balloon_Purple:
                temp = ObjectCreator<GameObject>.CreateGameObject(ApplicationContainer.Instance.GlobalConst.BalloonsIdlePath + ((int)MatchThreeElementType.M3_Balloon_Purple).ToString());
                break;
            case MatchThreeElementType.M3_Balloon_Yellow:
                temp = ObjectCreator<GameObject>.CreateGameObject(ApplicationContainer.Instance.GlobalConst.BalloonsIdlePath + ((int)MatchThreeElementType.M3_Balloon_Yellow).ToString());
                break;
        }

        // Parenting comes first, and the position set after it is a world position. The balloon
        // therefore lands at the cell's position whatever the parent's transform is.
        temp.transform.parent = tempGo.transform;
        // The offset keeps the cell's x and y and moves the balloon 4 units toward negative z.
        temp.transform.position = tempGo.CurrentCell.transform.position + new Vector3(0f, 0f, -4f);
        temp.transform.localScale = new Vector3(1.3f, 1.2f, 1f);
        // Storing the object on the cell model lets code that holds the cell reach this balloon.
        tempGo.CurrentCell.CellModel.BalloonOnCell = temp.gameObject;
    }

    /// <summary>
    /// Returns true when at least one tile on ACell is M3_Clouds; for example, a cell holding a
    /// chip and a cloud tile gives true. ACell and its TilesOnCell must be non-null.
    /// </summary>
    public static bool CheckCellForClouds(MatchThreeCell ACell, MatchThreeCell BCell = null)
    {
        bool retVal = false;

        if (ACell.CellModel.TilesOnCell.Where(x => x.CurrentMatchThreeType == MatchThreeElementType.M3_Clouds).Count() > 0)
        {
            retVal = true;
        }

        return retVal;
    }
}
