// Stand-in of the phone's isolated storage (System.IO.IsolatedStorage): the app's store is one folder of
// this machine, PhoneEnvironment.StoreFolder; the settings are a file in it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using StandIn;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageFile : IDisposable
    {
        public static IsolatedStorageFile GetUserStoreForApplication()
        {
            Directory.CreateDirectory(PhoneEnvironment.StoreFolder);
            return new IsolatedStorageFile();
        }

        /// <summary>Deletes the store and all that is in it.</summary>
        public void Remove()
        {
            if (Directory.Exists(PhoneEnvironment.StoreFolder)) Directory.Delete(PhoneEnvironment.StoreFolder, true);
        }

        public void Dispose()
        {
        }
    }

    public sealed class IsolatedStorageSettings
    {
        private static IsolatedStorageSettings _applicationSettings;
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        private static string FileName { get { return Path.Combine(PhoneEnvironment.StoreFolder, "__ApplicationSettings"); } }

        /// <summary>Read from the store the first time it is asked for.</summary>
        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                if (_applicationSettings != null) return _applicationSettings;
                _applicationSettings = new IsolatedStorageSettings();
                if (File.Exists(FileName))
                    foreach (var line in File.ReadAllLines(FileName).Select(l => l.Split('\t')))
                        _applicationSettings._values[line[0]] = Convert.ChangeType(line[2], Type.GetType(line[1]), CultureInfo.InvariantCulture);
                return _applicationSettings;
            }
        }

        public object this[string key]
        {
            get { return _values[key]; }
            set { _values[key] = value; }
        }

        public bool Contains(string key)
        {
            return _values.ContainsKey(key);
        }

        public void Add(string key, object value)
        {
            _values.Add(key, value);
        }

        public void Save()
        {
            IsolatedStorageFile.GetUserStoreForApplication().Dispose();
            File.WriteAllLines(FileName, _values.Select(v =>
                v.Key + "\t" + v.Value.GetType().FullName + "\t" + Convert.ToString(v.Value, CultureInfo.InvariantCulture)));
        }

        /// <summary>As Silverlight does when the application exits.</summary>
        internal static void SaveOnExit()
        {
            if (_applicationSettings != null) _applicationSettings.Save();
        }
    }
}
