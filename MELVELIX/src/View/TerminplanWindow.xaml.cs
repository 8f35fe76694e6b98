/*
 * Gives a TerminplanViewModel DataContext references to GanttView and MainGrid and lets it supply
 * and handle the Gantt view's context menu. Both menu handlers work on GanttView.SelectedItems
 * rather than on a clicked element. As a result, the items offered and the action that runs refer
 * to the same current selection.
 */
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
            
            // The opener sets the DataContext after construction; the view model gets GanttView
            // and MainGrid when it arrives.
            DataContextChanged += (s, e) =>
            {
                // Pattern matching on e.NewValue skips null and other types, so clearing the
                // DataContext leaves the previous view model still holding these controls.
                if (e.NewValue is TerminplanViewModel context)
                {
                    context.GanttView = GanttView;
                    context.MainGrid = MainGrid;
                }
            };
        }

        private void MenuOpening(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            var context = DataContext as TerminplanViewModel;
            var menu = sender as Telerik.Windows.Controls.RadContextMenu;
            if (menu != null && context != null)
            {
                // The items depend only on the selection, not on where the menu was opened.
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
                    context.MenuAction(menuItem, GanttView.SelectedItems);
                }
            }
        }
    }
}
