/*
 * Holds one callback slot that code can set and invoke for the daily offer popup.
 */
using System;

namespace Assets.Scripts.UI.Window.DailyOffer.RuntimeData
{
    public sealed class DailyOfferRuntimeData : IDailyOfferRuntimeData
    {
        public Action OnCloseOrTriggerAction { get; set; }
    }
}
