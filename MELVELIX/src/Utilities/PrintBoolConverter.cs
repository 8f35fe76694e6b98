/*
 * Maps a bound boolean to the German display text "Ja" or "Nein"; converting back returns the
 * incoming value unchanged.
 */
namespace MELVELIX.Utilities
{
    using System;
    using System.Windows.Data;

    public class PrintBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast throws on null or non-bool input.
            if ((bool)value == true) return "Ja";
            else return "Nein";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
