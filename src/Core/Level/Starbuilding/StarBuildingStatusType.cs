/*
 * Star building status. None is 0 and is therefore the enum's default value.
 */
namespace Core.Level.Starbuilding
{
    public enum StarBuildingStatusType
    {
        None = 0,
        Building = 1,
    }
}
