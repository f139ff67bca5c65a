/*
 * Holds the inspector-assigned references of the main options window and exposes each through a
 * read-only property, with no logic of its own. The Options window hands this object to its
 * mediator through SetModel. It then reads these properties to attach mediator handlers in
 * InitializeButtons and detach them in OnDestroy. Fields fall into groups: audio buttons,
 * navigation buttons, three sign-in sections, and labels for user names and the version. Each
 * sign-in section pairs a canvas group and a button with separate log-in and log-out text objects.
 */
using Assets.Scripts.UI.Tools;
using DG.Tweening;
using System;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.Options.Models;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.Options.Models
{
    [global::System.Serializable]
    public class OptionsViewModel : IOptionsViewModel
    {
        [SerializeField] private BaseWindow m_thisWindow;

        [SerializeField] private PaintInBlackGroup m_profileButton;
        [SerializeField] private Button m_button;
        /// <summary>
        /// Music and sound each have an enabled and a disabled button rather than one toggle, and
        /// Options wires each of the four to its own mediator handler.
        /// </summary>
        [SerializeField] private Button m_musicEnabledButton;
        [SerializeField] private Button m_musicDisabledButton;
        [SerializeField] private Button m_soundEnabledButton;
        [SerializeField] private Button m_soundDisabledButton;
        [SerializeField] private Button m_changeLanguageButton;
        [SerializeField] private Button m_changeProfileButton;
        [SerializeField] private Button m_closeWindowButton;
        [SerializeField] private Button m_privacyPolicyButton;
        [SerializeField] private SoundPatterns m_sounds;

        [SerializeField] private Button m_exitButton;

        ///Facebook///
        [SerializeField] private CanvasGroup m_fbCanvasGroup;
        /// <summary>
        /// The Facebook, Apple and Google groups share one layout: a canvas group, a login button,
        /// and two text objects labelled log-in and log-out.
        /// </summary>
        [SerializeField] private Button m_fbLogin;
        [SerializeField] private GameObject m_fbLogInText;
        [SerializeField] private GameObject m_fbLogOutText;
        ////Apple/////
        [SerializeField] private CanvasGroup m_appleCanvasGroup;
        [SerializeField] private Button m_appleLogInButton;
        [SerializeField] private GameObject m_appleLogInText;
        [SerializeField] private GameObject m_appleLogOutText;
        /// <summary>
        /// Name label belonging to the Apple group; the Google group has its own in
        /// m_googleNameUser.
        /// </summary>
        [SerializeField] private TextMeshProUGUI m_nameUser;
        ////Google/////
        [SerializeField] private CanvasGroup m_googleCanvasGroup;
        [SerializeField] private Button m_googleLogInButton;
        [SerializeField] private GameObject m_googleLogInText;
        [SerializeField] private GameObject m_googleLogOutText;
        [SerializeField] private TextMeshProUGUI m_googleNameUser;

        [SerializeField] private TextMeshProUGUI m_versionText;

        public BaseWindow ThisWindow => m_thisWindow;
        public PaintInBlackGroup ProfileButton => m_profileButton;
        public Button Button => m_button;
        public Button MusicEnabledButton => m_musicEnabledButton;
        public Button MusicDisabledButton => m_musicDisabledButton;
        public Button SoundEnabledButton => m_soundEnabledButton;
        public Button SoundDisabledButton => m_soundDisabledButton;
        public Button ChangeLanguageButton => m_changeLanguageButton;
        public Button ChangeProfileButton => m_changeProfileButton;
        public Button CloseWindowButton => m_closeWindowButton;
        public SoundPatterns Sounds => m_sounds;
        public CanvasGroup FbCanvasGroup => m_fbCanvasGroup;
        public Button FbLogin => m_fbLogin;
        public GameObject FbLogInText => m_fbLogInText;
        public GameObject FbLogOutText => m_fbLogOutText;
        public CanvasGroup AppleCanvasGroup => m_appleCanvasGroup;
        public Button AppleLogInButton => m_appleLogInButton;
        public GameObject AppleLogInText => m_appleLogInText;
        public GameObject AppleLogOutText => m_appleLogOutText;
        public TextMeshProUGUI NameUser => m_nameUser;
        public Button PrivacyPolicyButton => m_privacyPolicyButton;
        public CanvasGroup GoogleCanvasGroup => m_googleCanvasGroup;
        public Button GoogleLogInButton => m_googleLogInButton;
        public GameObject GoogleLogInText => m_googleLogInText;
        public GameObject GoogleLogOutText => m_googleLogOutText;
        public TextMeshProUGUI GoogleNameUser => m_googleNameUser;
        public TextMeshProUGUI VersionText => m_versionText;
        public Button ExitButton => m_exitButton;
    }
}
