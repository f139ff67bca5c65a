// Stand-in for the Unity engine (animation): there are no clips; play calls only record the state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<int, int> m_Integers = new Dictionary<int, int>();
        readonly HashSet<int> m_Triggers = new HashSet<int>();

        // the state last asked for by Play
        internal string m_State;

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name ?? "") hash = (hash ^ c) * 16777619;
                return hash;
            }
        }

        public void Play(string stateName) => m_State = stateName;
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => m_Triggers.Add(id);
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => m_Triggers.Remove(id);
        public void SetInteger(string name, int value) => m_Integers[StringToHash(name)] = value;
        public void SetInteger(int id, int value) => m_Integers[id] = value;

        public void Rebind()
        {
            m_Integers.Clear();
            m_Triggers.Clear();
            m_State = null;
        }

        public void StopPlayback() { }
    }

    public sealed class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }

        public bool Play()
        {
            isPlaying = false;   // no clips: nothing to play
            return false;
        }

        public void Stop() => isPlaying = false;
    }

    public sealed class AnimationClip : Object
    {
        public float length => 0f;
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = Array.Empty<Keyframe>();

        // linear between the keys; before the first and after the last key, the end values
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    return b.time > a.time ? Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time)) : b.value;
                }
            return keys[keys.Length - 1].value;
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
    }
}
