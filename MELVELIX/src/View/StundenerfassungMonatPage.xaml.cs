/*
 * Connects a monthly time-entry grid page to the StundenerfassungMonatContext of a
 * MainWindowViewModel DataContext and sends the grid's context menu through it. Each DataContext
 * change hands StdGrid to that context. Opening the menu first adjusts the grid selection and then
 * asks the context for menu items. Clicking an item commits the clicked row and asks the context
 * to act on it together with the current selection. The other handlers only adjust the keyboard
 * and combo box behaviour of the XAML controls.
 */
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows;

namespace MELVELIX.View
{
    /// <summary>
    /// Interaktionslogik für StundenerfassungMonatPage.xaml
    /// </summary>
    public partial class StundenerfassungMonatPage : Page
    {
        public StundenerfassungMonatPage()
        {
            InitializeComponent();
            // The OR keeps the shared flag true once any page has seen the designer, so a later
            // page created outside the designer does not reset it.
            Utils.DesignMode = System.ComponentModel.DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;
            DataContextChanged += ContextChanged;
        }

        private void ContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var context = DataContext as MainWindowViewModel;
            if (context != null)
            {
                context.StundenerfassungMonatContext.Grid = StdGrid;
            }
        }

        private void AvoidBackspace(object sender, KeyEventArgs e)
        {
            // Marking Back as handled stops the routed key event from reaching later handlers.
            if (e.Key == Key.Back)
                e.Handled = true;
        }

        private void StdErfContextMenuOpening(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            var menu = sender as Telerik.Windows.Controls.RadContextMenu;
            var context = DataContext as MainWindowViewModel;
            if (context != null && context.StundenerfassungMonatContext != null && menu != null)
            {
                StdHolder element = null;
                var row = menu.GetClickedElement<Telerik.Windows.Controls.GridView.GridViewRow>();
                if (row != null && row.Item != null)
                    element = row.Item as StdHolder;

                // With zero or one selected rows, the selection is replaced by the clicked row, so
                // the menu targets what was right-clicked. With two or more, the multi-selection
                // is kept. Clicking outside any row leaves the selection empty.
                if (!(StdGrid.SelectedItems.Count > 1))
                {
                    StdGrid.SelectedItems.Clear();
                    if (row != null) row.IsSelected = true;
                }

                menu.ItemsSource = context.StundenerfassungMonatContext.GetContextMenuItems(element, StdGrid.SelectedItems);
            }
        }

        private void StdErfMenuItemClick(object sender, RadRoutedEventArgs e)
        {
            var contextMenu = sender as Telerik.Windows.Controls.RadContextMenu;
            var context = DataContext as MainWindowViewModel;
            var item = e.OriginalSource as Telerik.Windows.Controls.RadMenuItem;

            if (item != null && contextMenu != null)
            {
                var menuItem = item.Header as ContextMenuItem;
                var cell = contextMenu.GetClickedElement<Telerik.Windows.Controls.GridView.GridViewRow>();

                if (menuItem != null && context != null && context.StundenerfassungMonatContext != null)
                {
                    StdHolder element = null;
                    if (cell != null && cell.Item != null)
                    {
                        // Commits an open cell edit so the item holds the edited values before the
                        // action runs.
                        cell.CommitEdit();
                        element = cell.Item as StdHolder;
                    }

                    context.StundenerfassungMonatContext.ContextMenuAction(menuItem, element, StdGrid.SelectedItems);
                }
            }
        }

        private void ComboBoxInitialized(object sender, System.EventArgs e)
        {
            Telerik.Windows.Controls.RadComboBox control = sender as Telerik.Windows.Controls.RadComboBox;

            if (control != null)
            {
                // Typed text then matches anywhere in an item's text instead of only at its start.
                control.TextSearchMode = Telerik.Windows.Controls.TextSearchMode.Contains;
            }
        }
    }
}
