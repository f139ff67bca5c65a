/*
 * The two bar sides. LeftSide is 0 and is the default value.
 */
namespace Scripts.System.Tools.MapEventsPriority.Internal.Data
{
    public enum MapEventPositionType
    { 
        LeftSide,
        RightSide
    }
}
