/*
 * Holds one settable level model as runtime data for the level help window.
 */
using Assets.Scripts.System.DataBase.Models.Level;

namespace Assets.Scripts.UI.Window.LevelHelpWindow.RuntimeData
{
    public class LevelHelpRuntimeData
    {
        public LevelModel LevelModel { get; set; }
    }
}
