/*
 * Holds a list of level items that starts empty rather than null.
 */
using Assets.Scripts.Core.NewLevels.Items;
using System.Collections.Generic;

namespace Assets.Scripts.Core.NewLevels.Models
{
    public class DrugItemsDatModel
    {
        public List<LevelItem> LevelItems { get; set; } = new List<LevelItem>();
    }


}
