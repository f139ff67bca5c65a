/*
 * Holds the optional callback the help window runs when closed.
 */
using System;

namespace Assets.Scripts.UI.Window.Safe_Event.SafeHelpWindow.Model
{
    public class SafeHelpWindowDataModel : ISafeHelpWindowDataModel
    {
        public Action OnFinishAction { get; set; }
    }
 }
