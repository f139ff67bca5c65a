/*
 * Two window modes: event end and event score count.
 */
namespace UI.Window.Cups_Event.CupsEventFinalize.Data
{
    public enum CupsEventFinalizeType
    {
        EventEnd,
        EventScoreCount
    }
}
