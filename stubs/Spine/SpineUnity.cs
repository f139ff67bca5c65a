// Stand-in for the Spine runtime's Unity components (namespace Spine.Unity): they hold a data-less skeleton and its AnimationState, and draw nothing.
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    /// <summary>Names one animation of a skeleton; without the skeleton data its length is the no-data length.</summary>
    public class AnimationReferenceAsset : ScriptableObject
    {
        private Animation m_animation;

        public Animation Animation => m_animation ??= new Animation(name ?? string.Empty, Animation.NoDataDuration);

        public static implicit operator Animation(AnimationReferenceAsset asset) => asset?.Animation;
    }

    /// <summary>The skeleton and animation state of a component, made on first use.</summary>
    internal sealed class SkeletonHolder
    {
        private readonly Behaviour m_owner;
        private readonly System.Func<float> m_timeScale;
        private Skeleton m_skeleton;
        private AnimationState m_state;

        public SkeletonHolder(Behaviour owner, System.Func<float> timeScale)
        {
            m_owner = owner;
            m_timeScale = timeScale;
        }

        public Skeleton Skeleton { get { Initialize(false); return m_skeleton; } }
        public AnimationState AnimationState { get { Initialize(false); return m_state; } }

        public void Initialize(bool overwrite)
        {
            if (m_skeleton != null && !overwrite) return;
            var data = new SkeletonData();
            m_skeleton = new Skeleton(data);
            m_state = new AnimationState(data, m_owner, () => m_owner.isActiveAndEnabled, m_timeScale);
        }
    }

    /// <summary>A skeleton shown as a UI graphic.</summary>
    public class SkeletonGraphic : MaskableGraphic
    {
        public float timeScale = 1f;
        [System.NonSerialized] private SkeletonHolder m_holder;

        private SkeletonHolder Holder => m_holder ??= new SkeletonHolder(this, () => timeScale);
        public Skeleton Skeleton => Holder.Skeleton;
        public AnimationState AnimationState => Holder.AnimationState;
    }

    /// <summary>A skeleton shown in the world.</summary>
    public class SkeletonAnimation : MonoBehaviour
    {
        [System.NonSerialized] private SkeletonHolder m_holder;

        private SkeletonHolder Holder => m_holder ??= new SkeletonHolder(this, null);
        public Skeleton Skeleton => Holder.Skeleton;
        public AnimationState AnimationState => Holder.AnimationState;
    }

    /// <summary>For a coroutine: waits until the track entry reports Complete.</summary>
    public class WaitForSpineAnimationComplete : CustomYieldInstruction
    {
        private bool m_completed;

        public WaitForSpineAnimationComplete(TrackEntry trackEntry)
        {
            trackEntry.Complete += _ => m_completed = true;
        }

        public override bool keepWaiting => !m_completed;
    }
}
