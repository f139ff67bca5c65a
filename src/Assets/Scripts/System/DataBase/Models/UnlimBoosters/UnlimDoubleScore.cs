/*
 * Pre-level booster model whose name is a fixed literal, not the class name. It counts as opened
 * once the TUTORIAL_KEY_DOUBLESCORE key exists in the game state.
 */
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.DataBase.Models.UnlimBoosters
{
    public class UnlimDoubleScore : UnlimBoostModelPreLevel, IUnlimDoubleScore
    {
        public override string NameUnlimBoost => "UnlimeDoubleScor";

        public override bool IsOpened => Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_DOUBLESCORE);
    }
}
