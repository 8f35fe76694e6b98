/*
 * Connects a tree of articles and a grid to the RecVerzeichnis view model held in DataContext,
 * forwarding menu clicks and drops to its RecyclingContext. A drag begins in the tree view, where
 * OnDragInit builds the drag cue. As the drag passes over the grid, DragEnterHandler records the
 * target row in _actualRowIndex and DragLeaveHandler resets it to -1. DragDropHandler then hands
 * that index to DragAndDropGridArtikel. _currentCue links OnDragInit to OnGiveFeedback during the
 * same drag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.TreeView;
using Telerik.Windows.DragDrop;
using DragEventArgs = Telerik.Windows.DragDrop.DragEventArgs;
using GiveFeedbackEventArgs = Telerik.Windows.DragDrop.GiveFeedbackEventArgs;

namespace MELVELIX.UserControl
{
    public partial class RecVerzeichnisUserControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Set in OnDragInit and read by OnGiveFeedback. It is not cleared after a drop, so it
        /// keeps pointing to the last cue.
        /// </summary>
        private TreeViewDragCue _currentCue;
        /// <summary>
        /// The grid row index a drop targets. It is written by the enter and leave handlers and
        /// read by the drop handler.
        /// </summary>
        private int _actualRowIndex;

        public RecVerzeichnisUserControl()
        {
            InitializeComponent();
        }

        private void MenuOpening(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            // The directory's own menu: showing all or only the active entries of its list.
            if (sender is RadContextMenu menu && DataContext is RecVerzeichnis verzeichnis)
                menu.ItemsSource = verzeichnis.GetMenuItems();
        }

        private void MenuClick(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            if (DataContext is RecVerzeichnis verzeichnis && (e.OriginalSource as RadMenuItem)?.Header is ContextMenuItem item)
                verzeichnis.RecyclingContext.MenuClick(item, verzeichnis);
        }

        private void GridLoaded(object sender, RoutedEventArgs e)
        {
            if (sender is RadGridView grid)
            {
                // Unsubscribing first means the drag handlers are added only once, even if Loaded
                // is raised again. The final true asks for the events even when another handler
                // already marked them handled.
                grid.Loaded -= GridLoaded;
                DragDropManager.AddDragEnterHandler(grid, DragEnterHandler, true);
                DragDropManager.AddDragLeaveHandler(grid, DragLeaveHandler, true);
                DragDropManager.AddDropHandler(grid, DragDropHandler, true);
            }
        }

        private void DragEnterHandler(object sender, DragEventArgs e)
        {
            if (!(sender is RadGridView grid))
                return;

            // Default target when the pointer is not over a row: the last item. With 4 items that
            // is index 3.
            _actualRowIndex = grid.Items.Count - 1;
            GridViewRow row = null;
            e.Effects = DragDropEffects.All;
            if (e.OriginalSource is FrameworkElement element)
                row = TreeHelper.FindParent<GridViewRow>(element);

            if (row != null)
            {
                // Selecting the row briefly lets its index be read through SelectedItem, after
                // which it is deselected again. The MouseOver state then highlights the target
                // row.
                row.IsSelected = true;
                _actualRowIndex = grid.Items.IndexOf(grid.SelectedItem);
                row.IsSelected = false;
                VisualStateManager.GoToState(row, "MouseOver", true);
            }
            e.Handled = true;
        }

        private void DragLeaveHandler(object sender, DragEventArgs e)
        {
            if (e.OriginalSource is FrameworkElement element)
            {
                var row = TreeHelper.FindParent<GridViewRow>(element);
                if (row != null)
                {
                    VisualStateManager.GoToState(row, "Normal", true);
                    // Leaving a row clears the target. A drop right after this, still on a row,
                    // passes -1.
                    _actualRowIndex = -1;
                }
            }
            e.Handled = true;
        }

        private void DragDropHandler(object sender, DragEventArgs e)
        {
            if (!(sender is RadGridView grid))
                return;

            var row = TreeHelper.FindParent<GridViewRow>(e.OriginalSource as FrameworkElement);
            if (row != null)
                VisualStateManager.GoToState(row, "Normal", true);
            else
                _actualRowIndex = grid.Items.Count;

            var viewModel = DataContext as RecVerzeichnis;
            viewModel?.RecyclingContext.DragAndDropGridArtikel(_actualRowIndex);
        }

        private void TreeViewLoaded(object sender, RoutedEventArgs e)
        {
            DragDropManager.AddDragInitializeHandler(sender as RadTreeView, OnDragInit);
            DragDropManager.AddGiveFeedbackHandler(sender as RadTreeView, OnGiveFeedback);
        }

        private void OnDragInit(object sender, DragInitializeEventArgs e)
        {
            var artikel = (sender as RadTreeView)?.SelectedItem as Artikel;
            var mainViewModel = DataContext as RecVerzeichnis;
            if (artikel == null)
                return;

            // A read-only model cancels the drag before any cue is built.
            if (mainViewModel?.RecyclingContext.Sec.IsModelReadOnly ?? false)
            {
                e.AllowedEffects = DragDropEffects.None;
                e.Cancel = true;
                return;
            }

            // The icon is 20 pixels wide. If the article has no icon, the image has no source and
            // only the name shows.
            var image = new Image { Width = 20d };
            if (!string.IsNullOrEmpty(artikel.Icon))
            {
                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                // The Icon text is appended directly to the pack prefix, so it must begin with a
                // path slash to form a valid resource URI.
                bitmap.UriSource = new Uri("pack://application:,,," + artikel.Icon);
                bitmap.EndInit();
                image.Source = bitmap;
            }

            var panel = new StackPanel();
            panel.Children.Add(image);
            panel.Children.Add(new TextBlock { Text = artikel.Art.art_name, VerticalAlignment = VerticalAlignment.Center });
            panel.Orientation = System.Windows.Controls.Orientation.Horizontal;

            var cue = new TreeViewDragCue();
            cue.Items.Add(panel);
            cue.IsDropPossible = true;
            // Offsetting the cue by the start point keeps it under the spot where the user grabbed
            // the item.
            e.DragVisualOffset = e.RelativeStartPoint;
            e.DragVisual = cue;
            _currentCue = cue;
            e.AllowedEffects = DragDropEffects.All;
        }

        private void OnGiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            // The cue shows whether the current target accepts the drop, based on the effects
            // reported during the drag.
            if (_currentCue != null)
                _currentCue.IsDropPossible = e.Effects != DragDropEffects.None;

            e.SetCursor(Cursors.Arrow);
            e.Handled = true;
        }

        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var viewModel = DataContext as RecVerzeichnis;
            var artikel = (sender as RadGridView)?.SelectedItem as Artikel;
            if (viewModel != null && artikel != null)
            {
                // Expanding the parent makes the chosen article visible in the tree before it
                // becomes the current article.
                artikel.Parent.IsExpanded = true;
                viewModel.RecyclingContext.ActualArtikel = artikel;
            }
        }

        private void AddItem(object sender, MouseButtonEventArgs e)
        {
            var viewModel = DataContext as RecVerzeichnis;
            // Passes index 0 as the target, the same index a drop over the first grid row would
            // use.
            viewModel?.RecyclingContext.DragAndDropGridArtikel(0);
        }
    }
}
