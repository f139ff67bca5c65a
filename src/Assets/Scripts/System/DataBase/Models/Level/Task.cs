/*
 * Level task pairing an element index with a required count.
 */
namespace Assets.Scripts.System.DataBase.Models.Level
{
	public class Task
	{
		public int element;
		public int count;
	}
}
