/*
 * Plain shared state for the lose-level ad placement flow: five public flags, one per applied
 * bonus kind, plus the level data model, all writable by any holder.
 */
using Assets.Scripts.Core.NewLevels.Models;
using Zenject;

namespace Assets.Scripts.UI.Window.LoseLevelAdPlacement.RuntimeData
{
    public class LoseLevelAdPlacementRuntimeData : IDataModel
    {
        public bool HasAppliedTime;
        public bool HasAppliedExtraMatches;
        public bool HasAppliedWildCard;
        public bool HasAppliedLineHint;
        public bool HasAppliedTimeFreeze;
        
        public LevelDataModel LevelDataModel;
    }
}
