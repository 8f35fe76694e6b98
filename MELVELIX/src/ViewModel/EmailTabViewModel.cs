/*
 * Keeps the e-mail tab of one project in step with the database: UpdateTab loads the project's
 * structures and then its e-mail documents, deriving read-only flags from each structure's status.
 * Files dropped on the tab become new dok rows through CreateNewDok, which reads sender,
 * recipients and received date from .msg files, and are then handed to SharePoint or database
 * storage. The context menu and the grid delete command move or delete documents, and both change
 * the database and the Emails list together. Events raised for documents and project structures
 * keep Emails and ProjStrukturen current while the tab is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using GalaSoft.MvvmLight.Command;
using iwantedue.OutlookStorage;
using Telerik.Windows.Controls;

namespace MELVELIX.ViewModel
{
    /// <summary>
    /// ViewModel-Containung für den Tab mit den Email Dokumenten des Projekt
    /// </summary>
    public class EmailTabViewModel : BaseViewModel
    {
        #region Variablendeklaration

        /// <summary>
        /// Stays 0 until UpdateTab(int) sets a project; it filters every query and every incoming
        /// event.
        /// </summary>
        private int _projId;
        private DokHolder _selectedEmail;
        /// <summary>
        /// Looked up once in the constructor; only dok rows with this type id are treated as
        /// e-mails here.
        /// </summary>
        private readonly int _emailTypeId;

        #endregion

        public EmailTabViewModel()
        {
            _emailTypeId = TableTxt.GetTxt("doktypeProj", "projemail").txt_id;


            Emails = new ObservableCollection<DokHolder>();
            ProjStrukturen = new ObservableCollection<projstrukt>();

            // These handlers keep the lists current when documents or structures change elsewhere.
            UpdateEvents.ChangeProjektDokumentEvent += ChangeProjektDokument;
            UpdateEvents.ChangeProjektStruktEvent += ChangeProjektstrukt;

            //Commands
            RowDeleting = new RelayCommand<GridViewDeletingEventArgs>(RowDeletingExecute);

            IsProjektTabView = true;
            ViewModelSecName = Constants.ProjektTabs.dokumenteTab.ToString();
            LoadSecurity();
        }

        /// <summary>
        /// Tab updaten
        /// </summary>
        public void UpdateTab(int projId)
        {
            // Reloads only when the project changes, so a call with the current id, or with 0
            // before any project was set, does nothing.
            if (_projId != projId)
            {
                _projId = projId;
                UpdateTab();
            }
        }

        public void UpdateTab()
        {
            // The structures must be loaded before the e-mails, because the read-only check below
            // looks each document's structure up in ProjStrukturen.
            ProjStrukturen.Clear();
            foreach (projstrukt projstrukt in DBService.BDE.projstrukt.Where(o => o.proj_id == _projId).ToList()) //Die Projektstruktur laden
            {
                ProjStrukturen.Add(projstrukt);
            }

            Emails.Clear();
            //Emails laden
            foreach (dok dok1 in DBService.BDE.dok.Where(o => o.proj_id == _projId && o.txt_doktype_id == _emailTypeId).OrderBy(o => o.dok_erstelldatum))
            {
                bool isReadonly = false;
                bool isReadonlyZahlung = false;
                //Prüfen ob das Dok zu einer Projektstruktur gehört, damit diese auch Readonly gestellt werden kann
                projstrukt projstrukt = ProjStrukturen.Where(o => o.projstrukt_id == dok1.projstrukt_id).FirstOrDefault();
                if (projstrukt != null)
                {
                    // The document becomes read-only when its structure has the status Absage,
                    // Zahlungseingang or Geschlossen; a document whose structure is not found
                    // stays editable.
                    if (!(projstrukt.txt_projstatus_id != TableTxt.GetOfferteStatusAbsageId() && projstrukt.txt_projstatus_id != TableTxt.GetAuftragStatusZahlungseingangId()) ||
                        projstrukt.txt_projstatus_id == TableTxt.GetAuftragStatusGeschlossenId())
                        isReadonly = true;
                    // Only Geschlossen also sets the payment read-only flag.
                    if (projstrukt.txt_projstatus_id == TableTxt.GetAuftragStatusGeschlossenId())
                        isReadonlyZahlung = true;
                }
                
                Emails.Add(new DokHolder { Dok = dok1, ReadOnly = isReadonly, ReadOnlyZahlung = isReadonlyZahlung, Email = dok1.dok_infozeile});
            }
        }

        #region Commands

        /// <summary>
        /// Deleting Command
        /// </summary>
        public RelayCommand<GridViewDeletingEventArgs> RowDeleting { get; set; }

        public RadGridView Grid { get; set; }

        public ObservableCollection<DokHolder> Emails { get; set; }

        public DokHolder SelectedEmail
        {
            get { return _selectedEmail; }
            set
            {
                if (_selectedEmail != value)
                {
                    // The busy indicator is switched on only when the selection really changes.
                    BusyIndicator.SetBusy();
                    _selectedEmail = value;
                    OnPropertyChanged(() => SelectedEmail);
                }
            }
        }

        #endregion

        #region Properties

        public ObservableCollection<projstrukt> ProjStrukturen { get; set; }

        public bool InsertFiles { get; set; }

        public IEnumerable GetMenuItems(DokHolder dokHolder)
        {
            var items = new ObservableCollection<ContextMenuItem>();
            // A read-only model returns null, so no menu is shown; a null dokHolder gives an empty
            // menu.
            if (Sec.IsModelReadOnly)
                return null;

            if (dokHolder != null)
            {
                // Moving is enabled only when the user's profile has the MoveDokumente action with
                // write rights.
                bool isEnabledMove = Utils.ProfileList.Where(o => o.profileaction_itemname == "MoveDokumente" && o.profiledetail_right == Constants.ProfileRight.write.ToString()).FirstOrDefault() != null;
                var item = new ContextMenuItem() { Text = "Mail verschieben", Action = Constants.ContextMenuActions.Dokument_Verschieben, IconPath = "/MELVELIX;component/images/redo.ico", IsEnabled = isEnabledMove };
                items.Add(item);

                var currentProjId = 0;

                // Rows come per structure, so one project can span several rows; the list is
                // sorted by number and name, and the document's own project is left out.
                foreach (var itemProj in TableProj.AllePanelbarProjekte.Where(o => o.teilprojekt_status == "aktiv" && o.proj_id != dokHolder.Dok.proj_id)
                    .OrderBy(o => o.proj_nr).ThenBy(o => o.proj_name))
                {
                    // currentProjId holds the last project seen, so adjacent rows of the same
                    // project add only one main entry; rows (A,s1),(A,s2),(B,s3) give entries A
                    // and B, with s1 and s2 under A.
                    if (currentProjId != itemProj.proj_id)
                    {
                        //Das Hauptmenu
                        var subItem = new ContextMenuItem() { Text = itemProj.proj_nr + " " + itemProj.proj_name, Action = Constants.ContextMenuActions.Dokument_Verschieben };

                        //Die Submenus
                        foreach (var itemMenu in TableProj.AllePanelbarProjekte.Where(o => o.proj_id == itemProj.proj_id && o.teilprojekt_status == "aktiv").OrderBy(o => o.proj_nr).ThenBy(o => o.proj_name))
                        {
                            // Only these leaf entries carry the panel-bar row in Data, which
                            // MenuAction needs to know the move target.
                            subItem.SubItems.Add(new ContextMenuItem() { Text = itemMenu.projstrukt_name, Action = Constants.ContextMenuActions.Dokument_Verschieben, Id = itemMenu.projstrukt_id, Data = itemMenu});
                        }
                        item.SubItems.Add(subItem);
                    }

                    currentProjId = itemProj.proj_id;
                }

                //Das löschen Menu
                item = new ContextMenuItem()
                {
                    Text = "Mail löschen",
                    Action = Constants.ContextMenuActions.Dokument_Löschen,
                    IconPath = "/MELVELIX;component/images/document_delete.png"
                };
                items.Add(item);
            }
            return items;
        }

        public void MenuAction(ContextMenuItem artikelMenu, DokHolder dh)
        {
            BusyIndicator.SetBusy();
            switch (artikelMenu.Action)
            {
                case Constants.ContextMenuActions.Dokument_Verschieben:
                    // A main project entry has no Data, so item is null and choosing it changes
                    // nothing.
                    v_projekteInPanelbar item = (BDEModel.v_projekteInPanelbar)artikelMenu.Data;
                    if (item != null)
                    {
                        dh.Dok.proj_id = item.proj_id;
                        dh.Dok.projstrukt_id = item.projstrukt_id;
                        DBService.BDE.UpdateObject(dh.Dok);
                        DBService.BDE.SaveChanges();
                        // After the move the mail belongs to another project and leaves this tab's
                        // list.
                        Emails.Remove(dh);
                    }
                    break;
                case Constants.ContextMenuActions.Dokument_Löschen:
                    DeleteDokument(dh);
                    break;
            }
        }

        #endregion

        #region Data
        
        /// <summary>
        /// Link-Löschen
        /// </summary>
        private void RowDeletingExecute(GridViewDeletingEventArgs args)
        {
            // Cancelled first, so the grid removes no row unless the delete below succeeds; a
            // selection of several rows stays cancelled and nothing is deleted.
            args.Cancel = true;

            if (Sec.IsModelReadOnly)
                return;

            if (args.Items.Count() == 1)
            {
                var dok = args.Items.FirstOrDefault() as DokHolder;
                // DeleteDokument has already removed the holder from Emails; the grid is allowed
                // to go on only when it returns true.
                args.Cancel = !DeleteDokument(dok);
            }
        }

        private bool DeleteDokument(DokHolder dh)
        {
            // A "no" answer leaves the database and the list untouched.
            if (!BDEMessage.ShowQuestion("Wollen Sie wirklich Die Email " + dh.DokumentName + " löschen?"))
            {
                return false;
            }
            BusyIndicator.SetBusy();
            try
            {
                // Project and SharePoint ids are read into locals before the delete, with null
                // turned into 0.
                int projId = dh.Dok.proj_id ?? 0;
                int sharepointId = dh.Dok.dok_sharepointId ?? 0;
                // The delete and its save run under the shared dok lock.
                lock (TableLock.dok_lock)
                {
                    DBService.BDE.DeleteObject(dh.Dok);
                    DBService.BDE.SaveChanges();
                }
                // The list is changed only after the database save went through.
                Emails.Remove(dh);
                // Documents with no SharePoint id, or with 0, have no SharePoint copy to remove.
                if (dh.Dok.dok_sharepointId != null && dh.Dok.dok_sharepointId != 0) Sharepoint.DeleteProjDok(projId, sharepointId);
                return true;
            }
            catch (Exception e)
            {
                BDEMessage.ShowError("Die Email konnte nicht gelöscht werden", e);
                // Detaching drops the pending deletion from the context, so a later SaveChanges
                // does not try it again.
                DBService.BDE.Detach(dh.Dok);
                return false;
            }
        }

        /// <summary>
        /// Das Dokument indem der SharepointPfad des DokumetvorlageName verweist öffnen
        /// </summary>
        public void OpenDok()
        {
            // Requires a selected e-mail. A null SharePoint id means the upload has not finished
            // yet, so the user is told to try again later.
            lock (TableLock.dok_lock)
            {
                if (_selectedEmail.Dok.dok_sharepointId == null)
                {
                    BDEMessage.ShowInfo("Das Maildokument ist noch nicht im Sharepoint Server eingetragen. Bitte versuchen Sie es später nochmals.");
                    return;
                }
            }

            // Depending on the configured storage, the file is opened from SharePoint or from the
            // database copy.
            if (TableTxt.IsSharePoint())
                Sharepoint.OpenDok(_selectedEmail.Dok.dok_sharepointPath);
            else
                DbDokument.OpenProjDokument(_selectedEmail.Dok.dok_id, _selectedEmail.Dok.dok_sharepointPath, false);
        }

        public void DragAndDropEmail(StringCollection dropedFiles, bool deleteFiles)
        {
            BusyIndicator.SetBusy();
            List<dok> anlList = new List<dok>();
            foreach (string filename in dropedFiles)
            {
                // CreateNewDok saves each row at once and puts it at the top of Emails, so every
                // file has a dok id before the list goes to storage.
                anlList.Add(CreateNewDok(filename, _emailTypeId).Dok);
            }

            if (TableTxt.IsSharePoint())
                Sharepoint.InsertProjDoks(anlList, deleteFiles, true);
            else
                DbDokument.InsertProjDokIntoDB(anlList, deleteFiles);
        }

        private void ChangeProjektstrukt(projstrukt item, bool insert)
        {
            // insert means the structure was added or changed; otherwise it was deleted.
            if (insert)
            {
                foreach (DokHolder dh in Emails.Where(o=>o.ProjStruktId==item.projstrukt_id))
                {
                    //Den EigenschaftsReadonlyStatus neu berechnen
                    dh.ReadOnly = !(item.txt_projstatus_id != TableTxt.GetOfferteStatusAbsageId() && item.txt_projstatus_id != TableTxt.GetOfferteStatusAuftragId() && item.txt_projstatus_id != TableTxt.GetAuftragStatusZahlungseingangId()) ||
                        item.txt_projstatus_id == TableTxt.GetAuftragStatusGeschlossenId();
                    // Here the document becomes read-only for Absage, Offerte-Auftrag,
                    // Zahlungseingang or Geschlossen, and payment read-only only for Geschlossen.
                    dh.ReadOnlyZahlung = item.txt_projstatus_id == TableTxt.GetAuftragStatusGeschlossenId();
                }

                //Hinzufügen wenn anklickbar
                var ps = ProjStrukturen.Where(o => o.projstrukt_id == item.projstrukt_id).FirstOrDefault();
                // An unknown structure goes to the front of the list; a known one only gets its
                // new name.
                if (ps == null)
                    ProjStrukturen.Insert(0, item);
                else
                    ps.projstrukt_name = item.projstrukt_name;
            }
            else
            {
                //Löschen
                projstrukt ps = ProjStrukturen.Where(o => o.projstrukt_id == item.projstrukt_id).FirstOrDefault();
                if (ps != null)
                  ProjStrukturen.Remove(ps);
            }
        }

        #endregion

        /// <summary>
        /// Email anhängen
        /// </summary>
        private DokHolder CreateNewDok(string filename, int? txtDoktypeId, int? projstruktId = null)
        {
            // Non-.msg files, and .msg files without a usable date, keep the current time and an
            // empty info line.
            DateTime eDate = DateTime.Now;
            string info = "";

            //Wenn Email benötigt Emaildaten, empfänger/absender/sendedatum
            if ((Path.GetExtension(filename) ?? "").ToLower() == ".msg")
            {
                // The message is parsed from the stream and the stream is closed right after,
                // before its fields are read.
                Stream stream = System.IO.File.Open(filename, FileMode.Open, FileAccess.Read);
                Message message = new Message(stream);
                stream.Close();
                if (message.IsIncoming())
                {
                    info = message.FromEmail;
                    if (string.IsNullOrEmpty(info))
                        info = message.From;
                    if (!string.IsNullOrEmpty(info))
                        info = "From: " + info;
                    // A received date only counts when its year is after 2000; otherwise the
                    // current time stays.
                    if (message.ReceivedDate.Year > 2000)
                    {
                        eDate = message.ReceivedDate;
                    }
                }
                else
                {
                    foreach (Recipient recipient in message.Recipients)
                    {
                        // With recipients Anna and Ben the loop builds "…: Anna, …: Ben, "; the
                        // cut below removes the final ", ".
                        info += recipient.Type.ToString() + ": " + recipient.DisplayName + ", ";
                    }
                    if (!string.IsNullOrEmpty(info))
                        info = info.Substring(0, info.Length - 2);
                }
            }


            // txt_doktype_id becomes null when the given type is null or 0. The path is built from
            // the full file name, while dok_name drops the extension.
            var neueDok = new dok()
            {
                proj_id = _projId,
                projstrukt_id = projstruktId,
                dok_erstelldatum = eDate,
                dok_name = Utils.GetDokName(Path.GetFileNameWithoutExtension(filename)), //Name ohne Endung und mit allen Sonderzeichen, alles zusammen ausser Buchstaben kleingeschrieben
                txt_doktype_id = ((txtDoktypeId ?? 0) == 0) ? (int?)null : txtDoktypeId,
                dok_sharepointVorlage = filename, //Die Dokumentvorlage, von der das Dokument abgeleitet werden soll
                dok_sharepointPath = Utils.GetDokName(Path.GetFileName(filename)),
                dok_infozeile = info
            };

            //Neues Dok in DB schreiben um die id zu erhalten
            DBService.BDE.AddTodok(neueDok);
            // Saving at once gives the new row its dok_id before it reaches storage.
            DBService.BDE.SaveChanges();

            //ProjektDok Holder Create
            var dh = new DokHolder()
            {
                Dok = neueDok,
                DokvorlageName = filename,
                Email = info
            };

            // New mails go to the top of the list, before the older ones loaded by UpdateTab.
            Emails.Insert(0, dh);
            return dh;
        }

        private void ChangeProjektDokument(dok item, int dokId)
        {
            // A null item means the document with dokId was deleted; items of other document types
            // are ignored.
            if (item != null && item.txt_doktype_id != _emailTypeId) return;

            var tmp = Emails.FirstOrDefault(o => o.Dok.dok_id == dokId);
            if (tmp == null)
            {
                // With a null item the test fails, so nothing is added for a deletion of an
                // unknown document.
                if (item?.proj_id == _projId)
                {
                    // Added without Email or read-only flags, so those stay at their defaults
                    // until the next UpdateTab.
                    Emails.Add(new DokHolder { Dok = item });
                }
            }
            else
            {
                // For a known document only the SyncImage binding is refreshed, showing its new
                // sync state.
                if (item != null)
                {
                    //sync
                    tmp.OnPropertyChanged(() => tmp.SyncImage);
                }
                else
                {
                    Emails.Remove(tmp);
                }
            }
        }
    }
}
