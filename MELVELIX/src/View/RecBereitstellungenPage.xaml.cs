/*
 * Ties the RecBereitstellung grid to the RecBereitstellungenContext of the MainWindowViewModel
 * held in DataContext. Each data context change gives that view model the Grid control, and the
 * finalizer removes the subscription again. Opening the context menu commits the clicked row and
 * fills the menu from GetMenuItems. Clicking an entry sends it, with the row's RecBereitstellung
 * or null outside a row, to MenuClick. The grid's own deletions are cancelled.
 */
using System.Windows;
using System.Windows.Controls;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace MELVELIX.View
{
    /// <summary>
    /// Interaction logic for RecBereitstellungenPage.xaml
    /// </summary>
    public partial class RecBereitstellungenPage : Page
    {
        public RecBereitstellungenPage()
        {
            InitializeComponent();
            DataContextChanged += ContextChanged;
        }

        ~RecBereitstellungenPage()
        {
            DataContextChanged -= ContextChanged;
        }

        private void ContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A data context that is no MainWindowViewModel leaves any grid reference set earlier
            // on a view model as it was.
            if (DataContext is MainWindowViewModel context)
                context.RecBereitstellungenContext.DataGrid = Grid;
        }

        private void MenuOpening(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            RadContextMenu radContextMenu = sender as RadContextMenu;
            MainWindowViewModel context = DataContext as MainWindowViewModel;

            if (radContextMenu != null && context != null)
            {
                GridViewRow row = radContextMenu.GetClickedElement<GridViewRow>();
                // Committing before GetMenuItems means the menu is built from the row's edited
                // values.
                row?.CommitEdit();

                // A click outside a row, or on a row whose item is no RecBereitstellung, asks for
                // items with null.
                radContextMenu.ItemsSource = context.RecBereitstellungenContext.GetMenuItems(row?.Item as MELVELIX.ViewModel.RecBereitstellung);
            }
        }

        /// <summary>
        /// The Delete key is not let through: deleting goes through the menu, which also deletes
        /// in the database.
        /// </summary>
        private void GridDeleting(object sender, GridViewDeletingEventArgs e) => e.Cancel = true;

        private void MenuClick(object sender, RadRoutedEventArgs e)
        {
            // The busy indicator is set before the checks, so it is set even when no action
            // follows.
            BusyIndicator.SetBusy();
            RadContextMenu menu = sender as RadContextMenu;
            MainWindowViewModel context = DataContext as MainWindowViewModel;
            RadMenuItem rmi = e.OriginalSource as RadMenuItem;

            if (rmi != null && menu != null)
            {
                ContextMenuItem cmi = rmi.Header as ContextMenuItem;
                GridViewRow row = menu.GetClickedElement<GridViewRow>();

                // Entries whose header is no ContextMenuItem are ignored, and a null view model
                // skips the call.
                if (cmi != null)
                {
                    context?.RecBereitstellungenContext.MenuClick(cmi, row?.Item as MELVELIX.ViewModel.RecBereitstellung);
                }
            }
        }
    }
}
