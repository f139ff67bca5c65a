/*
 * Holds two lists of level items, ActiveItems and ActiveItemBot, which the constructor creates
 * empty so neither starts out null.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.NewLevels.Items;
// ReSharper disable IdentifierTypo
namespace Assets.Scripts.Core.NewLevels.Models
{
	public class ActiveItemDataModel
	{
		public List<LevelItem> ActiveItems { get; set; }
        public List<LevelItem> ActiveItemBot { get; set; }

        public ActiveItemDataModel()
        {
            ActiveItems = new List<LevelItem>();
            ActiveItemBot = new List<LevelItem>();
        }
	}
}
