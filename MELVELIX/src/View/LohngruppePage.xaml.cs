/*
 * A page listing standard wage groups in a Telerik grid that works with LohngruppeContext of the
 * MainWindowViewModel data context. Each time the data context changes, the page gives the context
 * its grid so the view model can act on it directly. The context menu is filled by
 * GetContextMenuItems for the right-clicked LohngruppeHolder, after its edit is committed. A click
 * runs MenuAction with the chosen entry and row item. Backspace is swallowed where AvoidBackspace
 * is attached.
 */
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using BDEModel;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MELVELIX.View
{
	/// <summary>
	/// Ansicht der Standardlohngruppen
	/// </summary>
	public partial class LohngruppePage : Page
	{
		public LohngruppePage()
		{
			this.InitializeComponent();
			Utilities.Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this)|| Utilities.Utils.DesignMode;
			// Subscribing here lets the grid reach a data context assigned after construction.
			DataContextChanged += ContextChanged;
		}

		/// <summary>
		/// Zurück-Taste darf nicht haopen page neu laden
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void AvoidBackspace(object sender, KeyEventArgs e)
		{
			// Marking it handled stops the key from bubbling up to navigation.
			if (e.Key == Key.Back)
				e.Handled = true;			
		}
		
		#region ContextMenu
		void ContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			MainWindowViewModel context = DataContext as MainWindowViewModel;
			if (context != null && context.LohngruppeContext != null)
			{
				// This reassigns on every change, so the newest context always holds this page's
				// grid.
				context.LohngruppeContext.Grid = Grid;
			}
		}				
		
		void LohngruppeMenuOpening(object sender, RadRoutedEventArgs e)
		{
			// Kurzzeitig sichtbare Anzeige - BusyIndicator im Hintergrund, da durch Öffnenm des Kontextmenüs selber keine Aktion die Panel-Anzeige ausgelöst.
			BusyIndicator.SetBusy();
			
			RadContextMenu menu = sender as RadContextMenu;
			MainWindowViewModel context = DataContext as MainWindowViewModel;
			if (context != null && context.LohngruppeContext != null && menu != null)
			{
				LohngruppeHolder item = null;
				GridViewRow row = menu.GetClickedElement<GridViewRow>();
				if (row !=  null && row.Item != null)
				{
					item = row.Item as LohngruppeHolder;
					// Committing first lets the menu entries reflect the row's edited values.
					row.CommitEdit();
				}
				
				// The item is null when no wage-group row was right-clicked.
				menu.ItemsSource = context.LohngruppeContext.GetContextMenuItems(item);
			}
		}
		
		void LohngruppeMenuItemClick(object sender, RadRoutedEventArgs e)
		{
			RadContextMenu menu = sender as RadContextMenu;
			MainWindowViewModel context = DataContext as MainWindowViewModel;
			RadMenuItem item = e.OriginalSource as RadMenuItem;
			
			if (item != null && menu != null)
			{
				ContextMenuItem contextMenuItem = item.Header as ContextMenuItem;
				GridViewRow row = menu.GetClickedElement<GridViewRow>();
		            		
				if (contextMenuItem != null && context != null && context.LohngruppeContext != null)
				{
					LohngruppeHolder celldata = null;
					// A non-LohngruppeHolder row yields null, the same as no row.
					if (row != null && row.Item != null)
						celldata = row.Item as LohngruppeHolder;
					
					context.LohngruppeContext.MenuAction(contextMenuItem, celldata);
				}
			}
		}
		#endregion
	}
}
