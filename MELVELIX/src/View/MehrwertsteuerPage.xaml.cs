/*
 * Connects a page with a Telerik grid of MwstHeadHolder rows (each carrying an MwstList) to
 * MainWindowViewModel.MehrwertsteuerContext. Two context-menu pairs, one for head rows and one for
 * MwstHolder rows, follow the same path. On opening, pending edits are committed and the clicked
 * row's item is passed to the context, which supplies the menu entries. On click, the chosen
 * entry's ContextMenuItem header and the clicked row's item are handed back to run the action. Row
 * loading sets expansion from the child count.
 */
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace MELVELIX.View
{
    /// <summary>
    /// Interaktionslogik für MehrwertsteuerPage.xaml
    /// </summary>
    public partial class MehrwertsteuerPage : Page
    {
        public MehrwertsteuerPage()
        {
            InitializeComponent();
            // The OR keeps design mode on once any page has set it; a later page outside the
            // designer cannot clear the shared flag.
            Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;
        }

        #region ui events
        private void AvoidBackspace(object sender, KeyEventArgs e)
        {
            // Marking Backspace handled stops later handlers on the event route from acting on it,
            // unless they listen for handled events.
            if (e.Key == Key.Back) e.Handled = true;
        }
        private void HeadContextMenuOpening(object sender, RadRoutedEventArgs e)
        {
            // The busy indicator is set first, even when no menu is built because the context or
            // menu is missing.
            BusyIndicator.SetBusy();

            // Committing the grid edit first lets the context build its entries from current
            // values rather than from a half-edited cell.
            Grid.CommitEdit();
            var cMenu = sender as RadContextMenu;
            var vm = DataContext as MainWindowViewModel;

            if (vm is not null && cMenu is not null)
            {
                object item = null;
                // This is null when the click was outside any row, so the context receives null
                // and builds entries for no particular item.
                var row = cMenu.GetClickedElement<GridViewRow>();
                if (row is not null && row.Item is not null) 
                { 
                    item = row.Item;
                    row.CommitEdit();
                }
                    
                cMenu.ItemsSource = vm.MehrwertsteuerContext.GetHeadContextMenuItems(item as MwstHeadHolder);
                
            }
                
        }

        private void HeadContextMenuItemClick(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();

            var cMenu = sender as RadContextMenu;
            var vm = DataContext as MainWindowViewModel;
            var item = e.OriginalSource as RadMenuItem;

            if (item is not null && cMenu is not null)
            {
                var action = item.Header as ContextMenuItem;
                // The row is looked up again at click time instead of being kept from the opening
                // handler.
                var row = cMenu.GetClickedElement<GridViewRow>();
                if (action is not null && vm is not null)
                {
                    object item2 = null;
                    if (row is not null && row.Item is not null) item2 = row.Item;
                    // A null item reaches HeadMenuAction when no row was clicked or the item is
                    // not an MwstHeadHolder.
                    vm.MehrwertsteuerContext.HeadMenuAction(action, item2 as MwstHeadHolder);

                }
            }

        }

        private void MwstContextMenuOpen(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();

            Grid.CommitEdit();
            var cMenu = sender as RadContextMenu;
            var vm = DataContext as MainWindowViewModel;

            if (vm is not null && cMenu is not null)
            {
                object item = null;
                var row = cMenu.GetClickedElement<GridViewRow>();
                if (row is not null && row.Item is not null)
                {
                    item = row.Item;
                    row.CommitEdit();
                }

                // Same flow as the head menu, but the item is cast to MwstHolder, so a head row
                // yields null here.
                cMenu.ItemsSource = vm.MehrwertsteuerContext.GetContextMenuItems(item as MwstHolder);

            }
        }

        private void MwstMenuItemClick(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();

            var cMenu = sender as RadContextMenu;
            var vm = DataContext as MainWindowViewModel;
            var item = e.OriginalSource as RadMenuItem;

            if (item is not null && cMenu is not null)
            {
                var action = item.Header as ContextMenuItem;
                var row = cMenu.GetClickedElement<GridViewRow>();
                
                if (action is not null && vm is not null)
                {
                    object item2 = null;
                    if (row is not null && row.Item is not null) item2 = row.Item;

                    vm.MehrwertsteuerContext.MenuAction(action, item2 as MwstHolder);
                }
            }

        }

        private void GridRowLoaded(object sender, RowLoadedEventArgs e)
        {
            var row = e.Row as GridViewRow;
            var dataItem = e.DataElement as MwstHeadHolder;
            if (row is not null && dataItem is not null)
            {
                // A head with 0 entries is not expandable and stays collapsed; one with 3 is
                // expandable and opens at once.
                row.IsExpandable = dataItem.MwstList.Count > 0 ? true : false;
                row.IsExpanded = row.IsExpandable ? true : false;
                // Storing the row on its data item gives code that holds the item access to its
                // grid row.
                dataItem.GridRow = row;
            }
        }
#endregion
    }
}
