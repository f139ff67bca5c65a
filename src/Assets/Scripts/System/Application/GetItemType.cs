/*
 * Item category to grant: boost, crystal or energy.
 */
namespace Assets.Scripts.System.Application
{
    public enum GetItemType
    {
        Boost = 0,
        Crystal = 1,
        Energy = 2,
    }
}
