/*
 * Delegates this window's grid context menu to a TelSearchViewModel DataContext. Opening the menu
 * asks the view model for items for the right-clicked TelAdr. Clicking one passes the chosen item
 * and that TelAdr back to MenuAction.
 */
using System.Windows;
using Telerik.Windows;
using System.Windows.Controls;
using MELVELIX.ViewModel;
using MELVELIX.Utilities;

namespace MELVELIX.View
{
    /// <summary>
    /// Interaktionslogik für TelSearchWindow.xaml
    /// </summary>
    public partial class TelSearchWindow : Window
    {
        public TelSearchWindow()
        {
            InitializeComponent();
        }

        private void MenuOpening(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            var menu = sender as Telerik.Windows.Controls.RadContextMenu;
            var context = DataContext as TelSearchViewModel;
            if (context != null && menu != null)
            {
                var row = menu.GetClickedElement<Telerik.Windows.Controls.GridView.GridViewRow>();
                // row?.Item is null when the click is outside a row, and the TelAdr cast yields
                // null for other item types, so GetMenuItems can receive null.
                var element = row?.Item;

                menu.ItemsSource = context.GetMenuItems(element as TelAdr);
            }
        }

        private void MenuClick(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            var contextMenu = sender as Telerik.Windows.Controls.RadContextMenu;
            var context = DataContext as TelSearchViewModel;
            var item = e.OriginalSource as Telerik.Windows.Controls.RadMenuItem;

            if (item != null && contextMenu != null)
            {
                var menuItem = item.Header as ContextMenuItem;
                var cell = contextMenu.GetClickedElement<Telerik.Windows.Controls.GridView.GridViewRow>();

                if (menuItem != null && context != null)
                {
                    // Unlike the time-entry pages, no row edit is committed before the action.
                    context.MenuAction(menuItem, cell?.Item as TelAdr);
                }
            }
        }
    }
}
