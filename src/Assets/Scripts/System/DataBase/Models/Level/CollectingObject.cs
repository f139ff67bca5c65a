/*
 * Part of a collectible object: object and part indices, size in rows and columns, rotation and a
 * scene GameObject.
 */
using UnityEngine;

namespace Assets.Scripts.System.DataBase.Models.Level
{
	public class CollectingObject
	{
		public int objectCollectingIndex;
		public int partCollectingIndex;
		public int objectColumnsCount;
		public int objectRowsCount;
		public int objectRotation;
		public GameObject colectingGameObject;
	}
}
