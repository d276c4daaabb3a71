/*
 * Builds a display string from the fixed app title followed by the executing assembly's major and
 * minor version numbers, joined by a dot.
 */
using System.Reflection;

namespace GuessingTheNumber.Helpers
{
    public class AppInfo
    {
        private const string AppName = "Guess the Number!";

        public string AppNameVer
        {
            get
            {
                var assembly = new AssemblyName(Assembly.GetExecutingAssembly().FullName);

                return string.Format("{0} {1}.{2}", AppName, assembly.Version.Major.ToString(), assembly.Version.Minor);
            }
        }
    }
}
