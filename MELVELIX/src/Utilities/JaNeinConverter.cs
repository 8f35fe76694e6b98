/*
 * Shows booleans and ints as "Ja" or "Nein": true, or an int equal to 1, gives "Ja", and null and
 * every other value give "Nein". ConvertBack returns the value unchanged.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace MELVELIX.Utilities
{
	public class JaNeinConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is Boolean?)
				return (bool)value ? "Ja" : "Nein";

			if (value is int?)
				return (int)value == 1 ? "Ja" : "Nein";

			return "Nein";
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value;
		}
	}
}
