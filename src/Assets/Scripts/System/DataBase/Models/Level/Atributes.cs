/*
 * Mutable level counters for moves, score, anchors and balloons, all starting at 0.
 */
namespace Assets.Scripts.System.DataBase.Models.Level
{
	public class Atributes
	{
		public int moves;
		public int score = 0;
		public int AnchorsOnMoment;
		public int BalloonsOnField;
	}
}
