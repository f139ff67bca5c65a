/*
 * Holds an endless run's state as three read-write properties: its list of level models, the
 * current index into it, and the level number shown.
 */
using System.Collections.Generic;
using Assets.Scripts.System.DataBase.Models.Level;

namespace Assets.Scripts.Core.EndlessLevels.Models
{
    public interface IEndlessLevelsModels
    {
        List<LevelModel> CupsEventLevels { get; set; }
        int CurrentLevelIndexValue { get; set; }
        int CurrentLevelNumberVisible { get; set; }
    }
}
