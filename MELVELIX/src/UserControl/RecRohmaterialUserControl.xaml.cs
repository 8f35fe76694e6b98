using System.Windows.Controls;

namespace MELVELIX.UserControl
{
    /// <summary>
    /// Interaction logic for RecRohmaterialUserControl.xaml
    /// </summary>
    public partial class RecRohmaterialUserControl
    {
        /// <summary>
        /// The constructor only loads the XAML. No handlers are defined here.
        /// </summary>
        public RecRohmaterialUserControl()
        {
            InitializeComponent();
        }
    }
}
