/*
 * Selection window whose content comes entirely from its XAML; the constructor only loads that
 * markup.
 */
using System.Windows;
using Telerik.Windows.Controls.GridView;

namespace MELVELIX.View
{
    /// <summary>
    /// Interaktionslogik für AuswahlSammelauftragWindow.xaml
    /// </summary>
    public partial class AuswahlSammelauftragWindow : Window
    {
        public AuswahlSammelauftragWindow()
        {
            InitializeComponent();
        }
    }
}
