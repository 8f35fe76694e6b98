/*
 * Connects the Artikel page's WPF and Telerik controls to the ArtikelContext of the
 * MainWindowViewModel. It registers drag-and-drop handlers on the article tree, the article grid
 * and the picture border. Whenever the DataContext changes, it hands the tree and a focus helper
 * to the context. Double clicks, grid deletions, picture buttons and context menu events are
 * forwarded to context methods. A tree drag starts in OnDragInit, which builds the cue; grid
 * handlers then track the target row in _actualRowIndex, tree handlers choose copy or move from
 * _pressedKey, and both drop handlers pass the tree's SelectedItem to the context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
using Telerik.Windows.Documents.Proofing;
using Telerik.Windows.DragDrop;
using DragEventArgs = Telerik.Windows.DragDrop.DragEventArgs;
using GiveFeedbackEventArgs = Telerik.Windows.DragDrop.GiveFeedbackEventArgs;
using QueryContinueDragEventArgs = Telerik.Windows.DragDrop.QueryContinueDragEventArgs;

namespace MELVELIX.View
{
    // Code-behind for the Artikel page as found under "Artikel"
    // The main functionality for the Artikel page is implemented in the ArtikelContext of the view model.
    // User interface interaction which can't be handled by DataBinding are implemented in the code-behind
    public partial class ArtikelPage : Page
    {
        // Used to differentiate between single and double click
        // If double clicked the first click is canceled because it has then no meaning
        bool _doubleClicked;
        /// <summary>
        /// Expansion state of the double-clicked node, captured in OnTreeDoubleClicked and written
        /// back by the Expanded and Collapsed handlers so the double click leaves the node as it
        /// was.
        /// </summary>
        bool _itemExpanded;
        // Represents the UIElement which is displayed in the mouse cursor if a drag and drop is running
        TreeViewDragCue _currentCue;
        // Reflects the actual drop point during a drag and drop operation
        int _actualRowIndex;
        // Used to differentiate between copy and move in TreeView drag and drop
        DragDropKeyStates _pressedKey = DragDropKeyStates.None;

        /// <summary>
        /// Registers each drag-and-drop handler once per page instance; the enter, leave and drop
        /// handlers on grid and tree pass true so they still run when a child control has already
        /// marked the event handled.
        /// </summary>
        public ArtikelPage()
        {
            InitializeComponent();
            // Design mode is sticky across pages: the existing Utils.DesignMode value is OR-ed in,
            // so once true it stays true.
            Utils.DesignMode = System.ComponentModel.DesignerProperties.GetIsInDesignMode(this) ||
                               Utils.DesignMode;
            DragDropManager.AddDragInitializeHandler(ArtikelTree, OnDragInit);
            DragDropManager.AddGiveFeedbackHandler(ArtikelTree, OnGiveFeedback);
            DragDropManager.AddQueryContinueDragHandler(ArtikelTree, ContinueDragHandler);
            DragDropManager.AddDragEnterHandler(ArtikelGrid, DragEnterHandler, true);
            DragDropManager.AddDragLeaveHandler(ArtikelGrid, DragLeaveHandler, true);
            DragDropManager.AddDropHandler(ArtikelGrid, DragDropHandler, true);
            DragDropManager.AddDragEnterHandler(ArtikelTree, TreeDragEnterHandler, true);
            DragDropManager.AddDragLeaveHandler(ArtikelTree, TreeDragLeaveHandler, true);
            DragDropManager.AddDropHandler(ArtikelTree, TreeDragDropHandler, true);
            DragDropManager.AddDragInitializeHandler(PictureBorder, PBDragInitialize);
            DragDropManager.AddGiveFeedbackHandler(PictureBorder, PBGiveFeedback);
            DragDropManager.AddDropHandler(PictureBorder, PBDrop);
            DataContextChanged += ArtikelPageDataContextChanged;

            // When Utils.GetDic returns a dictionary it is added to the rich text box's spell
            // checker for the de-CH culture; when it returns null, spell checking in that box is
            // switched off instead.
            var radDictionary = MELVELIX.Utilities.Utils.GetDic();

            if (radDictionary != null)
            {
                // AddDictionary is a member of DocumentSpellChecker, so the box's SpellChecker
                // property is cast to that type first.
                var documentSpellChecker = (DocumentSpellChecker)RTFBox.SpellChecker;
                documentSpellChecker.AddDictionary(radDictionary, new System.Globalization.CultureInfo("de-CH"));
            }
            else
            {
                RTFBox.IsSpellCheckingEnabled = false;
            }
        }

        void AvoidBackspace(object sender, KeyEventArgs e)
        {
            //Prevent the Back/Backspace key from bubbling up to top level menu items when adding text to a new Artikel

            if (e.Key == Key.Back)
                e.Handled = true;
        }

        /// <summary>
        /// Accepts files dropped onto the picture border; only the first path in the drop list goes
        /// to LoadNewPicture, so dropping three images loads just the first. The event is marked
        /// handled in every case, also when the data holds no file list.
        /// </summary>
        private void PBDrop(object sender, DragEventArgs e)
        {
            var vm = DataContext as MainWindowViewModel;
            var dataObject = e.Data as DataObject;
            if (vm != null && dataObject != null && dataObject.ContainsFileDropList())
            {
                var fileList = dataObject.GetFileDropList();
                if (fileList.Count > 0)
                    vm.ArtikelContext.LoadNewPicture(fileList[0]);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Keeps the arrow cursor while dragging from the picture border instead of the default
        /// drag-effect cursors.
        /// </summary>
        private void PBGiveFeedback(object sender, GiveFeedbackEventArgs args)
        {
            args.SetCursor(Cursors.Arrow);
            args.Handled = true;
        }

        /// <summary>
        /// Starts a drag from the picture border with the DataContext of the element under the
        /// mouse stored under the key DragData, allowing every drop effect.
        /// </summary>
        private void PBDragInitialize(object sender, DragInitializeEventArgs args)
        {
            args.AllowedEffects = DragDropEffects.All;
            var dragArticle = DragDropPayloadManager.GeneratePayload(null);
            dragArticle.SetData("DragData", ((FrameworkElement)args.OriginalSource).DataContext);
            args.Data = dragArticle;
        }

        /// <summary>
        /// Builds a new focus helper on each DataContext change: ArtikelName is the control to
        /// focus, and EKP and Zuschlag are passed to SetComitControls. The context also receives
        /// the ArtikelTree control itself. Nothing is passed when the new DataContext is not a
        /// MainWindowViewModel or has no ArtikelContext.
        /// </summary>
        private void ArtikelPageDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var textboxFunctions = new TextboxFunctions();
            textboxFunctions.SetFocusableControl(ArtikelName);
            textboxFunctions.SetComitControls(new List<Control> { EKP, Zuschlag });

            var vm = DataContext as MainWindowViewModel;
            if (vm != null && vm.ArtikelContext != null)
            {
                vm.ArtikelContext.SetFocusFunction(textboxFunctions);
                vm.ArtikelContext.ArtikelTree = ArtikelTree;
            }
        }

        // Drag and Drop (*) in the Artikel tree is implemented running a Copy or Drag-And-Drop operation:
        // If the [CTRL]-key is pressed while the drop operation is running then a Copy operation is performed.
        // Otherwise it is moved.
        private void ContinueDragHandler(object sender, QueryContinueDragEventArgs e)
        {
            // Raised repeatedly during the drag, so the key state seen at the last query before
            // the drop decides between copy and move in TreeDragDropHandler; the comparison is for
            // equality with ControlKey alone.
            if (e.KeyStates == DragDropKeyStates.ControlKey)
            {
                _pressedKey = DragDropKeyStates.ControlKey;
            }
            else
            {
                _pressedKey = DragDropKeyStates.None;
            }
        }

        /// <summary>
        /// Opens RTFFullEditor as a modal dialog owned by this page's window and sharing its
        /// DataContext, after storing the current article in RTFBusinessObject for the editor. A
        /// read-only model returns before the busy indicator is set.
        /// </summary>
        private void RTFBoxMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var vm = DataContext as MainWindowViewModel;
            if (vm != null && vm.ArtikelContext.Sec.IsModelReadOnly) return;
            BusyIndicator.SetBusy();
            if (vm != null)
            {
                vm.RTFBusinessObject = vm.ArtikelContext.ActualArtikel;
                var rp = new RTFFullEditor
                {
                    DataContext = DataContext,
                    Owner = Window.GetWindow(this)
                };
                rp.ShowDialog();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Loads the double-clicked node's Artikel into the context and records both that a double
        /// click happened and the node's IsExpanded value at that moment. If the node's item is not
        /// an Artikel, LoadArtikel receives null.
        /// </summary>
        private void OnTreeDoubleClicked(object sender, RadRoutedEventArgs e)
        {
            if (DataContext != null)
            {
                var vm = DataContext as MainWindowViewModel;
                if (vm != null && vm.ArtikelContext != null)
                {
                    var clickedItem = e.OriginalSource as RadTreeViewItem;
                    if (clickedItem != null && clickedItem.Item != null)
                    {
                        var actual = clickedItem.Item as Artikel;
                        vm.ArtikelContext.LoadArtikel(actual);
                        _doubleClicked = true;
                        _itemExpanded = clickedItem.IsExpanded;
                    }
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Right after a double click, the node's IsExpanded is set back to the value captured in
        /// OnTreeDoubleClicked; the flag is cleared in every case, so only the first expand or
        /// collapse after a double click is affected.
        /// </summary>
        private void ArtikelTree_Collapsed(object sender, RadRoutedEventArgs e)
        {
            var treeViewItem = e.OriginalSource as RadTreeViewItem;
            if (treeViewItem != null && _doubleClicked)
            {
                treeViewItem.IsExpanded = _itemExpanded;
            }
            _doubleClicked = false;
        }

        /// <summary>
        /// Same restore as in ArtikelTree_Collapsed, for the case where the double click expanded
        /// the node.
        /// </summary>
        private void ArtikelTree_Expanded(object sender, RadRoutedEventArgs e)
        {
            var treeViewItem = e.OriginalSource as RadTreeViewItem;
            if (treeViewItem != null && _doubleClicked)
            {
                treeViewItem.IsExpanded = _itemExpanded;
            }
            _doubleClicked = false;
        }

        /// <summary>
        /// Only a click with ClickCount 2 opens ImageWindow modally showing the clicked image's
        /// source; the busy indicator is set before the sender is checked to be an Image.
        /// </summary>
        private void DoubleClickOnImage(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                BusyIndicator.SetBusy();
                var image = sender as Image;
                if (image != null)
                {
                    var wnd = new ImageWindow {Image = {Source = image.Source}};
                    wnd.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Allows a tree drag only for a selected Artikel that the context accepts through
        /// CanDragAndDrop and only when the model is not read-only; otherwise the drag is
        /// cancelled. When the selection is not an Artikel, neither branch runs and the event keeps
        /// its defaults.
        /// </summary>
        private void OnDragInit(object sender, DragInitializeEventArgs e)
        {
            object item = ArtikelTree.SelectedItem;
            Artikel actualArtikel = item as Artikel;
            // The drop position starts at the last grid row until DragEnterHandler finds the row
            // under the cursor; with 5 rows this is index 4.
            _actualRowIndex = ArtikelGrid.Items.Count - 1;
            MainWindowViewModel viewModel =
            DataContext as MainWindowViewModel;
            bool canDrag = viewModel != null && viewModel.ArtikelContext != null && viewModel.ArtikelContext.CanDragAndDrop(actualArtikel);
            if (actualArtikel != null)
            {
                if (!canDrag || viewModel.ArtikelContext.Sec.IsModelReadOnly)
                {
                    e.AllowedEffects = DragDropEffects.None;
                    e.Cancel = true;
                }
                else
                {
                    var img = new Image
                    {
                        Width = 20
                    };

                    if (!string.IsNullOrEmpty(actualArtikel.Icon))
                    {
                        var bmpi = new BitmapImage();
                        bmpi.BeginInit();
                        // Icon holds a path inside the application's resources, so it is prefixed
                        // with the pack URI of the application assembly.
                        bmpi.UriSource =new Uri("pack://application:,,,"+ actualArtikel.Icon);
                        bmpi.EndInit();
                        img.Source = bmpi;
                    }

                    var stackPanel = new StackPanel();
                    stackPanel.Children.Add(img);
                    stackPanel.Children.Add(new TextBlock
                    {
                        Text = actualArtikel.Art.art_name,
                        VerticalAlignment = VerticalAlignment.Center
                    });
                    stackPanel.Orientation = Orientation.Horizontal;
                    TreeViewDragCue tvdc = new TreeViewDragCue();
                    tvdc.Items.Add(stackPanel);
                    tvdc.IsDropPossible = true;
                    // Offsetting the visual by the start point keeps the cue at the same position
                    // relative to the cursor as where the drag began.
                    e.DragVisualOffset = e.RelativeStartPoint;
                    e.DragVisual = tvdc;
                    // Kept so OnGiveFeedback can switch this cue between drop possible and not
                    // possible as the effect changes.
                    _currentCue = tvdc;
                    e.AllowedEffects = DragDropEffects.All;
                }
            }
        }

        /// <summary>
        /// Any effect other than None shows the cue as droppable; the cursor stays the arrow
        /// whether or not a cue exists.
        /// </summary>
        private void OnGiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            if (_currentCue != null)
            {
                if (e.Effects != DragDropEffects.None)
                {
                    _currentCue.IsDropPossible = true;
                }
                else
                {
                    _currentCue.IsDropPossible = false;
                }
            }
            e.SetCursor(Cursors.Arrow);
            e.Handled = true;
        }

        /// <summary>
        /// On entering the grid the drop index falls back to the last row. When the cursor is over
        /// a row, that row is briefly selected so its index can be read through SelectedItem, then
        /// deselected and shown in the MouseOver state; over the third row the index becomes 2.
        /// </summary>
        private void DragEnterHandler(object sender, DragEventArgs e)
        {
            _actualRowIndex = ArtikelGrid.Items.Count - 1;
            GridViewRow gridRow = null;
            e.Effects = DragDropEffects.All;
            FrameworkElement source = e.OriginalSource as FrameworkElement;
            if (source != null)
            {
                gridRow = TreeHelper.FindParent<GridViewRow>(source);
            }
            if(gridRow != null)
            {
                gridRow.IsSelected = true;
                _actualRowIndex = ArtikelGrid.Items.IndexOf(ArtikelGrid.SelectedItem);
                gridRow.IsSelected = false;
                VisualStateManager.GoToState(gridRow, "MouseOver", true);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Leaving a row restores its Normal state and sets the index to -1 until the next
        /// DragEnterHandler call over a row sets it again.
        /// </summary>
        private void DragLeaveHandler(object sender, DragEventArgs e)
        {
            FrameworkElement source = e.OriginalSource as FrameworkElement;
            if (source != null)
            {
                GridViewRow gridRow = TreeHelper.FindParent<GridViewRow>(source);
                if (gridRow != null)
                {
                    VisualStateManager.GoToState(gridRow, "Normal", true);
                    _actualRowIndex = -1;
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// A drop outside any row sets the index to the item count, one past the last row, so with
        /// 5 rows the context receives 5; a drop on a row keeps the index found on entering it. The
        /// dragged object passed on is the tree's SelectedItem, not the drag payload.
        /// </summary>
        private void DragDropHandler(object sender, DragEventArgs e)
        {
            GridViewRow gridRow = TreeHelper.FindParent<GridViewRow>(e.OriginalSource as FrameworkElement);
            if (gridRow != null)
            {
                VisualStateManager.GoToState(gridRow, "Normal", true);
            }
            else
            {
                _actualRowIndex = ArtikelGrid.Items.Count;
            }

            if (DataContext != null)
            {
                var vm = DataContext as MainWindowViewModel;
                if (vm != null && vm.ArtikelContext != null)
                {
                    vm.ArtikelContext.DragAndDropGridArtikel(ArtikelTree.SelectedItem, _actualRowIndex);
                }
            }
        }

        /// <summary>
        /// Highlights the tree node under the cursor with the MouseOver visual state; the leave and
        /// drop handlers set it back to Normal.
        /// </summary>
        private void TreeDragEnterHandler(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.All;
            FrameworkElement source = e.OriginalSource as FrameworkElement;
            if (source != null)
            {
                RadTreeViewItem treeViewItem = TreeHelper.FindParent<RadTreeViewItem>(source);
                if (treeViewItem != null)
                {
                    VisualStateManager.GoToState(treeViewItem, "MouseOver", true);
                }
            }
            e.Handled = true;
        }

        private void TreeDragLeaveHandler(object sender, DragEventArgs e)
        {
            FrameworkElement source = e.OriginalSource as FrameworkElement;
            if (source != null)
            {
                RadTreeViewItem treeViewItem = TreeHelper.FindParent<RadTreeViewItem>(source);
                if (treeViewItem != null)
                {
                    VisualStateManager.GoToState(treeViewItem, "Normal", true);
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// The drop target is the node under the cursor, or null when dropped outside any node.
        /// Ctrl recorded by ContinueDragHandler selects a copy, anything else a move, in both cases
        /// with the tree's SelectedItem as source.
        /// </summary>
        private void TreeDragDropHandler(object sender, DragEventArgs e)
        {
            RadTreeViewItem treeViewItem = TreeHelper.FindParent<RadTreeViewItem>(e.OriginalSource as FrameworkElement);
            if (treeViewItem != null)
            {
                VisualStateManager.GoToState(treeViewItem, "Normal", true);
            }

            if (DataContext != null)
            {
                var vm = DataContext as MainWindowViewModel;
                if (vm != null && vm.ArtikelContext != null)
                {
                    object dropItem = treeViewItem != null ? treeViewItem.Item : null;
                    if (_pressedKey == DragDropKeyStates.ControlKey)
                    {
                        vm.ArtikelContext.DragAndDropCopyTreeArtikel(ArtikelTree.SelectedItem, dropItem);
                    }
                    else
                    {
                        vm.ArtikelContext.DragAndDropMoveTreeArtikel(ArtikelTree.SelectedItem, dropItem);
                    }
                }
            }
        }

        /// <summary>
        /// The grid's own delete is cancelled so rows are removed only through
        /// DeleteArtikelFromList in the context.
        /// </summary>
        private void ArtikelGridDeleting(object sender, GridViewDeletingEventArgs e)
        {
            e.Cancel = true;
            var vm = DataContext as MainWindowViewModel;
            if (vm != null && vm.ArtikelContext != null && e.Items != null)
            {
                vm.ArtikelContext.DeleteArtikelFromList(e.Items);
            }           
        }

        // Event handler which catches the MouseDown event in case the command 
        // can't be handled through data binding
        private void AddImage(object sender, MouseButtonEventArgs e)
        {
            // Picture creation is delegated to NewPictureExecute; marking the event handled stops
            // the mouse-down from travelling further up.
            var vm = DataContext as MainWindowViewModel;
            if (vm != null && vm.ArtikelContext != null)
            {
                vm.ArtikelContext.NewPictureExecute();
            }
            e.Handled = true;
        }

        private void DeleteImage(object sender, MouseButtonEventArgs e)
        {
            // Same pattern as AddImage, delegating removal of the picture to DeletePictureExecute.
            var vm = DataContext as MainWindowViewModel;
            if (vm != null && vm.ArtikelContext != null)
            {
                vm.ArtikelContext.DeletePictureExecute();
            }
            e.Handled = true;
        }


        /// <summary>
        /// Lets a RadContextMenu be set as XAML content through ContentProperty and raises
        /// PropertyChanged when it is replaced, so bindings to ContextMenu pick up the new menu.
        /// </summary>
        [System.Windows.Markup.ContentProperty("ContextMenu")]
        public class RadContextMenuXamlHolder : System.ComponentModel.INotifyPropertyChanged
        {
            private RadContextMenu contextMenu;
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

            public RadContextMenu ContextMenu {
                get {
                    return this.contextMenu;
                }
                set {
                    this.contextMenu = value;
                    this.RaisePropertyChanged("ContextMenu");
                }
            }
            private void RaisePropertyChanged(string propertyName) {

                if(null != this.PropertyChanged)
                {
                    this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                }
            }
        }
        /// <summary>
        /// Builds the items anew on each opening: the Artikel of the clicked tree node, or null
        /// when the menu was opened elsewhere, goes to GetContextMenuItems. The tree receives focus
        /// only when a node was clicked.
        /// </summary>
        private void ArtikelContextMenuOpening(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            var menu = sender as RadContextMenu;
            var vm = DataContext as MainWindowViewModel;
            if (vm != null && vm.ArtikelContext != null && menu != null)
            {
                Artikel currentArtikel = null;
                var currentItem = menu.GetClickedElement<RadTreeViewItem>();
                if (currentItem != null)
                {
                    ArtikelTree.Focus();
                    currentArtikel = currentItem.Item as Artikel;
                }
                menu.ItemsSource = vm.ArtikelContext.GetContextMenuItems(currentArtikel);
            }

        }

        /// <summary>
        /// The clicked item's Header is cast to ContextMenuItem and passed to MenuItemClick with
        /// the Artikel of the node the menu was opened on, or null when there is none.
        /// </summary>
        private void ArtikelContextMenuItemClick(object sender, RadRoutedEventArgs e)
        {
            var menu = sender as RadContextMenu;
            var vm = DataContext as MainWindowViewModel;
            var menuItem = e.OriginalSource as RadMenuItem;
            if (menuItem != null && menu != null)
            {
                var ctxMenuItem = menuItem.Header as ContextMenuItem;
                var currentItem = menu.GetClickedElement<RadTreeViewItem>();
                if (ctxMenuItem != null && vm != null && vm.ArtikelContext != null)
                {
                    Artikel currentArtikel = null;
                    if (currentItem != null && currentItem.Item != null)
                    {
                        currentArtikel = currentItem.Item as Artikel;
                    }
                    vm.ArtikelContext.MenuItemClick(ctxMenuItem, currentArtikel);
                }
            }
        }
    }
}
