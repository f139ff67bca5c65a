/*
 * Forwards execution to the event holder's crown-progress initialisation event and raises Release
 * from the callback it passes, so the sequence stays open until that callback runs; Initialize has
 * no work.
 */
using Assets.Scripts.System.Tools;
using Zenject;

namespace Assets.Scripts.System.Sequences.CrownProgressBar
{
    public class CrownCollectActivitySequence : ISequence
    {
        public event ISequence.ReleaseHandler Release;
        
        private readonly EventHolder m_eventHolder;
        
        [Inject]
        public CrownCollectActivitySequence(EventHolder eventHolder)
        {
            m_eventHolder = eventHolder;
        }
        
        public void Initialize()
        {
        }

        public void Execute()
        {
            m_eventHolder.OnInitializeCurrentCrownProgress(() =>
            {
                Release?.Invoke();
            });
        }
    }
}
