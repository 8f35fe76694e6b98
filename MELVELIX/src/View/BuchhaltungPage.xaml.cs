/*
 * Connects the accounting grid's mouse and context-menu events to the BuchhaltungContext of the
 * MainWindowViewModel, which each handler reads from DataContext afresh instead of holding it. A
 * double-click opens the selected row's file. Opening the menu commits the clicked row's edit and
 * asks the view model for the items. A menu click hands the chosen item and the row's buchfile
 * back to MenuAction. Any click outside a row passes a null buchfile along.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BDEModel;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace MELVELIX.View
{
    /// <summary>
    /// Interaction logic for BuchhaltungPage.xaml
    /// </summary>
    public partial class BuchhaltungPage : Page
    {
        public BuchhaltungPage()
        {
            InitializeComponent();
        }

        private void MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            MainWindowViewModel context = this.DataContext as MainWindowViewModel;
            if (context != null)
            {
                // If nothing is selected, or the selection is not a buchfile, OpenFile receives
                // null.
                context.BuchhaltungContext.OpenFile(Grid.SelectedItem as buchfile);
            }
        }

        private void MenuOpening(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            RadContextMenu menu = sender as RadContextMenu;
            MainWindowViewModel context = this.DataContext as MainWindowViewModel;
            if(context != null && menu != null)
            {
                buchfile bf = null;
                GridViewRow row = menu.GetClickedElement<GridViewRow>();
                if (row != null && row.Item != null)
                {
                    bf = row.Item as buchfile;
                    // Committing before GetContextMenu lets the menu be built from the row's
                    // edited values rather than the last committed ones.
                    row.CommitEdit();
                }              

                menu.ItemsSource = context.BuchhaltungContext.GetContextMenu(bf);
            }
        }

        private void MenuClick(object sender, RadRoutedEventArgs e)
        {
            RadContextMenu menu = sender as RadContextMenu;
            MainWindowViewModel context = this.DataContext as MainWindowViewModel;
            RadMenuItem rmi = e.OriginalSource as RadMenuItem;
            if (rmi != null && menu != null)
            {
                ContextMenuItem cmi = rmi.Header as ContextMenuItem;
                GridViewRow row = menu.GetClickedElement<GridViewRow>();
                if (cmi != null && context != null)
                {
                    buchfile bf = null;
                    // A right-click outside any row leaves bf null, yet MenuAction is still called
                    // with it.
                    if (row != null && row.Item != null)
                        bf = row.Item as buchfile;

                    context.BuchhaltungContext.MenuAction(cmi, bf);
                }
            }
        }
    }
}
