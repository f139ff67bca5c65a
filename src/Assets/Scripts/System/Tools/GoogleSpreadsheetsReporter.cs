/*
 * Sends an analytics event as a posted form to a fixed web script address: the device model, the
 * event name and its parameters as one text field.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Assets.Scripts.System.Tools
{
    public static class GoogleSpreadsheetsReporter
    {
        private static readonly string SEND_URL
            = @"https://script.google.com/macros/s/YOUR_SCRIPT_ID/exec";

        public static void ReportAnalyticsEvent(AnalyticsEvent evt)
        {
            WWWForm form = new WWWForm();

            form.AddField("deviceModel", SystemInfo.deviceModel);
            form.AddField("eventName", evt.GetName());

            Dictionary<string, string> parameters = evt.GetParams();
            string stringParams = string.Empty;
            foreach (var param in parameters)
            {
                stringParams += (param.Key + ": " + param.Value + "\n");
            }
            if (parameters.Count > 0)
            {
                // Drops the trailing newline: Remove cuts from that index to the end, so a: 1 and
                // b: 2 become two lines with no newline after the last. With no parameters, an
                // empty string is sent.
                int delimiter = stringParams.LastIndexOf('\n');
                stringParams = stringParams.Remove(delimiter); // Remove last \n
            }
            form.AddField("eventParams", stringParams);

            Send(form);
        }

        private static void Send(WWWForm form)
        {
            UnityWebRequest www = UnityWebRequest.Post(SEND_URL, form);
            // The request is only started; nothing waits for it or reads its result.
            www.SendWebRequest();
        }
    }
}
