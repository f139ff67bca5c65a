/*
 * Provides profile-scoped persistence for typed game data. Subclasses of AbstractDataState declare
 * their fields in InitProperties by calling InitSimple, which reads each value from PlayerPrefs
 * under a key prefixed with the current profile ID and returns a DataAccessor that writes back on
 * change. The Cloud and Local bases decide whether each write also notifies PlayFabService, and
 * the Cached variants let the factory keep one shared instance. Every accessor is registered on
 * its owner, so Serialize and Deserialize turn the whole state into and out of one flat JSON
 * object. InstanceKey names a state as a type name plus arguments.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Assets.Scripts.System.Application;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Assets.Scripts.System.DataBase.Tools
{
    /// <summary>
    /// Writes through accessors of these states also pass the state's instance key to
    /// PlayFabService.
    /// </summary>
    public abstract class CloudDataState : AbstractDataState
    {
        protected override bool UseCloud => true;
    }

    /// <summary>
    /// Instances of cached states are stored by DataStateFactory and returned again for later
    /// requests with an equal key.
    /// </summary>
    public abstract class CloudDataStateCached : CloudDataState
    {
        public override bool UseCache => true;
    }

    public abstract class LocalDataState : AbstractDataState
    {
        protected override bool UseCloud => false;
    }

    public abstract class LocalDataStateCached : LocalDataState
    {
        public override bool UseCache => true;
    }

    public abstract class AbstractDataState
    {
        protected abstract void InitProperties();

        public InstanceKey InstanceKey { get; private set; }

        private readonly List<IDataAccessor> propsDictionary = new List<IDataAccessor>();

        private bool isInstanceInitialized;

        /// <summary>
        /// Sets InstanceKey before calling InitProperties because InitSimple formats its key
        /// templates from InstanceKey.Args. A second call throws, so an instance stays bound to one
        /// key.
        /// </summary>
        public void InitInstance(InstanceKey key)
        {
            if (isInstanceInitialized)
            {
                throw new Exception("DataState reinitialization not allowed");
            }

            InstanceKey = key;
            InitProperties();
            isInstanceInitialized = true;
        }

        public virtual bool UseCache { get; } = false;
        /// <summary>
        /// Matters only when UseCloud is true, where it makes InitSimple choose SaveImmediate over
        /// MarkToSave.
        /// </summary>
        public virtual bool SaveToCloudImmediate { get; } = false;

        protected abstract bool UseCloud { get; }

        private static readonly char m_separator = '_';

        protected static bool HasKey(string key)
        {
            // Prefixes the key with the current profile ID and '_', so profile 3 and key "coins"
            // map to "3_coins". Every read and write below uses this scheme, so data saved under
            // one profile is not seen under another.
            string saveKey = $"{ApplicationContainer.Instance.DataBaseHolder.Profiles.CurrentProfileID}{m_separator}{key}";
            return PlayerPrefs.HasKey(saveKey);
        }

        protected static int GetInt(string key, int defaultValue)
        {
            string saveKey = $"{ApplicationContainer.Instance.DataBaseHolder.Profiles.CurrentProfileID}{m_separator}{key}";
            return PlayerPrefs.GetInt(saveKey, defaultValue);
        }

        protected static float GetFloat(string key, float defaultValue)
        {
            string saveKey = $"{ApplicationContainer.Instance.DataBaseHolder.Profiles.CurrentProfileID}{m_separator}{key}";
            return PlayerPrefs.GetFloat(saveKey, defaultValue);
        }

        protected static DateTime GetDateTime(string key, DateTime defaultValue)
        {
            // Set stores DateTimes as invariant-culture strings. A missing key reads as an empty
            // string, which fails to parse and yields defaultValue, as does any unparseable text.
            if (!DateTime.TryParse(GetString(key, string.Empty), CultureInfo.InvariantCulture,
                                   DateTimeStyles.None, out DateTime date))
                return defaultValue;

            return date;
        }

        protected static string GetString(string key, string defaultValue)
        {
            string saveKey = $"{ApplicationContainer.Instance.DataBaseHolder.Profiles.CurrentProfileID}{m_separator}{key}";
            return PlayerPrefs.GetString(saveKey, defaultValue);
        }

        protected static void Set(string key, int value)
        {
            string saveKey = $"{ApplicationContainer.Instance.DataBaseHolder.Profiles.CurrentProfileID}{m_separator}{key}";
            PlayerPrefs.SetInt(saveKey, value);
            // Each write flushes PlayerPrefs to disk immediately.
            PlayerPrefs.Save();
        }

        protected static void Set(string key, float value)
        {
            string saveKey = $"{ApplicationContainer.Instance.DataBaseHolder.Profiles.CurrentProfileID}{m_separator}{key}";
            PlayerPrefs.SetFloat(saveKey, value);
            PlayerPrefs.Save();
        }

        protected static void Set(string key, DateTime value) 
            => Set(key, value.ToString(CultureInfo.InvariantCulture));

        protected static void Set(string key, string value)
        {
            string saveKey = $"{ApplicationContainer.Instance.DataBaseHolder.Profiles.CurrentProfileID}{m_separator}{key}";
            PlayerPrefs.SetString(saveKey, value);
            PlayerPrefs.Save();
        }

        public virtual string Serialize()
        {
            // JSON property names are the accessors' formatted keys without the profile prefix;
            // two accessors with the same key would make Add throw.
            var jObj = new JObject();
            foreach (var data in propsDictionary)
            {
                jObj.Add(data.Key, data.Serialize());
            }

            return jObj.ToString(Formatting.None);
        }

        public virtual void Deserialize(string data)
        {
            try
            {
                var jObj = JObject.Parse(data);
                foreach (var accessor in propsDictionary)
                {
                    // An accessor whose key is absent from the JSON is cleared, which also saves
                    // the default value. Deserializing therefore replaces the whole state rather
                    // than merging into it.
                    JToken token = jObj[accessor.Key];
                    if (token != null)
                        accessor.Deserialize(token);
                    else
                        accessor.Clear();
                }
            }
            catch (Exception e)
            {
                // Parse and conversion errors are only logged; accessors handled before the
                // failure keep their new values.
                UnityEngine.Debug.LogError(e);
            }
        }

        protected DataAccessor<T> InitSimple<T>(string template, T defaultValue)
        {
            var playFabSrv = ApplicationContainer.Instance.DataBaseHolder.PlayFabService;
            // Fills the template's placeholders from the instance arguments. For example, template
            // "stars_{0}" with Args ["5"] gives "stars_5".
            string key = string.Format(template, InstanceKey.Args.ToArray());

            Action<InstanceKey> cloudSave;

            // Chooses once per accessor how a write reaches the cloud: an immediate save, marking
            // for a later save, or nothing for local states.
            if (UseCloud && SaveToCloudImmediate)
                cloudSave = playFabSrv.SaveImmediate;
            else if (UseCloud)
                cloudSave = playFabSrv.MarkToSave;
            else
                cloudSave = _ => { };

            T value = default(T);

            Action<T> setValue = null;
            // Only int, float, string and DateTime are handled. For any other T the value stays
            // default and setValue stays null, which DataAccessor turns into a no-op save, so
            // writes then change memory only.
            switch (Type.GetTypeCode(typeof(T)))
            {
                case TypeCode.Int32:
                    // The default is converted to int for the PlayerPrefs call, and the result is
                    // converted back to T. Each setter writes locally first and then triggers the
                    // chosen cloud save with this state's key.
                    value = (T) Convert.ChangeType(GetInt(key, (int) Convert.ChangeType(defaultValue, typeof(int))), typeof(T));
                    setValue = (v) =>
                               {
                                   Set(key, (int) Convert.ChangeType(v, typeof(int)));
                                   cloudSave(InstanceKey);
                               };

                    break;
                case TypeCode.Single:
                    value = (T) Convert.ChangeType(GetFloat(key, (float) Convert.ChangeType(defaultValue, typeof(float))), typeof(T));
                    setValue = (v) =>
                               {
                                   Set(key, (float) Convert.ChangeType(v, typeof(float)));
                                   cloudSave(InstanceKey);
                               };

                    break;

                case TypeCode.String:
                    value = (T) Convert.ChangeType(GetString(key, (string) Convert.ChangeType(defaultValue, typeof(string))), typeof(T));
                    setValue = (v) =>
                               {
                                   Set(key, (string) Convert.ChangeType(v, typeof(string)));
                                   cloudSave(InstanceKey);
                               };

                    break;
                case TypeCode.DateTime:
                    value = (T) Convert.ChangeType(GetDateTime(key, (DateTime) Convert.ChangeType(defaultValue, typeof(DateTime))), typeof(T));
                    setValue = (v) =>
                               {
                                   Set(key, (DateTime) Convert.ChangeType(v, typeof(DateTime)));
                                   cloudSave(InstanceKey);
                               };

                    break;
                default:
                    UnityEngine.Debug.LogError($"Not supported type in data init: '{typeof(T).Name}' for key '{key}'");
                    break;
            }

            // HasValue reflects whether PlayerPrefs already held the key, which lets
            // Get(defaultValue) tell a stored value from an unsaved one. Adding the accessor to
            // the list makes it part of Serialize and Deserialize.
            var accessor = new DataAccessor<T>(key, HasKey(key), value, setValue);
            propsDictionary.Add(accessor);

            return accessor;
        }
    }

    /// <summary>
    /// Identifies a data state by type name plus string arguments joined with '#'. "Level#4#2"
    /// splits into Key "Level" and Args ["4","2"], and ToString rebuilds the same string.
    /// </summary>
    public class InstanceKey
    {
        private const    string   SPLITTER = "#";
        public readonly  string   Key;
        public readonly  string[] Args;

        public InstanceKey(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                // Null or empty input leaves both Key and Args null.
                return;
            }

            var split = str.Split(new[] { SPLITTER }, StringSplitOptions.None);
            Key = split[0];
            Args = split.Skip(1).ToArray();
        }

        public InstanceKey(string key, string[] args)
        {
            Key  = key;
            Args = args;
        }

        public          override bool   Equals(object other) => other is InstanceKey instKey && Equals(instKey);
        protected          bool   Equals(InstanceKey    other) => Key == other.Key && Args.SequenceEqual(other.Args);
        /// <summary>
        /// Equal keys always hash alike because sequence-equal Args join to the same string. Args
        /// ["a#b"] and ["a","b"] also share a hash but are not equal.
        /// </summary>
        public override int    GetHashCode()                    => (Key != null ? Key.GetHashCode() : 0) * 397 ^ (Args != null ? string.Join(SPLITTER, Args).GetHashCode() : 0);
        public override string ToString()                       => Args.Length == 0 ? Key : Key + SPLITTER + string.Join(SPLITTER, Args);

        public static implicit operator String (InstanceKey key) => key.ToString();
    }

    public class DataAccessor<T> : IDataAccessor
    {
        public string Key { get; }
        public bool HasValue { get; private set; }

        private T value;
        private readonly Action<T> save;

        public DataAccessor(string dataKey, bool hasValue, T initValue, Action<T> saveAction)
        {
            Key = dataKey;
            HasValue = hasValue;
            value = initValue;
            // A null save action becomes a no-op, which is the case for types InitSimple does not
            // support.
            save = saveAction ?? (v => { });
        }

        public T Get() => value;
        public T Get(T defaultValue)
        {
            if (!HasValue)
                return defaultValue;

            return value;
        }

        public void Set(T newValue)
        {
            // Setting the current value again is skipped entirely: no PlayerPrefs or cloud write
            // happens, and setting a never-stored default leaves HasValue false.
            if (EqualityComparer<T>.Default.Equals(value, newValue))
                return;

            value = newValue;
            HasValue = true;
            save(value);
        }

        public JToken Serialize() => JToken.FromObject(value);

        public void Deserialize(JToken jToken)
        {
            // Unlike Set, Deserialize and Clear always call save, even when the value is
            // unchanged.
            value = jToken.Value<T>();
            HasValue = true;
            save(value);
        }

        public void Clear()
        {
            value = default;
            HasValue = false;
            save(value);
        }

        public static implicit operator T(DataAccessor<T> value) => value.Get();
    }

}
