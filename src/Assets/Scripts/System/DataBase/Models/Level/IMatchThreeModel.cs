/*
 * Match-three level data: attributes, tasks, factory settings, cell lists keyed by an integer, and
 * a list of field sizes as Vector2.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.System.DataBase.Models.Level
{
    public interface IMatchThreeModel
    {
        Atributes Atributes { get; }
        List<Task> Tasks { get; }
        List<FactorySeting> FactorySetinngs { get; }
        Dictionary<int, List<Cell>> Fields { get; }
        List<Vector2> SizeFields { get; }
    }
}
