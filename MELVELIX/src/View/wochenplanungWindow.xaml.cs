/*
 * Weekly planning window where employees and vehicles are dragged from two selection grids onto
 * the construction-site grid, which has a Ma and an Fz column for each weekday from Mo to Fr.
 * DragInit stores the name of the grid a drag started from. The drop handler reads that grid's
 * selection and passes it, together with the target row's project id and column name, to
 * WochenplanungContext. Both the context menu and the Delete key map the chosen column to its
 * MaCell or FzCell and call the matching remove method. On closing, the window clears
 * Utils.wochenplanungWindow.
 */
using BDEModel;
using MELVELIX.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MELVELIX.ViewModel;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.DragDrop;

namespace MELVELIX.View {
  public partial class wochenplanungWindow : Window {
    /// <summary>
    /// Set by DragInit and kept until the next drag; while it is null or another name, a drop sends
    /// an empty list.
    /// </summary>
    private string sourceGrid;

    public wochenplanungWindow() {
      InitializeComponent();

      // Only these two grids start drags and only gridBaustellen accepts drops; false means the
      // drop handler is not called for events already marked handled.
      DragDropManager.AddDragInitializeHandler(gridMitarbeiterAuswahl, DragInit);
      DragDropManager.AddDragInitializeHandler(gridFahrzeugAuswahl, DragInit);

      DragDropManager.AddDropHandler(gridBaustellen, gridBaustellenDropHandler, false);
    }

    private void OnClosing(object sender, CancelEventArgs e) {
      // Clears the shared reference so that code using Utils.wochenplanungWindow sees the window
      // as closed.
      Utils.wochenplanungWindow = null;
    }

    private void OnSizeChanged(object sender, SizeChangedEventArgs e) {
      // For example, a height of 600 gives a MaxHeight of 525; heights of 100 or less leave the
      // limit unchanged.
      if (e.NewSize.Height > 100) {
        gridMitarbeiterAuswahl.MaxHeight = e.NewSize.Height - 75;
      }
    }

    private void gridBaustellenDropHandler(object sender, Telerik.Windows.DragDrop.DragEventArgs e) {
      var vm = this.DataContext as MainWindowViewModel;

      // Drops are ignored while the planning is read-only.
      if (vm?.WochenplanungContext != null && !vm.WochenplanungContext.isReadOnly) {
        // The target cell is found by walking up from the element under the pointer; a drop
        // outside any cell does nothing.
        var cell = TreeHelper.FindParent<GridViewCell>(e.OriginalSource as FrameworkElement);

        if (vm != null && cell != null) {
          var row = cell.DataContext as BookingRow;
          var colName = cell.DataColumn.Name;

          var objects = new List<Object>();
          switch (sourceGrid) {
            case "gridMitarbeiterAuswahl":
              // ToList copies the selection at drop time, so later selection changes do not alter
              // what is passed on.
              objects = ((ObservableCollection<Object>)gridMitarbeiterAuswahl.SelectedItems).ToList();
              break;
            case "gridFahrzeugAuswahl":
              objects = ((ObservableCollection<Object>)gridFahrzeugAuswahl.SelectedItems).ToList();
              break;
          }

          // The column name tells the context both the weekday and whether employees or vehicles
          // were dropped.
          vm.WochenplanungContext.DragDropGrid(sourceGrid, objects, row.ProjId, colName);
        }
      }
    }

    private void BaustellenContextMenuOpening(object sender, RadRoutedEventArgs e) {
      BusyIndicator.SetBusy();
      var menu = sender as RadContextMenu;
      if (menu != null) {
        var cell = menu.GetClickedElement<GridViewCell>();
        var col = cell?.DataColumn.Name;
        var items = new ObservableCollection<ContextMenuItem>();
        // The empty list is assigned first, so clicks on the Baustelle column or on empty or blank
        // cells open a menu with no items.
        menu.ItemsSource = items;
        if (cell == null || col == "Baustelle" || cell.Value == null ||
            string.IsNullOrWhiteSpace(cell.Value.ToString())) return;

        var itemDelete = new ContextMenuItem {
          Text = "Einteilung löschen",
          Action = Constants.ContextMenuActions.Dokument_Löschen,
          IconPath = "/MELVELIX;component/images/delete.png"
        };
        // This is the only item, and BaustellenMenuItemClick removes the cell's entry without
        // checking which item was clicked.
        items.Add(itemDelete);
      }
    }

    private void BaustellenMenuItemClick(object sender, RadRoutedEventArgs e) {
      var menu = sender as RadContextMenu;
      var vm = this.DataContext as MainWindowViewModel;
      var menuItem = e.OriginalSource as RadMenuItem;

      if (vm?.WochenplanungContext != null && menuItem != null && menu != null) {
        var cell = menu.GetClickedElement<GridViewCell>();
        if (cell != null) {
          MaCell maCell = null;
          FzCell fzCell = null;
          var row = cell.DataContext as BookingRow;

          var colName = cell.DataColumn.Name;
          // Each Ma column yields a MaCell and each Fz column an FzCell; Baustelle or any other
          // name leaves both null, so nothing is removed.
          switch (colName) {
            case "MaMo":
              maCell = row.MaMo;
              break;
            case "FzMo":
              fzCell = row.FzMo;
              break;
            case "MaDi":
              maCell = row.MaDi;
              break;
            case "FzDi":
              fzCell = row.FzDi;
              break;
            case "MaMi":
              maCell = row.MaMi;
              break;
            case "FzMi":
              fzCell = row.FzMi;
              break;
            case "MaDo":
              maCell = row.MaDo;
              break;
            case "FzDo":
              fzCell = row.FzDo;
              break;
            case "MaFr":
              maCell = row.MaFr;
              break;
            case "FzFr":
              fzCell = row.FzFr;
              break;
          }


          // At most one of the two cells is set, so only one remove call runs.
          if (maCell != null) {
            vm.WochenplanungContext.removeMaGrid(maCell);
          }

          if (fzCell != null) {
            vm.WochenplanungContext.removeFzGrid(fzCell);
          }
        }
      }
    }

    private void DragInit(object sender, DragInitializeEventArgs e) {
      var grid = sender as RadGridView;
      if (grid != null) {
        // The name recorded here must match the case labels in gridBaustellenDropHandler.
        sourceGrid = grid.Name;
      }
    }

    private void BaustellenKeyDown(object sender, KeyEventArgs e) {
      if (e.Key == Key.Delete) {
        var vm = this.DataContext as MainWindowViewModel;


        // Works on the current cell rather than the right-clicked one; it needs a non-null value
        // but, unlike the menu, does not reject blank text.
        if (vm?.WochenplanungContext != null && gridBaustellen.CurrentCell != null && gridBaustellen.CurrentCell.Value != null &&
            gridBaustellen.CurrentCell.DataColumn.Name != "Baustelle") {
          MaCell maCell = null;
          FzCell fzCell = null;
          var row = gridBaustellen.CurrentCell.DataContext as BookingRow;

          var colName = gridBaustellen.CurrentCell.DataColumn.Name;
          // Same column-to-cell mapping as in BaustellenMenuItemClick.
          switch (colName) {
            case "MaMo":
              maCell = row.MaMo;
              break;
            case "FzMo":
              fzCell = row.FzMo;
              break;
            case "MaDi":
              maCell = row.MaDi;
              break;
            case "FzDi":
              fzCell = row.FzDi;
              break;
            case "MaMi":
              maCell = row.MaMi;
              break;
            case "FzMi":
              fzCell = row.FzMi;
              break;
            case "MaDo":
              maCell = row.MaDo;
              break;
            case "FzDo":
              fzCell = row.FzDo;
              break;
            case "MaFr":
              maCell = row.MaFr;
              break;
            case "FzFr":
              fzCell = row.FzFr;
              break;
          }


          if (maCell != null) {
            vm.WochenplanungContext.removeMaGrid(maCell);
          }

          if (fzCell != null) {
            vm.WochenplanungContext.removeFzGrid(fzCell);
          }
        }
      }
    }
  }
}
