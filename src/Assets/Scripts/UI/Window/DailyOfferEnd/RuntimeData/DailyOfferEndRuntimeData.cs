/*
 * Mutable holder for the callback that the end mediator invokes after requesting the window close.
 */
using System;

namespace Assets.Scripts.UI.Window.DailyOfferEnd.RuntimeData
{
    public class DailyOfferEndRuntimeData : IDailyOfferEndRuntimeData
    {
        #region Public Variables

        public Action OnCloseAction { get; set; }

        #endregion Public Variables
    }
}
