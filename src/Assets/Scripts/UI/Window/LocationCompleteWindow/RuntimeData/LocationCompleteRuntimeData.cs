/*
 * Holds the sprite and message index and an optional close callback, both read by the
 * location-complete mediator.
 */
using System;

namespace Assets.Scripts.UI.Window.LocationCompleteWindow.RuntimeData
{
    public class LocationCompleteRuntimeData : ILocationCompleteRuntimeData
    {
        public int CaseIndex { get; set; }
        public Action OnCloseAction { get; set; }
    }
}
