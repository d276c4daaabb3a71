// Stand-in of Silverlight's data binding (System.Windows.Data): Path, Mode, Converter, StringFormat,
// Source and RelativeSource Self; the target follows the source's PropertyChanged, and a TwoWay target
// writes back.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace System.Windows.Data
{
    /// <summary>
    /// Silverlight's BindingMode also has OneTime; this stub offers only OneWay and TwoWay.
    /// </summary>
    public enum BindingMode { OneWay, TwoWay }

    public enum RelativeSourceMode { Self }

    public class RelativeSource
    {
        public RelativeSource(RelativeSourceMode mode)
        {
            Mode = mode;
        }

        public RelativeSourceMode Mode { get; }
    }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public class Binding
    {
        public string Path { get; set; }
        public BindingMode Mode { get; set; }
        public IValueConverter Converter { get; set; }
        public string StringFormat { get; set; }
        public object Source { get; set; }
        public RelativeSource RelativeSource { get; set; }
    }

    /// <summary>One binding at work between a source and a target property.</summary>
    internal sealed class BindingExpression
    {
        private readonly Binding _binding;
        private readonly object _target;
        private readonly PropertyInfo _property;
        private readonly FrameworkElement _context;
        private object _source;
        private bool _updating;

        /// <param name="context">The element whose DataContext is the source: the target itself, or the
        /// element that holds it.</param>
        public BindingExpression(Binding binding, object target, PropertyInfo property, FrameworkElement context)
        {
            _binding = binding;
            _target = target;
            _property = property;
            _context = context;
            if (binding.Source == null && binding.RelativeSource == null && context != null)
                context.DataContextChanged += Attach;
            if (binding.Mode == BindingMode.TwoWay && target is DependencyObject dependencyObject)
                dependencyObject.Changed += name => { if (name == property.Name) WriteBack(); };
            Attach();
        }

        private PropertyInfo SourceProperty
        {
            get { return string.IsNullOrEmpty(_binding.Path) ? null : _source?.GetType().GetProperty(_binding.Path); }
        }

        private void Attach()
        {
            if (_source is INotifyPropertyChanged old) old.PropertyChanged -= OnSourceChanged;
            _source = _binding.Source ?? (_binding.RelativeSource != null ? _target : _context?.DataContext);
            if (!string.IsNullOrEmpty(_binding.Path) && _source is INotifyPropertyChanged source)
                source.PropertyChanged += OnSourceChanged;
            Update();
        }

        private void OnSourceChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == _binding.Path) Update();
        }

        private void Update()
        {
            if (_source == null || (SourceProperty == null && !string.IsNullOrEmpty(_binding.Path))) return;
            var value = SourceProperty == null ? _source : SourceProperty.GetValue(_source);
            if (_binding.Converter != null)
                value = _binding.Converter.Convert(value, _property.PropertyType, null, CultureInfo.CurrentCulture);
            if (_binding.StringFormat != null) value = string.Format(_binding.StringFormat, value);
            if (!Values.TryConvert(value, _property.PropertyType, out var converted)) return;
            _updating = true;
            try
            {
                _property.SetValue(_target, converted);
            }
            finally
            {
                _updating = false;
            }
        }

        private void WriteBack()
        {
            var sourceProperty = SourceProperty;
            if (_updating || sourceProperty == null || !sourceProperty.CanWrite) return;
            var value = _property.GetValue(_target);
            if (_binding.Converter != null)
                value = _binding.Converter.ConvertBack(value, sourceProperty.PropertyType, null, CultureInfo.CurrentCulture);
            if (Values.TryConvert(value, sourceProperty.PropertyType, out var converted)) sourceProperty.SetValue(_source, converted);
        }
    }
}
