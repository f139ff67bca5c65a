/*
 * Two daily ad kinds; ITarotDeckController.GetDailyAdvertisementType returns one of these.
 */
using System;

namespace Assets.Scripts.System.Application
{
    [Serializable]
    public enum DailyAdvertisementType
    {
        Crystal = 0,
        Boost = 1
    }
}
