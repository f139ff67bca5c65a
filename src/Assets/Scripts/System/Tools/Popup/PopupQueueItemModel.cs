/*
 * Plain data record for one popup type: its class, subclass, priorities and respawn wait in
 * minutes.
 */
namespace Assets.Scripts.System.Tools.Popup
{
    using Assets.Scripts.System.Application;

    public class PopupQueueItemModel
    {
        public PopupType Type;
        public PopupClass Class;
        public PopupSubClass SubClass;
        public int PriorityMajor;
        public int PriorityMinor;
        public int FirstPriority;
        public int InitialPriority;
        public float RespawnMins;
    }
}
