/*
 * Mutable state shared between whoever opens the booster window and its mediator. LandingType
 * selects the controller the mediator builds. The preselected index list starts empty instead of
 * null, so it can be read or added to right away.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.DataBase.Models.Level;

namespace Assets.Scripts.UI.Window.PurchaseBoostWindow.RuntimeData
{
    public class PurchaseBoostRuntimeData : IPurchaseBoostRuntimeData
    {
        public List<int> PreSelectedBoostersIndex { get; set; } = new List<int>();
        public BoosterLandingType LandingType { get; set; }
        public int BoosterIndex { get; set; }
        public int LevelNumber { get; set; }
        public LevelModel LevelModel { get; set; }
        public LevelDataModel LevelDataModel { get; set; }
    }
}
