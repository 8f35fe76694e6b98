using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using Telerik.Windows.DragDrop;

namespace MELVELIX.View
{
    /// <summary>
    /// An offer or order of a project in its own window, beside the main window. WindowManager
    /// keeps one per project structure and saves it through SaveProjekt before the main window
    /// switches projects. The window's DataContext is the offer's view model; the editor inside is
    /// the OffertePage, which works on the main view model's ProjektOfferteContext.
    /// </summary>
    public partial class ProjektWindow : Window
    {
        private readonly int _projStruktId;
        private readonly OffertePage _page;

        public ProjektWindow(int projId, int projStruktId, string name, string icon, ProjektOfferteViewModel model)
        {
            InitializeComponent();
            Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;
            _projStruktId = projStruktId;
            Title = name;
            // The icon is the one of the node in the project tree, as a path inside the program.
            if (!string.IsNullOrEmpty(icon))
                Icon = new BitmapImage(new Uri("pack://application:,,," + icon));
            // With the "attach_projwindow" setting the window stays above the main window and is
            // minimised with it.
            if (Utils.attachProjectWindow) Owner = Application.Current.MainWindow;
            DataContext = model;
            // The page's bindings read ProjektOfferteContext once, when the page gets the main view
            // model; the property raises no change, so the pages of other open windows keep their
            // own offer.
            Utils.mainWindowViewModel.ProjektOfferteContext = model;
            _page = new OffertePage { DataContext = Utils.mainWindowViewModel };
            // Runs after the page's own handler has taken the dragged row, and tells the article
            // window that the drag comes from a project window.
            DragDropManager.AddDragInitializeHandler(_page.ArtikelGrid, ArtikelGridDragInit, true);
            OfferteFrame.Content = _page;
        }

        private ProjektOfferteViewModel Model => (ProjektOfferteViewModel)DataContext;

        public void SaveProjekt()
        {
            _page.ArtikelGrid.CommitEdit();
            Model.Save();
        }

        /// <summary>
        /// The page's event handlers and the offer's grid operations work on the main view model's
        /// ProjektOfferteContext and on ProjektOfferteViewModel.ArtikelGrid; both are this window's
        /// while it is the active one.
        /// </summary>
        private void WindowActivated(object sender, EventArgs e)
        {
            Utils.mainWindowViewModel.ProjektOfferteContext = Model;
            ProjektOfferteViewModel.ArtikelGrid = _page.ArtikelGrid;
        }

        /// <summary>
        /// Changes are saved on closing, and the window leaves the list of open windows.
        /// </summary>
        private void WindowClosing(object sender, CancelEventArgs e)
        {
            SaveProjekt();
            WindowManager.removeWindow(_projStruktId);
        }

        private void ArtikelGridDragInit(object sender, DragInitializeEventArgs e)
        {
            Utils.DragDropSource = Utils.DragDropSourceWindow.ProjektWindow;
            Utils.SelectedProjektArtikel = e.Data as ProjektArtikelListItem;
        }

        private void PrintMenuClick(object sender, RoutedEventArgs e) => MenuPick(e, Model.PrintMenuAction);

        private void RescueMenuClick(object sender, RoutedEventArgs e) => MenuPick(e, Model.RescueMenuAction);

        /// <summary>
        /// The list of backups is read anew from the temp directory each time the menu opens.
        /// </summary>
        private void RescueMenuOpened(object sender, RoutedEventArgs e)
        {
            RescueMenu.GetBindingExpression(ItemsControl.ItemsSourceProperty)?.UpdateTarget();
        }

        /// <summary>
        /// Runs the action for a clicked menu entry; entries that only open a submenu are skipped.
        /// </summary>
        private static void MenuPick(RoutedEventArgs e, Action<ContextMenuItem> action)
        {
            if ((e.OriginalSource as MenuItem)?.DataContext is ContextMenuItem item && item.SubItems.Count == 0)
                action(item);
        }
    }
}
