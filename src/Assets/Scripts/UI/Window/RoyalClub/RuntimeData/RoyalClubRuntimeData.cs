/*
 * Holds one settable close callback, which is null until something assigns it.
 */
using System;
using Assets.Scripts.UI.Window.RoyalClub.ViewModel;
using Zenject;

namespace Assets.Scripts.UI.Window.RoyalClub.RuntimeData
{
    public class RoyalClubRuntimeData : IRoyalClubRuntimeData
    {
        public Action OnWindowCloseAction { get; set; }
    }
}
