/*
 * Extends IUIElement with a modal flag and a lowercase transform matching Unity components'
 * property.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Window
{
    public interface IWindow : IUIElement
    {
        Transform transform { get; }
        bool IsModal { get; }
    }
}
