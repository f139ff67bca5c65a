/*
 * Element in a cell with extra moves, a two-entry portal link, collectible parts and generator
 * data, all created non-null.
 */
using System.Collections.Generic;

namespace Assets.Scripts.System.DataBase.Models.Level
{
	public class ElementInCell
	{
		public int elementIndex;
		public int addMoveCount;

		public int[] portalConnect = new int[2];

		public List<CollectingObject> collectingObject = new List<CollectingObject>();
		
		public string generatorIcon = string.Empty;
		public List<int> generatorPatern = new List<int>();
	}
}
