/*
 * Two-way binding converter: values whose text parses as a double are shown with two decimals and
 * group separators, and edited text converts back to a double. Null or unparsable input gives null
 * in both directions.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace MELVELIX.Utilities
{
    public class N2Converter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Parsing and formatting use the current culture, not the culture argument; for
            // example, 1234.5 shows as 1,234.50 under en-US.
            if (value != null && double.TryParse(value.ToString(), out double cu))
            {
                return string.Format("{0:N2}", cu);
            }
            else
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null && double.TryParse(value.ToString(), out double cu))
            {
                return cu;
            }
            else
            {
                return null;
            }
        }
    }
}
