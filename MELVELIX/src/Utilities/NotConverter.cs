using System;
using System.Globalization;
using System.Windows.Data;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// Turns a row's IsEnabled flag into the read-only state of its cells, e.g. a row of a closed
    /// sub-project (IsEnabled false) gives read-only true.
    /// </summary>
    public class NotConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}
