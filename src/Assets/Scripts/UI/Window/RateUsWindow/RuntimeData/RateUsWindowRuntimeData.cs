/*
 * Holds an optional callback that the rate-us mediator runs after either button closes the window.
 */
using System;

namespace Assets.Scripts.UI.Window.RateUsWindow.RuntimeData
{
    public class RateUsWindowRuntimeData : IRateUsWindowRuntimeData, IDataModel
    {
        public Action OnCloseOrTriggeredAction { get; set; }
    }
}
