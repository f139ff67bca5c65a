/*
 * Runtime data for the level preview window: original and current level models, which callers may
 * replace, plus the level number, preselected boosters, a bonus index and a settable cup-level
 * flag.
 */
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;

namespace Assets.Scripts.UI.Window.LevelPreviewWindow.RuntimeData
{
    public interface ILevelPreviewWindowRuntimeData: IDataModel
    {
        LevelModel OriginalLevelModel { get; set; }
        LevelModel CurrentLevelModel { get; set; }
        int LevelNumber { get; }
        List<NonConsumableLevelBoostType> PreSelectedBoosters { get; }
        int BonusIndex { get; }
        bool IsCupLevel { get; set; }
    }
}
