/*
 * Shows an empty page defined in XAML and merges the designer flag into Utils.DesignMode.
 */
using MELVELIX.Utilities;
using System.ComponentModel;
using System.Windows.Controls;

namespace MELVELIX.View
{
	public partial class LeerPage : Page
	{
		public LeerPage()
		{
			this.InitializeComponent();
			Utilities.Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this)|| Utilities.Utils.DesignMode;
		}
	}
}
