/*
 * Language options view model: TicksList holds tick objects and ButtonsLangue the language
 * buttons, alongside ConfirmButton and CancleButton.
 */
using Assets.Scripts.UI.Tools;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.Options.Models
{
    /// <summary>
    /// <para> Respone for <seealso cref="IOptionsLangueMediator"/></para>
    /// </summary>
    /// <see cref="IOptionsLangueMediator"/>
    public interface IOptionsLangueViewModel : IViewModel
    {
        List<GameObject> TicksList { get; }
        List<Button> ButtonsLangue { get; }
        Button ConfirmButton { get; }
        Button CancleButton { get; }
    }
}
