/*
 * A serializable container for the menu's scene references, assigned in the Inspector and exposed
 * read-only through the interface. ThisWindow is the only settable member, and IngameMenu assigns
 * it during injection. Each getter returns whatever the Inspector holds, so an unassigned field
 * comes back as null.
 */
using Assets.Scripts.System.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.IngameMenu.ViewModel
{
  [global::System.Serializable]
  public class IngameMenuViewModel : IIngameMenuViewModel
  {
    [SerializeField]
    private Image m_black;
    [SerializeField]
    private Button m_soundOn;
    [SerializeField]
    private Button m_soundOff;
    [SerializeField]
    private Button m_musicOn;
    [SerializeField]
    private Button m_musicOff;
    [SerializeField]
    private Button m_continueButtonOne;
    [SerializeField]
    private Button m_continueButtonTwo;
    [SerializeField]
    private Button m_mapButton;
    [SerializeField]
    private CanvasGroup m_canvasGroup;
    [SerializeField]
    private SoundPatterns m_sounds;
    [SerializeField]
    private TextMeshProUGUI m_levelNumberText;

    public BaseWindow ThisWindow { get; set; }
    public Image Black => m_black;
    public Button SoundOn => m_soundOn;
    public Button SoundOff => m_soundOff;
    public Button MusicOn => m_musicOn;
    public Button MusicOff => m_musicOff;
    public Button ContinueButtonOne => m_continueButtonOne;
    public Button ContinueButtonTwo => m_continueButtonTwo;
    public Button MapButton => m_mapButton;
    public CanvasGroup CanvasGroup => m_canvasGroup;
    public SoundPatterns Sounds => m_sounds;
    public TextMeshProUGUI LevelNumberText => m_levelNumberText;
  }
}
