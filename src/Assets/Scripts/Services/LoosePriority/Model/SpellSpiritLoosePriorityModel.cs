/*
 * Always inactive, so the hub skips its availability check and it is never added to the list.
 */
using Assets.Scripts.Services.LoosePriority.Model.Base;
using Assets.Scripts.System.DataBase.Models.Level;

namespace Assets.Scripts.Services.LoosePriority.Model
{
    public class SpellSpiritLoosePriorityModel : LoosePriorityBaseModel
    {
        public override void CheckActivity()
        {
            IsActive = false;
        }

        public override void CheckAvailability(LevelModel levelModel)
        {
            
        }
    }
}
