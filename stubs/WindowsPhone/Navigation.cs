// Stand-in of Silverlight's page navigation (System.Windows.Navigation, Page, Frame) and of the phone's
// page and frame (Microsoft.Phone.Controls): a page is made from the XAML resource that its URI names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;

namespace System.Windows.Navigation
{
    public enum NavigationMode { New, Back }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(Uri uri, object content, NavigationMode mode)
        {
            Uri = uri;
            Content = content;
            NavigationMode = mode;
        }

        public Uri Uri { get; }
        public object Content { get; }
        public NavigationMode NavigationMode { get; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        public NavigationFailedEventArgs(Uri uri, Exception exception)
        {
            Uri = uri;
            Exception = exception;
        }

        public Uri Uri { get; }
        public Exception Exception { get; }
        public bool Handled { get; set; }
    }

    public sealed class NavigationService
    {
        private readonly System.Windows.Controls.Frame _frame;

        internal NavigationService(System.Windows.Controls.Frame frame)
        {
            _frame = frame;
        }

        public bool Navigate(Uri source)
        {
            return _frame.Navigate(source);
        }

        public void GoBack()
        {
            _frame.GoBack();
        }
    }
}

namespace System.Windows.Controls
{
    public class Page : UserControl
    {
        public NavigationService NavigationService
        {
            get { return Parent is Frame frame ? new NavigationService(frame) : null; }
        }

        protected virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        protected virtual void OnNavigatedFrom(NavigationEventArgs e)
        {
        }

        internal void NavigatedTo(NavigationEventArgs e)
        {
            OnNavigatedTo(e);
        }

        internal void NavigatedFrom(NavigationEventArgs e)
        {
            OnNavigatedFrom(e);
        }
    }

    public class Frame : ContentControl
    {
        /// <summary>The pages navigated to, the current one last; a page left out is made anew.</summary>
        internal readonly List<KeyValuePair<Uri, Page>> Journal = new List<KeyValuePair<Uri, Page>>();

        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        public bool CanGoBack { get { return Journal.Count > 1; } }

        /// <summary>As on the phone, the navigation happens after the caller returns.</summary>
        public bool Navigate(Uri source)
        {
            Dispatcher.BeginInvoke(() => Show(source, null, NavigationMode.New));
            return true;
        }

        public void GoBack()
        {
            // Shows the previous page at once, while Navigate waits for the dispatcher; in
            // Silverlight both navigations complete asynchronously.
            Journal.RemoveAt(Journal.Count - 1);
            var previous = Journal[Journal.Count - 1];
            Journal.RemoveAt(Journal.Count - 1);
            Show(previous.Key, previous.Value, NavigationMode.Back);
        }

        internal void Show(Uri source, Page page, NavigationMode mode)
        {
            var assembly = Application.Current.GetType().Assembly;
            var xaml = page == null ? XamlLoader.Read(assembly, source.OriginalString) : null;
            if (page == null && xaml == null)
            {
                // Handled is never read here, so a failure no handler takes is dropped, unlike
                // Silverlight, where an unhandled navigation failure is raised as an exception.
                if (NavigationFailed != null)
                    NavigationFailed(this, new NavigationFailedEventArgs(source, new InvalidOperationException("No XAML for " + source)));
                return;
            }
            page = page ?? (Page)Activator.CreateInstance(assembly.GetType(
                xaml.Attribute(XName.Get("Class", "http://schemas.microsoft.com/winfx/2006/xaml")).Value));
            var args = new NavigationEventArgs(source, page, mode);
            (Content as Page)?.NavigatedFrom(args);
            Journal.Add(new KeyValuePair<Uri, Page>(source, page));
            Content = page;
            page.NavigatedTo(args);
            if (Navigated != null) Navigated(this, args);
        }
    }
}

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : System.Windows.Controls.Page
    {
        public ApplicationBar ApplicationBar { get; set; }
    }

    public class ObscuredEventArgs : EventArgs
    {
        /// <summary>
        /// Always true in this stub; on the phone it is false when something other than the lock
        /// screen, such as a call, obscures the app.
        /// </summary>
        public bool IsLocked { get { return true; } }
    }

    public class PhoneApplicationFrame : System.Windows.Controls.Frame
    {
        public PhoneApplicationFrame()
        {
            First = First ?? this;
        }

        /// <summary>The first frame made is the application's.</summary>
        internal static PhoneApplicationFrame First { get; private set; }

        public event EventHandler<ObscuredEventArgs> Obscured;
        public event EventHandler Unobscured;

        internal void Obscure()
        {
            if (Obscured != null) Obscured(this, new ObscuredEventArgs());
        }

        internal void Unobscure()
        {
            if (Unobscured != null) Unobscured(this, EventArgs.Empty);
        }
    }
}
