// Stand-in for UniTask (Cysharp.Threading.Tasks.UniTask's factory, PlayerLoopTiming, DelayType): waits checked once a frame on EngineLoop, by frame time.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public enum PlayerLoopTiming { Update, LastPostLateUpdate }

    public enum DelayType { DeltaTime, UnscaledDeltaTime, Realtime }

    /// <summary>Runs waits on the frame loop: Update in EngineLoop.BeforeUpdate, LastPostLateUpdate in AfterLateUpdate.
    /// A wait added during a frame's pass is first checked in the next frame.</summary>
    static class PlayerLoop
    {
        static readonly List<Func<bool>> s_Early = new List<Func<bool>>(), s_Late = new List<Func<bool>>();
        static bool s_Hooked;

        internal static void Add(PlayerLoopTiming timing, Func<bool> step)
        {
            if (!s_Hooked)
            {
                s_Hooked = true;
                EngineLoop.BeforeUpdate += () => Run(s_Early);
                EngineLoop.AfterLateUpdate += () => Run(s_Late);
            }
            (timing == PlayerLoopTiming.LastPostLateUpdate ? s_Late : s_Early).Add(step);
        }

        // each step answers whether it still waits
        static void Run(List<Func<bool>> list)
        {
            int n = list.Count;
            var keep = new List<Func<bool>>();
            for (int i = 0; i < n; i++)
            {
                bool more;
                try { more = list[i](); }
                catch (Exception e) { Debug.LogException(e); more = false; }
                if (more) keep.Add(list[i]);
            }
            keep.AddRange(list.GetRange(n, list.Count - n));
            list.Clear();
            list.AddRange(keep);
        }

        /// <summary>A UniTask that completes when <paramref name="done"/> answers true in a frame's pass, or is canceled.</summary>
        internal static UniTask Wait(PlayerLoopTiming timing, CancellationToken cancellationToken, Func<bool> done)
        {
            if (cancellationToken.IsCancellationRequested) return UniTask.FromCanceled(cancellationToken);
            var source = new UniTaskCompletionSource();
            Add(timing, () =>
            {
                if (cancellationToken.IsCancellationRequested) { source.TrySetCanceled(cancellationToken); return false; }
                bool finished;
                try { finished = done(); }
                catch (Exception e) { source.TrySetException(e); return false; }
                if (finished) source.TrySetResult();
                return !finished;
            });
            return source.Task;
        }
    }

    public readonly partial struct UniTask
    {
        internal static UniTask FromCanceled(CancellationToken cancellationToken = default)
        {
            var source = new UniTaskCompletionSource();
            source.TrySetCanceled(cancellationToken);
            return source.Task;
        }

        public static UniTask Create(Func<UniTask> factory) => factory();

        public static UniTask Delay(int millisecondsDelay, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default) =>
            Delay(TimeSpan.FromMilliseconds(millisecondsDelay), ignoreTimeScale ? DelayType.UnscaledDeltaTime : DelayType.DeltaTime, delayTiming, cancellationToken);

        public static UniTask Delay(TimeSpan delayTimeSpan, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default) =>
            Delay(delayTimeSpan, ignoreTimeScale ? DelayType.UnscaledDeltaTime : DelayType.DeltaTime, delayTiming, cancellationToken);

        /// <summary>Completes in the first frame by which the game time (DeltaTime) or the unscaled frame time (the others) since the call reaches the delay.</summary>
        public static UniTask Delay(TimeSpan delayTimeSpan, DelayType delayType, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            double seconds = delayTimeSpan.TotalSeconds, elapsed = 0;
            return PlayerLoop.Wait(delayTiming, cancellationToken, () =>
            {
                elapsed += delayType == DelayType.DeltaTime ? Time.deltaTime : Time.unscaledDeltaTime;
                return elapsed >= seconds - 1e-5;
            });
        }

        /// <summary>Completes in the frame <paramref name="delayFrameCount"/> frames after the call.</summary>
        public static UniTask DelayFrame(int delayFrameCount, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            int frames = 0;
            return PlayerLoop.Wait(delayTiming, cancellationToken, () => ++frames >= delayFrameCount);
        }

        /// <summary>Checks the predicate once a frame, from the next frame on.</summary>
        public static UniTask WaitWhile(Func<bool> predicate, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default) =>
            PlayerLoop.Wait(timing, cancellationToken, () => !predicate());
    }
}
