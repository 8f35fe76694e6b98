/*
 * Code-behind for a WPF window that shows an article tree (ArtikelTree), a grid (ArtikelGrid), a
 * picture area and an RTF box, and passes user actions to the ArtikelViewModel held in
 * DataContext. Clicks on the tree either set Utils.SelectedArtikel or load the article into the
 * detail view. A double click's effect on expansion is undone by the Expanded and Collapsed
 * handlers through two shared flags. Drags start from the tree: a drop on the grid inserts at a
 * row index tracked during drag enter and leave, while a drop on the tree moves or copies
 * depending on the Ctrl state captured during the drag, or takes in an article from the project
 * window. Files dropped on the picture border load a new picture, the system menu is removed once
 * the window loads, and closing is cancelled unless Utils.isClosing is set.
 */
using Telerik.Windows.Controls.GridView;
using System.Windows.Input;
using System.Windows;
using MELVELIX.ViewModel;
using MELVELIX.Utilities;
using Telerik.Windows.DragDrop;
using Telerik.Windows.Controls.TreeView;
using Telerik.Windows;
using Telerik.Windows.Controls;
using System.Windows.Interop;
using System;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using DragEventArgs = Telerik.Windows.DragDrop.DragEventArgs;
using GiveFeedbackEventArgs = Telerik.Windows.DragDrop.GiveFeedbackEventArgs;
using QueryContinueDragEventArgs = Telerik.Windows.DragDrop.QueryContinueDragEventArgs;

namespace MELVELIX.View
{
    public partial class ArtikelWindow : Window
    {
        /// <summary>
        /// Set by a tree double click so that the next Expanded or Collapsed event restores the
        /// state saved in _itemExpanded. Whichever of those events comes first clears it, so only
        /// one expansion change is undone.
        /// </summary>
        private bool _doubleClicked = false;
        private bool _itemExpanded = false;
        /// <summary>
        /// Insert index for a tree-to-grid drop. It is set to the last item's index at drag start
        /// and on drag enter, to the hovered row's index when over a row, to -1 on leaving a row,
        /// and to Items.Count when the drop lands outside any row.
        /// </summary>
        private int _actualRowIndex = 0;
        /// <summary>
        /// Ctrl state sampled by ContinueDragHandler while dragging; TreeDragDropHandler copies
        /// when it is ControlKey and moves otherwise.
        /// </summary>
        private System.Windows.DragDropKeyStates _pressedKey = System.Windows.DragDropKeyStates.None;
        /// <summary>
        /// Drag visual built in OnDragInit, whose drop-possible look OnGiveFeedback switches while
        /// the drag runs.
        /// </summary>
        private TreeViewDragCue _currentCue;

        /// <summary>
        /// Win32 window-style read and write, used only in ToolWindow_Loaded.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// GWL_STYLE selects the window's style value; WS_SYSMENU is the system menu bit, which
        /// also carries the title bar's close button.
        /// </summary>
        private const int GWL_STYLE = -16;
        private const int WS_SYSMENU = 0x80000;

        public ArtikelWindow()
        {
            InitializeComponent();

            // Once any window has set DesignMode to true it stays true; this window's own
            // design-time check can only switch it on.
            Utils.DesignMode = System.ComponentModel.DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;

            // The tree is both drag source and drop target, the grid only a drop target. Passing
            // true for handledEventsToo makes these handlers run even when inner controls have
            // already handled the event.
            DragDropManager.AddDragInitializeHandler(ArtikelTree, OnDragInit);
            DragDropManager.AddGiveFeedbackHandler(ArtikelTree, OnGiveFeedback);
            DragDropManager.AddQueryContinueDragHandler(ArtikelTree, ContinueDragHandler);
            DragDropManager.AddDragEnterHandler(ArtikelGrid, DragEnterHandler, true);
            DragDropManager.AddDragLeaveHandler(ArtikelGrid, DragLeaveHandler, true);
            DragDropManager.AddDropHandler(ArtikelGrid, DragDropHandler, true);
            DragDropManager.AddDragEnterHandler(ArtikelTree, TreeDragEnterHandler, true);
            DragDropManager.AddDragLeaveHandler(ArtikelTree, TreeDragLeaveHandler, true);
            DragDropManager.AddDropHandler(ArtikelTree, TreeDragDropHandler, true);

            // The picture border is a drag source and also accepts dropped files in PBDrop.
            DragDropManager.AddDragInitializeHandler(PictureBorder, PBDragInitialize);
            DragDropManager.AddGiveFeedbackHandler(PictureBorder, PBGiveFeedback);
            DragDropManager.AddDropHandler(PictureBorder, PBDrop);

            this.DataContextChanged += ArtikelWindowDataContextChanged;

            // Run once at once, so that a DataContext already present before the handler was
            // attached also gets the focus helper and tree reference; the handler ignores its
            // arguments.
            ArtikelWindowDataContextChanged(null, new DependencyPropertyChangedEventArgs());

            Loaded += ToolWindow_Loaded;

            // Spell checking uses a Swiss German dictionary when Utils supplies one and is
            // switched off otherwise.
            var dic = Utils.GetDic();
            if (dic != null)
            {
                RTFBox.SpellChecker.AddDictionary(dic, new System.Globalization.CultureInfo("de-CH"));
            }
            else
            {
                RTFBox.IsSpellCheckingEnabled = false;
            }
        }

        ~ArtikelWindow()
        {
            this.DataContextChanged -= ArtikelWindowDataContextChanged;
        }

        /// <summary>
        /// Marks Backspace as handled, so the control that wires this key handler never acts on
        /// that key.
        /// </summary>
        private void AvoidBackspace(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Back)
                e.Handled = true;
        }

        private void ToolWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The window handle only exists once the window is loaded. ANDing with ~WS_SYSMENU
            // clears just that bit and keeps every other style bit.
            var hwnd = new WindowInteropHelper(this).Handle;
            SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_SYSMENU);
        }

        private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing is cancelled, and the window stays open, unless the app-wide Utils.isClosing
            // flag has been set.
            if (!Utils.isClosing)
            {
                e.Cancel = true;
            }
        }


        //Tree Einfachklick
        private void OnTreeSingleClicked(object sender, RadRoutedEventArgs e)
        {
            // A single click only records the clicked article; it becomes null when the item is
            // not an Artikel. The event is marked handled either way.
            RadTreeViewItem item = e.OriginalSource as RadTreeViewItem;
            if (item != null && item.Item != null)
            {
                Artikel art = item.Item as Artikel;
                Utils.SelectedArtikel = art;
            }
            e.Handled = true;
        }

        //Tree Doppelklick
        private void OnTreeDoubleClicked(object sender, RadRoutedEventArgs e)
        {
            // A double click loads the article into the detail view and shows it with its image
            // enabled. It also records the item's expansion state so the expansion change caused
            // by the same double click can be undone.
            if (DataContext != null) 
            {
                var artikelvm = DataContext as ArtikelViewModel;
                if (artikelvm != null)
                {
                    RadTreeViewItem item = e.OriginalSource as RadTreeViewItem;
                    if (item != null && item.Item != null)
                    {
                        Artikel art = item.Item as Artikel;
                        artikelvm.LoadArtikel(art);
                        _doubleClicked = true;
                        _itemExpanded = item.IsExpanded;
                        artikelvm.DetailWindowImageEnable = true;
                        artikelvm.DetailWindowVisibility = Visibility.Visible;
                    }
                }
            }
            e.Handled = true;
        }

        private void ArtikelTree_Collapsed(object sender, RadRoutedEventArgs e)
        {
            // After a double click this restores the expansion state recorded by
            // OnTreeDoubleClicked; the flag is cleared in every case.
            RadTreeViewItem item = e.OriginalSource as RadTreeViewItem;
            if (item != null && _doubleClicked)
            {
                item.IsExpanded = _itemExpanded;
            }
            _doubleClicked = false;
        }

        private void ArtikelTree_Expanded(object sender, RadRoutedEventArgs e)
        {
            // Same restoring step as ArtikelTree_Collapsed, for an item being expanded.
            RadTreeViewItem item = e.OriginalSource as RadTreeViewItem;
            if (item != null && _doubleClicked)
            {
                item.IsExpanded = _itemExpanded;
            }
            _doubleClicked = false;
        }

        //Artikel löschen (Grid, Context Menu)
        private void ArtikelGridDeleting(object sender, GridViewDeletingEventArgs e)
        {
            // The grid's own delete is always cancelled; the view model removes the components
            // after asking.
            e.Cancel = true;

            // The selected grid items go to the view model as one list.
            var vm = DataContext as ArtikelViewModel;
            if (vm != null && e.Items != null)
            {
                vm.DeleteArtikelFromList(e.Items);
            }
        }

        //Set ItemSource für das Context Menu
        private void ArtikelContextMenuOpening(object sender, RadRoutedEventArgs e)
        {
            // The busy indicator is set before the items are built. A right click on a tree item
            // first selects and focuses that item so the selection matches the menu's target; with
            // no tree item under the click the view model gets a null article.
            BusyIndicator.SetBusy();
            RadContextMenu m = sender as RadContextMenu;
            ArtikelViewModel vm = DataContext as ArtikelViewModel;

            if (vm != null && m != null)
            {
                Artikel Gridart = null;
                RadTreeViewItem t = m.GetClickedElement<RadTreeViewItem>();
                if (t != null)
                {
                    ArtikelTree.SelectedItem = t.Item;
                    ArtikelTree.Focus();
                    Gridart = t.Item as Artikel;
                }
                m.ItemsSource = vm.GetContextMenuItems(Gridart);
            }
        }

        //MenuItem Click Ereignis für das Context Menu
        private void ArtikelContextMenuItemClick(object sender, RadRoutedEventArgs e)
        {
            // The clicked menu item's header is the view model's ContextMenuItem. The tree item
            // under the original click is looked up again, so the target article is null when the
            // menu was opened outside an item.
            RadContextMenu m = sender as RadContextMenu;
            ArtikelViewModel vm = DataContext as ArtikelViewModel;

            RadMenuItem mi = e.OriginalSource as RadMenuItem;

            if (mi != null && m != null)
            {
                ContextMenuItem vmi = mi.Header as ContextMenuItem;
                RadTreeViewItem t = m.GetClickedElement<RadTreeViewItem>();

                if (vmi != null && vm != null)
                {
                    Artikel Gridart = null;
                    if(t != null && t.Item != null) Gridart = t.Item as Artikel;
                    vm.MenuItemClick(vmi, Gridart);
                }
            }
        }

        //Aktuelles Bild in größerer Ansicht laden
        private void DoubleClickOnImage(object sender, MouseButtonEventArgs e)
        {
            // Only the second click of a double click opens a modal ImageWindow showing the same
            // image source.
            if (e.ClickCount == 2)
            {
                Utilities.BusyIndicator.SetBusy();
                var image = sender as System.Windows.Controls.Image;
                if (image != null)
                {
                    ImageWindow win = new ImageWindow()
                    {
                        Image =
                    {
                        Source = image.Source
                    }
                    };
                    win.ShowDialog();
                }
            }
        }

        //neues Bild für den aktuellen Artikel zuweisen
        private void AddImage(object sender, MouseButtonEventArgs e)
        {
            // Picture selection is left to the view model; the event is marked handled even
            // without a view model.
            var vm = this.DataContext as ArtikelViewModel;
            if (vm != null)
            {
                vm.NewPictureExecute();
            }
            e.Handled = true;
        }

        //Artikel-Bild löschen 
        private void DeleteImage(object sender, MouseButtonEventArgs e)
        {
            // Picture removal is left to the view model; the event is marked handled in any case.
            var vm = this.DataContext as ArtikelViewModel;
            if (vm != null)
            {
                vm.DeletePictureExecute();
            }
            e.Handled = true;
        }

        //RTF Box bei Doppelklick öffnen
        private void RTFBoxMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A read-only model opens no editor. Otherwise the current article becomes the RTF
            // target before a modal RTFFullEditor opens on the same DataContext, owned by this
            // window.
            var vmTest = DataContext as ArtikelViewModel;
            if (vmTest != null && vmTest.Sec.IsModelReadOnly) return;

            Utilities.BusyIndicator.SetBusy();
            var vm = this.DataContext as ArtikelViewModel;
            if (vm != null)
            {
                vm.RTFBusinessObject = vm.ActualArtikel;

                RTFFullEditor win = new RTFFullEditor()
                {
                    DataContext = this.DataContext,
                    Owner = Window.GetWindow(this)
                };
                win.ShowDialog();
                e.Handled = true;
            }
        }

        //Tree DragDrop
        private void OnDragInit(object sender, DragInitializeEventArgs e)
        {
            // Records the dragged article and that the drag comes from this window, so the drop
            // handlers can tell the source. The grid index starts at the last item, so that is
            // where it goes if no row is entered.
            object selectedItem = ArtikelTree.SelectedItem;
            Artikel art = selectedItem as Artikel;
            Utils.SelectedArtikel = art;
            Utils.DragDropSource = Utils.DragDropSourceWindow.ArtikelWindow;
            _actualRowIndex = ArtikelGrid.Items.Count - 1;

            ArtikelViewModel vm = DataContext as ArtikelViewModel;
            // Without a view model dragging counts as not allowed.
            Boolean cDandD = vm != null && vm.CanDragAndDrop(art);

            if (art != null)
            {
                if (!cDandD)
                {
                    // A disallowed article cancels the drag and permits no effects.
                    e.AllowedEffects = System.Windows.DragDropEffects.None;
                    e.Cancel = true;
                }
                else
                {
                    // The cue shows a 20-pixel-wide icon, loaded from the article's Icon path as a
                    // pack URI application resource when one is set, next to the article name.
                    System.Windows.Controls.Image img = new System.Windows.Controls.Image();
                    img.Width = 20;

                    if (!String.IsNullOrEmpty(art.Icon))
                    {
                        BitmapImage iconUri = new BitmapImage();
                        iconUri.BeginInit();
                        iconUri.UriSource = new Uri("pack://application:,,," + art.Icon);
                        iconUri.EndInit();
                        img.Source = iconUri;
                    }

                    StackPanel sp = new StackPanel();
                    sp.Children.Add(img);
                    sp.Children.Add(new TextBlock() { Text = art.Art.art_name, VerticalAlignment = VerticalAlignment.Center });
                    sp.Orientation = Orientation.Horizontal;
                    TreeViewDragCue cue = new TreeViewDragCue();
                    cue.Items.Add(sp);

                    cue.IsDropPossible = true;
                    // Using the start point as offset keeps the cue at the same place relative to
                    // the cursor as where the drag began.
                    e.DragVisualOffset = e.RelativeStartPoint;
                    e.DragVisual = cue;
                    _currentCue = cue;
                    e.AllowedEffects = System.Windows.DragDropEffects.All;
                }
            }
        }

        //Hier kann man prüfen, ob die Control-Taste gedrückt ist (Kopieren oder Ausschneiden)
        private void ContinueDragHandler(object sender, QueryContinueDragEventArgs e)
        {
            // Only a KeyStates value exactly equal to ControlKey counts as Ctrl; any other
            // combination resets the state to None.
            if (e.KeyStates == System.Windows.DragDropKeyStates.ControlKey)
            {
                _pressedKey = System.Windows.DragDropKeyStates.ControlKey;
            }
            else
            {
                _pressedKey = System.Windows.DragDropKeyStates.None;
            }
        }

        private void OnGiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            // The cue looks droppable whenever the current target allows any effect. The cursor
            // always stays an arrow.
            if (_currentCue != null)
            {
                if (e.Effects != System.Windows.DragDropEffects.None)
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

        private void DragEnterHandler(object sender, DragEventArgs e)
        {
            // The index is reset to the last item first, so entering the grid away from any row
            // targets the end.
            _actualRowIndex = ArtikelGrid.Items.Count-1;
            GridViewRow Row = null;
            e.Effects = System.Windows.DragDropEffects.All;
            FrameworkElement fe = e.OriginalSource as FrameworkElement;
            if (fe != null)
            {
                Row = TreeHelper.FindParent<GridViewRow>(fe);
            }
            if (Row != null)
            {
                // The row is selected for a moment only to read its index through SelectedItem,
                // then deselected and shown as hovered. For example, entering the third row gives
                // index 2.
                Row.IsSelected = true;
                _actualRowIndex = ArtikelGrid.Items.IndexOf(ArtikelGrid.SelectedItem);
                Row.IsSelected = false;
                VisualStateManager.GoToState(Row, "MouseOver", true);
            }

            e.Handled = true;
        }

        private void DragLeaveHandler(object sender, DragEventArgs e)
        {
            FrameworkElement fe = e.OriginalSource as FrameworkElement;
            if (fe != null)
            {
                GridViewRow Row = TreeHelper.FindParent<GridViewRow>(fe);
                if (Row != null)
                {
                    // Leaving a row drops its hover look and sets the index to -1.
                    VisualStateManager.GoToState(Row, "Normal", true);
                    _actualRowIndex = -1;
                }
            }
            e.Handled = true;
        }

        private void DragDropHandler(object sender, DragEventArgs e)
        {
            GridViewRow Row;

            // A missing or read-only view model ends the drop; drags that came from the project
            // window are ignored here.
            if (this.DataContext != null)
            {
                var vmTest = this.DataContext as ArtikelViewModel;
                if (vmTest == null || vmTest.Sec.IsModelReadOnly) return;
            }

            if (Utils.DragDropSource == Utils.DragDropSourceWindow.ProjektWindow) return;

            // A drop outside any row appends: with 5 items the index becomes 5.
            Row = TreeHelper.FindParent<GridViewRow>(e.OriginalSource as FrameworkElement);
            if (Row != null)
            {
                VisualStateManager.GoToState(Row, "Normal", true);
            }
            else
            {
                _actualRowIndex = ArtikelGrid.Items.Count;
            }

            if (this.DataContext != null)
            {
                var vm = this.DataContext as ArtikelViewModel;
                if (vm != null)
                {
                    // The view model inserts the selected tree item at the tracked index.
                    vm.DragAndDropGridArtikel(ArtikelTree.SelectedItem, _actualRowIndex);
                }
            }
        }

        private void TreeDragEnterHandler(object sender, DragEventArgs e)
        {
            // Tree drag enter and leave only switch the hover look of the item under the pointer.
            e.Effects = System.Windows.DragDropEffects.All;
            FrameworkElement fe = e.OriginalSource as FrameworkElement;
            if (fe != null)
            {
                RadTreeViewItem Row = TreeHelper.FindParent<RadTreeViewItem>(fe);
                if (Row != null)
                {
                    VisualStateManager.GoToState(Row, "MouseOver", true);
                }
            }

            e.Handled = true;
        }

        private void TreeDragLeaveHandler(object sender, DragEventArgs e)
        {
            FrameworkElement fe = e.OriginalSource as FrameworkElement;
            if (fe != null)
            {
                RadTreeViewItem Row = TreeHelper.FindParent<RadTreeViewItem>(fe);
                if (Row != null)
                {
                    VisualStateManager.GoToState(Row, "Normal", true);
                }
            }
            e.Handled = true;
        }

        private void TreeDragDropHandler(object sender, DragEventArgs e)
        {
            // A missing or read-only view model ends the drop before either source is handled;
            // other sources fall through the switch with no action.
            if (this.DataContext != null)
            {
                var vmTest = this.DataContext as ArtikelViewModel;
                if (vmTest == null || vmTest.Sec.IsModelReadOnly) return;
            }

            switch (Utils.DragDropSource)
            {
                case Utils.DragDropSourceWindow.ArtikelWindow:
                    RadTreeViewItem originalRow = TreeHelper.FindParent<RadTreeViewItem>(e.OriginalSource as FrameworkElement);
                    if (originalRow != null)
                    {
                        VisualStateManager.GoToState(originalRow, "Normal", true);
                    }
                    if (this.DataContext != null)
                    {
                        var vm = this.DataContext as ArtikelViewModel;
                        if (vm != null)
                        {
                            // The target is null when the drop lands on empty tree space. Copy or
                            // move then follows the Ctrl state from the drag.
                            Object targetItem = originalRow?.Item;
                            if (_pressedKey == System.Windows.DragDropKeyStates.ControlKey) { 
                                vm.DragAndDropCopyTreeArtikel(ArtikelTree.SelectedItem, targetItem);
                            } else
                            {
                                vm.DragAndDropMoveTreeArtikel(ArtikelTree.SelectedItem, targetItem);
                            }

                        }
                    }

                    break;
                case Utils.DragDropSourceWindow.ProjektWindow:
                    RadTreeViewItem row = TreeHelper.FindParent<RadTreeViewItem>(e.OriginalSource as FrameworkElement);
                    // An article from the project window is only taken onto an article item, and
                    // only when Utils.IsDropArtikelAllowed approves the pair; it is then added
                    // through Utils.ArtikelIntoStamm.
                    Artikel DestinationArtikel = row?.Item as Artikel;
                    if (DestinationArtikel != null)
                    {
                        VisualStateManager.GoToState(row, "Normal", true);
                        if (!Utils.IsDropArtikelAllowed(DestinationArtikel, Utils.SelectedProjektArtikel)) return;
                        Utils.ArtikelIntoStamm(DestinationArtikel, Utils.SelectedProjektArtikel);
                    }
                    break;
            }
        }

        // ------------ DragDrop Picture Border
        private void PBDrop(object sender, DragEventArgs e)
        {
            var vm = this.DataContext as ArtikelViewModel;
            var data = e.Data as System.Windows.DataObject;
            // Only a file drop list is accepted, and only its first file is loaded; any others are
            // ignored.
            if (vm != null && data != null && data.ContainsFileDropList())
            {
                var list = data.GetFileDropList();
                if (list.Count > 0) vm.LoadNewPicture(list[0]);
            }
            e.Handled = true;
        }

        private void PBGiveFeedback(object sender, GiveFeedbackEventArgs args)
        {
            // The cursor stays an arrow while dragging from the picture border.
            args.SetCursor(Cursors.Arrow);
            args.Handled = true;
        }

        private void PBDragInitialize(object sender, DragInitializeEventArgs args)
        {
            // The payload carries, under the key "DragData", the DataContext of the element where
            // the drag started.
            args.AllowedEffects = System.Windows.DragDropEffects.All;
            IDragPayload payload = DragDropPayloadManager.GeneratePayload(null);

            payload.SetData("DragData", ((FrameworkElement)args.OriginalSource).DataContext);
            args.Data = payload;
        }

        private void ArtikelWindowDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A new TextboxFunctions is built on each DataContext change, with ArtikelName as the
            // focus target and EKP and Zuschlag as commit controls. A new view model thus gets its
            // own helper and the tree reference.
            TextboxFunctions f = new TextboxFunctions();

            f.SetFocusableControl(ArtikelName);
            f.SetComitControls(new System.Collections.Generic.List<Control>() { EKP, Zuschlag });

            var vm = this.DataContext as ArtikelViewModel;
            if (vm != null)
            {
                vm.SetFocusFunction(f);
                vm.ArtikelTree = ArtikelTree;
            }
        }

        //DetailWindow verschieben
        private void DetailWindowMove(object sender, MouseButtonEventArgs e)
        {
            // Moving the detail window is left to the view model.
            var vm = this.DataContext as ArtikelViewModel;
            if (vm != null)
            {
                vm.DetailWindowMove();
            }
        }
    }
}
