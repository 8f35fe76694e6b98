/*
 * Backs the user grid page. The context menu asks MainWindowViewModel.UserContext for items for
 * the clicked UserHolder row and sends the chosen item back. A password box writes its text into
 * the selected user.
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
using Telerik.Windows.Data;

namespace MELVELIX.View
{
    public partial class UserPage : Page
    {
        public UserPage()
        {
            InitializeComponent();
            // The OR keeps Utils.DesignMode true once any page has set it.
            Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;
        }

        private void AvoidBackspace(object sender, KeyEventArgs e)
        {
            // Backspace is marked handled so no outer handler reacts to it.
            if (e.Key == Key.Back) e.Handled = true;
        }

        private void MenuOpening(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();

            var menu = sender as RadContextMenu;
            var viewModel = DataContext as MainWindowViewModel;

            if (viewModel != null && menu != null)
            {
                object holder = null;
                var row = menu.GetClickedElement<GridViewRow>();
                // Without a clicked row, or if its item is not a UserHolder, GetMenuItems receives
                // null.
                if (row != null && row.Item != null)
                {
                    holder = row.Item;
                    row.CommitEdit();
                }
                menu.ItemsSource = viewModel.UserContext.GetMenuItems(holder as UserHolder);
            }
        }

        private void MenuClick(object sender, RadRoutedEventArgs e)
        {
            var menu = sender as RadContextMenu;
            var viewModel = DataContext as MainWindowViewModel;

            var menuItem = e.OriginalSource as RadMenuItem;
            if (menuItem != null && menu != null)
            {
                // The Header of a RadMenuItem built from ItemsSource holds the ContextMenuItem
                // data object; a click whose header is not one is ignored.
                var contextMenuItem = menuItem.Header as ContextMenuItem;
                var row = menu.GetClickedElement<GridViewRow>();

                if (contextMenuItem != null && viewModel != null)
                {
                    object holder = null;
                    if (row != null && row.Item != null)
                        holder = row.Item;
                    viewModel.UserContext.MenuAction(contextMenuItem, holder as UserHolder);
                }
            }
        }

        /// <summary>
        /// PasswordBox.Password is not a dependency property and cannot be bound, so this handler
        /// copies it by hand into the selected UserHolder's UserPassword on every change.
        /// </summary>
        private void PasswordChanged(object sender, RoutedEventArgs e)
        {
            var passwordBox = sender as PasswordBox;

            // With no selected row, or a selection that is not a UserHolder, the typed password is
            // dropped.
            if (Grid.SelectedItem != null)
            {
                var holder = Grid.SelectedItem as UserHolder;

                if (passwordBox != null && holder != null)
                {
                    holder.UserPassword = passwordBox.Password;
                }
            }

        }
    }
}
