/*
 * Music tracks by screen or mode; the three ho_play tracks take values 2–4.
 */
namespace Assets.Scripts.System.Application
{
    public enum MusicTrackList
    {
        main_menu = 0,
        map = 1,
        ho_play_1 = 2,
        ho_play_2 = 3,
        ho_play_3 = 4,
        boss_battle = 5,
        sb_1 = 6,
        sb_2 = 7,
        puzzle_window = 8,
        story_window = 9
    }
}
