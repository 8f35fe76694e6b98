#region

using System.Windows.Controls;

#endregion

namespace MELVELIX.UserControl
{
    /// <summary>
    ///     Interaction logic for RecGebindeUserControl.xaml
    /// </summary>
    public partial class RecGebindeUserControl
    {
        /// <summary>
        /// No code-behind logic; the view is defined in XAML.
        /// </summary>
        public RecGebindeUserControl() => InitializeComponent();
    }
}
