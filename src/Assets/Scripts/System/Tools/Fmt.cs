/*
 * Formats durations in seconds for display. FmtInterval splits the time into days, hours, minutes
 * and seconds and shows at most two units, starting from the largest non-zero one, each followed
 * by a localized unit word. FmtTimer gives a clock-style mm:ss or hh:mm:ss. In both, the delimiter
 * flag swaps the colon for a space.
 */
using I2.Loc;
using UnityEngine;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.Tools
{
    public static class Fmt
    {
        public static string FmtInterval(float interval, bool leadingZeroMinutes = false, bool timerDelimiterEnabled = true)
        {
            // Negative input is clamped to zero. Example: 90061 s gives 1 day, 1 hour, 1 minute
            // and 1 second left, and is shown as days and hours only.
            var totalSeconds = Mathf.Clamp(interval, 0.0f, float.MaxValue);
            int days = Mathf.FloorToInt(totalSeconds / 86400f);
            totalSeconds -= (days * 60 * 60 * 24);
            
            int hours = Mathf.FloorToInt(totalSeconds / 3600f);
            totalSeconds -= (hours * 60 * 60);

            int minutes = Mathf.FloorToInt(totalSeconds / 60f);
            totalSeconds -= (minutes * 60);

            var wordForDays = LocalizationManager.GetTranslation(ApplicationContainer.Instance.GlobalConst.DAYS_SINGLE_TEXT_LOCALIZATION);
            var wordForHours = LocalizationManager.GetTranslation(ApplicationContainer.Instance.GlobalConst.HOURS_SINGLE_TEXT_LOCALIZATION);
            var wordForMinutes = LocalizationManager.GetTranslation(ApplicationContainer.Instance.GlobalConst.MINUTES_SINGLE_TEXT_LOCALIZATION);
            var wordForSeconds = LocalizationManager.GetTranslation(ApplicationContainer.Instance.GlobalConst.SECONDS_SINGLE_TEXT_LOCALIZATION);
            
            var delimiter = timerDelimiterEnabled ? ":" : " ";
            
            var result = "";
            if (minutes == 0 && hours == 0 && days == 0)
            {
                // Under a minute, seconds always take two digits, so 5 gives 05 plus the seconds
                // word, prefixed with 0 minutes when leadingZeroMinutes is set.
                result = leadingZeroMinutes ? $"0{wordForMinutes}{delimiter}{Mathf.FloorToInt(totalSeconds):00}{wordForSeconds}" : $"{Mathf.FloorToInt(totalSeconds):00}{wordForSeconds}";
            } 
            else if (days > 0)
            {
                result = $"{days}{wordForDays}{delimiter}{hours}{wordForHours}";
            }
            else if (hours > 0)
            {
                result = $"{hours}{wordForHours}{delimiter}{minutes}{wordForMinutes}";
            }
            else if (minutes > 0 && totalSeconds > 0)
            {
                result = $"{minutes}{wordForMinutes}{delimiter}{Mathf.FloorToInt(totalSeconds):00}{wordForSeconds}";
            }
            else if (minutes > 0)
            {
                // Whole minutes only, e.g. 120 gives 2 and the minutes word.
                result = $"{minutes}{wordForMinutes}";
            }
            else
            { 
                result = $"{Mathf.FloorToInt(totalSeconds):00}"; 
            }

            return result;
        }

        /// <summary>
        /// Whole seconds, formatted as above; callers also write seconds.FmtInterval().
        /// </summary>
        public static string FmtInterval(this int interval, bool leadingZeroMinutes = false, bool timerDelimiterEnabled = true)
        {
            return FmtInterval((float)interval, leadingZeroMinutes, timerDelimiterEnabled);
        }

        /// <summary>
        /// Hours are not wrapped at a day: 90061 gives 25:01:01.
        /// </summary>
        public static string FmtTimer(int interval, bool timerDelimiterEnabled = true)
        {
            long seconds = interval;
            long hours = seconds / 3600;
            seconds -= (hours * 60 * 60);

            long minutes = seconds / 60;
            seconds -= (minutes * 60);

            var delimiter = timerDelimiterEnabled ? ":" : " ";
            if (hours == 0)
            {
                // Under an hour the hour field is left out: 75 gives 01:15.
                return $"{minutes:00}{delimiter}{seconds:00}";
            }
            else
            {
                return $"{hours:00}{delimiter}{minutes:00}{delimiter}{seconds:00}";
            }
        }
    }
}
