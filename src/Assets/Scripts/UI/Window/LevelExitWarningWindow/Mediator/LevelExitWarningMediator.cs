/*
 * Fills the level-exit warning window and handles its two buttons. SetModel must be called first
 * to supply the view model. DisplayWindow then pulls the exit data from the event holder and
 * writes the progress texts, the level-type icon, the localized quit text and the difficulty
 * frame. Each button runs its callback from the runtime data, if one is set, and then asks the
 * event holder to close the window.
 */
using Assets.Scripts.Core.Level.HO;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.LevelExitWarningWindow.RuntimeData;
using Assets.Scripts.UI.Window.LevelExitWarningWindow.ViewModel;

namespace Assets.Scripts.UI.Window.LevelExitWarningWindow.Mediator
{
public class LevelExitWarningMediator : ILevelExitWarningMediator
{
    private readonly EventHolder m_eventHolder;
    private readonly LevelExitWarningRuntimeData m_runtimeData;

    private LevelExitDataContainer m_levelExitContainer;
    private ILevelExitWarningViewModel m_viewModel;

    public LevelExitWarningMediator(EventHolder eventHolder, LevelExitWarningRuntimeData runtimeData)
    {
        m_eventHolder = eventHolder;
        m_runtimeData = runtimeData;
    }

    public void SetModel(IViewModel viewModel)
    {
        // The as cast leaves the field null when the model is not an ILevelExitWarningViewModel.
        m_viewModel = viewModel as ILevelExitWarningViewModel;
    }

    public void OnCloseButtonClick()
    {
        // The callback runs before the close request; either callback may be null.
        m_runtimeData.OnCloseAction?.Invoke();
        m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
    }

    public void OnContinueButtonClick()
    {
        m_runtimeData.OnContinueAction?.Invoke();
        m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
    }

    public void DisplayWindow()
    {
        m_levelExitContainer = m_eventHolder.GetLevelExitData();
        m_viewModel.CurrentProgressText.text = m_levelExitContainer.CurrentProgress.ToString();
        m_viewModel.OverallProgressText.text = m_levelExitContainer.OverallProgress.ToString();
        m_viewModel.LevelTypeImage.sprite = GetSprite(m_levelExitContainer.LevelType);
        
        UpdateLoseText();
        UpdateSpritesDifficultyColor(m_levelExitContainer.CurrentLevelDifficulty);
        ResolveEventBubble();
    }
    
    private void ResolveEventBubble()
    {
    }

    private void ShowOneItemBubble(UnityEngine.Sprite sprite, int count = 0)
    {
        m_viewModel.EventBubbleImage.sprite = sprite;
        
        m_viewModel.EventBubbleImage.gameObject.SetActive(true);
        
        m_viewModel.EventBubbleImageSecond.gameObject.SetActive(false);
        m_viewModel.EventBubbleImageThird.gameObject.SetActive(false);
    }

    private void ShowTwoItemBubble(global::System.Collections.Generic.IReadOnlyList<UnityEngine.Sprite> sprites, int[] counts)
    {
        m_viewModel.EventBubbleImageSecond.sprite = sprites[0];
        m_viewModel.EventBubbleImageThird.sprite = sprites[1];
        
        m_viewModel.EventBubbleImage.gameObject.SetActive(false);
        
        m_viewModel.EventBubbleImageSecond.gameObject.SetActive(true);
        m_viewModel.EventBubbleImageThird.gameObject.SetActive(true);
    }

    private UnityEngine.Sprite GetSprite(string type)
    {
        // Maps a level-type string to an icon index, e.g. "bigsmall" gives Sprites[3]. Unknown
        // types fall back to index 0 and both transformation variants share index 4, so Sprites
        // needs at least seven entries.
        switch (type)
        {
            case "tripples":
                return m_viewModel.Sprites[1];

            case "tripplespairs":
                return m_viewModel.Sprites[2];
            
            case "bigsmall":
                return m_viewModel.Sprites[3];
            
            case "transformation":
            case "transformationTripples":
                return m_viewModel.Sprites[4];
            
            case "cardspot":
                return m_viewModel.Sprites[5];
            
            case "halves":
                return m_viewModel.Sprites[6];
            
            default:
                return m_viewModel.Sprites[0];
        }
    }

    #region Events Block

    public void ResetWindow()
    {
    }
    
    private void UpdateLoseText()
    {
        // Literal backslash-n sequences in the translation are turned into real line breaks before
        // display.
        var stringData = I2.Loc.LocalizationManager.GetTranslation("common/quit_warning").Replace(@"\n", "\n");
        m_viewModel.QuitBodyText.text = stringData;
    }

    private void UpdateSpritesDifficultyColor(LevelDifficulty difficulty)
    {
        var currentLevelDifficulty = difficulty;
        UpdateWindowDecorView(currentLevelDifficulty);
    }

    #endregion

    private void UpdateWindowDecorView(LevelDifficulty currentDifficulty)
    {
        // Without a decor entry for the difficulty, the frame keeps whatever sprite it already
        // had.
        var decorModel = m_viewModel.DecorContainer.GetCurrentLevelDecor(currentDifficulty);
        if(decorModel == null)
            return;

        m_viewModel.WindowFrameImage.sprite = decorModel.WindowFrameSprite;
    }
}
}
