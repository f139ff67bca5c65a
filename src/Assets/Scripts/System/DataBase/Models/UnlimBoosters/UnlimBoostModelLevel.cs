/*
 * Adds a used flag and a count to the base booster model.
 */
using UnityEngine;

namespace Assets.Scripts.System.DataBase.Models.UnlimBoosters
{
    public class UnlimBoostModelLevel : UnlimBoostModel, IUnlimLevelBoostModel
    {
        public bool IsUsed { get; set; }

        public int Count { get; set; }
    }
}
