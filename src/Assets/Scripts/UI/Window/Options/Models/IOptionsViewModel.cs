/*
 * References for the options window: paired enabled and disabled buttons for music and sound,
 * language and profile buttons, and user name and version texts. It also exposes privacy policy,
 * exit and close buttons, a SoundPatterns set, and Fb, Apple and Google sign-in blocks, each with
 * a CanvasGroup, a button, and log-in and log-out text objects.
 */
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.Options.Models
{
    /// <summary>
    /// <para> Respone for  <seealso cref="IOptionsMediator"/></para>
    /// </summary>
    /// <see cref="IOptionsMediator"/>
    public interface IOptionsViewModel : IViewModel
    {
        PaintInBlackGroup ProfileButton { get; }
        Button Button { get; }
        Button MusicEnabledButton { get; }
        Button MusicDisabledButton { get; }
        Button SoundEnabledButton { get; }
        Button SoundDisabledButton { get; }
        Button ChangeLanguageButton { get; }
        Button ChangeProfileButton { get; }
        Button CloseWindowButton { get; }
        SoundPatterns Sounds { get; }

        /// <summary>
        /// Each sign-in block has a CanvasGroup, which sets alpha and interactivity for the whole
        /// block at once.
        /// </summary>
        CanvasGroup FbCanvasGroup { get; }
        Button FbLogin { get; }
        GameObject FbLogInText { get; }
        GameObject FbLogOutText { get; }
        
        CanvasGroup AppleCanvasGroup { get; }
        Button AppleLogInButton { get; }
        GameObject AppleLogInText { get; }
        GameObject AppleLogOutText { get; }
        TextMeshProUGUI NameUser { get; }
        Button PrivacyPolicyButton { get; }
        
        CanvasGroup GoogleCanvasGroup { get; }
        Button GoogleLogInButton { get; }
        GameObject GoogleLogInText { get; }
        GameObject GoogleLogOutText { get; }
        TextMeshProUGUI GoogleNameUser { get; }
        TextMeshProUGUI VersionText { get;}
        Button ExitButton { get; }
    }
}
