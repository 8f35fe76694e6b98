/*
 * Code-behind for a view bound to a RecKunde view model, linking a tree view of articles and a
 * grid through Telerik drag and drop. Context menu actions, double-click and the add action are
 * handed to RecKunde.RecyclingContext. Dragging starts in the tree, where OnDragInit builds a cue
 * stored in _currentCue that OnGiveFeedback updates. The grid's enter and leave handlers keep
 * _actualRowIndex current, and the drop passes it to DragAndDropGridArtikel. Grid deletion by key
 * is cancelled so the menu path is the one that deletes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using MELVELIX.Utilities;
using MELVELIX.View;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.TreeView;
using Telerik.Windows.DragDrop;
using DragEventArgs = Telerik.Windows.DragDrop.DragEventArgs;
using GiveFeedbackEventArgs = Telerik.Windows.DragDrop.GiveFeedbackEventArgs;

namespace MELVELIX.UserControl
{
    /// <summary>
    /// Interaction logic for RecKundeUserControl.xaml
    /// </summary>
    public partial class RecKundeUserControl
    {
        public RecKundeUserControl()
        {
            InitializeComponent();
        }

        private void MenuOpen(object sender, RadRoutedEventArgs e)
        {
            // The busy indicator is set first, even when the sender or DataContext checks fail.
            BusyIndicator.SetBusy();
            if (sender is RadContextMenu menu && DataContext is ViewModel.RecKunde recycling)
            {
                // Committing the clicked row's pending edit lets the menu be built from current
                // values; a click outside any row gives null and no article.
                var gridRow = menu.GetClickedElement<GridViewRow>();
                _ = gridRow?.CommitEdit();
                menu.ItemsSource = recycling.GetMenuItems(gridRow?.Item as ViewModel.Artikel);
            }
        }

        /// <summary>
        /// The Delete key is not let through: deleting goes through the menu, which also deletes
        /// in the database.
        /// </summary>
        private void GridDeleting(object sender, GridViewDeletingEventArgs e) => e.Cancel = true;

        private void MenuClick(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            // Clicks are forwarded only when the item header is a ContextMenuItem, together with
            // the clicked row's article or null.
            if (sender is RadContextMenu menu && DataContext is ViewModel.RecKunde recycling && e.OriginalSource is RadMenuItem item)
            {
                var contextMenuItem = item.Header as Utilities.ContextMenuItem;
                var gridRow = menu.GetClickedElement<GridViewRow>();

                if (contextMenuItem is not null)
                {
                    recycling.RecyclingContext.MenuClick(contextMenuItem, gridRow?.Item as ViewModel.Artikel);
                }
            }
        }

        private void GridLoaded(object sender, RoutedEventArgs e)
        {
            var grid = sender as RadGridView;
            if (grid is null)
            {
                return;
            }

            // Detaching from Loaded keeps the registration to one run, as Loaded can repeat; true
            // lets the handlers see events that are already handled.
            grid.Loaded -= GridLoaded;
            DragDropManager.AddDragEnterHandler(grid, DragEnterHandler, true);
            DragDropManager.AddDragLeaveHandler(grid, DragLeaveHandler, true);
            DragDropManager.AddDropHandler(grid, DragDropHandler, true);
        }

        /// <summary>
        /// Target row for a drop, written by enter, leave and drop and read by the drop: -1 after
        /// leaving a row, Items.Count for a drop outside all rows.
        /// </summary>
        private int _actualRowIndex;

        private void DragEnterHandler(object sender, DragEventArgs e)
        {
            var grid = sender as RadGridView;
            if (grid is null)
            {
                return;
            }

            // Without a row under the pointer the target is the last row, e.g. 3 items give 2, or
            // -1 for an empty grid.
            _actualRowIndex = grid.Items.Count - 1;
            GridViewRow gridViewRow = null;
            e.Effects = DragDropEffects.All;
            if (e.OriginalSource is System.Windows.FrameworkElement element)
            {
                gridViewRow = element.FindParent<GridViewRow>();
            }

            if (gridViewRow is not null)
            {
                // The row's index comes from selecting it briefly and finding SelectedItem in
                // Items; it is then deselected and shown in MouseOver state to highlight the drop
                // spot.
                gridViewRow.IsSelected = true;
                _actualRowIndex = grid.Items.IndexOf(grid.SelectedItem);
                gridViewRow.IsSelected = false;
                _ = System.Windows.VisualStateManager.GoToState(gridViewRow, "MouseOver", true);
            }

            e.Handled = true;
        }

        private void DragLeaveHandler(object sender, DragEventArgs e)
        {
            // Only leaving a row element clears the index to -1 and restores the Normal state.
            if (e.OriginalSource is System.Windows.FrameworkElement element && element.FindParent<GridViewRow>() is GridViewRow gridViewRow)
            {
                _ = System.Windows.VisualStateManager.GoToState(gridViewRow, "Normal", true);
                _actualRowIndex = -1;
            }

            e.Handled = true;
        }

        private void DragDropHandler(object sender, DragEventArgs e)
        {
            if (sender is RadGridView grid)
            {
                // A drop outside any row appends after the last row, e.g. target 3 for three
                // items; over a row the index from enter is kept.
                if (e.OriginalSource is System.Windows.FrameworkElement element && element.FindParent<GridViewRow>() is GridViewRow gridViewRow)
                {
                    _ = System.Windows.VisualStateManager.GoToState(gridViewRow, "Normal", true);
                }
                else
                {
                    _actualRowIndex = grid.Items.Count;
                }

                if (DataContext is ViewModel.RecKunde recKunde)
                {
                    recKunde.RecyclingContext.DragAndDropGridArtikel(_actualRowIndex);
                }
            }
        }

        private void TreeViewLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Only the tree gets drag-start and feedback handlers; the grid acts only as the
            // target.
            DragDropManager.AddDragInitializeHandler(sender as RadTreeView, OnDragInit);
            DragDropManager.AddGiveFeedbackHandler(sender as RadTreeView, OnGiveFeedback);
        }

        private void OnDragInit(object sender, DragInitializeEventArgs e)
        {
            var selected = (sender as RadTreeView)?.SelectedItem;
            if (selected is ViewModel.Artikel artikel && DataContext is ViewModel.RecKunde recKundeArtikel)
            {
                // A read-only model cancels the drag with no allowed effects.
                if (recKundeArtikel?.RecyclingContext.Sec.IsModelReadOnly == true)
                {
                    e.AllowedEffects = DragDropEffects.None;
                    e.Cancel = true;
                    return;
                }

                // The cue holds a 20-pixel image, filled only when Icon is non-empty by appending
                // it to the application pack URI, next to the article type name.
                var image = new System.Windows.Controls.Image { Width = 20 };
                if (!string.IsNullOrEmpty(artikel.Icon))
                {
                    var bmp = new BitmapImage();
                    bmp.BeginInit();
                    bmp.UriSource = new Uri("pack://application:,,," + artikel.Icon);
                    bmp.EndInit();
                    image.Source = bmp;
                }

                var panel = new System.Windows.Controls.StackPanel();
                panel.Children.Add(image);
                panel.Children.Add(new System.Windows.Controls.TextBlock { Text = artikel.Art.art_name, VerticalAlignment = VerticalAlignment.Center });
                panel.Orientation = System.Windows.Controls.Orientation.Horizontal;

                TreeViewDragCue cue = new();
                _ = cue.Items.Add(panel);
                cue.IsDropPossible = true;
                // The offset keeps the cue where the pointer grabbed it.
                e.DragVisualOffset = e.RelativeStartPoint;
                e.DragVisual = cue;
                // Stored so OnGiveFeedback can change the cue while the drag runs.
                _currentCue = cue;

                e.AllowedEffects = DragDropEffects.All;
            }
        }

        /// <summary>
        /// Last cue built by OnDragInit; null before the first drag and not reset afterwards.
        /// </summary>
        private TreeViewDragCue _currentCue;

        private void OnGiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            if (_currentCue is not null)
            {
                // Effect value 0 (None) shows the cue as not droppable; any other effect shows it
                // as droppable.
                if ((int)e.Effects is int value && value == 0)
                {
                    _currentCue.IsDropPossible = false;
                }
                else
                {
                    _currentCue.IsDropPossible = true;
                }
            }

            // The arrow cursor replaces the default drag cursor, and Handled stops further
            // feedback handling.
            e.SetCursor(Cursors.Arrow);
            e.Handled = true;
        }

        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (DataContext is ViewModel.RecKunde recKunde && (sender as RadGridView)?.SelectedItem is ViewModel.Artikel artikel)
            {
                // The article's parent is expanded and the article becomes ActualArtikel; a
                // double-click with no Artikel selected does nothing.
                artikel.Parent.IsExpanded = true;
                recKunde.RecyclingContext.ActualArtikel = artikel;
            }
        }

        private void AddItem(object sender, MouseButtonEventArgs e)
        {
            if (DataContext is ViewModel.RecKunde recKunde)
            {
                // Adds at index 0, the same call a drop onto the first row makes.
                recKunde.RecyclingContext.DragAndDropGridArtikel(0);
            }
        }
    }
}
