// Stand-in of the phone's shell (Microsoft.Phone.Shell), launchers (Microsoft.Phone.Tasks) and store
// licence (Microsoft.Phone.Marketplace). What the phone would show of them goes to PhoneEnvironment's output.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;
using StandIn;

namespace Microsoft.Phone.Shell
{
    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public enum IdleDetectionMode { Enabled, Disabled }

    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }

        /// <summary>Kept while the app is away, even when its process ends.</summary>
        public IDictionary<string, object> State { get; } = new Dictionary<string, object>();
        public IdleDetectionMode UserIdleDetectionMode { get; set; }
        public IdleDetectionMode ApplicationIdleDetectionMode { get; set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ClosingEventArgs> Closing;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;

        internal void RaiseLaunching()
        {
            if (Launching != null) Launching(this, new LaunchingEventArgs());
        }

        internal void RaiseClosing()
        {
            if (Closing != null) Closing(this, new ClosingEventArgs());
        }

        internal void RaiseActivated()
        {
            if (Activated != null) Activated(this, new ActivatedEventArgs());
        }

        internal void RaiseDeactivated()
        {
            if (Deactivated != null) Deactivated(this, new DeactivatedEventArgs());
        }
    }

    public class ProgressIndicator
    {
        public bool IsVisible { get; set; }
        public bool IsIndeterminate { get; set; }
        public string Text { get; set; }
    }

    public static class SystemTray
    {
        private static readonly Dictionary<DependencyObject, ProgressIndicator> Indicators =
            new Dictionary<DependencyObject, ProgressIndicator>();

        public static void SetProgressIndicator(DependencyObject element, ProgressIndicator progressIndicator)
        {
            // Only stored for GetProgressIndicator; nothing is shown, whereas the phone shows the
            // indicator in the system tray.
            Indicators[element] = progressIndicator;
        }

        public static ProgressIndicator GetProgressIndicator(DependencyObject element)
        {
            return Indicators.TryGetValue(element, out var indicator) ? indicator : null;
        }
    }

    [ContentProperty("Buttons")]
    public class ApplicationBar
    {
        public bool IsVisible { get; set; } = true;
        public IList Buttons { get; } = new List<object>();
    }

    public class ApplicationBarIconButton
    {
        public Uri IconUri { get; set; }
        public string Text { get; set; }
        public event EventHandler Click;

        internal void RaiseClick()
        {
            if (Click != null) Click(this, EventArgs.Empty);
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    public class SmsComposeTask
    {
        public string Body { get; set; }

        public void Show()
        {
            PhoneEnvironment.Show("SMS composed: " + Body);
        }
    }

    public class MarketplaceReviewTask
    {
        public void Show()
        {
            PhoneEnvironment.Show("Marketplace: review page opened");
        }
    }
}

namespace Microsoft.Phone.Marketplace
{
    /// <summary>The store's licence; this stand-in store has sold nothing, so every app is a trial.</summary>
    public class LicenseInformation
    {
        public bool IsTrial()
        {
            // Always true in this stub; on the phone it is false once the user has bought the app.
            return true;
        }
    }
}
