/*
 * Code-behind of the general documents page: it gives the grid to the document view model and
 * turns file drops, double clicks and the row context menu into calls on
 * AllgemeineDokumenteContext of the main view model. It also swallows Backspace. The view-model
 * handlers act only once the page's DataContext is a MainWindowViewModel, which MainWindow assigns
 * when the frame navigates to the page.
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
    /// Interaction logic for AllgemeineDokumentePage.xaml
    /// </summary>
    public partial class AllgemeineDokumentePage : Page
    {
        public AllgemeineDokumentePage()
        {
            InitializeComponent();
            // The grid is handed over on each DataContext change, not here, because the view model
            // only arrives after construction.
            DataContextChanged += ContextChanged;
        }

        /// <summary>
        /// Any Backspace that reaches this handler is marked handled, so no later handler or
        /// command binding acts on it.
        /// </summary>
        private void AvoidBackspace(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Back)
                e.Handled = true;
        }

        private void ContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The view model puts a newly inserted document into edit mode through the grid.
            if (DataContext is MainWindowViewModel context)
                context.AllgemeineDokumenteContext.Grid = Grid;
        }

        private void GridDrop(object sender, DragEventArgs e)
        {
            // Only files dropped from the file system are taken; the view model accepts PDF files.
            if (DataContext is MainWindowViewModel context && !context.AllgemeineDokumenteContext.Sec.IsModelReadOnly
                && e.Data is DataObject data && data.ContainsFileDropList())
                context.AllgemeineDokumenteContext.DragAndDropArtikel(data.GetFileDropList(), false);
            // The drop is marked handled in every case, including a refused one, so it goes no
            // further.
            e.Handled = true;
        }

        /// <summary>
        /// The double click opens the current selection, not the row under the mouse; SelectedDok
        /// is passed as it is, even when nothing is selected.
        /// </summary>
        private void GridMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (DataContext is MainWindowViewModel context)
                context.AllgemeineDokumenteContext.OpenDok(context.AllgemeineDokumenteContext.SelectedDok);
        }

        private void MenuOpening(object sender, RadRoutedEventArgs e)
        {
            var menu = sender as RadContextMenu;
            // A right click outside any row passes null as the document.
            if (DataContext is MainWindowViewModel context && menu != null)
                menu.ItemsSource = context.AllgemeineDokumenteContext.GetContextMenuItems(menu.GetClickedElement<GridViewRow>()?.Item as PdfDokHolder);
        }

        private void MenuItemClick(object sender, RadRoutedEventArgs e)
        {
            var menu = sender as RadContextMenu;
            // The clicked row is read from the menu again; a click outside a row passes null.
            if (DataContext is MainWindowViewModel context && (e.OriginalSource as RadMenuItem)?.Header is ContextMenuItem item)
                context.AllgemeineDokumenteContext.MenuItemClick(item, menu?.GetClickedElement<GridViewRow>()?.Item as PdfDokHolder);
        }
    }
}
