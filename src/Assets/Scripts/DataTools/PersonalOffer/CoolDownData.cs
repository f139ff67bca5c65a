/*
 * Holds an offer cooldown as action, idle and pre times plus the last date, with a copy helper for
 * changing selected fields.
 */
using System;

namespace Assets.Scripts.DataTools.PersonalOffer
{
    public class CoolDownData
    {
        public int ActionTime;
        public int IdleTime;
        public int PreTime;
        public DateTime LastDate;

        public CoolDownData(int actionTime, int idleTime, int preTime, DateTime lastDate)
        {
            ActionTime = actionTime;
            IdleTime = idleTime;
            PreTime = preTime;
            LastDate = lastDate;
        }

        /// <summary>
        /// Returns a new instance and leaves this one unchanged. Any argument left null keeps the
        /// current value, so CopyWith(idleTime: 60) on (10, 30, 5, d) gives (10, 60, 5, d).
        /// </summary>
        public CoolDownData CopyWith(int? actionTime = null, int? idleTime = null, int? preTime = null, DateTime? lastDate = null)
        {
            return new CoolDownData(
                actionTime ?? ActionTime, 
                idleTime ?? IdleTime, 
                preTime ?? PreTime, 
                lastDate ?? LastDate
                );
        }

        public override string ToString()
        {
            return $"{{ ActionTime: {ActionTime}, IdleTime: {IdleTime}, PreTime: {PreTime}, LastDate: {LastDate} }}";
        }
    }
}
