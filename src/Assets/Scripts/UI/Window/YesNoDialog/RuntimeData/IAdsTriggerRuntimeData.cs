/*
 * Ads trigger data: the level model, a bonus index, the motivation trigger type, and a message
 * string named LocalizedMessageText.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;

namespace Assets.Scripts.UI.Window.YesNoDialog.RuntimeData
{
    public interface IAdsTriggerRuntimeData : IDataModel
    {
        LevelModel LevelModel { get; }
        int BonusIndex { get; }
        MotivationTriggerType CurrentTriggerType { get; }
        string LocalizedMessageText { get; }
    }
}
