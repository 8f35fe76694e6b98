/*
 * Maps mandant ids to names for display, and names back to ids. Both directions use a dictionary
 * that the constructor fills from the mandant table, once for each converter instance.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Globalization;
using System.Collections.Generic;
using MELVELIX.Service;
using Utils = MELVELIX.Utilities.Utils;

namespace MELVELIX.Utilities
{
	public class MandantConverter : IValueConverter
	{
		private Dictionary<int, string> _mandanten;

		public MandantConverter()
		{
			// The field is always null in a new instance, so the table is read for every converter
			// created.
			if(_mandanten == null)
			{
				_mandanten = new Dictionary<int, string>();
				foreach(var m in DBService.BDE.mandant)
				{
					_mandanten.Add(m.mandant_id, m.mandant_name);
				}
			}
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			int i;
			// Any value whose text parses as an int is looked up; unknown ids and values that are
			// not numbers give null.
			if (value != null && int.TryParse(value.ToString(), out i))
			{
				if (_mandanten.ContainsKey(i))
				{
					return _mandanten[i];
				}
			}

			return null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value == null)
				return null;

			string s = value.ToString();
			// The reverse lookup scans the entries and returns the first id whose name is equal;
			// if two mandants share a name, only one id comes back.
			foreach(var m in _mandanten)
			{
				if(m.Value == s)
				{
					return m.Key;
				}
			}
			return null;
		}
	}
}
