using System.Windows;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using Telerik.Windows;

namespace MELVELIX.View
{
    /// <summary>
    /// Interaktionslogik für TerminplanWindow.xaml
    /// </summary>
    public partial class TerminplanWindow : Window
    {
        public TerminplanWindow()
        {
            InitializeComponent();
            
            // This works only if the XAML sets DataContext during InitializeComponent. A
            // DataContext assigned later never gets GanttView or MainGrid.
            TerminplanViewModel context = DataContext as TerminplanViewModel;
            if (context != null)
            {
                context.GanttView = GanttView;
                context.MainGrid = MainGrid;
            }
        }

        private void MenuOpening(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            var context = DataContext as TerminplanViewModel;
            var menu = sender as Telerik.Windows.Controls.RadContextMenu;
            if (menu != null && context != null)
            {
                // The menu is built from the Gantt selection, not from the clicked element.
                menu.ItemsSource = context.GetMenuItems(GanttView.SelectedItems);
            }
        }

        private void MenuClick(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            var context = DataContext as TerminplanViewModel;
            var contextMenu = sender as Telerik.Windows.Controls.RadContextMenu;
            var item = e.OriginalSource as Telerik.Windows.Controls.RadMenuItem;

            if (contextMenu != null && item != null)
            {
                var menuItem = item.Header as ContextMenuItem;
                if (menuItem != null && context != null)
                {
                    // The selection is read again at click time, so it may differ from the one the
                    // menu was built from.
                    context.MenuAction(menuItem, GanttView.SelectedItems);
                }
            }
        }
    }
}
