/*
 * Energy bottle sizes; the ordinal values 0–3 differ from the amounts in the names.
 */
namespace Assets.Scripts.System.Application
{
    public enum EnergyBotleType
    {
        Energy12 = 0,
        Energy36 = 1,
        Energy60 = 2,
        Energy100 = 3
    }
}
