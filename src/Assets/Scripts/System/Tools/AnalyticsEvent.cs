/*
 * Base class for all analytics events. Subclasses set name in their Init overloads and fill a
 * string-to-string parameter map through AddParameter, which GameAnalytics.Fire later reads
 * through GetName and GetParams.
 */
using Assets.Scripts.System.Application;
using System.Collections.Generic;

namespace Assets.Scripts.System.Tools
{
    public abstract class AnalyticsEvent
    {
        /// <summary>
        /// Keys are unique and the first value written for a key wins. GetParams returns this same
        /// dictionary.
        /// </summary>
        private Dictionary<string, string> parameters = new Dictionary<string, string>();

        protected string name;
        protected string version;

        public virtual void Init()
        {
            version = Singleton<ApplicationContainer>.Instance.FileManager.GetVersionScenario();
        }

        public void AddParameter(string key, string value)
        {
            if (parameters.ContainsKey(key))
                return;
            
            parameters.Add(key, value);
        }

        /// <summary>
        /// Int arguments, such as completed-level counts, bind to this overload and are stored as
        /// decimal strings.
        /// </summary>
        public void AddParameter(string key, long value)
        {
            if (parameters.ContainsKey(key))
                return;
            
            parameters.Add(key, value.ToString());
        }

        /// <summary>
        /// Formatted with the current culture, so 2.5 may be stored as "2,5" on some devices.
        /// </summary>
        public void AddParameter(string key, double value)
        {
            if (parameters.ContainsKey(key))
                return;
            
            parameters.Add(key, value.ToString());
        }

        public string GetName()
        {
            return this.name;
        }

        public Dictionary<string, string> GetParams()
        {
            return this.parameters;
        }

        protected string GetAtribut(string type)
        {
            return string.Empty;
        }
    }
}
