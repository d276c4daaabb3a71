// The stand-in phone inside one app process (load context): it makes the App, raises the lifetime events,
// navigates, passes the user's actions to the page and the devices, and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using System.Runtime.Serialization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Windows.Threading;
using System.Xml.Linq;
using AdDuplex;
using GHAdSDK;
using Microsoft.Devices;
using Microsoft.Devices.Sensors;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework;
using StandIn;

namespace PhoneHost
{
    public sealed class Phone
    {
        private readonly Assembly _appAssembly;
        private Application _application;

        public Phone(string app, string store, System.IO.TextWriter output)
        {
            PhoneEnvironment.Output = output;
            PhoneEnvironment.StoreFolder = store;
            _appAssembly = Context.LoadFromAssemblyName(new AssemblyName(app));
        }

        public bool Closed { get; private set; }
        public IDictionary<string, object> State { get { return PhoneApplicationService.Current.State; } }
        public string[] Journal { get { return Frame.Journal.Select(e => e.Key.OriginalString).ToArray(); } }
        private static AssemblyLoadContext Context { get { return AssemblyLoadContext.GetLoadContext(typeof(Phone).Assembly); } }
        private static PhoneApplicationFrame Frame { get { return PhoneApplicationFrame.First; } }
        private static PhoneApplicationPage Page { get { return Frame.Content as PhoneApplicationPage; } }

        /// <summary>Makes the App, raises Launching and navigates to the start page the manifest names.</summary>
        public void Launch()
        {
            Guard(() =>
            {
                StartApp();
                PhoneApplicationService.Current.RaiseLaunching();
                var manifest = XElement.Load(_appAssembly.GetManifestResourceStream("Properties/WMAppManifest.xml"));
                var start = manifest.Descendants().First(e => e.Name.LocalName == "DefaultTask").Attribute("NavigationPage").Value;
                Frame.Navigate(new Uri("/" + start, UriKind.Relative));
            });
        }

        /// <summary>After the process ended: a new App gets the old State, Activated, and its pages back.</summary>
        public string Reactivate(IDictionary<string, object> state, string[] journal)
        {
            Guard(() =>
            {
                StartApp();
                foreach (var entry in state) State[entry.Key] = Copy(entry.Value);
                PhoneApplicationService.Current.RaiseActivated();
                foreach (var uri in journal.Take(journal.Length - 1))
                    Frame.Journal.Add(new KeyValuePair<Uri, System.Windows.Controls.Page>(new Uri(uri, UriKind.Relative), null));
                Frame.Show(new Uri(journal.Last(), UriKind.Relative), null, NavigationMode.Back);
            });
            return Screen();
        }

        public string Do(string action)
        {
            var words = action.Trim().Split(new[] { ' ' }, 2);
            var argument = words.Length > 1 ? words[1].Trim() : "";
            Guard(() =>
            {
                switch (words[0])
                {
                    case "tap": Tap(argument); break;
                    case "type":
                        var text = argument.Split(new[] { ' ' }, 2);
                        Visible().OfType<TextBox>().First(t => t.Name == text[0]).Text = text.Length > 1 ? text[1] : "";
                        break;
                    case "back":
                        if (Frame.CanGoBack) Frame.GoBack();
                        else Close();
                        break;
                    case "wait": Dispatcher.Current.Wait(TimeSpan.FromSeconds(double.Parse(argument, CultureInfo.InvariantCulture))); break;
                    case "shake": Shake(argument.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)); break;
                    case "compass": Compass.Report(new CompassReading { TrueHeading = double.Parse(argument, CultureInfo.InvariantCulture) }); break;
                    case "shutter": CameraButtons.PressShutter(); break;
                    case "lock": Frame.Obscure(); break;
                    case "unlock": Frame.Unobscure(); break;
                    case "deactivate":
                        Page.NavigatedFrom(new NavigationEventArgs(new Uri("app://external/"), null, NavigationMode.New));
                        PhoneApplicationService.Current.RaiseDeactivated();
                        VideoCamera.LedLit = false; // the phone takes the camera back from an app that leaves
                        break;
                    case "activate":
                        PhoneApplicationService.Current.RaiseActivated();
                        Page.NavigatedTo(new NavigationEventArgs(Frame.Journal.Last().Key, Page, NavigationMode.Back));
                        break;
                    case "ad": Walk(Page, 0, false).Select(e => e.Key).OfType<GHAdView>().First().Answer(argument); break;
                    default: PhoneEnvironment.Show("unknown action: " + action.Trim()); break;
                }
            });
            return Closed ? "(the app has closed)\n" : Screen();
        }

        /// <summary>Closing, then the settings are saved, as the application exits.</summary>
        public void Close()
        {
            if (Closed) return;
            Closed = true;
            Guard(() =>
            {
                Page.NavigatedFrom(new NavigationEventArgs(new Uri("app://external/"), null, NavigationMode.Back));
                PhoneApplicationService.Current.RaiseClosing();
                System.IO.IsolatedStorage.IsolatedStorageSettings.SaveOnExit();
            });
        }

        public string Screen()
        {
            var screen = new StringBuilder("[" + Page.GetType().Name + "]\n");
            foreach (var line in Walk(Page.Content as UIElement, 0, true))
                screen.Append(' ', 2 * line.Value).AppendLine(Describe(line.Key));
            if (AppBarButtons.Any()) screen.AppendLine("app bar: " + string.Join(" ", AppBarButtons.Select(b => "[" + b.Text + "]")));
            var progress = SystemTray.GetProgressIndicator(Page);
            if (progress != null && progress.IsVisible) screen.AppendLine("progress: " + progress.Text);
            return screen.AppendLine("LED: " + (VideoCamera.LedLit ? "on" : "off")).ToString();
        }

        /// <summary>The text of the page's text block of that name, shown or not.</summary>
        public string TextOf(string name)
        {
            return ((TextBlock)Page.FindName(name)).Text;
        }

        private IEnumerable<ApplicationBarIconButton> AppBarButtons
        {
            get
            {
                return Page.ApplicationBar == null || !Page.ApplicationBar.IsVisible
                           ? Enumerable.Empty<ApplicationBarIconButton>()
                           : Page.ApplicationBar.Buttons.Cast<ApplicationBarIconButton>();
            }
        }

        private void StartApp()
        {
            _application = (Application)Activator.CreateInstance(_appAssembly.GetTypes().First(t => t.IsSubclassOf(typeof(Application))));
        }

        /// <summary>Runs the app's code, then the dispatcher; what escapes goes to UnhandledException.</summary>
        private void Guard(Action action)
        {
            try
            {
                action();
                Dispatcher.Current.Run();
            }
            catch (Exception e)
            {
                var inner = (e as TargetInvocationException)?.InnerException ?? e;
                if (_application != null) _application.RaiseUnhandledException(inner);
                // The exception is thrown again even when an UnhandledException handler has set
                // Handled, unlike Silverlight, where a handled exception lets the app keep
                // running.
                ExceptionDispatchInfo.Throw(inner);
            }
        }

        private static IEnumerable<KeyValuePair<UIElement, int>> Walk(UIElement element, int depth, bool visibleOnly)
        {
            if (element == null || (visibleOnly && element.Visibility != Visibility.Visible)) yield break;
            yield return new KeyValuePair<UIElement, int>(element, depth);
            foreach (var child in (element as FrameworkElement)?.LogicalChildren ?? Enumerable.Empty<UIElement>())
                foreach (var line in Walk(child, depth + 1, visibleOnly))
                    yield return line;
        }

        private static IEnumerable<UIElement> Visible()
        {
            return Walk(Page.Content as UIElement, 0, true).Select(e => e.Key);
        }

        private static string Describe(UIElement element)
        {
            var name = (element as FrameworkElement)?.Name;
            var text = element.GetType().Name + (name == null ? "" : " " + name);
            switch (element)
            {
                case TextBlock block:
                    text += " \"" + block.Text + "\"";
                    if (block.Foreground is SolidColorBrush brush)
                        text += " in " + (typeof(Colors).GetProperties().FirstOrDefault(p => (Color)p.GetValue(null) == brush.Color)?.Name ?? brush.Color.ToString());
                    break;
                case TextBox box:
                    text += " \"" + box.Text + "\"" + (box.SelectionLength > 0 ? " selected \"" + box.Text.Substring(0, box.SelectionLength) + "\"" : "");
                    break;
                case ToggleButton toggle:
                    text += (toggle.Content is string content ? " \"" + content + "\"" : "") + (toggle.IsChecked == true ? " on" : " off");
                    break;
                case ButtonBase button:
                    text += " \"" + button.Content + "\"";
                    break;
                case Image image:
                    text += " " + image.Source;
                    break;
                case GHAdView adView:
                    text += " unit " + adView.AdUnitId;
                    break;
                case AdControl adControl:
                    text += " app " + adControl.AppId;
                    break;
            }
            if (element is ButtonBase clickable && !clickable.CanClick) text += " (disabled)";
            if (element.RenderTransform is RotateTransform rotation) text += " rotated " + rotation.Angle.ToString(CultureInfo.InvariantCulture);
            return text;
        }

        /// <summary>The first visible element with that name, button text or type; inside a button, the button.</summary>
        private void Tap(string name)
        {
            var match = Visible().FirstOrDefault(e => (e as FrameworkElement)?.Name == name
                                                      || (e is ButtonBase b && b.Content as string == name)
                                                      || e.GetType().Name == name);
            if (match == null)
            {
                var appBarButton = AppBarButtons.FirstOrDefault(b => b.Text == name);
                if (appBarButton != null) appBarButton.RaiseClick();
                else PhoneEnvironment.Show("nothing to tap: " + name);
                return;
            }
            var button = default(ButtonBase);
            for (var element = match as FrameworkElement; element != null && button == null; element = element.Parent) button = element as ButtonBase;
            if (button == null) match.RaiseTap();
            else if (button.CanClick) button.OnClick();
        }

        /// <summary>N readings 50 ms apart, swinging 2 g either way along the axis on top of gravity.</summary>
        private static void Shake(string[] words)
        {
            var axis = Math.Max(0, "xyz".IndexOf(words.FirstOrDefault(w => w.Length == 1 && "xyz".Contains(w)) ?? "x"));
            var count = words.Where(w => char.IsDigit(w[0])).Select(int.Parse).DefaultIfEmpty(12).First();
            for (var i = 0; i < count; i++)
            {
                var g = new[] { 0f, 0f, -1f };
                g[axis] += i % 2 == 0 ? 2f : -2f;
                Accelerometer.Report(new AccelerometerReading { Acceleration = new Vector3(g[0], g[1], g[2]), Timestamp = Dispatcher.Now });
                Dispatcher.Current.Wait(TimeSpan.FromMilliseconds(50));
            }
        }

        /// <summary>Carries an object of the ended process into this one as the phone keeps State: written
        /// and read back by the DataContractSerializer, its types found here by name.</summary>
        private static object Copy(object value)
        {
            if (value == null) return null;
            var stream = new System.IO.MemoryStream();
            new DataContractSerializer(value.GetType()).WriteObject(stream, value);
            stream.Position = 0;
            return new DataContractSerializer(Map(value.GetType())).ReadObject(stream);
        }

        private static Type Map(Type type)
        {
            return Context.LoadFromAssemblyName(type.Assembly.GetName()).GetType(type.FullName);
        }
    }
}
