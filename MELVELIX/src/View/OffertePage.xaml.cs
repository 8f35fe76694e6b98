/*
 * Code-behind for an offer page that connects a catalogue tree (ArtikelTree) and a hierarchical
 * article grid (ArtikelGrid) to the ProjektOfferteContext of a MainWindowViewModel held in
 * DataContext. Drag and drop runs through handlers that share state in fields: the two drag-init
 * handlers set _dataGridMoving and _movingArtikel, DragEnterHandler records the hovered column in
 * _actualColumnIndex, and the drop handlers read all three to choose between copying, moving and
 * inserting an article. Nested child grids get their styling, bindings and hand-built columns
 * once, when they first load data. The grid's context menu stores the clicked row and its grids on
 * opening, and the menu click passes them back to the view model. Rich-text remark boxes get a
 * spell-check dictionary and open a modal full editor on double click.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using Telerik.Windows;
using Telerik.Windows.Controls;
using GridViewColumn = Telerik.Windows.Controls.GridViewColumn;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.TreeView;
using Telerik.Windows.Data;
using Telerik.Windows.DragDrop;
using Telerik.Windows.Documents.Proofing;
using Brushes = System.Windows.Media.Brushes;
using Image = System.Windows.Controls.Image;
using TextBlock = System.Windows.Controls.TextBlock;
using ProjektArtikelListItem = MELVELIX.ViewModel.ProjektArtikelListItem;
using DragEventArgs = Telerik.Windows.DragDrop.DragEventArgs;
using GiveFeedbackEventArgs = Telerik.Windows.DragDrop.GiveFeedbackEventArgs;
using Binding = System.Windows.Data.Binding;


namespace MELVELIX.View
{
	/// <summary>
	/// Interaction logic for OffertePage.xaml
	/// </summary>
	public partial class OffertePage
	{
		/// <summary>
		/// Cue built by TreeOnDragInit; OnGiveFeedback switches its IsDropPossible while the drag
		/// runs.
		/// </summary>
		private TreeViewDragCue _currentCue;
		/// <summary>
		/// The clicked row and its enclosing and first nested grid are set in
		/// ArtikelGridContextMenuOpening and handed to ProjektArtikelMenuAction when a menu item is
		/// clicked.
		/// </summary>
		private ProjektArtikelListItem _clickedArtikelRow;
		private RadGridView _clickeParentView;
		private RadGridView _clickeChildView;
		/// <summary>
		/// Row being dragged, taken from the grid selection in GridOnDragInit and set to null in
		/// TreeOnDragInit; DragDropHandler compares it with Utils.SelectedProjektArtikel to tell a
		/// drag from another window apart from one inside this page.
		/// </summary>
		private ProjektArtikelListItem _movingArtikel;
		/// <summary>
		/// True after GridOnDragInit passes its read-only check, false after TreeOnDragInit.
		/// </summary>
		private bool _dataGridMoving;
		/// <summary>
		/// -1 means no cell is under the pointer; otherwise it holds the TabIndex of the hovered
		/// cell, which is passed to the view model as the target column.
		/// </summary>
		private int _actualColumnIndex = -1;
		/// <summary>
		/// One drag visual is built in the constructor and reused for every grid drag;
		/// GridOnDragInit only rewrites the three text blocks.
		/// </summary>
		private readonly System.Windows.Controls.StackPanel _dragVisual;
		private readonly System.Windows.Controls.TextBlock _dragText1;
		private readonly System.Windows.Controls.TextBlock _dragText2;
		private readonly System.Windows.Controls.TextBlock _dragText3;
		private readonly ProzentConverter _prozentConveter = new ProzentConverter();
		/// <summary>
		/// Light grey at half opacity, used as the background of the computed, read-only columns in
		/// child grids.
		/// </summary>
		private readonly System.Windows.Media.SolidColorBrush _readOnlyBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(236, 236, 236)){Opacity = 0.5};
		public OffertePage()
		{
			InitializeComponent();

			// The OR keeps Utils.DesignMode true once any instance has set it, even if this page
			// is not in the designer.
			Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;
			// The grid's enter and leave handlers pass true for handledEventsToo, so they still
			// run after an inner element has marked the event handled; its drop handler does not.
			DragDropManager.AddDragInitializeHandler(ArtikelGrid, GridOnDragInit);
			DragDropManager.AddDragEnterHandler(ArtikelGrid, DragEnterHandler, true);
			DragDropManager.AddDragLeaveHandler(ArtikelGrid, DragLeaveHandler, true);
			DragDropManager.AddDropHandler(ArtikelGrid, DragDropHandler);
			// All three tree enter, leave and drop handlers pass true for handledEventsToo.
			DragDropManager.AddDragInitializeHandler(ArtikelTree, TreeOnDragInit);
			DragDropManager.AddGiveFeedbackHandler(ArtikelTree, OnGiveFeedback);
			DragDropManager.AddDragEnterHandler(ArtikelTree, TreeDragEnterHandler, true);
			DragDropManager.AddDragLeaveHandler(ArtikelTree, TreeDragLeaveHandler, true);
			DragDropManager.AddDropHandler(ArtikelTree, TreeDragDropHandler, true);
				              
			// Drag visual layout, left to right: an empty text block with a 20 px left margin as a
			// spacer, a red left arrow, then position (48 px), article number (90 px) and name
			// (300 px).
			_dragVisual = new System.Windows.Controls.StackPanel {Background = new System.Windows.Media.SolidColorBrush { Color = System.Windows.Media.Colors.BlanchedAlmond, Opacity = 0.5 }};
			_dragVisual.Orientation = System.Windows.Controls.Orientation.Horizontal;
			_dragText1 = new System.Windows.Controls.TextBlock {Margin = new Thickness(0, 0, 0, 3), Width = 48};
			_dragText2 = new System.Windows.Controls.TextBlock {Margin = new Thickness(0, 0, 0, 3), Width = 90};
			_dragText3 = new System.Windows.Controls.TextBlock {Margin = new Thickness(0, 0, 0, 3), Width = 300};
			Image leftArrow = new Image { Width = 16, Height = 16, Margin = new Thickness(0, 0, 10, 0), Source = new BitmapImage(Utils.GetImageSrc("arrow_left_red.png")) };
			_dragVisual.Children.Add(new System.Windows.Controls.TextBlock { Margin = new Thickness(20, 0, 0, 0) });
			_dragVisual.Children.Add(leftArrow);
			_dragVisual.Children.Add(_dragText1);
			_dragVisual.Children.Add(_dragText2);
			_dragVisual.Children.Add(_dragText3);

			// The finalizer removes this subscription, which only happens when the garbage
			// collector finalizes the page.
			this.DataContextChanged += OfferteDataContextChanged;
		}

		~OffertePage()
		{
			this.DataContextChanged -= OfferteDataContextChanged;
		}

		/// <summary>
		/// Undoes the MouseOver state that TreeDragEnterHandler may have set on the tree item under
		/// the pointer.
		/// </summary>
		private void TreeDragLeaveHandler(object sender, DragEventArgs e)
		{
			FrameworkElement originalSource = e.OriginalSource as FrameworkElement;
			if (originalSource != null)
			{
				RadTreeViewItem treeViewItem = originalSource.FindParent<RadTreeViewItem>();
				if (treeViewItem != null)
				{
					VisualStateManager.GoToState(treeViewItem, "Normal", true);
				}

			}

			e.Handled = true;
		}

		/// <summary>
		/// The effect is always All; the item is highlighted only when IsDropArtikelAllowed accepts
		/// it, so the highlight is the user's only sign of a valid target.
		/// </summary>
		private void TreeDragEnterHandler(object sender, DragEventArgs e)
		{
			e.Effects = DragDropEffects.All;
			FrameworkElement originalSource = e.OriginalSource as FrameworkElement;
			if (originalSource != null)
			{
				RadTreeViewItem treeViewItem = originalSource.FindParent<RadTreeViewItem>();
				if (treeViewItem != null && IsDropArtikelAllowed(treeViewItem.Item as Artikel))
					VisualStateManager.GoToState(treeViewItem, "MouseOver", true);
			}
			e.Handled = true;
		}

		/// <summary>
		/// True only when the target is an Artikel whose Art.txt_art_id matches none of the four
		/// ids from TableTxt, and the drag carries a grid row of type Artikel. Because
		/// TreeOnDragInit sets _movingArtikel to null, a drag that starts in the tree never passes
		/// this check.
		/// </summary>
		private bool IsDropArtikelAllowed(Artikel artikel)
		{
			return artikel != null && artikel.Art.txt_art_id != TableTxt.GetArtId() && artikel.Art.txt_art_id != TableTxt.GetBereichId() && artikel.Art.txt_art_id != TableTxt.GetMobilieId() && artikel.Art.txt_art_id != TableTxt.GetArbeitsartId() && _movingArtikel != null && _movingArtikel.ItemType==Constants.ProjektArtikelListItemType.Artikel;
		}


		/// <summary>
		/// Clears the highlight and checks IsDropArtikelAllowed again before Utils.ArtikelIntoStamm
		/// is called with the target tree article and the dragged grid row.
		/// </summary>
		private void TreeDragDropHandler(object sender, DragEventArgs e)
		{
			FrameworkElement originalSource = e.OriginalSource as FrameworkElement;
			RadTreeViewItem treeViewItem = originalSource.FindParent<RadTreeViewItem>();
			Artikel artikel = treeViewItem?.Item as Artikel;
			MainWindowViewModel vm = this.DataContext as MainWindowViewModel;
			if (vm != null && artikel != null)
			{
				VisualStateManager.GoToState(treeViewItem, "Normal", true);
				if (!IsDropArtikelAllowed(artikel))
					return;

				Utils.ArtikelIntoStamm(artikel, _movingArtikel);
			}
		}

		/// <summary>
		/// Marks Backspace as handled so no later handler on the event route acts on it.
		/// </summary>
		private void AvoidBackspace(object sender, KeyEventArgs e)
		{
			if(e.Key == Key.Back)
				e.Handled = true;
		}

		/// <summary>
		/// When the new context is a MainWindowViewModel with an offer, adds this page's expand and
		/// collapse methods to the static ProjektOfferteViewModel delegates and publishes
		/// ArtikelGrid as the static grid they work on.
		/// </summary>
		private void OfferteDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			MainWindowViewModel vm = this.DataContext as MainWindowViewModel;
			if (vm != null && vm.ProjektOfferteContext != null)
			{
				ProjektOfferteViewModel.ExpandAllFunction += ExpandAllFunction;
				ProjektOfferteViewModel.CollapseAllFunction += CollapseAllFunction;
				ProjektOfferteViewModel.ArtikelGrid = ArtikelGrid;
			}
		}

		/// <summary>
		/// Both methods act on the grid last stored in the static
		/// ProjektOfferteViewModel.ArtikelGrid, which DragDropHandler and OfferteDataContextChanged
		/// can set from any page.
		/// </summary>
		private void CollapseAllFunction()
		{
			ProjektOfferteViewModel.ArtikelGrid.CollapseAllHierarchyItems();
		}

		private void ExpandAllFunction()
		{
			ProjektOfferteViewModel.ArtikelGrid.ExpandAllHierarchyItems();
		}

		/// <summary>
		/// Three kinds of drop land here: a row moved inside the grids (_dataGridMoving, set in
		/// GridOnDragInit), a row dragged from another project window (it is not this page's
		/// _movingArtikel) or a catalogue article dragged in from a tree (TreeOnDragInit clears
		/// the flag).
		/// </summary>
		private void DragDropHandler(object sender, DragEventArgs e)
		{
			// Row under the drop point; null when the drop lands outside any row, and then the
			// branches below receive a null target.
			GridViewRow artikelRow = (e.OriginalSource as FrameworkElement).FindParent<GridViewRow>();
			if (artikelRow != null) VisualStateManager.GoToState(artikelRow, "Normal", true);
			MainWindowViewModel vm = this.DataContext as MainWindowViewModel;
			if (vm != null)
			{
				// A drag does not activate the window it ends in: this window's offer and grid are
				// made the current ones, as ProjektWindow.WindowActivated does, so the drop goes into
				// this offer and not into the one of the last activated window.
				var window = Window.GetWindow(this);
				if (window?.DataContext is ProjektOfferteViewModel offerte)
				{
					vm.ProjektOfferteContext = offerte;
					ProjektOfferteViewModel.ArtikelGrid = ArtikelGrid;
					window.Activate();
				}

				// The source is a project window, but the selected project row is not the one this
				// page started dragging, so it came from another window and is copied into this
				// offer.
				if (Utils.DragDropSource == Utils.DragDropSourceWindow.ProjektWindow && Utils.SelectedProjektArtikel != _movingArtikel)
				{
					vm.ProjektOfferteContext.CopyArtikelFromOtherWindow(Utils.SelectedProjektArtikel, artikelRow?.Item as ProjektArtikelListItem, e.OriginalSource as RadGridView ?? (e.OriginalSource as FrameworkElement).ParentOfType<RadGridView>(), _actualColumnIndex);
				}
				else if(_dataGridMoving && Utils.DragDropSource == Utils.DragDropSourceWindow.ProjektWindow)
				{
					// A move inside the grids needs a target row; a drop on an empty area does
					// nothing.
					if(artikelRow!=null)
						vm.ProjektOfferteContext.MoveArtikel(_movingArtikel, artikelRow.Item as ProjektArtikelListItem, _actualColumnIndex, e.OriginalSource as RadGridView ?? (e.OriginalSource as FrameworkElement).ParentOfType<RadGridView>());
				}
				else
				{
					// Catalogue drop: the article is inserted relative to the target row item
					// (possibly null), together with the grid that received the drop and the first
					// grid nested in that row.
					vm.ProjektOfferteContext.DragAndDropArtikel(Utils.SelectedArtikel, artikelRow?.Item, _actualColumnIndex, e.OriginalSource as RadGridView ?? (e.OriginalSource as FrameworkElement).ParentOfType<RadGridView>(), artikelRow?.ChildrenOfType<RadGridView>().FirstOrDefault());

				}
			}
			e.Handled = true;

		}

		/// <summary>
		/// Resets the move flag, moved row, column index and drag source first, so a tree drag never
		/// reuses state left over from an earlier grid drag.
		/// </summary>
		private void TreeOnDragInit(object sender, DragInitializeEventArgs e)
		{
			// The article comes from Utils.SelectedArtikel, not from the drag event.
			var artikel = Utils.SelectedArtikel;
			_dataGridMoving = false;
			_movingArtikel = null;
			_actualColumnIndex = -1;
			Utils.DragDropSource = Utils.DragDropSourceWindow.ArtikelWindow;
			if (artikel != null)
			{

				MainWindowViewModel vm = this.DataContext as MainWindowViewModel;
				// Dragging is cancelled for tree nodes that are not articles and for read-only
				// offers.
				if (!artikel.IsArtikel || (vm != null && vm.ProjektOfferteContext.IsReadOnly))
				{
					e.AllowedEffects = DragDropEffects.None;
					e.Cancel = true;
				}
				else
				{
					var img = new System.Windows.Controls.Image { Width = 20 };
					var bitmap = new BitmapImage();
					bitmap.BeginInit();
					// artikel.Icon is appended to the application pack URI, so it must be a path
					// to a resource inside the application.
					bitmap.UriSource = new Uri("pack://application:,,," + artikel.Icon);
					bitmap.EndInit();

					img.Source = bitmap;

					var stackPanel = new System.Windows.Controls.StackPanel();
					stackPanel.Children.Add(img);
					stackPanel.Children.Add(new TextBlock { Text = artikel.Art.art_name, VerticalAlignment = VerticalAlignment.Center });
					stackPanel.Orientation = System.Windows.Controls.Orientation.Horizontal;

					var cue = new TreeViewDragCue();
					cue.Items.Add(stackPanel);
					cue.IsDropPossible = true;

					// Offsetting the visual by the start point keeps the cue where the user
					// grabbed the item.
					e.DragVisualOffset = e.RelativeStartPoint;
					e.DragVisual = cue;

					// Kept so OnGiveFeedback can switch the cue between possible and not possible.
					this._currentCue = cue;
					e.AllowedEffects = DragDropEffects.All;
				}


			}
		}

		/// <summary>
		/// Starts a drag of a grid row, using the reusable _dragVisual as the drag image.
		/// </summary>
		private void GridOnDragInit(object sender, DragInitializeEventArgs e)
		{
			MainWindowViewModel vm = this.DataContext as MainWindowViewModel;
			// A read-only offer cancels the drag before any drag state is touched.
			if (vm != null && vm.ProjektOfferteContext.IsReadOnly)
			{
				e.AllowedEffects = DragDropEffects.None;
				e.Cancel = true;
				return;
			}
			// The drag is first marked cancelled with no effects and is only re-enabled below for
			// Position, Artikel and Komponente rows; _dataGridMoving stays true even when the drag
			// remains cancelled.
			_dataGridMoving = true;
			e.AllowedEffects = DragDropEffects.None;
			e.Cancel = true;
			var gridView = sender as RadGridView;
			// The payload is replaced by the grid's selected item, so the dragged row is the
			// selected one.
			if(gridView!=null && gridView.SelectedItem!=null)
				e.Data = gridView.SelectedItem;

			_movingArtikel = e.Data as ProjektArtikelListItem;
			if (_movingArtikel != null && (_movingArtikel.ItemType == Constants.ProjektArtikelListItemType.Position || _movingArtikel.ItemType == Constants.ProjektArtikelListItemType.Artikel || _movingArtikel.ItemType == Constants.ProjektArtikelListItemType.Komponente))
			{
				_dragText1.Text = _movingArtikel.ProjartikelPos;
				// Komponente rows show in normal weight and all other accepted types in bold; the
				// number and name texts copy that weight.
				_dragText1.FontWeight = _movingArtikel.ItemType == Constants.ProjektArtikelListItemType.Komponente ? FontWeights.Normal : FontWeights.Bold;
				// The article number appears only when the offer's ShowArtikelNummer is set,
				// matching the visibility of the number column.
				_dragText2.Visibility =vm != null && vm.ProjektOfferteContext.ShowArtikelNummer? Visibility.Visible : Visibility.Collapsed;
				_dragText2.Text = _movingArtikel.ProjartikelNummer; 
				_dragText2.FontWeight = _dragText1.FontWeight;
				_dragText3.Text = _movingArtikel.ProjartikelName;
				_dragText3.FontWeight = _dragText1.FontWeight;
				e.DragVisual = _dragVisual;
				e.DragVisualOffset = e.RelativeStartPoint;
				e.AllowedEffects = DragDropEffects.All;
				e.Cancel = false;
			}
		}
		/// <summary>
		/// Runs while a tree drag moves: the cue shows a drop as possible whenever the current
		/// effects are not None, and the cursor stays an arrow.
		/// </summary>
		private void OnGiveFeedback(object sender, GiveFeedbackEventArgs e)
		{
			if (this._currentCue != null)
			{
				this._currentCue.IsDropPossible = e.Effects != DragDropEffects.None;
			}

			e.SetCursor(Cursors.Arrow);
			e.Handled = true;
		}


		/// <summary>
		/// Sets the column index from the hovered cell and highlights the row under the pointer.
		/// </summary>
		private void DragEnterHandler(object sender, DragEventArgs e)
		{
			// Reset first, so a hover outside any cell leaves -1 for the drop.
			_actualColumnIndex = -1;
			GridViewRow artikelRow =null;
			e.Effects = DragDropEffects.All;
			FrameworkElement originalSource = e.OriginalSource as FrameworkElement;
			if (originalSource != null)
			{
				artikelRow = originalSource.FindParent<GridViewRow>();
			}

			if (artikelRow != null)
			{
				artikelRow.IsSelected = true;
				artikelRow.IsSelected = false;
				VisualStateManager.GoToState(artikelRow, "MouseOver", true);
			}
			GridViewCell artikelCell = originalSource.FindParent<GridViewCell>();
			if(artikelCell!=null)
			{
				artikelCell.Focus();
				// Cell TabIndex serves as the column index; with no cell under the pointer the
				// value stays -1.
				_actualColumnIndex = artikelCell.TabIndex;
			}
			e.Handled = true;
		}

		private void DragLeaveHandler(object sender, DragEventArgs e)
		{
			FrameworkElement originalSource = e.OriginalSource as FrameworkElement;
			if (originalSource != null)
			{
				GridViewRow artikelRow = originalSource.FindParent<GridViewRow>();
				if (artikelRow != null)
				{
					VisualStateManager.GoToState(artikelRow, "Normal", true);
					// The column index is reset only when the pointer leaves a row.
					_actualColumnIndex = -1;
				}

			}

			e.Handled = true;
		}

		private void ArtikelGridDeleting(object sender, GridViewDeletingEventArgs e)
		{
			// Deletion is cancelled by default and left to the view model: the grid's own delete
			// proceeds only if DeleteArtikelList returns true, e.g. a false return keeps the rows
			// in place.
			e.Cancel = true;
			MainWindowViewModel vm = this.DataContext as MainWindowViewModel;
			if (vm != null && vm.ProjektOfferteContext!=null && e.Items!=null)
			{
				e.Cancel = !vm.ProjektOfferteContext.DeleteArtikelList(e.Items);
			}
		}

		private void ArtikelGridContextMenuOpening(object sender, RoutedEventArgs e)
		{
			BusyIndicator.SetBusy();
			// Cleared before the clicked row is read, so a click outside any row builds the menu
			// for null.
			_clickedArtikelRow = null;
			_clickedArtikelRow = null;
			MainWindowViewModel vm = this.DataContext as MainWindowViewModel;
			if (vm != null && vm.ProjektOfferteContext != null)
			{
				var artikelRow = ArtikelGridContextMenu.GetClickedElement<GridViewRow>();
				if (artikelRow != null && artikelRow.Item!=null)
				{
					artikelRow.IsSelected = true;
					_clickedArtikelRow = artikelRow.Item as ProjektArtikelListItem;
					_clickeParentView = artikelRow.ParentOfType<RadGridView>();
					// First grid nested inside the clicked row, if the row is expanded into one.
					_clickeChildView = artikelRow.ChildrenOfType<RadGridView>().FirstOrDefault();
				}


				// The view model builds the menu entries for the clicked row.
				ArtikelGridContextMenu.ItemsSource = vm.ProjektOfferteContext.GetContextMenuItems(_clickedArtikelRow);
			}
		}

		private void ArtikelGridContextMenuItemClick(object sender, RadRoutedEventArgs e)
		{
			MainWindowViewModel vm = this.DataContext as MainWindowViewModel;
			RadMenuItem menuItem = e.OriginalSource as RadMenuItem;

			if (menuItem != null)
			{
				ContextMenuItem item = menuItem.Header as ContextMenuItem;
				if (item != null && vm != null && vm.ProjektOfferteContext!=null)
				{
					vm.ProjektOfferteContext.ProjektArtikelMenuAction(item, _clickedArtikelRow, _clickeParentView, _clickeChildView);
					// After hiding or showing a section, a filter on RowIsVisible equal to "True"
					// is appended so the grid filters on that property again. Trace: with 0
					// descriptors one is added; with 1 a second is added; with 2 the one at index
					// 1 is removed and a new one added, leaving 2.
					if (item.Action == Constants.ContextMenuActions.Off_AbschnittAusblenden ||
					    item.Action == Constants.ContextMenuActions.Off_AbschnittEinblenden)
					{
						if (ArtikelGrid.FilterDescriptors.Count == 2)
						{
							ArtikelGrid.FilterDescriptors.RemoveAt(1);
						}

						var filterDesc = new FilterDescriptor("RowIsVisible", FilterOperator.IsEqualTo, "True", false);
						ArtikelGrid.FilterDescriptors.Add(filterDesc);
					}
				}
			}
		}

		/// <summary>
		/// Stores the grid and row on each loaded item so the view model can reach them, then lets
		/// SetExpandState act on the item.
		/// </summary>
		private void RadGridViewRowLoaded(object sender, RowLoadedEventArgs e)
		{
			var row = e.Row as GridViewRow;
			ProjektArtikelListItem item = e.DataElement as ProjektArtikelListItem;
			MainWindowViewModel vm = this.DataContext as MainWindowViewModel;
			if (row != null && item != null && vm != null && vm.ProjektOfferteContext != null)
			{
				item.Grid = sender as RadGridView;
				item.GridRow = row;
				vm.ProjektOfferteContext.SetExpandState(item);
			}
		}

		/// <summary>
		/// Name column width for a child grid, reduced by 26 px for each level of Komponente
		/// nesting beyond the first.
		/// </summary>
		private int GetNameWidth(IEnumerable<ProjektArtikelListItem> items)
		{
			// Null or empty input falls back to 300.
			if (items == null || !items.Any())
				return 300;

			// From the first Komponente item, walks up Parent while the item is still a
			// Komponente, counting the levels.
			var komItem = items.Where(o => o.ItemType == Constants.ProjektArtikelListItemType.Komponente).FirstOrDefault();
			int kompcount = 0;
			while (komItem != null && komItem.ItemType==Constants.ProjektArtikelListItemType.Komponente)
			{
				komItem = komItem.Parent;
				kompcount ++;
			}
			// Trace: one Komponente under an Artikel gives count 1 and 300; a Komponente inside a
			// Komponente gives count 2 and 274; no Komponente at all gives count 0 and 300 + 26 =
			// 326.
			return 300 - (kompcount-1) * 26;
		}

		/// <summary>
		/// Runs for the main grid and for each nested grid as it loads; a grid that already has
		/// columns has been set up and is skipped, so setup happens once per grid instance.
		/// </summary>
		private void RadGridViewDataLoading(object sender, GridViewDataLoadingEventArgs e)
		{
			MainWindowViewModel vm = this.DataContext as MainWindowViewModel;

			RadGridView gridView = (RadGridView) sender;

			if (gridView.Columns.Count > 0)
				return;

			gridView.RowIsExpandedChanged += RowIsExpandedChanged;
			gridView.RowLoaded += RadGridViewRowLoaded;
			gridView.GroupRenderMode = GroupRenderMode.Flat;
			// Nested grids get the page's DataContext so the "ProjektOfferteContext..." binding
			// paths below resolve.
			gridView.DataContext = this.DataContext;
			gridView.MaxHeight = 1000;
			gridView.EnableLostFocusSelectedState = false;
			// Every grid set up here binds SelectedItem two-way to the same SelectedArtikel of the
			// offer.
			var selektItemBinding =  new Binding("ProjektOfferteContext.SelectedArtikel") {Mode = System.Windows.Data.BindingMode.TwoWay};
			gridView.SetBinding(DataControl.SelectedItemProperty, selektItemBinding);

			// LostFocus is a bubbling routed event, so it also fires when an element inside the
			// grid loses focus.
			gridView.LostFocus += ChildRowLostFocus;

			if (vm != null && vm.ProjektOfferteContext != null)
			{
				gridView.RowStyle = (Style)System.Windows.Application.Current.Resources["OfferteRowStyle"];
				gridView.SetBinding(RadGridView.IsReadOnlyProperty, "ProjektOfferteContext.IsReadOnly");
				// The hand-built columns and child styling apply only to nested grids, which have
				// a ParentRow.
				if (gridView.ParentRow != null)
				{
					ObservableItemCollection<ProjektArtikelListItem> items  = e.ItemsSource as ObservableItemCollection<ProjektArtikelListItem>;
					// With 12 or fewer rows the vertical scroll bar is disabled.
					if(items!=null && items.Count <=12)
					{
						ScrollViewer.SetVerticalScrollBarVisibility(gridView, ScrollBarVisibility.Disabled);
					}
					gridView.BorderThickness = new Thickness(0, 1, 0, 0);
					gridView.ShowGroupPanel = false;
					gridView.AutoGenerateColumns = false;
					gridView.CanUserFreezeColumns = false;
					gridView.IsFilteringAllowed = false;
					gridView.ShowColumnHeaders = false;
					// Columns are only built when ShowAusmass is off; otherwise the nested grid
					// gets no columns here.
					if (!vm.ProjektOfferteContext.ShowAusmass)
					{
						var itemCollection = e.ItemsSource as IEnumerable<ProjektArtikelListItem>;
						int nameColWidth = GetNameWidth(itemCollection);
					
						// Blank, read-only spacer column 39 px wide.
						var col = new GridViewDataColumn {Header = "", Width = 39, IsReadOnly = true};
						gridView.Columns.Add(col);

						var numberColumn = new GridViewDataColumn { Header = "Artikelnummer", DataMemberBinding = new Binding("ProjartikelNummer"), Width = 90 };
						numberColumn.SetBinding(GridViewColumn.IsVisibleProperty, "ProjektOfferteContext.ShowArtikelNummer");
						gridView.Columns.Add(numberColumn);

						var nameColumn = new GridViewDataColumn{ Header = "Name", DataMemberBinding = new Binding("ProjartikelName"), Width = nameColWidth };
						gridView.Columns.Add(nameColumn);
						nameColumn.CellStyle = (Style)System.Windows.Application.Current.Resources["ArtikelToolTipStyle"];
					
						// Unbound, read-only column 20 px wide between name and unit.
						var resizeColumn = new GridViewDataColumn { Width = 20 };
						resizeColumn.IsReadOnly = true;
						gridView.Columns.Add(resizeColumn);

						// The combo writes the selected unit's txt_id into EinheitId and shows its
						// txt_name, choosing from the offer's Einheiten.
						var einheitColumn = new GridViewComboBoxColumn { Header = "Einheit", DataMemberBinding = new Binding("EinheitId"), Width = 50 };
						einheitColumn.SelectedValueMemberPath = "txt_id";
						einheitColumn.DisplayMemberPath = "txt_name";
						einheitColumn.ItemsSource = vm.ProjektOfferteContext.Einheiten;
						einheitColumn.CellStyle = (Style)System.Windows.Application.Current.Resources["ToolTipStyle"];
						gridView.Columns.Add(einheitColumn);
					
						var mengeColumn = new GridViewDataColumn { Header = "Menge", DataMemberBinding = new Binding("ProjartikelMenge"), Width = 50, TextAlignment = TextAlignment.Right };
						// "0.00" gets no ConverterCulture, unlike the N2 price columns below,
						// which format with the current culture.
						mengeColumn.DataMemberBinding.StringFormat = "0.00";
						mengeColumn.CellStyle = (Style)System.Windows.Application.Current.Resources["ToolTipStyle"];
						gridView.Columns.Add(mengeColumn);

						var istmengeColumn = new GridViewDataColumn { Header = "Istmenge", Width = 60,  Background = _readOnlyBrush, IsReadOnly = true};
						istmengeColumn.CellStyle = (Style)System.Windows.Application.Current.Resources["ToolTipStyle"];
					
						gridView.Columns.Add(istmengeColumn);

						// EKP, GKZ, Selbstkosten and Marge are shown only while ShowOffertView is
						// set; each of these columns has the page's DataContext so its IsVisible
						// binding can resolve.
						var ekpColumn = new GridViewDataColumn { Header = "EKP [Fr]", DataMemberBinding = new Binding("ProjartikelEkp"), Width = 80, TextAlignment = TextAlignment.Right, DataContext = this.DataContext };
						ekpColumn.DataMemberBinding.StringFormat = "N2";
						ekpColumn.DataMemberBinding.ConverterCulture = System.Globalization.CultureInfo.CurrentCulture;
						ekpColumn.SetBinding(GridViewColumn.IsVisibleProperty, "ProjektOfferteContext.ShowOffertView");
						ekpColumn.CellStyle = (Style)System.Windows.Application.Current.Resources["PriceCellStyle"];

						gridView.Columns.Add(ekpColumn);

						var gkzColumn = new GridViewDataColumn { Header = "GKZ [%]", DataMemberBinding = new Binding("ProjartikelGkz"), Width = 70, TextAlignment = TextAlignment.Right, DataContext = this.DataContext};
						// GKZ passes through the ProzentConverter before being formatted without
						// decimals; Marge below does the same.
						gkzColumn.DataMemberBinding.StringFormat = "0";
						gkzColumn.DataMemberBinding.Converter = _prozentConveter;
						gkzColumn.SetBinding(GridViewColumn.IsVisibleProperty, "ProjektOfferteContext.ShowOffertView");
						gkzColumn.CellStyle = (Style)System.Windows.Application.Current.Resources["PriceCellStyle"];
						gridView.Columns.Add(gkzColumn);

						var selbstkostenColumn = new GridViewDataColumn { Header = "Selbstkosten [Fr]", DataMemberBinding = new Binding("Selbstkosten"), Width = 95, TextAlignment = TextAlignment.Right, DataContext = this.DataContext, IsReadOnly = true, Background = _readOnlyBrush };
						selbstkostenColumn.DataMemberBinding.StringFormat = "N2";
						selbstkostenColumn.DataMemberBinding.ConverterCulture = System.Globalization.CultureInfo.CurrentCulture;
						selbstkostenColumn.SetBinding(GridViewColumn.IsVisibleProperty, "ProjektOfferteContext.ShowOffertView");
						gridView.Columns.Add(selbstkostenColumn);

						var margeColumn = new GridViewDataColumn { Header = "Marge", DataMemberBinding = new Binding("GuiGewinnmarge"), Width = 70, TextAlignment = TextAlignment.Right,IsReadOnly = true, Background = _readOnlyBrush, DataContext = this.DataContext };
						margeColumn.DataMemberBinding.StringFormat = "0";
						margeColumn.DataMemberBinding.Converter = _prozentConveter;
						margeColumn.SetBinding(GridViewColumn.IsVisibleProperty, "ProjektOfferteContext.ShowOffertView");
						gridView.Columns.Add(margeColumn);
					
						// VKP and Total are read-only and always visible, with the read-only
						// background.
						var vkpColumn = new GridViewDataColumn { Header = "VKP [Fr]", DataMemberBinding = new Binding("ProjartikelPreis"), Width = 80, TextAlignment = TextAlignment.Right, IsReadOnly = true, Background = _readOnlyBrush };
						vkpColumn.DataMemberBinding.StringFormat = "N2";
						vkpColumn.DataMemberBinding.ConverterCulture = System.Globalization.CultureInfo.CurrentCulture;
						gridView.Columns.Add(vkpColumn);
						
						var totalColumn = new GridViewDataColumn { Header = "Total", DataMemberBinding = new Binding("ProjartikelTotal"), Width = 110, TextAlignment = TextAlignment.Right, IsReadOnly = true, Background = _readOnlyBrush };
						totalColumn.DataMemberBinding.StringFormat = "N2";
						totalColumn.DataMemberBinding.ConverterCulture = System.Globalization.CultureInfo.CurrentCulture;
						gridView.Columns.Add(totalColumn);
					}
				}
			}
		}

		/// <summary>
		/// Clears the grid's selection whenever focus leaves it or an element inside it.
		/// </summary>
		private void ChildRowLostFocus(object sender, RoutedEventArgs e)
		{
			RadGridView grid = sender as RadGridView;
			if (grid != null)
			{
				grid.SelectedItems.Clear();
			}
		}

		/// <summary>
		/// Records the new expand state on the row's item so it outlives the row visual.
		/// </summary>
		private void RowIsExpandedChanged(object sender, RowEventArgs e)
		{
			GridViewRow row = e.Row as GridViewRow;
			if(row != null)
			{
				var artikel = row.Item as ProjektArtikelListItem;
				if (artikel != null)
				{
					artikel.ActualExpandState = row.IsExpanded;
				}
			}

		}

		/// <summary>
		/// Turns spell checking off on the rich text box that raised the event.
		/// </summary>
		private void RTFBox_SpellCheckDisable(object sender, EventArgs e)
		{
			RadRichTextBox richTxb = sender as RadRichTextBox;
			if (richTxb != null)
			{
				richTxb.IsSpellCheckingEnabled = false;
			}
		}
		/// <summary>
		/// Adds the dictionary from Utils.GetDic for the de-CH culture; without one, spell checking
		/// is turned off. The cast expects SpellChecker to be a DocumentSpellChecker.
		/// </summary>
		private void RTFBox_Initialized(object sender, EventArgs e)
		{
			RadRichTextBox richTxb = sender as RadRichTextBox;
			if(richTxb != null)
			{
				var dic = Utils.GetDic();
				if(dic!=null)
				{
					((DocumentSpellChecker)richTxb.SpellChecker).AddDictionary(dic, new System.Globalization.CultureInfo("de-CH"));
				}
				else
				{
					richTxb.IsSpellCheckingEnabled = false; 
				}
			}
		}

		/// <summary>
		/// Opens the full rich-text editor for the row under the pointer, unless the model is
		/// read-only.
		/// </summary>
		private void RTFBoxMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			MainWindowViewModel vm = this.DataContext as MainWindowViewModel;
			if (vm != null && vm.ProjektOfferteContext.Sec.IsModelReadOnly)
				return;

			BusyIndicator.SetBusy();
			if (vm != null)
			{
				// Flag set on the offer before the editor opens.
				vm.ProjektOfferteContext.ConsumeBemerkungChangeEvents = true;
				var origSender = e.OriginalSource as FrameworkElement;
				if (origSender != null)
				{
					GridViewRow row = origSender.FindParent<GridViewRow>();
					if (row != null)
					{
						// The row's item becomes the object the editor works on; the dialog is
						// modal and owned by the page's window.
						vm.RTFBusinessObject = row.Item;
						var rtfWin = new RTFFullEditor {DataContext = this.DataContext, Owner = Window.GetWindow(this)};
						rtfWin.ShowDialog();
					}

					// Marked handled whenever the source is a FrameworkElement, even if no row was
					// found.
					e.Handled = true;
				}
			}



		}

		/// <summary>
		/// Any change to a remark document marks the offer as having changes.
		/// </summary>
		private void RTFBox_DocumentContentChanged(object sender, EventArgs e)
		{
			MainWindowViewModel vm = this.DataContext as MainWindowViewModel;
			if (vm != null) vm.ProjektOfferteContext.HasChanges = true;
		}

		/// <summary>
		/// Same expand-state bookkeeping as RowIsExpandedChanged; the direct cast throws if the row
		/// is not a GridViewRow.
		/// </summary>
		private void ArtikelExpandedChanged(object sender, RowEventArgs e)
		{
			var artikel = ((GridViewRow)e.Row).Item as ProjektArtikelListItem;
			GridViewRow row = e.Row as GridViewRow;
			if (artikel != null && row != null)
			{
				artikel.ActualExpandState = row.IsExpanded;
			}
		}

		/// <summary>
		/// Only a click count of exactly 2 opens the editor; a single click is ignored.
		/// </summary>
		private void TextBlockMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (e.ClickCount == 2)
			{
				RTFBoxMouseDoubleClick(sender, e);
			}
		}

		/// <summary>
		/// Clipboard copying from the grid is always cancelled.
		/// </summary>
		private void ArtikelGridOnCopying(object sender, GridViewClipboardEventArgs e)
		{
			e.Cancel = true;
		}

		/// <summary>
		/// Builds the tree's context menu from the view model; a click outside any tree item passes
		/// a null article.
		/// </summary>
		private void ArtikelTreeMenuOpening(object sender, RadRoutedEventArgs e)
		{
			BusyIndicator.SetBusy();
			var menu = sender as RadContextMenu;

			MainWindowViewModel vm = this.DataContext as MainWindowViewModel;
			if (vm != null && menu != null)
			{
				Artikel artikel = null;
				var treeItem = menu.GetClickedElement<RadTreeViewItem>();
				if (treeItem != null)
				{
					artikel = treeItem.Item as Artikel;
				}

				menu.ItemsSource = vm.GetArtikelMenuItems(artikel);
			}
		}

		/// <summary>
		/// Forwards the chosen menu entry and the clicked tree article (null outside any item) to
		/// the view model.
		/// </summary>
		private void ArtikelTreeMenuClick(object sender, RadRoutedEventArgs e)
		{
			BusyIndicator.SetBusy();
			var menu = sender as RadContextMenu;

			MainWindowViewModel vm = this.DataContext as MainWindowViewModel;
			RadMenuItem menuItem = e.OriginalSource as RadMenuItem;

			if (menuItem != null && menu != null)
			{
				ContextMenuItem item = menuItem.Header as ContextMenuItem;
				var treeItem = menu.GetClickedElement<RadTreeViewItem>();
				if (item != null && vm != null)
				{
					Artikel artikel = null;
					if (treeItem != null && treeItem.Item != null) artikel = treeItem.Item as Artikel;


					vm.ArtikelMenuClick(item, artikel);
				}
			}
		}


	}
}
