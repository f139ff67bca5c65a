/*
 * Factory setting pairing an element with a coefficient and a count.
 */
namespace Assets.Scripts.System.DataBase.Models.Level
{
	public class FactorySeting
	{
		public int element;
		public int coeficient;
		public int count;
	}
}
