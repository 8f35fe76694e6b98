/*
 * Connects a grid of RecRohmaterial entries to the RecAbfallartenContext of the
 * MainWindowViewModel. Opening the menu commits the clicked row's edit and builds the entries from
 * its item. A click passes the chosen entry and that item to MenuClick. Deleting rows straight
 * from the grid is always cancelled.
 */
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace MELVELIX.View
{
	public partial class RecStammdatenPage : Page
	{
		public RecStammdatenPage()
		{
			InitializeComponent();
			DataContextChanged += ContextChanged;
		}

		~RecStammdatenPage()
		{
			DataContextChanged -= ContextChanged;
		}

		private void ContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			MainWindowViewModel vm = DataContext as MainWindowViewModel;
			// Hands the grid to the context each time a MainWindowViewModel arrives as
			// DataContext.
			if (vm != null) vm.RecAbfallartenContext.DataGrid = Grid;
		}

		private void MenuOpening(object sender, RadRoutedEventArgs e)
		{
			BusyIndicator.SetBusy();
			RadContextMenu menu = sender as RadContextMenu;
			MainWindowViewModel vm = DataContext as MainWindowViewModel;
			if (menu != null && vm != null) {
				GridViewRow row = menu.GetClickedElement<GridViewRow>();
				// Outside any row, row is null: nothing is committed, and GetMenuItems receives
				// null.
				row?.CommitEdit();
				menu.ItemsSource = vm.RecAbfallartenContext.GetMenuItems(row?.Item as RecRohmaterial);
			}
		}

		/// <summary>
		/// The Delete key is not let through: deleting goes through the menu, which also deletes
		/// in the database.
		/// </summary>
		private void GridDeleting(object sender, GridViewDeletingEventArgs e) => e.Cancel = true;

		private void MenuClick(object sender, RadRoutedEventArgs e)
		{
			BusyIndicator.SetBusy();
			RadContextMenu menu = sender as RadContextMenu;
			MainWindowViewModel vm = DataContext as MainWindowViewModel;
			RadMenuItem item = e.OriginalSource as RadMenuItem;
			if (item != null && menu != null) {
				ContextMenuItem menuItem = item.Header as ContextMenuItem;
				GridViewRow row = menu.GetClickedElement<GridViewRow>();
				if (menuItem != null) {
					// If there is no view model, the click does nothing. A click outside any row
					// passes null as the item.
					vm?.RecAbfallartenContext.MenuClick(menuItem, row?.Item as RecRohmaterial);
				}
			}
		}
	}
}
