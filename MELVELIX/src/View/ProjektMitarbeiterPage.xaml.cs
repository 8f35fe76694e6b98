/*
 * Code-behind for a two-grid page that moves PlAdresse entries between LeftGrid and RightGrid
 * through MainWindowViewModel.ProjektMitarbeiterContext. The constructor wires drag-and-drop so
 * that a drop on one grid sends the other grid's current selection to DragAndDropItems. It passes
 * true for moves into LeftGrid and false for moves into RightGrid. Double-clicks call Add from
 * RightGrid and Remove from LeftGrid. Context menus on both grids are filled from the context for
 * the clicked row, and their clicks are routed back to its MenuClick.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.DragDrop;

namespace MELVELIX.View
{
    /// <summary>
    /// Interaction logic for ProjektMitarbeiterPage.xaml
    /// </summary>
    public partial class ProjektMitarbeiterPage : Page
    {
        public ProjektMitarbeiterPage()
        {
            InitializeComponent();
            // Handlers are attached after InitializeComponent because LeftGrid and RightGrid exist
            // only once the XAML is loaded.
            DragDropManager.AddDragInitializeHandler(LeftGrid, GridOnDragInit);
            DragDropManager.AddDropHandler(LeftGrid, AddDropHandler);
            DragDropManager.AddDragInitializeHandler(RightGrid, GridOnDragInit);

            DragDropManager.AddDropHandler(RightGrid, RemoveDropHandler);
        }


        private void GridOnDragInit(object sender, DragInitializeEventArgs e)
        {
            // Allowing every effect and marking the event handled lets a drag start from either
            // grid; the drop handlers never read the dragged payload itself.
            e.AllowedEffects = DragDropEffects.All;
            e.Handled = true;
        }

        private void AddDropHandler(object sender, Telerik.Windows.DragDrop.DragEventArgs e)
        {
            var dataContext = DataContext as MainWindowViewModel;

            if (dataContext != null)
            {
                // The moved items are taken from RightGrid.SelectedItems, not from the drag data,
                // so a drop moves whatever is selected in the source grid. Clearing that selection
                // afterwards stops the same rows from being moved again by a later drop.
                dataContext.ProjektMitarbeiterContext.DragAndDropItems(RightGrid.SelectedItems as ObservableCollection<object>, true);

                (RightGrid.SelectedItems as ObservableCollection<object>).Clear();
            }
        }

        private void RemoveDropHandler(object sender, Telerik.Windows.DragDrop.DragEventArgs e)
        {
            var dataContext = DataContext as MainWindowViewModel;

            if (dataContext != null)
            {
                // Mirror of the drop onto LeftGrid: LeftGrid's selection goes over with false, and
                // then that selection is cleared.
                dataContext.ProjektMitarbeiterContext.DragAndDropItems(LeftGrid.SelectedItems as ObservableCollection<object>, false);

                (LeftGrid.SelectedItems as ObservableCollection<object>).Clear();
            }
        }

        private void LeftMenuOpening(object sender, RadRoutedEventArgs e)
        {
            var menu = sender as RadContextMenu;

            var dataContext = DataContext as MainWindowViewModel;

            if (dataContext != null && menu != null)
            {
                // Stays null when the menu opens outside a row, and the context builds the menu
                // for that case.
                PlAdresse mitarbeiter = null;

                GridViewRow row = menu.GetClickedElement<GridViewRow>();

                if (row != null)
                {
                    mitarbeiter = row.Item as PlAdresse;
                }

                menu.ItemsSource = dataContext.ProjektMitarbeiterContext.GetLeftMenuItems(mitarbeiter);
            }
        }

        private void RightMenuOpening(object sender, RadRoutedEventArgs e)
        {
            var menu = sender as RadContextMenu;

            var dataContext = DataContext as MainWindowViewModel;

            if (dataContext != null && menu != null)
            {
                PlAdresse mitarbeiter = null;

                GridViewRow row = menu.GetClickedElement<GridViewRow>();

                if (row != null)
                {
                    mitarbeiter = row.Item as PlAdresse;
                }

                // Same lookup as LeftMenuOpening, but the entries come from RightLeftMenuItems.
                menu.ItemsSource = dataContext.ProjektMitarbeiterContext.RightLeftMenuItems(mitarbeiter);
            }
        }

        private void MenuClick(object sender, RadRoutedEventArgs e)
        {
            var menu = sender as RadContextMenu;

            var clickedItem = e.OriginalSource as RadMenuItem;

            var dataContext = DataContext as MainWindowViewModel;

            if (clickedItem != null && menu != null)
            {
                var header = clickedItem.Header as ContextMenuItem;

                var row = menu.GetClickedElement<GridViewRow>();

                if (header != null && dataContext != null && dataContext.ArtikelContext != null)
                {
                    PlAdresse item = null;

                    // A row whose item is not a PlAdresse yields null here, as does a click
                    // outside any row.
                    if (row != null && row.Item != null)
                        item = row.Item as PlAdresse;

                    dataContext.ProjektMitarbeiterContext.MenuClick(header, item);
                }
            }
        }

        private void RightGridDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var grid = sender as RadGridView;

            var dataContext = DataContext as MainWindowViewModel;
            if (grid != null && dataContext != null)
            {
                BusyIndicator.SetBusy();

                // The grid's current SelectedItem is passed, and a missing or non-PlAdresse
                // selection reaches Add as null.
                dataContext.ProjektMitarbeiterContext.Add((grid.SelectedItem) as PlAdresse);
            }
        }

        private void LeftGridDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var grid = sender as RadGridView;

            var dataContext = DataContext as MainWindowViewModel;
            if (grid != null && dataContext != null)
            {
                // The busy indicator is raised before Remove; as with Add, a missing selection is
                // passed on as null.
                BusyIndicator.SetBusy();

                dataContext.ProjektMitarbeiterContext.Remove((grid.SelectedItem) as PlAdresse);
            }
        }
    }
}
