using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.System.DataBase.Tools;

/// <summary>
/// Static access to the database of the running application, for files that take it in with
/// `using static DataBase;`. The game state keys are those of GlobalConst.
/// It sits in the global namespace because callers name it in file-level `using static` lines.
/// </summary>
public static class DataBase
{
    public static IGameState GameState => Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState;

    public static LevelDataController LevelDataController => Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController;

    public static GlobalConst GameStateKeys => Singleton<ApplicationContainer>.Instance.GlobalConst;
}
