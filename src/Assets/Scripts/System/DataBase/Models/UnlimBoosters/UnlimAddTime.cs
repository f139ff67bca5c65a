/*
 * Pre-level booster model named after its class. It counts as opened once the TUTORIAL_KEY_ADDTIME
 * key exists in the game state.
 */
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.System.DataBase.Models.UnlimBoosters
{
    public class UnlimAddTime : UnlimBoostModelPreLevel, IUnlimAddTime
    {
        public override string NameUnlimBoost => nameof(UnlimAddTime);

        public override bool IsOpened => Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_ADDTIME);
    }
}
