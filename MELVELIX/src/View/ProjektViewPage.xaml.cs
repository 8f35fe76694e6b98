/*
 * Connects a Telerik grid of project items (OutlookBarItem) to the ProjektViewContext of the
 * MainWindowViewModel found in DataContext. Whenever DataContext changes, the grid is handed to
 * that context. The context menu is built from the item of the clicked row, and a menu click
 * passes the chosen entry and that same item back to the context. Dragging a tree item over a row
 * highlights the row, and dropping it asks the context to put the dragged item under the row's
 * item. A double-click opens the selected project, and a template selector picks a text or icon
 * template for each item.
 */
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.TreeView;
using Telerik.Windows.Data;
using Telerik.Windows.DragDrop;
using DragEventArgs = Telerik.Windows.DragDrop.DragEventArgs;
using DragDropEffects = System.Windows.DragDropEffects;

namespace MELVELIX.View
{
	public partial class ProjektViewPage : Page
	{
		public ProjektViewPage()
		{
			InitializeComponent();
			// The OR keeps the flag set once any page has seen design mode, so a page created
			// outside the designer does not clear it again.
			Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;
			DataContextChanged += ContextChanged;

			// The name column starts with the distinct value "Aktiv" already checked in its
			// filter. Notifications are held while the value is added, so the grid reacts to the
			// change only on resume.
			var col = ProjektGrid.Columns["VProj.txt_name"];
			((ISuspendNotifications)col.ColumnFilterDescriptor).SuspendNotifications();
			col.ColumnFilterDescriptor.DistinctFilter.AddDistinctValue("Aktiv");
			((ISuspendNotifications)col.ColumnFilterDescriptor).ResumeNotifications();

			// The trailing true also delivers enter and leave events that an inner element already
			// marked handled, so the row highlight still changes. The drop handler has no such
			// flag, so a drop handled further in never reaches it.
			DragDropManager.AddDragEnterHandler(ProjektGrid, DragEnterHandler, true);
			DragDropManager.AddDragLeaveHandler(ProjektGrid, DragLeaveHandler, true);
			DragDropManager.AddDropHandler(ProjektGrid, DragDropHandler);
		}

		private void DragEnterHandler(object sender, DragEventArgs e)
		{
			GridViewRow parentRow = null;
			e.Effects = DragDropEffects.All;
			var sourceElement = e.OriginalSource as FrameworkElement;

			if (sourceElement != null) {
				// Walks up from the element under the pointer to its row. Over a header or empty
				// space there is no row, and nothing is highlighted.
				parentRow = TreeHelper.FindParent<GridViewRow>(sourceElement);
			}

			if (parentRow != null) {
				VisualStateManager.GoToState(parentRow, "MouseOver", true);
			}

			e.Handled = true;
		}

		private void DragLeaveHandler(object sender, DragEventArgs e)
		{
			var sourceElement = e.OriginalSource as FrameworkElement;
			if (sourceElement != null) {
				var parentRow = TreeHelper.FindParent<GridViewRow>(sourceElement);
				if (parentRow != null) {
					// Puts the row back into the state it had before the drag entered it.
					VisualStateManager.GoToState(parentRow, "Normal", true);
				}
			}

			e.Handled = true;
		}

		private void DragDropHandler(object sender, DragEventArgs e)
		{
			// Only payloads that carry tree view drag options are handled. Any other drop returns
			// without being marked handled.
			TreeViewDragDropOptions dragOptions = DragDropPayloadManager.GetDataFromObject(e.Data, TreeViewDragDropOptions.Key) as TreeViewDragDropOptions;
			if (dragOptions == null) return;

			// Only the first dragged item is used. If it is not an OutlookBarItem, null is passed
			// on to the context.
			OutlookBarItem droppedItem = dragOptions.DraggedItems.FirstOrDefault() as OutlookBarItem;
			var tmpRow = TreeHelper.FindParent<GridViewRow>(e.OriginalSource as FrameworkElement);

			MainWindowViewModel vm = DataContext as MainWindowViewModel;

			// The item of the row under the drop becomes the new parent. A drop outside any row
			// gives null, and nothing is moved.
			OutlookBarItem projektParent = (tmpRow?.Item) as OutlookBarItem;
			if (vm != null && projektParent != null) {
				vm.ProjektViewContext.DragAndDropTeilprojekt(droppedItem, projektParent);
			}

			e.Handled = true;
		}

		private void ContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			MainWindowViewModel vm = DataContext as MainWindowViewModel;
			if (vm != null) {
				// The context keeps this page's grid, so it can work on the grid directly.
				vm.ProjektViewContext.DataGrid = ProjektGrid;
			}
		}

		private void AvoidBackspace(object sender, KeyEventArgs e)
		{
			// Backspace is swallowed here, so it travels no further up the tree, where WPF
			// navigation hosts bind it to going back.
			if (e.Key == Key.Back)
				e.Handled = true;
		}

		private void ProjektMenuOpening(object sender, RadRoutedEventArgs e)
		{
			BusyIndicator.SetBusy();
			RadContextMenu menu = sender as RadContextMenu;
			var vm = DataContext as MainWindowViewModel;
			if (vm != null && menu != null) {
				object clickedItem = null;
				// Committing the clicked row's pending edit first means the menu is built from the
				// values that were just typed. A click outside any row leaves clickedItem null,
				// and GetMenuItems receives null.
				GridViewRow row = menu.GetClickedElement<GridViewRow>();
				if (row != null && row.Item != null) {
					clickedItem = row.Item;
					row.CommitEdit();
				}

				// Selecting the row lets the highlight follow the right-click, not only a
				// left-click.
				if (row != null) row.IsSelected = true;
				menu.ItemsSource = vm.ProjektViewContext.GetMenuItems(clickedItem as OutlookBarItem);
			}
		}

		private void ProjektMenuItemClick(object sender, RadRoutedEventArgs e)
		{
			RadContextMenu menu = sender as RadContextMenu;
			MainWindowViewModel vm = DataContext as MainWindowViewModel;
			RadMenuItem item = e.OriginalSource as RadMenuItem;
			if (item != null && menu != null) {
				ContextMenuItem menuItem = item.Header as ContextMenuItem;
				GridViewRow row = menu.GetClickedElement<GridViewRow>();
				if (menuItem != null && vm != null) {
					object clickedItem = null;
					if (row != null && row.Item != null) clickedItem = row.Item;
					// The row is looked up again at click time. With no row or item, MenuAction
					// gets null.
					vm.ProjektViewContext.MenuAction(menuItem, clickedItem as OutlookBarItem);
				}
			}
		}

		private void ProjektRowLoaded(object sender, RowLoadedEventArgs e)
		{
			GridViewRow row = e.Row as GridViewRow;
			OutlookBarItem element = e.DataElement as OutlookBarItem;
			if (row != null && element != null) {
				// The expand arrow shows only for items that have child entries in MenuItems.
				row.IsExpandable = element.MenuItems.Count > 0;
			}
		}

		private void ProjektMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			RadGridView grid = sender as RadGridView;
			MainWindowViewModel vm = DataContext as MainWindowViewModel;
			if (grid != null && vm != null && grid.SelectedItem != null) {
				OutlookBarItem item = grid.SelectedItem as OutlookBarItem;
				// The project is taken from SelectedItem, not from the row under the mouse, and is
				// opened through its ProjId.
				if (item != null) vm.GoToProject(item.ProjId);
			}
		}
	}

	/// <summary>
	/// Items with a non-empty Icon get IconTemplate and all other OutlookBarItems get TextTemplate.
	/// Any other object gets null, which falls back to the default template. Both templates are set
	/// through the two properties below.
	/// </summary>
	class ProjTreeDataTemplateSelector : DataTemplateSelector
	{
		private HierarchicalDataTemplate _textTemplate;
		private HierarchicalDataTemplate _iconTemplate;

		public override DataTemplate SelectTemplate(object obj, DependencyObject container)
		{
			base.SelectTemplate(obj, container);
			OutlookBarItem item = obj as OutlookBarItem;
			if (item != null) {
				if (String.IsNullOrEmpty(item.Icon)) {
					return _textTemplate;
				} else return _iconTemplate;
			}

			return null;
		}

		public HierarchicalDataTemplate TextTemplate {
			get { return _textTemplate; }
			set { _textTemplate = value; }
		}

		public HierarchicalDataTemplate IconTemplate {
			get { return _iconTemplate; }
			set { _iconTemplate = value; }
		}
	}
}
