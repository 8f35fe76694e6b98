/*
 * Links the mandant grid page to the MandantContext of the MainWindowViewModel found in
 * DataContext. Whenever the data context changes, the Grid control is handed to that view model.
 * Context-menu events commit the clicked row and pass its mandant, or null outside a row, for
 * building the items and running the chosen action. A key handler also swallows Backspace.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace MELVELIX.View
{
    /// <summary>
    /// Interaction logic for MandantPage.xaml
    /// </summary>
    public partial class MandantPage : Page
    {
        public MandantPage()
        {
            InitializeComponent();
            // Subscribing here passes the grid to the view model every time DataContext is set,
            // not just once at construction.
            DataContextChanged += ContextChanged;
        }

        private void AvoidBackspace(object sender, KeyEventArgs e)
        {
            // Only Backspace is marked handled and stops here; every other key passes through
            // unchanged.
            if (e.Key == Key.Back)
                e.Handled = true;
        }

        private void ContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A data context that is no MainWindowViewModel leaves the grid unassigned.
            if (DataContext is MainWindowViewModel context)
                context.MandantContext.Grid = Grid;
        }

        private void MenuOpening(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            RadContextMenu menu = sender as RadContextMenu;

            if (DataContext is MainWindowViewModel context && menu != null)
            {
                GridViewRow row = menu.GetClickedElement<GridViewRow>();
                row?.CommitEdit();

                menu.ItemsSource = context.MandantContext.GetContextMenuItems(row?.Item as BDEModel.mandant);
            }
        }

        private void MenuItemClick(object sender, RadRoutedEventArgs e)
        {
            RadContextMenu menu = sender as RadContextMenu;
            MainWindowViewModel context = DataContext as MainWindowViewModel;
            RadMenuItem rmi = e.OriginalSource as RadMenuItem;
            GridViewRow row = menu?.GetClickedElement<GridViewRow>();

            // A missing menu, row or ContextMenuItem header reaches MenuAction as null; only a
            // missing view model skips the call.
            context?.MandantContext.MenuAction(rmi?.Header as ContextMenuItem, row?.Item as BDEModel.mandant);
        }
    }
}
