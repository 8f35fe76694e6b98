/*
 * Makes the article tree a drag source and the component grid a drop target for a
 * RecAbnehmerArtikelItem context. While a drag passes over the grid, the enter and leave handlers
 * store the target position in _actualRowIndex and highlight the row under the pointer. The drop
 * passes that index to RecyclingContext.DragAndDropGridArtikel. When a drag starts, the tree side
 * builds a cue with icon and name and keeps it in _currentCue, so the feedback handler can show
 * whether a drop is possible. Row menu entries come from the context, and clicks go to
 * RecyclingContext.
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
    ///     Interaction logic for RecAbnehmerArtikelItemUserControl.xaml: the components of a buyer article; transports and provisions are dropped from the tree on the right.
    /// </summary>
    public partial class RecAbnehmerArtikelItemUserControl
    {
        /// <summary>
        /// Insert position for the drop: DragEnterHandler sets it, DragLeaveHandler resets it to -1
        /// when leaving a row, and a drop off any row replaces it with the item count.
        /// </summary>
        private int _actualRowIndex;
        /// <summary>
        /// The cue from the latest OnDragInit; OnGiveFeedback updates its IsDropPossible while the
        /// drag runs, and it stays set after the drag ends.
        /// </summary>
        private TreeViewDragCue _currentCue;

        public RecAbnehmerArtikelItemUserControl() => InitializeComponent();

        private void GridLoaded(object sender, RoutedEventArgs e)
        {
            if (sender is RadGridView grid)
            {
                // Detaching first means a later Loaded event cannot register the drag handlers a
                // second time. The true arguments let the handlers run even when inner elements
                // have already marked the event handled.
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
                // Default when the pointer is over no row: the last index, for example 4 for five
                // items, or -1 for an empty grid.
                _actualRowIndex = grid.Items.Count - 1;
                e.Effects = DragDropEffects.All;
                var gr = TreeHelper.FindParent<GridViewRow>(e.OriginalSource as FrameworkElement);
                if (gr != null)
                {
                    // A row's index is found by selecting it for a moment and looking up
                    // SelectedItem, then the selection is cleared; over the third of five rows
                    // this gives 2.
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
            var gr = TreeHelper.FindParent<GridViewRow>(e.OriginalSource as FrameworkElement);
            if (gr != null)
            {
                VisualStateManager.GoToState(gr, "Normal", true);
                // Leaving a row clears the target, and the drop uses whatever the last enter or
                // leave stored.
                _actualRowIndex = -1;
            }

            e.Handled = true;
        }

        private void DragDropHandler(object sender, DragEventArgs e)
        {
            if (sender is RadGridView grid)
            {
                var gr = TreeHelper.FindParent<GridViewRow>(e.OriginalSource as FrameworkElement);
                // A drop off any row appends: the index becomes the item count, for example 5 for
                // five items, one past the last.
                if (gr != null) VisualStateManager.GoToState(gr, "Normal", true);
                else _actualRowIndex = grid.Items.Count;

                (DataContext as RecAbnehmerArtikelItem)?.RecyclingContext.DragAndDropGridArtikel(_actualRowIndex);
            }
        }

        private void GridMenuOpen(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            if (sender is RadContextMenu menu && DataContext is RecAbnehmerArtikelItem context)
            {
                // The grid's menu belongs to a component row; off a row there is none.
                var row = menu.GetClickedElement<GridViewRow>();
                menu.ItemsSource = row?.Item is Artikel artikel ? context.GetMenuItems(artikel) : null;
            }
        }

        private void GridMenuClick(object sender, RadRoutedEventArgs e)
        {
            if (sender is RadContextMenu menu && DataContext is RecAbnehmerArtikelItem context
                && (e.OriginalSource as RadMenuItem)?.Header is ContextMenuItem item)
            {
                var row = menu.GetClickedElement<GridViewRow>();
                // MenuClick on the shared RecyclingContext receives the chosen entry and the
                // clicked row's Artikel, or null when there is none.
                context.RecyclingContext.MenuClick(item, row?.Item as Artikel);
            }
        }

        private void TreeViewLoaded(object sender, RoutedEventArgs e)
        {
            DragDropManager.AddDragInitializeHandler(sender as RadTreeView, OnDragInit);
            DragDropManager.AddGiveFeedbackHandler(sender as RadTreeView, OnGiveFeedback);
        }

        private void OnDragInit(object sender, DragInitializeEventArgs e)
        {
            if (!((sender as RadTreeView)?.SelectedItem is Artikel ar)) return;
            // A missing context or a read-only model cancels the drag outright, with no effect
            // allowed.
            if (!(DataContext is RecAbnehmerArtikelItem context) || context.RecyclingContext.Sec.IsModelReadOnly)
            {
                e.AllowedEffects = DragDropEffects.None;
                e.Cancel = true;
                return;
            }

            var image = new Image { Width = 20 };
            // Icon is appended to the application pack URI base; without an icon the cue keeps an
            // empty image slot 20 units wide.
            if (!string.IsNullOrEmpty(ar.Icon))
            {
                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.UriSource = new System.Uri("pack://application:,,," + ar.Icon);
                bitmapImage.EndInit();
                image.Source = bitmapImage;
            }

            var stackPanel = new StackPanel { Orientation = Orientation.Horizontal };
            stackPanel.Children.Add(image);
            stackPanel.Children.Add(new TextBlock { Text = ar.Art.art_name, VerticalAlignment = VerticalAlignment.Center });

            var dragCue = new TreeViewDragCue();
            dragCue.Items.Add(stackPanel);
            dragCue.IsDropPossible = true;
            e.DragVisualOffset = e.RelativeStartPoint;
            e.DragVisual = dragCue;
            _currentCue = dragCue;
            e.AllowedEffects = DragDropEffects.All;
        }

        private void OnGiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            // The cue shows a drop as possible exactly when the current target allows any effect,
            // and the cursor stays an arrow throughout.
            if (_currentCue != null) _currentCue.IsDropPossible = e.Effects != DragDropEffects.None;
            e.SetCursor(System.Windows.Input.Cursors.Arrow);
            e.Handled = true;
        }

        /// <summary>
        /// A double click in the tree adds the selected entry at the top of the grid.
        /// </summary>
        private void AddKomponente(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            (DataContext as RecAbnehmerArtikelItem)?.RecyclingContext.DragAndDropGridArtikel(0);
        }
    }
}
