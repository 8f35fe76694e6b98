using System.Windows;

namespace MELVELIX.View
{
    /// <summary>
    /// Interaction logic for ArtikelInfoWindow.xaml
    /// </summary>
    public partial class ArtikelInfoWindow : Window
    {
        /// <summary>
        /// Only loads the XAML-defined content; this window has no handlers of its own.
        /// </summary>
        public ArtikelInfoWindow()
        {
            InitializeComponent();
        }
    }
}
