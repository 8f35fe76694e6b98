using System.Windows;

namespace MELVELIX.View
{
    /// <summary>
    /// Interaction logic for PreislisteWindow.xaml
    /// </summary>
    public partial class PreislisteWindow
    {
        /// <summary>
        /// Code-behind only loads the XAML; no logic lives here.
        /// </summary>
        public PreislisteWindow()
        {
            InitializeComponent();
        }
    }
}
