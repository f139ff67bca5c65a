/*
 * Shows the bot battle preview before a bot level. When the registered level is a bot level,
 * Execute sets the current bot avatar and opens the preview window, and Release is raised only
 * from that window's callback. Otherwise Release is raised at once. RegisterLevelData must come
 * before Execute.
 */
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;

namespace Assets.Scripts.System.Sequences.PreLevelSequences.PreLevelBotPreview
{
    public class BotPreviewLevelSequence : ILevelSequence
    {
        public event ISequence.ReleaseHandler Release;

        private LevelDataModel m_levelDataModel;
        private EventHolder m_eventHolder;
        private DataBaseHolder m_dataBaseHolder;
        
        public BotPreviewLevelSequence(EventHolder eventHolder, DataBaseHolder dataBaseHolder)
        {
            m_eventHolder = eventHolder;
            m_dataBaseHolder = dataBaseHolder;
        }
        
        public void Initialize()
        {
            
        }

        public void RegisterLevelData(LevelDataModel levelDataModel)
        {
            m_levelDataModel = levelDataModel;
        }

        public void Execute()
        {
            // A true result means the window callback now owns Release, so returning here keeps it
            // from firing twice.
            if(IsBotPreviewWindowIfNeeded())
                return;
            
            Release?.Invoke();
        }

        private bool IsBotPreviewWindowIfNeeded()
        {
            if(!m_levelDataModel.IsBot)
                return false;
            
            // The avatar and the preview window receive the same index, so both show one bot.
            var index = m_dataBaseHolder.BotManager.CurrentBotFightAvatarIndex;
            
            m_eventHolder.OnSetBotAvatar(index);
            
            m_eventHolder.ShowBotBattlePreviewWindow(index, () =>
            {
                Release?.Invoke();
            });
            
            return true;
        }
    }
}
