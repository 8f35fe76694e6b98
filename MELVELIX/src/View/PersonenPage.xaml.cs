/*
 * Code-behind for a page that lists persons in a Telerik grid and passes its UI events to the
 * PersonalContext of the MainWindowViewModel held in DataContext. The context-menu handlers run in
 * pairs. On opening, a handler finds the clicked row, commits any pending edit and asks the view
 * model for the menu items. On click, a handler resolves the owning Person and calls MenuAction.
 * Files dropped onto the document grid or the picture border are passed to the view model. The
 * page also gives the view model references to its main grid and its document grid.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using BDEModel;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using RadRoutedEventArgs = Telerik.Windows.RadRoutedEventArgs;
using DragDropManager = Telerik.Windows.DragDrop.DragDropManager;
using DragEventArgs = Telerik.Windows.DragDrop.DragEventArgs;
using DragInitializeEventArgs = Telerik.Windows.DragDrop.DragInitializeEventArgs;

namespace MELVELIX.View
{
    /// <summary>
    /// Interaction logic for PersonalPage.xaml
    /// </summary>
    public partial class PersonenPage
    {
        public PersonenPage()
        {
            InitializeComponent();
            // The flag is combined with its previous value, so once any page has set it to true,
            // later pages never reset it to false.
            Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;
            // DataContext is often not yet set while the constructor runs, so the grid reference
            // and the filter are handed over whenever a view model arrives.
            DataContextChanged += ContextChanged;
        }

        ~PersonenPage()
        {
            // Removes the handler added in the constructor when the page is finalized.
            DataContextChanged -= ContextChanged;
        }

        private void AvoidBackspace(object sender, KeyEventArgs e)
        {
            // Marks every Backspace key event as handled, so handlers later on the event route do
            // not act on it.
            if (e.Key == Key.Back) e.Handled = true;
        }

        private void GridDeleting(object sender, GridViewDeletingEventArgs e)
        {
            // A person is deleted from Adressen; the Delete key takes no one off this list.
            e.Cancel = true;
        }

        private void ContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Nothing happens until the DataContext is a MainWindowViewModel whose PersonalContext
            // exists. The grid reference is assigned before SetPersonalFilter is called.
            if (DataContext is MainWindowViewModel context && context.PersonalContext != null)
            {
                context.PersonalContext.Grid = Grid;
                context.PersonalContext.SetPersonalFilter();
            }
        }

        private void AddImage(object sender, MouseButtonEventArgs e)
        {
            var context = DataContext as MainWindowViewModel;
            // The clicked element sits inside a person row, and that row's data item is the person
            // whose picture is changed.
            var row = TreeHelper.FindParent<GridViewRow>((UIElement) sender);
            var person = row.Item as Person;
            if (context != null && context.PersonalContext != null && person != null)
            {
                context.PersonalContext.NewPicture(person);
            }
            // The click is marked handled even when no picture is added, so it does not travel
            // further up to the row or grid.
            e.Handled = true;
        }

        private void DeleteImage(object sender, MouseButtonEventArgs e)
        {
            var context = DataContext as MainWindowViewModel;
            var row = TreeHelper.FindParent<GridViewRow>((UIElement)sender);
            var person = row.Item as Person;
            if (context != null && context.PersonalContext != null && person != null)
            {
                context.PersonalContext.DeletePicture(person);
            }
            e.Handled = true;
        }

        private void ClickImage(object sender, MouseButtonEventArgs e)
        {
            // Single clicks are ignored. On a double click the image opens in a modal ImageWindow
            // that shows the same image source.
            if (e.ClickCount == 2)
            {
                BusyIndicator.SetBusy();
                var img = sender as Image;
                if (img != null)
                {
                    var imageWindow = new ImageWindow {Image = {Source = img.Source}};
                    imageWindow.ShowDialog();
                }
            }
        }

        private void EmaiKlick(object sender, MouseButtonEventArgs e)
        {
            BusyIndicator.SetBusy();
            var tb = sender as TextBlock;
            // Builds a mailto URI with the block's text as the address and a fixed subject, and
            // Process.Start hands it to the system's default mail handler.
            if (tb != null) Process.Start("mailto:" + tb.Text + "?subject=Neue Mail");
        }

        private void JahresdatenContextMenuOpen(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            var menu = sender as RadContextMenu;
            var vm = DataContext as MainWindowViewModel;
            if (menu != null && vm != null && vm.PersonalContext != null)
            {
                // The menu reports the row it was opened on. Committing that row's edit first lets
                // the menu items be built from the values just typed. Opened outside a row, item
                // stays null.
                var row = menu.GetClickedElement<GridViewRow>();
                object item = null;
                if (row != null && row.Item != null)
                {
                    item = row.Item;
                    row.CommitEdit();
                }
                // The cast gives null for an empty area or for a row of another type, so the view
                // model must accept a null holder.
                menu.ItemsSource = vm.PersonalContext.JahreszeitenGetContextMenuItems(item as PerJahrHolder);
            }
        }

        /// <summary>
        /// Same sequence as the year-data menu, for rows that hold PerRegHolder.
        /// </summary>
        private void ArbeitszeitContextMenuOpen(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            var menu = sender as RadContextMenu;
            var vm = DataContext as MainWindowViewModel;
            if (menu != null && vm != null && vm.PersonalContext != null)
            {
                var row = menu.GetClickedElement<GridViewRow>();
                object item = null;
                if (row != null && row.Item != null)
                {
                    item = row.Item;
                    row.CommitEdit();
                }
                menu.ItemsSource = vm.PersonalContext.ArbeitszeitGetContextMenuItems(item as PerRegHolder);
            }
        }

        /// <summary>
        /// Same sequence, for document rows that hold PerDokHolder.
        /// </summary>
        private void JournalMenuOpen(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            var menu = sender as RadContextMenu;
            var vm = DataContext as MainWindowViewModel;
            if (menu != null && vm != null && vm.PersonalContext != null)
            {
                var row = menu.GetClickedElement<GridViewRow>();
                object item = null;
                if (row != null && row.Item != null)
                {
                    item = row.Item;
                    row.CommitEdit();
                }
                menu.ItemsSource = vm.PersonalContext.JournalDokGetMenuItems(item as PerDokHolder);
            }
        }

        /// <summary>
        /// Same sequence, for rows that hold mobilienberechtigung.
        /// </summary>
        private void MobilienContextMenuOpen(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            var menu = sender as RadContextMenu;
            var vm = DataContext as MainWindowViewModel;
            if (menu != null && vm != null && vm.PersonalContext != null)
            {
                var row = menu.GetClickedElement<GridViewRow>();
                object item = null;
                if (row != null && row.Item != null)
                {
                    item = row.Item;
                    row.CommitEdit();
                }
                menu.ItemsSource = vm.PersonalContext.MobilienGetMenuItems(item as mobilienberechtigung);
            }
        }

        /// <summary>
        /// Same sequence, for rows that hold TempMaHolder.
        /// </summary>
        private void TemporärarbeiterContextMenuOpen(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            var menu = sender as RadContextMenu;
            var vm = DataContext as MainWindowViewModel;
            if (menu != null && vm != null && vm.PersonalContext != null)
            {
                var row = menu.GetClickedElement<GridViewRow>();
                object item = null;
                if (row != null && row.Item != null)
                {
                    item = row.Item;
                    row.CommitEdit();
                }
                menu.ItemsSource = vm.PersonalContext.TemporärarbeiterGetMenuItems(item as TempMaHolder);
            }
        }

        private void ContextMenuItemClick(object sender, RadRoutedEventArgs e)
        {
            var menu = sender as RadContextMenu;
            var vm = DataContext as MainWindowViewModel;
            var clickedItem = e.OriginalSource as RadMenuItem;
            if (menu != null && clickedItem != null)
            {
                var item = clickedItem.Header as ContextMenuItem;
                var row = menu.GetClickedElement<GridViewRow>();
                Person person = null;
                object resultItem = null;
                // The clicked row may belong to a grid nested inside a person's row. Its item is
                // kept as resultItem, and the person is then taken from the enclosing row.
                // Example: a click on a document row gives resultItem as that PerDokHolder and
                // person as the outer row's Person.
                if (row != null && row.Item != null)
                {
                    resultItem = row.Item;
                    person = resultItem as Person;
                    if (person == null)
                    {
                        // The search starts at the row's visual parent, so the row it finds is an
                        // enclosing one and not the clicked row.
                        var mainRow = TreeHelper.FindParent<GridViewRow>(VisualTreeHelper.GetParent(row) as UIElement);
                        person = mainRow.Item as Person;
                    }
                }
                // The action runs only when a person could be resolved. Clicks outside any row do
                // nothing here.
                if (item != null && vm != null && vm.PersonalContext != null && person != null)
                {
                    vm.PersonalContext.MenuAction(item, person, resultItem);
                }
            }   
        }

        private void JournalDokMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var vm = DataContext as MainWindowViewModel;
            if (vm != null)
            {
                var g = sender as RadGridView;
                // Opens the grid's currently selected document. The row under the cursor is not
                // consulted.
                if (g != null) vm.PersonalContext.OpenDok(g.SelectedItem as PerDokHolder);
            }   
        }

        private void TemporärGridMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var s = e.OriginalSource as FrameworkElement;
            if (s != null)
            {
                // OriginalSource is the element under the mouse, and the row is found by walking
                // up from it. A double click outside a row does nothing.
                var row = s.ParentOfType<GridViewRow>();
                if (row != null)
                {
                    var holder = row.DataContext as TempMaHolder;
                    var vm = DataContext as MainWindowViewModel;
                    if (vm != null && holder != null) vm.PersonalContext.SelectTemporärMitarbeiterTage(holder.TempMa);
                }    
            }
        }

        private void MenuOpening(object sender, RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            var menu = sender as RadContextMenu;
            var vm = DataContext as MainWindowViewModel;
            if (vm != null && menu != null)
            {
                object item = null;
                var row = menu.GetClickedElement<GridViewRow>();
                if (row != null && row.Item != null)
                {
                    item = row.Item;
                    row.CommitEdit();
                }
                // The person-level menu. Item is null when the menu was opened outside a person
                // row.
                menu.ItemsSource = vm.PersonalContext.PersonGetMenuItems(item as Person);
            }
        }

        private void MenuClick(object sender, RadRoutedEventArgs e)
        {
            var menu = sender as RadContextMenu;
            var vm = DataContext as MainWindowViewModel;
            var item = e.OriginalSource as RadMenuItem;
            if (item != null && menu != null)
            {
                var action = item.Header as ContextMenuItem;
                var row = menu.GetClickedElement<GridViewRow>();
                // The menu is closed before the action runs.
                menu.IsOpen = false;
                if (action != null && vm != null)
                {
                    object person = null;
                    if (row != null && row.Item != null) person = row.Item;
                    // Unlike the handler for nested menus, this one calls MenuAction even when no
                    // person row was clicked. It then passes a null person, and it always passes a
                    // null result item.
                    vm.PersonalContext.MenuAction(action, person as Person, null);
                }
            }
        }

        private void DossierGridInitialized(object sender, EventArgs e)
        {
            var d = sender as RadGridView;
            if (d != null)
            {
                // The true argument makes the drag-initialize handler also run for events that
                // were already handled.
                DragDropManager.AddDragInitializeHandler(d, DragInitializeHandler, true);
                DragDropManager.AddDropHandler(d, DropFilesHandler);
            }
            var vm = DataContext as MainWindowViewModel;
            // Stores the document grid on the view model on every initialization, even when the
            // sender is not a RadGridView.
            if (vm != null) vm.PersonalContext.JournalGrid = (RadGridView) sender;
        }

        private void DragInitializeHandler(object sender, DragInitializeEventArgs e)
        {
            // Permits every drag effect, so the drop handlers receive drags of any kind.
            e.AllowedEffects = DragDropEffects.All;
        }

        private void DropFilesHandler(object sender, DragEventArgs e)
        {
            var row = TreeHelper.FindParent<GridViewRow>(e.OriginalSource as FrameworkElement);
            var item = row.Item as PerDokHolder;
            // A drop onto a document row inside the nested grid is moved up to the enclosing
            // person row, so the documents go to that person.
            if(item != null) row = row.ParentOfType<GridViewRow>();
            var vm = DataContext as MainWindowViewModel;
            if (vm != null)
            {
                var data = e.Data as DataObject;
                // A file list, as from a file manager, is passed straight through with false. Any
                // other data is read as virtual files carried in FileGroupDescriptorW and
                // FileContents, such as items dragged from Outlook.
                if (data != null && data.ContainsFileDropList())
                {
                    var files = data.GetFileDropList();
                    vm.PersonalContext.DragAndDropDok(row.Item as Person, files, false);
                }
                else
                {
                    var dataObject = new OutlookDataObject((IDataObject) e.Data);
                    var files = new System.Collections.Specialized.StringCollection();
                    // Without a descriptor list there is nothing to extract, so the drop is
                    // ignored.
                    string[] filenames = (string[])dataObject.GetData("FileGroupDescriptorW");
                    if (filenames == null)
                    {
                        e.Handled = true;
                        return;
                    }
                    MemoryStream[] filestreams = (MemoryStream[])dataObject.GetData("FileContents");
                    // Names and streams are paired by index. Each stream is written to a temporary
                    // file named through GetDokName, and File.Create overwrites any file of that
                    // name.
                    for (int i = 0; i < filenames.Length; i++)
                    {
                        string tempFile = System.IO.Path.Combine(
                            System.IO.Path.GetTempPath(), MELVELIX.Utilities.Utils.GetDokName(filenames[i]));
                        MemoryStream filestream = filestreams[i];
                        FileStream file = File.Create(tempFile);
                        filestream.WriteTo(file);
                        file.Close();
                        files.Add(tempFile);
                    }
                    // The true flag tells the view model that these paths are temporary copies
                    // made here.
                    vm.PersonalContext.DragAndDropDok(row.Item as Person, files, true);
                }
            }  
            e.Handled = true;
        }

        private void PersonPicBorderInitialized(object sender, EventArgs e)
        {
            var border = sender as Border;
            if (border != null)
            {
                // The photo border receives the same drag setup as the document grid, with its own
                // drop handler.
                DragDropManager.AddDragInitializeHandler(border, DragInitializeHandler, true);
                DragDropManager.AddDropHandler(border, DropPicHandler);
            }
        }

        private void DropPicHandler(object sender, DragEventArgs e)
        {
            var vm = DataContext as MainWindowViewModel;
            var data = e.Data as DataObject;
            // Only file lists are accepted. Only the first file is used, and it is loaded as the
            // picture of the person in the surrounding row.
            if (vm != null && data != null && data.ContainsFileDropList())
            {
                var files = data.GetFileDropList();
                var row = TreeHelper.FindParent<GridViewRow>((UIElement) sender);
                if (files.Count > 0 && row != null)
                {
                    var person = row.Item as Person;
                    if (person != null)
                    {
                        vm.PersonalContext.LoadNewPicture(files[0], person);
                    }
                }
            }
            // The drop is marked handled even when nothing was loaded.
            e.Handled = true;
        }

        private void PersonTabChanged(object sender, RadSelectionChangedEventArgs e)
        {
            var vm = DataContext as MainWindowViewModel;
            var tabControl = sender as RadTabControl;
            if (vm != null && tabControl != null)
            {
                // The tab control sits inside a person row's details, so the row, and through it
                // the person, is found from the control's visual parent.
                var row = TreeHelper.FindParent<GridViewRow>(VisualTreeHelper.GetParent((DependencyObject) tabControl) as UIElement);
                // The tab is recognised by its header text. The hours overview is reloaded only
                // when the selected tab's header equals "Stundenübersicht" exactly.
                if (tabControl.SelectedItem is RadTabItem content && content.Header.ToString() == "Stundenübersicht" && row != null)
                {
                    var person = row.Item as Person;
                    person?.ReloadStundenOverviewExecute();
                }
            }
        }
    }
}
