/*
 * Code-behind for a month page built around StdGrid, whose rows are StdHolder items. The grid is
 * handed to StundenerfassungMonatContext when the data context arrives, and the grid's context
 * menu is routed through that context. Opening the menu first fixes the selection and then asks
 * the context for items. Clicking an entry commits the clicked row's pending edit and passes the
 * entry, the clicked holder and the selection to ContextMenuAction. Small handlers stop Backspace
 * and switch combo boxes to substring search.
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
    /// StundenerfassungMonatPageKiTime
    /// </summary>
    public partial class StundenerfassungMonatPageKiTime : System.Windows.Controls.Page {

        public StundenerfassungMonatPageKiTime() {
            InitializeComponent();
            // OR-ing keeps Utils.DesignMode true once any instance has set it, so a later page
            // created outside the designer cannot reset it to false.
            Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;
            this.DataContextChanged += ContextChanged;
        }

        private void ContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            MainWindowViewModel viewModel = this.DataContext as MainWindowViewModel;
            if (viewModel != null) {
                viewModel.StundenerfassungMonatContext.Grid = StdGrid;
            }
        }

        private void AvoidBackspace(object sender, KeyEventArgs e) {
            // Marking Backspace handled stops ordinary handlers further along the routed event
            // path from acting on it.
            if (e.Key == Key.Back) e.Handled = true;
        }

        private void StdErfContextMenuOpening(object sender, RadRoutedEventArgs e) {
            BusyIndicator.SetBusy();
            RadContextMenu menu = sender as RadContextMenu;
            MainWindowViewModel viewModel = this.DataContext as MainWindowViewModel;
            if (viewModel != null && viewModel.StundenerfassungMonatContext != null && menu != null) {
                StdHolder clickedHolder = null;
                GridViewRow row = menu.GetClickedElement<GridViewRow>();
                if (row != null && row.Item != null) clickedHolder = row.Item as StdHolder;
                // With at most one row selected, the right-clicked row becomes the sole selection.
                // With two or more, for example three rows selected and a fourth clicked, the
                // three stay selected and the fourth arrives only as clickedHolder.
                if (!(StdGrid.SelectedItems.Count > 1)) {
                    StdGrid.SelectedItems.Clear();
                    if (row != null) row.IsSelected = true;
                }
                menu.ItemsSource = viewModel.StundenerfassungMonatContext.GetContextMenuItems(clickedHolder, StdGrid.SelectedItems);
            }
        }

        private void StdErfMenuItemClick(object sender, RadRoutedEventArgs e) {
            RadContextMenu menu = sender as RadContextMenu;
            MainWindowViewModel viewModel = this.DataContext as MainWindowViewModel;
            RadMenuItem menuItem = e.OriginalSource as RadMenuItem;
            if (menuItem != null && menu != null) {
                ContextMenuItem item = menuItem.Header as ContextMenuItem;
                GridViewRow row = menu.GetClickedElement<GridViewRow>();
                if (item != null && viewModel != null && viewModel.StundenerfassungMonatContext != null) {
                    StdHolder clickedHolder = null;
                    if (row != null && row.Item != null) {
                        // Committing first ensures ContextMenuAction sees the row's edited values
                        // rather than its state before editing; a click outside any row passes a
                        // null holder.
                        row.CommitEdit();
                        clickedHolder = row.Item as StdHolder;
                    }
                    viewModel.StundenerfassungMonatContext.ContextMenuAction(item, clickedHolder, StdGrid.SelectedItems);
                }
            }
        }

        private void ComboBoxInitialized(object sender, EventArgs e) {
            RadComboBox comboBox = sender as RadComboBox;
            if (comboBox != null) {
                // Contains mode matches typed text anywhere in an item's text, so typing "ab"
                // finds "Xaby" as well as "Abc".
                comboBox.TextSearchMode = TextSearchMode.Contains;
            }
        }
    }
}
