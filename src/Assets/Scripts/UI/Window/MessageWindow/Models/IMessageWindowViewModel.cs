using Assets.Scripts.UI.Window.MessageWindow.Mediator;
using TMPro;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.MessageWindow.Models
{
    /// <summary>
    /// <para> Respone for <seealso cref="IMessageWindowMediator"/><seealso cref="IViewModel"/></para>
    /// </summary>
    public interface IMessageWindowViewModel:IViewModel
    {
        /// <summary>
        /// Confirms and closes the message.
        /// </summary>
        Button OkButton { get; }
        /// <summary>
        /// <para> Message header and message </para>
        /// </summary> 
        TextMeshProUGUI Header { get; }
        TextMeshProUGUI Message { get; }

        /// <summary>
        /// Label text of OkButton.
        /// </summary>
        TextMeshProUGUI Button { get; }
    }
}
