/*
 * A dialog that edits two overhead surcharge numbers, shown with two decimals. Save closes the
 * window only when both texts parse as doubles. GetValues then hands out the parsed values and
 * whether the user confirmed.
 */
using MELVELIX.Utilities;
using System.ComponentModel;
using System.Windows;

namespace MELVELIX.View
{
	public partial class InputWindow : Window
	{
		private bool _ok;
		
		public InputWindow(double stdGKZ, double matGkz)
		{
			this.InitializeComponent();
			Utilities.Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this)|| Utilities.Utils.DesignMode;
			
			_ok = false;
			// The N2 format uses the current culture, so TryParse with that culture reads it back.
			stunden.Text = string.Format("{0:N2}", stdGKZ);
			material.Text = string.Format("{0:N2}", matGkz);
			stunden.Focus();
		}
		
		public bool GetValues(out double stdGKZ, out double matGkz)
		{
			// Both values stay 0 until a Save click has parsed them.
			stdGKZ = _stdGKZ;
			matGkz = _matGkz;
			return _ok;
		}
		
		void CancelClick(object sender, RoutedEventArgs e)
		{
			_ok = false;
			Hide();
		}
		
		void SaveClick(object sender, RoutedEventArgs e)
		{
			// If only the first parse succeeds, _stdGKZ is already overwritten, but _ok stays
			// false.
			if (double.TryParse(stunden.Text, out _stdGKZ) && double.TryParse(material.Text, out _matGkz))
			{
				_ok = true;
				Hide();
			}
			else
			{
				BDEMessage.ShowInfo("Bitte geben Sie für die Gemeinkostenzuschläge gültige Werte ein!");
			}
		}
		
		double _stdGKZ;
		double _matGkz;
	}
}
