/*
 * Holds one status value shared by every sequence handler. InitializeSequence sets it to InActive,
 * ActivateSequence to CanBeStarted and RunSequence to Active. Subclasses chain their steps in
 * RegisterSequences and set the status back to InActive when their last step releases.
 */
namespace Assets.Scripts.System.SequenceHandlers {
    public class BaseSequenceHandler : ISequenceHandle {
        protected SequenceStatus m_sequenceStatus = SequenceStatus.InActive;

        public SequenceStatus SequenceStatus => m_sequenceStatus;

        public virtual bool IsSequenceActive()
        {
            return m_sequenceStatus == SequenceStatus.Active;
        }

        public virtual bool IsSequenceCanBeStarted()
        {
            return m_sequenceStatus == SequenceStatus.CanBeStarted;
        }

        public virtual void InitializeSequence()
        {
            this.m_sequenceStatus = SequenceStatus.InActive;
        }
        /// <summary>
        /// Empty here; subclasses subscribe to their steps' Release events in this method.
        /// </summary>
        public virtual void RegisterSequences()
        {
        }

        public virtual void ActivateSequence()
        {
            this.m_sequenceStatus = SequenceStatus.CanBeStarted;
        }

        public virtual void RunSequence()
        {
            this.m_sequenceStatus = SequenceStatus.Active;
        }
    }
}
