/*
 * Movement and hold states of a board item; all names share the Item_ prefix and values run 0–8.
 */
namespace Assets.Scripts.System.Application
{
    public enum ItemHoldType
    {
        Item_None = 0,
        Item_Stay = 1,
        Item_Move = 2,
        Item_Match = 3,
        Item_Hold_Visible = 4,
        Item_Hold_Not_Visible = 5,
        Item_Can_Move_Down = 6,
        Item_Can_Move_Diagonal = 7,
        Item_Can_Move_Free = 8,
    }
}
