/*
 * Loaded scene kinds; None is 4, so the zero default is Map.
 */
namespace Assets.Scripts.System.Application
{
    public enum SceneLoaded
    {
        Map = 0,
        Game = 1,
        Pazle = 2,
        StarBuilding = 3,
        None = 4,
    }
}
