/*
 * Shows and edits the texts of one text type in a Telerik grid, with the type chosen by calling
 * Update with a filter string. Update reloads the Texte collection from TableTxt, works out the
 * read-only flag from the user's profile rights for that type, and raises change notifications for
 * the properties derived from the filter. The context menu and the grid's row events then insert,
 * save or delete entries through DBService.BDE, keeping Texte and TableTxt.Txt in step. The ribbon
 * preview and print commands act on the Grid property, which has to be assigned from outside
 * before they do anything.
 */
namespace MELVELIX.ViewModel
{
    using System;
    using System.Linq;
    using GalaSoft.MvvmLight.CommandWpf;
    using Telerik.Windows.Controls;
    using MELVELIX.Service;
    using MELVELIX.Utilities;
    using static MELVELIX.Utilities.Constants;
    using System.Collections.ObjectModel;
    using MELVELIX.Controls;
    using System.Windows.Controls;
    using System.Collections;
    using BDEModel;

    //this class represents a selection of texts of a specified text type ("_filter").
    public class TextViewModel : BaseViewModel
    {
        /// <summary>
        /// Holds the current text type. It is null until Update is first called, so until then
        /// IsEnabled is true and SysfieldsAreVisible is false.
        /// </summary>
        private string _filter;
        public TextViewModel()
            : base()
        {
            Texte = new ObservableCollection<TxtHolder>();

            //Initialize Ribbon commands
            PreviewRibbonCommand = new RelayCommand(ExecutePreview, CanExecutePreview);
            PrintRibbonCommand = new RelayCommand(ExecutePrint, CanExecutePrint);

            //Initialize grid commands
            RowValidating = new RelayCommand<GridViewRowValidatingEventArgs>(RowValidatingExecute);
            RowDeleting = new RelayCommand<GridViewDeletingEventArgs>(RowDeletingExecute);

            // This name has to be set before LoadSecurity runs, and Update uses the same name to
            // look up write rights.
            ViewModelSecName = "TextViewModel";
            LoadSecurity();
        }

        public void Update(string filter)
        {
            // Calling Update again with the same filter returns at once, so neither the list nor
            // the rights are reloaded.
            if (_filter != filter)
            {
                _filter = filter;

                OnPropertyChanged(() => IsEnabled);
                OnPropertyChanged(() => FirstColumnName);
                OnPropertyChanged(() => SysfieldsAreVisible);

                // Write access needs a profile entry with this view model's name, the item
                // "System_TextTabelle_" plus the filter, and the write right. For example, filter
                // "texttabelle" looks for item "System_TextTabelle_texttabelle". If there is no
                // match, the model is read-only.
                Sec.IsModelReadOnly = Utilities.Utils.ProfileList.Where(o => o.profileaction_model == ViewModelSecName &&
                    o.profileaction_itemname == "System_TextTabelle_" + _filter &&
                    o.profiledetail_right == Constants.ProfileRight.write.ToString()).FirstOrDefault() == null;

                Texte.Clear();
                foreach (txt t in TableTxt.GetArtAuswahl(_filter))
                {
                    // Entries whose txt_sys is "EzPrinterTicket" are left out of the displayed
                    // list.
                    if (t.txt_sys != "EzPrinterTicket") //HACK
                    Texte.Add(new TxtHolder()
                    { Txt = t, IsEnabled = IsEnabled });
                }
            }
        }

        public RadGridView Grid { get; set; }

        ///   <summary>
        /// Commands
        ///   </summary>

        public RelayCommand PreviewRibbonCommand { get; set; }
        public RelayCommand PrintRibbonCommand { get; set; }

        public RelayCommand<GridViewRowValidatingEventArgs> RowValidating { get; set; }
        public RelayCommand<GridViewDeletingEventArgs> RowDeleting { get; set; }

        public ObservableCollection<TxtHolder> Texte { get; set; }

        private bool _isRibbonVisible;
        /// <summary>
        /// Is Ribbon visible
        /// </summary>
        public bool IsRibbonVisible
        {
            get { return _isRibbonVisible; }
            set
            {
                if (_isRibbonVisible != value)
                {
                    _isRibbonVisible = value;
                    OnPropertyChanged(() => IsRibbonVisible);
                }
            }
        }
    
        /// <summary>
        /// Hides the ribbon commands of this ViewModel.
        /// </summary>
        public override void DisableRibbonCommands()
        {
            IsRibbonVisible = false;
        }
        /// <summary>
        /// Shows the ribbon commands of this ViewModel.
        /// </summary>
        public override void EnableRibbonCommands()
        {
            IsRibbonVisible = true;
        }
        public bool IsEnabled
        {
            // "config" is the only type whose rows are not enabled. That type also gets no context
            // menu and shows "Wert" instead of "Name" as the first column caption.
            get { return _filter != "config"; }
        }
        public string FirstColumnName
        {
            get { return IsEnabled ? "Name" : "Wert"; }
        }
        public bool SysfieldsAreVisible
        {
            get { return _filter == "texttabelle"; }
        }

        ///   <summary>
        /// ContextMenu of the text grid (new, delete)
        ///   </summary>
        ///   <param name="t"></param>
        ///   <returns></returns>
        public IEnumerable GetContextMenuItems(TxtHolder t)
        {
            ObservableCollection<ContextMenuItem> contextMenuItems = new ObservableCollection<ContextMenuItem>();
            // Returns null instead of a list when editing is not allowed, so the caller receives
            // no items at all.
            if (Sec.IsModelReadOnly)
                return null;

            if (!IsEnabled) return null;

            //new
            ContextMenuItem mitem = new ContextMenuItem
            {
                Text = "Neuer Eintrag",
                Action = ContextMenuActions.Txt_New,
                IconPath = "/MELVELIX;component/images/add.ico"
            };
            contextMenuItems.Add(mitem);
            // Delete is offered only when the menu was opened on a row, while "new" is offered
            // whenever a menu is returned.
            if (t != null)
            {
                //delete
                mitem = new ContextMenuItem
                {
                    Text = "Eintrag löschen",
                    Action = ContextMenuActions.Txt_Delete,
                    IconPath = "/MELVELIX;component/images/delete.ico"
                };
                contextMenuItems.Add(mitem);
            }

            return contextMenuItems;
        }

        public void MenuAction(ContextMenuItem artikelMenu, TxtHolder h)
        {
            BusyIndicator.SetBusy();

            switch (artikelMenu.Action)
            {
                case ContextMenuActions.Txt_New:
                    int idx = 0;
                    // The new entry goes directly after the clicked row, or at the top when there
                    // is none. For example, a click on the row at index 2 inserts at index 3. The
                    // entry has id 0 and stays in memory only until row validation saves it.
                    if(h != null) idx = Texte.IndexOf(h)+1; 
                    TxtHolder t = new TxtHolder()
                    { Txt = new txt() { txt_name = "", txt_art = _filter}, IsEnabled = IsEnabled};
                    Texte.Insert(idx, t);
                    break;
                case ContextMenuActions.Txt_Delete:
                    DeleteTxt(h);
                    break;
            }
        }

        private void RowDeletingExecute(GridViewDeletingEventArgs args)
        {
            // Cancel is set first so the grid does not delete the row itself. Read-only models and
            // multi-row deletes therefore leave every row in place, and a single row is removed
            // only when DeleteTxt returns true.
            args.Cancel = true;

            if (Sec.IsModelReadOnly)
                return;

            if (args.Items.Count() == 1)
            {
                //Never allow to delete more than one row!
                TxtHolder t = args.Items.FirstOrDefault() as TxtHolder;
                args.Cancel = !DeleteTxt(t);
            }
        }

        private bool DeleteTxt(TxtHolder h)
        {

            // The six document texts whose ids come from these TableTxt getters can never be
            // deleted here.
            if ((h.TxtId == TableTxt.GetOfferteDokId()) ||
                (h.TxtId == TableTxt.GetRechnungDokId()) ||
                (h.TxtId == TableTxt.GetAkontoDokId()) ||
                (h.TxtId == TableTxt.GetKreditorenDokId()) ||
                (h.TxtId == TableTxt.GetMahnungDokId()) ||
                (h.TxtId == TableTxt.GetAusmassDokId()))
            {
                BDEMessage.ShowInfo("Dieser Dokumenttyp darf nicht gelöscht werden.");
                return false;
            }

            if (BDEMessage.ShowQuestion("Wollen Sie den Eintrag '" + h.TxtName + "' wirklich löschen?"))
            {
                try
                {
                    // An id of 0 marks an entry that was never saved, so it is only taken out of
                    // the two lists and no database call is made.
                    if (h.Txt.txt_id != 0)
                    {
                        DBService.BDE.DeleteObject(h.Txt);
                        DBService.BDE.SaveChanges();
                    }
                    Texte.Remove(h);
                    TableTxt.Txt.Remove(h.Txt);
                    return true;
                }
                catch (Exception)
                {
                    // Any exception is reported as a reference conflict. The entity is detached so
                    // the context stops tracking it, while the holder stays in Texte and
                    // TableTxt.Txt.
                    BDEMessage.ShowError("Der Eintrag konnte nicht gelöscht werden, da er referenziert wird.");                    
                    DBService.BDE.Detach(h.Txt);
                    return false;
                }
            }
            return false;
        }

        private void RowValidatingExecute(GridViewRowValidatingEventArgs args)
        {
            // The validated row's item has to be a TxtHolder; any other item is ignored without
            // validation or saving.
            TxtHolder t = ((RadRowItem)args.Row).Item as TxtHolder;
            if (t == null) return;

            try
            {
                args.IsValid = true;
                // An empty or null name marks the row invalid and skips saving, so the grid keeps
                // the row in edit mode with the message on the TxtName cell.
                if (String.IsNullOrEmpty(t.TxtName))
                {
                    args.ValidationResults.Add(new GridViewCellValidationResult()
                    {
                        ErrorMessage = "Der Name darf nicht leer sein!",
                        PropertyName = "TxtName"
                    });
                    args.IsValid = false;
                }

                if (args.IsValid)
                {
                    // Id 0 means a new entry. It is added to the context and, if missing, to the
                    // TableTxt.Txt cache. A saved entry is marked as updated instead, and both
                    // paths then save.
                    if (t.TxtId == 0)
                    {
                        DBService.BDE.AddTotxt(t.Txt);
                        if (!TableTxt.Txt.Contains(t.Txt)) TableTxt.Txt.Add(t.Txt);

                    }
                    else
                    DBService.BDE.UpdateObject(t.Txt);

                    DBService.BDE.SaveChanges();
                }

            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Der Datensatz konnte nicht gespeichert werden", ex);
                // After a failed save the entity is detached, so the context no longer tracks it.
                DBService.BDE.Detach(t.Txt);
            }
        }

        /// <summary>
        /// Print Ribbon Button
        /// </summary>
        ///   <returns></returns>
        private bool CanExecutePrint()
        {
            // Printing is always enabled; ExecutePrint itself checks whether a grid is present.
            return true;
        }

        /// <summary>
        /// Print Ribbon Action
        /// </summary>
        private void ExecutePrint()
        {
            BusyIndicator.SetBusy();

            // Grid is only set from outside this class. While it is null, the command just sets
            // the busy indicator and prints nothing.
            if (Grid != null)
            {
                Grid.Print(new PrintSettings
                {
                    GroupHeaderBackground = System.Windows.Media.Colors.Gainsboro,
                    HeaderBackground = System.Windows.Media.Colors.Gainsboro,
                    RowBackground = System.Windows.Media.Colors.White
                });
            }
        }

        /// <summary>
        /// Preview Ribbon Button
        /// </summary>
        ///   <returns></returns>
        private bool CanExecutePreview()
        {
            // Preview is always enabled; ExecutePreview skips the call when no grid is assigned.
            return true;
        }

        /// <summary>
        /// Preview Ribbon Action
        /// </summary>
        private void ExecutePreview()
        {
            BusyIndicator.SetBusy();
            if (Grid != null)
                Grid.PrintPreview(new PrintSettings
                {
                    GroupHeaderBackground = System.Windows.Media.Colors.Gainsboro,
                    HeaderBackground = System.Windows.Media.Colors.Gainsboro,
                    RowBackground = System.Windows.Media.Colors.White
                });
        }
    }
}
