/*
 * Level booster model named after its class; its IsOpened is the base settable property.
 */
namespace Assets.Scripts.System.DataBase.Models.UnlimBoosters
{
    public class UnlimHint : UnlimBoostModelLevel, IUnlimHint
    {
        public override string NameUnlimBoost => nameof(UnlimHint);
    }
}
