/*
 * Matches the signatures of MonoBehaviour's coroutine methods, so a MonoBehaviour subclass can
 * implement it directly.
 */
using System.Collections;
using UnityEngine;

namespace System.Tools.CoroutineHandler
{
    public interface ICoroutineRunner
    {
        Coroutine StartCoroutine(IEnumerator coroutine);
        void StopCoroutine(IEnumerator coroutine);
        void StopAllCoroutines();
    }
}
