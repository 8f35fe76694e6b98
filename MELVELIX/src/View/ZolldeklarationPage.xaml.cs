/*
 * Code-behind for the customs declaration grid page, whose rows are ZolldeklarationHolder items.
 * Each time DataContext changes, it gives the grid control to the view model's
 * ZolldeklarationContext. The context menu is built from the clicked row and the current
 * selection, and clicks go back to the same context. A mouse event opens the project and project
 * structure of the selected declaration.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using BDEModel;
using MELVELIX.Service;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace MELVELIX.View {
  /// <summary>
  /// Interaction logic for ZolldeklarationPage.xaml
  /// </summary>
  public partial class ZolldeklarationPage : Page {
    public ZolldeklarationPage() {
      InitializeComponent();
      this.DataContextChanged += ContextChanged;
    }

    private void ContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
      var vm = this.DataContext as MainWindowViewModel;
      // The grid is handed over again on every DataContext change, so the context always holds
      // this page's grid; a context of another type leaves it untouched.
      if (vm != null) vm.ZolldeklarationContext.Grid = Grid;
    }

    private void MenuOpening(object sender, RadRoutedEventArgs e) {
      BusyIndicator.SetBusy();
      var menu = sender as RadContextMenu;
      var vm = this.DataContext as MainWindowViewModel;
      // The clicked row can differ from the selection; o is null when the click is not on a row,
      // and GetMenu then receives null plus the selected items.
      var row = menu?.GetClickedElement<GridViewRow>();
      var o = row?.Item;

      if (vm != null && menu != null)
        menu.ItemsSource = vm.ZolldeklarationContext.GetMenu(o as ZolldeklarationHolder, Grid.SelectedItems);
    }

    private void MenuItemClick(object sender, RadRoutedEventArgs e) {
      var menu = sender as RadContextMenu;
      var menuItem = e.OriginalSource as RadMenuItem;
      var vm = this.DataContext as MainWindowViewModel;

      if (menuItem != null && menu != null) {
        var row = menu.GetClickedElement<GridViewRow>();
        // The header is expected to be a ContextMenuItem; any other header type skips the click.
        var cm = menuItem.Header as ContextMenuItem;
        var o = row?.Item;
        if (vm != null && cm != null) {
          vm.ZolldeklarationContext.MenuClick(cm, o as ZolldeklarationHolder, Grid.SelectedItems);
        }
      }
    }

    private void GoToProjekt(object sender, MouseButtonEventArgs e) {
      var vm = this.DataContext as MainWindowViewModel;

      if (vm != null) {
        var zh = Grid.SelectedItem as ZolldeklarationHolder;
        // The first project whose structure id matches is taken; with no selection or no match, v
        // is null and id 0 is passed on.
        var v = TableProj.AllePanelbarProjekte.Where(o => o.projstrukt_id == zh?.Zolldeklaration.projstrukt_id).FirstOrDefault();

        vm.GoToProject(v?.proj_id ?? 0);
        // The project is opened first, then the structure within it.
        vm.GoToProjectStrukt(v?.proj_id ?? 0, zh?.Zolldeklaration.projstrukt_id ?? 0);
      }
    }
  }
}
