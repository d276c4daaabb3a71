/*
 * Code-behind for the game page. It binds to the app's shared Number view model, selects the input
 * text on tap, opens the about page and, on a shake, shows the current secret in a message box.
 */
using System;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using ShakeGestures;
using GuessingTheNumber.ViewModel;
using System.Windows.Input;

namespace GuessingTheNumber
{
    public partial class MainPage : PhoneApplicationPage
    {
        public MainPage()
        {
            InitializeComponent();

            // This depends on App having set MainDc in its launching or activated handler before
            // the page is built.
            DataContext = (System.Windows.Application.Current as App).MainDc;

            ShakeGesturesHelper.Instance.ShakeGesture += new EventHandler<ShakeGestureEventArgs>(Instance_ShakeGesture);
            ShakeGesturesHelper.Instance.MinimumRequiredMovesForShake = 4;
            ShakeGesturesHelper.Instance.Active = true;
        }

        private void tbNumber_Tap(object sender, GestureEventArgs e)
        {
            // Selecting all lets the next keystrokes replace the previous guess instead of adding
            // to it.
            tbNumber.SelectAll();
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        private void Button_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            NavigationService.Navigate(new System.Uri("/About.xaml", System.UriKind.Relative));
        }

        void Instance_ShakeGesture(object sender, ShakeGestureEventArgs e)
        {
            // BeginInvoke queues the message box on the page's UI thread, where MessageBox must be
            // shown.
            Dispatcher.BeginInvoke(() =>
            {
                System.Windows.MessageBox.Show(String.Format("Telephone number is {0}.", 
                    (this.DataContext as Number).PhoneNumber));
            });
        }
    }
}
