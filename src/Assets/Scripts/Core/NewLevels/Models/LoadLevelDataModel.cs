/*
 * Holds the inputs for loading a level: its number and the list of non-consumable boosts to apply.
 */
using System.Collections.Generic;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.Core.NewLevels.Models
{
    public class LoadLevelDataModel
    {
        public int LevelNumber { get; set; }
        public List<NonConsumableLevelBoostType> NonConsumableLevelBoosts { get; set; }
    }
}
