// The stand-in phone as a program and a test use it: each app process is a load context of its own,
// into which the app's assemblies, the platform stand-in and a Phone are loaded afresh.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

namespace PhoneHost
{
    public sealed class PhoneSession
    {
        private readonly string _app;
        private readonly string _store;
        private readonly TextWriter _output;
        private dynamic _phone;
        private bool _tombstoned;

        /// <summary>Launches the app with its isolated store in the folder given.</summary>
        public PhoneSession(string app, string store, TextWriter output)
        {
            _app = app;
            _store = store;
            _output = output;
            _phone = NewProcess();
            _phone.Launch();
        }

        public string Screen { get { return _phone.Screen(); } }
        public bool Closed { get { return _phone.Closed; } }

        /// <summary>Does one action and returns the screen after it.</summary>
        public string Do(string action)
        {
            if (action.Trim() == "tombstone")
            {
                _tombstoned = true;
                return "(the phone has ended the app's process)\n";
            }
            if (action.Trim() != "activate" || !_tombstoned) return _phone.Do(action);
            var state = _phone.State;
            var journal = _phone.Journal;
            _phone = NewProcess();
            _tombstoned = false;
            return _phone.Reactivate(state, journal);
        }

        public string TextOf(string name)
        {
            return _phone.TextOf(name);
        }

        public void Close()
        {
            if (!_tombstoned) _phone.Close();
        }

        private dynamic NewProcess()
        {
            var host = new AppLoadContext().LoadFromAssemblyPath(typeof(Phone).Assembly.Location);
            return Activator.CreateInstance(host.GetType(typeof(Phone).FullName), _app, _store, _output);
        }

        private sealed class AppLoadContext : AssemblyLoadContext
        {
            protected override Assembly Load(AssemblyName name)
            {
                var path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
                return File.Exists(path) ? LoadFromAssemblyPath(path) : null;
            }
        }
    }
}
