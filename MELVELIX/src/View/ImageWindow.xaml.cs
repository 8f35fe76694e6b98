/*
 * Shows a window defined in XAML and merges the designer flag into Utils.DesignMode.
 */
using System.ComponentModel;
using System.Windows;

namespace MELVELIX.View
{
	public partial class ImageWindow : Window
	{
		public ImageWindow()
		{
			this.InitializeComponent();
			Utilities.Utils.DesignMode= DesignerProperties.GetIsInDesignMode(this)|| Utilities.Utils.DesignMode;
		}
	}
}
