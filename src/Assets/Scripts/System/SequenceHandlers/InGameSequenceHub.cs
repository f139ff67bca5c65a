/*
 * Keeps one instance of each of the five sequence handlers, keyed by their exact type. Initialize
 * prepares and wires every handler. GetSequence lets callers fetch a handler to activate or run
 * it. Dispose empties the map.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.SequenceHandlers.ChapterLoadedSequence;
using Assets.Scripts.System.SequenceHandlers.ForcedHistorySequence;
using Assets.Scripts.System.SequenceHandlers.LevelCompleteSequence;
using Assets.Scripts.System.SequenceHandlers.PreLevelSequence;
using Zenject;

namespace Assets.Scripts.System.SequenceHandlers
{
    public class InGameSequenceHub : IInGameSequenceHub, IDisposable
    {
        private readonly Dictionary<Type, BaseSequenceHandler> m_sequenceDictionary;

        [Inject]
        public InGameSequenceHub(ChapterLoadedSequenceHandler chapterLoadedSequenceHandler, LevelCompleteSequenceHandler levelCompleteSequenceHandler,
            PreLevelSequenceHandler preLevelSequenceHandler, FirstEnterLevelCompleteSequenceHandler firstEnterLevelCompleteSequenceHandler,
            ForcedHistorySequenceHandler forcedHistorySequenceHandler)
        {
            m_sequenceDictionary = new Dictionary<Type, BaseSequenceHandler>
            {
                { typeof(ChapterLoadedSequenceHandler), chapterLoadedSequenceHandler },
                { typeof(LevelCompleteSequenceHandler), levelCompleteSequenceHandler },
                { typeof(FirstEnterLevelCompleteSequenceHandler), firstEnterLevelCompleteSequenceHandler },
                { typeof(PreLevelSequenceHandler), preLevelSequenceHandler },
                { typeof(ForcedHistorySequenceHandler), forcedHistorySequenceHandler },
            };
        }

        /// <summary>
        /// Call this once; each further call adds another set of Release handlers to every step of
        /// every handler.
        /// </summary>
        public void Initialize()
        {
            RegisterSequences();
        }

        /// <summary>
        /// Lookup is by exact type. A type that is not one of the five keys, including
        /// BaseSequenceHandler itself, throws KeyNotFoundException, as does any call after Dispose.
        /// </summary>
        public TSequence GetSequence<TSequence>() where TSequence : BaseSequenceHandler
        {
            return m_sequenceDictionary[typeof(TSequence)] as TSequence;
        }

        public void Dispose()
        {
            m_sequenceDictionary.Clear();
        }

        private void RegisterSequences()
        {
            foreach (var sequence in m_sequenceDictionary.Values)
            {
                // Each handler resets its status and steps before it subscribes to their Release
                // events.
                sequence.InitializeSequence();
                sequence.RegisterSequences();
            }
        }
    }
}
