/*
 * Plays a reward spawn animation for an active timed game event before the level. Release is
 * raised when that animation calls back, or at once when nothing plays. Initialize fetches the
 * GameEventsHub from the application container and must run before Execute; without a hub, nothing
 * plays. A Flowers event is checked first, and while one is active, Bags is not looked at.
 */
using Assets.Scripts.Core.GameEvents;
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;

namespace Assets.Scripts.System.Sequences.PreLevelSequences.PreLevelGameEvents
{
    public class GameEventsLevelSequence : ILevelSequence
    {
        public event ISequence.ReleaseHandler Release;
        
        private readonly EventHolder m_eventHolder;
        
        private GameEventsHub m_gameEventsHub;
        private LevelDataModel m_levelDataModel;

        public GameEventsLevelSequence(EventHolder eventHolder)
        {
            m_eventHolder = eventHolder;
        }
        
        public void Initialize()
        {
            m_gameEventsHub = Singleton<ApplicationContainer>.Instance.GameEventsHub;
        }

        public void RegisterLevelData(LevelDataModel levelDataModel)
        {
            m_levelDataModel = levelDataModel;
        }

        public void Execute()
        {
            if(CheckGameEvents())
                return;
            
            Release?.Invoke();
        }

        private bool CheckGameEvents()
        {
            if(m_gameEventsHub == null)
                return false;

            var flowers = m_gameEventsHub.FindActiveTimedEvent(GameEventType.Flowers);
            
            if (flowers != null)
            {
                // A RewardsLevel of zero or less returns false here, so Execute releases
                // immediately and the Bags check below is not reached.
                if(flowers.Progress.RewardsLevel <= 0)
                    return false;

                (flowers as GameEventFlowers)?.TryClaimLevelRewards();
                
                // Flower level rewards are claimed before the animation starts, and Release waits
                // for the animation's callback.
                m_eventHolder.OnTriggerFlowerSpawnAnimation(() =>
                {
                    Release?.Invoke();
                });
                
                return true;
            }
            
            var bags = m_gameEventsHub.FindActiveTimedEvent(GameEventType.Bags);

            if (bags != null)
            {
                if(bags.Progress.RewardsLevel <= 0)
                    return false;
                
                // Only the Bags path sets IsPause on the level model before its animation; the
                // Flowers path leaves it untouched.
                m_levelDataModel.IsPause = true;

                m_eventHolder.OnTriggerBagSpawnAnimation(() =>
                {
                    Release?.Invoke();
                });
                
                return true;
            }

            return false;
        }
    }
}
