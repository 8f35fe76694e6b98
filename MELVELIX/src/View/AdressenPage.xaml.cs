/*
 * Code-behind for the address page connects the Telerik grids to the AdressenContext of the
 * MainWindowViewModel found in the DataContext. The constructor presets the Activ column filter
 * and registers drag handlers, so files or Outlook items dropped on an address row, or on one of
 * its document rows, are attached to that address. Each context menu builds its items from the
 * view model when it opens, based on the right-clicked row, and passes the chosen item back when
 * clicked. Whenever the DataContext changes, the view model receives the grid's live selection
 * collection and the grid controls.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.DragDrop;
using Point = System.Windows.Point;
using DragEventArgs = Telerik.Windows.DragDrop.DragEventArgs;
using GridViewColumn = Telerik.Windows.Controls.GridViewColumn;

namespace MELVELIX.View
{
    public partial class AdressenPage
    {
        public AdressenPage()
        {
            // Named elements such as AddressGridView exist only after InitializeComponent, so
            // every later line depends on it running first.
            InitializeComponent();
            // The static flag is OR-ed, so once any view reports design mode it stays true.
            Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;
            DataContextChanged += AdressenPageDataContextChanged;
            GridViewColumn column = AddressGridView.Columns["Activ"];
            // Notifications are suspended while the distinct value is added, so the filter is
            // applied once with its final setting: only rows whose Activ value is true.
            column.ColumnFilterDescriptor.SuspendNotifications();
            column.ColumnFilterDescriptor.DistinctFilter.AddDistinctValue(true);
            column.ColumnFilterDescriptor.ResumeNotifications();
            // Passing true makes enter and leave fire even when an inner element of the grid has
            // already handled the drag event; the drop handler is registered without it.
            DragDropManager.AddDragEnterHandler(AddressGridView, DragEnterHandler, true);
            DragDropManager.AddDragLeaveHandler(AddressGridView, DragLeaveHandler, true);
            DragDropManager.AddDropHandler(AddressGridView, DragDropHandlerDoks);
        }

        ~AdressenPage()
        {
            DataContextChanged -= AdressenPageDataContextChanged;
        }

        /// <summary>
        /// Function to execute when drag enter event gets fired
        /// </summary>
        /// <param name="sender">Sender, in this case the grid</param>
        /// <param name="e">The EventArgs</param>
        private void DragEnterHandler(object sender, DragEventArgs e)
        {
            GridViewRow row = null;

            // All effects are allowed, so any drag source gets a drop cursor over the grid.
            e.Effects = DragDropEffects.All;

            FrameworkElement orginalSourceElement = e.OriginalSource as FrameworkElement;

            if (orginalSourceElement != null)
            {
                // OriginalSource is usually an element inside a cell, so the code walks up the
                // visual tree to the row under the pointer.
                row = TreeHelper.FindParent<GridViewRow>(orginalSourceElement);
            }

            if (row != null)
            {
                // Gives the row its hover look during the drag; DragLeaveHandler sets it back to
                // Normal.
                VisualStateManager.GoToState(row, "MouseOver", true);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Function to execute when drag leave event gets fired
        /// </summary>
        /// <param name="sender">Sender, in this case the grid</param>
        /// <param name="e">The EventArgs</param>
        private void DragLeaveHandler(object sender, DragEventArgs e)
        {
            FrameworkElement orginalSourceElement = e.OriginalSource as FrameworkElement;

            if (orginalSourceElement != null)
            {
                GridViewRow row = TreeHelper.FindParent<GridViewRow>(orginalSourceElement);

                if (row != null)
                {
                    VisualStateManager.GoToState(row, "Normal", true);
                }
            }

            e.Handled = true; 
        }

        private void DragDropHandlerDoks(object sender, DragEventArgs e)
        {
            FrameworkElement orginalSourceElement = e.OriginalSource as FrameworkElement;
            GridViewRow row = TreeHelper.FindParent<GridViewRow>(orginalSourceElement);
            MainWindowViewModel vm = DataContext as MainWindowViewModel;
            // A drop can land on an address row or on a document row in its details; a document
            // row is swapped for its Parent, so the files always go to an Adressen.
            Adressen art = row?.Item as Adressen;
            AddressdokHolder dok = row?.Item as AddressdokHolder;
            if (dok != null) art = dok.Parent;
            if (vm != null && art != null)
            {
                DataObject data = e.Data as DataObject;
                // A file drop list comes with files dragged from the file system; any other data
                // goes through Utils.GetOutlookDoks, and the third argument is true only on that
                // path.
                if (data != null && data.ContainsFileDropList())
                {
                    StringCollection fileNames = data.GetFileDropList();
                    vm.AdressenContext.DragAndDropArtikel(art, fileNames, false);
                }
                else
                {
                    vm.AdressenContext.DragAndDropArtikel(art, Utils.GetOutlookDoks(e), true);
                }

            }
            e.Handled = true;
        }

        private void AvoidBackspace(object sender, KeyEventArgs e)
        {
            // Marking Backspace handled stops it from routing any further up the element tree.
            if (e.Key == Key.Back)
                e.Handled = true;
        }
        private void RadGridViewRowLoaded(object sender, RowLoadedEventArgs e)
        {
            GridViewRow row = e.Row as GridViewRow;
            Adressen item = e.DataElement as Adressen;
            if (row != null && item != null)
            {
                // The row gets an expand arrow only when there is detail to show; for example, 0
                // contact persons and 2 documents gives an expandable row. The row is also stored
                // on the item so the item can reach its visual row.
                row.IsExpandable = item.Ansprechspersonen.Count > 0 || item.Dokumente.Count > 0;
                item.GridRow = row;
            }
        }

        private void RadGridViewProjRowLoaded(object sender, RowLoadedEventArgs e)
        {
            GridViewRow row = e.Row as GridViewRow;
            Adressen item = e.DataElement as Adressen;
            if (row != null && item != null)
            {
                // The project grid uses the same rule but counts only Projekte.
                row.IsExpandable = item.Projekte.Count > 0;
            }
        }

        private void AdressenPageDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            MainWindowViewModel vm = DataContext as MainWindowViewModel;
            if (vm != null)
            {
                // The grid's own SelectedItems collection is passed on rather than a copy, so the
                // view model always sees the current selection; this runs again for each new view
                // model.
                vm.AdressenContext.SelectedAdressItems = AddressGridView.SelectedItems;
                vm.AdressenContext.AddressGrid = AddressGridView;
                vm.AdressenContext.AddressContainer = AddressGrid;
            }
        }

        private void AdressenContextMenuOpening(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            MainWindowViewModel vm = DataContext as MainWindowViewModel;
            RadContextMenu menu = sender as RadContextMenu;
            if (menu != null && vm != null && vm.AdressenContext != null)
            {
                // This is the row that was right-clicked, or null outside any row. CommitEdit
                // saves a pending cell edit before the menu is built from the item, and a null
                // adressItem asks for the menu with no row.
                GridViewRow row = menu.GetClickedElement<GridViewRow>();
                Adressen adressItem = null;
                if (row != null && row.Item != null)
                {
                    adressItem = row.Item as Adressen;
                    row.CommitEdit();
                }
                menu.ItemsSource = vm.AdressenContext.GetAdressenContextMenuItems(adressItem);
            }
        }


        private void AdressenContextMenuItemClick(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            MainWindowViewModel vm = DataContext as MainWindowViewModel;
            RadContextMenu menu = sender as RadContextMenu;
            RadMenuItem item = e.OriginalSource as RadMenuItem;

            if (menu != null && item != null)
            {

                ContextMenuItem menuItem = item.Header as ContextMenuItem;
                GridViewRow row = menu.GetClickedElement<GridViewRow>();
                row?.CommitEdit();
                // When vm is null, no action runs, but the event is still handled and the menu
                // still closes.
                vm?.AdressenContext.AdressenMenuAction(menuItem, row?.Item as Adressen);
                e.Handled = true;
                menu.IsOpen = false;
            }
        }

        private void FoundMenuOpening(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            RadContextMenu menu = sender as RadContextMenu;
            MainWindowViewModel vm = DataContext as MainWindowViewModel;
            if (menu != null && vm != null)
            {
                GridViewRow row = menu.GetClickedElement<GridViewRow>();
                bool multi = false;
                // multi becomes true only when the clicked row is part of a selection of more than
                // one. For example, 3 selected and a right-click on one of them gives true; a
                // right-click on an unselected row gives false.
                foreach (object o in FoundGrid.SelectedItems)
                {
                    if (row?.Item == o) multi = FoundGrid.SelectedItems.Count > 1;
                }
                // A single-item menu clears the selection, and FoundMenuItemClick then falls back
                // to the clicked row.
                if (!multi) FoundGrid.SelectedItems.Clear();
                menu.ItemsSource = vm.AdressenContext.GetFoundMenuItems(multi);
            }

        }
        private void FoundMenuItemClick(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            MainWindowViewModel vm = DataContext as MainWindowViewModel;
            RadContextMenu menu = sender as RadContextMenu;
            RadMenuItem item = e.OriginalSource as RadMenuItem;

            if (menu != null && item != null)
            {
                ContextMenuItem menuItem = item.Header as ContextMenuItem;
                if (menuItem != null && vm != null)
                {
                    List<Adressen> selectedAdressen = new List<Adressen>();
                    foreach (Adressen a in FoundGrid.SelectedItems) selectedAdressen.Add(a);
                    // When the selection is empty, usually because FoundMenuOpening cleared it,
                    // the list holds only the right-clicked row.
                    if (!selectedAdressen.Any())
                    {
                        GridViewRow row = menu.GetClickedElement<GridViewRow>();
                        if(row != null && row.Item != null)
                            selectedAdressen.Add(row.Item as Adressen);
                    }

                    vm.AdressenContext.FoundMenuAction(menuItem, selectedAdressen);
                }
            }
        }

        private void DokDoubleClick(object sender, MouseButtonEventArgs e)
        {
            RadGridView grid = sender as RadGridView;
            MainWindowViewModel vm = DataContext as MainWindowViewModel;
            if (grid != null && vm != null)
            {
                // A double-click opens the grid's selected document, not necessarily the row under
                // the mouse.
                vm.AdressenContext.OpenDokument(grid.SelectedItem as AddressdokHolder);
            }
        }

        private void DokMenuOpening(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            RadContextMenu menu = sender as RadContextMenu;
            MainWindowViewModel vm = DataContext as MainWindowViewModel;
            if (menu != null && vm != null)
            {
                GridViewRow row = menu.GetClickedElement<GridViewRow>();
                // Saves a pending edit on the document row before its menu is built.
                row?.CommitEdit();
                menu.ItemsSource = vm.AdressenContext.GetDokMenu(row?.Item as AddressdokHolder);
            }
        }


        private void DokMenuClick(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            MainWindowViewModel vm = DataContext as MainWindowViewModel;
            RadContextMenu menu = sender as RadContextMenu;
            RadMenuItem item = e.OriginalSource as RadMenuItem;

            if (menu != null && item != null)
            {
                ContextMenuItem menuItem = item.Header as ContextMenuItem;
                if (menuItem != null && vm != null)
                {
                    GridViewRow row = menu.GetClickedElement<GridViewRow>();
                    vm.AdressenContext.DokMenuAction(menuItem, row?.Item as AddressdokHolder);
                    e.Handled = true;
                    menu.IsOpen = false;
                }
            }
        }

        private void AddressGridView_OnLoaded(object sender, RoutedEventArgs e)
        {
            MainWindowViewModel vm = DataContext as MainWindowViewModel;
            // ScrollIntoView works as a one-shot request. It is reset after scrolling, so a later
            // Loaded event, for example when the page is shown again, does not jump back to the
            // selection.
            if (AddressGridView.SelectedItem != null && vm != null && vm.AdressenContext.ScrollIntoView)
            {
                AddressGridView.ScrollIntoView(AddressGridView.SelectedItem);
                vm.AdressenContext.ScrollIntoView = false;
            }
        }
    }
}
