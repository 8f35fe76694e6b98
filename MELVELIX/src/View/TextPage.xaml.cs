/*
 * Wires the text grid page to MainWindowViewModel.TextContext. Whenever the DataContext changes,
 * the page hands its Grid to TextContext. Its context menu asks TextContext for items for the
 * clicked TxtHolder row and passes the chosen item back to it. Both menu handlers pass a null
 * holder when the click was not on a row.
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
    public partial class TextPage : Page
    {
        public TextPage()
        {
            InitializeComponent();
            // Once any page has set Utils.DesignMode, the OR keeps it true; this line never resets
            // it to false.
            Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;
            DataContextChanged += ContextChanged;
        }

        ~TextPage()
        {
            DataContextChanged -= ContextChanged;
        }

        private void AvoidBackspace(object sender, KeyEventArgs e)
        {
            // Marking Backspace handled stops it from travelling further, for example to a hosting
            // frame that would navigate back.
            if (e.Key == Key.Back) e.Handled = true;
        }

        private void ContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var viewModel = DataContext as MainWindowViewModel;

            if (viewModel != null && viewModel.TextContext != null)
            {
                // Only set when TextContext exists. A DataContext of another type, or one without
                // TextContext, leaves the previous Grid reference in place.
                viewModel.TextContext.Grid = Grid;
            }

        }

        private void TextMenuOpening(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();

            var menu = sender as RadContextMenu;
            var viewModel = DataContext as MainWindowViewModel;

            if (viewModel != null && viewModel.TextContext != null && menu != null)
            {
                TxtHolder holder = null;
                var row = menu.GetClickedElement<GridViewRow>();
                if (row != null && row.Item != null)
                {
                    holder = row.Item as TxtHolder;
                    // Commits the clicked row's edit so the holder reflects pending input before
                    // menu items are built for it.
                    row.CommitEdit();
                }
                menu.ItemsSource = viewModel.TextContext.GetContextMenuItems(holder);
            }
        }

        private void TextMenuItemClick(object sender, RadRoutedEventArgs e)
        {
            var menu = sender as RadContextMenu;
            var viewModel = DataContext as MainWindowViewModel;

            var menuItem = e.OriginalSource as RadMenuItem;
            if (menuItem != null && menu != null)
            {
                var contextMenuItem = menuItem.Header as ContextMenuItem;
                var row = menu.GetClickedElement<GridViewRow>();

                if (contextMenuItem != null && viewModel != null && viewModel.TextContext != null)
                {
                    TxtHolder holder = null;
                    if (row != null && row.Item != null) holder = row.Item as TxtHolder;
                    // holder is null when the click was outside a row or its item is not a
                    // TxtHolder.
                    viewModel.TextContext.MenuAction(contextMenuItem, holder);
                }
            }

        }
    }
}
