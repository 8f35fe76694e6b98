/*
 * Code-behind of the vehicle page: it gives the grid to FahrzeugContext and builds and runs the
 * row context menu. It also swallows Backspace. Menu handlers act only once the DataContext is a
 * MainWindowViewModel and pass the vehicle of the clicked row, or null.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace MELVELIX.View
{
    /// <summary>
    /// Interaction logic for FahrzeugPage.xaml
    /// </summary>
    public partial class FahrzeugPage : Page
    {
        public FahrzeugPage()
        {
            InitializeComponent();
            // Wired to DataContext changes because the view model is assigned after construction.
            DataContextChanged += ContextChanged;
        }

        /// <summary>
        /// Any Backspace that reaches here is marked handled, so no later handler or command
        /// binding reacts to it.
        /// </summary>
        private void AvoidBackspace(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Back)
                e.Handled = true;
        }

        private void ContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The view model selects and edits a new vehicle through the grid.
            if (DataContext is MainWindowViewModel context)
                context.FahrzeugContext.Grid = Grid;
        }

        private void MenuOpening(object sender, RadRoutedEventArgs e)
        {
            var menu = sender as RadContextMenu;
            if (DataContext is MainWindowViewModel context && menu != null)
            {
                var row = menu.GetClickedElement<GridViewRow>();
                // A row still in edit mode is committed first, so the menu is built for the edited
                // values.
                row?.CommitEdit();
                // Outside a row only "Neues Fahrzeug" is offered.
                menu.ItemsSource = context.FahrzeugContext.GetMenuItems(row?.Item as BDEModel.fahrzeug);
            }
        }

        private void MenuItemClick(object sender, RadRoutedEventArgs e)
        {
            var menu = sender as RadContextMenu;
            // The row is taken before the DataContext check; without a clicked row the action gets
            // null.
            var row = menu?.GetClickedElement<GridViewRow>();
            if (DataContext is MainWindowViewModel context && (e.OriginalSource as RadMenuItem)?.Header is ContextMenuItem item)
                context.FahrzeugContext.MenuAction(item, row?.Item as BDEModel.fahrzeug);
        }
    }
}
