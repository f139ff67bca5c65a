/*
 * Pre-level booster model named after its class. It counts as opened once the
 * TUTORIAL_KEY_TRIPPLEWILD key exists in the game state.
 */
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.DataBase.Models.UnlimBoosters
{
    public class UnlimWildCard : UnlimBoostModelPreLevel, IUnlimWildCard
    {
        public override string NameUnlimBoost => nameof(UnlimWildCard);
        public override bool IsOpened => Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_TRIPPLEWILD);
    }
}
