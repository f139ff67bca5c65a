/*
 * Runs the in-game menu window by tying an Inspector-configured view model to an injected mediator
 * that handles the menu's logic. Injection gives the view model a reference back to this window
 * and passes it to the mediator. Initialize then routes each button's click to a mediator handler,
 * and Dispose removes those handlers. Show asks the mediator to display the window, and Close
 * raises an unpause event.
 */
using Assets.Scripts.UI.Window.IngameMenu.Mediator;
using Assets.Scripts.UI.Window.IngameMenu.ViewModel;
using Assets.Scripts.System.Tools;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.IngameMenu
{
  public class IngameMenu : BaseWindow
  {
    [SerializeField]
    private IngameMenuViewModel m_viewModel;

    private IIngameMenuMediator m_mediator;
    private EventHolder m_eventHolder;

    /// <summary>
    /// Zenject calls this when it injects the object. It must run before Initialize, because
    /// InitializeButtons reads m_mediator.
    /// </summary>
    [Inject]
    public void Contruct(IIngameMenuMediator mediator, EventHolder eventHolder)
    {
      m_mediator = mediator;
      m_eventHolder = eventHolder;

      // The back-reference is set before SetModel, so the mediator gets a model whose window is
      // already filled in.
      m_viewModel.ThisWindow = this;
      m_mediator.SetModel(m_viewModel);
    }

    public override void Initialize()
    {
      base.Initialize();

      InitializeButtons();
    }

    public override void Show()
    {
      base.Show();

      m_mediator.DisplayWindow();
    }

    public override void Close()
    {
      base.Close();

      // After the base close, this raises the pause event with both flags false.
      m_eventHolder.OnSetGamePaused(false, false);
    }

    public override void Dispose()
    {
      base.Dispose();

      DisposeButtons();
    }

    private void InitializeButtons()
    {
      m_viewModel.SoundOn.onClick.AddListener(m_mediator.OnSoundEnabledButtonClick);
      m_viewModel.SoundOff.onClick.AddListener(m_mediator.OnSoundDisabledButtonClick);
      m_viewModel.MusicOn.onClick.AddListener(m_mediator.OnMusicEnabledButtonClick);
      m_viewModel.MusicOff.onClick.AddListener(m_mediator.OnMusicDisabledButtonClick);
      m_viewModel.ContinueButtonOne.onClick.AddListener(m_mediator.OnContinueButtonClick);
      // Both continue buttons go to the same handler.
      m_viewModel.ContinueButtonTwo.onClick.AddListener(m_mediator.OnContinueButtonClick);
      m_viewModel.MapButton.onClick.AddListener(m_mediator.OnMapButtonClick);
    }

    /// <summary>
    /// Method groups create new delegate instances, but UnityEvent matches listeners by target and
    /// method, so these calls still remove the listeners added in InitializeButtons.
    /// </summary>
    private void DisposeButtons()
    {
      m_viewModel.SoundOn.onClick.RemoveListener(m_mediator.OnSoundEnabledButtonClick);
      m_viewModel.SoundOff.onClick.RemoveListener(m_mediator.OnSoundDisabledButtonClick);
      m_viewModel.MusicOn.onClick.RemoveListener(m_mediator.OnMusicEnabledButtonClick);
      m_viewModel.MusicOff.onClick.RemoveListener(m_mediator.OnMusicDisabledButtonClick);
      m_viewModel.ContinueButtonOne.onClick.RemoveListener(m_mediator.OnContinueButtonClick);
      m_viewModel.ContinueButtonTwo.onClick.RemoveListener(m_mediator.OnContinueButtonClick);
      m_viewModel.MapButton.onClick.RemoveListener(m_mediator.OnMapButtonClick);
    }
  }
}
