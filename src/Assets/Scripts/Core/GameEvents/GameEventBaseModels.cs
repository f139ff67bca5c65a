/*
 * Plain data shapes for game events. They hold weekday and day-count schedule settings, an event's
 * saved identity, type, status and tick-based timing window, and the event ID that a progress
 * record points to.
 */
using System;

using Assets.Scripts.System.Application;
using Assets.Scripts.DataTools;
using Assets.Scripts.Core.GameEvents;

namespace Assets.Scripts.Core.GameEvents
{
    public class GameEventConfigBase
    {
        public int StartDay;
        public int FinishDay;
        
        public int DaysActive;
        public int DaysWait;
    }
    public class GameEventInfoBase
    {
        public int ID;
        public string Name;
        
        public long ?CurrentEventID;

        public GameEventType Type;

        /// <summary>
        /// These are tick counts, and the hub treats the window as running from start up to but not
        /// including finish.
        /// </summary>
        public long StartTimestamp;
        public long FinishTimestamp;

        public long TreasureCloudTimestamp;
        
        public GameEventStatus Status;
        public bool IsEntryPopupReady;
    }

    public class GameEventProgressBase
    {
        public int EventID;
    }
}
