/*
 * Code-behind for the recycling page's article tree. On each DataContext change the tree is handed
 * to the recycling view model. Right-clicks build the context menu from that view model and route
 * clicks back to it, with the clicked article or null. Dragging an article shows a custom cue with
 * its icon and name; the cue is kept in a field so the feedback handler can switch its drop
 * indicator as the pointer moves.
 */
namespace MELVELIX.View;

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.TreeView;
using Telerik.Windows.DragDrop;
using Utilities;
using ViewModel;
using GiveFeedbackEventArgs = Telerik.Windows.DragDrop.GiveFeedbackEventArgs;

/// <summary>
/// Interaktionslogik für RecyclingPage.xaml
/// </summary>
public partial class RecyclingPage {
    /// <summary>
    /// Set by OnDragInit and read by OnGiveFeedback; it is not cleared after a drag, so it holds
    /// the last cue shown.
    /// </summary>
    private TreeViewDragCue? _currentCue;

    public RecyclingPage() {
        InitializeComponent();
        DataContextChanged += ContextChanged;
        DragDropManager.AddDragInitializeHandler(ArtikelTree, OnDragInit);
        DragDropManager.AddGiveFeedbackHandler(ArtikelTree, OnGiveFeedback);
    }

    private void ContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
        if (DataContext is MainWindowViewModel vm) {
            vm.RecyclingContext.ArtikelTree = ArtikelTree;
        }
    }

    private void ArtikelContextMenuOpening(object sender, RadRoutedEventArgs e) {
        BusyIndicator.SetBusy();
        var menu = sender as RadContextMenu;
        if (DataContext is MainWindowViewModel vm && menu != null) {
            // Determine if we right-clicked an article, which will affect menu items
            Artikel? cArt = null;
            // Null when the click hits empty tree space; cArt then stays null and the view model
            // builds the menu for no article.
            var rightClickedElem = menu.GetClickedElement<RadTreeViewItem>();
            if (rightClickedElem != null) {
                ArtikelTree.Focus();
                cArt = rightClickedElem.Item as Artikel;
            }
            menu.ItemsSource = vm.RecyclingContext.GetMenuItems(cArt);
        }
    }

    private void ArtikelContextMenuItemClick(object sender, RadRoutedEventArgs e) {
        var menu = sender as RadContextMenu;
        var vm = DataContext as MainWindowViewModel;
        var menuItem = e.OriginalSource as RadMenuItem;
        if (menuItem != null && menu != null) {
            var menuHolder = menuItem.Header as ContextMenuItem;
            var rightClickedElem = menu.GetClickedElement<RadTreeViewItem>();

            if (menuHolder != null && vm != null) {
                // Possibly stradling null, but we only care whether we clicked on an article
                Artikel? cArt = null;
                if (rightClickedElem != null) cArt = rightClickedElem.Item as Artikel;
                vm.RecyclingContext.MenuClick(menuHolder, cArt);
            }
        }
    }

    private void OnDragInit(object sender, DragInitializeEventArgs e) {
        // The drag takes the tree's selected item, not the item under the pointer; if that is not
        // an Artikel, no cue or effects are set here.
        var item = ArtikelTree.SelectedItem;
        var art = item as Artikel;
        var vm = DataContext as MainWindowViewModel;
        if (art != null) {
            // A read-only model stops the drag before any visual is built; a missing view model
            // counts as writable.
            if (vm?.RecyclingContext.Sec.IsModelReadOnly ?? false) {
                e.AllowedEffects = DragDropEffects.None;
                e.Cancel = true;
                return;
            }

            // The image keeps its 20-pixel width even without a source, so names stay aligned when
            // an article has no icon.
            Image icon = new() { Width = 20 };
            if (!string.IsNullOrEmpty(art.Icon)) {
                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.UriSource = new Uri("pack://application:,,," + art.Icon);
                bitmap.EndInit();
                icon.Source = bitmap;
            }

            var dragSourceName = new TextBlock() { Text = art.Art.art_name, VerticalAlignment = VerticalAlignment.Center };
            var dragSourceBlock = new StackPanel();
            dragSourceBlock.Children.Add(icon);
            dragSourceBlock.Children.Add(dragSourceName);
            dragSourceBlock.Orientation = Orientation.Horizontal;

            var cue = new TreeViewDragCue();
            cue.Items.Add(dragSourceBlock);
            cue.IsDropPossible = true;

            // Using the start point as offset keeps the cue at the same spot relative to the
            // cursor as where the drag began.
            e.DragVisualOffset = e.RelativeStartPoint;
            e.DragVisual = cue;
            _currentCue = cue;
            e.AllowedEffects = DragDropEffects.All;
        }
    }

    private void OnGiveFeedback(object sender, GiveFeedbackEventArgs e) {
        if (_currentCue != null) {
            // The cue shows a drop as possible whenever the current target accepts any effect.
            if (e.Effects != DragDropEffects.None) {
                _currentCue.IsDropPossible = true;
            } else {
                _currentCue.IsDropPossible = false;
            }
        }

        // Use default mouse cursor
        e.SetCursor(Cursors.Arrow);
        // Marking the event handled keeps the drag framework from setting its own cursor over the
        // arrow.
        e.Handled = true;
    }
}
