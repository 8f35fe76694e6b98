/*
 * Maps a bound integer to "Ja" when it equals 1 and "Nein" otherwise; converting back returns the
 * value unchanged.
 */
using System;
using System.Windows.Data;

namespace MELVELIX.Utilities
{
    public class PrintIntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null yields "Nein", and so do 0, 2 or -1.
            if (value != null && (int)value == 1) return "Ja";
            else return "Nein";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
