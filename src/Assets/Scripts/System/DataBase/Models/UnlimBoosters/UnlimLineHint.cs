/*
 * Level booster model named after its class; its IsOpened is the base settable property.
 */
namespace Assets.Scripts.System.DataBase.Models.UnlimBoosters
{
    public class UnlimLineHint : UnlimBoostModelLevel, IUnlimLineHint
    {
        public override string NameUnlimBoost => nameof(UnlimLineHint);
    }
}
