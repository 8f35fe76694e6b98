/*
 * Lists creditor invoices from the v_kreditorcheck view for a grid and writes status changes and
 * deletions back through the shared DBService.BDE context. Update refills Kreditoren and
 * recomputes the shown amounts in memory. Grid row validation saves the edited status to the
 * matching kreditorhead and drops the row once it reaches the close status. Deletion can start
 * from the grid's delete event or from the context menu, and both paths run through
 * DeleteKreditor, which needs the user's confirmation.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using GalaSoft.MvvmLight.Command;

#endregion

namespace MELVELIX.ViewModel
{
    public class KreditorCheckViewModel : BaseViewModel
    {
        private ObservableCollection<v_kreditorcheck> _kreditoren;
        /// <summary>
        /// txt_id of the "close" creditor status. A row whose status is set to this value is taken
        /// out of the list after it is saved.
        /// </summary>
        private readonly int _closeId;

        public KreditorCheckViewModel()
        {
            Kreditoren = new ObservableCollection<v_kreditorcheck>();
            RowValidating = new RelayCommand<Telerik.Windows.Controls.GridViewRowValidatingEventArgs>(RowValidatingExecute);
            RowDeleting = new RelayCommand<Telerik.Windows.Controls.GridViewDeletingEventArgs>(RowDeletingExecute);
            // Read once per instance, so a later change to this text entry is only seen by a new
            // view model.
            _closeId = TableTxt.GetTxt("kreditorstatus", "close").txt_id;
            
            ViewModelSecName = "KreditorCheckViewModel";
            LoadSecurity();
        }

        /// <summary>
        /// Each row's amounts are overwritten on the loaded object. The invoice amount is raised by
        /// KreditorGKZ percent and passed through Round05, and the net amount is that result times
        /// (1 − skonto), also passed through Round05. Null invoice amount and null skonto count as
        /// 0. For example, invoice 100 with GKZ 8 gives Round05(108); with skonto 0.02 the net
        /// amount is Round05(108 × 0.98) = Round05(105.84).
        /// </summary>
        public void Update()
        {
            Kreditoren.Clear();
            foreach (var kc in DBService.BDE.v_kreditorcheck.OrderBy(o => o.kreditorhead_nr).ThenBy(o => o.kreditorhead_datum).ToList())
            {
                kc.kreditorhead_rechnungsbetrag = Utils.Round05(kc.kreditorhead_rechnungsbetrag.GetValueOrDefault() * (1 + TableTxt.KreditorGKZ() / 100d));
                kc.kreditorhead_betrag = Utils.Round05(kc.kreditorhead_rechnungsbetrag * (1 - kc.kreditorhead_skonto.GetValueOrDefault()));
                // Adds through the backing field, which is the same collection Kreditoren exposes.
                _kreditoren.Add(kc);
            }

        }

        public RelayCommand<Telerik.Windows.Controls.GridViewRowValidatingEventArgs> RowValidating { get; set; }
        public RelayCommand<Telerik.Windows.Controls.GridViewDeletingEventArgs> RowDeleting { get; set; }

        public ObservableCollection<v_kreditorcheck> Kreditoren
        {
            get { return _kreditoren; }
            set { _kreditoren = value; }
        }

        /// <summary>
        /// Built anew on every get from TableTxt.Txt, sorted by txt_sort and then by name.
        /// </summary>
        public List<txt> KreditorenStati => TableTxt.Txt.Where(o => o.txt_art == "kreditorstatus").OrderBy(o => o.txt_sort).ThenBy(o => o.txt_name).ToList();


        /// <summary>
        /// Returns null in read-only mode, so no menu is offered. Otherwise it returns a list that
        /// holds the delete entry only when a row is given, and an empty list for null.
        /// </summary>
        public IEnumerable GetContextHeadMenuItems(v_kreditorcheck hh)
        {
            ObservableCollection<ContextMenuItem> items = new ObservableCollection<ContextMenuItem>();
            if (Sec.IsModelReadOnly)
                return null;
            if (hh != null)
            {
                ContextMenuItem item = new ContextMenuItem()
                {
                    Text = "Kreditor löschen",
                    Action = Constants.ContextMenuActions.Kreditor_DeleteHeader,
                    IconPath = "/MELVELIX;component/images/delete.ico"
                };
                items.Add(item);
            }
            return items;
        }

        /// <summary>
        /// Only Kreditor_DeleteHeader is handled. The busy indicator is set before the switch, and
        /// the result of DeleteKreditor is not used here.
        /// </summary>
        public void HeadMenuAction(ContextMenuItem artikelMenu, v_kreditorcheck k)
        {
            BusyIndicator.SetBusy();
            switch (artikelMenu.Action)
            {
                case Constants.ContextMenuActions.Kreditor_DeleteHeader:
                    DeleteKreditor(k);
                    break;
            }
        }

        /// <summary>
        /// Only the status is written back, and the row is always marked valid. If no kreditorhead
        /// with the row's id exists, nothing is saved and the row stays.
        /// </summary>
        private void RowValidatingExecute(Telerik.Windows.Controls.GridViewRowValidatingEventArgs args)
        {
            var vModel = ((Telerik.Windows.Controls.RadRowItem) args.Row).Item as v_kreditorcheck;
            if (vModel == null) return;
            args.IsValid = true;
            var head = DBService.BDE.kreditorhead.Where(o => o.kreditorhead_id == vModel.kreditorhead_id).FirstOrDefault();
            if (head != null)
            {
                head.txt_id_status = vModel.txt_id_status;
                DBService.BDE.UpdateObject(head);
                DBService.BDE.SaveChanges();
                if (vModel.txt_id_status == _closeId)
                {
                    // A closed creditor leaves the check list as soon as its status is saved.
                    Kreditoren.Remove(vModel);
                }
            }
        }
        private void RowDeletingExecute(Telerik.Windows.Controls.GridViewDeletingEventArgs args)
        {
            var kreditor = args.Items.FirstOrDefault() as v_kreditorcheck;
            // Only the first selected item is handled. The grid deletion is cancelled when the
            // user declines or the delete throws.
            args.Cancel = !DeleteKreditor(kreditor);
        }

        /// <summary>
        /// Deletes the header and its linked dok in one SaveChanges, raises the document-change
        /// event with the dok id, and removes the row from the list. A SharePoint document is
        /// removed afterwards. Returns true only when every step ran without an exception.
        /// </summary>
        private bool DeleteKreditor(v_kreditorcheck k)
        {
            if (!BDEMessage.ShowQuestion("Wollen Sie wirklich den Kreditor Nr=" + k.kreditorhead_nr + " löschen?")) return false;

            kreditorhead head = null;
            dok doc = null;
            try
            {
                // Holds dok_lock so the header and document deletes are not interleaved with other
                // code that locks the same object.
                lock (TableLock.dok_lock)
                {
                    head = DBService.BDE.kreditorhead.Where(o => o.kreditorhead_id == k.kreditorhead_id).FirstOrDefault();
                    DBService.BDE.DeleteObject(head);
                    if (k.dok_id != null)
                    {
                        doc = DBService.BDE.dok.Where(o => o.dok_id == k.dok_id).FirstOrDefault();
                        if (doc != null)
                        {
                            // The id is kept before DeleteObject so the change event can still
                            // name the deleted document.
                            var iId = doc.dok_id;
                            DBService.BDE.DeleteObject(doc);
                            UpdateEvents.ChangeProjektDokument(null, iId);
                        } 
                    }
                    DBService.BDE.SaveChanges();
                    Kreditoren.Remove(k);
                }

                // Runs outside the lock and only for a SharePoint id other than null or 0. An
                // exception here reaches the catch after the database deletion has already been
                // saved.
                if (doc != null && (doc.dok_sharepointId != null && doc.dok_sharepointId != 0))
                {
                    Sharepoint.DeleteProjDok(doc.proj_id.GetValueOrDefault(), doc.dok_sharepointId.Value);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Detaching takes the pending delete out of the context, so a later SaveChanges
                // elsewhere does not try it again.
                if (doc != null)
                    DBService.BDE.Detach(doc);
                if (head != null)
                    DBService.BDE.Detach(head);
                BDEMessage.ShowError("Der Kreditor konnte nicht gelöscht werden", ex);
            }


            return false;
        }
    }
}
