/*
 * Code-behind that opens the price list for the Artikel bound as DataContext when ShowPreisverlauf
 * runs.
 */
#region

using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using MELVELIX.Utilities;

#endregion

namespace MELVELIX.UserControl
{
    /// <summary>
    ///     Interaction logic for RecBereitstellungUserControl.xaml
    /// </summary>
    public partial class RecBereitstellungUserControl
    {
        public RecBereitstellungUserControl() => InitializeComponent();

        /// <summary>
        /// A DataContext of any other type is passed as null.
        /// </summary>
        private void ShowPreisverlauf(object sender, RoutedEventArgs e) =>
            Utils.ShowPreisliste(DataContext as ViewModel.Artikel);
    }
}
