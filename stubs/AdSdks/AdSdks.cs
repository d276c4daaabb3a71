// Stand-ins of the ad and analytics SDKs that flashlight uses (AdDuplex, GHAdSDK, UmengSDK), whose
// networks can't be reached from here. The stand-in phone answers for the ad network (`ad ...`), and
// what the analytics are told goes to PhoneEnvironment's output.
using System;
using System.Windows.Controls;
using StandIn;

namespace AdDuplex
{
    public class AdControl : Control
    {
        public string AppId { get; set; }
    }
}

namespace GHAdSDK
{
    public class DescriptionEventArgs : EventArgs
    {
        public DescriptionEventArgs(string description)
        {
            Description = description;
        }

        public string Description { get; }
    }

    public class GHAdView : Control
    {
        public string AdUnitId { get; set; }
        public event EventHandler<DescriptionEventArgs> GHAdSuccess;
        public event EventHandler<DescriptionEventArgs> GHAdFailure;
        public event EventHandler GHAdClosed;

        /// <summary>The ad network's answer: success, failure or close.</summary>
        internal void Answer(string answer)
        {
            var handler = answer == "success" ? GHAdSuccess : answer == "failure" ? GHAdFailure : null;
            if (handler != null) handler(this, new DescriptionEventArgs(answer + " for " + AdUnitId));
            if (answer == "close" && GHAdClosed != null) GHAdClosed(this, EventArgs.Empty);
        }
    }
}

namespace UmengSDK
{
    public static class UmengAnalytics
    {
        public static void onLaunching(string appKey, string channel)
        {
            PhoneEnvironment.Show("Umeng: onLaunching " + appKey + " " + channel);
        }

        public static void onActivated(string appKey, string channel)
        {
            PhoneEnvironment.Show("Umeng: onActivated " + appKey + " " + channel);
        }
    }
}
