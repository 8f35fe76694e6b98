/*
 * Code-behind for the row context menu of a grid of RecArtikel items, driven by the RecArtikelList
 * view model. Opening the menu builds its items for the clicked row, and a click passes the chosen
 * item and that row back to the view model.
 */
#region

using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;

#endregion

namespace MELVELIX.UserControl
{
    /// <summary>
    ///     Interaction logic for RecArtikelListUserControl.xaml
    /// </summary>
    public partial class RecArtikelListUserControl
    {
        public RecArtikelListUserControl() => InitializeComponent();

        private void MenuOpen(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            if (sender is RadContextMenu menu && DataContext is RecArtikelList
                context)
            {
                // Pending edits in the clicked row are committed first; a click off any row passes
                // null.
                var row = menu.GetClickedElement<GridViewRow>() as GridViewRow;
                row?.CommitEdit();
                menu.ItemsSource = context.GetMenuItems(row?.Item as RecArtikel);
            }
        }

        private void MenuClick(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            if (sender is RadContextMenu menu && DataContext is RecArtikelList
                context)
            {
                // Returns without acting unless the click came from a menu item whose Header is a
                // ContextMenuItem.
                if (e.OriginalSource is not RadMenuItem menu_item ||
                    menu_item.Header is not ContextMenuItem ||
                    menu_item.Header is not ContextMenuItem header || menu == null)
                    return;

                var row = menu.GetClickedElement<GridViewRow>() as GridViewRow;
                context?.MenuClick(header, row?.Item as RecArtikel);
            }
        }
    }
}
