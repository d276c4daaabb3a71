using System.Diagnostics;
using System.Resources;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Shell;
using flashlight.Resources;
using UmengSDK;
using System.Windows.Threading;


namespace flashlight
{
    public partial class App : Application
    {
        private static Microsoft.Phone.Marketplace.LicenseInformation _licenseInfo = new Microsoft.Phone.Marketplace.LicenseInformation();

        /// <summary>
        /// Static, so every App reference shares one flag; it starts true and only CheckLicense
        /// writes it.
        /// </summary>
        private static bool _isTrial = true;
        public bool IsTrial
        {
            get
            {
                return _isTrial;
            }
        }

        private void CheckLicense()
        {
            // Runs on both launch and activation, so IsTrial reads true after either path.
            _isTrial = true;

        }

        public App()
        {
            InitializeComponent();
            InitializePhoneApplication();

            // Keep the screen on while debugging.
            if (Debugger.IsAttached)
            {
                // Stops the screen from dimming only while a debugger is attached, so pauses at
                // breakpoints don't let the device lock.
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }
        }

        /// <summary>
        /// Provides easy access to the root frame of the Phone Application.
        /// </summary>
        public PhoneApplicationFrame RootFrame { get; private set; }

        // This code is not executed when the application is reactivated
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            CheckLicense();
            // Lets the app keep running under the lock screen. The platform does not allow idle
            // detection to be re-enabled for the rest of the process once it is disabled.
            PhoneApplicationService.Current.ApplicationIdleDetectionMode = IdleDetectionMode.Disabled;
            // Counts fresh starts only. Returns from deactivation are reported by onActivated, so
            // one session is not counted twice.
            UmengAnalytics.onLaunching("YOUR_UMENG_APP_KEY", "umeng_channel");
        }

        // This code is not executed when the application is first launched
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            CheckLicense();
            UmengAnalytics.onActivated("YOUR_UMENG_APP_KEY", "umeng_channel");
        }

        // This code is not executed when the application is reactivated
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
        }

        // This code is not executed when the application is closing
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
        }

        // Code to execute if a navigation fails
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // A navigation has failed; break into the debugger
                Debugger.Break();
            }
        }

        // Code to execute on Unhandled Exceptions
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                Debugger.Break();
            }
        }

        #region Phone application initialization
        private bool phoneApplicationInitialized;

        private void InitializePhoneApplication()
        {
            // Keeps the handlers from being attached twice if this is called again.
            if (phoneApplicationInitialized)
                return;

            // Create the frame but don't set it as RootVisual yet; this allows the splash
            // screen to remain active until the application is ready to render.
            RootFrame = new PhoneApplicationFrame();
            // RootVisual is assigned on the first Navigated event, so the splash screen stays up
            // until the first page can render.
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // Handle navigation failures
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;
            
            // Set last, so a throw above leaves the flag false and a retry starts over.
            phoneApplicationInitialized = true;
        }

        // Do not add any additional code to this method
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // Set the root visual to allow the application to render
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;
            
            // Remove this handler since it is no longer needed
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }
        #endregion
    }
}
