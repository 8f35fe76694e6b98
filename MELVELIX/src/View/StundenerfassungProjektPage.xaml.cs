/*
 * Connects the project time-entry grid page to the StundenerfassungProjektContext of a
 * MainWindowViewModel DataContext and hands it StdGrid whenever the DataContext changes. Context
 * menu items come from that context for the clicked StdHolder and the grid's selection. A chosen
 * item is passed back to the context after the clicked row's edit is committed.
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
    /// Interaktionslogik für StundenerfassungProjektPage.xaml
    /// </summary>
    public partial class StundenerfassungProjektPage : Page
    {
        public StundenerfassungProjektPage()
        {
            InitializeComponent();
            // Once true, the shared flag stays true, because the OR keeps a page created outside
            // the designer from clearing it.
            Utils.DesignMode = System.ComponentModel.DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;
            DataContextChanged += ContextChanged;
        }

        ~StundenerfassungProjektPage()
        {
            DataContextChanged -= ContextChanged;
        }

        private void ContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var context = DataContext as MainWindowViewModel;
            // A null DataContext or one of any other type is ignored.
            if (context != null)
            {
                context.StundenerfassungProjektContext.Grid = StdGrid;
            }
        }

        private void AvoidBackspace(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Back)
                e.Handled = true;
        }

        private void StdErfContextMenuOpening(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            var menu = sender as Telerik.Windows.Controls.RadContextMenu;
            var context = DataContext as MainWindowViewModel;
            if (context != null && context.StundenerfassungProjektContext != null && menu != null)
            {
                StdHolder element = null;
                var row = menu.GetClickedElement<Telerik.Windows.Controls.GridView.GridViewRow>();
                // element stays null when the click is not on a row or when the row's item is not
                // a StdHolder.
                if (row != null && row.Item != null)
                    element = row.Item as StdHolder;

                // With zero or one selected rows, the clicked row becomes the only selection. With
                // two or more, the selection is kept: for example, three selected rows stay three,
                // and the context receives all of them.
                if (!(StdGrid.SelectedItems.Count > 1))
                {
                    StdGrid.SelectedItems.Clear();
                    if (row != null) row.IsSelected = true;
                }

                menu.ItemsSource = context.StundenerfassungProjektContext.GetContextMenuItems(element, StdGrid.SelectedItems);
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

                if (menuItem != null && context != null && context.StundenerfassungProjektContext != null)
                {
                    StdHolder element = null;
                    if (cell != null && cell.Item != null)
                    {
                        // Writes any open cell edit into the item so ContextMenuAction sees the
                        // edited values.
                        cell.CommitEdit();
                        element = cell.Item as StdHolder;
                    }

                    context.StundenerfassungProjektContext.ContextMenuAction(menuItem, element, StdGrid.SelectedItems);
                }
            }
        }
    }
}
