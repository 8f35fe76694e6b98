/*
 * Code-behind for the location grid. It gives the grid to the view model on each DataContext
 * change and passes context menu building and clicks to that view model, together with the clicked
 * row's location holder or null.
 */
namespace MELVELIX.View;

using System.Windows;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Utilities;
using ViewModel;

public partial class StandortPage {
    public StandortPage() {
        InitializeComponent();
        DataContextChanged += ContextChanged;
    }

    private void ContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
        if (DataContext is MainWindowViewModel vm) {
            vm.StandortContext.Grid = StandortGrid;
        }
    }

    private void MenuOpening(object sender, RadRoutedEventArgs e) {
        BusyIndicator.SetBusy();
        var menu = sender as RadContextMenu;
        if (menu != null && DataContext is MainWindowViewModel vm) {
            var rightClickedElem = menu.GetClickedElement<GridViewRow>();
            // Pending edits on the clicked row are committed before the menu is built from its
            // data.
            rightClickedElem?.CommitEdit();
            menu.ItemsSource = vm.StandortContext.GetMenuItems(rightClickedElem?.Item as StandortHolder);
        }
    }

    private void MenuClick(object sender, RadRoutedEventArgs e) {
        var menu = sender as RadContextMenu;
        var vm = DataContext as MainWindowViewModel;
        var menuItem = e.OriginalSource as RadMenuItem;
        // All lookups are null-conditional; MenuAction still runs with a null menu item or holder,
        // and is skipped only when there is no view model.
        var menuHolder = menuItem?.Header as ContextMenuItem;
        var rightClickedElem = menu?.GetClickedElement<GridViewRow>();
        vm?.StandortContext.MenuAction(menuHolder, rightClickedElem?.Item as StandortHolder);
    }
}
