/*
 * Pops up a message frame, holds it for a given time, then shrinks it away and runs a callback.
 * Initialize stores the lifetime and text, then starts the coroutine. The coroutine waits, plays a
 * sound, scales the frame in to 0.7, waits the lifetime, scales it back to zero and then calls
 * onFinish.
 */
using System;
using System.Collections;
using Assets.Scripts.System.Application;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Tools
{
    public class MatchThreeMessageFrame : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI m_message;
        
        private float m_time;

        public void Initialize(string message, Action onFinish, float lifeTime)
        {
            m_time = lifeTime;
            m_message.text = message;
            StartCoroutine(ShowMessageFrame(onFinish));
        }

        private IEnumerator ShowMessageFrame(Action onFinish)
        {
            yield return new WaitForSeconds(0.5f);
            ApplicationContainer.Instance.AudioController.PlaySound("m3/level_finish_1");
            StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.SinusScale(transform, Vector3.zero, new Vector2(0.7f, 0.7f), 0.5f, null));
            // The 0.5 s scale-in runs alongside this wait, so the frame is fully shown for about
            // lifeTime minus 0.5 s.
            yield return new WaitForSeconds(m_time);
            StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.SinusScale(transform, new Vector2(0.7f, 0.7f), Vector2.zero, 0.5f, null));
            // Waiting 0.6 s, a little longer than the 0.5 s shrink, lets the shrink finish before
            // the callback runs.
            yield return new WaitForSeconds(0.6f);
            if (onFinish != null)
            {
                onFinish();
            }
        }
    }
}
