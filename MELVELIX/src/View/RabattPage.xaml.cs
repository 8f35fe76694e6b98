/*
 * Connects a grid of discount holders (RabattHolder), each of which can expand into discount items
 * (RabattItemHolder), to the RabattContext of the MainWindowViewModel. When DataContext changes,
 * the grid is handed to that context. There are two pairs of menu handlers, one for holder rows
 * and one for item rows. Each opening handler commits pending edits and builds the menu from the
 * clicked row's item. Each click handler passes the chosen entry and that item to the matching
 * context method. When a holder row loads, its expansion is set and the holder keeps a reference
 * to the row.
 */
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace MELVELIX.View
{
	public partial class RabattPage : Page
	{
		public RabattPage()
		{
			InitializeComponent();
			Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;
			DataContextChanged += ContextChanged;
		}

		~RabattPage()
		{
			DataContextChanged -= ContextChanged;
		}

		private void ContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			MainWindowViewModel vm = DataContext as MainWindowViewModel;
			// Gives the context the grid it works on.
			if (vm != null) vm.RabattContext.Grid = Grid;
		}

		private void MenuOpen(object sender, RadRoutedEventArgs e)
		{
			BusyIndicator.SetBusy();
			// Pending edits in the whole grid are committed, and then those of the clicked row.
			// This way the menu is built from the saved values.
			Grid.CommitEdit();
			RadContextMenu menu = sender as RadContextMenu;
			var vm = DataContext as MainWindowViewModel;
			if (vm != null && menu != null) {
				object clickedItem = null;
				GridViewRow row = menu.GetClickedElement<GridViewRow>();
				if (row != null && row.Item != null) {
					clickedItem = row.Item;
					row.CommitEdit();
				}

				// A click outside a row, or on a row whose item is not a RabattHolder, passes null
				// to GetMenuItems.
				menu.ItemsSource = vm.RabattContext.GetMenuItems(clickedItem as RabattHolder);
			}
		}

		private void MenuClick(object sender, RadRoutedEventArgs e)
		{
			BusyIndicator.SetBusy();
			RadContextMenu menu = sender as RadContextMenu;
			MainWindowViewModel vm = DataContext as MainWindowViewModel;
			RadMenuItem item = e.OriginalSource as RadMenuItem;
			if (item != null && menu != null) {
				ContextMenuItem menuItem = item.Header as ContextMenuItem;
				GridViewRow row = menu.GetClickedElement<GridViewRow>();
				if (menuItem != null && vm != null) {
					object clickedItem = null;
					if (row != null && row.Item != null) clickedItem = row.Item;
					// The row is found again at click time. With no row, MenuAction receives null.
					vm.RabattContext.MenuAction(menuItem, clickedItem as RabattHolder);
				}
			}
		}

		private void ItemMenuOpen(object sender, RadRoutedEventArgs e)
		{
			BusyIndicator.SetBusy();
			// Commits the outer grid first. The clicked row is then cast to an item row, so only
			// RabattItemHolder entries reach GetItemMenuItems.
			Grid.CommitEdit();
			RadContextMenu menu = sender as RadContextMenu;
			var vm = DataContext as MainWindowViewModel;
			if (vm != null && menu != null) {
				object clickedItem = null;
				GridViewRow row = menu.GetClickedElement<GridViewRow>();
				if (row != null && row.Item != null) {
					clickedItem = row.Item;
					row.CommitEdit();
				}

				menu.ItemsSource = vm.RabattContext.GetItemMenuItems(clickedItem as RabattItemHolder);
			}
		}

		private void ItemMenuClick(object sender, RadRoutedEventArgs e)
		{
			BusyIndicator.SetBusy();
			RadContextMenu menu = sender as RadContextMenu;
			MainWindowViewModel vm = DataContext as MainWindowViewModel;
			RadMenuItem item = e.OriginalSource as RadMenuItem;
			if (item != null && menu != null) {
				ContextMenuItem menuItem = item.Header as ContextMenuItem;
				GridViewRow row = menu.GetClickedElement<GridViewRow>();
				if (menuItem != null && vm != null) {
					object clickedItem = null;
					if (row != null && row.Item != null) clickedItem = row.Item;
					// Works like MenuClick, but sends item rows to ItemMenuAction.
					vm.RabattContext.ItemMenuAction(menuItem, clickedItem as RabattItemHolder);
				}
			}
		}

		private void GridRowLoaded(object sender, RowLoadedEventArgs e)
		{
			GridViewRow row = e.Row as GridViewRow;
			RabattHolder holder = e.DataElement as RabattHolder;
			if (row != null && holder != null) {
				// A holder that has items can be expanded and starts expanded. A holder without
				// items shows no arrow.
				row.IsExpandable = holder.RabattItems.Count > 0;
				row.IsExpanded = row.IsExpandable;
				// The holder stores its visual row so that code working with the holder can reach
				// the row later.
				holder.GridRow = row;
			}
		}
	}
}
