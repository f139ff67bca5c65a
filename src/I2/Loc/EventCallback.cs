/*
 * Serializable callback naming a target behaviour and a method. Execute sends that method name to
 * the target's GameObject only in play mode, passing the sender and ignoring receivers that lack
 * the method.
 */
using System;
using UnityEngine;

namespace I2.Loc
{
    [Serializable]
    public class EventCallback
    {
        public MonoBehaviour Target;
        public string MethodName = string.Empty;

        public void Execute(UnityEngine.Object Sender = null)
        {
            if (HasCallback() && Application.isPlaying)
                Target.gameObject.SendMessage(MethodName, Sender, SendMessageOptions.DontRequireReceiver);
        }

        public bool HasCallback()
        {
            return Target != null && !string.IsNullOrEmpty(MethodName);
        }
    }
}
