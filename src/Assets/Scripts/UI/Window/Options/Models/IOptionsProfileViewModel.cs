/*
 * Profile options view model: a name text, an avatars container, and close, confirm and input
 * field buttons.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.Options.Models
{
    /// <summary>
    /// <para> Respone for <seealso cref="IOptionsProfileMediator"/></para>
    /// </summary>
    /// <see cref="IOptionsProfileMediator"/>
    public interface IOptionsProfileViewModel : IViewModel
    {
        /// <summary>
        /// InputField is typed as TMP_Text, a text display component, not an editable input field.
        /// </summary>
        TMP_Text InputField { get; }
        Button CloseButton { get; }
        RectTransform AvatarsContainer { get; }
        Button ConfirmButton { get; }
        Button InputFieldButton { get; }
    }
}
