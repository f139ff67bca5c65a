/*
 * Returns a rotation around Z only, a whole number of degrees from 0 to 359.
 */
using UnityEngine;
using Zenject;

namespace Assets.Scripts.Core.NewLevels.GameLogicTools
{
    public class RandomRotateItemService
    {
        public RandomRotateItemService()
        {
        }

        public Vector3 RandomRotate()
        {
            int grad = Random.Range(0, 360);
            return new Vector3(0f, 0f, grad);
        }
    }
}
