using System;
using System.ComponentModel;
using System.Windows;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using Telerik.Windows;
using Telerik.Windows.Controls;

namespace MELVELIX.View
{
    /// <summary>
    /// Staff planning grid of one project, or of all projects of a site when projId is null. The
    /// view model builds the columns and rows into Grid; DispositionWindowManager keeps one window
    /// per project.
    /// </summary>
    public partial class DispositionWindow : Window
    {
        private readonly int? _projId;

        public DispositionWindow(int? projId, DispositionViewModel model)
        {
            InitializeComponent();
            Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;
            _projId = projId;
            model.Grid = Grid;
            model.Window = this;
            DataContext = model;
        }

        /// <summary>
        /// The day cells only exist once the rows are shown, so their colours are set here.
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            (DataContext as DispositionViewModel)?.RefreshAllDateColumnStyle();
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            DispositionWindowManager.removeWindow(_projId, ((DispositionViewModel)DataContext).StandortId);
        }

        private void MenuOpening(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            var menu = sender as RadContextMenu;
            var model = DataContext as DispositionViewModel;
            if (menu != null && model != null) menu.ItemsSource = model.GetMenuItems();
        }

        private void MenuItemClick(object sender, RadRoutedEventArgs e)
        {
            var item = (e.OriginalSource as RadMenuItem)?.Header as ContextMenuItem;
            var model = DataContext as DispositionViewModel;
            if (item != null && model != null)
            {
                BusyIndicator.SetBusy();
                model.MenuAction(item);
            }
        }
    }
}
