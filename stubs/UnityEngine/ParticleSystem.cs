// Stand-in for the Unity engine (UnityEngine.ParticleSystem): Play/Stop keep the state; nothing is emitted or drawn.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        bool m_Playing;
        float m_RateOverTimeMultiplier = 1f;

        public struct EmissionModule
        {
            readonly ParticleSystem m_System;
            internal EmissionModule(ParticleSystem system) { m_System = system; }

            public float rateOverTimeMultiplier
            {
                get => m_System.m_RateOverTimeMultiplier;
                set => m_System.m_RateOverTimeMultiplier = value;
            }
        }

        public EmissionModule emission => new EmissionModule(this);

        /// <summary>
        /// Here isPlaying is only the flag that Play and Stop set; in Unity it also turns false
        /// once a non-looping system has finished.
        /// </summary>
        public bool isPlaying => m_Playing;

        public void Play() => Play(true);

        public void Play(bool withChildren)
        {
            m_Playing = true;
            if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.m_Playing = true;
        }

        public void Stop() => Stop(true);

        public void Stop(bool withChildren)
        {
            m_Playing = false;
            if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.m_Playing = false;
        }
    }
}
