/*
 * Binding converter that wraps a Color in a new SolidColorBrush and, going back, reads the brush's
 * Color. A value of any other type fails the cast.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace GuessingTheNumber.Converters
{
    public class Color2Brush : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new SolidColorBrush((Color)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ((SolidColorBrush)value).Color;
        }
    }
}
