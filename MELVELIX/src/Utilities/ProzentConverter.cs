using System;
using System.Globalization;
using System.Windows.Data;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// Shows a stored fraction as percent and stores an entered percent as fraction, e.g. 0.15 is
    /// shown as 15 and an entry of 15 is stored as 0.15.
    /// </summary>
    public class ProzentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or unparseable input gives null, so the cell shows empty.
            if (value != null && double.TryParse(value.ToString(), out double d))
                return d * 100;
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null && double.TryParse(value.ToString(), out double d))
                return d / 100;
            return null;
        }
    }
}
