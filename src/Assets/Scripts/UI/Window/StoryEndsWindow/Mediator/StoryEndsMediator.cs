/*
 * Drives the story-end window. SetModel receives the window's view model, and SetCurrentSeasonData
 * fills its text and picture for the season before the current one. OnOkButtonClick closes the
 * window and may start a final-story tutorial. SetModel must run before the other two methods,
 * which read m_viewModel without a null check.
 */
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.StoryEndsWindow.ViewModel;
using UI.Panel;

namespace Assets.Scripts.UI.Window.StoryEndsWindow.Mediator
{
    public class StoryEndsMediator : IStoryEndsMediator, IMediator
    {
        private const string FIRST_SEASON_TEXT = "Story/story_end";
        private const string SECOND_SEASON_TEXT = "Story/story_end_2";
        private const string THIRD_SEASON_TEXT = "Story/story_end_3";

        private readonly DataBaseHolder m_dataBaseHolder;
        private readonly EventHolder m_eventHolder;
        private readonly System.Application.GlobalConst m_globalConst;
        /// <summary>
        /// Null if SetModel receives a view model of another type, because the cast uses as.
        /// </summary>
        private IStoryEndsViewModel m_viewModel;

        public StoryEndsMediator(DataBaseHolder dataBaseHolder, EventHolder eventHolder, System.Application.GlobalConst globalConst)
        {
            m_dataBaseHolder = dataBaseHolder;
            m_eventHolder = eventHolder;
            m_globalConst = globalConst;
        }

        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = (viewModel as IStoryEndsViewModel);
        }

        public void SetCurrentSeasonData()
        {
            // Index of the finished season: CurrentSeason 2 gives 1, which selects the second text
            // and the second sprite.
            var currenturSeason = m_dataBaseHolder.SessionData.CurrentSeason - 1;

            // Values outside 0 to 2 leave the text as it was.
            switch (currenturSeason)
            {
                case 0:
                    m_viewModel.StoryEndText.text = I2.Loc.LocalizationManager.GetTranslation($"{FIRST_SEASON_TEXT}");
                    break;
                case 1:
                    m_viewModel.StoryEndText.text = I2.Loc.LocalizationManager.GetTranslation($"{SECOND_SEASON_TEXT}");
                    break;
                case 2:
                    m_viewModel.StoryEndText.text = I2.Loc.LocalizationManager.GetTranslation($"{THIRD_SEASON_TEXT}");
                    break;
            }

            // The sprite list is indexed by the same value for any season, so it needs an entry
            // there; a List indexer throws ArgumentOutOfRangeException otherwise, e.g. when
            // CurrentSeason is 0.
            m_viewModel.SeasonEndImage.sprite = m_viewModel.SeasonEndSprites[currenturSeason];
            m_eventHolder.IngamePanelElementsMove(false);
        }

        public void OnOkButtonClick()
        {
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);

            m_dataBaseHolder.SessionData.IsShowWindow = false;

            // A first flag of 0 starts the first final-story tutorial and stops here. A first flag
            // of 1 with a season-2 flag of 0 starts the season-2 tutorial. Any other combination
            // starts nothing.
            if (m_dataBaseHolder.GameState.GetStateIntValue(m_globalConst.TUTORIAL_KEY_FINALSTORY, 0) == 0)
            {
                m_eventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConst.TUTORIAL_KEY_FINALSTORY, 0);
                return;
            }

            if (m_dataBaseHolder.GameState.GetStateIntValue(m_globalConst.TUTORIAL_KEY_FINALSTORY, 0) == 1
                && m_dataBaseHolder.GameState.GetStateIntValue(m_globalConst.TUTORIAL_KEY_FINALSTORY_SEASON_2, 0) == 0)
            {
                m_eventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConst.TUTORIAL_KEY_FINALSTORY_SEASON_2, 0);
            }
        }
    }
}
