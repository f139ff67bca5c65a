/*
 * Carries the event-active flag and a close callback into the cups leaderboard window.
 */
using System;

namespace Assets.Scripts.UI.Window.Cups_Event.Cups_LeaderboardWindow.RuntimeData
{
    public class CupsEventLeaderboardRuntimeData : IDataModel
    {
        public bool IsEventActive { get; set; }
        public Action OnClose { get; set; }
    }
}
