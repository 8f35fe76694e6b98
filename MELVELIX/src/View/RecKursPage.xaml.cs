/*
 * A page whose context menu is served by KursContext of the MainWindowViewModel data context.
 * Opening the menu builds its entries for the KursHolder in the right-clicked row, or null when no
 * row was hit. Clicking an entry passes only that entry to MenuAction, with no row item. Unlike
 * the sibling pages, the constructor does not update the designer flag.
 */
using System.Windows;
using System.Windows.Controls;
using BDEModel;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace MELVELIX.View
{
	public partial class RecKursPage : Page
	{
		#region Con-/Destructor
		public RecKursPage()
		{
			this.InitializeComponent();
		}
		#endregion
		
		void MenuOpening(object sender, RadRoutedEventArgs e)
		{
			// Kurzzeitig sichtbare Anzeige - BusyIndicator im Hintergrund, da durch Öffnenm des Kontextmenüs selber keine Aktion die Panel-Anzeige ausgelöst.
			BusyIndicator.SetBusy();
			
			RadContextMenu menu = sender as RadContextMenu;
			MainWindowViewModel context = DataContext as MainWindowViewModel;
        	if (menu != null && context != null)
        	{
				GridViewRow row = menu.GetClickedElement<GridViewRow>();
				// Here the row's edit is not committed before the entries are built.
				menu.ItemsSource = context.KursContext.GetMenuItems(row != null ? row.Item as KursHolder : null);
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
				if (contextMenuItem != null && context != null && context.TextContext != null)
				{
					// Only the entry is passed, so the action must rely on state kept by
					// KursContext.
					context.KursContext.MenuAction(contextMenuItem);
				}
			}
		}
	}
}
