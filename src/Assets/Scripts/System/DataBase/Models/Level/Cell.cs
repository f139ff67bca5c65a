/*
 * Board cell record: row and column, role flags, the elements it holds, and a generator pattern
 * and icon.
 */
using System.Collections.Generic;

namespace Assets.Scripts.System.DataBase.Models.Level
{
	public class Cell
	{
		public bool isFactory;
		public int row;
		public int col;
		public bool isAnchorGetter;
		public List<ElementInCell> items = new List<ElementInCell>();
		public List<int> generatorPatern;
		public string generatorIcon = string.Empty;
		public bool isBalloonGenerator;
	}
}
