/*
 * Holds a single settable callback, OnCloseOrTrigger, with no logic.
 */
using System;
using Assets.Scripts.UI.Window;

namespace Assets.Scripts.UI.Window.TaroOffer.RuntimeData
{
	public sealed class TaroOfferPopupRuntimeData : ITaroOfferPopupRuntimeData
    {
        public Action OnCloseOrTrigger { get; set; }
    }
}
