/*
 * Code-behind for a page that lists document templates in a Telerik grid and edits their rich
 * text. The constructor sets the shared design-mode flag and pre-filters the grid's "Aktiv" column
 * to true. The context-menu handlers resolve the clicked row to a DokvorlageHolder and hand it to
 * OfferteTemplateContext, first to build the menu and then to run the chosen item. The header,
 * footer and email handlers open a modal RTFFullEditor on the selected template, unless Sec
 * reports the model as read-only.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;

namespace MELVELIX.View
{
    /// <summary>
    ///     Interaction logic for OfferteTemplate.xaml
    /// </summary>
    public partial class OfferteTemplate : Page
    {
        public OfferteTemplate()
        {
            InitializeComponent();

            // The OR keeps the flag true once any caller has set it; this line never clears it.
            Utilities.Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;

            var tester = Grid.Columns["Aktiv"];
            // The distinct value is added while notifications are suspended, so the filter change
            // is only announced on resume, and the grid starts with only rows whose Aktiv value is
            // true.
            tester.ColumnFilterDescriptor.SuspendNotifications();
            tester.ColumnFilterDescriptor.DistinctFilter.AddDistinctValue(true);
            tester.ColumnFilterDescriptor.ResumeNotifications();
        }

        private void AvoidBackspace(object sender, KeyEventArgs e)
        {
            // Marking Backspace as handled stops it from reaching any further handlers.
            if (e.Key == Key.Back) e.Handled = true;
        }

        private void MenuOpening(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            BusyIndicator.SetBusy();
            var menu = sender as Telerik.Windows.Controls.RadContextMenu;
            var model = DataContext as MainWindowViewModel;
            if (model != null && menu != null)
            {
                object obj = null;
                // A click outside a row leaves obj null, and an item that is not a
                // DokvorlageHolder also becomes null through the cast, so GetMenuItems must accept
                // null.
                var row = menu.GetClickedElement<Telerik.Windows.Controls.GridView.GridViewRow>();
                if (row != null && row.Item != null) obj = row.Item;
                menu.ItemsSource = model.OfferteTemplateContext.GetMenuItems(obj as DokvorlageHolder);
            }
        }

        private void MenuClick(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            var menu = sender as Telerik.Windows.Controls.RadContextMenu;
            var model = DataContext as MainWindowViewModel;
            var item = e.OriginalSource as Telerik.Windows.Controls.RadMenuItem;
            if (item != null && menu != null)
            {
                // Only menu items whose Header is a ContextMenuItem trigger an action; any other
                // header is ignored.
                var type = item.Header as ContextMenuItem;
                var row = menu.GetClickedElement<Telerik.Windows.Controls.GridView.GridViewRow>();
                if (type != null && model != null)
                {
                    object obj = null;
                    // The row is resolved the same way as in MenuOpening, so MenuAction gets the
                    // same holder, or null, that the menu was built for.
                    if (row != null && row.Item != null) obj = row.Item;

                    model.OfferteTemplateContext.MenuAction(type, obj as DokvorlageHolder);
                }
            }
        }

        private void RTFBox_Initialized(object sender, EventArgs e)
        {
            var box = sender as Telerik.Windows.Controls.RadRichTextBox;
            if (box != null)
            {
                var dic = Utils.GetDic();
                // Without a dictionary, spell checking is switched off rather than left running
                // with no words for de-CH.
                if (dic != null)
                    ((Telerik.Windows.Documents.Proofing.DocumentSpellChecker)box.SpellChecker).AddDictionary(dic, new System.Globalization.CultureInfo("de-CH"));
                else
                    box.IsSpellCheckingEnabled = false;
            }
        }

        private void HeaderClick(object sender, MouseButtonEventArgs e)
        {
            var model = DataContext as MainWindowViewModel;
            // A read-only model returns before the busy indicator is set, so no editor opens.
            if (model != null && model.OfferteTemplateContext.Sec.IsModelReadOnly) return;
            BusyIndicator.SetBusy();
            if (model != null)
            {
                // All three handlers bind the editor to the same SelectedTemplate; ActiveRtfBox is
                // the only value that tells them apart.
                model.OfferteTemplateContext.SelectedTemplate.ActiveRtfBox = Constants.TemplateType.header;
                var win = new RTFFullEditor { DataContext = model.OfferteTemplateContext.SelectedTemplate, Owner = Window.GetWindow(this) };
                // ShowDialog blocks until the editor closes, and e.Handled is set only after that.
                win.ShowDialog();
                e.Handled = true;
            }
        }

        private void FooterClick(object sender, MouseButtonEventArgs e)
        {
            var model = DataContext as MainWindowViewModel;
            if (model != null && model.OfferteTemplateContext.Sec.IsModelReadOnly) return;
            BusyIndicator.SetBusy();
            if (model != null)
            {
                // Same flow as HeaderClick, with the footer as the active box.
                model.OfferteTemplateContext.SelectedTemplate.ActiveRtfBox = Constants.TemplateType.footer;
                var win = new RTFFullEditor { DataContext = model.OfferteTemplateContext.SelectedTemplate, Owner = Window.GetWindow(this) };
                win.ShowDialog();
                e.Handled = true;
            }
        }

        private void EmailClick(object sender, MouseButtonEventArgs e)
        {
            var model = DataContext as MainWindowViewModel;
            if (model != null && model.OfferteTemplateContext.Sec.IsModelReadOnly) return;
            BusyIndicator.SetBusy();
            if (model != null)
            {
                // Same flow as HeaderClick, with the email text as the active box.
                model.OfferteTemplateContext.SelectedTemplate.ActiveRtfBox = Constants.TemplateType.email;
                var win = new RTFFullEditor { DataContext = model.OfferteTemplateContext.SelectedTemplate, Owner = Window.GetWindow(this) };
                win.ShowDialog();
                e.Handled = true;
            }
        }
    }
}
