/*
 * Carries a list of integer indexes, a BoosterLandingType, an integer index, a level number, a
 * LevelModel and a LevelDataModel, all settable, with no callback.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.DataBase.Models.Level;

namespace Assets.Scripts.UI.Window.PurchaseBoostWindow.RuntimeData
{
    public interface IPurchaseBoostRuntimeData : IDataModel
    {
        List<int> PreSelectedBoostersIndex { get; set; }
        BoosterLandingType LandingType { get; set; }
        int BoosterIndex { get; set; }
        int LevelNumber { get; set; }
        LevelModel LevelModel { get; set; }
        LevelDataModel LevelDataModel { get; set; }
    }
}
