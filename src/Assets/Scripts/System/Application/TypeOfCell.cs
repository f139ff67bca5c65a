/*
 * Board cell states; Cell_None is -1, so zero means Cell_Absent, and declaration order differs
 * from value order, e.g. Cell_Factory 3 is listed before Cell_Emty 1.
 */
namespace Assets.Scripts.System.Application
{
    public enum TypeOfCell
    {
        Cell_None = -1,
        Cell_Absent = 0,
        Cell_Factory = 3,
        Cell_Emty = 1,
        Cell_Full = 4,
        Cell_In_Action = 2,
        Cell_Virtual_Hold = 5,
        Cell_Virtual_Hold_Matching = 6,
        Cell_Ore = 7,
        Cell_In_Wind = 8,
        Cell_With_Fog = 9,
        Cell_With_Fog_In_Zone = 10,
        Cell_Block_Item = 11,
        Cell_Virtual = 12,
        Cell_Virtual_Color = 13,
    }
}
