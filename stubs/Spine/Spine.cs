// Stand-in for the Spine runtime (namespace Spine): skeletons without data that draw nothing; track entries run their durations on the frame loop and raise the user events that were looked up.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    /// <summary>An animation: a name and a length in seconds. Without skeleton data it has no timelines.</summary>
    public class Animation
    {
        /// <summary>The length given to an animation whose data is not present (the skeleton files are art).</summary>
        public const float NoDataDuration = 1f;

        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; }
        public float Duration { get; set; }
        public override string ToString() => Name;
    }

    public class EventData
    {
        public EventData(string name) { Name = name; }
        public string Name { get; }
        public override string ToString() => Name;
    }

    /// <summary>A user event keyed in an animation's timeline.</summary>
    public class Event
    {
        public Event(float time, EventData data)
        {
            Time = time;
            Data = data ?? throw new ArgumentNullException(nameof(data));
        }

        public EventData Data { get; }
        public float Time { get; }
        public override string ToString() => Data.Name;
    }

    public class Skin
    {
        public Skin(string name) { Name = name; }
        public string Name { get; }
        public override string ToString() => Name;
    }

    /// <summary>
    /// The setup data of a skeleton. None ships (it is art), so every animation, skin or user event
    /// that is asked for by name exists; the animations hold no keys but a key for each of those
    /// events, spread evenly over their length in the order the events were looked up.
    /// </summary>
    public class SkeletonData
    {
        private readonly Dictionary<string, Animation> m_animations = new Dictionary<string, Animation>();
        private readonly Dictionary<string, Skin> m_skins = new Dictionary<string, Skin>();
        private readonly List<EventData> m_events = new List<EventData>();

        /// <summary>The user events, in the order they were looked up.</summary>
        public IReadOnlyList<EventData> Events => m_events;

        public Animation FindAnimation(string animationName)
        {
            if (animationName == null) throw new ArgumentNullException(nameof(animationName));
            if (!m_animations.TryGetValue(animationName, out var animation))
                m_animations[animationName] = animation = new Animation(animationName, Animation.NoDataDuration);
            return animation;
        }

        public Skin FindSkin(string skinName)
        {
            if (skinName == null) throw new ArgumentNullException(nameof(skinName));
            if (!m_skins.TryGetValue(skinName, out var skin))
                m_skins[skinName] = skin = new Skin(skinName);
            return skin;
        }

        public EventData FindEvent(string eventDataName)
        {
            if (eventDataName == null) throw new ArgumentNullException(nameof(eventDataName));
            EventData data = m_events.Find(e => e.Name == eventDataName);
            if (data == null) m_events.Add(data = new EventData(eventDataName));
            return data;
        }
    }

    public class Skeleton
    {
        public Skeleton(SkeletonData data)
        {
            Data = data ?? throw new ArgumentNullException(nameof(data));
        }

        public SkeletonData Data { get; }
        public Skin Skin { get; private set; }

        public void SetSkin(string skinName) => SetSkin(Data.FindSkin(skinName));

        public void SetSkin(Skin newSkin) => Skin = newSkin;

        /// <summary>The skeleton has no bones or slots without its data, so the setup pose is already held.</summary>
        public void SetSlotsToSetupPose() { }
    }

    /// <summary>An animation placed on a track of an AnimationState.</summary>
    public class TrackEntry
    {
        internal bool m_started, m_completed;
        internal double m_time;

        internal TrackEntry(int trackIndex, Animation animation, bool loop)
        {
            TrackIndex = trackIndex;
            Animation = animation;
            Loop = loop;
        }

        public int TrackIndex { get; }
        public Animation Animation { get; }
        public bool Loop { get; set; }
        public float TimeScale { get; set; } = 1f;
        /// <summary>Seconds this entry has played, scaled by the time scales.</summary>
        public float TrackTime { get => (float)m_time; set => m_time = value; }

        public event AnimationState.TrackEntryDelegate Start, End, Complete;
        public event AnimationState.TrackEntryEventDelegate Event;

        internal void OnStart() => Start?.Invoke(this);
        internal void OnEnd() => End?.Invoke(this);
        internal void OnComplete() => Complete?.Invoke(this);
        internal void OnEvent(Spine.Event e) => Event?.Invoke(this, e);

        public override string ToString() => Animation.Name;
    }

    /// <summary>
    /// Plays animations on numbered tracks. It steps on the frame loop while a track has something
    /// left to report: an entry reports Start on its first step, each user event whose key time
    /// it passes, and Complete each time its duration has passed (once, or each loop); replacing
    /// or clearing an entry reports End.
    /// </summary>
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Spine.Event e);

        private readonly List<TrackEntry> m_tracks = new List<TrackEntry>();
        private readonly SkeletonData m_data;
        private readonly UnityEngine.Object m_owner;
        private readonly Func<bool> m_isRunning;
        private readonly Func<float> m_ownerTimeScale;
        private bool m_hooked;

        /// <param name="owner">the component that shows the skeleton: its destruction ends the stepping.</param>
        /// <param name="isRunning">false skips a step (owner inactive or disabled).</param>
        internal AnimationState(SkeletonData data, UnityEngine.Object owner, Func<bool> isRunning, Func<float> ownerTimeScale)
        {
            m_data = data ?? throw new ArgumentNullException(nameof(data));
            m_owner = owner;
            m_isRunning = isRunning;
            m_ownerTimeScale = ownerTimeScale;
        }

        public float TimeScale { get; set; } = 1f;

        private bool OwnerDestroyed => m_owner is not null && m_owner == null;

        public event TrackEntryDelegate Start, End, Complete;
        public event TrackEntryEventDelegate Event;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return SetAnimation(trackIndex, m_data.FindAnimation(animationName), loop);
        }

        /// <summary>A missing animation (a blank placeholder asset) plays as an unnamed one of the no-data length.</summary>
        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            if (trackIndex < 0) throw new ArgumentOutOfRangeException(nameof(trackIndex));
            animation ??= new Animation(string.Empty, Animation.NoDataDuration);
            while (m_tracks.Count <= trackIndex) m_tracks.Add(null);
            var previous = m_tracks[trackIndex];
            var entry = new TrackEntry(trackIndex, animation, loop);
            m_tracks[trackIndex] = entry;
            if (previous != null) FireEnd(previous);
            Hook();
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex >= 0 && trackIndex < m_tracks.Count ? m_tracks[trackIndex] : null;
        }

        public void ClearTrack(int trackIndex)
        {
            var entry = GetCurrent(trackIndex);
            if (entry == null) return;
            m_tracks[trackIndex] = null;
            FireEnd(entry);
        }

        /// <summary>Steps every track by delta seconds (before the time scales).</summary>
        private void Update(float delta)
        {
            delta *= TimeScale;
            var entries = m_tracks.ToArray();
            foreach (var entry in entries)
            {
                if (entry == null || GetCurrent(entry.TrackIndex) != entry) continue;
                if (!entry.m_started)
                {
                    entry.m_started = true;
                    entry.OnStart();
                    Start?.Invoke(entry);
                    if (GetCurrent(entry.TrackIndex) != entry) continue;
                }
                double previous = entry.m_time;
                entry.m_time += (double)delta * entry.TimeScale;
                double duration = entry.Animation.Duration;
                RaiseEvents(entry, previous, duration);
                int completions;
                if (entry.Loop)
                    completions = duration > 0 ? (int)(Math.Floor(entry.m_time / duration) - Math.Floor(previous / duration)) : 1;
                else
                    completions = !entry.m_completed && entry.m_time >= duration ? 1 : 0;
                for (int i = 0; i < completions && GetCurrent(entry.TrackIndex) == entry; i++)
                {
                    entry.m_completed = true;
                    entry.OnComplete();
                    Complete?.Invoke(entry);
                }
            }
            if (!HasPendingWork()) Unhook();
        }

        // the keys of the user events: event i of n at (i + 1) / (n + 1) of the animation's length, in each loop
        private void RaiseEvents(TrackEntry entry, double previous, double duration)
        {
            var events = m_data.Events;
            if (events.Count == 0 || duration <= 0) return;
            int lastLoop = entry.Loop ? (int)Math.Floor(entry.m_time / duration) : 0;
            for (int loop = (int)Math.Floor(previous / duration); loop <= lastLoop; loop++)
                for (int i = 0; i < events.Count && GetCurrent(entry.TrackIndex) == entry; i++)
                {
                    double time = duration * (i + 1) / (events.Count + 1);
                    if (loop * duration + time <= previous || loop * duration + time > entry.m_time) continue;
                    var e = new Spine.Event((float)time, events[i]);
                    entry.OnEvent(e);
                    Event?.Invoke(entry, e);
                }
        }

        private void FireEnd(TrackEntry entry)
        {
            entry.OnEnd();
            End?.Invoke(entry);
        }

        private bool HasPendingWork()
        {
            return m_tracks.Exists(e => e != null && (e.Loop || !e.m_completed));
        }

        private void Hook()
        {
            if (m_hooked || OwnerDestroyed) return;
            m_hooked = true;
            EngineLoop.BeforeUpdate += OnFrame;
        }

        private void Unhook()
        {
            if (!m_hooked) return;
            m_hooked = false;
            EngineLoop.BeforeUpdate -= OnFrame;
        }

        private void OnFrame()
        {
            if (OwnerDestroyed)
            {
                Unhook();
                return;
            }
            if (m_isRunning != null && !m_isRunning()) return;
            Update(Time.deltaTime * (m_ownerTimeScale?.Invoke() ?? 1f));
        }
    }
}
