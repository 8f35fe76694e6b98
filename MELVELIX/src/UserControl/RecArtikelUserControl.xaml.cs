/*
 * Code-behind for a grid of PreisHelper rows with a context menu built by RecArtikel, and a drop
 * target for dragged articles. The drag handlers match those of the RecAbnehmerTransport control.
 * Drag enter records the row under the pointer in _actualRowIndex, leaving a row resets it, and
 * the drop passes it to RecyclingContext.DragAndDropGridArtikel, read here from a
 * MainWindowViewModel DataContext.
 */
#region

using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.DragDrop;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using DragEventArgs = Telerik.Windows.DragDrop.DragEventArgs;

#endregion

namespace MELVELIX.UserControl
{
    /// <summary>
    ///     Interaction logic for RecArtikelUserControl.xaml
    /// </summary>
    public partial class RecArtikelUserControl
    {
        /// <summary>
        /// Insert position shared by the drag handlers; it is -1 after leaving a row and
        /// Items.Count after a drop outside all rows.
        /// </summary>
        private int _actualRowIndex;

        public RecArtikelUserControl() => InitializeComponent();

        private void MenuOpening(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            if (sender is RadContextMenu menu && DataContext is RecArtikel
                context)
            {
                // Edits in the clicked row are committed before the menu is built from its
                // PreisHelper; off any row this is null.
                var row = menu.GetClickedElement<GridViewRow>() as GridViewRow;
                row?.CommitEdit();
                menu.ItemsSource = context.GetMenuItems(row?.Item as PreisHelper);
            }
        }

        private void MenuClick(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            // SetBusy has already run by the time these checks return early.
            if (e.OriginalSource is not RadMenuItem menu_item || menu_item.Header is not ContextMenuItem ||
                menu_item.Header is not ContextMenuItem header || sender is not RadContextMenu menu)
                return;

            var row = menu.GetClickedElement<GridViewRow>() as GridViewRow;
            (DataContext as RecArtikel)?.MenuClick(header, row?.Item as PreisHelper);
        }

        private void GridLoaded(object sender, RoutedEventArgs e)
        {
            if (sender is RadGridView grid)
            {
                // Removed after the first run so the handlers are registered only once; the true
                // argument lets them see events already marked handled.
                grid.Loaded -= GridLoaded;
                DragDropManager.AddDragEnterHandler(grid, DragEnterHandler, true);
                DragDropManager.AddDragLeaveHandler(grid, DragLeaveHandler, true);
                DragDropManager.AddDropHandler(grid, DragDropHandler, true);
            }
        }

        private void DragEnterHandler(object sender, DragEventArgs e)
        {
            if (sender is RadGridView grid)
            {
                // Defaults to the last row; it is replaced by the hovered row's index, found by
                // selecting that row briefly and then deselecting it.
                _actualRowIndex = grid.Items.Count - 1;
                GridViewRow gr = null;
                e.Effects = DragDropEffects.All;
                if (e.OriginalSource is FrameworkElement element)
                {
                    gr = TreeHelper.FindParent<GridViewRow>(element);
                }

                if (gr != null)
                {
                    gr.IsSelected = true;
                    _actualRowIndex = grid.Items.IndexOf(grid.SelectedItem);
                    gr.IsSelected = false;
                    VisualStateManager.GoToState(gr, "MouseOver", true);
                }

                e.Handled = true;
            }
        }

        private void DragLeaveHandler(object sender, DragEventArgs e)
        {
            if (e.OriginalSource is FrameworkElement element)
            {
                var gr = TreeHelper.FindParent<GridViewRow>(element);
                if (gr != null)
                {
                    VisualStateManager.GoToState(gr, "Normal", true);
                    // Only leaving a row resets the index.
                    _actualRowIndex = -1;
                }
            }

            e.Handled = true;
        }

        private void DragDropHandler(object sender, DragEventArgs e)
        {
            if (sender is RadGridView grid)
            {
                if (TreeHelper.FindParent<GridViewRow>(e.OriginalSource as FrameworkElement) is
                    { } gr)
                {
                    VisualStateManager.GoToState(gr, "Normal", true);
                }
                else
                {
                    // Outside any row the drop appends, for example index 5 for 5 items.
                    _actualRowIndex = grid.Items.Count;
                }

                if (DataContext != null)
                {
                    // Acts only when the DataContext is a MainWindowViewModel with a non-null
                    // ArtikelContext; the insert itself goes through its RecyclingContext.
                    if (DataContext is MainWindowViewModel context && context.ArtikelContext != null)
                        context.RecyclingContext.DragAndDropGridArtikel(_actualRowIndex);
                }
            }
        }
    }
}
