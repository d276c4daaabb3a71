// Stand-in of Silverlight's Application and of its XAML loading (Application.LoadComponent): the
// embedded XAML becomes the elements the stand-in has, with names, resources, handlers and bindings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Windows.Data;
using System.Windows.Markup;
using System.Xml.Linq;

namespace System.Windows
{
    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }
        public UIElement RootVisual { get; set; }
        public ResourceDictionary Resources { get; } = new ResourceDictionary();
        public IList ApplicationLifetimeObjects { get; } = new List<object>();
        public SilverlightHost Host { get; } = new SilverlightHost();
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        internal void RaiseUnhandledException(Exception exception)
        {
            if (UnhandledException != null) UnhandledException(this, new ApplicationUnhandledExceptionEventArgs(exception));
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            new XamlLoader(component).Load(resourceLocator);
        }
    }

    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Settings
    {
        /// <summary>
        /// Setting this has no effect in this stub, unlike Silverlight, which then draws frame rate
        /// counters on the screen.
        /// </summary>
        public bool EnableFrameRateCounter { get; set; }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception exception)
        {
            ExceptionObject = exception;
        }

        public Exception ExceptionObject { get; }
        public bool Handled { get; set; }
    }

    /// <summary>Reads one XAML file into its component (a page or the application).</summary>
    internal sealed class XamlLoader
    {
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly string[] Presentation =
        {
            "System.Windows", "System.Windows.Controls", "System.Windows.Controls.Primitives", "System.Windows.Media",
            "System.Windows.Media.Animation"
        };

        private readonly object _root;
        private readonly Dictionary<string, object> _names = new Dictionary<string, object>();
        private readonly List<Assembly> _assemblies;

        public XamlLoader(object root)
        {
            _root = root;
            var assembly = root.GetType().Assembly;
            var context = AssemblyLoadContext.GetLoadContext(assembly);
            _assemblies = new[] { assembly, typeof(XamlLoader).Assembly }
                .Concat(assembly.GetReferencedAssemblies().Select(context.LoadFromAssemblyName)).ToList();
        }

        /// <summary>The XAML resource that a "/Assembly;component/Path" or "/Path" URI names, null if there is none.</summary>
        internal static XElement Read(Assembly assembly, string path)
        {
            var component = path.IndexOf(";component/");
            using (var stream = assembly.GetManifestResourceStream(path.Substring(component < 0 ? 1 : component + 11)))
                return stream == null ? null : XElement.Load(stream);
        }

        public void Load(Uri uri)
        {
            var xaml = Read(_root.GetType().Assembly, uri.OriginalString)
                       ?? throw new InvalidOperationException("No XAML resource " + uri);
            if (_root is FrameworkElement element) element.Names = _names;
            Fill(xaml, _root, _root as FrameworkElement);
        }

        private Type Resolve(XName name)
        {
            var ns = name.NamespaceName;
            if (ns.StartsWith("clr-namespace:"))
                return _assemblies.Select(a => a.GetType(ns.Substring(14).Split(';')[0] + "." + name.LocalName))
                    .FirstOrDefault(t => t != null);
            return Presentation.Select(n => typeof(XamlLoader).Assembly.GetType(n + "." + name.LocalName))
                .FirstOrDefault(t => t != null);
        }

        /// <summary>Sets the element's attributes and adds its children. Context: the element whose
        /// resources and DataContext the bindings and resource look-ups use.</summary>
        private void Fill(XElement xaml, object target, FrameworkElement context)
        {
            var type = target.GetType();
            foreach (var attribute in xaml.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                var name = attribute.Name.LocalName;
                if (attribute.Name == X + "Name")
                {
                    if (target is FrameworkElement element) element.Name = attribute.Value;
                    _names[attribute.Value] = target;
                }
                else if (attribute.Name.Namespace != XNamespace.None || name.Contains('.'))
                {
                    // x:Class, x:Key and attached properties: not drawn here.
                }
                else if (type.GetEvent(name) is EventInfo eventInfo)
                {
                    var handler = _root.GetType().GetMethod(attribute.Value,
                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    eventInfo.AddEventHandler(target, Delegate.CreateDelegate(eventInfo.EventHandlerType, _root, handler));
                }
                else if (type.GetProperty(name) is PropertyInfo property)
                {
                    Set(target, property, attribute.Value, context);
                }
            }

            foreach (var child in xaml.Elements())
            {
                var dot = child.Name.LocalName.IndexOf('.');
                if (dot < 0)
                {
                    var content = type.GetCustomAttribute<ContentPropertyAttribute>();
                    var made = Create(child, target as FrameworkElement ?? context);
                    if (content != null && made != null) Add(target, type.GetProperty(content.Name), made, null);
                }
                else if (type.GetProperty(child.Name.LocalName.Substring(dot + 1)) is PropertyInfo property)
                {
                    foreach (var item in child.Elements())
                    {
                        var made = Create(item, context);
                        var key = (item.Attribute(X + "Key") ?? item.Attribute(X + "Name"))?.Value;
                        if (made != null) Add(target, property, made, key);
                    }
                }
            }
        }

        private object Create(XElement xaml, FrameworkElement parent)
        {
            var type = Resolve(xaml.Name);
            // An element whose type is not found gives null here, so it and all its children are
            // left out of the tree, unlike Silverlight, which throws a XamlParseException for an
            // unknown type.
            if (type == null) return null;
            var made = Activator.CreateInstance(type);
            var element = made as FrameworkElement;
            if (element != null) element.Parent = parent;
            Fill(xaml, made, element ?? parent);
            return made;
        }

        private static void Add(object target, PropertyInfo property, object item, string key)
        {
            var current = property.GetValue(target);
            if (current is IDictionary dictionary) dictionary[key] = item;
            else if (current is IList list) list.Add(item);
            else property.SetValue(target, item);
        }

        private void Set(object target, PropertyInfo property, string text, FrameworkElement context)
        {
            if (!text.StartsWith("{"))
            {
                // Text that fails to convert leaves the property unset in this stub, unlike
                // Silverlight, which stops the load with a XamlParseException.
                if (Values.TryConvert(text, property.PropertyType, out var value)) property.SetValue(target, value);
                return;
            }
            var markup = Markup(text, context);
            if (markup is Binding binding) new BindingExpression(binding, target, property, context);
            else if (markup != null && Values.TryConvert(markup, property.PropertyType, out var value)) property.SetValue(target, value);
        }

        /// <summary>{Binding ...}, {StaticResource Key} and {RelativeSource Self}; null for what the stand-in
        /// lacks, such as the theme's resources.</summary>
        private object Markup(string text, FrameworkElement context)
        {
            var parts = Split(text.Trim().Substring(1, text.Trim().Length - 2));
            var kind = parts[0].Split(new[] { ' ' }, 2);
            parts[0] = kind.Length > 1 ? kind[1].Trim() : null;
            var arguments = parts.Where(p => !string.IsNullOrEmpty(p)).Select(p =>
            {
                var equals = p.IndexOf('=');
                var brace = p.IndexOfAny(new[] { '{', '\'' });
                var keyed = equals > 0 && (brace < 0 || equals < brace);
                return new { Key = keyed ? p.Substring(0, equals).Trim() : "Path", Value = (keyed ? p.Substring(equals + 1).Trim() : p).Trim('\'') };
            }).ToList();
            switch (kind[0])
            {
                case "StaticResource":
                    return FindResource(arguments[0].Value, context);
                case "RelativeSource":
                    return new RelativeSource((RelativeSourceMode)Enum.Parse(typeof(RelativeSourceMode), arguments[0].Value));
                case "Binding":
                    var binding = new Binding();
                    foreach (var argument in arguments)
                    {
                        var value = argument.Value.StartsWith("{") ? Markup(argument.Value, context) : argument.Value;
                        var property = typeof(Binding).GetProperty(argument.Key);
                        if (Values.TryConvert(value, property.PropertyType, out var converted)) property.SetValue(binding, converted);
                    }
                    return binding;
            }
            return null;
        }

        /// <summary>Splits at the commas that stand outside braces and quotes.</summary>
        private static List<string> Split(string text)
        {
            var parts = new List<string>();
            int depth = 0, start = 0;
            var quoted = false;
            for (var i = 0; i < text.Length; i++)
            {
                var c = text[i];
                if (c == '\'') quoted = !quoted;
                else if (!quoted && c == '{') depth++;
                else if (!quoted && c == '}') depth--;
                else if (!quoted && depth == 0 && c == ',')
                {
                    parts.Add(text.Substring(start, i - start).Trim());
                    start = i + 1;
                }
            }
            parts.Add(text.Substring(start).Trim());
            return parts;
        }

        private static object FindResource(string key, FrameworkElement context)
        {
            for (var element = context; element != null; element = element.Parent)
                if (element.Resources.TryGetValue(key, out var found)) return found;
            // A key found in no element and not in the application gives null here, and Set then
            // leaves the property alone, unlike Silverlight, which throws when a StaticResource
            // cannot be found.
            return Application.Current != null && Application.Current.Resources.TryGetValue(key, out var resource) ? resource : null;
        }
    }

    /// <summary>Conversions from XAML text and between bound values.</summary>
    internal static class Values
    {
        public static bool TryConvert(object value, Type type, out object result)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            try
            {
                result = value == null || type.IsInstanceOfType(value) ? value
                    : type.IsEnum ? Enum.Parse(type, value.ToString())
                    : type == typeof(Uri) ? new Uri(value.ToString(), UriKind.RelativeOrAbsolute)
                    : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
            {
                result = null;
                return false;
            }
        }
    }
}
