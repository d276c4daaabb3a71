/*
 * Drives a flashlight page that lights the phone's camera LED by recording video with the lamp
 * enabled. Where no primary camera exists, it lights the screen instead through the Open and Shut
 * visual states. Every LED switch goes through SwitchTorchPower, which clears CanSwitch and
 * restarts a shared 1.4 s wait timer whose tick sets it back, so LED switches are spaced at least
 * that far apart. The same timer carries one-shot handlers that rebuild the VideoCamera after the
 * app is activated or, when running under lock, after the frame is obscured; each camera's
 * Initialized handler then re-enables the lamp and restores the light. An SOS timer steps through
 * 19 states, a compass drives a rotating dial and a direction label, and a shake or the shutter
 * key can toggle the light.
 */
using System;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Threading;
using Microsoft.Devices;
using Microsoft.Devices.Sensors;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using JetBrains.Annotations;
using ShakeGestures;
using UmengSDK;

namespace flashlight
{
    [UsedImplicitly]
    public sealed partial class MainPage : INotifyPropertyChanged
    {
        private readonly AppSettings _appSettings;
        private readonly Compass _compass;
        private readonly ProgressIndicator _progressIndicator;
        private readonly DispatcherTimer _sosTimer;
        private readonly DispatcherTimer _waitTimer;
        /// <summary>
        /// Gate for every light switch: false until the first camera initializes (or at once with
        /// no camera), and false again for 1.4 s after each LED switch.
        /// </summary>
        private bool _canSwitch;
        private double _compassAngle;
        private bool _hasLed;
        private bool _isTorchOn;
        /// <summary>
        /// True while the SOS sequence owns the light; while set, SwitchTorchPower shows no
        /// progress text and activation restarts the sequence instead of a steady light.
        /// </summary>
        private volatile bool _sosEnable;
        /// <summary>
        /// Position in the SOS sequence, 0 to 18, wrapped by SosTimer_OnTick.
        /// </summary>
        private int _sosStep;
        private VideoCamera _videoCamera;
        private VideoCameraVisualizer _videoCameraVisualizer;
		/// <summary>
		/// Set only when OnNavigatedTo finds a new user; the ad event handlers do nothing while it
		/// is false.
		/// </summary>
		private bool _showAd = false;

        public MainPage()
        {
            InitializeComponent();
            _appSettings = new AppSettings();
            // A zero interval makes the first SOS tick fire as soon as the timer starts;
            // SosTimer_OnTick then sets the real gap for each step.
            _sosTimer = new DispatcherTimer {Interval = TimeSpan.Zero};
            _sosTimer.Tick += SosTimer_OnTick;
            // 1.4 s is both the lockout after each LED switch and the delay before a camera is
            // rebuilt; WaitTimer_OnTick stays subscribed and ends the lockout on every tick.
            _waitTimer = new DispatcherTimer {Interval = TimeSpan.FromSeconds(1.4)};
            _waitTimer.Tick += WaitTimer_OnTick;
            // A shake needs at least 8 moves before InstanceOnShakeGesture fires.
            ShakeGesturesHelper.Instance.MinimumRequiredMovesForShake = 8;
            ShakeGesturesHelper.Instance.ShakeGesture += InstanceOnShakeGesture;
            ShakeGesturesHelper.Instance.Active = true;
            // Without a compass _compass stays null, which OnNavigatedTo and OnNavigatedFrom
            // check, and both dial surfaces are hidden.
            if (Compass.IsSupported)
            {
                _compass = new Compass {TimeBetweenUpdates = TimeSpan.FromMilliseconds(100)};
            }
            else
            {
                CompassSurface.Visibility = Visibility.Collapsed;
                CompassSurfaceNoLed.Visibility = Visibility.Collapsed;
            }
            CameraButtons.ShutterKeyPressed += CameraButtonsOnShutterKeyPressed;
            ((App) Application.Current).RootFrame.Obscured += RootFrameOnObscured;
            ((App) Application.Current).RootFrame.Unobscured += RootFrameOnUnobscured;
            PhoneApplicationService.Current.Deactivated += CurrentOnDeactivated;
            PhoneApplicationService.Current.Activated += CurrentOnActivated;
            _progressIndicator = new ProgressIndicator();
            SystemTray.SetProgressIndicator(this, _progressIndicator);
            // On every launch and every close, the app's whole isolated store is removed.
            PhoneApplicationService.Current.Launching += (sender, args) =>
                {
                    using (IsolatedStorageFile settings =
                                   IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        settings.Remove();
                    }
                };
            PhoneApplicationService.Current.Closing += (sender, args) =>
                {
                    using (IsolatedStorageFile settings =
                                   IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        settings.Remove();
                    }
                };
            // The UI culture name is stored for OnNavigatedTo, which picks the ad unit from it.
            _appSettings.CurrentCultureSetting = Thread.CurrentThread.CurrentUICulture.Name;
        }

        public bool HasLed
        {
            get { return _hasLed; }
            private set
            {
                if (value.Equals(_hasLed)) return;
                _hasLed = value;
                OnPropertyChanged("HasLed");
            }
        }

        public bool IsTorchOn
        {
            get { return _isTorchOn; }
            set
            {
                // Setting the same value, or any value during the lockout, is ignored, so a toggle
                // within 1.4 s of the last LED switch leaves the state unchanged.
                if (_isTorchOn == value || !CanSwitch) return;
                if (value.Equals(_isTorchOn) && value.Equals(false)) return;
                // _isTorchOn is stored before the SOS box is unchecked, so SosCheckBox_Unchecked
                // reads the light as off and calls SwitchTorchPower(false); with an LED, that call
                // starts the lockout and the SwitchTorchPower below then returns early.
                _isTorchOn = value;
                if (HasLed)
                {
                    if (SosCheckBox.IsChecked == true && !value) SosCheckBox.IsChecked = false;
                }
                else
                {
                    if (SosCheckBoxNoLed.IsChecked == true && !value) SosCheckBoxNoLed.IsChecked = false;
                }
                SwitchTorchPower(value);
                OnPropertyChanged("IsTorchOn");
            }
        }

        public bool CanSwitch
        {
            get { return _canSwitch; }
            set
            {
                if (value.Equals(_canSwitch)) return;
                _canSwitch = value;
                OnPropertyChanged("CanSwitch");
            }
        }

        public double CompassAngle
        {
            get { return _compassAngle; }
            private set
            {
                if (value.Equals(_compassAngle)) return;
                _compassAngle = value;
                OnPropertyChanged("CompassAngle");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Runs when the app returns from the background and the camera must be rebuilt. With a
        /// primary camera it shows the waiting indicator and hooks a one-shot handler onto the 1.4
        /// s wait timer, which builds the new camera; without one the screen light is used.
        /// </summary>
        private void CurrentOnActivated(object sender, ActivatedEventArgs activatedEventArgs)
        {
            if (Camera.IsCameraTypeSupported(CameraType.Primary))
            {
                _progressIndicator.IsVisible = true;
                _progressIndicator.IsIndeterminate = true;
				_progressIndicator.Text = flashlight.Resources.AppResources.WaitingForDevice;
                // HasLed is set through the dispatcher, and the layer choice below is queued after
                // it, so that choice reads the new value.
                Dispatcher.BeginInvoke(() => HasLed = true);
                // The same tick also runs WaitTimer_OnTick, which hides the indicator and sets
                // CanSwitch true.
                _waitTimer.Tick += WaitTimerOnActivated_OnTick;
                _waitTimer.Start();
            }
            else
            {
                Dispatcher.BeginInvoke(() => HasLed = false);
            }
            Dispatcher.BeginInvoke(() =>
            {
                if (HasLed)
                {
                    DefaultLayer.Visibility = Visibility.Visible;
                    NoLedLayer.Visibility = Visibility.Collapsed;
                }
                else
                {
                    DefaultLayer.Visibility = Visibility.Collapsed;
                    NoLedLayer.Visibility = Visibility.Visible;
                }
            });
        }

        /// <summary>
        /// Builds a new camera on the existing visualizer, then unhooks itself so later ticks of
        /// the shared timer skip it.
        /// </summary>
        private void WaitTimerOnActivated_OnTick(object sender, EventArgs eventArgs)
        {
            _videoCamera = new VideoCamera();
            _videoCameraVisualizer.SetSource(_videoCamera);
            _videoCamera.Initialized += VideoCameraOnInitializedOnActivated;
            _waitTimer.Tick -= WaitTimerOnActivated_OnTick;
            _waitTimer.Stop();
        }

        /// <summary>
        /// A steady light is relit only if IsTorchOn was on; an SOS run restarts at step 0 with a
        /// zero interval, so its first tick comes at once. The handler unhooks itself and serves
        /// one initialization only.
        /// </summary>
        private void VideoCameraOnInitializedOnActivated(object sender, EventArgs eventArgs)
        {
            Dispatcher.BeginInvoke(() =>
            {
                _videoCamera.LampEnabled = true;
                if (!_sosEnable)
                {
                    if (IsTorchOn)
                    {
                        SwitchTorchPower(true);
                    }
                }
                else
                {
                    _sosTimer.Interval = TimeSpan.Zero;
                    _sosStep = 0;
                    _sosTimer.Start();
                }
            });
            _videoCamera.Initialized -= VideoCameraOnInitializedOnActivated;
        }

        /// <summary>
        /// Turns the light off, unless the lockout is running, and pauses SOS. _sosEnable stays
        /// set, so CurrentOnActivated restarts the sequence.
        /// </summary>
        private void CurrentOnDeactivated(object sender, DeactivatedEventArgs deactivatedEventArgs)
        {
            SwitchTorchPower(false);
            if (_sosEnable) _sosTimer.Stop();
        }

        private void RootFrameOnUnobscured(object sender, EventArgs eventArgs)
        {
        }

        /// <summary>
        /// Ends the lockout started by SwitchTorchPower or by a camera rebuild: one tick, then the
        /// timer waits for its next Start.
        /// </summary>
        private void WaitTimer_OnTick(object sender, EventArgs eventArgs)
        {
            _waitTimer.Stop();
            _progressIndicator.IsVisible = false;
            _progressIndicator.IsIndeterminate = false;
            CanSwitch = true;
        }

        /// <summary>
        /// Each tick sets the light for its step and the gap until the next tick. Odd steps light
        /// up: 1, 3, 5 and 13, 15, 17 for 1.5 s, and 7, 9, 11 for 4 s, giving three short, three
        /// long and three short flashes. Even steps turn it off for 1.5 s, except 18, which holds 3
        /// s, so together with step 0 the pause between rounds is 4.5 s. Every gap exceeds the 1.4
        /// s lockout, so each switch finds CanSwitch true again.
        /// </summary>
        private void SosTimer_OnTick(object sender, EventArgs e)
        {
            switch (_sosStep)
            {
                case 1:
                case 3:
                case 5:
                case 13:
                case 15:
                case 17:
                    SwitchTorchPower(true);
                    _sosTimer.Interval = TimeSpan.FromSeconds(1.5);
                    break;
                case 7:
                case 9:
                case 11:
                    SwitchTorchPower(true);
                    _sosTimer.Interval = TimeSpan.FromSeconds(4);
                    break;
                case 18:
                    SwitchTorchPower(false);
                    _sosTimer.Interval = TimeSpan.FromSeconds(3);
                    break;
                case 6:
                case 12:
                    SwitchTorchPower(false);
                    _sosTimer.Interval = TimeSpan.FromSeconds(1.5);
                    break;
                default:
                    SwitchTorchPower(false);
                    _sosTimer.Interval = TimeSpan.FromSeconds(1.5);
                    break;
            }
            // Wraps 18 back to 0, so the sequence repeats until the timer is stopped.
            _sosStep = (_sosStep + 1)%19;
        }

        /// <summary>
        /// When running under lock is turned off, the light is switched off. Otherwise recording,
        /// or SOS, is stopped, and the camera is rebuilt after the 1.4 s wait. Without a camera there
        /// is none to rebuild.
        /// </summary>
        private void RootFrameOnObscured(object sender, ObscuredEventArgs e)
        {
            if (!_appSettings.RunOnLockSetting)
            {
                IsTorchOn = false;
                return;
            }
            if (_videoCamera == null) return;
            if (_sosEnable)
            {
                _sosTimer.Stop();
            }
            else
            {
                _videoCamera.StopRecording();
            }
            _waitTimer.Start();
            // The tick runs WaitTimer_OnTick first, since it was hooked earlier, and then the
            // rebuild handler.
            _waitTimer.Tick += WaitTimerOnTickOnObscured;
        }

        /// <summary>
        /// Builds a new camera on the existing visualizer and unhooks itself from the shared timer,
        /// so it runs once per obscure.
        /// </summary>
        private void WaitTimerOnTickOnObscured(object sender, EventArgs eventArgs)
        {
            if (_sosEnable) _sosTimer.Stop();
            _videoCamera = new VideoCamera();
            _videoCameraVisualizer.SetSource(_videoCamera);
            _videoCamera.Initialized += VideoCameraOnInitializedObscured;
            _waitTimer.Tick -= WaitTimerOnTickOnObscured;
            _waitTimer.Stop();
        }

        /// <summary>
        /// After the rebuild, a steady light is relit if IsTorchOn is on. An SOS run is not
        /// resumed: _sosEnable is cleared and the light becomes steady.
        /// </summary>
        private void VideoCameraOnInitializedObscured(object sender, EventArgs eventArgs)
        {
            Dispatcher.BeginInvoke(() =>
            {
                _videoCamera.LampEnabled = true;
                if (IsTorchOn)
                {
                    SwitchTorchPower(true);
                }
                if (_sosEnable)
                {
                    _sosEnable = false;
                    IsTorchOn = true;
                    SwitchTorchPower(true);
                }
                _videoCamera.Initialized -= VideoCameraOnInitializedObscured;
            });
        }

        /// <summary>
        /// The shutter key toggles the light only when its setting is on; the setter ignores the
        /// toggle during the lockout.
        /// </summary>
        private void CameraButtonsOnShutterKeyPressed(object sender, EventArgs eventArgs)
        {
            if (_appSettings.ShutterSwitchSetting) IsTorchOn = !IsTorchOn;
        }

        protected override void OnNavigatedTo(NavigationEventArgs args)
        {

            // Ads are set up only for a new user: the stored culture picks the ad unit, and
            // _showAd enables the ad handlers.
            if (_appSettings.IsNewUserSetting)
            {
                switch (_appSettings.CurrentCultureSetting)
                {
                    case "zh-CN":
                        AdView.AdUnitId = "YOUR_GHAD_UNIT_ID_ZH_CN";
                        break;
                    case "zh-TW":
                        AdView.AdUnitId = "YOUR_GHAD_UNIT_ID_ZH_TW";
                        break;
                    default:
                        AdView.AdUnitId = "YOUR_GHAD_UNIT_ID";
                        break;
                }
                AdControl.AppId = "YOUR_ADDUPLEX_APP_ID";
				_showAd = true;
            }

			// Runs on every visit, so the ad area follows _showAd even on return from settings.
			if (_showAd)
				Ad.Visibility = Visibility.Visible;
			else
				Ad.Visibility = Visibility.Collapsed;

            // The camera and layers are set up on a New navigation, or when the page has no camera,
            // as one rebuilt after the phone ended the process. Coming back from the settings page
            // reuses them, while the compass and ad parts above and below run on every visit.
            if (args.NavigationMode == NavigationMode.New || _videoCamera == null)
            {
				if (_videoCamera == null)
				{
					// With a primary camera the LED path is taken, and CanSwitch stays false until
					// VideoCameraOnInitialized runs.
					if (Camera.IsCameraTypeSupported(CameraType.Primary))
					{
						_progressIndicator.IsVisible = true;
						_progressIndicator.IsIndeterminate = true;
						_progressIndicator.Text = flashlight.Resources.AppResources.WaitingForDevice;
						Dispatcher.BeginInvoke(() => HasLed = true);
						_videoCamera = new VideoCamera();
                        _videoCameraVisualizer = new VideoCameraVisualizer();
						_videoCameraVisualizer.SetSource(_videoCamera);
						_videoCamera.Initialized += VideoCameraOnInitialized;
					}
					else
					{
						Dispatcher.BeginInvoke(() => HasLed = false);
						// No camera to wait for: the screen light can switch at once.
						CanSwitch = true;
					}
				}
                // Queued after the HasLed update above, so the matching layer is shown.
                Dispatcher.BeginInvoke(() =>
                    {
                        if (HasLed)
                        {
                            DefaultLayer.Visibility = Visibility.Visible;
                            NoLedLayer.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            DefaultLayer.Visibility = Visibility.Collapsed;
                            NoLedLayer.Visibility = Visibility.Visible;
                        }
                    });
            }
            if (_appSettings.EnableCompassSetting)
            {
                CompassSurface.Visibility = Visibility.Visible;
                CompassSurfaceNoLed.Visibility = Visibility.Visible;
            }
            else
            {
                // A disabled compass resets the dial to 0 and clears the label before both
                // surfaces are hidden.
                CompassAngle = 0;
                CompassSurfaceNoLed.Text = String.Empty;
                CompassSurface.Visibility = Visibility.Collapsed;
                CompassSurfaceNoLed.Visibility = Visibility.Collapsed;
            }
            // The reading handler is hooked here and unhooked in OnNavigatedFrom, so each visit
            // holds one subscription.
            if (_compass != null)
            {
                try
                {
                    _compass.Start();
                    _compass.CurrentValueChanged += CompassOnCurrentValueChanged;
                }
                catch (Exception e)
                {
                    throw new Exception(e.Message);
                }
            }
            base.OnNavigatedTo(args);
        }

        /// <summary>
        /// First camera setup: enables the lamp, ends the waiting indicator and allows switching.
        /// If the start setting asks for it, the LED is lit at once. The handler then unhooks
        /// itself.
        /// </summary>
        private void VideoCameraOnInitialized(object sender, EventArgs eventArgs)
        {
            Dispatcher.BeginInvoke(() =>
            {
                _videoCamera.LampEnabled = true;
                _progressIndicator.IsVisible = false;
                _progressIndicator.IsIndeterminate = false;
                CanSwitch = true;
                if (_appSettings.LightOnStartSetting)
                {
                    IsTorchOn = true;
                }
                _videoCamera.Initialized -= VideoCameraOnInitialized;
            });
        }

        /// <summary>
        /// Stopping and unhooking here pairs with the Start and hook in OnNavigatedTo, so returning
        /// to the page adds no second handler.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            if (_compass != null)
            {
                _compass.Stop();
                _compass.CurrentValueChanged -= CompassOnCurrentValueChanged;
            }
            base.OnNavigatedFrom(e);
        }

        /// <summary>
        /// The reading is negated so the dial's RotateTransform turns against the heading and north
        /// stays fixed. The text picks one of eight 45° sectors of the heading, centred on each
        /// direction; for example, a heading of 30 falls in 22.5 to 67.5 and shows NorthEast.
        /// </summary>
        private void CompassOnCurrentValueChanged(object sender,
                                                  SensorReadingEventArgs<CompassReading>
                                                          sensorReadingEventArgs)
        {
            if (_appSettings.EnableCompassSetting)
            {
                Dispatcher.BeginInvoke(() =>
                {
                    // A heading below 0, or at 360 and above, matches no branch and leaves the
                    // label unchanged.
                    var heading = sensorReadingEventArgs.SensorReading.TrueHeading;
                    CompassAngle = -heading;
                    if (heading >= 0 && heading < 22.5)
                    {
                        CompassSurfaceNoLed.Text = flashlight.Resources.AppResources.North;
                    }
                    else if (heading >= 22.5 && heading < 67.5)
                    {
                        CompassSurfaceNoLed.Text = flashlight.Resources.AppResources.NorthEast;
                    }
                    else if (heading >= 67.5 && heading < 112.5)
                    {
                        CompassSurfaceNoLed.Text = flashlight.Resources.AppResources.East;
                    }
                    else if (heading >= 112.5 && heading < 157.5)
                    {
                        CompassSurfaceNoLed.Text = flashlight.Resources.AppResources.SouthEast;
                    }
                    else if (heading >= 157.5 && heading < 202.5)
                    {
                        CompassSurfaceNoLed.Text = flashlight.Resources.AppResources.South;
                    }
                    else if (heading >= 202.5 && heading < 247.5)
                    {
                        CompassSurfaceNoLed.Text = flashlight.Resources.AppResources.SouthWest;
                    }
                    else if (heading >= 247.5 && heading < 292.5)
                    {
                        CompassSurfaceNoLed.Text = flashlight.Resources.AppResources.West;
                    }
                    else if (heading >= 292.5 && heading < 337.5)
                    {
                        CompassSurfaceNoLed.Text = flashlight.Resources.AppResources.NorthWest;
                    }
                    else if (heading >= 337.5 && heading < 360)
                    {
                        CompassSurfaceNoLed.Text = flashlight.Resources.AppResources.North;
                    }
                });
            }
        }

        private void InstanceOnShakeGesture(object sender, ShakeGestureEventArgs shakeGestureEventArgs)
        {
            // The toggle goes through the dispatcher, as IsTorchOn changes check boxes and bound
            // values.
            if (_appSettings.ShakeSwitchSetting)
                Dispatcher.BeginInvoke(() => { IsTorchOn = !IsTorchOn; });
        }

        /// <summary>
        /// The LED is lit by starting video recording with LampEnabled set, and turned off by
        /// stopping it. Nothing happens until CanSwitch is true and, with an LED, a camera exists.
        /// </summary>
        private void SwitchTorchPower(bool torchOn)
        {
            if ((HasLed && _videoCamera == null) || !CanSwitch) return;
            if (HasLed)
            {
                if (torchOn)
                {
                    // During SOS the indicator stays hidden, so the blinking does not flash the
                    // progress text.
                    if (!_sosEnable)
                    {
                        _progressIndicator.IsVisible = true;
                        _progressIndicator.IsIndeterminate = true;
                        _progressIndicator.Text = flashlight.Resources.AppResources.TurningOn;
                    }
                    // Stopping before starting makes the 1.4 s lockout count from this switch.
                    CanSwitch = false;
                    _waitTimer.Stop();
                    _waitTimer.Start();
                    _videoCamera.StartRecording();
                }
                else
                {
                    if (!_sosEnable)
                    {
                        _progressIndicator.IsVisible = true;
                        _progressIndicator.IsIndeterminate = true;
                        _progressIndicator.Text = flashlight.Resources.AppResources.TurningOff;
                    }
                    CanSwitch = false;
                    _waitTimer.Stop();
                    _waitTimer.Start();
                    _videoCamera.StopRecording();
                }
            }
            else
            {
                // Without an LED, the screen light is shown or hidden through the page's Open and
                // Shut visual states, with no lockout.
                if (torchOn) Dispatcher.BeginInvoke(() => VisualStateManager.GoToState(this, "Open", false));
                else Dispatcher.BeginInvoke(() => VisualStateManager.GoToState(this, "Shut", false));
            }
        }

        private void LikeButton_Click(object sender, EventArgs e)
        {
            var marketplaceReviewTask = new MarketplaceReviewTask();
            marketplaceReviewTask.Show();
        }

        /// <summary>
        /// On return, OnNavigatedTo sees a Back navigation with a camera present, so the existing
        /// camera is kept.
        /// </summary>
        private void SettingsButton_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/SettingsPage.xaml", UriKind.Relative));
        }

        [NotifyPropertyChangedInvocator]
        private void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local, so it cannot become null between the check and the
            // call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void SosCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            _sosEnable = true;
            // Marked on without lighting: lighting would lock switching and drop the off below.
            _isTorchOn = true;
            OnPropertyChanged("IsTorchOn");
            // The light goes off before the sequence begins, and SosTimer_OnTick starts from step
            // 0.
            SwitchTorchPower(false);
            AlwaysOn.Text = flashlight.Resources.AppResources.SOS;
            AlwaysOnNoLed.Text = flashlight.Resources.AppResources.SOS;
            _sosStep = 0;
            _sosTimer.Start();
        }

        /// <summary>
        /// The SOS timer is stopped first, so no later tick overrides the light; then the steady
        /// state held in IsTorchOn is restored.
        /// </summary>
        private void SosCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            _sosTimer.Stop();
            _sosEnable = false;
            AlwaysOn.Text = flashlight.Resources.AppResources.AlwaysOn;
            AlwaysOnNoLed.Text = flashlight.Resources.AppResources.AlwaysOn;
            if (IsTorchOn) SwitchTorchPower(true);
            else SwitchTorchPower(false);
        }

		/// <summary>
		/// When AdView fails, AdControl is shown in its place. Nothing changes unless _showAd is
		/// set.
		/// </summary>
		private void AdView_OnGHAdFailure(object sender, GHAdSDK.DescriptionEventArgs ghAdFailureEventArgs)
		{
			if (_showAd)
			{
				Dispatcher.BeginInvoke(() =>
				{
					AdControl.Visibility = Visibility.Visible;
				});
				Dispatcher.BeginInvoke(() =>
				{
					Ad.Visibility = Visibility.Visible;
				});
				Dispatcher.BeginInvoke(() =>
				{
					AdView.Visibility = Visibility.Collapsed;
				});
			}
		}

		/// <summary>
		/// On success AdView is shown and AdControl is hidden.
		/// </summary>
		private void AdView_OnGHAdSuccess(object sender, GHAdSDK.DescriptionEventArgs description)
		{
			if (_showAd)
			{
				Dispatcher.BeginInvoke(() =>
				{
					AdControl.Visibility = Visibility.Collapsed;
				});
				Dispatcher.BeginInvoke(() =>
				{
					AdView.Visibility = Visibility.Visible;
				});
				Dispatcher.BeginInvoke(() =>
				{
					Ad.Visibility = Visibility.Visible;
				});
			}
		}

        /// <summary>
        /// Closing the ad hides the whole ad area.
        /// </summary>
        private void AdView_OnGHAdClosed(object sender, EventArgs e)
        {
            if (_showAd)
            {
                Dispatcher.BeginInvoke(() =>
                {
                    AdControl.Visibility = Visibility.Collapsed;
                });
                Dispatcher.BeginInvoke(() =>
                {
                    AdView.Visibility = Visibility.Collapsed;
                });
                Dispatcher.BeginInvoke(() =>
                {
                    Ad.Visibility = Visibility.Collapsed;
                });
            }
        }
    }
}
