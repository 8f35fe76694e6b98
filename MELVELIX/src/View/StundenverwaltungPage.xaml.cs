/*
 * Wires the hours management page to the StundenverwaltungContext of a MainWindowViewModel
 * DataContext. On each DataContext change, the grid and the data pager are passed to the context.
 * The context then supplies menu items for the clicked StdHolder, runs HeadMenuAction for a chosen
 * item and loads the page the pager moves to. Grid edits are committed before the context menu
 * opens and in FreigabePreviewMouseDown.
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
    /// Interaktionslogik für StundenverwaltungPage.xaml
    /// </summary>
    public partial class StundenverwaltungPage : Page
    {
        public StundenverwaltungPage()
        {
            InitializeComponent();
            Utils.DesignMode = System.ComponentModel.DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;
            DataContextChanged += ContextChanged;
        }

        ~StundenverwaltungPage()
        {
            DataContextChanged -= ContextChanged;
        }

        private void AvoidBackspace(object sender, KeyEventArgs e)
        {
            // Setting Handled stops the Back key from reaching later handlers of the routed event.
            if (e.Key == Key.Back)
                e.Handled = true;
        }

        private void ContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var context = DataContext as MainWindowViewModel;
            if (context != null && context.StundenverwaltungContext != null)
            {
                // Nothing is assigned while StundenverwaltungContext is null, so a context set
                // afterwards only receives the grid and pager on a later DataContext change.
                context.StundenverwaltungContext.StundenverwaltungGrid = Grid;
                context.StundenverwaltungContext.CurrentGrid = Grid;
                context.StundenverwaltungContext.CurrentPager = Pager;
            }
        }

        private void StdContextMenuOpening(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            var menu = sender as Telerik.Windows.Controls.RadContextMenu;
            var context = DataContext as MainWindowViewModel;
            if (context != null && context.StundenverwaltungContext != null && menu != null)
            {
                StdHolder element = null;
                var row = menu.GetClickedElement<Telerik.Windows.Controls.GridView.GridViewRow>();
                if (row != null && row.Item != null)
                {
                    element = row.Item as StdHolder;
                    // Unlike the time-entry pages, this page commits the edit when the menu opens
                    // and leaves the selection untouched.
                    row.CommitEdit();
                }

                // Only the clicked element is passed, and it is null when the click is not on a
                // StdHolder row.
                menu.ItemsSource = context.StundenverwaltungContext.GetContextMenuItems(element);
            }
        }

        private void StdMenuItemClick(object sender, RadRoutedEventArgs e)
        {
            var contextMenu = sender as Telerik.Windows.Controls.RadContextMenu;
            var context = DataContext as MainWindowViewModel;
            var item = e.OriginalSource as Telerik.Windows.Controls.RadMenuItem;

            if (item != null && contextMenu != null)
            {
                var menuItem = item.Header as ContextMenuItem;
                var cell = contextMenu.GetClickedElement<Telerik.Windows.Controls.GridView.GridViewRow>();

                if (menuItem != null && context != null && context.StundenverwaltungContext != null)
                {
                    StdHolder element = null;
                    if (cell != null && cell.Item != null)
                        element = cell.Item as StdHolder;

                    // No commit happens here, because the clicked row's edit was already committed
                    // when the menu opened.
                    context.StundenverwaltungContext.HeadMenuAction(menuItem, element);
                }
            }
        }

        private void FreigabePreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // This runs in the preview (tunnelling) phase, so the grid's open edit is committed
            // before the pressed control handles the click.
            Grid.CommitEdit();
        }

        private void ComboBoxInitialized(object sender, System.EventArgs e)
        {
            Telerik.Windows.Controls.RadComboBox control = sender as Telerik.Windows.Controls.RadComboBox;

            if (control != null)
            {
                // Typed text matches anywhere in an item's text, not only at its start.
                control.TextSearchMode = Telerik.Windows.Controls.TextSearchMode.Contains;
            }
        }

        private void radDataPager_PageIndexChanged(object sender, Telerik.Windows.Controls.PageIndexChangedEventArgs e)
        {
            var context = DataContext as MainWindowViewModel;
            if (context != null && context.StundenverwaltungContext != null)
            {
                // e.NewPageIndex is zero-based, so moving to the second page passes 1.
                context.StundenverwaltungContext.ChangePage(e.NewPageIndex);
            }
        }
    }
}
