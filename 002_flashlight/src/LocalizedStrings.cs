/*
 * Exposes one shared AppResources instance through an instance property, so every LocalizedStrings
 * object hands out the same resources.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using flashlight.Resources;

namespace flashlight
{
    public class LocalizedStrings
    {
        private static AppResources _localizedResources = new AppResources();

        public AppResources LocalizedResources { get { return _localizedResources; } }
    }
}
