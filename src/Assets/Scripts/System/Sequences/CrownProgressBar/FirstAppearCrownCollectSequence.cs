/*
 * Two sequences that each hand one crown progress bar event to the event holder and raise Release
 * from the callback they pass: the first spawns the bar, the second starts its animated fill.
 * Neither has setup work, and each holds only the event holder.
 */
using Assets.Scripts.System.Tools;
using Zenject;

namespace Assets.Scripts.System.Sequences.CrownProgressBar
{
    public class FirstAppearCrownCollectSequence: ISequence
    {
        public event ISequence.ReleaseHandler Release;

        private readonly EventHolder m_eventHolder;
        
        public FirstAppearCrownCollectSequence( EventHolder eventHolder)
        {
            m_eventHolder = eventHolder;
        }

        public void Initialize()
        {
        }

        public void Execute()
        {
            m_eventHolder.OnSpawnCrownProgressBar(() =>
            {
                Release?.Invoke();
            });
        }
    }
    
    /// <summary>
    /// Same pattern as the class above, but for the animated fill event.
    /// </summary>
    public class FirstFillCrownCollectSequence: ISequence
    {
        public event ISequence.ReleaseHandler Release;

        private readonly EventHolder m_eventHolder;
        
        public FirstFillCrownCollectSequence( EventHolder eventHolder)
        {
            m_eventHolder = eventHolder;
        }

        public void Initialize()
        {
        }

        public void Execute()
        {
            m_eventHolder.OnActivateAnimatedProgressBarFill(() =>
            {
                Release?.Invoke();
            });
        }
    }
}
