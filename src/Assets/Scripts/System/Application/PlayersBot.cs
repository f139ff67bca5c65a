/*
 * Ten bot slots numbered 1–10; no member is 0, so a default value has no name.
 */
namespace Assets.Scripts.System.Application
{
    public enum PlayersBot
    {
        player_1 = 1,
        player_2 = 2,
        player_3 = 3,
        player_4 = 4,
        player_5 = 5,
        player_6 = 6,
        player_7 = 7,
        player_8 = 8,
        player_9 = 9,
        player_10 = 10
    }
}
