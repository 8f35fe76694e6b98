/*
 * Connects the ticket grid page to MainWindowViewModel.TicketübersichtContext. Each DataContext
 * change hands the Grid to that context. The grid's context menu asks it for items for the clicked
 * V_TicketHolder row and passes the clicked item and row back. Pending edits are committed before
 * the menu is built so the items reflect what was typed.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.TreeView;
using Telerik.Windows.Data;

namespace MELVELIX.View
{
    public partial class TicketübersichtPage : Page
    {
        public TicketübersichtPage()
        {
            InitializeComponent();
            // The OR never turns an already set Utils.DesignMode back to false.
            Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;
            DataContextChanged += ContextChanged;
        }

        ~TicketübersichtPage()
        {
            DataContextChanged -= ContextChanged;
        }

        private void ContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var viewModel = DataContext as MainWindowViewModel;

            if (viewModel != null)
            {
                viewModel.TicketübersichtContext.Grid = Grid;
            }

        }


        private void AvoidBackspace(object sender, KeyEventArgs e)
        {
            // Swallows Backspace so it goes no further up the element tree.
            if (e.Key == Key.Back) e.Handled = true;
        }

        private void ContextMenuOpen(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();

            // Commits whatever grid cell is being edited, then the clicked row, so both are
            // written to their items before GetMenuItems reads them.
            Grid.CommitEdit();

            var menu = sender as RadContextMenu;
            var viewModel = DataContext as MainWindowViewModel;

            if (viewModel != null && menu != null)
            {
                object holder = null;
                var row = menu.GetClickedElement<GridViewRow>();
                if (row != null && row.Item != null)
                {
                    holder = row.Item;
                    row.CommitEdit();
                }
                // A click outside a row, or an item that is not a V_TicketHolder, yields null
                // here.
                menu.ItemsSource = viewModel.TicketübersichtContext.GetMenuItems(holder as V_TicketHolder);
            }
        }

        private void MenuItemClick(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();

            var menu = sender as RadContextMenu;
            var viewModel = DataContext as MainWindowViewModel;

            var menuItem = e.OriginalSource as RadMenuItem;
            if (menuItem != null && menu != null)
            {
                // Header carries the ContextMenuItem data object that GetMenuItems supplied as
                // ItemsSource.
                var contextMenuItem = menuItem.Header as ContextMenuItem;
                var row = menu.GetClickedElement<GridViewRow>();

                if (contextMenuItem != null && viewModel != null)
                {
                    object holder = null;
                    if (row != null && row.Item != null) holder = row.Item;
                    viewModel.TicketübersichtContext.MenuAction(contextMenuItem, holder as V_TicketHolder);
                }
            }
        }

    }
}
