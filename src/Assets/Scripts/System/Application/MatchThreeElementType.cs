/*
 * Codes for every match-three board element: cells, chips, bombs, blockers, portals, generators
 * and balloons. Values are explicit and grouped in numeric bands rather than declared in numeric
 * order.
 */
namespace Assets.Scripts.System.Application
{
    public enum MatchThreeElementType
    {
        /// <summary>
        /// M3_None is -1, so a zero-initialized value reads as M3_Absent_Cell, not M3_None.
        /// </summary>
        M3_None  = -1,
        M3_Absent_Cell = 0,
        M3_Emty_Cell = 1,
        M3_Cell = 2,
        M3_Factory = 3,
        M3_Emty_Item = 4,

        M3_Ramdom_Chip = 100,
        /// <summary>
        /// Each chip code is 100 plus the MatchItemColor of the same name, e.g. M3_Chip_Red 103 and
        /// RED 3; M3_Chip_Orange at 107 has no such color.
        /// </summary>
        M3_Chip_White = 101,
        M3_Chip_Blue = 102,
        M3_Chip_Red = 103,
        M3_Chip_Green = 104,
        M3_Chip_Purple = 105,
        M3_Chip_Yellow = 106,

        M3_Anchor = 200,


        M3_Anchor_Getter = 601,

        M3_Bomb_1 = 154,
        M3_Bomb_2 = 155,
        M3_Bomb_3 = 156,
        M3_Bomb_4 = 157,
        M3_Rainbow = 158,
        M3_Freak = 208,

        M3_Box_1 = 305,
        M3_Box_2 = 306,
        M3_Box_3 = 307,

        M3_Rock_Ore_1 = 313,
        M3_Rock_Ore_2 = 312,
        M3_Rock_Ore_3 = 25,
        M3_Bear = 26,

        M3_Ice_1 = 310,
        M3_Ice_2 = 311,

        M3_Chain_1 = 303,
        M3_Chain_2 = 304,

        M3_Grass_1 = 351,
        M3_Grass_2 = 352,
        M3_Grass_3 = 33,

        M3_Clouds = 350,
        M3_Slim = 353,

        M3_Darkness = 309,

        M3_Gnome = 400,

        M3_Emty_Tile = 38,

        M3_Box_4 = 308,

        M3_Main_Feather = 40,
        M3_Ore_Icon = 41,

        M3_Portal_IN = 500,
        M3_Portal_OUT = 501,

        M3_Carton_Box_1 = 300,
        M3_Carton_Box_2 = 301,
        M3_Carton_Box_3 = 302,

        M3_ItemAddMove = 207,

        M3_Generator = 550,

        /// <summary>
        /// Balloons follow the same rule from 200: M3_Balloon_Red 203 pairs with RED 3, while
        /// M3_Anchor takes 200 itself.
        /// </summary>
        M3_Balloon_White = 201,
        M3_Balloon_Blue = 202,
        M3_Balloon_Red = 203,
        M3_Balloon_Green = 204,
        M3_Balloon_Purple = 205,
        M3_Balloon_Yellow = 206,
        M3_Balloon_Target = 210,

        M3_Balloon_Generator = 602,

        M3_Chip_Orange = 107
    }
}
