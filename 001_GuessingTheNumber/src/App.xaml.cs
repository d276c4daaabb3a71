/*
 * Sets up the phone application and holds the one Number view model that the main page binds to.
 * The constructor hooks the unhandled-exception handler, loads the XAML and builds the root frame,
 * which becomes the visual root only after its first navigation. Launching starts a fresh game.
 * Deactivation stores the view model in the phone's transient State under "MAIN", and activation
 * reads it back from there, or starts a new game if nothing was stored.
 */
using System.Windows;
using Microsoft.Phone.Controls;
using GuessingTheNumber.Helpers;
using GuessingTheNumber.ViewModel;

namespace GuessingTheNumber
{
    public partial class App : Application
    {
        /// <summary>
        /// This is the shared view model for MainPage. The launching or activated handler must set
        /// it before MainPage's constructor reads it.
        /// </summary>
        public Number MainDc;
        public PhoneApplicationFrame RootFrame { get; private set; }

        private bool phoneApplicationInitialized = false;

        public App()
        {
            UnhandledException += Application_UnhandledException;
            
            InitializeComponent();

            InitializePhoneApplication();
            
            if (System.Diagnostics.Debugger.IsAttached)
            {
                Application.Current.Host.Settings.EnableFrameRateCounter = true;
                // While a debugger is attached, the frame rate counter is shown and idle detection
                // is off, so the screen does not lock during a session.
                Microsoft.Phone.Shell.PhoneApplicationService.Current.UserIdleDetectionMode = Microsoft.Phone.Shell.IdleDetectionMode.Disabled;
            }
        }

        private void Application_Launching(object sender, Microsoft.Phone.Shell.LaunchingEventArgs e)
        {
            MainDc = new Number();
        }
        
        private void Application_Activated(object sender, Microsoft.Phone.Shell.ActivatedEventArgs e)
        {
            // The key must match the one used on deactivation. A missing entry gives a new game
            // with a fresh secret.
            MainDc = StateHelpers.GetFromState("MAIN", new Number());
        }

        private void Application_Deactivated(object sender, Microsoft.Phone.Shell.DeactivatedEventArgs e)
        {
            StateHelpers.SetToState("MAIN", MainDc);
        }

        private void Application_Closing(object sender, Microsoft.Phone.Shell.ClosingEventArgs e)
        {
        }
        
        private void RootFrame_NavigationFailed(object sender, System.Windows.Navigation.NavigationFailedEventArgs e)
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                System.Diagnostics.Debugger.Break();
            }
        }
        
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                System.Diagnostics.Debugger.Break();
            }
        }
        
        #region Phone application initialization

        private void InitializePhoneApplication()
        {
            if (phoneApplicationInitialized)
                return;

            RootFrame = new PhoneApplicationFrame();
            RootFrame.Navigated += CompleteInitializePhoneApplication;
            
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;
            
            phoneApplicationInitialized = true;
        }
        
        private void CompleteInitializePhoneApplication(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            // Setting the root visual on the first Navigated event keeps the frame off screen
            // until it has content. The handler then unsubscribes, so this runs only once.
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;
            
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        #endregion        
    }
}
