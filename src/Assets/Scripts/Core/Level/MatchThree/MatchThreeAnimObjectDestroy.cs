/*
 * Component whose only method destroys the GameObject it is attached to.
 */
using UnityEngine;

namespace Assets.Scripts.Core.Level.MatchThree
{
	public class MatchThreeAnimObjectDestroy : MonoBehaviour
	{
	    public void DestoryGo()
	    {
	        Destroy(gameObject);
	    }
	}
}
