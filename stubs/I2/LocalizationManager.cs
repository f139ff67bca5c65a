// Stand-in for I2 Localization's manager (I2.Loc): no language source ships (it is art), so a term translates to its own key, with its parameters applied.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private const string DEFAULT_LANGUAGE = "English";
        private const string LANGUAGE_SETTING_KEY = "I2 Language";
        private const string PARAMS_MANAGER_INTERFACE = "I2.Loc.ILocalizationParamsManager";
        private static readonly Regex s_paramRegex = new Regex(@"\{\[([^\]\}]+)\]\}");
        private static string s_currentLanguage;

        /// <summary>Where the chosen language is kept between runs.</summary>
        private static readonly I2BasePersistentStorage s_persistentStorage = new I2BasePersistentStorage();

        /// <summary>
        /// Global sources of {[PARAM]} values, asked after those under a local root. Their interface,
        /// ILocalizationParamsManager, is one of the project's own files (src/I2/Loc), out of this
        /// assembly's sight, so they are held as objects and asked through that interface.
        /// </summary>
        public static List<object> ParamManagers = new List<object>();

        /// <summary>The language in use; a choice is saved and read back in a later run.</summary>
        public static string CurrentLanguage
        {
            get => s_currentLanguage ??= s_persistentStorage.GetSetting_String(LANGUAGE_SETTING_KEY, DEFAULT_LANGUAGE);
            set
            {
                if (string.IsNullOrEmpty(value) || value == CurrentLanguage) return;
                s_currentLanguage = value;
                s_persistentStorage.SetSetting_String(LANGUAGE_SETTING_KEY, value);
            }
        }

        /// <summary>
        /// The term's text in the current language: with no language source, the term itself. With
        /// applyParameters its {[NAME]} placeholders take the values of the params managers under
        /// localParametersRoot, then of ParamManagers; a name that none knows stays as written.
        /// </summary>
        public static string GetTranslation(string term, bool FixForRTL = true, int maxLineLengthForRTL = 0,
            bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null,
            string overrideLanguage = null)
        {
            string translation = term;
            if (applyParameters) ApplyLocalizationParams(ref translation, localParametersRoot);
            return translation;
        }

        public static string GetTermTranslation(string term, bool FixForRTL = true, int maxLineLengthForRTL = 0,
            bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null,
            string overrideLanguage = null)
        {
            return GetTranslation(term, FixForRTL, maxLineLengthForRTL, ignoreRTLnumbers, applyParameters,
                localParametersRoot, overrideLanguage);
        }

        private static void ApplyLocalizationParams(ref string translation, GameObject root)
        {
            if (string.IsNullOrEmpty(translation)) return;
            translation = s_paramRegex.Replace(translation, match =>
            {
                string value = GetParameterValue(match.Groups[1].Value, root);
                return value ?? match.Value;
            });
        }

        private static string GetParameterValue(string param, GameObject root)
        {
            if (root != null)
            {
                foreach (var manager in root.GetComponentsInChildren<MonoBehaviour>(true))
                {
                    string value = AskManager(manager, param);
                    if (!string.IsNullOrEmpty(value)) return value;
                }
            }
            foreach (var manager in ParamManagers.ToArray())
            {
                string value = AskManager(manager, param);
                if (!string.IsNullOrEmpty(value)) return value;
            }
            return null;
        }

        /// <returns>the manager's value for the parameter; null when it is no ILocalizationParamsManager.</returns>
        private static string AskManager(object manager, string param)
        {
            Type managerInterface = manager?.GetType().GetInterface(PARAMS_MANAGER_INTERFACE);
            if (managerInterface == null) return null;
            return (string)managerInterface.GetMethod("GetParameterValue").Invoke(manager, new object[] { param });
        }
    }
}
