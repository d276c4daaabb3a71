/*
 * Persists the flashlight's user preferences as typed values in the phone's per-application
 * isolated settings dictionary. Each property reads through GetValueOrDefault, which returns the
 * stored value when its key exists and the matching default constant otherwise. Each property
 * writes through AddOrUpdateValue, then calls Save at once. All members share the one settings
 * reference taken in the constructor, so when that reference is null, reads fall back to defaults
 * and writes are dropped. Each setting is made of a key constant, a default constant and a
 * property that follows this read/write pair.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.IO.IsolatedStorage;
namespace flashlight
{
    public class AppSettings
    {
        /// <summary>
        /// Shared by every accessor; captured once in the constructor, and null when
        /// ApplicationSettings could not be obtained.
        /// </summary>
        IsolatedStorageSettings _isolatedStorageSettings;  //用于存储配置信息到手机
        /// <summary>
        /// Each property reads and writes under its own key; renaming a key leaves the old stored
        /// value unreachable, so the property reads its default again.
        /// </summary>
        const string RunOnLockSettingKeyName = "RunOnLockSetting";
        const string PreventLockSettingKeyName = "PreventLockSetting";
        const string LightOnStartSettingKeyName = "LightOnStartSetting";
        const string ShakeSwitchSettingKeyName = "ShakeSwitchSetting";
        const string ShutterSwitchSettingKeyName = "ShutterSwitchSetting";
        const string EnableCompassSettingKeyName = "EnableCompassSetting";
        const string ShowBatteryInfoSettingKeyName = "ShowBatteryInfoSetting";
        const string TileWithContentSettingKeyName = "TileWithContentSetting";
        const string CurrentCultureSettingKeyName = "CurrentCultureSetting";
        const string IsNewUserSettingKeyName = "IsNewUserSetting";
     

        /// <summary>
        /// Getters return these defaults only while the key is absent; they are never written to
        /// storage until a setter runs.
        /// </summary>
        const bool RunOnLockSettingDefault = true;
        const bool PreventLockSettingDefault = false;
        const bool LightOnStartSettingDefault = true;
        const bool ShakeSwitchSettingDefault = false;
        const bool ShutterSwitchSettingDefault = true;
        const bool EnableCompassSettingDefault = true;
        const bool ShowBatteryInfoSettingDefault = true;
        const bool TileWithContentSettingDefault = false;
        const string CurrentCultureSettingDefault = "en-US";
        const bool IsNewUserSettingDefault = true;

        public AppSettings()
        {
            try
            {
                // If this throws, the field stays null: every setting then reads as its default
                // and nothing is stored.
                this._isolatedStorageSettings = IsolatedStorageSettings.ApplicationSettings;
            }
            catch (Exception)
            {
                // Just ignore the exceptions
            }
        }

        /// <summary>
        /// Every setter stores and then saves at once, and calls Save even when AddOrUpdateValue
        /// reports no change, so assigning the current value still triggers a save.
        /// </summary>
        public bool PreventLockSetting
        {
            get
            {
                return GetValueOrDefault<bool>(PreventLockSettingKeyName, PreventLockSettingDefault);
            }
            set
            {
                AddOrUpdateValue(PreventLockSettingKeyName, value);
                Save();
            }
        }

        public bool ShakeSwitchSetting
        {
            get
            {
                return GetValueOrDefault<bool>(ShakeSwitchSettingKeyName, ShakeSwitchSettingDefault);
            }
            set
            {
                AddOrUpdateValue(ShakeSwitchSettingKeyName, value);
                Save();
            }
        }

        public bool RunOnLockSetting
        {
            get
            {
                return GetValueOrDefault<bool>(RunOnLockSettingKeyName, RunOnLockSettingDefault);
            }
            set
            {
                AddOrUpdateValue(RunOnLockSettingKeyName, value);
                Save();
            }
        }


        public bool LightOnStartSetting
        {
            get
            {
                return GetValueOrDefault<bool>(LightOnStartSettingKeyName, LightOnStartSettingDefault);
            }
            set
            {
                AddOrUpdateValue(LightOnStartSettingKeyName, value);
                Save();
            }
        }

        public bool ShutterSwitchSetting
        {
            get
            {
                return GetValueOrDefault<bool>(ShutterSwitchSettingKeyName, ShutterSwitchSettingDefault);
            }
            set
            {
                AddOrUpdateValue(ShutterSwitchSettingKeyName, value);
                Save();
            }
        }

        public bool EnableCompassSetting
        {
            get
            {
                return GetValueOrDefault<bool>(EnableCompassSettingKeyName, EnableCompassSettingDefault);
            }
            set
            {
                AddOrUpdateValue(EnableCompassSettingKeyName, value);
                Save();
            }
        }

        public bool ShowBatteryInfoSetting
        {
            get
            {
                return GetValueOrDefault<bool>(ShowBatteryInfoSettingKeyName, ShowBatteryInfoSettingDefault);
            }
            set
            {
                AddOrUpdateValue(ShowBatteryInfoSettingKeyName, value);
                Save();
            }
        }

        public bool TileWithContentSetting
        {
            get
            {
                return GetValueOrDefault<bool>(TileWithContentSettingKeyName, TileWithContentSettingDefault);
            }
            set
            {
                AddOrUpdateValue(TileWithContentSettingKeyName, value);
                Save();
            }
        }
        /// <summary>
        /// The only non-bool setting; assigning null stores null under the key, and the getter then
        /// returns null rather than en-US because the key exists.
        /// </summary>
        public string CurrentCultureSetting
        {
            get
            {
                return GetValueOrDefault<string>(CurrentCultureSettingKeyName, CurrentCultureSettingDefault);
            }
            set
            {
                AddOrUpdateValue(CurrentCultureSettingKeyName, value);
                Save();
            }
        }

        /// <summary>
        /// Reads true on a fresh install until something assigns it; after that it returns whatever
        /// was last assigned.
        /// </summary>
        public bool IsNewUserSetting
        {
            get
            {
                return GetValueOrDefault<bool>(IsNewUserSettingKeyName, IsNewUserSettingDefault);
            }
            set
            {
                AddOrUpdateValue(IsNewUserSettingKeyName, value);
                Save();
            }
        }

        /// <summary>
        /// Returns true only when the dictionary actually changed: either a new key was added, or
        /// an existing value differs by Object.Equals. That call compares boxed bools by value, so
        /// storing true over a stored true returns false and writes nothing. Returns false when the
        /// store is null. It does not persist anything itself; Save must follow.
        /// </summary>
        public bool AddOrUpdateValue(string Key, Object value)
        {
            bool valueChanged = false;

            if (_isolatedStorageSettings == null) return valueChanged;
            if (_isolatedStorageSettings.Contains(Key))
            {
                if (!Object.Equals(_isolatedStorageSettings[Key], value))
                {
                    _isolatedStorageSettings[Key] = value;
                    valueChanged = true;
                }
            }
            else
            {
                _isolatedStorageSettings.Add(Key, value);
                valueChanged = true;
            }
            return valueChanged;
        }

        /// <summary>
        /// Key presence decides, not the stored value: when the key exists, its value is cast to
        /// valueType. A value stored under another type, such as a string read as bool, therefore
        /// throws InvalidCastException instead of yielding the default.
        /// </summary>
        public valueType GetValueOrDefault<valueType>(string Key, valueType defaultValue)
        {
            valueType value;

            if (_isolatedStorageSettings != null && _isolatedStorageSettings.Contains(Key))
            {
                value = (valueType)_isolatedStorageSettings[Key];
            }
            else
            {
                value = defaultValue;
            }
            return value;
        }
        /// <summary>
        /// Writes the dictionary's current contents to isolated storage; does nothing when the
        /// store is null.
        /// </summary>
        public void Save()
        {
            if (_isolatedStorageSettings != null) _isolatedStorageSettings.Save();
        }
    }
}
