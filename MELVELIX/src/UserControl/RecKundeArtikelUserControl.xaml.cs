/*
 * Code-behind for a view whose DataContext is a RecKundeArtikel view model. Articles dragged from
 * a tree view can be dropped into a grid at a chosen row, and context menu and button actions are
 * handed to the view model's RecyclingContext. On the tree side, OnDragInit builds a drag cue with
 * icon and name and keeps it in _currentCue so OnGiveFeedback can switch its drop-possible flag.
 * On the grid side, the enter, leave and drop handlers track the target row in _actualRowIndex,
 * which the drop passes to DragAndDropGridArtikel.
 */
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

namespace MELVELIX.UserControl
{
    /// <summary>
    /// Interaction logic for RecKundeArtikelUserControl.xaml
    /// </summary>
    public partial class RecKundeArtikelUserControl
    {
        public RecKundeArtikelUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Insert position shared by the grid drag handlers: last index on enter, hovered row's
        /// index when over a row, -1 after leaving a row, Items.Count when dropping outside any
        /// row.
        /// </summary>
        private int _actualRowIndex;

        private void GridLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            var grid = sender as RadGridView;
            if (grid is null)
            {
                return;
            }

            // Unsubscribing makes this registration run once, since WPF can raise Loaded again
            // when the grid re-enters the visual tree and would otherwise add duplicate handlers.
            // The true argument lets the handlers run even when the event is already marked
            // handled.
            grid.Loaded -= GridLoaded;
            DragDropManager.AddDragEnterHandler(grid, DragEnterHandler, true);
            DragDropManager.AddDragLeaveHandler(grid, DragLeaveHandler, true);
            DragDropManager.AddDropHandler(grid, DragDropHandler, true);
        }

        private void DragEnterHandler(object sender, DragEventArgs e)
        {
            var grid = sender as RadGridView;
            if (grid is null)
            {
                return;
            }

            // Default target is the last existing row, e.g. 5 items give 4; an empty grid gives
            // -1.
            _actualRowIndex = grid.Items.Count - 1;
            GridViewRow gridViewRow = null;
            e.Effects = System.Windows.DragDropEffects.All;
            if (e.OriginalSource is System.Windows.FrameworkElement element)
            {
                gridViewRow = element.FindParent<GridViewRow>();
            }

            if (gridViewRow is not null)
            {
                // The hovered row's index is read by selecting it briefly and looking up
                // SelectedItem, then it is deselected and put into the MouseOver state as a drop
                // highlight.
                gridViewRow.IsSelected = true;
                _actualRowIndex = grid.Items.IndexOf(grid.SelectedItem);
                gridViewRow.IsSelected = false;
                _ = System.Windows.VisualStateManager.GoToState(gridViewRow, "MouseOver", true);
            }

            e.Handled = true;
        }

        private void DragLeaveHandler(object sender, DragEventArgs e)
        {
            // Only leaving an actual row resets the index and the highlight; leaving through
            // non-row parts of the grid keeps the last value.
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
                // Over a row, the index saved on enter is used; elsewhere, such as empty space
                // below the rows, the target becomes Items.Count, i.e. after the last row (5 for
                // five items).
                if (e.OriginalSource is System.Windows.FrameworkElement element && element.FindParent<GridViewRow>() is GridViewRow gridViewRow)
                {
                    _ = System.Windows.VisualStateManager.GoToState(gridViewRow, "Normal", true);
                }
                else
                {
                    _actualRowIndex = grid.Items.Count;
                }

                // With any other DataContext the drop does nothing.
                if (DataContext is ViewModel.RecKundeArtikel recKundeArtikel)
                {
                    recKundeArtikel.RecyclingContext.DragAndDropGridArtikel(_actualRowIndex);
                }
            }
        }

        private void MenuOpening(object sender, RadRoutedEventArgs e)
        {
            // The busy indicator is set before the type checks, so it is set even when no menu
            // items are built.
            BusyIndicator.SetBusy();
            if (sender is RadContextMenu menu && DataContext is ViewModel.RecKundeArtikel recycling)
            {
                // A pending edit on the right-clicked row is committed first so the view model
                // builds items from current values; outside a row gridRow is null and a null
                // article is passed.
                var gridRow = menu.GetClickedElement<GridViewRow>();
                _ = gridRow?.CommitEdit();
                menu.ItemsSource = recycling.GetMenuItems(gridRow?.Item as ViewModel.Artikel);
            }
        }

        private void MenuClick(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            if (sender is RadContextMenu menu && DataContext is ViewModel.RecKundeArtikel recycling && e.OriginalSource is RadMenuItem item)
            {
                // Only menu items whose header is a ContextMenuItem are forwarded, together with
                // the clicked row's article or null.
                var contextMenuItem = item.Header as Utilities.ContextMenuItem;
                var gridRow = menu.GetClickedElement<GridViewRow>();

                if (contextMenuItem is not null)
                {
                    recycling.RecyclingContext.MenuClick(contextMenuItem, gridRow?.Item as ViewModel.Artikel);
                }
            }
        }

        private void TreeViewLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The tree is the drag source; the grid registered in GridLoaded is the drop target.
            DragDropManager.AddDragInitializeHandler(sender as RadTreeView, OnDragInit);
            DragDropManager.AddGiveFeedbackHandler(sender as RadTreeView, OnGiveFeedback);
        }

        private void OnDragInit(object sender, DragInitializeEventArgs e)
        {
            var selected = (sender as RadTreeView)?.SelectedItem;
            if (selected is ViewModel.Artikel artikel && DataContext is ViewModel.RecKundeArtikel recKundeArtikel)
            {
                // For a read-only model the drag is cancelled before it starts, so nothing can
                // reach the grid.
                if (recKundeArtikel?.RecyclingContext.Sec.IsModelReadOnly == true)
                {
                    e.AllowedEffects = System.Windows.DragDropEffects.None;
                    e.Cancel = true;
                    return;
                }

                // The cue shows a 20-pixel icon, loaded only when Icon is set, by appending it to
                // the application pack URI, followed by the article type name.
                var image = new System.Windows.Controls.Image { Width = 20 };
                if (!string.IsNullOrEmpty(artikel.Icon))
                {
                    var bmp = new BitmapImage();
                    bmp.BeginInit();
                    bmp.UriSource = new System.Uri("pack://application:,,," + artikel.Icon);
                    bmp.EndInit();
                    image.Source = bmp;
                }

                var panel = new System.Windows.Controls.StackPanel();
                panel.Children.Add(image);
                panel.Children.Add(new System.Windows.Controls.TextBlock { Text = artikel.Art.art_name, VerticalAlignment = System.Windows.VerticalAlignment.Center });
                panel.Orientation = System.Windows.Controls.Orientation.Horizontal;

                TreeViewDragCue cue = new();
                _ = cue.Items.Add(panel);
                cue.IsDropPossible = true;
                // Using the start point as offset keeps the cue at the same position relative to
                // the pointer as where the drag began.
                e.DragVisualOffset = e.RelativeStartPoint;
                e.DragVisual = cue;
                // Kept for OnGiveFeedback; it is not cleared when the drag ends.
                _currentCue = cue;

                e.AllowedEffects = System.Windows.DragDropEffects.All;
            }
        }

        /// <summary>
        /// Last cue created by OnDragInit; null until the first drag starts.
        /// </summary>
        private TreeViewDragCue _currentCue;

        private void OnGiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            if (_currentCue is not null)
            {
                // An effect of None (0) marks the cue as not droppable; any other effect marks it
                // droppable.
                if ((int)e.Effects is int value && value == 0)
                {
                    _currentCue.IsDropPossible = false;
                }
                else
                {
                    _currentCue.IsDropPossible = true;
                }
            }

            // Forcing the arrow cursor and marking the event handled replaces the default drag
            // cursors.
            e.SetCursor(Cursors.Arrow);
            e.Handled = true;
        }

        private void ResetMarge(object sender, System.Windows.RoutedEventArgs e)
        {
            if (DataContext is ViewModel.RecKundeArtikel recKundeArtikel)
            {
                recKundeArtikel.MargeProzent = null;
            }
        }

        private void ResetPreis(object sender, System.Windows.RoutedEventArgs e)
        {
            // The entered price is cleared only when the current price was entered manually;
            // otherwise the action does nothing.
            if (DataContext is ViewModel.RecKundeArtikel recKundeArtikel && recKundeArtikel.Preis?.ActualPreis?.preis_manuelleEingabe == true)
            {
                recKundeArtikel.EingabePreis = null;
            }
        }

        private void AddItem(object sender, MouseButtonEventArgs e)
        {
            if (DataContext is ViewModel.RecKundeArtikel recKundeArtikel)
            {
                // Inserts at index 0, the same call a drop onto the first row makes.
                recKundeArtikel.RecyclingContext.DragAndDropGridArtikel(0);
            }
        }
    }
}
