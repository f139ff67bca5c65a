/*
 * Exposes Unity coroutine control through ICoroutineRunner, so code without a MonoBehaviour can
 * run coroutines on this component's GameObject.
 */
using UnityEngine;

namespace System.Tools.CoroutineHandler
{
    public class CoroutineRunner : MonoBehaviour, ICoroutineRunner
    {
        /// <summary>
        /// Inside an explicit interface implementation, this call binds to
        /// MonoBehaviour.StartCoroutine rather than back to itself.
        /// </summary>
        Coroutine ICoroutineRunner.StartCoroutine(System.Collections.IEnumerator coroutine)
        {
            return StartCoroutine(coroutine);
        }

        void ICoroutineRunner.StopCoroutine(System.Collections.IEnumerator coroutine)
        {
            StopCoroutine(coroutine);
        }

        void ICoroutineRunner.StopAllCoroutines()
        {
            StopAllCoroutines();
        }
    }
}
