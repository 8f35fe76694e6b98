/*
 * Connects a project page's grids and trees to the MainWindowViewModel held in DataContext, and
 * its sub-contexts do the actual work. Drag-and-drop happens in two halves. The tree drag-init
 * handlers build a visual cue for an article dragged from ArtikelTree or MobilienTree. The grid
 * handlers then highlight the target row and pass the drop to the matching sub-context, together
 * with the tree's selected article, the dropped file list or the result of Utils.GetOutlookDoks.
 * Right-click menus follow one pattern: the opening handler commits the clicked row and asks a
 * sub-context for the items, and the click handler sends the chosen ContextMenuItem and the row's
 * holder back. ContextChanged gives each sub-context its grid whenever a view model is set.
 */
using System;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using Telerik.Windows.Controls.GridView;
using BDEModel;
using System.ComponentModel;
using System.Windows;
using Telerik.Windows;
using System.Windows.Controls;
using Telerik.Windows.DragDrop;
using Telerik.Windows.Controls.TreeView;
using Telerik.Windows.Controls;
using GridViewColumn = Telerik.Windows.Controls.GridViewColumn;
using Telerik.Windows.Documents.Proofing;
using System.Collections.Specialized;
using System.Globalization;
using DragEventArgs = Telerik.Windows.DragDrop.DragEventArgs;
using GiveFeedbackEventArgs = Telerik.Windows.DragDrop.GiveFeedbackEventArgs;
using DragDropEffects = System.Windows.DragDropEffects;
using DataObject = System.Windows.DataObject;

// ReSharper disable InconsistentNaming

namespace MELVELIX.View
{
    /// <summary>
    /// Interaction logic for ProjektPage.xaml
    /// </summary>
    public partial class ProjectPage
    {
        /// <summary>
        /// Holds the drag cue built by whichever tree drag started last, so OnGiveFeedback can
        /// update its drop indicator while the drag runs.
        /// </summary>
        private TreeViewDragCue _currentCue;

        /// <summary>
        /// Registers the drag-and-drop handlers and presets one filter and optional sorts. Any
        /// exception is caught and shown through BDEMessage, so the page still appears, but setup
        /// steps after the failing one are skipped.
        /// </summary>
        public ProjectPage()
        {
            try
            {
                InitializeComponent();
                // Once design mode has been detected it stays set, because the check is ORed with
                // the earlier value.
                Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;
                // The grids reach the view model only through ContextChanged, which runs on each
                // DataContext change.
                DataContextChanged += ContextChanged;
                // ArtikelTree acts only as a drag source: drag-init builds the cue and
                // give-feedback keeps it current.
                DragDropManager.AddDragInitializeHandler(ArtikelTree, OnDragInit);
                DragDropManager.AddGiveFeedbackHandler(ArtikelTree, OnGiveFeedback);

                // The trailing true also registers these handlers for events already marked
                // handled, so they still run if the grid itself handled the drag event.
                DragDropManager.AddDragEnterHandler(StuecklisteGrid, DragEnterHandler, true);
                DragDropManager.AddDragLeaveHandler(StuecklisteGrid, DragLeaveHandler, true);
                DragDropManager.AddDropHandler(StuecklisteGrid, DragDropHandler, true);

                DragDropManager.AddDragEnterHandler(DokumentGrid, DragEnterHandler, true);
                DragDropManager.AddDragLeaveHandler(DokumentGrid, DragLeaveHandler, true);
                // This drop handler is registered without the handled-events flag, so it runs only
                // while the drop is still unhandled. The Kreditoren, Email and Bilder drops are
                // registered the same way.
                DragDropManager.AddDropHandler(DokumentGrid, DragDropHandlerDoks);

                DragDropManager.AddDragEnterHandler(KreditorenGrid, DragEnterHandler, true);
                DragDropManager.AddDragLeaveHandler(KreditorenGrid, DragLeaveHandler, true);
                DragDropManager.AddDropHandler(KreditorenGrid, DragDropHandlerKreditor);

                // MobilienTree feeds MobilienGrid the same way ArtikelTree feeds StuecklisteGrid,
                // and it shares OnGiveFeedback and _currentCue with it.
                DragDropManager.AddDragInitializeHandler(MobilienTree, OnDragInitMobilien);
                DragDropManager.AddGiveFeedbackHandler(MobilienTree, OnGiveFeedback);

                DragDropManager.AddDragEnterHandler(MobilienGrid, DragEnterHandler, true);
                DragDropManager.AddDragLeaveHandler(MobilienGrid, DragLeaveHandler, true);
                DragDropManager.AddDropHandler(MobilienGrid, DragDropHandlerMobilien, true);

                DragDropManager.AddDragEnterHandler(EmailGrid, DragEnterHandler, true);
                DragDropManager.AddDragLeaveHandler(EmailGrid, DragLeaveHandler, true);
                DragDropManager.AddDropHandler(EmailGrid, DragDropHandlerEmails);

                DragDropManager.AddDragEnterHandler(BilderGrid, DragEnterHandler, true);
                DragDropManager.AddDragLeaveHandler(BilderGrid, DragLeaveHandler, true);
                DragDropManager.AddDropHandler(BilderGrid, DragDropHandlerBilder);

                // Adds false to the Freigabe column's distinct filter, so the hours grid opens
                // showing only rows whose Freigabe value is false. Suspending notifications around
                // the change lets the filter apply once.
                GridViewColumn freigabeColumn = StundenGrid.Columns["Freigabe"];
                freigabeColumn.ColumnFilterDescriptor.SuspendNotifications();
                freigabeColumn.ColumnFilterDescriptor.DistinctFilter.AddDistinctValue(false);
                freigabeColumn.ColumnFilterDescriptor.ResumeNotifications();

                // Reads the DokumentGrouping text entry. A missing entry or name becomes an empty
                // string, and then no sort is added. The name is lower-cased first, so "Ja", "JA"
                // and "ja" all turn the sorting on.
                if ((Service.TableTxt.Txt.Where(o => o.txt_sys == "DokumentGrouping")?.FirstOrDefault()?.txt_name ?? "").ToLower() == "ja")
                {
                    // Each of the three grids gets an ascending sort descriptor built on
                    // DokumentGrid's ProjStruktId column.
                    DokumentGrid.SortDescriptors.Add(new ColumnSortDescriptor { Column = DokumentGrid.Columns["ProjStruktId"], SortDirection = ListSortDirection.Ascending });
                    EmailGrid.SortDescriptors.Add(new ColumnSortDescriptor { Column = DokumentGrid.Columns["ProjStruktId"], SortDirection = ListSortDirection.Ascending });
                    BilderGrid.SortDescriptors.Add(new ColumnSortDescriptor { Column = DokumentGrid.Columns["ProjStruktId"], SortDirection = ListSortDirection.Ascending });
                }
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Error ProjectPage()", ex);
            }
        }

        /// <summary>
        /// Detaches ContextChanged when the garbage collector finalizes the page.
        /// </summary>
        ~ProjectPage()
        {
            DataContextChanged -= ContextChanged;
        }

        //--------------------------------------------------

        void AvoidBackspace(object sender, KeyEventArgs e)
        {
            // Marking Backspace handled keeps later handlers on the route, and the control's
            // default handling, from acting on it. Every other key passes through untouched.
            if (e.Key == Key.Back)
                e.Handled = true;
        }

        private void ContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Does nothing unless DataContext is a MainWindowViewModel, for example when it is set
            // to null.
            var context = DataContext as MainWindowViewModel;

            if (context == null)
                return;

            // Restores the stored tab only for an index inside the tab list. With five tabs, index
            // 4 picks the last tab, while 5 or -1 is ignored, which keeps the indexer and cast
            // below in range.
            if (context.SelectedProjektDatenTabIndex >= 0 && context.SelectedProjektDatenTabIndex < radTabControl.Items.Count)
            {
                context.SelectedProjektDatenTab = (RadTabItem)radTabControl.Items[context.SelectedProjektDatenTabIndex];
            }

            // Hands over the grid's SelectedItems collection object itself, so the context reads
            // whatever is selected when an action runs, not a snapshot taken here.
            context.StundenfreigabeContext.SelectedStunden = StundenGrid.SelectedItems;
            // Each sub-context gets its grid control, and these links are set again every time the
            // view model changes.
            context.LagermaterialContext.Grid = StuecklisteGrid;
            context.StundenfreigabeContext.Grid = StundenGrid;
            context.KreditorenContext.Grid = KreditorenGrid;
            context.TicketContext.Grid = TicketGrid;
            context.DokumentContext.Grid = DokumentGrid;
            context.MobilienContext.Grid = MobilienGrid;
        }

        //--------------------------------------------------

        private void DragDropHandler(object sender, DragEventArgs e)
        {
            // Walks up from the element under the pointer to the grid row that contains it. Null
            // means the drop landed outside any row, for example on a header or on empty space.
            var d = TreeHelper.FindParent<GridViewRow>(e.OriginalSource as FrameworkElement);
            if (d != null)
            {
                // Undoes the MouseOver highlight that DragEnterHandler put on the row.
                VisualStateManager.GoToState(d, "Normal", true);
            }
            else
            {
                // Returns without setting Handled, so this rejected drop stays unhandled for any
                // other handler.
                BDEMessage.ShowInfo("Bitte ziehen Sie die Artikel auf eine Stückliste!");
                return;
            }

            // Skips the work when another handler already handled the drop, but the drop is still
            // marked handled below.
            if (DataContext != null && !e.Handled)
            {
                var window = DataContext as MainWindowViewModel;
                if (window != null && !window.LagermaterialContext.Sec.IsModelReadOnly)
                {
                    // The row may be a parts-list head or one of its detail lines. A detail line
                    // maps to its parent head, so dropping on either one adds to the same parts
                    // list.
                    var stdHolder = d.Item as StuecklisteHeadHolder;
                    var detail = d.Item as StuecklisteHolder;
                    if (detail != null)
                    {
                        stdHolder = detail.Parent;
                    }

                    // The article comes from ArtikelTree's current selection, not from the drag
                    // data. A selection that is not an Artikel is passed as null.
                    if (stdHolder != null)
                        window.LagermaterialContext.DragAndDropArtikel(ArtikelTree.SelectedItem as Artikel, stdHolder);
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Only a selected Artikel whose IsArtikel is true can be dragged. Other Artikel nodes
        /// cancel the drag, and a selection of another type returns early, leaving the drag
        /// settings as they are.
        /// </summary>
        private void OnDragInit(object sender, DragInitializeEventArgs e)
        {
            var node = ArtikelTree.SelectedItem;

            var item = node as Artikel;
            if (item == null)
                return;

            if (!item.IsArtikel)
            {
                e.AllowedEffects = DragDropEffects.None;
                e.Cancel = true;
            }
            else
            {
                var image = new Image { Width = 20 };
                var b = new BitmapImage();
                // BeginInit and EndInit group the property change, so the bitmap loads once with
                // the URI already in place.
                b.BeginInit();
                b.UriSource = new Uri("pack://application:,,," + item.Icon);
                b.EndInit();
                image.Source = b;

                var panel = new StackPanel();
                panel.Children.Add(image);
                // The cue shows the icon next to the article's art_name, laid out in one
                // horizontal row.
                panel.Children.Add(new TextBlock { Text = item.Art.art_name, VerticalAlignment = VerticalAlignment.Center });
                panel.Orientation = Orientation.Horizontal;

                var dragCue = new TreeViewDragCue();
                dragCue.Items.Add(panel);
                dragCue.IsDropPossible = true;

                // Offsets the cue by the point where the drag started inside the tree, so it keeps
                // the same position relative to the pointer.
                e.DragVisualOffset = e.RelativeStartPoint;
                e.DragVisual = dragCue;

                // Kept so OnGiveFeedback can switch this cue's drop indicator during the drag.
                _currentCue = dragCue;
                e.AllowedEffects = DragDropEffects.All;
            }
        }

        /// <summary>
        /// Runs repeatedly while dragging. The cue shows a drop as possible whenever the current
        /// target allows any effect. Over a target reporting None, for example, the indicator turns
        /// off.
        /// </summary>
        private void OnGiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            if (_currentCue != null)
            {
                _currentCue.IsDropPossible = e.Effects != DragDropEffects.None;
            }

            // Always shows the arrow cursor, and setting Handled stops the default drag cursors
            // from replacing it.
            e.SetCursor(Cursors.Arrow);
            e.Handled = true;
        }

        private void DragEnterHandler(object sender, DragEventArgs e)
        {
            GridViewRow element = null;
            // Accepts every effect over these grids, which keeps the cue's drop indicator on in
            // OnGiveFeedback.
            e.Effects = DragDropEffects.All;
            if (e.OriginalSource is FrameworkElement element1)
                element = TreeHelper.FindParent<GridViewRow>(element1);

            // Only rows get the highlight. Entering a header or an empty area just sets the
            // effects.
            if (element != null)
                VisualStateManager.GoToState(element, "MouseOver", true);
            e.Handled = true;
        }

        private void DragLeaveHandler(object sender, DragEventArgs e)
        {
            // Returns the row the pointer leaves to Normal, matching the MouseOver state set on
            // entry.
            if (e.OriginalSource is FrameworkElement d)
            {
                var element = TreeHelper.FindParent<GridViewRow>(d);
                if (element != null)
                    VisualStateManager.GoToState(element, "Normal", true);
            }

            e.Handled = true;
        }

        private void DragDropHandlerMobilien(object sender, DragEventArgs e)
        {
            // Unlike the parts-list drop, a drop outside any row is not rejected here. It goes on
            // with a null holder and MobilienContext decides what to do.
            var d = TreeHelper.FindParent<GridViewRow>(e.OriginalSource as FrameworkElement);
            if (DataContext != null)
            {
                if (DataContext is MainWindowViewModel window && !window.MobilienContext.Sec.IsModelReadOnly)
                {
                    MobilieHolder mob = null;

                    if (d != null)
                        mob = d.Item as MobilieHolder;

                    // As with ArtikelTree, the article is read from MobilienTree's selection and
                    // not from the drag data.
                    window.MobilienContext.DragAndDropArtikel(MobilienTree.SelectedItem as Artikel, mob);
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Dropped files go to DokumentContext with false as the second argument, and anything else
        /// goes through Utils.GetOutlookDoks with true. A read-only document model or a missing
        /// view model ignores the drop.
        /// </summary>
        private void DragDropHandlerDoks(object sender, DragEventArgs e)
        {
            if (DataContext != null)
            {
                if (DataContext is MainWindowViewModel window && !window.DokumentContext.Sec.IsModelReadOnly)
                {
                    // Assuming 'e' is the DragEventArgs object from a drag-anddrop event

                    var data = e.Data as DataObject;

                    // Check if the dragged data contains a file drop list (e.g., files from Windows Explorer)

                    if (data != null && data.ContainsFileDropList())
                    {
                        // Retrieve the file drop list and pass it to the appropriate controller

                        StringCollection files = data.GetFileDropList();
                        window.DokumentContext.DragAndDropArtikel(files, false);
                    }
                    else
                    {
                        // The dragged item is likely not a file

                        window.DokumentContext.DragAndDropArtikel(Utils.GetOutlookDoks(e), true);
                    }
                }
            }

            // Set in every case, read-only included, so the drop ends here.
            e.Handled = true;
        }

        /// <summary>
        /// Uses the same split as the document drop: a file list goes to KreditorenContext with
        /// false, and any other data is converted by Utils.GetOutlookDoks and sent with true.
        /// </summary>
        private void DragDropHandlerKreditor(object sender, DragEventArgs e)
        {
            if (DataContext != null)
            {
                var window = DataContext as MainWindowViewModel;
                // A payload that is not a DataObject gives null here, so it takes the
                // Utils.GetOutlookDoks branch.
                var data = e.Data as DataObject;

                if (window!=null && !window.KreditorenContext.Sec.IsModelReadOnly)
                {
                    if (data != null && data.ContainsFileDropList())
                    {
                        window.KreditorenContext.DragAndDropArtikel(data.GetFileDropList(), false);
                    }
                    else
                    {
                        window.KreditorenContext.DragAndDropArtikel(Utils.GetOutlookDoks(e), true);
                    }
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Follows the same cue-building steps as OnDragInit but reads MobilienTree's selection.
        /// Both handlers store their cue in _currentCue, which OnGiveFeedback updates for either
        /// tree.
        /// </summary>
        private void OnDragInitMobilien(object sender, DragInitializeEventArgs e)
        {
            var node = MobilienTree.SelectedItem;

            if (!(node is Artikel item))
                return;

            if (!item.IsArtikel)
            {
                e.AllowedEffects = DragDropEffects.None;
                e.Cancel = true;
            }
            else
            {
                var image = new Image { Width = 20 };
                var b = new BitmapImage();
                b.BeginInit();
                b.UriSource = new Uri("pack://application:,,," + item.Icon);
                b.EndInit();
                image.Source = b;

                var panel = new StackPanel();
                panel.Children.Add(image);
                panel.Children.Add(new TextBlock { Text = item.Art.art_name, VerticalAlignment = VerticalAlignment.Center });
                panel.Orientation = Orientation.Horizontal;

                var dragCue = new TreeViewDragCue();
                dragCue.Items.Add(panel);
                dragCue.IsDropPossible = true;

                e.DragVisualOffset = e.RelativeStartPoint;
                e.DragVisual = dragCue;

                _currentCue = dragCue;
                e.AllowedEffects = DragDropEffects.All;
            }
        }

        //-------------------------------------------------

        private void TicketContextMenuOpening(object sender, RadRoutedEventArgs e)
        {
            // The busy indicator is set before any check, so it is set even when the early return
            // below fires.
            BusyIndicator.SetBusy();
            var menu = sender as RadContextMenu;

            // Leaves the menu unfilled when there is no view model or no ticket context.
            if (!(DataContext is MainWindowViewModel context) || menu == null || context.TicketContext == null)
                return;

            TicketHolder tik = null;

            // Finds the grid row that was right-clicked. It is null when the menu opened outside a
            // row, and the items are then built for a null ticket.
            var viewRow = menu.GetClickedElement<GridViewRow>();
            if (viewRow != null && viewRow.Item != null)
            {
                tik = viewRow.Item as TicketHolder;
                // Commits any pending edit in that row, so the menu and any later action see the
                // edited values.
                viewRow.CommitEdit();
            }

            // Replaces the menu's items on every opening, so the entries match the row that was
            // clicked.
            menu.ItemsSource = context.TicketContext.GetContextMenuItems(tik);
        }

        /// <summary>
        /// The chosen entry is read from the clicked item's Header. Clicks on anything other than a
        /// RadMenuItem, or on one whose Header is not a ContextMenuItem, do nothing.
        /// </summary>
        private void TicketMenuItemClick(object sender, RadRoutedEventArgs e)
        {
            var menu = sender as RadContextMenu;
            var context = DataContext as MainWindowViewModel;

            if (e.OriginalSource is RadMenuItem menuItem && menu != null)
            {
                var action = menuItem.Header as ContextMenuItem;

                // The row is looked up again from the menu, because the opening handler does not
                // keep its holder.
                var viewRow = menu.GetClickedElement<GridViewRow>();
                if (action != null && context != null && context.TicketContext != null)
                {
                    TicketHolder tik = null;

                    if (viewRow != null && viewRow.Item != null)
                        tik = viewRow.Item as TicketHolder;

                    // The ticket may be null when the menu opened outside a row or on a row of
                    // another type.
                    context.TicketContext.TicketMenuAction(action, tik);
                }
            }
        }

        // -------------------------------------------------

        private void KreditorContextMenuOpen(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            var menu = sender as RadContextMenu;
            var context = DataContext as MainWindowViewModel;

            if (context == null || context.KreditorenContext == null || menu == null)
                return;

            KreditorHolder katOb = null;

            var viewRow = menu.GetClickedElement<GridViewRow>();
            if (viewRow != null && viewRow.Item != null)
            {
                // A head row gives null here because of the as cast, and the menu is then built
                // for a null holder.
                katOb = viewRow.Item as KreditorHolder;
                viewRow.CommitEdit();
            }

            menu.ItemsSource = context.KreditorenContext.GetContextMenuItems(katOb);
        }

        /// <summary>
        /// Serves both row levels. A KreditorHolder goes to MenuAction, and otherwise a
        /// KreditorHeadHolder goes to HeadMenuAction. A row holding neither type, or no row at all,
        /// runs no action.
        /// </summary>
        private void KreditorMenuItemClick(object sender, RadRoutedEventArgs e)
        {
            var menu = sender as RadContextMenu;
            var context = DataContext as MainWindowViewModel;

            if (e.OriginalSource is RadMenuItem menuItem && menu != null)
            {
                var action = menuItem.Header as ContextMenuItem;

                var viewRow = menu.GetClickedElement<GridViewRow>();
                if (action != null && context != null && context.KreditorenContext != null)
                {
                    KreditorHolder katOb = null;
                    KreditorHeadHolder ob = null;

                    if (viewRow != null && viewRow.Item != null)
                        katOb = viewRow.Item as KreditorHolder;

                    if (katOb != null)
                    {
                        context.KreditorenContext.MenuAction(action, katOb);
                    }
                    else
                    {
                        if (viewRow != null)
                        {
                            ob = viewRow.Item as KreditorHeadHolder;
                            if (ob != null)
                                context.KreditorenContext.HeadMenuAction(action, ob);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Commits pending edits in the whole Kreditoren grid first and then in the clicked row,
        /// before the head menu is built.
        /// </summary>
        private void KreditorHeadContextMenuOpening(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            KreditorenGrid.CommitEdit();

            var menu = sender as RadContextMenu;
            var context = DataContext as MainWindowViewModel;


            if (context == null || context.KreditorenContext == null || menu == null)
                return;

            KreditorHeadHolder katOb = null;

            var viewRow = menu.GetClickedElement<GridViewRow>();
            if (viewRow != null && viewRow.Item != null)
            {
                katOb = viewRow.Item as KreditorHeadHolder;
                viewRow.CommitEdit();
            }

            menu.ItemsSource = context.KreditorenContext.GetContextHeadMenuItems(katOb);
        }


        private void KreditorHeadMenuItemClick(object sender, RadRoutedEventArgs e)
        {
            var menu = sender as RadContextMenu;
            var context = DataContext as MainWindowViewModel;

            if (e.OriginalSource is RadMenuItem menuItem && menu != null)
            {
                var action = menuItem.Header as ContextMenuItem;

                var viewRow = menu.GetClickedElement<GridViewRow>();
                if (action != null && context != null && context.KreditorenContext != null)
                {
                    KreditorHeadHolder katOb = null;
                    if (viewRow != null && viewRow.Item != null)
                        katOb = viewRow.Item as KreditorHeadHolder;

                    // Unlike KreditorMenuItemClick, this calls HeadMenuAction with a null head
                    // when no head row was clicked.
                    context.KreditorenContext.HeadMenuAction(action, katOb);
                }
            }
        }

        /// <summary>
        /// Runs as each row is realized. Only head rows with at least one detail line get an expand
        /// toggle, so a head with zero details shows none.
        /// </summary>
        private void KreditorenRowLoaded(object sender, RowLoadedEventArgs e)
        {
            var row = e.Row as GridViewRow;
            var detail = e.DataElement as KreditorHeadHolder;
            var context = DataContext as MainWindowViewModel;

            if (row != null && detail != null && context != null && context.KreditorenContext != null)
            {
                row.IsExpandable = detail.KreditorenDetail.Count > 0;
                // Stores the realized row on the holder, replacing any row stored at an earlier
                // load of the same item.
                detail.GridRow = row;
            }
        }

        // -------------------------------------------------

        private void AdressenContextMenuOpening(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            var menu = sender as RadContextMenu;
            var context = DataContext as MainWindowViewModel;

            if (context == null || context.ProjektDatenContext == null || menu == null)
                return;

            ProjAdrHolder katOb = null;

            var viewRow = menu.GetClickedElement<GridViewRow>();
            if (viewRow != null && viewRow.Item != null)
            {
                katOb = viewRow.Item as ProjAdrHolder;
                viewRow.CommitEdit();
            }

            // Address rows use the project data context's head menu. The holder is null when the
            // row holds another type or no row was clicked.
            menu.ItemsSource = context.ProjektDatenContext.GetContextHeadMenuItems(katOb);
        }

        private void AdressenMenuItemClick(object sender, RadRoutedEventArgs e)
        {
            var menu = sender as RadContextMenu;
            var context = DataContext as MainWindowViewModel;

            if (e.OriginalSource is RadMenuItem menuItem && menu != null)
            {
                var action = menuItem.Header as ContextMenuItem;

                var viewRow = menu.GetClickedElement<GridViewRow>();
                if (action != null && context != null && context.ProjektDatenContext != null)
                {
                    ProjAdrHolder katOb = null;
                    if (viewRow != null && viewRow.Item != null)
                        katOb = viewRow.Item as ProjAdrHolder;

                    // This context also receives the whole view model as its first argument.
                    context.ProjektDatenContext.HeadMenuAction(context, action, katOb);
                }
            }
        }

        // -------------------------------------------------

        private void LagermaterialHeadContextMenuOpening(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            var menu = sender as RadContextMenu;
            var context = DataContext as MainWindowViewModel;

            if (context == null || context.LagermaterialContext == null || menu == null)
                return;

            StuecklisteHeadHolder katOb = null;

            var viewRow = menu.GetClickedElement<GridViewRow>();
            if (viewRow != null && viewRow.Item != null)
            {
                katOb = viewRow.Item as StuecklisteHeadHolder;
                viewRow.CommitEdit();
            }

            // A detail row gives null here because of the as cast. Detail lines have their own
            // menu handler, LagermaterialContextMenuOpen.
            menu.ItemsSource = context.LagermaterialContext.GetContextHeadMenuItems(katOb);
        }


        private void LagermaterialHeadContextMenuItemClick(object sender, RadRoutedEventArgs e)
        {
            var menu = sender as RadContextMenu;
            var context = DataContext as MainWindowViewModel;

            if (e.OriginalSource is RadMenuItem menuItem && menu != null)
            {
                var action = menuItem.Header as ContextMenuItem;

                var viewRow = menu.GetClickedElement<GridViewRow>();
                if (action != null && context != null && context.LagermaterialContext != null)
                {
                    StuecklisteHeadHolder katOb = null;

                    if (viewRow != null && viewRow.Item != null)
                        katOb = viewRow.Item as StuecklisteHeadHolder;

                    // The head may be null, and HeadMenuAction is still called in that case.
                    context.LagermaterialContext.HeadMenuAction(action, katOb);
                }
            }
        }

        private void LagermaterialContextMenuOpen(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            var menu = sender as RadContextMenu;
            var context = DataContext as MainWindowViewModel;

            if (context == null || context.LagermaterialContext == null || menu == null)
                return;

            StuecklisteHolder katOb = null;

            var viewRow = menu.GetClickedElement<GridViewRow>();
            if (viewRow != null && viewRow.Item != null)
            {
                katOb = viewRow.Item as StuecklisteHolder;
                viewRow.CommitEdit();
            }

            // Builds the detail-line menu. A head row gives null here because of the as cast.
            menu.ItemsSource = context.LagermaterialContext.GetContextMenuItems(katOb);
        }

        private void LagermaterialMenuItemClick(object sender, RadRoutedEventArgs e)
        {
            var menu = sender as RadContextMenu;
            var context = DataContext as MainWindowViewModel;

            if (e.OriginalSource is RadMenuItem menuItem && menu != null)
            {
                var action = menuItem.Header as ContextMenuItem;

                var viewRow = menu.GetClickedElement<GridViewRow>();
                if (action != null && context != null && context.LagermaterialContext != null)
                {
                    StuecklisteHolder katOb = null;
                    if (viewRow != null && viewRow.Item != null)
                        katOb = viewRow.Item as StuecklisteHolder;

                    context.LagermaterialContext.MenuAction(action, katOb);
                }
            }

        }

        private void StuecklisteRowLoaded(object sender, RowLoadedEventArgs e)
        {
            var row = e.Row as GridViewRow;
            var detail = e.DataElement as StuecklisteHeadHolder;
            var context = DataContext as MainWindowViewModel;

            if (row != null && detail != null && context != null && context.LagermaterialContext != null)
            {
                // Either list makes the row expandable. For example, a head with no detail lines
                // but two Einteilung entries still shows a toggle.
                row.IsExpandable = detail.StuecklisteDetail.Count > 0 || detail.StuecklisteEinteilung.Count>0;
                detail.GridRow = row;
            }
        }

        private void CockpitRowLoaded(object sender, RowLoadedEventArgs e)
        {
            var row = e.Row as GridViewRow;
            var detail = e.DataElement as StuecklisteHeadHolder;
            var context = DataContext as MainWindowViewModel;

            if (row != null && detail != null && context != null && context.LagermaterialContext != null)
            {
                // Unlike StuecklisteRowLoaded, only detail lines count toward expandability here.
                row.IsExpandable = detail.StuecklisteDetail.Count > 0;
                detail.GridRow = row;
            }
        }

        // -------------------------------------------------

        private void StdContextMenuOpening(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            var menu = sender as RadContextMenu;
            var context = DataContext as MainWindowViewModel;

            if (context == null || context.StundenfreigabeContext == null || menu == null)
                return;

            StdHolder std = null;

            var viewRow = menu.GetClickedElement<GridViewRow>();
            if (viewRow != null && viewRow.Item != null)
            {
                std = viewRow.Item as StdHolder;
                viewRow.CommitEdit();
            }

            // With zero or one row selected, the selection moves to the right-clicked row so the
            // menu acts on it. With two or more selected, the multi-selection stays: three
            // selected rows stay selected even if a fourth row is right-clicked.
            if (StundenGrid.SelectedItems.Count <= 1)
            {
                // SelectedStunden in the view model refers to this same collection, so it sees the
                // change.
                StundenGrid.SelectedItems.Clear();

                if (viewRow != null)
                    viewRow.IsSelected = true;
            }

            menu.ItemsSource = context.StundenfreigabeContext.GetContextMenuItems(std);
        }

        private void StdMenuItemClick(object sender, RadRoutedEventArgs e)
        {
            var menu = sender as RadContextMenu;
            var context = DataContext as MainWindowViewModel;

            if (e.OriginalSource is RadMenuItem menuItem && menu != null)
            {
                var action = menuItem.Header as ContextMenuItem;

                var viewRow = menu.GetClickedElement<GridViewRow>();
                if (action != null && context != null && context.StundenfreigabeContext != null)
                {
                    StdHolder std = null;
                    if (viewRow != null && viewRow.Item != null)
                        std = viewRow.Item as StdHolder;

                    // Passes the clicked row's hours holder, or null, to StundenfreigabeContext.
                    // The current multi-selection is also available there through SelectedStunden.
                    context.StundenfreigabeContext.MenuAction(action, std);
                }
            }
        }

        // -------------------------------------------------

        private void MobilienContextMenuOpening(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            var menu = sender as RadContextMenu;
            var context = DataContext as MainWindowViewModel;

            if (context == null || context.MobilienContext == null || menu == null)
                return;

            MobilieHolder std = null;

            var viewRow = menu.GetClickedElement<GridViewRow>();
            if (viewRow != null && viewRow.Item != null)
            {
                std = viewRow.Item as MobilieHolder;
                viewRow.CommitEdit();
            }

            // The holder is null when the right-click missed a row or the row holds another type.
            menu.ItemsSource = context.MobilienContext.GetContextMenuItems(std);
        }

        private void MobilienContextMenuItemClick(object sender, RadRoutedEventArgs e)
        {
            var menu = sender as RadContextMenu;
            var context = DataContext as MainWindowViewModel;

            if (e.OriginalSource is RadMenuItem menuItem && menu != null)
            {
                var action = menuItem.Header as ContextMenuItem;

                var viewRow = menu.GetClickedElement<GridViewRow>();
                if (action != null && context != null && context.MobilienContext != null)
                {
                    MobilieHolder std = null;
                    if (viewRow != null && viewRow.Item != null)
                        std = viewRow.Item as MobilieHolder;

                    // Mobilien menu actions receive the clicked MobilieHolder, or null when there
                    // is none.
                    context.MobilienContext.MenuAction(action, std);
                }
            }
        }

        // -------------------------------------------------

        private void KostenEinnahmenCockpitRowLoaded(object sender, RowLoadedEventArgs e)
        {
            // Each level's grid shows its Childs through this same template, so every level can be opened.
            var levelGrid = (RadGridView)sender;
            // FindResource throws when the key is not found along the grid's resource lookup, and
            // the hard cast above throws when the sender is not a RadGridView.
            levelGrid.HierarchyChildTemplate = (DataTemplate)levelGrid.FindResource("CockpitDetailTemplate");
            var row = e.Row as GridViewRow;
            var item = e.DataElement as CockbitItem;
            var context = DataContext as MainWindowViewModel;

            if (row != null && item != null && context != null && context.CockpitContext != null)
            {
                // Kosten rows are collapsed every time they load, so they come up closed even if
                // they were open before.
                if (item.ItemType == Constants.CockbitItemType.Kosten)
                {
                    row.IsExpanded = false;
                }
            }
        }

        //--------------------------------------------------

        private void DokumentContextMenuOpening(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            var menu = sender as RadContextMenu;
            var context = DataContext as MainWindowViewModel;

            if (context == null || context.DokumentContext == null || menu == null)
                return;

            DokHolder katOb = null;

            var viewRow = menu.GetClickedElement<GridViewRow>();
            if (viewRow != null && viewRow.Item != null)
            {
                katOb = viewRow.Item as DokHolder;
                viewRow.CommitEdit();
            }

            // Document rows use DokumentContext's head menu, built for the clicked DokHolder or
            // for null.
            menu.ItemsSource = context.DokumentContext.GetContextHeadMenuItems(katOb);
        }

        private void DokumenteMenuItemClick(object sender, RadRoutedEventArgs e)
        {
            var menu = sender as RadContextMenu;
            var context = DataContext as MainWindowViewModel;

            if (e.OriginalSource is RadMenuItem menuItem && menu != null)
            {
                var action = menuItem.Header as ContextMenuItem;

                var viewRow = menu.GetClickedElement<GridViewRow>();
                if (action != null && context != null && context.DokumentContext != null)
                {
                    DokHolder katOb = null;
                    if (viewRow != null && viewRow.Item != null)
                        katOb = viewRow.Item as DokHolder;

                    // Closes the menu before the action runs, so it is gone while the action works
                    // or opens other windows.
                    menu.IsOpen = false;
                    context.DokumentContext.HeadMenuAction(action, katOb);
                }
            }
        }

        //--------------------------------------------------

        private void FreigabePreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Commits the grid's current edit on the preview pass of mouse down, before the click
            // reaches its target, so a pending cell value is saved before the click takes effect.
            StundenGrid.CommitEdit();
        }

        //--------------------------------------------------

        private void DokGridMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Opens the document currently selected in DokumentContext. The double-clicked row
            // itself is not read here.
            if (DataContext is MainWindowViewModel window) window.DokumentContext.OpenDok();
        }

        //--------------------------------------------------

        private void KreditorGridMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Opens the document currently selected in KreditorenContext, independent of where in
            // the grid the double-click landed.
            if (DataContext is MainWindowViewModel window) window.KreditorenContext.OpenDok();
        }

        // -------------------------------------------------

        private void AbzugContextMenuOpening(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            var menu = sender as RadContextMenu;
            var context = DataContext as MainWindowViewModel;

            if (context == null || menu == null)
                return;

            AbzugHolder abz = null;

            var viewRow = menu.GetClickedElement<GridViewRow>();
            if (viewRow != null && viewRow.Item != null)
            {
                // The clicked row is committed so AbzugContext builds its items from the saved
                // values.
                abz = viewRow.Item as AbzugHolder;
                viewRow.CommitEdit();
            }

            menu.ItemsSource = context.AbzugContext.GeMenuItems(abz);
        }

        private void AbzugMenuItemClick(object sender, RadRoutedEventArgs e)
        {
            var menu = sender as RadContextMenu;
            var context = DataContext as MainWindowViewModel;

            // Tests the type twice, with an is check here and an as cast below. If either fails,
            // the handler returns without any action.
            if (context == null || !(e.OriginalSource is RadMenuItem))
                return;

            var menuItem = e.OriginalSource as RadMenuItem;
            if (menuItem == null || menu == null)
                return;

            var action = menuItem.Header as ContextMenuItem;

            var viewRow = menu.GetClickedElement<GridViewRow>();
            if (action != null)
            {
                AbzugHolder abz = null;
                if (viewRow != null && viewRow.Item != null)
                    abz = viewRow.Item as AbzugHolder;

                // Closes the menu before the action runs.
                menu.IsOpen = false;
                context.AbzugContext.MenuAction(action, abz);
            }
        }

        //--------------------------------------------------

        private void RTFBox_Initialized(object sender, EventArgs e)
        {
            // Runs once for each rich text box as it initializes.
            var rtfBox = sender as RadRichTextBox;
            if (rtfBox != null)
            {
                // When a dictionary is available it is added for the de-CH culture. Otherwise
                // spell checking is switched off for this box rather than running without a word
                // list.
                RadDictionary dic = Utils.GetDic();
                if (dic != null)
                {
                    ((DocumentSpellChecker)rtfBox.SpellChecker).AddDictionary(dic, new CultureInfo("de-CH"));
                }
                else
                {
                    rtfBox.IsSpellCheckingEnabled = false;
                }
            }
        }

        //---------------------------------------------------

        private void EmailGridMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Opens the email entry currently selected in EmailContext.
            if (DataContext is MainWindowViewModel window) window.EmailContext.OpenDok();
        }

        //--------------------------------------------------

        private void EmailMenuOpening(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            var menu = sender as RadContextMenu;
            var context = DataContext as MainWindowViewModel;

            if (context == null || menu == null)
                return;

            DokHolder katOb = null;

            var viewRow = menu.GetClickedElement<GridViewRow>();
            if (viewRow != null && viewRow.Item != null)
            {
                katOb = viewRow.Item as DokHolder;
                viewRow.CommitEdit();
            }

            // Email rows are DokHolder items as well, and EmailContext builds their menu.
            menu.ItemsSource = context.EmailContext.GetMenuItems(katOb);
        }

        private void EmailMenuClick(object sender, RadRoutedEventArgs e)
        {
            var menu = sender as RadContextMenu;
            var context = DataContext as MainWindowViewModel;

            if (context == null || !(e.OriginalSource is RadMenuItem))
                return;

            var menuItem = e.OriginalSource as RadMenuItem;
            if (menuItem == null || menu == null)
                return;

            var action = menuItem.Header as ContextMenuItem;

            var viewRow = menu.GetClickedElement<GridViewRow>();
            if (action != null)
            {
                DokHolder katOb = null;
                if (viewRow != null && viewRow.Item != null)
                    katOb = viewRow.Item as DokHolder;

                menu.IsOpen = false;
                // Closes the menu, then passes the action and the clicked DokHolder, or null, to
                // EmailContext.
                context.EmailContext.MenuAction(action, katOb);
            }
        }

        //--------------------------------------------------

        private void BilderMenuOpening(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            var menu = sender as RadContextMenu;
            var context = DataContext as MainWindowViewModel;

            if (context == null || menu == null)
                return;

            DokHolder katOb = null;

            var viewRow = menu.GetClickedElement<GridViewRow>();
            if (viewRow != null && viewRow.Item != null)
            {
                katOb = viewRow.Item as DokHolder;
                viewRow.CommitEdit();
            }

            // Picture rows are also DokHolder items, and BilderContext builds their menu.
            menu.ItemsSource = context.BilderContext.GetMenuItems(katOb);
        }

        private void BilderMenuClick(object sender, RadRoutedEventArgs e)
        {
            var menu = sender as RadContextMenu;
            var context = DataContext as MainWindowViewModel;

            if (context == null || !(e.OriginalSource is RadMenuItem))
                return;

            var menuItem = e.OriginalSource as RadMenuItem;
            if (menuItem == null || menu == null)
                return;

            var action = menuItem.Header as ContextMenuItem;

            var viewRow = menu.GetClickedElement<GridViewRow>();
            if (action != null)
            {
                DokHolder katOb = null;
                if (viewRow != null && viewRow.Item != null)
                    katOb = viewRow.Item as DokHolder;

                menu.IsOpen = false;
                // Closes the menu, then passes the action and the clicked DokHolder, or null, to
                // BilderContext.
                context.BilderContext.MenuAction(action, katOb);
            }
        }


        //---------------------------------------------------

        private void BilderGridMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Opens the picture currently selected in BilderContext.
            if (DataContext is MainWindowViewModel window) window.BilderContext.OpenDok();
        }

        //--------------------------------------------------

        private void DragDropHandlerEmails(object sender, DragEventArgs e)
        {
            // Dropped files go to EmailContext with false, and anything else goes through
            // Utils.GetOutlookDoks with true. Both paths call DragAndDropEmail.
            if (DataContext != null)
            {
                if (DataContext is MainWindowViewModel window && !window.EmailContext.Sec.IsModelReadOnly)
                {
                    // Assuming 'e' is the DragEventArgs object from a drag-anddrop event

                    var data = e.Data as DataObject;

                    // Check if the dragged data contains a file drop list (e.g., files from Windows Explorer)

                    if (data != null && data.ContainsFileDropList())
                    {
                        // Retrieve the file drop list and pass it to the appropriate controller

                        StringCollection files = data.GetFileDropList();
                        window.EmailContext.DragAndDropEmail(files, false);
                    }
                    else
                    {
                        // The dragged item is likely not a file

                        window.EmailContext.DragAndDropEmail(Utils.GetOutlookDoks(e), true);
                    }
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Works like the email drop but targets BilderContext, which is also called through
        /// DragAndDropEmail.
        /// </summary>
        private void DragDropHandlerBilder(object sender, DragEventArgs e)
        {
            if (DataContext != null)
            {
                if (DataContext is MainWindowViewModel window && !window.BilderContext.Sec.IsModelReadOnly)
                {
                    // Assuming 'e' is the DragEventArgs object from a drag-anddrop event

                    var data = e.Data as DataObject;

                    // Check if the dragged data contains a file drop list (e.g., files from Windows Explorer)

                    if (data != null && data.ContainsFileDropList())
                    {
                        // Retrieve the file drop list and pass it to the appropriate controller

                        StringCollection files = data.GetFileDropList();
                        window.BilderContext.DragAndDropEmail(files, false);
                    }
                    else
                    {
                        // The dragged item is likely not a file

                        window.BilderContext.DragAndDropEmail(Utils.GetOutlookDoks(e), true);
                    }
                }
            }

            e.Handled = true;
        }

        //--------------------------------------------------

        private void StuecklisteEinteilungMenuOpen(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            var menu = sender as RadContextMenu;
            if (!(DataContext is MainWindowViewModel context) || menu == null)
                return;

            StuecklisteEinteilungHolder katOb = null;

            var viewRow = menu.GetClickedElement<GridViewRow>();
            if (viewRow != null && viewRow.Item != null)
            {
                katOb = viewRow.Item as StuecklisteEinteilungHolder;
                viewRow.CommitEdit();
            }

            // Einteilung rows get their menu from LagermaterialContext, built for the clicked
            // holder or for null.
            menu.ItemsSource = context.LagermaterialContext.GetStuecklisteEinteilungMenu(katOb);
        }

        private void StuecklisteEinteilungMenuClick(object sender, RadRoutedEventArgs e)
        {
            // The busy indicator is set before the checks, so the early returns below leave it
            // set.
            BusyIndicator.SetBusy();
            var menu = sender as RadContextMenu;
            var context = DataContext as MainWindowViewModel;
            if (!(e.OriginalSource is RadMenuItem menuItem) || menu == null)
                return;

            if (!(menuItem.Header is ContextMenuItem action))
                return;

            if (context == null)
                return;

            var viewRow = menu.GetClickedElement<GridViewRow>();

            StuecklisteEinteilungHolder katOb = null;
            if (viewRow != null && viewRow.Item != null)
                katOb = viewRow.Item as StuecklisteEinteilungHolder;

            // Closes the menu before the Einteilung action runs.
            menu.IsOpen = false;
            context.LagermaterialContext.StuecklisteEinteilungMenuAction(action, katOb);
        }

        //--------------------------------------------------

        private void HeaderClick(object sender, MouseButtonEventArgs e)
        {
            // Returns before anything is shown when the document model is read-only.
            var window = DataContext as MainWindowViewModel;
            if (window != null && window.DokumentContext.Sec.IsModelReadOnly)
                return;

            BusyIndicator.SetBusy();
            // Opens the editor only for a selected document that is writable. Otherwise the click
            // is left unhandled.
            if (window != null && window.DokumentContext.SelectedDokument != null && !window.DokumentContext.SelectedDokument.ReadOnly)
            {
                // Tells the document which part the full editor works on: header here, footer in
                // FooterClick.
                window.DokumentContext.SelectedDokument.ActiveRtfBox = Constants.TemplateType.header;

                // The editor gets the document as its DataContext and the page's window as its
                // owner. ShowDialog blocks until the editor closes.
                var editor = new RTFFullEditor { DataContext = window.DokumentContext.SelectedDokument, Owner = Window.GetWindow(this) };
                editor.ShowDialog();

                // Marked handled only after the editor has closed.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Follows the same steps as HeaderClick, but with the footer as the active part.
        /// </summary>
        private void FooterClick(object sender, MouseButtonEventArgs e)
        {
            var window = DataContext as MainWindowViewModel;
            if (window != null && window.DokumentContext.Sec.IsModelReadOnly)
                return;

            BusyIndicator.SetBusy();
            if (window != null && window.DokumentContext.SelectedDokument != null && !window.DokumentContext.SelectedDokument.ReadOnly)
            {
                window.DokumentContext.SelectedDokument.ActiveRtfBox = Constants.TemplateType.footer;

                var editor = new RTFFullEditor { DataContext = window.DokumentContext.SelectedDokument, Owner = Window.GetWindow(this) };
                editor.ShowDialog();

                e.Handled = true;
            }
        }

        //--------------------------------------------------

        private void CockpitMenuOpening(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            var menu = sender as RadContextMenu;
            var context = DataContext as MainWindowViewModel;

            if (context == null || menu == null)
                return;

            CockbitItem katOb = null;

            var viewRow = menu.GetClickedElement<GridViewRow>();
            if (viewRow != null && viewRow.Item != null)
            {
                katOb = viewRow.Item as CockbitItem;
                viewRow.CommitEdit();
            }

            // Cockpit rows get their menu from CockpitContext for the clicked CockbitItem, or for
            // null outside a row.
            menu.ItemsSource = context.CockpitContext.GetCockbitMenu(katOb);
        }

        private void CockpitMenuClick(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            var menu = sender as RadContextMenu;
            var context = DataContext as MainWindowViewModel;

            if (context == null || !(e.OriginalSource is RadMenuItem))
                return;

            var menuItem = e.OriginalSource as RadMenuItem;
            if (menuItem == null || menu == null)
                return;

            var action = menuItem.Header as ContextMenuItem;

            var viewRow = menu.GetClickedElement<GridViewRow>();
            if (action != null)
            {
                CockbitItem katOb = null;
                if (viewRow != null && viewRow.Item != null)
                    katOb = viewRow.Item as CockbitItem;

                menu.IsOpen = false;
                // Closes the menu before CockpitContext runs the chosen action.
                context.CockpitContext.CockbitMenuAction(action, katOb);
            }
        }

        //-----------------------------------------------------

        private void InsertAdresse(object sender, MouseButtonEventArgs e)
        {
            BusyIndicator.SetBusy();
            var grid = sender as RadGridView;
            var window = DataContext as MainWindowViewModel;

            // Utilities.ComboBoxItem is written in full because System.Windows.Controls, which is
            // also imported, has its own ComboBoxItem. A null selection is passed on as it is.
            var selectedItem = grid?.SelectedItem as Utilities.ComboBoxItem;
            // With no view model nothing happens, and otherwise the selected entry is inserted as
            // a project address.
            window?.ProjektDatenContext.InsertProjektAdresse(selectedItem);
        }
    }
}
