// Stand-in for the Unity engine (animation): there are no clips; play calls record the state, and an animator raises the animation events that the host gives its states.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<int, int> m_Integers = new Dictionary<int, int>();
        readonly HashSet<int> m_Triggers = new HashSet<int>();

        // the state last asked for by Play
        internal string m_State;

        // the animation events of the controller's clips (art, not in the repository; the host's tables give them), by state: each
        // calls a method on the animator's object at its time into the state; the state asked for by Play, the state that plays
        // and its time
        [NonSerialized] readonly Dictionary<int, List<(float time, string method)>> m_ClipEvents = new Dictionary<int, List<(float, string)>>();
        [NonSerialized] int? m_Asked;
        [NonSerialized] List<(float time, string method)> m_Playing;
        [NonSerialized] float m_PlayTime;
        [NonSerialized] bool m_Hooked;

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name ?? "") hash = (hash ^ c) * 16777619;
                return hash;
            }
        }

        public void Play(string stateName)
        {
            m_State = stateName;
            m_Asked = StringToHash(stateName);
            Hook();
        }

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));

        public void SetTrigger(int id)
        {
            m_Triggers.Add(id);
            Hook();
        }

        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => m_Triggers.Remove(id);
        public void SetInteger(string name, int value) => m_Integers[StringToHash(name)] = value;
        public void SetInteger(int id, int value) => m_Integers[id] = value;

        public void Rebind()
        {
            m_Integers.Clear();
            m_Triggers.Clear();
            m_State = null;
            m_Asked = null;
            m_Playing = null;
        }

        public void StopPlayback() { }

        /// <summary>The stand-in's (the host gives what the clips hold): the clip of the state of that name raises an animation
        /// event at that time (seconds into the state), which calls the method of that name on the animator's object. Play, or a
        /// trigger of the state's name, starts the state.</summary>
        public void AddClipEvent(string state, string method, float time)
        {
            int hash = StringToHash(state);
            if (!m_ClipEvents.TryGetValue(hash, out var events))
                m_ClipEvents[hash] = events = new List<(float, string)>();
            events.Add((time, method));
            events.Sort((a, b) => a.time.CompareTo(b.time));
            Hook();
        }

        void Hook()
        {
            if (m_Hooked || m_ClipEvents.Count == 0) return;
            m_Hooked = true;
            EngineLoop.BeforeUpdate += Step;
        }

        // each frame: a disabled animator, or one on an inactive object, does not play (enabled again, it starts over from its
        // default state); else Play or a trigger starts a state that has events, and the state that plays raises the events whose
        // time it passes
        void Step()
        {
            if (this == null || !isActiveAndEnabled)
            {
                m_Playing = null;
                if (this == null) Unhook();
                return;
            }
            int? start = m_Asked is int asked && m_ClipEvents.ContainsKey(asked) ? asked : m_Triggers.Where(m_ClipEvents.ContainsKey).Cast<int?>().FirstOrDefault();
            if (start is int state)
            {
                if (state == m_Asked) m_Asked = null;
                else m_Triggers.Remove(state);
                m_Playing = m_ClipEvents[state];
                m_PlayTime = 0f;
            }
            if (m_Playing == null)
            {
                if (m_Asked == null && !m_Triggers.Any(m_ClipEvents.ContainsKey)) Unhook();
                return;
            }
            var playing = m_Playing;
            float previous = m_PlayTime;
            m_PlayTime += Time.deltaTime;
            foreach (var (time, method) in playing.ToArray())
                if (time > previous && time <= m_PlayTime && m_Playing == playing && this != null)
                    gameObject.SendMessage(method, null, SendMessageOptions.RequireReceiver);
            if (m_Playing == playing && m_PlayTime >= playing[playing.Count - 1].time)
                m_Playing = null;   // past its last event: the clip holds its end
        }

        void Unhook()
        {
            if (!m_Hooked) return;
            m_Hooked = false;
            EngineLoop.BeforeUpdate -= Step;
        }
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
