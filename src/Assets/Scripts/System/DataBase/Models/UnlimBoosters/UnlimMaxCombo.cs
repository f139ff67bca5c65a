/*
 * Pre-level booster model named after its class; its IsOpened is the base settable property.
 */
namespace Assets.Scripts.System.DataBase.Models.UnlimBoosters
{
    public class UnlimMaxCombo : UnlimBoostModelPreLevel, IUnlimMaxCombo
    {
        public override string NameUnlimBoost => nameof(UnlimMaxCombo);
    }
}
