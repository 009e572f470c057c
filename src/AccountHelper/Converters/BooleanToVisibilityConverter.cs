/*
 * Turns any value that System.Convert.ToBoolean accepts into Visible or Collapsed for a binding,
 * and turns a Visibility back into true only when it is Visible.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace AccountHelper.Converters
{
    public class BooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToBoolean(value) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.Equals(Visibility.Visible);
        }
    }
}
