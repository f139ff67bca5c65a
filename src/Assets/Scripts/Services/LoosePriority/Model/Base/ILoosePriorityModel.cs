using Assets.Scripts.System.DataBase.Models.Level;

namespace Assets.Scripts.Services.LoosePriority.Model.Base
{
    /// <summary>
    /// One lose-screen entry: its priority from the XML, whether its event runs, and whether it
    /// can be shown after the given level.
    /// </summary>
    public interface ILoosePriorityModel
    {
        int LoosePriorityIndex { get; }
        bool IsActive { get; }
        bool CanBeDisplayed { get; }
        bool IsAlreadyDisplayed { get; }

        void MarkModelAsDisplayed();
        void ResetModel();
        void SetPriorityIndex(int losePriorityIndex);
        void CheckActivity();
        void CheckAvailability(LevelModel levelModel);
    }
}
