/*
 * Code-behind for the target-hours grid. On construction the date column is filtered to the
 * current calendar year. Each DataContext change hands the grid and its live selection collection
 * to the view model. The context menu commits pending row edits, adjusts the selection and asks
 * the view model for items, and menu clicks go back to the view model with the clicked row's
 * holder.
 */
namespace MELVELIX.View;

using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;
using Utilities;
using ViewModel;

/// <summary>
/// Interaction logic for SollstundenPage.xaml
/// </summary>
public partial class SollstundenPage {
    public SollstundenPage() {
        InitializeComponent();
        Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;
        DataContextChanged += ContextChanged;
        // The "Datum" column must exist in the XAML or this lookup fails.
        var date = Grid.Columns["Datum"];
        // Suspending notifications applies all four filter settings as one change instead of
        // refiltering after each.
        date.ColumnFilterDescriptor.SuspendNotifications();
        // The two inclusive conditions cover 1 January to 31 December of the year the page is
        // created.
        date.ColumnFilterDescriptor.FieldFilter.Filter1.Value = new DateTime(DateTime.Today.Year, 1, 1);
        date.ColumnFilterDescriptor.FieldFilter.Filter1.Operator = FilterOperator.IsGreaterThanOrEqualTo;
        date.ColumnFilterDescriptor.FieldFilter.Filter2.Value = new DateTime(DateTime.Today.Year, 12, 31);
        date.ColumnFilterDescriptor.FieldFilter.Filter2.Operator = FilterOperator.IsLessThanOrEqualTo;
        date.ColumnFilterDescriptor.ResumeNotifications();
    }

    ~SollstundenPage() {
        this.DataContextChanged -= ContextChanged;
    }

    private void AvoidBackspace(object sender, KeyEventArgs e) {
        // Backspace is swallowed in whichever control this handler is attached to in the markup.
        if (e.Key == Key.Back) e.Handled = true;
    }

    private void ContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
        if (DataContext is MainWindowViewModel vm && vm.SollstundenContext != null) {
            vm.SollstundenContext.Grid = Grid;
            // The collection itself is passed, so the view model sees later selection changes
            // without being told again.
            vm.SollstundenContext.SelectedStunden = Grid.SelectedItems;
        }
    }

    private void MenuOpening(object sender, RadRoutedEventArgs e) {
        BusyIndicator.SetBusy();
        var menu = sender as RadContextMenu;
        if (DataContext is MainWindowViewModel vm && menu != null) {
            object? cObj = null;
            var rightClickedElem = menu.GetClickedElement<GridViewRow>();
            if (rightClickedElem != null && rightClickedElem.Item != null) {
                cObj = rightClickedElem.Item;
                // Committing first means menu actions see the row's edited values.
                rightClickedElem.CommitEdit();
            }
            // With zero or one row selected, the selection is replaced by the clicked row, or
            // cleared if no row was hit; larger multi-selections are kept so actions can apply to
            // all of them.
            if (Grid.SelectedItems.Count <= 1) {
                Grid.SelectedItems.Clear();
                if (rightClickedElem != null) rightClickedElem.IsSelected = true;
            }
            // The as-cast gives null when no row was hit or the row's item is not a StdptHolder.
            menu.ItemsSource = vm.SollstundenContext.GetMenuItems(cObj as StdptHolder);
        }
    }

    private void MenuClick(object sender, RadRoutedEventArgs e) {
        var menu = sender as RadContextMenu;
        var vm = DataContext as MainWindowViewModel;
        var menuItem = e.OriginalSource as RadMenuItem;
        if (menuItem != null && menu != null) {
            var menuHolder = menuItem.Header as ContextMenuItem;
            var rightClickedElem = menu.GetClickedElement<GridViewRow>();

            if (menuHolder != null && vm != null) {
                object? cObj = null;
                if (rightClickedElem != null && rightClickedElem.Item != null) cObj = rightClickedElem.Item;
                vm.SollstundenContext.MenuAction(menuHolder, cObj as StdptHolder);
            }
        }
    }
}
