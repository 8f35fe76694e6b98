/*
 * WPF value converter that turns any bound value into a double by parsing its ToString text; null
 * or text that does not parse gives 0.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Globalization;


namespace MELVELIX.Utilities
{
    public class DoubleConverter : IValueConverter
    {  
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                double d;
                // Parsing uses the current thread culture, not the culture argument.
                if (double.TryParse(value.ToString(), out d))
                {           
                    return d;
                }

				return 0;
			}

			return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Values go back to the source unchanged.
            return value;
        }
    }
}
