/*
 * A page with a Telerik grid of v_kreditorcheck rows that opens filtered to the status
 * "Freigegeben". Its context menu hands both building and running menu entries to
 * KreditorCheckContext on the MainWindowViewModel data context. On opening, the right-clicked row,
 * if any, is identified and its pending edit committed. The row's item, or null when no row was
 * hit, selects the entries. A click passes the chosen ContextMenuItem and the same row item to
 * HeadMenuAction.
 */
using Telerik.Windows;
using Telerik.Windows.Controls;
using GridViewColumn = Telerik.Windows.Controls.GridViewColumn;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using BDEModel;
using System.ComponentModel;
using System.Windows.Controls;

namespace MELVELIX.View
{
	public partial class KreditorCheckPage : Page
	{
		public KreditorCheckPage()
		{
			this.InitializeComponent();
			Utilities.Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this)|| Utilities.Utils.DesignMode;

			// Standard-Filter aktivieren.
			GridViewColumn column = Grid.Columns["txt_id_status"];
			// Suspending notifications makes the added value filter the grid once, on resume.
			column.ColumnFilterDescriptor.SuspendNotifications();
			column.ColumnFilterDescriptor.DistinctFilter.AddDistinctValue("Freigegeben");
			column.ColumnFilterDescriptor.ResumeNotifications();
		}
		
		/// <summary>
		/// The handler does nothing when the data context or the menu has the wrong type.
		/// </summary>
		void MenuOpening(object sender, RadRoutedEventArgs e)
		{
			// Kurzzeitig sichtbare Anzeige - BusyIndicator im Hintergrund, da durch Öffnenm des Kontextmenüs selber keine Aktion die Panel-Anzeige ausgelöst.
			BusyIndicator.SetBusy();
			
			RadContextMenu menu = sender as RadContextMenu;
			MainWindowViewModel context = DataContext as MainWindowViewModel;
			if (context != null && context.KreditorenContext != null && menu != null)
			{
				v_kreditorcheck item = null;
				GridViewRow row = menu.GetClickedElement<GridViewRow>();
				if (row !=  null && row.Item != null)
				{
					item = row.Item as v_kreditorcheck;
					// Committing first means the menu logic sees the row's edited values.
					row.CommitEdit();
				}
				
				// A null item means the click was outside any data row, for example on empty grid
				// space.
				menu.ItemsSource = context.KreditorCheckContext.GetContextHeadMenuItems(item);
			}
		}

		void MenuClick(object sender, RadRoutedEventArgs e)
		{
			RadContextMenu menu = sender as RadContextMenu;
			MainWindowViewModel context = DataContext as MainWindowViewModel;
			RadMenuItem item = e.OriginalSource as RadMenuItem;
			
			if (item != null && menu != null)
			{
				ContextMenuItem contextMenuItem = item.Header as ContextMenuItem;
				// The row is looked up again because the click handler gets no state from
				// MenuOpening.
				GridViewRow row = menu.GetClickedElement<GridViewRow>();
		            		
				if (contextMenuItem != null && context != null && context.KreditorenContext != null)
				{
					v_kreditorcheck celldata = null;
					if (row != null && row.Item != null)
						celldata = row.Item as v_kreditorcheck;
					
					context.KreditorCheckContext.HeadMenuAction(contextMenuItem, celldata);
				}
			}
		}
	    

	}
}
