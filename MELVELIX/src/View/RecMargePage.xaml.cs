/*
 * Fills and handles the context menu of the recmarge grid through the RecMargeContext of the
 * MainWindowViewModel in DataContext. Opening the menu commits the clicked row's edit and builds
 * the entries from that row's recmarge. A click passes the ContextMenuItem and the same row's
 * recmarge, or null outside a row, to MenuAction. Unlike the other Rec pages, it gives no grid to
 * the view model.
 */
using System.Windows;
using System.Windows.Controls;
using MELVELIX.Utilities;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace MELVELIX.View
{
    /// <summary>
    /// Interaction logic for RecMargePage.xaml
    /// </summary>
    public partial class RecMargePage : Page
    {
        public RecMargePage()
        {
            InitializeComponent();
        }

        private void MenuOpening(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            RadContextMenu menu = sender as RadContextMenu;
            ViewModel.MainWindowViewModel context = this.DataContext as ViewModel.MainWindowViewModel;
            if (menu != null && context != null)
            {
                GridViewRow row = menu.GetClickedElement<GridViewRow>();
                // Committing before GetMenuItems gives the view model the row's current values.
                row?.CommitEdit();

                menu.ItemsSource = context.RecMargeContext.GetMenuItems(row?.Item as BDEModel.recmarge);
            }
        }

        private void MenuClick(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            RadContextMenu menu = sender as RadContextMenu;
            ViewModel.MainWindowViewModel context = this.DataContext as ViewModel.MainWindowViewModel;
            RadMenuItem rmi = e.OriginalSource as RadMenuItem;
            if (rmi != null && menu != null)
            {
                Utilities.ContextMenuItem cmi = rmi.Header as Utilities.ContextMenuItem;
                GridViewRow row = menu.GetClickedElement<GridViewRow>();
                // A header that is no ContextMenuItem ends the click with no action, and a null
                // view model skips the call.
                if (cmi != null)
                    context?.RecMargeContext.MenuAction(cmi, row?.Item as BDEModel.recmarge);
            }
        }
    }
}
