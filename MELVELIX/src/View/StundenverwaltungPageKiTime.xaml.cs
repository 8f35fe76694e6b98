/*
 * Code-behind for a paged page whose RadGridView Grid holds StdHolder rows, wired to the
 * StundenverwaltungContext of its MainWindowViewModel. The grid and pager are handed over on each
 * data context change, and page changes go to ChangePage. The row context menu is built by
 * GetContextMenuItems and executed by HeadMenuAction for the clicked holder only, with no
 * selection passed along. Pending edits are committed when the menu opens and on a preview
 * mouse-down, so the view model reads edited values.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace MELVELIX.View {
    /// <summary>
    /// StundenverwaltungPageKiTime
    /// </summary>
    public partial class StundenverwaltungPageKiTime : System.Windows.Controls.Page {

        public StundenverwaltungPageKiTime() {
            InitializeComponent();
            // OR-ing keeps Utils.DesignMode true once any instance has set it.
            Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;
            this.DataContextChanged += ContextChanged;
        }

        ~StundenverwaltungPageKiTime() {
            // Detaches ContextChanged when the page is finalized.
            this.DataContextChanged -= ContextChanged;
        }

        private void AvoidBackspace(object sender, KeyEventArgs e) {
            // Marking Backspace handled stops ordinary handlers further along the routed event
            // path from acting on it.
            if (e.Key == Key.Back) e.Handled = true;
        }

        private void ContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            MainWindowViewModel viewModel = this.DataContext as MainWindowViewModel;
            // A data context without StundenverwaltungContext leaves the grid and pager
            // unassigned; otherwise both grid properties receive the same Grid.
            if (viewModel != null && viewModel.StundenverwaltungContext != null) {
                viewModel.StundenverwaltungContext.StundenverwaltungGrid = Grid;
                viewModel.StundenverwaltungContext.CurrentGrid = Grid;
                viewModel.StundenverwaltungContext.CurrentPager = Pager;
            }
        }

        private void StdContextMenuOpening(object sender, RadRoutedEventArgs e) {
            BusyIndicator.SetBusy();
            RadContextMenu menu = sender as RadContextMenu;
            MainWindowViewModel viewModel = this.DataContext as MainWindowViewModel;
            if (viewModel != null && viewModel.StundenverwaltungContext != null && menu != null) {
                StdHolder clickedHolder = null;
                GridViewRow row = menu.GetClickedElement<GridViewRow>();
                if (row != null && row.Item != null) {
                    clickedHolder = row.Item as StdHolder;
                    // The clicked row's edit is committed before the items are built, so
                    // GetContextMenuItems sees current values; a click on empty space passes null.
                    row.CommitEdit();
                }
                menu.ItemsSource = viewModel.StundenverwaltungContext.GetContextMenuItems(clickedHolder);
            }
        }

        private void StdMenuItemClick(object sender, RadRoutedEventArgs e) {
            RadContextMenu menu = sender as RadContextMenu;
            MainWindowViewModel viewModel = this.DataContext as MainWindowViewModel;
            RadMenuItem menuItem = e.OriginalSource as RadMenuItem;
            if (menuItem != null && menu != null) {
                ContextMenuItem item = menuItem.Header as ContextMenuItem;
                GridViewRow row = menu.GetClickedElement<GridViewRow>();
                if (item != null && viewModel != null && viewModel.StundenverwaltungContext != null) {
                    StdHolder clickedHolder = null;
                    // Only the clicked row's holder reaches HeadMenuAction, null when the click
                    // was outside a row; its edit was already committed when the menu opened.
                    if (row != null && row.Item != null) clickedHolder = row.Item as StdHolder;
                    viewModel.StundenverwaltungContext.HeadMenuAction(item, clickedHolder);
                }
            }
        }

        private void FreigabePreviewMouseDown(object sender, MouseButtonEventArgs e) {
            // Preview events tunnel before the target handles the click, so the grid's current
            // edit is committed before the clicked element acts.
            Grid.CommitEdit();
        }

        private void ComboBoxInitialized(object sender, EventArgs e) {
            RadComboBox comboBox = sender as RadComboBox;
            if (comboBox != null) {
                // Contains mode matches typed text anywhere in an item's text.
                comboBox.TextSearchMode = TextSearchMode.Contains;
            }
        }

        private void radDataPager_PageIndexChanged(object sender, PageIndexChangedEventArgs e) {
            MainWindowViewModel viewModel = this.DataContext as MainWindowViewModel;
            if (viewModel != null && viewModel.StundenverwaltungContext != null) {
                // Forwards the zero-based page index the pager moved to.
                viewModel.StundenverwaltungContext.ChangePage(e.NewPageIndex);
            }
        }
    }
}
