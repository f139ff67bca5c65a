/*
 * Animates one belt segment from a serialized list by lifting it two units up at once and then
 * moving it back down to where it started over the given duration. The motion runs as a coroutine
 * from the shared transform-animation utility.
 */
using Assets.Scripts.System.Application;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Core.Level.Stack
{
    class ConveyorBeltAnimator : MonoBehaviour
    {
        [SerializeField]
        List<Transform> m_beltList;

        public void MoveBelt(int index, float duration = 0.3f)
        {
            // The jump is instant, so the coroutine starts from the raised spot and ends two units
            // lower, at the original position. An index outside m_beltList throws.
            m_beltList[index].transform.localPosition = m_beltList[index].transform.localPosition + Vector3.up * 2;

            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.SinusMove(m_beltList[index].transform,
                                                                                         m_beltList[index].transform.localPosition,
                                                                                         m_beltList[index].transform.localPosition + Vector3.down * 2,
                                                                                         duration));
        }
    }
}
