/*
 * Code-behind for a project page built from Telerik grids and trees: it wires drag-and-drop,
 * context menus, row loading and a few mouse and keyboard events to the sub-contexts of a
 * MainWindowViewModel found in DataContext. The constructor registers the drag and drop handlers
 * and sets an initial filter on StundenGrid, and ContextChanged passes the grids to the matching
 * sub-contexts whenever a new view model arrives. Almost every context menu uses the same two
 * steps: on opening, the clicked row's item is cast to the expected holder type, any pending edit
 * is committed and the menu items are requested from the context; on a click, the chosen
 * ContextMenuItem and the same row item are passed to that context's action method. Drop handlers
 * pass file paths or Utils.GetOutlookDoks results to the context unless the context's Sec reports
 * a read-only model. Most handlers return without doing anything when DataContext is not a
 * MainWindowViewModel.
 */
#region

using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.TreeView;
using Telerik.Windows.Data;
using Telerik.Windows.Documents.Proofing;

#endregion

namespace MELVELIX.View
{
	/// <summary>
	/// Interaction logic for ProjektPageKiTime.xaml
	/// </summary>
	public partial class ProjectPageKiTime
	{
		/// <summary>
		/// Drag cue whose IsDropPossible flag OnGiveFeedback updates; when it is null, the feedback
		/// handler only sets the cursor.
		/// </summary>
		private TreeViewDragCue _currentCue;

		public ProjectPageKiTime()
		{
			try
			{
				InitializeComponent();

				// The OR keeps Utils.DesignMode true once any page has set it, so a later page
				// outside the designer does not turn it off again.
				Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;

				// ContextChanged runs only on later DataContext changes, not for a value already
				// set when this line runs.
				DataContextChanged += ContextChanged;
				Telerik.Windows.DragDrop.DragDropManager.AddGiveFeedbackHandler(ArtikelTree, OnGiveFeedback);
				Telerik.Windows.DragDrop.DragDropManager.AddGiveFeedbackHandler(MobilienTree, OnGiveFeedback);
				// The same enter and leave handlers serve all four grids that accept drops;
				// passing true means they still run when an inner element has already marked the
				// drag event handled.
				foreach (var grid in new[] { DokumentGrid, KreditorenGrid, EmailGrid, BilderGrid })
				{
					Telerik.Windows.DragDrop.DragDropManager.AddDragEnterHandler(grid, DragEnterHandler, true);
					Telerik.Windows.DragDrop.DragDropManager.AddDragLeaveHandler(grid, DragLeaveHandler, true);
				}
				Telerik.Windows.DragDrop.DragDropManager.AddDropHandler(DokumentGrid, DragDropHandlerDoks);
				Telerik.Windows.DragDrop.DragDropManager.AddDropHandler(KreditorenGrid, DragDropHandlerKreditor);
				Telerik.Windows.DragDrop.DragDropManager.AddDropHandler(EmailGrid, DragDropHandlerEmails);
				Telerik.Windows.DragDrop.DragDropManager.AddDropHandler(BilderGrid, DragDropHandlerBilder);

				// Sets up the Freigabe column filter so that the distinct value false is selected,
				// meaning only rows with Freigabe false show at first. Suspending notifications
				// around the change lets the filter apply once, after ResumeNotifications, and not
				// in between.
				var column = StundenGrid.Columns["Freigabe"];
				column.ColumnFilterDescriptor.SuspendNotifications();
				column.ColumnFilterDescriptor.DistinctFilter.AddDistinctValue(false);
				column.ColumnFilterDescriptor.ResumeNotifications();
			}
			catch (Exception ex)
			{
				// Any failure during setup, including a missing Freigabe column, is shown to the
				// user and the page is left half wired; later handlers may then be missing.
				BDEMessage.ShowError("Error ProjectPage()", ex);
			}
		}

		/// <summary>
		/// Finalizer that detaches ContextChanged from this page's own DataContextChanged event.
		/// </summary>
		~ProjectPageKiTime()
		{
			DataContextChanged -= ContextChanged;
		}
		/// <summary>
		/// Marks Backspace as handled so the key goes no further than the element this handler is
		/// attached to; every other key passes through unchanged.
		/// </summary>
		private void AvoidBackspace(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Back)
				e.Handled = true;
		}

		/// <summary>
		/// Runs whenever the page gets a new view model. It restores the stored tab index and hands
		/// the grids to their contexts. The bounds check skips restoring when the index
		/// is -1 or beyond the tabs present; for example, index 2 with two tabs leaves the current
		/// tab as it is.
		/// </summary>
		private void ContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (DataContext is MainWindowViewModel context)
			{
				if (context.SelectedProjektDatenTabIndex >= 0 && context.SelectedProjektDatenTabIndex < radTabControl.Items.Count)
				{
					context.SelectedProjektDatenTab = (RadTabItem)radTabControl.Items[context.SelectedProjektDatenTabIndex];
				}

				// Hands StundenGrid's SelectedItems and each grid to its sub-context; because this
				// runs on every DataContext change, each new view model is wired to the same
				// controls of this page.
				context.StundenfreigabeContext.SelectedStunden = StundenGrid.SelectedItems;
				context.StundenfreigabeContext.Grid = StundenGrid;
				context.LagermaterialContext.Grid = StuecklisteGrid;
				context.KreditorenContext.Grid = KreditorenGrid;
				context.TicketContext.Grid = TicketGrid;
				context.DokumentContext.Grid = DokumentGrid;
				context.MobilienContext.Grid = MobilienGrid;
			}
		}

		/// <summary>
		/// Sets the cue's drop flag from the current effects; for example, DragDropEffects.None
		/// marks the cue as not droppable. The cursor is always set to the arrow, and Handled stops
		/// the default feedback cursor from replacing it.
		/// </summary>
		private void OnGiveFeedback(object sender, Telerik.Windows.DragDrop.GiveFeedbackEventArgs e)
		{
			if (_currentCue != null)
			{
				_currentCue.IsDropPossible = e.Effects != DragDropEffects.None;
			}
			e.SetCursor(Cursors.Arrow);
			e.Handled = true;
		}

		private void DragEnterHandler(object sender, Telerik.Windows.DragDrop.DragEventArgs e)
		{
			GridViewRow currentRow = null;
			// Each drag over a drop grid is accepted with all effects; whether the drop is then
			// used is decided in the drop handler.
			e.Effects = DragDropEffects.All;
			if (e.OriginalSource is FrameworkElement source)
			{
				// Finds the GridViewRow enclosing the element under the pointer; over a header or
				// empty grid space none is found and no visual state changes.
				currentRow = TreeHelper.FindParent<GridViewRow>(source);
			}

			if (currentRow != null)
			{
				// Shows the hovered row in its MouseOver state as a drop target; DragLeaveHandler
				// puts it back to Normal.
				VisualStateManager.GoToState(currentRow, "MouseOver", true);
			}

			e.Handled = true;
		}

		private void DragLeaveHandler(object sender, Telerik.Windows.DragDrop.DragEventArgs e)
		{
			if (e.OriginalSource is FrameworkElement source)
			{
				GridViewRow row = TreeHelper.FindParent<GridViewRow>(source);
				if (row != null)
				{
					// Restores the row that the drag leaves; without this, rows entered during a
					// drag would keep their hover look.
					VisualStateManager.GoToState(row, "Normal", true);
				}
			}

			e.Handled = true;
		}

		private void DragDropHandlerDoks(object sender, Telerik.Windows.DragDrop.DragEventArgs e)
		{
			if (DataContext != null)
			{
				if (DataContext is MainWindowViewModel context)
				{
					// When the document model is read-only the drop is ignored, but it is still
					// marked handled below.
					if (!context.DokumentContext.Sec.IsModelReadOnly)
					{
						// A Windows file drop passes its list of paths with false; any other drag
						// data goes through Utils.GetOutlookDoks and is passed with true, so the
						// flag tells the context which path the data came from.
						if (e.Data is DataObject dataObject && dataObject.ContainsFileDropList())
						{
							StringCollection droppedFilePaths = dataObject.GetFileDropList();
							context.DokumentContext.DragAndDropArtikel(droppedFilePaths, false);
						}
						else
						{
							// Outlook drag and drop
							context.DokumentContext.DragAndDropArtikel(Utils.GetOutlookDoks(e),true);
						}
					}
				}
			}

			// Set on every path, including read-only and non-MainWindowViewModel cases, so the
			// drop event stops here.
			e.Handled = true;
		}

		private void DragDropHandlerKreditor(object sender, Telerik.Windows.DragDrop.DragEventArgs e)
		{
			if (DataContext != null)
			{
				if (DataContext is MainWindowViewModel context)
				{
					// Same flow as DragDropHandlerDoks, against KreditorenContext: file drop lists
					// with false, anything else through Utils.GetOutlookDoks with true.
					DataObject dataObject = e.Data as DataObject;
					if (!context.KreditorenContext.Sec.IsModelReadOnly)
					{
						if (dataObject != null && dataObject.ContainsFileDropList())
						{
							context.KreditorenContext.DragAndDropArtikel(dataObject.GetFileDropList(),false);
						}
						else
						{
							// Outlook drag and drop
							context.KreditorenContext.DragAndDropArtikel(Utils.GetOutlookDoks(e), true);
						}
					}
				}
			}
			e.Handled = true;
		}

		private void TicketContextMenuOpening(object sender, RadRoutedEventArgs e)
		{
			// Runs before any check, so it runs even when the menu or view model is missing.
			BusyIndicator.SetBusy();
			RadContextMenu contextMenu = sender as RadContextMenu;
			MainWindowViewModel contextView = DataContext as MainWindowViewModel;

			if (contextMenu != null && contextView?.TicketContext != null)
			{
				TicketHolder seltickets = null;

				// The row under the right-click; it is null when the click is outside any row. The
				// item's as-cast yields null for rows of another type, and null is then passed on
				// to the context.
				GridViewRow clickedRow = contextMenu.GetClickedElement<GridViewRow>();
				if (clickedRow?.Item != null)
				{
					seltickets = clickedRow.Item as TicketHolder;
					// Commits a pending cell edit on the clicked row before the menu items are
					// built from its data.
					clickedRow.CommitEdit();
				}

				contextMenu.ItemsSource = contextView.TicketContext.GetContextMenuItems(seltickets);
			}
		}
		private void TicketMenuItemClick(object sender, RadRoutedEventArgs e)
		{
			RadContextMenu contextMenu = sender as RadContextMenu;
			MainWindowViewModel contextView = DataContext as MainWindowViewModel;

			// Menu clicks arrive with the RadMenuItem as OriginalSource; its Header is expected to
			// hold the ContextMenuItem produced when the menu opened.
			if (e.OriginalSource is RadMenuItem menuSender && contextMenu != null)
			{
				ContextMenuItem menuItem = menuSender.Header as ContextMenuItem;
				GridViewRow clickedRow = contextMenu.GetClickedElement<GridViewRow>();
				if (menuItem != null && contextView?.TicketContext != null)
				{
					TicketHolder seltickets = null;
					if (clickedRow?.Item != null)
						seltickets = clickedRow.Item as TicketHolder;
					// The row is looked up again at click time, and a null ticket is passed when
					// no TicketHolder row was clicked.
					contextView.TicketContext.TicketMenuAction(menuItem, seltickets);
				}
			}
		}

		private void KreditorContextMenuOpen(object sender, RadRoutedEventArgs e)
		{
			BusyIndicator.SetBusy();
			RadContextMenu contextMenu = sender as RadContextMenu;
			MainWindowViewModel contextView = DataContext as MainWindowViewModel;

			if (contextView?.KreditorenContext != null && contextMenu != null)
			{
				KreditorHolder kreditor = null;

				GridViewRow clickedRow = contextMenu.GetClickedElement<GridViewRow>();
				if (clickedRow?.Item != null)
				{
					kreditor = clickedRow.Item as KreditorHolder;
					clickedRow.CommitEdit();
				}

				// Same opening pattern as the ticket menu: the clicked KreditorHolder or null,
				// with any edit on that row committed first.
				contextMenu.ItemsSource = contextView.KreditorenContext.GetContextMenuItems(kreditor);
			}

		}

		private void KreditorMenuItemClick(object sender, RadRoutedEventArgs e)
		{
			RadContextMenu contextMenu = sender as RadContextMenu;
			MainWindowViewModel contextView = DataContext as MainWindowViewModel;

			if (e.OriginalSource is RadMenuItem menuSender && contextMenu != null)
			{
				ContextMenuItem menuItem = menuSender.Header as ContextMenuItem;
				GridViewRow clickedRow = contextMenu.GetClickedElement<GridViewRow>();
				if (menuItem != null && contextView?.KreditorenContext != null)
				{
					//Kreditordetail Kontextmenu
					if (clickedRow?.Item != null)
					{
						KreditorHolder krdItem = clickedRow.Item as KreditorHolder;
						if (krdItem != null)
						{
							contextView.KreditorenContext.MenuAction(menuItem, krdItem);
						}
						else
						{
							//Kreditorhead Kontextmenu
							KreditorHeadHolder head = clickedRow.Item as KreditorHeadHolder;
							if (head != null)
								contextView.KreditorenContext.HeadMenuAction(menuItem, head);
						}
					}

				}
			}
		}

		private void KreditorHeadContextMenuOpening(object sender, RadRoutedEventArgs e)
		{
			BusyIndicator.SetBusy();
			// Commits any edit across the whole KreditorenGrid, not just the clicked row, before
			// the head menu is built.
			KreditorenGrid.CommitEdit();
			RadContextMenu contextMenu = sender as RadContextMenu;
			MainWindowViewModel contextView = DataContext as MainWindowViewModel;

			if (contextView?.KreditorenContext != null && contextMenu != null)
			{
				KreditorHeadHolder head = null;

				GridViewRow clickedRow = contextMenu.GetClickedElement<GridViewRow>();
				if (clickedRow?.Item != null)
				{
					head = clickedRow.Item as KreditorHeadHolder;
					clickedRow.CommitEdit();
				}

				contextMenu.ItemsSource = contextView.KreditorenContext.GetContextHeadMenuItems(head);
			}
		}

		private void KreditorHeadMenuItemClick(object sender, RadRoutedEventArgs e)
		{
			RadContextMenu contextMenu = sender as RadContextMenu;
			MainWindowViewModel contextView = DataContext as MainWindowViewModel;

			if (e.OriginalSource is RadMenuItem menuSender && contextMenu != null)
			{
				ContextMenuItem menuItem = menuSender.Header as ContextMenuItem;
				GridViewRow clickedRow = contextMenu.GetClickedElement<GridViewRow>();
				if (menuItem != null && contextView?.KreditorenContext != null)
				{
					//Kreditorhead Kontextmenu
					KreditorHeadHolder head = null;
					// Unlike KreditorMenuItemClick, the head action is called even when no row was
					// clicked, with a null head.
					if (clickedRow?.Item != null)
						head = clickedRow.Item as KreditorHeadHolder;
					contextView.KreditorenContext.HeadMenuAction(menuItem, head);
				}
			}
		}

		/// <summary>
		/// Called for each row the Kreditoren grid loads; only rows bound to a KreditorHeadHolder
		/// are changed.
		/// </summary>
		private void KreditorenRowLoaded(object sender, RowLoadedEventArgs e)
		{

			GridViewRow row = e.Row as GridViewRow;
			KreditorHeadHolder head = e.DataElement as KreditorHeadHolder;
			MainWindowViewModel contextView = DataContext as MainWindowViewModel;

			if (row != null && head != null && contextView?.KreditorenContext != null)
			{
				// The expand toggle is offered only when the head has detail rows; for example, a
				// head with 0 details gets no expander, and a head with 3 does.
				row.IsExpandable = head.KreditorenDetail.Count > 0;
				// Stores the row on the head so code that holds the head can reach its visible
				// row; each load overwrites it with the row now showing that head.
				head.GridRow = row;
			}

		}

		private void AdressenContextMenuOpening(object sender, RadRoutedEventArgs e)
		{
			BusyIndicator.SetBusy();
			RadContextMenu contextMenu = sender as RadContextMenu;
			MainWindowViewModel contextView = DataContext as MainWindowViewModel;

			if (contextView?.ProjektDatenContext != null && contextMenu != null)
			{
				ProjAdrHolder adr = null;

				GridViewRow clickedRow = contextMenu.GetClickedElement<GridViewRow>();
				if (clickedRow?.Item != null)
				{
					adr = clickedRow.Item as ProjAdrHolder;
					clickedRow.CommitEdit();
				}
				contextMenu.ItemsSource = contextView.ProjektDatenContext.GetContextHeadMenuItems(adr);
			}

		}

		private void AdressenMenuItemClick(object sender, RadRoutedEventArgs e)
		{
			RadContextMenu contextMenu = sender as RadContextMenu;
			MainWindowViewModel contextView = DataContext as MainWindowViewModel;

			if (e.OriginalSource is RadMenuItem menuSender && contextMenu != null)
			{
				ContextMenuItem menuItem = menuSender.Header as ContextMenuItem;
				GridViewRow clickedRow = contextMenu.GetClickedElement<GridViewRow>();
				if (menuItem != null && contextView?.ProjektDatenContext != null)
				{
					ProjAdrHolder projadr = null;
					if (clickedRow?.Item != null)
						projadr = clickedRow.Item as ProjAdrHolder;
					// Unlike the other sub-contexts, this action also receives the whole view
					// model as its first argument.
					contextView.ProjektDatenContext.HeadMenuAction(contextView, menuItem, projadr);
				}
			}
		}

		private void LagermaterialHeadContextMenuOpening(object sender, RadRoutedEventArgs e)
		{
			BusyIndicator.SetBusy();
			RadContextMenu contextMenu = sender as RadContextMenu;
			MainWindowViewModel contextView = DataContext as MainWindowViewModel;

			if (contextView?.LagermaterialContext != null && contextMenu != null)
			{
				StuecklisteHeadHolder stkHead = null;

				GridViewRow clickedRow = contextMenu.GetClickedElement<GridViewRow>();
				if (clickedRow?.Item != null)
				{
					stkHead = clickedRow.Item as StuecklisteHeadHolder;
					clickedRow.CommitEdit();
				}
				contextMenu.ItemsSource = contextView.LagermaterialContext.GetContextHeadMenuItems(stkHead);

			}

		}

		private void LagermaterialHeadContextMenuItemClick(object sender, RadRoutedEventArgs e)
		{
			RadContextMenu contextMenu = sender as RadContextMenu;
			MainWindowViewModel contextView = DataContext as MainWindowViewModel;

			if (e.OriginalSource is RadMenuItem menuSender && contextMenu != null)
			{
				ContextMenuItem menuItem = menuSender.Header as ContextMenuItem;
				GridViewRow clickedRow = contextMenu.GetClickedElement<GridViewRow>();
				if (menuItem != null && contextView?.LagermaterialContext != null)
				{
					StuecklisteHeadHolder head = null;
					if (clickedRow?.Item != null)
						head = clickedRow.Item as StuecklisteHeadHolder;
					contextView.LagermaterialContext.HeadMenuAction(menuItem, head);
				}
			}
		}

		private void LagermaterialContextMenuOpen(object sender, RadRoutedEventArgs e)
		{
			BusyIndicator.SetBusy();
			RadContextMenu contextMenu = sender as RadContextMenu;
			MainWindowViewModel contextView = DataContext as MainWindowViewModel;

			if (contextView?.LagermaterialContext != null && contextMenu != null)
			{
				StuecklisteHolder stkDetail = null;

				GridViewRow clickedRow = contextMenu.GetClickedElement<GridViewRow>();
				if (clickedRow?.Item != null)
				{
					stkDetail = clickedRow.Item as StuecklisteHolder;
					clickedRow.CommitEdit();
				}

				contextMenu.ItemsSource = contextView.LagermaterialContext.GetContextMenuItems(stkDetail);
			}

		}

		private void LagermaterialMenuItemClick(object sender, RadRoutedEventArgs e)
		{
			RadContextMenu contextMenu = sender as RadContextMenu;
			MainWindowViewModel contextView = DataContext as MainWindowViewModel;

			if (e.OriginalSource is RadMenuItem menuSender && contextMenu != null)
			{
				ContextMenuItem menuItem = menuSender.Header as ContextMenuItem;
				GridViewRow clickedRow = contextMenu.GetClickedElement<GridViewRow>();
				if (menuItem != null && contextView?.LagermaterialContext != null)
				{
					StuecklisteHolder std = null;
					if (clickedRow?.Item != null)
						std = clickedRow.Item as StuecklisteHolder;
					contextView.LagermaterialContext.MenuAction(menuItem, std);
				}
			}
		}

		private void StuecklisteRowLoaded(object sender, RowLoadedEventArgs e)
		{
			GridViewRow row = e.Row as GridViewRow;
			StuecklisteHeadHolder head = e.DataElement as StuecklisteHeadHolder;
			MainWindowViewModel contextView = DataContext as MainWindowViewModel;

			if (row != null && head != null && contextView?.LagermaterialContext != null)
			{
				// A bill-of-materials head is expandable if it has any details or any Einteilung
				// entries; for example, 0 details and 2 Einteilungen still give an expander, while
				// 0 and 0 give none.
				row.IsExpandable = head.StuecklisteDetail.Count > 0 || head.StuecklisteEinteilung.Count > 0;
				head.GridRow = row;
			}

		}

		/// <summary>
		/// Same as StuecklisteRowLoaded except that only StuecklisteDetail counts toward
		/// expandability, so heads with only Einteilung entries get no expander here.
		/// </summary>
		private void CockpitRowLoaded(object sender, RowLoadedEventArgs e)
		{
			GridViewRow row = e.Row as GridViewRow;
			StuecklisteHeadHolder head = e.DataElement as StuecklisteHeadHolder;
			MainWindowViewModel contextView = DataContext as MainWindowViewModel;

			if (row != null && head != null && contextView?.LagermaterialContext != null)
			{
				row.IsExpandable = head.StuecklisteDetail.Count > 0;
				head.GridRow = row;
			}
		}
		private void StdContextMenuOpening(object sender, RadRoutedEventArgs e)
		{
			BusyIndicator.SetBusy();
			RadContextMenu contextMenu = sender as RadContextMenu;
			MainWindowViewModel contextView = DataContext as MainWindowViewModel;

			if (contextView?.StundenfreigabeContext != null && contextMenu != null)
			{
				StdHolder std = null;
				GridViewRow clickedRow = contextMenu.GetClickedElement<GridViewRow>();
				if (clickedRow?.Item != null)
				{
					std = clickedRow.Item as StdHolder;
					clickedRow.CommitEdit();
				}
				// With zero or one selected row, the selection is replaced by the right-clicked
				// row, so the menu acts on what was clicked. With two or more selected, the
				// selection is kept; for example, with 3 rows selected, right-clicking a fourth
				// row leaves the 3 selected.
				if (StundenGrid.SelectedItems.Count <= 1)
				{
					StundenGrid.SelectedItems.Clear();
					// When the click was outside any row, the selection is only cleared.
					if (clickedRow != null) clickedRow.IsSelected = true;
				}

				contextMenu.ItemsSource = contextView.StundenfreigabeContext.GetContextMenuItems(std);
			}

		}

		private void StdMenuItemClick(object sender, RadRoutedEventArgs e)
		{
			RadContextMenu contextMenu = sender as RadContextMenu;
			MainWindowViewModel contextView = DataContext as MainWindowViewModel;

			if (e.OriginalSource is RadMenuItem menuSender && contextMenu != null)
			{
				ContextMenuItem menuItem = menuSender.Header as ContextMenuItem;
				GridViewRow clickedRow = contextMenu.GetClickedElement<GridViewRow>();
				if (menuItem != null && contextView?.StundenfreigabeContext != null) {
					StdHolder std = null;
					if (clickedRow?.Item != null)
						std = clickedRow.Item as StdHolder;
					contextView.StundenfreigabeContext.MenuAction(menuItem, std);
				}
			}
		}

		private void MobilienContextMenuOpening(object sender, RadRoutedEventArgs e)
		{
			BusyIndicator.SetBusy();
			RadContextMenu contextMenu = sender as RadContextMenu;
			MainWindowViewModel contextView = DataContext as MainWindowViewModel;

			if (contextView?.MobilienContext != null && contextMenu != null)
			{
				MobilieHolder mob = null;

				GridViewRow clickedRow = contextMenu.GetClickedElement<GridViewRow>();
				if (clickedRow?.Item != null)
				{
					mob = clickedRow.Item as MobilieHolder;
					clickedRow.CommitEdit();
				}
				contextMenu.ItemsSource = contextView.MobilienContext.GetContextMenuItems(mob);
			}


		}

		private void MobilienContextMenuItemClick(object sender, RadRoutedEventArgs e)
		{
			RadContextMenu contextMenu = sender as RadContextMenu;
			MainWindowViewModel contextView = DataContext as MainWindowViewModel;

			if (e.OriginalSource is RadMenuItem menuSender && contextMenu != null)
			{
				ContextMenuItem menuItem = menuSender.Header as ContextMenuItem;
				GridViewRow clickedRow = contextMenu.GetClickedElement<GridViewRow>();
				if (menuItem != null && contextView?.MobilienContext != null) {
					MobilieHolder mobilie = null;
					if (clickedRow?.Item != null)
						mobilie = clickedRow.Item as MobilieHolder;
					contextView.MobilienContext.MenuAction(menuItem, mobilie);
				}
			}
		}

		/// <summary>
		/// Handles row loading for every level of the cost/income cockpit hierarchy.
		/// </summary>
		private void KostenEinnahmenCockpitRowLoaded(object sender, RowLoadedEventArgs e)
		{
			// Each level's grid shows its Childs through this same template, so every level can be opened.
			var levelGrid = (RadGridView)sender;
			// Sets the template on whichever grid raised the event, top level or nested, and is
			// repeated on every row load of that grid. FindResource looks upward from that grid
			// and throws if the key is not found.
			levelGrid.HierarchyChildTemplate = (DataTemplate)levelGrid.FindResource("KostenEinnahmenCockpitTemplate");
			GridViewRow row = e.Row as GridViewRow;
			CockbitItem cockbitItem = e.DataElement as CockbitItem;
			MainWindowViewModel contextView = DataContext as MainWindowViewModel;

			if (row != null && cockbitItem != null && contextView?.CockpitContext != null)
			{
				// Kosten rows are forced to load collapsed; rows of other item types keep their
				// current expanded state.
				if (cockbitItem.ItemType == Constants.CockbitItemType.Kosten)
				{
					row.IsExpanded = false;
				}
			}

		}

		private void DokumentContextMenuOpening(object sender, RadRoutedEventArgs e)
		{
			BusyIndicator.SetBusy();
			RadContextMenu contextMenu = sender as RadContextMenu;
			MainWindowViewModel contextView = DataContext as MainWindowViewModel;

			if (contextView?.DokumentContext != null && contextMenu != null)
			{
				// get the item that was clicked
				DokHolder dok = null;
				GridViewRow clickedRow = contextMenu.GetClickedElement<GridViewRow>();
				if (clickedRow?.Item != null)
				{
					dok = clickedRow.Item as DokHolder;
					clickedRow.CommitEdit();
				}

				// The document grid's menu comes from GetContextHeadMenuItems, even though the
				// clicked item is a DokHolder.
				contextMenu.ItemsSource = contextView.DokumentContext.GetContextHeadMenuItems(dok);
			}

		}

		private void DokumenteMenuItemClick(object sender, RadRoutedEventArgs e)
		{
			RadContextMenu contextMenu = sender as RadContextMenu;
			MainWindowViewModel contextView = DataContext as MainWindowViewModel;

			if (e.OriginalSource is RadMenuItem menuSender && contextMenu != null)
			{
				ContextMenuItem menuItem = menuSender.Header as ContextMenuItem;
				GridViewRow clickedRow = contextMenu.GetClickedElement<GridViewRow>();
				if (menuItem != null && contextView?.DokumentContext != null) {
					DokHolder dok = null;
					if (clickedRow?.Item != null)
						dok = clickedRow.Item as DokHolder;
					// Closes the menu before the action runs, so it is no longer open while the
					// action executes; Abzug, Email, Bilder, Einteilung and Cockpit clicks do the
					// same.
					contextMenu.IsOpen = false;
					contextView.DokumentContext.HeadMenuAction(menuItem, dok);
				}
			}
		}

		private void FreigabePreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			// Commits any pending StundenGrid edit on mouse-down in the preview phase, before the
			// click reaches the element under the pointer.
			StundenGrid.CommitEdit();
		}

		/// <summary>
		/// No row is passed to OpenDok; which document opens is decided inside DokumentContext.
		/// </summary>
		private void DokGridMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (DataContext is MainWindowViewModel contextView)
				contextView.DokumentContext.OpenDok();

		}
		private void KreditorGridMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (DataContext is MainWindowViewModel contextView)
				contextView.KreditorenContext.OpenDok();

		}

		private void AbzugContextMenuOpening(object sender, RadRoutedEventArgs e)
		{
			BusyIndicator.SetBusy();
			RadContextMenu contextMenu = sender as RadContextMenu;
			MainWindowViewModel contextView = DataContext as MainWindowViewModel;

			// Only the view model and menu are checked here; AbzugContext itself is used without
			// its own null check.
			if (contextView != null && contextMenu != null)
			{
				AbzugHolder abzug = null;
				GridViewRow clickedRow = contextMenu.GetClickedElement<GridViewRow>();
				if (clickedRow?.Item != null)
				{
					abzug = clickedRow.Item as AbzugHolder;
					clickedRow.CommitEdit();
				}
				contextMenu.ItemsSource = contextView.AbzugContext.GeMenuItems(abzug);
			}
		}

		private void AbzugMenuItemClick(object sender, RadRoutedEventArgs e)
		{
			RadContextMenu contextMenu = sender as RadContextMenu;
			MainWindowViewModel contextView = DataContext as MainWindowViewModel;

			if (contextView != null && e.OriginalSource is RadMenuItem menuSender && contextMenu != null)
			{
				ContextMenuItem menuItem = menuSender.Header as ContextMenuItem;
				GridViewRow clickedRow = contextMenu.GetClickedElement<GridViewRow>();
				if (menuItem != null)
				{
					AbzugHolder abzug = null;
					if (clickedRow?.Item != null)
						abzug = clickedRow.Item as AbzugHolder;
					contextMenu.IsOpen = false;
					contextView.AbzugContext.MenuAction(menuItem, abzug);
				}

			}
		}

		private void RTFBox_Initialized(object sender, EventArgs e)
		{
			var rtfBox = sender as RadRichTextBox;
			if (rtfBox != null)
			{
				// When Utils.GetDic returns a dictionary, it is registered with the box's spell
				// checker for the de-CH culture; when it returns null, spell checking is turned
				// off for this box.
				RadDictionary radDictionary = Utils.GetDic();
				if (radDictionary != null)
					((DocumentSpellChecker)rtfBox.SpellChecker).AddDictionary(radDictionary, new CultureInfo("de-CH"));
				else
					rtfBox.IsSpellCheckingEnabled = false;
			}
		}
		private void EmailGridMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (DataContext is MainWindowViewModel contextView)
				contextView.EmailContext.OpenDok();

		}

		private void EmailMenuOpening(object sender, RadRoutedEventArgs e)
		{
			// Same opening pattern as the document grid, but items come from
			// EmailContext.GetMenuItems and the row item is read as DokHolder.
			BusyIndicator.SetBusy();
			RadContextMenu contextMenu = sender as RadContextMenu;
			MainWindowViewModel contextView = DataContext as MainWindowViewModel;

			if (contextView != null && contextMenu != null)
			{
				DokHolder dok = null;
				GridViewRow clickedRow = contextMenu.GetClickedElement<GridViewRow>();
				if (clickedRow?.Item != null)
				{
					dok = clickedRow.Item as DokHolder;
					clickedRow.CommitEdit();
				}
				contextMenu.ItemsSource = contextView.EmailContext.GetMenuItems(dok);
			}


		}

		private void EmailMenuClick(object sender, RadRoutedEventArgs e)
		{
			RadContextMenu contextMenu = sender as RadContextMenu;
			MainWindowViewModel contextView = DataContext as MainWindowViewModel;

			if (contextView != null && e.OriginalSource is RadMenuItem menuSender && contextMenu != null)
			{
				ContextMenuItem menuItem = menuSender.Header as ContextMenuItem;
				GridViewRow clickedRow = contextMenu.GetClickedElement<GridViewRow>();
				if (menuItem != null)
				{
					DokHolder dok = null;
					if (clickedRow?.Item != null)
						dok = clickedRow.Item as DokHolder;
					contextMenu.IsOpen = false;
					contextView.EmailContext.MenuAction(menuItem, dok);
				}

			}
		}
		private void BilderMenuOpening(object sender, RadRoutedEventArgs e)
		{
			BusyIndicator.SetBusy();
			RadContextMenu contextMenu = sender as RadContextMenu;
			MainWindowViewModel contextView = DataContext as MainWindowViewModel;

			if (contextView != null && contextMenu != null)
			{
				DokHolder dok = null;
				GridViewRow clickedRow = contextMenu.GetClickedElement<GridViewRow>();
				if (clickedRow?.Item != null)
				{
					dok = clickedRow.Item as DokHolder;
					clickedRow.CommitEdit();
				}
				// Picture rows are also read as DokHolder and handled by BilderContext.
				contextMenu.ItemsSource = contextView.BilderContext.GetMenuItems(dok);
			}


		}

		private void BilderMenuClick(object sender, RadRoutedEventArgs e)
		{
			RadContextMenu contextMenu = sender as RadContextMenu;
			MainWindowViewModel contextView = DataContext as MainWindowViewModel;

			if (contextView != null && e.OriginalSource is RadMenuItem menuSender && contextMenu != null)
			{
				ContextMenuItem menuItem = menuSender.Header as ContextMenuItem;
				GridViewRow clickedRow = contextMenu.GetClickedElement<GridViewRow>();
				if (menuItem != null)
				{
					DokHolder dok = null;
					if (clickedRow?.Item != null)
						dok = clickedRow.Item as DokHolder;
					contextMenu.IsOpen = false;
					contextView.BilderContext.MenuAction(menuItem, dok);
				}

			}
		}

		private void BilderGridMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (DataContext is MainWindowViewModel contextView)
				contextView.BilderContext.OpenDok();

		}

		private void DragDropHandlerEmails(object sender, Telerik.Windows.DragDrop.DragEventArgs e)
		{
			if (DataContext != null)
			{
				if (DataContext is MainWindowViewModel context)
				{
					if (!context.EmailContext.Sec.IsModelReadOnly)
					{
						if (e.Data is DataObject dataObject && dataObject.ContainsFileDropList())
						{

							StringCollection droppedFilePaths = dataObject.GetFileDropList();
							context.EmailContext.DragAndDropEmail(droppedFilePaths, false);
						}
						else
						{

							// Outlook drag and drop. et outlook doks from e
							context.EmailContext.DragAndDropEmail(Utils.GetOutlookDoks(e), true);
						}
					}
				}
			}
			e.Handled = true;
		}

		private void DragDropHandlerBilder(object sender, Telerik.Windows.DragDrop.DragEventArgs e)
		{
			if (DataContext != null)
			{
				if (DataContext is MainWindowViewModel context)
				{
					// Same flow as the other drop handlers, routed to
					// BilderContext.DragAndDropEmail with false for file paths and true for data
					// read by Utils.GetOutlookDoks.
					if (!context.BilderContext.Sec.IsModelReadOnly)
					{
						if (e.Data is DataObject dataObject && dataObject.ContainsFileDropList())
						{

							StringCollection droppedFilePaths = dataObject.GetFileDropList();
							context.BilderContext.DragAndDropEmail(droppedFilePaths, false);
						}
						else
						{

							// Outlook drag and drop. et outlook doks from e
							context.BilderContext.DragAndDropEmail(Utils.GetOutlookDoks(e), true);
						}
					}
				}
			}
			e.Handled = true;
		}

		private void StuecklisteEinteilungMenuOpen(object sender, RadRoutedEventArgs e)
		{
			BusyIndicator.SetBusy();
			RadContextMenu contextMenu = sender as RadContextMenu;
			MainWindowViewModel contextView = DataContext as MainWindowViewModel;

			if (contextMenu != null && contextView != null)
			{
				StuecklisteEinteilungHolder einDetail = null;

				GridViewRow clickedRow = contextMenu.GetClickedElement<GridViewRow>();
				if (clickedRow?.Item != null)
				{
					einDetail = clickedRow.Item as StuecklisteEinteilungHolder;
					clickedRow.CommitEdit();
				}

				// The Einteilung menu is built by LagermaterialContext, the same context that
				// serves the bill-of-materials grids.
				contextMenu.ItemsSource = contextView.LagermaterialContext.GetStuecklisteEinteilungMenu(einDetail);
			}

		}

		private void StuecklisteEinteilungMenuClick(object sender, RadRoutedEventArgs e)
		{
			BusyIndicator.SetBusy();
			RadContextMenu contextMenu = sender as RadContextMenu;
			MainWindowViewModel contextView = DataContext as MainWindowViewModel;

			if (contextView != null && e.OriginalSource is RadMenuItem menuSender && contextMenu != null)
			{
				ContextMenuItem menuItem = menuSender.Header as ContextMenuItem;
				GridViewRow clickedRow = contextMenu.GetClickedElement<GridViewRow>();
				if (menuItem != null)
				{
					StuecklisteEinteilungHolder einDetail = null;
					if (clickedRow?.Item != null)
						einDetail = clickedRow.Item as StuecklisteEinteilungHolder;
					contextMenu.IsOpen = false;
					contextView.LagermaterialContext.StuecklisteEinteilungMenuAction(menuItem, einDetail);
				}

			}

		}
		private void HeaderClick(object sender, MouseButtonEventArgs e)
		{
			MainWindowViewModel contextView = DataContext as MainWindowViewModel;
			// For a read-only document model it returns before the busy call; with no view model
			// it goes on to the busy call, and the check below then does nothing.
			if (contextView != null && contextView.DokumentContext.Sec.IsModelReadOnly)
				return;

			BusyIndicator.SetBusy();
			if (contextView != null && contextView.DokumentContext.SelectedDokument != null &&
				!contextView.DokumentContext.SelectedDokument.ReadOnly)
			{
				// Sets ActiveRtfBox to header before the editor opens, so the editor, bound to the
				// same document, has the header as its active text box; FooterClick sets footer.
				contextView.DokumentContext.SelectedDokument.ActiveRtfBox = Constants.TemplateType.header;
				RTFFullEditor editor = new RTFFullEditor{
					DataContext = contextView.DokumentContext.SelectedDokument,
					Owner = Window.GetWindow(this)
				};
				// ShowDialog blocks until the editor closes; Owner ties the dialog to the window
				// that contains this page. Handled is set only when the editor was actually shown.
				editor.ShowDialog();
				e.Handled = true;
			}
		}

		/// <summary>
		/// Same steps as HeaderClick, with the document's active text box set to footer.
		/// </summary>
		private void FooterClick(object sender, MouseButtonEventArgs e)
		{
			MainWindowViewModel contextView = DataContext as MainWindowViewModel;
			if (contextView != null && contextView.DokumentContext.Sec.IsModelReadOnly)
				return;

			BusyIndicator.SetBusy();
			if (contextView != null && contextView.DokumentContext.SelectedDokument != null &&
				!contextView.DokumentContext.SelectedDokument.ReadOnly)
			{
				contextView.DokumentContext.SelectedDokument.ActiveRtfBox = Constants.TemplateType.footer;
				RTFFullEditor editor = new RTFFullEditor{
					DataContext = contextView.DokumentContext.SelectedDokument,
					Owner = Window.GetWindow(this)
				};
				editor.ShowDialog();
				e.Handled = true;
			}
		}

		private void CockpitMenuOpening(object sender, RadRoutedEventArgs e)
		{
			BusyIndicator.SetBusy();
			RadContextMenu contextMenu = sender as RadContextMenu;
			MainWindowViewModel contextView = DataContext as MainWindowViewModel;

			if (contextMenu != null && contextView != null)
			{
				CockbitItem detail = null;

				GridViewRow clickedRow = contextMenu.GetClickedElement<GridViewRow>();
				if (clickedRow?.Item != null)
				{
					detail = clickedRow.Item as CockbitItem;
					clickedRow.CommitEdit();
				}

				// Both menu building and the click action go through CockpitContext; CockbitItem
				// is the type name as used here.
				contextMenu.ItemsSource = contextView.CockpitContext.GetCockbitMenu(detail);
			}
		}

		private void CockpitMenuClick(object sender, RadRoutedEventArgs e)
		{
			BusyIndicator.SetBusy();
			RadContextMenu contextMenu = sender as RadContextMenu;
			MainWindowViewModel contextView = DataContext as MainWindowViewModel;

			if (contextView != null && e.OriginalSource is RadMenuItem menuSender && contextMenu != null)
			{
				ContextMenuItem menuItem = menuSender.Header as ContextMenuItem;
				GridViewRow clickedRow = contextMenu.GetClickedElement<GridViewRow>();
				if (menuItem != null)
				{
					CockbitItem detail = null;
					if (clickedRow?.Item != null)
						detail = clickedRow.Item as CockbitItem;
					contextMenu.IsOpen = false;
					contextView.CockpitContext.CockbitMenuAction(menuItem, detail);
				}

			}

		}
		/// <summary>
		/// Passes the grid's selected item, cast to Utilities.ComboBoxItem, to
		/// InsertProjektAdresse; if the sender is not a RadGridView, or the selection is of another
		/// type, null is passed.
		/// </summary>
		private void InsertAdresse(object sender, MouseButtonEventArgs e)
		{
			BusyIndicator.SetBusy();
			RadGridView grdAdresse = sender as RadGridView;
			MainWindowViewModel dataContext = DataContext as MainWindowViewModel;

			// The null-conditional skips the call when DataContext is not a MainWindowViewModel,
			// but ProjektDatenContext itself is used without a null check.
			dataContext?.ProjektDatenContext.InsertProjektAdresse(grdAdresse?.SelectedItem as Utilities.ComboBoxItem);
		}

	}
}
