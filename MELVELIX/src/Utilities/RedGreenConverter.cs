/*
 * Colours a bound number: negative values give a red brush, zero and positive values green, and
 * null or non-numeric input white; converting back returns the value unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace MELVELIX.Utilities
{
    public class RedGreenConverter : IValueConverter
    {
        private static readonly System.Windows.Media.Brush _normalBrush = System.Windows.Media.Brushes.White;
        private static readonly System.Windows.Media.Brush _greenBrush = System.Windows.Media.Brushes.Green;
        private static readonly System.Windows.Media.Brush _redBrush = System.Windows.Media.Brushes.Red;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return _normalBrush;

            double converted;
            // Parsing goes through ToString with the current culture, so a boxed double or a
            // string such as "-3" gives red, "0" gives green and "abc" falls through to white.
            if (double.TryParse(value.ToString(), out converted))
            {
                if (converted < 0)
                    return _redBrush;
                else
                    return _greenBrush;
            }

            return _normalBrush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
