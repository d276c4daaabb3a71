// Stand-in of Silverlight for Windows Phone's element classes (System.Windows and its namespaces):
// only the types and members that the apps call or their XAML names. Nothing is drawn; the stand-in
// phone prints the element tree instead.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;

namespace System.Windows
{
    public class DependencyObject
    {
        public Dispatcher Dispatcher { get { return Dispatcher.Current; } }

        /// <summary>Raised by the properties that a TwoWay binding writes back from.</summary>
        internal event Action<string> Changed;

        internal void OnChanged(string property)
        {
            if (Changed != null) Changed(property);
        }
    }

    public enum Visibility { Visible, Collapsed }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
        public Transform RenderTransform { get; set; }
        public event EventHandler<GestureEventArgs> Tap;

        internal void RaiseTap()
        {
            if (Tap != null) Tap(this, new GestureEventArgs());
        }
    }

    public class FrameworkElement : UIElement
    {
        private object _dataContext;
        private bool _hasDataContext;
        private FrameworkElement _parent;
        internal Dictionary<string, object> Names;

        public string Name { get; set; }
        public ResourceDictionary Resources { get; } = new ResourceDictionary();

        public FrameworkElement Parent
        {
            get { return _parent; }
            internal set
            {
                _parent = value;
                if (!_hasDataContext) OnDataContextChanged();
            }
        }

        /// <summary>Inherited from the parents unless set here.</summary>
        public object DataContext
        {
            get { return _hasDataContext ? _dataContext : _parent?.DataContext; }
            set
            {
                _dataContext = value;
                _hasDataContext = true;
                OnDataContextChanged();
            }
        }

        internal event Action DataContextChanged;

        internal virtual IEnumerable<UIElement> LogicalChildren { get { return Enumerable.Empty<UIElement>(); } }

        private void OnDataContextChanged()
        {
            if (DataContextChanged != null) DataContextChanged();
            foreach (var child in LogicalChildren.OfType<FrameworkElement>())
                if (!child._hasDataContext) child.OnDataContextChanged();
        }

        /// <summary>Looks the name up in the name scope of the XAML this element was loaded from.</summary>
        public object FindName(string name)
        {
            for (var element = this; element != null; element = element._parent)
                if (element.Names != null)
                    return element.Names.TryGetValue(name, out var found) ? found : null;
            return null;
        }
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class VisualStateGroup : DependencyObject
    {
    }

    public class VisualState : DependencyObject
    {
    }

    public static class VisualStateManager
    {
        /// <summary>Visual states are drawing, which the stand-in doesn't do: no state is entered.</summary>
        public static bool GoToState(Control control, string stateName, bool useTransitions)
        {
            // Always returns false and enters no state, unlike Silverlight, which returns true and
            // moves to the state when the control's template defines it.
            return false;
        }
    }

    public static class MessageBox
    {
        public static void Show(string messageBoxText)
        {
            StandIn.PhoneEnvironment.Show("MessageBox: " + messageBoxText);
        }
    }
}

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        public bool IsEnabled { get; set; } = true;
    }

    [ContentProperty("Content")]
    public class ContentControl : Control
    {
        private object _content;

        public object Content
        {
            get { return _content; }
            set
            {
                _content = value;
                if (value is FrameworkElement element) element.Parent = this;
            }
        }

        internal override IEnumerable<UIElement> LogicalChildren
        {
            get { return _content is UIElement element ? new[] { element } : base.LogicalChildren; }
        }
    }

    public class UserControl : ContentControl
    {
    }

    [ContentProperty("Children")]
    public class Panel : FrameworkElement
    {
        public List<UIElement> Children { get; } = new List<UIElement>();

        internal override IEnumerable<UIElement> LogicalChildren { get { return Children; } }
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
        public Brush Foreground { get; set; }
    }

    public class TextBox : Control
    {
        private string _text = "";

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value ?? "";
                SelectionLength = 0;
                OnChanged("Text");
            }
        }

        /// <summary>
        /// Settable only inside this stub, while Silverlight's TextBox.SelectionLength has a public
        /// setter; here only SelectAll and a Text set change it.
        /// </summary>
        public int SelectionLength { get; private set; }

        public void SelectAll()
        {
            SelectionLength = _text.Length;
        }
    }

    public class Button : System.Windows.Controls.Primitives.ButtonBase
    {
    }

    public class CheckBox : System.Windows.Controls.Primitives.ToggleButton
    {
    }

    public class Image : FrameworkElement
    {
        public Uri Source { get; set; }
    }
}

namespace System.Windows.Controls.Primitives
{
    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;
        public ICommand Command { get; set; }

        /// <summary>A button with a command shows disabled while the command can't execute.</summary>
        internal bool CanClick
        {
            get { return IsEnabled && (Command == null || Command.CanExecute(null)); }
        }

        internal virtual void OnClick()
        {
            if (Click != null) Click(this, new RoutedEventArgs());
            // Passes null to CanExecute and Execute, since this stub has no CommandParameter;
            // Silverlight's ButtonBase passes its CommandParameter.
            if (Command != null && Command.CanExecute(null)) Command.Execute(null);
        }
    }

    public class ToggleButton : ButtonBase
    {
        private bool? _isChecked = false;

        public event RoutedEventHandler Checked;
        public event RoutedEventHandler Unchecked;

        public bool? IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked == value) return;
                _isChecked = value;
                OnChanged("IsChecked");
                // A null IsChecked raises Unchecked here, unlike Silverlight, which raises
                // Indeterminate for null.
                var handler = value == true ? Checked : Unchecked;
                if (handler != null) handler(this, new RoutedEventArgs());
            }
        }

        internal override void OnClick()
        {
            // Flips between true and false only; Silverlight's ToggleButton with IsThreeState set
            // also passes through null on a click, which this stub can't do.
            IsChecked = IsChecked != true;
            base.OnClick();
        }
    }
}

namespace System.Windows.Media
{
    public readonly record struct Color(byte A, byte R, byte G, byte B)
    {
        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color(a, r, g, b);
        }
    }

    public static class Colors
    {
        public static Color White { get { return Color.FromArgb(255, 255, 255, 255); } }
        public static Color Orange { get { return Color.FromArgb(255, 255, 165, 0); } }
        public static Color Purple { get { return Color.FromArgb(255, 128, 0, 128); } }
        public static Color Green { get { return Color.FromArgb(255, 0, 128, 0); } }
    }

    public abstract class Brush : DependencyObject
    {
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public abstract class Transform : DependencyObject
    {
    }

    public class RotateTransform : Transform
    {
        public double Angle { get; set; }
    }
}

namespace System.Windows.Media.Animation
{
    public class Storyboard : DependencyObject
    {
    }
}

namespace System.Windows.Input
{
    public class GestureEventArgs : RoutedEventArgs
    {
    }
}

namespace System.Windows.Markup
{
    /// <summary>Names the property that an element's XAML children fill.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

namespace System.Windows.Ink
{
    /// <summary>Ink strokes; named by a using of the apps, never used.</summary>
    public class Stroke
    {
    }
}

namespace StandIn
{
    /// <summary>
    /// What the stand-in phone shows besides the page, and the folder it keeps the isolated store in;
    /// the stand-in phone program sets both.
    /// </summary>
    public static class PhoneEnvironment
    {
        public static System.IO.TextWriter Output = Console.Out;
        public static string StoreFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "PhoneStore");

        public static void Show(string line)
        {
            Output.WriteLine(line);
        }
    }
}
