/*
 * Shared state for every priority model. Subclasses set IsActive and CanBeDisplayed in their
 * checks, while the hub marks picked models and resets them before each generation. ResetModel
 * clears both display flags but keeps IsActive and the priority index, so an index set through
 * SetPriorityIndex survives every regeneration.
 */
using Assets.Scripts.System.DataBase.Models.Level;

namespace Assets.Scripts.Services.LoosePriority.Model.Base
{
    public abstract class LoosePriorityBaseModel : ILoosePriorityModel
    {
        public int LoosePriorityIndex { get; private set; }
        public bool IsActive { get; protected set; }
        public bool CanBeDisplayed { get; protected set; }
        public bool IsAlreadyDisplayed { get; private set; }
        
        public void MarkModelAsDisplayed()
        {
            IsAlreadyDisplayed = true;
        }

        public void ResetModel()
        {
            CanBeDisplayed = false;
            IsAlreadyDisplayed = false;
        }

        public void SetPriorityIndex(int losePriorityIndex)
        {
            LoosePriorityIndex = losePriorityIndex;
        }
        
        public abstract void CheckActivity();
        public abstract void CheckAvailability(LevelModel levelModel);
    }
}
