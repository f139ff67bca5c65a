using System.Collections.Generic;
using Assets.Scripts.Services.LoosePriority.Data.Types;
using Assets.Scripts.System.DataBase.Models.Level;

namespace Assets.Scripts.Services.LoosePriority.Hub
{
    /// <summary>
    /// The ordered list of events offered when a level is lost.
    /// </summary>
    public interface ILoosePriorityHub
    {
        List<LoosePriorityType> CurrentPriorityList { get; }

        void GenerateNewPriorityList(LevelModel levelModel);
        bool HasAnyAvailableElements();
        int AvailableElementsCount();
    }
}
