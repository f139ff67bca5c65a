/*
 * Creates and dispatches analytics events. MakeEvent constructs an event and runs its base Init
 * before the caller's typed Init. Fire checks the event and writes its name and parameters to the
 * Unity log, also passing it to the spreadsheet reporter in debug mode.
 */
using Assets.Scripts.System.Application;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.System.Tools
{
    public static class GameAnalytics
    {
        public static T MakeEvent<T>() where T : AnalyticsEvent
        {
            // Requires a public parameterless constructor, which every AnalyticsEvent subclass
            // here has by default.
            T evt = global::System.Activator.CreateInstance<T>();
            evt.Init();
            return evt;
        }

        public static bool Fire(AnalyticsEvent evt)
        {
            // Each guard returns false without logging: when the typed Init never set a name, when
            // called outside gameplay, or when no holder is registered.
            if (string.IsNullOrEmpty(evt.GetName()))
                return false;
            if (!ApplicationContainer.InGame())
                return false;
            if (Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder == null)
                return false;

            if (Singleton<ApplicationContainer>.Instance.IsDebugMode)
            {
                GoogleSpreadsheetsReporter.ReportAnalyticsEvent(evt);
            }

            Dictionary<string, string> dicr = evt.GetParams();
            string eventParams = string.Empty;
            // Builds one "key: value" line per parameter, in dictionary order.
            foreach (KeyValuePair<string, string> pair in dicr)
                eventParams += pair.Key + ": " + pair.Value + "\n";

            Debug.Log("[ANALYTICS] EventName: " + evt.GetName() + ", \nParams: \n" + eventParams);

            return true;
        }
    }
}
