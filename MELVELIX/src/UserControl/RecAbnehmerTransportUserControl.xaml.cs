/*
 * Code-behind that lets articles be dragged from a tree view into a grid of Artikel rows, and
 * fills the grid's context menu from the RecAbnehmerTransport view model. OnDragInit and
 * OnGiveFeedback drive the drag visual on the tree side. The grid's enter, leave and drop handlers
 * share _actualRowIndex, so the index handed to RecyclingContext.DragAndDropGridArtikel depends on
 * the order of those events. The drag handlers exist only once the grid's and the tree's Loaded
 * handlers have run.
 */
#region

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.TreeView;
using Telerik.Windows.DragDrop;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using DragEventArgs = Telerik.Windows.DragDrop.DragEventArgs;
using GiveFeedbackEventArgs = Telerik.Windows.DragDrop.GiveFeedbackEventArgs;

#endregion

namespace MELVELIX.UserControl
{
    /// <summary>
    ///     Interaction logic for RecAbnehmerTransportUserControl.xaml
    /// </summary>
    public partial class RecAbnehmerTransportUserControl
    {
        /// <summary>
        /// Insert position for a drop: set on drag enter, set to -1 after leaving a row, and set to
        /// Items.Count when the drop lands outside every row.
        /// </summary>
        private int _actualRowIndex;
        /// <summary>
        /// Cue built by the last OnDragInit; it is null until a drag starts.
        /// </summary>
        private TreeViewDragCue _currentCue;

        public RecAbnehmerTransportUserControl() => InitializeComponent();

        /// <summary>
        /// Cancels every delete the grid raises, so the grid's built-in delete removes no row.
        /// </summary>
        private void ArtikelGridDeleting(object sender, GridViewDeletingEventArgs e) => e.Cancel = true;

        private void GridLoaded(object sender, RoutedEventArgs e)
        {
            if (sender is RadGridView grid)
            {
                // Unhooks itself so the handlers are added only once, even if Loaded fires again;
                // the true argument makes them run for events that inner elements already marked
                // handled.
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
                // Defaults to the last row; with 5 items this is 4.
                _actualRowIndex = grid.Items.Count - 1;
                GridViewRow gr = null;
                e.Effects = DragDropEffects.All;
                if (e.OriginalSource is FrameworkElement element)
                {
                    gr = TreeHelper.FindParent<GridViewRow>(element);
                }

                if (gr != null)
                {
                    // The index is read by briefly selecting the row and finding SelectedItem in
                    // Items; over the third of 5 rows this gives 2. The row is then deselected and
                    // shown in its MouseOver state.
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
                    // Outside any row the drop appends: with 5 items the index is 5.
                    _actualRowIndex = grid.Items.Count;
                }

                if (DataContext != null)
                {
                    if (DataContext is ViewModel.RecAbnehmerTransport
                        contextViewModel)
                        contextViewModel.RecyclingContext.DragAndDropGridArtikel(_actualRowIndex);
                }
            }
        }

        private void GridMenuOpen(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            if (sender is RadContextMenu menu && DataContext is ViewModel.RecAbnehmerTransport
                context)
            {
                // Edits in the clicked row are committed before its Artikel is used to build the
                // menu; a click off any row passes null.
                var row = menu.GetClickedElement<GridViewRow>() as GridViewRow;
                row?.CommitEdit();
                menu.ItemsSource = context.GetMenuItems(row?.Item as ViewModel.Artikel);
            }
        }

        private void GridMenuClick(object sender, RadRoutedEventArgs e)
        {
            if (sender is RadContextMenu menu && DataContext is ViewModel.RecAbnehmerTransport
                context)
            {
                var row = menu.GetClickedElement<GridViewRow>();
                context.MenuClick((e.OriginalSource as RadMenuItem)?.Header as ContextMenuItem,
                    row?.Item as ViewModel.Artikel);
            }
        }

        private void TreeViewLoaded(object sender, RoutedEventArgs e)
        {
            DragDropManager.AddDragInitializeHandler(sender as RadTreeView, OnDragInit);
            DragDropManager.AddGiveFeedbackHandler(sender as RadTreeView, OnGiveFeedback);
        }

        private void OnDragInit(object sender, DragInitializeEventArgs e)
        {
            var selectedItem = (sender as RadTreeView)?.SelectedItem;
            // Only Artikel items can be dragged, and only while the model is not read-only; for
            // other selections neither branch runs and the arguments stay unchanged.
            if (selectedItem is ViewModel.Artikel ar)
                if (DataContext is ViewModel.RecAbnehmerTransport context && !context.RecyclingContext.Sec.IsModelReadOnly)
                {
                    var image = new Image
                    {
                        Width = 20
                    };
                    if (!string.IsNullOrEmpty(ar.Icon))
                    {
                        var bitmapImage = new BitmapImage();
                        bitmapImage.BeginInit();
                        // Icon is resolved as an application pack URI; without an icon the image
                        // stays empty.
                        bitmapImage.UriSource = new System.Uri("pack://application:,,,"+ar.Icon);
                        bitmapImage.EndInit();
                        image.Source = bitmapImage;
                    }

                    var stackPanel = new StackPanel();
                    stackPanel.Children.Add(image);
                    stackPanel.Children.Add(new TextBlock {Text = ar.Art.art_name, VerticalAlignment = VerticalAlignment.Center});
                    stackPanel.Orientation = Orientation.Horizontal;

                    var dragCue = new TreeViewDragCue();
                    dragCue.Items.Add(stackPanel);
                    dragCue.IsDropPossible = true;

                    e.DragVisualOffset = e.RelativeStartPoint;
                    e.DragVisual = dragCue;
        
                    _currentCue = dragCue;

                    e.AllowedEffects = DragDropEffects.All;
                }
                else
                {
                    // With a read-only model the drag is cancelled.
                    e.AllowedEffects = DragDropEffects.None;
                    e.Cancel = true;
                }
        }

        private void OnGiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            if (_currentCue != null)
            {
                // The cue shows a drop as possible whenever the target reports any effect.
                if (e.Effects != DragDropEffects.None)
                {
                    _currentCue.IsDropPossible = true;
                }
                else
                {
                    _currentCue.IsDropPossible = false;
                }
            }

            // The cursor is forced to an arrow for the whole drag.
            e.SetCursor(System.Windows.Input.Cursors.Arrow);
            e.Handled = true;
        }

        private void AddAbnehmerGebinde(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Performs the same insert as a drop, at index 0, the first row's position.
            if (DataContext as ViewModel.RecAbnehmerTransport is { } context)
                context.RecyclingContext.DragAndDropGridArtikel(0);
        }
    }
}
