/*
 * Holds the optional callback that replaces the flying-crystal reward on tap.
 */
using System;

namespace Assets.Scripts.UI.Window.Safe_Event.Safe_Complete_Window.Models
{
    public class SafeCompleteWindowDataModel : ISafeCompleteWindowDataModel
    {
        public Action OnCompleteAction { get; set; }
    }

}
