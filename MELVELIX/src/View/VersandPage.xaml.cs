/*
 * Drives a grid whose rows hold VersandHolder items, which are expandable when they have
 * VersandItems, alongside rows whose items are VersandItemHolder. Each kind has its own menu pair,
 * routed to GetMenuItems/MenuAction or GetItemMenuItems/ItemMenuAction on
 * MainWindowViewModel.VersandContext. The open handlers commit pending edits first, and the click
 * handlers pass the clicked row's item, or null. GridRowLoaded links each VersandHolder with its
 * visual row.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.TreeView;
using Telerik.Windows.Data;

namespace MELVELIX.View
{
    public partial class VersandPage : Page
    {
        public VersandPage()
        {
            InitializeComponent();
            Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;
        }

        private void MenuOpen(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();

            // Commits the grid's pending edit and then the clicked row's, so GetMenuItems sees
            // current values.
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
                // holder is null when the menu opened outside a row or on an item that is not a
                // VersandHolder.
                menu.ItemsSource = viewModel.VersandContext.GetMenuItems(holder as VersandHolder);
            }
        }

        private void MenuClick(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();

            var menu = sender as RadContextMenu;
            var viewModel = DataContext as MainWindowViewModel;

            var menuItem = e.OriginalSource as RadMenuItem;
            if (menuItem != null && menu != null)
            {
                var contextMenuItem = menuItem.Header as ContextMenuItem;
                var row = menu.GetClickedElement<GridViewRow>();

                if (contextMenuItem != null && viewModel != null)
                {
                    object holder = null;
                    if (row != null && row.Item != null) holder = row.Item;
                    viewModel.VersandContext.MenuAction(contextMenuItem, holder as VersandHolder);
                }
            }
        }

        private void ItemMenuOpen(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();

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
                // The cast gives null for a row whose item is not a VersandItemHolder, so such a
                // row gets a null holder here.
                menu.ItemsSource = viewModel.VersandContext.GetItemMenuItems(holder as VersandItemHolder);
            }
        }

        private void ItemMenuClick(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();

            var menu = sender as RadContextMenu;
            var viewModel = DataContext as MainWindowViewModel;

            var menuItem = e.OriginalSource as RadMenuItem;
            if (menuItem != null && menu != null)
            {
                // Header holds the ContextMenuItem data object; anything else makes the click a
                // no-op.
                var contextMenuItem = menuItem.Header as ContextMenuItem;
                var row = menu.GetClickedElement<GridViewRow>();

                if (contextMenuItem != null && viewModel != null)
                {
                    object holder = null;
                    if (row != null && row.Item != null) holder = row.Item;
                    viewModel.VersandContext.ItemMenuAction(contextMenuItem, holder as VersandItemHolder);
                }
            }
        }

        /// <summary>
        /// Runs each time the grid loads a row container, so it also reapplies state when
        /// containers are reused while scrolling.
        /// </summary>
        private void GridRowLoaded(object sender, RowLoadedEventArgs e)
        {
            var row = e.Row as GridViewRow;
            var item = e.DataElement as VersandHolder;

            if (row != null && item != null)
            {
                // For example, 3 VersandItems gives an expandable row that starts expanded; 0
                // gives a row that cannot expand and stays collapsed.
                row.IsExpandable = item.VersandItems.Count > 0;
                row.IsExpanded = row.IsExpandable;
                // Stores the container on the holder so code holding the item can reach its visual
                // row. A reused container is reassigned to the new item.
                item.GridRow = row;
            }
        }
    }
}
