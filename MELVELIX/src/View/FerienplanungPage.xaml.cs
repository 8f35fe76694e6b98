/*
 * Code-behind for a page whose context menu acts on the selected items of GanttView. Opening the
 * menu asks the FerienplanungContext of the MainWindowViewModel data context for its items.
 * Clicking an entry sends that entry and the same selection back to MenuAction. Both handlers call
 * BusyIndicator.SetBusy first.
 */
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using Telerik.Windows;
using Telerik.Windows.Controls;

namespace MELVELIX.View {
    /// <summary>
    /// FerienplanungPage
    /// </summary>
    public partial class FerienplanungPage : System.Windows.Controls.Page {

        public FerienplanungPage() {
            InitializeComponent();
        }

        private void MenuOpening(object sender, RadRoutedEventArgs e) {
            BusyIndicator.SetBusy();
            MainWindowViewModel viewModel = this.DataContext as MainWindowViewModel;
            RadContextMenu menu = sender as RadContextMenu;
            if (menu != null && viewModel != null) {
                // Items are rebuilt each time the menu opens, so they follow the selection at that
                // moment; without a MainWindowViewModel the previous ItemsSource stays.
                menu.ItemsSource = viewModel.FerienplanungContext.GetMenuItems(GanttView.SelectedItems);
            }
        }

        private void MenuClick(object sender, RadRoutedEventArgs e) {
            BusyIndicator.SetBusy();
            MainWindowViewModel viewModel = this.DataContext as MainWindowViewModel;
            RadContextMenu menu = sender as RadContextMenu;
            RadMenuItem menuItem = e.OriginalSource as RadMenuItem;
            if (menu != null && menuItem != null) {
                // The chosen entry is read from the Header of the clicked RadMenuItem; a header of
                // any other type makes the click do nothing beyond SetBusy.
                ContextMenuItem item = menuItem.Header as ContextMenuItem;
                if (item != null && viewModel != null) {
                    viewModel.FerienplanungContext.MenuAction(item, GanttView.SelectedItems);
                }
            }
        }
    }
}
