#region

using System.Windows.Controls;

#endregion

namespace MELVELIX.UserControl
{
    /// <summary>
    ///     Interaction logic for RecAbnehmerUserControl.xaml
    /// </summary>
    public partial class RecAbnehmerUserControl
    {
        /// <summary>
        /// No code-behind beyond loading the XAML view.
        /// </summary>
        public RecAbnehmerUserControl() => InitializeComponent();
    }
}
