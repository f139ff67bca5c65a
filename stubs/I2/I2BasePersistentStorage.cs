// Stand-in for I2 Localization's settings storage (I2.Loc): keeps its settings in the engine's PlayerPrefs.
using UnityEngine;

namespace I2.Loc
{
    public class I2BasePersistentStorage
    {
        public virtual void SetSetting_String(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        public virtual string GetSetting_String(string key, string defaultValue)
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }
    }
}
