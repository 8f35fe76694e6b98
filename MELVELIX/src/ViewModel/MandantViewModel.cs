/*
 * Keeps the tenant records shown in a RadGridView and writes their edits through DBService.BDE.
 * Mandanten copies the cached TableMandant.Mandanten once, and later inserts and removes are
 * applied to the lists by hand. New rows come from the context menu, are edited in the grid, and
 * are first saved when the grid raises row validation: a row whose id is still 0 is inserted, any
 * other row is updated. Deletion, from the menu or the grid's deleting event, goes through the
 * confirmation in DeleteMandant. Grid must be assigned before MenuAction runs.
 */
using System;
using System.Linq;

using System.Collections;
using System.Collections.ObjectModel;
using MELVELIX.Service;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;
using BDEModel;
using MELVELIX.Utilities;
using GalaSoft.MvvmLight.Command;

namespace MELVELIX.ViewModel
{
    public class MandantViewModel : BaseViewModel
    {
        #region Properties

        public RadGridView Grid { get; set; }

        public RelayCommand ShowFontsCommand { get; set; }

        public RelayCommand<GridViewRowValidatingEventArgs> RowValidating { get; set; }
        public RelayCommand<GridViewDeletingEventArgs> RowDeleting { get; set; }

        #endregion


        public MandantViewModel()
        {
            ShowFontsCommand = new RelayCommand(ShowFonts);
            RowValidating = new RelayCommand<GridViewRowValidatingEventArgs>(RowValidatingExecute);
            RowDeleting = new RelayCommand<GridViewDeletingEventArgs>(RowDeletingExecute);

            ViewModelSecName = "MandantViewModel";
            LoadSecurity();
        }

        /// <summary>
        /// Filled on first read from TableMandant.Mandanten. It is a separate collection, so
        /// changes must be applied to both lists: DeleteMandant removes from both, MenuAction
        /// inserts only here, and RowValidatingExecute adds to the cache once the row is saved.
        /// </summary>
        private ObservableCollection<mandant> _mandanten;
        public ObservableCollection<mandant> Mandanten
        {
            get
            {
                if (_mandanten == null)
                {
                    _mandanten = new ObservableCollection<mandant>();
                    _mandanten.AddRange(TableMandant.Mandanten);
                }
                return _mandanten;
            }
        }

        /// <summary>
        /// Bound ribbon visibility, which the two overrides below switch. The setter raises a
        /// change notice only when the value actually differs.
        /// </summary>
        private bool _isRibbonVisible;
        public bool IsRibbonVisible
        {
            get
            {
                return _isRibbonVisible;
            }
            set
            {
                if (_isRibbonVisible != value)
                {
                    _isRibbonVisible = value;
                    OnPropertyChanged(() => IsRibbonVisible);
                }
            }
        }
        public override void DisableRibbonCommands()
        {
            IsRibbonVisible = false;
        }

        public override void EnableRibbonCommands()
        {
            IsRibbonVisible = true;
        }

        #region CMENU + BUTTONS

        /// <summary>
        /// Returns null, which means no menu, when the model is read-only. Otherwise "Neuer
        /// Mandant" is always offered, and "Mandant löschen" only when a tenant row was passed in.
        /// </summary>
        public IEnumerable GetContextMenuItems(mandant m)
        {
            ObservableCollection<ContextMenuItem> items = new ObservableCollection<ContextMenuItem>();
            if (Sec.IsModelReadOnly) return null;

            ContextMenuItem item = new ContextMenuItem() { Text = "Neuer Mandant", Action = Constants.ContextMenuActions.Txt_New, IconPath = "/MELVELIX;component/images/add.ico" };
            items.Add(item);
            if (m != null)
            {
                item = new ContextMenuItem() { Text = "Mandant löschen", Action = Constants.ContextMenuActions.Txt_Delete, IconPath = "/MELVELIX;component/images/delete.ico" };
                items.Add(item);
            }
            return items;
        }

        /// <summary>
        /// A new tenant is inserted just below the given row, or at the top when none is given;
        /// with m at index 2 it lands at index 3. The grid then moves to that row's first column
        /// and opens it for editing. The record reaches the database only when RowValidatingExecute
        /// sees it with id 0.
        /// </summary>
        public void MenuAction(ContextMenuItem artikelMenu, mandant m)
        {
            BusyIndicator.SetBusy();
            switch (artikelMenu.Action)
            {
                case Constants.ContextMenuActions.Txt_New:
                    int ind = 0;
                    if (m != null) ind = Mandanten.IndexOf(m) + 1;
                    mandant ma = new mandant();
                    Mandanten.Insert(ind, ma);
                    Grid.CurrentItem = ma;
                    Grid.CurrentColumn = Grid.Columns[0];
                    Grid.BeginEdit();
                    break;

                case Constants.ContextMenuActions.Txt_Delete:
                    DeleteMandant(m); break;

            }
        }
        #endregion

        #region Grid

        private void ShowFonts()
        {
            Print.ShowInstalledFonts();
        }
        /// <summary>
        /// Cancel is set first, so the grid removes nothing unless DeleteMandant reports success.
        /// Read-only models and deletes of several rows at once stay cancelled.
        /// </summary>
        private void RowDeletingExecute(GridViewDeletingEventArgs args)
        {
            args.Cancel = true;
            if (Sec.IsModelReadOnly) return;
            if (args.Items.Count() == 1)
            {
                args.Cancel = !DeleteMandant(args.Items.FirstOrDefault() as mandant);
            }
        }

        /// <summary>
        /// Returns true only when the tenant was removed from the view and the cache. A record with
        /// id 0 was never saved, so it is dropped from the lists without touching the database.
        /// </summary>
        private bool DeleteMandant(mandant m)
        {
            if (BDEMessage.ShowQuestion("Wollen Sie den Eintrag '" + m.mandant_name + "' wirklich löschen?"))
            {
                try
                {
                    if (m.mandant_id != 0)
                    {
                        DBService.BDE.DeleteObject(m);
                        DBService.BDE.SaveChanges();
                    }
                    Mandanten.Remove(m);
                    TableMandant.Mandanten.Remove(m);
                    return true;
                }
                catch (Exception ex)
                {
                    BDEMessage.ShowError("Der Eintrag konnte nicht gelöscht werden", ex);
                    // On failure the entity is detached from the context so later SaveChanges
                    // calls do not retry it, and attached again so the row can still be edited.
                    DBService.BDE.Detach(m);
                    DBService.BDE.AttachTo("mandant", m);
                    return false;
                }
            }
            return false;
        }
        /// <summary>
        /// Every check runs before the first return, so all messages for the row are shown
        /// together. The account must split on '-' into exactly three parts of at most two
        /// characters, at most six, and exactly one. So "01-123456-7" and "1-2-3" pass, while
        /// "01-12345-67" fails; only part counts and lengths are tested. The ESR id must have one
        /// to six characters. A valid row with id 0 is added to the context and the cache, any
        /// other row is marked for update, and both cases are saved at once.
        /// </summary>
        private void RowValidatingExecute(GridViewRowValidatingEventArgs args)
        {

            mandant m = (args.Row as RadRowItem).Item as mandant;
            if (m == null) return;
            try
            {
                args.IsValid = true;
                if (string.IsNullOrEmpty(m.mandant_konto))
                {
                    args.ValidationResults.Add(new GridViewCellValidationResult() { ErrorMessage = "Das Konto darf nicht leer sein!", PropertyName = "mandant_konto" });
                    args.IsValid = false;
                }
                else
                {
                    // Mandanten-Konto
                    string[] parts = m.mandant_konto.Split('-');
                    if (parts.Length != 3 || parts[0].Length > 2 || parts[2].Length != 1 || parts[1].Length > 6)
                    {
                        args.ValidationResults.Add(new GridViewCellValidationResult() { ErrorMessage = "Bitte die Kontonummer im Format ##-####-#  eingeben!", PropertyName = "mandant_konto" });
                        args.IsValid = false;
                    }
                }
                if (string.IsNullOrEmpty(m.mandant_esrid))
                {
                    args.ValidationResults.Add(new GridViewCellValidationResult() { ErrorMessage = "Die ESR-Identifikation darf nicht leer sein!", PropertyName = "mandant_esrid" });
                    args.IsValid = false;
                }
                else if (m.mandant_esrid.Length > 6)
                {
                    args.ValidationResults.Add(new GridViewCellValidationResult() { ErrorMessage = "Die ESR-Identifikation darf nicht mehr als 6 Stellen aufweisen!", PropertyName = "mandant_esrid" });
                    args.IsValid = false;
                }

                // An invalid row stays in edit and is not written.
                if (!args.IsValid) return;
                if (m.mandant_id == 0)
                {
                    DBService.BDE.AddTomandant(m);
                    TableMandant.Mandanten.Add(m);
                }
                else
                {
                    DBService.BDE.UpdateObject(m);
                }
                DBService.BDE.SaveChanges();

            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Der Mandant konnte nicht gespeichert werden", ex);
                // After a failed save the tenant is detached, so the next validation adds a new
                // row again; an existing row is attached again and marked for update then.
                DBService.BDE.Detach(m);
                if (m.mandant_id != 0) DBService.BDE.AttachTo("mandant", m);
            }
        }

       


        #endregion

    }

}
