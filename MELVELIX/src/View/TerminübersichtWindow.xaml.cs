/*
 * Filters the grid to the current user at startup and routes its context menu through the window's
 * view model. Opening the menu commits pending edits and asks for items for the clicked row;
 * clicking an item passes it and the row back. A mouse action on the grid opens the selected row's
 * project.
 */
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace MELVELIX.View
{
    public partial class TerminübersichtWindow : Window
    {
        public TerminübersichtWindow()
        {
            InitializeComponent();

            // Preselects Utils.UserName in the UserName column's distinct-value filter. Suspending
            // notifications around the change lets the grid refilter once rather than once per
            // change.
            var user = Grid.Columns["UserName"];
            user.ColumnFilterDescriptor.SuspendNotifications();
            user.ColumnFilterDescriptor.DistinctFilter.AddDistinctValue(Utils.UserName);
            user.ColumnFilterDescriptor.ResumeNotifications();
        }

        private void ContextMenuOpen(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();

            // Writes pending cell edits back to their items before the view model builds menu
            // items from them.
            Grid.CommitEdit();

            var menu = sender as RadContextMenu;
            var viewModel = DataContext as TerminübersichtViewModel;

            var row = menu?.GetClickedElement<GridViewRow>();

            row?.CommitEdit();

            if (menu != null) menu.ItemsSource = viewModel?.GetMenuItems(row?.Item as TerminübersichtHolder);
        }

        private void MenuItemClick(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();

            var menu = sender as RadContextMenu;
            var viewModel = DataContext as TerminübersichtViewModel;

            var menuItem = e.OriginalSource as RadMenuItem;
            var contextMenuItem = menuItem?.Header as ContextMenuItem;

            var row = menu?.GetClickedElement<GridViewRow>();

            viewModel?.MenuAction(contextMenuItem, row?.Item as TerminübersichtHolder);
        }

        private void GoToProject(object sender, MouseButtonEventArgs e)
        {
            var viewModel = DataContext as TerminübersichtViewModel;

            var projektholder = Grid.SelectedItem as TerminübersichtHolder;
            // A missing selection and a holder with ProjektId 0 both give 0, and 0 is skipped.
            var projektId = projektholder?.ProjektId ?? 0;
            if (projektId != 0) viewModel?.MainModel.GoToProject(projektId);
        }
    }
}
