using Assets.Scripts.Core.NewLevels.Items;
using System.Collections.Generic;
namespace Assets.Scripts.Core.NewLevels.Models
{

    /// <summary>
    /// Holds level items, bot items and memory cards. The constructor gives each of the three lists
    /// a new empty list, so none of them starts null.
    /// </summary>
    public class MatchItemsDataModel
    {
        public List<LevelItem> LevelItems { get; set; }
        public List<LevelItem> LevelItemBot { get; set; }
        public List<MemoriesCard> LevelCards { get; set; }

        public MatchItemsDataModel()
        {
            LevelItems = new List<LevelItem>();
            LevelItemBot = new List<LevelItem>();
            LevelCards = new List<MemoriesCard>();
        }
    }
}
