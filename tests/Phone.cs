using System;
using System.IO;
using System.Text.RegularExpressions;
using PhoneHost;

namespace Tests
{
    /// <summary>An app in the stand-in phone, as newly installed: with an empty store of its own.</summary>
    internal sealed class Phone
    {
        public readonly StringWriter Output = new StringWriter();
        public readonly string Store = Path.Combine(Path.GetTempPath(), "phone-tests", Guid.NewGuid().ToString("N"));
        private readonly string _app;
        public PhoneSession Session;
        public string Screen;

        public Phone(string app)
        {
            _app = app;
            Restart();
        }

        /// <summary>Closes the app, if it runs, and starts it again on the same store.</summary>
        public void Restart()
        {
            Session?.Close();
            Session = new PhoneSession(_app, Store, Output);
            Screen = Session.Screen;
        }

        public string Do(params string[] actions)
        {
            foreach (var action in actions) Screen = Session.Do(action);
            return Screen;
        }

        /// <summary>GuessingTheNumber's secret, as a shake shows it.</summary>
        public string Secret()
        {
            Do("shake");
            return Regex.Match(Output.ToString(), @"Telephone number is (\d+)\.").Groups[1].Value;
        }
    }
}
