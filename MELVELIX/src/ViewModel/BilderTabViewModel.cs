/*
 * Shows the image documents of one project, meaning dok rows whose type is the projimage text
 * entry, and keeps them in step with the database and document storage. UpdateTab loads the
 * project's structures before the images, because each image's read-only flags come from the
 * status of its structure in that list. Deletion runs through DeleteDokument, from either the
 * grid's RowDeleting command or the context menu. Dropped files become new dok rows that go to
 * SharePoint or to the database store, depending on TableTxt.IsSharePoint(). Changes made
 * elsewhere arrive through the two UpdateEvents handlers subscribed in the constructor.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Telerik.Windows.Controls;
using BD = MELVELIX.Utilities.BDEMessage;
using CM = MELVELIX.Utilities.Constants;
using U = MELVELIX.Utilities.Utils;

namespace MELVELIX.ViewModel
{
    /// <summary>
    /// Viewmodel für die Bilder im Tab Dokumente
    /// </summary>
    public class BilderTabViewModel : BaseViewModel
    {
        #region Member

        /// <summary>
        /// Project shown. It starts at 0 and is compared in UpdateTab(int) to skip reloading the
        /// same project.
        /// </summary>
        private int _projId;
        private DokHolder _selectedBild;
        /// <summary>
        /// txt_id of the image document type, looked up once in the constructor; it filters which
        /// dok rows and change events this model handles.
        /// </summary>
        private readonly int _imageTypeId;

        #endregion

        #region Ctor

        /// <summary>
        /// Constructor
        /// </summary>
        public BilderTabViewModel()
        {
            _imageTypeId = TableTxt.GetTxt("doktypeProj", "projimage").txt_id;

            Bilder = new ObservableCollection<DokHolder>();
            ProjStrukturen = new ObservableCollection<projstrukt>();

            // Subscribed here so that document and structure changes raised elsewhere reach
            // ChangeProjektDokument and ChangeProjektstrukt.
            UpdateEvents.ChangeProjektDokumentEvent += ChangeProjektDokument;
            UpdateEvents.ChangeProjektStruktEvent += ChangeProjektstrukt;
            RowDeleting = new RelayCommand<GridViewDeletingEventArgs>(RowDeletingExecute);

            IsProjektTabView = true;
            ViewModelSecName = CM.ProjektTabs.dokumenteTab.ToString();
            LoadSecurity();
       }
        #endregion

        /// <summary>
        /// Click auf einen Tab
        /// </summary>
        /// <param name="projId"></param>
        public void UpdateTab(int projId)
        {
            // Calling again with the same project keeps the current lists, and because _projId
            // starts at 0, a first call with 0 loads nothing. UpdateTab() forces a reload.
            if (_projId == projId)
                return;

            _projId = projId;
            UpdateTab();
        }

        /// <summary>
        /// Neues Update 
        /// </summary>
        public void UpdateTab()
        {
            // Structures are loaded before the images because the loop below looks up each image's
            // structure in this collection.
            ProjStrukturen.Clear();
            foreach (projstrukt projstrukt in (from o in DBService.BDE.projstrukt
                                               where o.proj_id == _projId
                                               select o).ToList())
            {
                ProjStrukturen.Add(projstrukt);
            }

            Bilder.Clear();
            // Images are ordered by creation date, oldest first.
            foreach (dok dok in (from o in DBService.BDE.dok
                                 where o.proj_id == _projId
                                 && o.txt_doktype_id == _imageTypeId
                                 orderby o.dok_erstelldatum
                                 select o))
            {
                // An image with no matching structure keeps both flags false and stays editable.
                bool readonly_dok = false;
                bool ReadOnlyZahlung = false;

                projstrukt ps = ProjStrukturen.Where(o => o.projstrukt_id == dok.projstrukt_id).FirstOrDefault();
                if (ps != null)
                {
                    // ReadOnly covers rejected offers and orders with payment received or closed;
                    // ReadOnlyZahlung is set only for closed orders.
                    readonly_dok = (ps.txt_projstatus_id == TableTxt.GetOfferteStatusAbsageId() || ps.txt_projstatus_id == TableTxt.GetAuftragStatusZahlungseingangId() || ps.txt_projstatus_id == TableTxt.GetAuftragStatusGeschlossenId());
                    ReadOnlyZahlung = (ps.txt_projstatus_id == TableTxt.GetAuftragStatusGeschlossenId());
                }

                Bilder.Add(new DokHolder { Dok = dok, ReadOnly = readonly_dok, ReadOnlyZahlung = ReadOnlyZahlung });
            }
        }

        public RelayCommand<GridViewDeletingEventArgs> RowDeleting { get; set; }

        public RadGridView Grid { get; set; }

        public ObservableCollection<DokHolder> Bilder { get; set; }

        /// <summary>
        /// selektiertes Dokument
        /// </summary>
        public DokHolder SelectedBild
        {
            get { return _selectedBild; }
            // Sets the busy indicator only when the selection actually changes, before notifying
            // bindings.
            set
            {
                if (_selectedBild != value)
                {
                    BusyIndicator.SetBusy();
                    _selectedBild = value;
                    OnPropertyChanged(() => SelectedBild);
                }
            }
        }

        /// <summary>
        /// alle Projektstrukturen
        /// </summary>
        public ObservableCollection<projstrukt> ProjStrukturen { get; set; }

        public bool InsertFiles { get; set; }

        /// <summary>
        /// gibt das dynamische Kontextmenu zurück
        /// </summary>
        /// <param name="dokHolder"></param>
        /// <returns></returns>
        public IEnumerable GetMenuItems(DokHolder dokHolder)
        {
            ObservableCollection<ContextMenuItem> list = new ObservableCollection<ContextMenuItem>();

            // Returns null instead of an empty list for read-only models; otherwise the delete
            // entry appears only when a row was clicked.
            if (Sec.IsModelReadOnly) return null;

            if (dokHolder != null)
            {
                ContextMenuItem artikelMenu = new ContextMenuItem
                {
                    Text = "Bild löschen",
                    Action = CM.ContextMenuActions.Dokument_Löschen,
                    IconPath = @"/MELVELIX;component/images/document_delete.png"
                };
                list.Add(artikelMenu);
            }

            return list;
        }

        /// <summary>
        /// Only the delete action is handled; any other action just sets the busy indicator.
        /// </summary>
        public void MenuAction(ContextMenuItem artikelMenu, DokHolder dh)
        {
            BusyIndicator.SetBusy();
            switch (artikelMenu.Action)
            {
                case CM.ContextMenuActions.Dokument_Löschen:
                    DeleteDokument(dh);
                    break;
            }
        }

        private void RowDeletingExecute(GridViewDeletingEventArgs args)
        {
            // Cancel starts true so the grid does not remove the row itself. It is cleared only
            // for a single selected row whose deletion succeeded; read-only models and multi-row
            // selections stay cancelled.
            args.Cancel = true;
            if (Sec.IsModelReadOnly) return;

            if (args.Items.Count() == 1)
            {
                DokHolder dh = args.Items.FirstOrDefault() as DokHolder;
                args.Cancel = !DeleteDokument(dh);
            }
        }

        /// <summary>
        /// löscht das Dokument
        /// </summary>
        /// <param name="dh"></param>
        /// <returns></returns>
        private bool DeleteDokument( DokHolder dh )
        {
            // The question names the image; declining leaves the database, storage and list
            // unchanged.
            if (!BD.ShowQuestion("Wollen Sie wirklich das Bild " + dh.DokumentName + " löschen?"))
            {
                return false;
            }

            BusyIndicator.SetBusy();
            try
            {
                // Both ids are taken before the database delete, with 0 in place of null, for the
                // later storage call.
                int? projId = dh.Dok.proj_id ?? 0;
                int? dok_sharepointId = dh.Dok.dok_sharepointId ?? 0;

                // The database delete runs under the shared dok lock, the same lock OpenDok holds
                // while checking the storage id.
                lock (TableLock.dok_lock)
                {
                    DBService.BDE.DeleteObject(dh.Dok);
                    DBService.BDE.SaveChanges();
                }

                // The storage copy is removed only after the database row is gone, and only when
                // the image has a non-zero storage id.
                Bilder.Remove(dh);
                if (dh.Dok.dok_sharepointId != null && dh.Dok.dok_sharepointId != 0)
                    Sharepoint.DeleteProjDok((int)projId, (int)dok_sharepointId);

                return true;
            }
            catch (Exception ex)
            {
                // Any exception lands here, whether it comes from the database or from the storage
                // call. Detaching takes the entity out of the context, so a later SaveChanges does
                // not send its pending delete. The row stays in Bilder if the failure came before
                // the removal.
                BD.ShowError("Das Bild konnte nicht gelöscht werden", ex);
                DBService.BDE.Detach(dh.Dok);
                return false;
            }
        }

        /// <summary>
        /// Öffnen des Dokumentes
        /// </summary>
        public void OpenDok()
        {
            // Requires SelectedBild to be set. An image without a storage id is not registered
            // yet, so the user is told to retry instead of the image being opened.
            lock (TableLock.dok_lock)
            {
                if (_selectedBild.Dok.dok_sharepointId  == null)
                {
                    BD.ShowInfo("Das Bild ist noch nicht im Sharepoint Server eingetragen. Bitte versuchen Sie es später nochmals.");
                    return;
                }
            }

            // With SharePoint the stored path is opened; otherwise DbDokument opens the document
            // by its id and path.
            if (TableTxt.IsSharePoint())
                Sharepoint.OpenDok(_selectedBild.Dok.dok_sharepointPath);
            else
                DbDokument.OpenProjDokument(_selectedBild.Dok.dok_id, _selectedBild.Dok.dok_sharepointPath, false);
        }

        /// <summary>
        /// Gedroppte Dateien als Bilder speichern
        /// </summary>
        /// <param name="dropedFiles"></param>
        /// <param name="deleteFiles"></param>
        public void DragAndDropEmail(System.Collections.Specialized.StringCollection dropedFiles, bool deleteFiles)
        {
            BusyIndicator.SetBusy();
            List<dok> doks = new List<dok>();
            // CreateNewDok saves each file as a dok row at once and puts it at the top of Bilder.
            // The rows are then handed over as one batch together with deleteFiles. Dropped images
            // are not tied to a structure.
            foreach (string filename in dropedFiles)
            {
                doks.Add(CreateNewDok(filename, _imageTypeId, null).Dok);
            }

            if (TableTxt.IsSharePoint())
                Sharepoint.InsertProjDoks(doks, deleteFiles, true);
            else
                DbDokument.InsertProjDokIntoDB(doks, deleteFiles);
        }

        /// <summary>
        /// bei änderungen von ProjStruktur 
        /// </summary>
        /// <param name="item"></param>
        /// <param name="insert"></param>
        private void ChangeProjektstrukt(projstrukt item, bool insert)
        {
            // insert is true for both new and changed structures. Matching images get their flags
            // recomputed, and the structure is added at the top of the list or only renamed. Here
            // the read-only statuses also include the offer status Auftrag, which UpdateTab does
            // not use.
            if (insert)
            {
                foreach (DokHolder dh in Bilder.Where(o => o.ProjStruktId == item.projstrukt_id))
                {
                    dh.ReadOnly = (item.txt_projstatus_id == TableTxt.GetOfferteStatusAbsageId() || item.txt_projstatus_id == TableTxt.GetOfferteStatusAuftragId() || item.txt_projstatus_id == TableTxt.GetAuftragStatusZahlungseingangId() || item.txt_projstatus_id == TableTxt.GetAuftragStatusGeschlossenId());
                    dh.ReadOnlyZahlung = (item.txt_projstatus_id == TableTxt.GetAuftragStatusGeschlossenId());
                }
                projstrukt psItem = ProjStrukturen.Where(o => o.projstrukt_id == item.projstrukt_id).FirstOrDefault();
                if (psItem == null)
                    ProjStrukturen.Insert(0, item);
                else
                    psItem.projstrukt_name = item.projstrukt_name;
            }
            else
            {
                // false removes the structure from the list; images that point to it keep their
                // current flags.
                projstrukt psItem = ProjStrukturen.Where(o => o.projstrukt_id == item.projstrukt_id).FirstOrDefault();
                if (psItem != null)
                    ProjStrukturen.Remove(psItem);
            }
        }

        /// <summary>
        /// neues Dok holen / anlegen
        /// </summary>
        private DokHolder CreateNewDok(string filename, int? txtDoktypeId, int? projstruktId )
        {
            // For a file named Foto.jpg, dok_name is built from "Foto" and dok_sharepointPath from
            // "Foto.jpg", while the full path is kept in dok_sharepointVorlage. A txtDoktypeId of
            // 0 is stored as null.
            dok newDok = new dok
            {
                proj_id = _projId,
                projstrukt_id = projstruktId,
                dok_erstelldatum = DateTime.Now,
                dok_name = U.GetDokName(Path.GetFileNameWithoutExtension(filename)),
                txt_doktype_id = (txtDoktypeId == 0 ? null : txtDoktypeId),
                dok_sharepointVorlage = filename,
                dok_sharepointPath = U.GetDokName(Path.GetFileName(filename))
            };

            // Saved immediately, so the row exists in the database before the batch is handed to
            // SharePoint or the database store.
            DBService.BDE.AddTodok(newDok);
            DBService.BDE.SaveChanges();

            DokHolder dh = new DokHolder { Dok = newDok, DokvorlageName = filename };
            Bilder.Insert(0, dh);

            return dh;
        }

        /// <summary>
        /// bei änderungen an einem Projektdokument
        /// </summary>
        /// <param name="item"></param>
        /// <param name="dokId"></param>
        private void ChangeProjektDokument(dok item, int dokId)
        {   
            // A null item means that document dokId was deleted; non-null items of other document
            // types are ignored.
            if (item != null && item.txt_doktype_id != _imageTypeId)
                return;

            DokHolder tmp = Bilder.Where(o => o.Dok.dok_id == dokId).FirstOrDefault();
            if (tmp == null)
            {
                // Documents not in the list are added only when they belong to the project shown.
                if (item != null && item.proj_id == _projId)
                {
                    Bilder.Add(new DokHolder { Dok = item });
                }

            }
            else
            {
                if (item != null)
                {
                    // A known image that changed only raises SyncImage so bindings refresh; the
                    // holder keeps its Dok and flags.
                    tmp.OnPropertyChanged(() => tmp.SyncImage);
                }
                else
                {
                    // A null item removes the deleted image from the list.
                    Bilder.Remove(tmp);
                }
            }
        }

    }

}
