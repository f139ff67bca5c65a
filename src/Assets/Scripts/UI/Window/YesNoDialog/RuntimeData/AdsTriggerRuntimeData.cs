/*
 * Holds what the ads-trigger dialog needs: its localized message, the trigger type that picks the
 * reward, and the level and bonus index used to reopen the preview.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;

namespace Assets.Scripts.UI.Window.YesNoDialog.RuntimeData
{
    public class AdsTriggerRuntimeData : IAdsTriggerRuntimeData
    {
        public LevelModel LevelModel { get; set; }

        public int BonusIndex { get; set; }

        public MotivationTriggerType CurrentTriggerType { get; set; }

        public string LocalizedMessageText { get; set; }
    }
}
