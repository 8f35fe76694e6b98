using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Imaging;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace MELVELIX.View
{
    /// <summary>
    /// An offer or order of a project in its own window, beside the main window. WindowManager
    /// keeps one per project structure and saves it through SaveProjekt before the main window
    /// switches projects.
    /// </summary>
    public partial class ProjektWindow : Window
    {
        private readonly int _projStruktId;
        private ProjektArtikelListItem _clickedRow;

        public ProjektWindow(int projId, int projStruktId, string name, string icon, ProjektOfferteViewModel model)
        {
            InitializeComponent();
            Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;
            _projStruktId = projStruktId;
            Title = name;
            // The icon is the one of the node in the project tree, as a path inside the program.
            if (!string.IsNullOrEmpty(icon))
                Icon = new BitmapImage(new Uri("pack://application:,,," + icon));
            DataContext = model;
        }

        public void SaveProjekt()
        {
            ArtikelGrid.CommitEdit();
            (DataContext as ProjektOfferteViewModel)?.Save();
        }

        /// <summary>
        /// Changes are saved on closing, and the window leaves the list of open windows.
        /// </summary>
        private void WindowClosing(object sender, CancelEventArgs e)
        {
            SaveProjekt();
            WindowManager.removeWindow(_projStruktId);
        }

        private void ArtikelGridDeleting(object sender, GridViewDeletingEventArgs e)
        {
            // Removal goes only through the view model, which also updates the totals.
            e.Cancel = true;
            var model = DataContext as ProjektOfferteViewModel;
            if (model != null && e.Items != null)
                e.Cancel = !model.DeleteArtikelList(e.Items);
        }

        private void MenuOpening(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            var menu = sender as RadContextMenu;
            var model = DataContext as ProjektOfferteViewModel;
            if (menu == null || model == null) return;
            var row = menu.GetClickedElement<GridViewRow>();
            row?.CommitEdit();
            _clickedRow = row?.Item as ProjektArtikelListItem;
            menu.ItemsSource = model.GetContextMenuItems(_clickedRow);
        }

        private void MenuItemClick(object sender, RadRoutedEventArgs e)
        {
            var item = (e.OriginalSource as RadMenuItem)?.Header as ContextMenuItem;
            var model = DataContext as ProjektOfferteViewModel;
            if (item != null && model != null)
                model.ProjektArtikelMenuAction(item, _clickedRow, ArtikelGrid, null);
        }
    }
}
