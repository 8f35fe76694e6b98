using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using Telerik.Windows;
using Telerik.Windows.Controls;

namespace MELVELIX.View
{
    /// <summary>
    /// The main window: navigation bar, ribbon and the frame that shows the page of the selected
    /// navigation item. All of it is driven by the MainWindowViewModel it creates.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            var vm = new MainWindowViewModel { MainFrame = MainFrame, ProjektOutlookTree = ProjektTree };
            // The view model asks for an area (Constants.OutlookBarMainItems) before it opens a page
            // of it, e.g. when jumping to a project or an address.
            vm.SelectOutlookItem += item => MainBar.SelectedIndex = Convert.ToInt32(item);
            DataContext = vm;
        }

        private MainWindowViewModel Vm => (MainWindowViewModel)DataContext;

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Starts on the first area the user may see.
            if (!(MainBar.SelectedItem is TabItem { Visibility: Visibility.Visible }))
                MainBar.SelectedItem = MainBar.Items.OfType<TabItem>().FirstOrDefault(t => t.Visibility == Visibility.Visible);
            Vm.loadDataBackground();
        }

        private void WindowClosing(object sender, CancelEventArgs e)
        {
            e.Cancel = Vm.ClosingApplication();
        }

        /// <summary>
        /// A page in the frame does not inherit the window's DataContext, so each page gets the
        /// view model when it is shown.
        /// </summary>
        private void FrameNavigated(object sender, NavigationEventArgs e)
        {
            if (e.Content is FrameworkElement page)
                page.DataContext = DataContext;
        }

        private void MainBarSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes of the controls inside the tabs bubble up to here as well.
            if (e.OriginalSource == MainBar && MainBar.SelectedIndex >= 0)
                Vm.ChangedOutlookBarMainItems(MainBar.SelectedIndex);
        }

        private void OutlookItemClick(object sender, RadRoutedEventArgs e)
        {
            if ((e.OriginalSource as RadTreeViewItem)?.Item is OutlookBarItem item)
                Vm.OpenNewPage(item);
        }

        /// <summary>
        /// Offers and orders open their project window on a double click only.
        /// </summary>
        private void OutlookItemDoubleClick(object sender, RadRoutedEventArgs e)
        {
            if ((e.OriginalSource as RadTreeViewItem)?.Item is OutlookBarItem item)
                Vm.OpenNewPage(item, true);
        }

        private void OutlookMenuOpening(object sender, RadRoutedEventArgs e)
        {
            var menu = (RadContextMenu)sender;
            // Outside a node the menu holds only the entries that need none (e.g. "Neuer Anlass").
            menu.ItemsSource = Vm.GetOtlookBarContextMenuItems(menu, menu.GetClickedElement<RadTreeViewItem>()?.Item as OutlookBarItem);
        }

        private void OutlookMenuClick(object sender, RadRoutedEventArgs e)
        {
            // An entry with sub-entries only opens them, except those with an action of their own:
            // an offer or order status filter clicked as a whole shows that status for every object
            // type, a template makes an offer or order, and an object type, offer or order sets a
            // category's content.
            if (!((e.OriginalSource as RadMenuItem)?.Header is ContextMenuItem item) || item.SubItems.Count > 0
                && item.Action != Constants.ContextMenuActions.Proj_OfferteFilterItem && item.Action != Constants.ContextMenuActions.Proj_AuftragFilterItem
                && item.Action != Constants.ContextMenuActions.Proj_OfferteAusVorlageErzeugen && item.Action != Constants.ContextMenuActions.Proj_AuftragAusVorlageErzeugen
                && item.Action != Constants.ContextMenuActions.Adr_InhaltOjektart && item.Action != Constants.ContextMenuActions.Adr_InhaltOfferte
                && item.Action != Constants.ContextMenuActions.Adr_InhaltAuftrag)
                return;
            switch (item.Action)
            {
                // Renaming is done here; the new name is saved by the item itself (project
                // structure, accounting) or by the address category tree.
                case Constants.ContextMenuActions.Proj_NameÄndern:
                case Constants.ContextMenuActions.Buch_NameÄndern:
                case Constants.ContextMenuActions.Adr_EinteilungChangeName:
                    var barItem = (OutlookBarItem)item.Data;
                    var name = barItem.Name;
                    if (BDEMessage.ShowInput("Umbenennen", "Bitte geben Sie den neuen Namen ein:", ref name))
                        barItem.Name = name;
                    break;
                default:
                    Vm.OutlookBarContextMenuClicked(item);
                    break;
            }
        }

        private void FerienplanungStandort(object sender, RoutedEventArgs e) => MenuPick(e, m => Vm.OpenFerienplanung((int)m.Id));

        private void DispositionStandort(object sender, RoutedEventArgs e) => MenuPick(e, m => Vm.OpenDisposition((int)m.Id));

        private void WochenplanungStandort(object sender, RoutedEventArgs e) => MenuPick(e, m => Vm.OpenWochenplanung((int)m.Id));

        private void DokumentTemplateClick(object sender, RoutedEventArgs e) => MenuPick(e, Vm.DokumentContext.TemplateMenuAction);

        private void PersonalTemplateClick(object sender, RoutedEventArgs e) => MenuPick(e, Vm.PersonalContext.TemplateMenuAction);

        private void BuchhaltungTemplateClick(object sender, RoutedEventArgs e) => MenuPick(e, Vm.TemplateMenuAction);

        private void LohndatenClick(object sender, RoutedEventArgs e) => MenuPick(e, m => Vm.PersonalContext.ExportLohndatenCommand.Execute((DateTime)m.Data));

        /// <summary>
        /// Runs the action for a clicked ribbon menu entry; entries that only open a submenu are
        /// skipped.
        /// </summary>
        private static void MenuPick(RoutedEventArgs e, Action<ContextMenuItem> action)
        {
            if ((e.OriginalSource as MenuItem)?.DataContext is ContextMenuItem item && item.SubItems.Count == 0)
                action(item);
        }
    }
}
