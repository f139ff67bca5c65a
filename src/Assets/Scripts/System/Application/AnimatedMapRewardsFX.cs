/*
 * Selects which reward effect plays: crystal, energy or booster effect.
 */
namespace Assets.Scripts.System.Application
{
    public enum AnimatedMapRewardsFX
    {
        CrystalFX = 0,
        EnergyFX = 1,
        BoostersFX = 2
    }
}
