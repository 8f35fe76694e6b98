/*
 * Code-behind for a page whose grid rows and tree items carry context menus driven by
 * MainWindowViewModel.ProfileContext. Each opening handler finds the element under the click and
 * casts its item to ProfileHolder or ProfileAction, which is null when the click is not on a
 * matching item. It then asks ProfileContext for the menu entries. Each click handler recovers the
 * same item and passes it, with the chosen ContextMenuItem header, back to ProfileContext. Nothing
 * happens when the DataContext is not a MainWindowViewModel or its ProfileContext is null.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.TreeView;

namespace MELVELIX.View
{
    /// <summary>
    /// Interaction logic for ProfilePage.xaml
    /// </summary>
    public partial class ProfilePage : Page
    {
        public ProfilePage()
        {
            InitializeComponent();
            Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;
        }

        /// <summary>
        /// Marks Backspace as handled so routed handlers later in the chain do not act on it; other
        /// keys pass through.
        /// </summary>
        private void AvoidBackspace(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Back)
                e.Handled = true;
        }

        private void MenuOpening(object sender, RadRoutedEventArgs e)
        {
            // The busy indicator is set before any checks, so it is raised even when no menu is
            // built.
            BusyIndicator.SetBusy();

            var menu = sender as RadContextMenu;

            var dataContext = DataContext as MainWindowViewModel;
            if (dataContext != null && dataContext.ProfileContext != null && menu != null)
            {
                ProfileHolder profileHolder = null;
                var row = menu.GetClickedElement<GridViewRow>();
                if (row != null && row.Item != null)
                {
                    profileHolder = row.Item as ProfileHolder;
                    // Pending edits in the clicked row are committed first, so ProfileContext
                    // builds the menu from the committed values.
                    row.CommitEdit();
                }
                // With no row under the click, null is passed and ProfileContext decides which
                // entries to offer.
                menu.ItemsSource = dataContext.ProfileContext.GetMenuItems(profileHolder);
            }
        }

        /// <summary>
        /// Unlike the opening handler, this one neither sets the busy indicator nor commits the row
        /// edit.
        /// </summary>
        private void MenuClick(object sender, RadRoutedEventArgs e)
        {
            var menu = sender as RadContextMenu;
            var dataContext = DataContext as MainWindowViewModel;
            var clickedItem = e.OriginalSource as RadMenuItem;
            if (clickedItem != null && menu != null)
            {
                var header = clickedItem.Header as ContextMenuItem;
                var row = menu.GetClickedElement<GridViewRow>();
                if (header != null && dataContext != null && dataContext.ProfileContext != null)
                {
                    ProfileHolder profileHolder = null;
                    if (row != null && row.Item != null)
                        profileHolder = row.Item as ProfileHolder;
                    dataContext.ProfileContext.MenuAction(header, profileHolder);
                }
            }
        }

        private void TreeMenuOpening(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();

            var menu = sender as RadContextMenu;

            var dataContext = DataContext as MainWindowViewModel;
            if (dataContext != null && dataContext.ProfileContext != null && menu != null)
            {
                ProfileAction profileAction = null;
                var row = menu.GetClickedElement<RadTreeViewItem>();
                // A tree item is accepted even when its Item is not a ProfileAction; the cast then
                // yields null.
                if (row != null)
                {
                    profileAction = row.Item as ProfileAction;
                }
                menu.ItemsSource = dataContext.ProfileContext.GetTreeContextMenuItems(profileAction);
            }
        }

        private void TreeMenuItemClick(object sender, RadRoutedEventArgs e)
        {
            // Here the busy indicator is set on the click as well as on opening.
            BusyIndicator.SetBusy();
            var menu = sender as RadContextMenu;
            var dataContext = DataContext as MainWindowViewModel;
            var clickedItem = e.OriginalSource as RadMenuItem;
            if (clickedItem != null && menu != null)
            {
                var header = clickedItem.Header as ContextMenuItem;
                var row = menu.GetClickedElement<RadTreeViewItem>();
                if (header != null && dataContext != null && dataContext.ProfileContext != null)
                {
                    ProfileAction profileAction = null;
                    if (row != null && row.Item != null)
                        profileAction = row.Item as ProfileAction;
                    dataContext.ProfileContext.TreeMenuItemClick(header, profileAction);
                }
            }
        }
    }
}
