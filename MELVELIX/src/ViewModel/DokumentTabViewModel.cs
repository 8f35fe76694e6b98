/*
 * Backs a project's documents tab. It loads the project's document records into a grid collection,
 * works out for each one whether it may be edited, and builds context and template menus;
 * HeadMenuAction or TemplateMenuAction then carries out the chosen entry. Document bytes live
 * either in a SharePoint folder or in the database, and each create, open, copy, send and PDF step
 * branches on TableTxt.IsSharePoint to the Sharepoint or DbDokument helpers. Changes go through
 * the shared BDE data context, usually with an immediate SaveChanges, and the Dokumente and
 * ProjStrukturen collections are kept in step with them. Menus and new records use the project id
 * last set by UpdateTab(projId).
 */
using System;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;
using MELVELIX.Properties;
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.View;
using System.Windows;
using System.Collections.Generic;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using System.Windows.Controls;
using BDEModel;
using System.Collections.Specialized;
using System.Windows.Threading;
using Microsoft.Win32;
using System.IO;
using System.ServiceModel;
using Word = Microsoft.Office.Interop.Word;
using MELVELIX.ViewModel;

namespace MELVELIX.ViewModel
{
    using BDEService = MELVELIX.Service;

    /// <summary>
    /// One instance serves the tab across project switches. UpdateTab clears and refills its
    /// collections in place instead of replacing them, so anything bound to Dokumente and
    /// ProjStrukturen keeps working.
    /// </summary>
    public class DokumentTabViewModel : BaseViewModel, IDokType
    {
        /// <summary>
        /// Id of the project whose documents are shown. It starts at 0, so UpdateTab(0) on a fresh
        /// instance changes nothing.
        /// </summary>
        private int _projId;

        /// <summary>
        /// Snapshot of all document templates, taken once when the instance is created. Template
        /// names for grid rows are looked up here, so templates added later are not found by this
        /// instance.
        /// </summary>
        readonly List<dokvorlage> _dokVorlagen = BDEService.DBService.BDE.dokvorlage.Select(o => o).ToList();
        /// <summary>
        /// Filled on first read by the AdrTypen getter.
        /// </summary>
        private List<adrtyp> _adrTypen;
        private DokHolder _selectedDokument;
        private int _selectedType;
        private MainWindowViewModel _mainModel;
        /// <summary>
        /// Text ids of the kreditor, projemail and projimage project document types. UpdateTab
        /// leaves all three out of the grid, and ChangeProjektDokument ignores email and image
        /// records.
        /// </summary>
        private int _kreditorTypeId;
        private int _emailTypeId;
        private int _imageTypeId;
        /// <summary>
        /// Built once on the first read of TemplateMenu, then edited in place by the classification
        /// and template methods. Those methods rely on the fixed positions described at the getter.
        /// </summary>
        private ObservableCollection<ContextMenuItem> _templateMenu;

        /// <summary>
        /// Bound to the grid's row-deleting event. RowDeletingExecute first cancels the grid's own
        /// removal and deletes through DeleteDokument instead.
        /// </summary>
        public RelayCommand<GridViewDeletingEventArgs> RowDeleting { get; set; }
        /// <summary>
        /// Set from the view and may be null. In that case SaveDokInfos skips putting the new row
        /// into edit mode.
        /// </summary>
        public RadGridView Grid { get; set; }
        public ObservableCollectionExt<DokHolder> Dokumente { get; set; }
        public ObservableCollectionExt<projstrukt> ProjStrukturen { get; set; }

        /// <summary>
        /// DragAndDropArtikel resets this to false before showing its dialog and inserts the
        /// dropped files only if it is true once the dialog has closed.
        /// </summary>
        public bool InsertFiles { get; set; }

        /// <summary>
        /// The three excluded type ids are resolved once here, by art and key. GetTxt's result is
        /// dereferenced directly, so those text entries have to exist when the tab is created.
        /// </summary>
        public DokumentTabViewModel(MainWindowViewModel mainModel)
        {
            _mainModel = mainModel;
            _kreditorTypeId = BDEService.TableTxt.GetTxt("doktypeProj", "kreditor").txt_id;
            _emailTypeId= BDEService.TableTxt.GetTxt("doktypeProj", "projemail").txt_id;
            _imageTypeId = BDEService.TableTxt.GetTxt("doktypeProj", "projimage").txt_id;
            Dokumente = new ObservableCollectionExt<DokHolder>();
            ProjStrukturen = new ObservableCollectionExt<projstrukt>();
            // These two handlers keep Dokumente and ProjStrukturen up to date when documents or
            // project structures are changed and announced through UpdateEvents.
            UpdateEvents.ChangeProjektDokumentEvent += ChangeProjektDokument;
            UpdateEvents.ChangeProjektStruktEvent += ChangeProjektstrukt;
            RowDeleting = new RelayCommand<GridViewDeletingEventArgs>(RowDeletingExecute);
            IsProjektTabView = true;
            ViewModelSecName = Constants.ProjektTabs.dokumenteTab.ToString();
            LoadSecurity();
        }
        /// <summary>
        /// Reloads only when the project id actually changes, so selecting the same project again
        /// keeps the current lists. Call UpdateTab() to force a reload.
        /// </summary>
        public void UpdateTab(int projId)
        {
            if (_projId != projId)
            {
                _projId = projId;
                UpdateTab();
            }
        }
        public void UpdateTab()
        {
            // Structures are reloaded first because the read-only rules below look up each
            // document's structure in this collection.
            ProjStrukturen.Clear();
            ProjStrukturen.AddRange(BDEService.DBService.BDE.projstrukt.Where(o => o.proj_id == _projId).ToList());
            // The list is emptied here, and the new rows are collected separately and added in one
            // AddRange call after the loop.
            Dokumente.Clear();
            List<DokHolder> newDoks = new List<DokHolder>();
            // Loads the current project's documents oldest first, leaving out creditor, email and
            // image documents.
            foreach (dok dok in BDEService.DBService.BDE.dok.Where(o=>o.proj_id==_projId && o.txt_doktype_id!=_kreditorTypeId && o.txt_doktype_id!=_emailTypeId && o.txt_doktype_id != _imageTypeId).OrderBy(o=>o.dok_erstelldatum))
            {
                var readOnly = false;
                var readOnlyZahlung = false;
                // A document whose structure is not found in this project keeps both flags false.
                // Only the Zahlungsdaten right and the Versand status below can then lock it.
                var extArt = ProjStrukturen.FirstOrDefault(o => o.projstrukt_id == dok.projstrukt_id);
                if(extArt!=null)
                {
                    // Worked cases: status Absage or Zahlungseingang makes the bracketed test
                    // false, so readOnly becomes true. Geschlossen makes it true through the
                    // second clause. Any other status, such as an open order, leaves it false.
                    // readOnlyZahlung is true only for Geschlossen.
                    readOnly = !(extArt.txt_projstatus_id != BDEService.TableTxt.GetOfferteStatusAbsageId() && extArt.txt_projstatus_id != BDEService.TableTxt.GetAuftragStatusZahlungseingangId()) || extArt.txt_projstatus_id == BDEService.TableTxt.GetAuftragStatusGeschlossenId();
                    readOnlyZahlung = extArt.txt_projstatus_id == BDEService.TableTxt.GetAuftragStatusGeschlossenId();
                }
                // If the user's profile has no write right on Zahlungsdaten, payment fields are
                // locked for every document, whatever the status of its structure.
                if(Utils.ProfileList.Where(o=>o.profileaction_itemname== "Zahlungsdaten" && o.profiledetail_right== Constants.ProfileRight.write.ToString()).FirstOrDefault()==null)
                {
                    readOnlyZahlung = true;
                }
                string templateName;
                // A document in status Versand is read-only for its general fields.
                if (dok.txt_status_id == BDEService.TableTxt.GetDokStatusVersandId())
                    readOnly = true;
                // Text for the template column. It is the stored template path by default and is
                // replaced by the dokvorlage name when the record points to a template found in
                // the snapshot.
                templateName = dok.dok_sharepointVorlage;
                if (dok.dokvorlage_id != null)
                {
                    dokvorlage vorlage = _dokVorlagen.FirstOrDefault(o => o.dokvorlage_id == dok.dokvorlage_id);
                    if (vorlage != null)
                        templateName = vorlage.dokvorlage_name;
                }
                // A dunning letter (Mahnung) uses the payment lock as its general lock. Its
                // ReadOnly therefore ignores the structure status rules and the Versand rule, and
                // follows only Geschlossen and the Zahlungsdaten right.
                bool isMahnung = dok.txt_doktype_id == BDEService.TableTxt.GetMahnungDokId();
                // ReadOnlyZahlung is stored next to ReadOnly so that payment fields keep their own
                // lock even when ReadOnly came from readOnly.
                newDoks.Add(new DokHolder { Dok = dok, DokvorlageName = templateName, ReadOnly = (isMahnung?readOnlyZahlung:readOnly), ReadOnlyZahlung = readOnlyZahlung});
            }
            Dokumente.AddRange(newDoks);
        }

        private bool _isRibbonVisible;
        /// <summary>
        /// Switched by the ribbon enable and disable overrides. A change is announced only when the
        /// value really changes.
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
        public override void DisableRibbonCommands()
        {
            IsRibbonVisible = false;
        }
        public override void EnableRibbonCommands()
        {
            IsRibbonVisible = true;
        }

        /// <summary>
        /// Choosing a different document also announces DokType and IsTemplateVisible, because both
        /// are computed from the selection. The busy indicator is set only when the value actually
        /// changes.
        /// </summary>
        public DokHolder SelectedDokument
        {
            get { return _selectedDokument; }
            set
            {
                if (_selectedDokument != value)
                {
                    BusyIndicator.SetBusy();
                    _selectedDokument = value;
                    OnPropertyChanged(() => SelectedDokument);
                    OnPropertyChanged(()=>DokType);
                    OnPropertyChanged(() => IsTemplateVisible);
                }
            }
        }

        public List<adrtyp> AdrTypen
        {
            // Read from the database on first access, ordered by name, and cached. The setter
            // replaces the cache and announces the change.
            get { return _adrTypen?? (_adrTypen=BDEService.DBService.BDE.adrtyp.OrderBy(o=>o.adrtyp_name).ToList()); }
            set { _adrTypen = value;
                OnPropertyChanged(() => AdrTypen);
            }
        }

        /// <summary>
        /// True only when a document is selected and its system type name contains "template" in
        /// any letter case. It is false for no selection or an empty name.
        /// </summary>
        public bool IsTemplateVisible
        {
            get
            {
                if (SelectedDokument != null && !string.IsNullOrEmpty(SelectedDokument.TypeNameSys) && SelectedDokument.TypeNameSys.ToLower().Contains("template"))
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Read again on every get from the doktypeProj text entries.
        /// </summary>
        public List<txt> DokTypes
        {
            get { return BDEService.TableTxt.GetArtAuswahl("doktypeProj"); }
        }

        /// <summary>
        /// Text id of a document type. DragAndDropArtikel passes it to CreateNewDok for every
        /// dropped file, and CreateNewDok stores a value of 0 as no type.
        /// </summary>
        public int SelectedType
        {
            get { return _selectedType; }
            set
            {
                if(_selectedType!=value)
                {
                    _selectedType=value;
                    OnPropertyChanged(()=>SelectedType);
                }
            }
        }

        /// <summary>
        /// Type name of the current selection, announced again by SelectedDokument's setter.
        /// </summary>
        public string DokType
        {
            get { return _selectedDokument.TypeName;  }
        }
        /// <summary>
        /// Builds the grid's context menu for row dokHolder. It always holds a new-document entry
        /// with its templates. When a row is given, it adds copy, move, send, PDF, payment-slip,
        /// status, amount-import and delete entries in the order of the Add calls below. In
        /// read-only mode it returns null instead of a menu.
        /// </summary>
        public IEnumerable GetContextHeadMenuItems(DokHolder dokHolder)
        {
            var dok = dokHolder;
            var items = new ObservableCollection<ContextMenuItem>();
            if (Sec.IsModelReadOnly) return null;
            // Carries the project id in Id. Its template sub-entries are attached by the
            // SharePoint or database helper below.
            var newDok = new ContextMenuItem { Text = "Neues Dokument", Action = Constants.ContextMenuActions.Dokument_Neu, IconPath = "/MELVELIX;component/images/document_add.png", Id = _projId };
            items.Add(newDok);
            try
            {
                // The storage mode decides which helper lists the templates under newDok. If
                // reading fails, an error is shown and the menu is still built and returned.
                if (TableTxt.IsSharePoint())
                    Sharepoint.GetProjTemplates(newDok, ProjStrukturen);
                else
                    DbDokument.GetProjTemplates(newDok, ProjStrukturen);
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Das Sharepoint Dokumentverzeichnis konnte nicht gelesen werden", ex);
            }

            if (dok != null)
            {
                // Copy and move are disabled for the business types listed in IsDokEnabled. Move
                // also needs the MoveDokumente write right; the & evaluates both sides.
                var copyDok = new ContextMenuItem { Text = "Dokument kopieren", Action = Constants.ContextMenuActions.Dokument_Kopieren, IconPath = "/MELVELIX;component/images/copy.ico", IsEnabled=IsDokEnabled(dok.Dok.txt_doktype_id) };
                items.Add(copyDok);
                var moveDok = new ContextMenuItem { Text = "Dokument verschieben", Action = Constants.ContextMenuActions.Dokument_Verschieben, IconPath = "/MELVELIX;component/images/redo.ico", IsEnabled = IsDokEnabled(dok.Dok.txt_doktype_id) & Utils.ProfileList.Where(o => o.profileaction_itemname == "MoveDokumente" && o.profiledetail_right == Constants.ProfileRight.write.ToString()).FirstOrDefault() != null };
                items.Add(moveDok);
               if (IsDokEnabled(dok.Dok.txt_doktype_id))
                { 
                    // Move targets are every active project except the document's own. The rows
                    // are one per sub-project, sorted by number and name, so rows of one project
                    // sit next to each other. Tracking the last proj_id creates each project entry
                    // once, holding all its active sub-projects. Example: rows (P1,A), (P1,B),
                    // (P2,C) give P1 with A and B, then P2 with C.
                    int projId = 0;
                    foreach (var item in BDEService.TableProj.AllePanelbarProjekte.Where(o => o.teilprojekt_status == "aktiv" && o.proj_id != dok.Dok.proj_id).OrderBy(o => o.proj_nr).ThenBy(o => o.proj_name))
                    {
                        if (projId != item.proj_id)
                        {
                            // Entry for one target project. It has the move action but no Data, so
                            // HeadMenuAction moves nothing when it is clicked directly.
                            var projectMenu = new ContextMenuItem { Text = item.proj_nr + " " + item.proj_name, Action = Constants.ContextMenuActions.Dokument_Verschieben };
                            foreach (var teilprojItem in BDEService.TableProj.AllePanelbarProjekte.Where(o => o.proj_id == item.proj_id && o.teilprojekt_status == "aktiv").OrderBy(o => o.proj_nr).ThenBy(o => o.proj_name))
                            {
                                projectMenu.SubItems.Add(new ContextMenuItem { Text = teilprojItem.projstrukt_name, Action = Constants.ContextMenuActions.Dokument_Verschieben, Id = teilprojItem.projstrukt_id, Data = teilprojItem });                                
                            }
                            moveDok.SubItems.Add(projectMenu);

                        }
                        projId = item.proj_id;
                    }
                }
                // Recipient sub-entries are filled from the project's email view by
                // InitEmpfaenger.
                var senden = new ContextMenuItem { Text = "Dokument senden an", Action = Constants.ContextMenuActions.Dokument_Senden, IconPath = "/MELVELIX;component/images/mail.ico" };
                items.Add(senden);
                InitEmpfaenger(senden);
                // The text depends on whether a general PDF copy already exists. Both variants run
                // CreatePdf, which replaces an existing copy. The variable senden is only reused
                // to build menu entries.
                if (dokHolder.Dok.pdfdok_id==null)
                    senden = new ContextMenuItem { Text = "PDF-Kopie des Dokumentes in allgemeine Dokumente einfügen", Action = Constants.ContextMenuActions.Dokument_CreatePDF, IconPath = "/MELVELIX;component/images/pdf.ico" };
                else
                    senden = new ContextMenuItem { Text = "PDF-Kopie bei den allgemeinen Dokumenten aktualisieren", Action = Constants.ContextMenuActions.Dokument_CreatePDF, IconPath = "/MELVELIX;component/images/pdf.ico" };
                items.Add(senden);
                // enabled controls only the delete entry. Offers, invoices, deposit invoices and
                // Regie reports that belong to a structure can be deleted only if the project
                // allows document changes there. A sent document cannot be deleted from this menu.
                bool enabled = true;
                if (dokHolder.ProjStruktId!=null
                    && (dokHolder.Dok.txt_doktype_id ==BDEService.TableTxt.GetRechnungDokId()
                        || dokHolder.Dok.txt_doktype_id == BDEService.TableTxt.GetAkontoDokId()
                        || dokHolder.Dok.txt_doktype_id == BDEService.TableTxt.GetOfferteDokId()
                        || dokHolder.Dok.txt_doktype_id == BDEService.TableTxt.GetRegieRapportDokId()))
                {
                    enabled = BDEService.TableProj.IsProjektDocEnable(dokHolder.ProjStruktId.Value);
                }
                // dok_ez holds payment-slip fields separated by '|'. The print entry appears only
                // when at least eight fields exist, which matches the eight fields HeadMenuAction
                // always reads.
                if(!string.IsNullOrEmpty(dokHolder.Dok.dok_ez))
                {
                    string[] infos = dokHolder.Dok.dok_ez.Split('|');
                    if (infos.Length >= 8)
                    {
                        senden = new ContextMenuItem { Text = "Einzahlungsschein drucken", Action = Constants.ContextMenuActions.Dokument_EzDrucken, IconPath = "../images/printer2.ico" };
                        items.Add(senden);
                    }

                }
                if (dokHolder.Dok.txt_status_id == BDEService.TableTxt.GetDokStatusVersandId())
                    enabled = false;
                SetDokumentStatusMenu(items, dokHolder);
                // Amount-import entries appear only for deposit invoices and invoices that have no
                // dokvorlage. They are enabled unless the document's structure blocks document
                // changes.
                if (dokHolder.DokVorlageId == null && dokHolder.Dok.txt_doktype_id ==BDEService.TableTxt.GetAkontoDokId())
                {
                    var pemnabled = dokHolder.ProjStruktId !=null ? BDEService.TableProj.IsProjektDocEnable(dokHolder.ProjStruktId.Value):true;
                    senden = new ContextMenuItem { Text = "Datum und Akontobetrag übernehmen", Action = Constants.ContextMenuActions.Dokument_UpdateBetrag, IconPath = "/MELVELIX;component/images/redo.ico", IsEnabled=pemnabled };
                    items.Add(senden);
                }
                if (dokHolder.DokVorlageId == null && dokHolder.Dok.txt_doktype_id == BDEService.TableTxt.GetRechnungDokId())
                {
                    var pemnabled = dokHolder.ProjStruktId != null ? BDEService.TableProj.IsProjektDocEnable(dokHolder.ProjStruktId.Value) : true;
                    senden = new ContextMenuItem { Text = "Datum und Rechnungsbetrag übernehmen", Action = Constants.ContextMenuActions.Dokument_UpdateBetrag, IconPath = "/MELVELIX;component/images/redo.ico", IsEnabled=pemnabled };
                    items.Add(senden);
                }
                senden = new ContextMenuItem { Text = "Dokument löschen", Action = Constants.ContextMenuActions.Dokument_Löschen, IconPath = "/MELVELIX;component/images/document_delete.png", IsEnabled=enabled};
                items.Add(senden);
            }
            return items;
        }
        /// <summary>
        /// Carries out a context-menu choice for row dh. Each case saves its own changes through
        /// the shared data context and updates Dokumente directly so that the grid shows the
        /// result. The template cases do not use dh.
        /// </summary>
        public void HeadMenuAction(ContextMenuItem artikelMenu, DokHolder dh)
        {
            BusyIndicator.SetBusy();
            switch (artikelMenu.Action)
            {
                // A record is saved first so that it has a dok_id. The helper then creates the
                // file from the template id held in Data. pfad receives the file's path, and
                // SaveDokInfos stores it as dok_sharepointPath; if no storage id came back,
                // SaveDokInfos deletes the record again.
                case Constants.ContextMenuActions.Dokument_Template:
                    
                    var newDok = CreateNewDok(artikelMenu.Text, artikelMenu.Id, null);
                    string pfad;
                    if(TableTxt.IsSharePoint())
                        newDok.Dok.dok_sharepointId = Sharepoint.CreateDok("PRO", "ProjektDOK", _projId, (int)artikelMenu.Data, newDok.Dok.dok_id, out pfad);
                    else
                        newDok.Dok.dok_sharepointId = DbDokument.CreateProjDok(null, _projId, null, (int)artikelMenu.Data, newDok.Dok.dok_id, artikelMenu.Pos, out pfad);
                    SaveDokInfos(newDok, pfad, artikelMenu.Text);
                    break;
                case Constants.ContextMenuActions.Dokument_ProjTemplate:
                    // Project-level template: if a document of this type already exists for the
                    // structure, its file is created again rather than adding a second record.
                    var projDok = Dokumente.Where(o => o.ProjStruktId == artikelMenu.Id && o.Dok.txt_doktype_id==artikelMenu.Parent.Id).FirstOrDefault();
                    var isNewProjDok = projDok == null;
                    if(projDok==null)
                        projDok = CreateNewDok(artikelMenu.Parent.Text, artikelMenu.Parent.Id, artikelMenu.Id);
                    // The old storage id is kept so that a failed recreation of an existing
                    // document can restore it. A new document that fails is removed later by
                    // SaveDokInfos.
                    var oldProjDokSharepointId = projDok.Dok.dok_sharepointId;
                    if (TableTxt.IsSharePoint())
                        projDok.Dok.dok_sharepointId = Sharepoint.CreateDok("PRO", "ProjektDOK", _mainModel, _projId, artikelMenu.Id, (int)artikelMenu.Parent.Data, projDok.Dok.dok_id, out pfad);
                    else
                        projDok.Dok.dok_sharepointId = DbDokument.CreateProjDok(_mainModel, _projId, artikelMenu.Id ?? 0, (int)artikelMenu.Data, projDok.Dok.dok_id,artikelMenu.Pos, out pfad);
                    if (!isNewProjDok && projDok.Dok.dok_sharepointId == null)
                    {
                        projDok.Dok.dok_sharepointId = oldProjDokSharepointId;
                        BDEMessage.ShowError("Das Dokument konnte nicht eingefügt werden!");
                        break;
                    }
                    SaveDokInfos(projDok, pfad, artikelMenu.Parent.Text);
                    break;
                case Constants.ContextMenuActions.Dokument_Kopieren:
                    // CopyNewDok shows its own error and returns null on failure, and then nothing
                    // else happens.
                    var newDok2 = CopyNewDok(dh);
                    if (newDok2 == null) return;

                    // The file is copied under the new record's id. SaveDokInfos then writes back
                    // the record's own path and name, or deletes the record if the copy returned
                    // no id.
                    if(TableTxt.IsSharePoint())
                        newDok2.Dok.dok_sharepointId = Sharepoint.CopyDok(newDok2, dh.Dok.dok_id);
                    else
                        newDok2.Dok.dok_sharepointId = DbDokument.CopyDok(newDok2, dh.Dok.dok_id);
                    SaveDokInfos(newDok2, newDok2.Dok.dok_sharepointPath, newDok2.Dok.dok_name);
                    break;
                case Constants.ContextMenuActions.Dokument_Verschieben:
                    // Only sub-project entries carry a v_projekteInPanelbar in Data. The record is
                    // reassigned to that project and structure, saved, and removed from this tab
                    // because it no longer belongs to the shown project.
                    var item =( v_projekteInPanelbar)artikelMenu.Data;
                    if(item!=null)
                    {
                        dh.Dok.proj_id = item.proj_id;
                        dh.Dok.projstrukt_id = item.projstrukt_id;
                        BDEService.DBService.BDE.UpdateObject(dh.Dok);
                        BDEService.DBService.BDE.SaveChanges();
                        Dokumente.Remove(dh);
                    }
                    break;
                case Constants.ContextMenuActions.Dokument_Senden:
                    // Recipient entries, including category headers whose Data is their first row,
                    // carry a v_projektEmail. The attachment is the file under the document base
                    // folder in SharePoint mode, or the bytes fetched from the database under the
                    // file's name otherwise. The mail body comes from GetEmailText.
                    var empfaenger = artikelMenu.Data as v_projektEmail;
                    if (empfaenger != null)
                    {
                        
                        if (TableTxt.IsSharePoint())
                            OutlookMail.SendEMail(empfaenger.adr_email, dh.DokumentName, GetEmailText(dh), Path.Combine(Utils.GetDokBasisPath(), dh.DokumentSharepointPfad));
                        else
                            OutlookMail.SendEMail(empfaenger.adr_email, Path.GetFileName(dh.DokumentPfad), GetEmailText(dh), DbDokument.GetProjDokument(dh.Dok.dok_id, Path.GetFileName(dh.DokumentPfad)));
                    }
                    break;
                case Constants.ContextMenuActions.Dokument_UpdateBetrag:
                    // Reads the values named rgtotal and OrtDatum from the stored Excel file under
                    // the document base path and puts them on the row. This case makes no
                    // SaveChanges call of its own.
                    var filepath = Utils.GetDokBasisPath() + dh.Dok.dok_sharepointPath;
                    Office.GetExcelValue(filepath, "rgtotal", "OrtDatum", out double? value, out DateTime? datum);
                    dh.Rechnungsbetrag = value;
                    dh.Rechnungsdatum = datum;
                    break;
                case Constants.ContextMenuActions.Dokument_Löschen:
                    DeleteDokument(dh);
                    break;
                case Constants.ContextMenuActions.Dokument_ChangeStatus:
                    // Setting Versand first asks for confirmation because it cannot be undone. For
                    // an invoice on a main sub-project (no projstrukt_idfrom) that is neither paid
                    // nor closed, the sub-project is then moved to Zahlungseingang through the
                    // main window.
                    if (artikelMenu.Id == BDEService.TableTxt.GetDokStatusVersandId())
                    {
                        if (!BDEMessage.ShowQuestion("Wollen Sie wirklich den Status des Dokumentes auf Versand setzen?\n Der Status kann später nicht mehr zurück gesetzt werden."))
                            return;
                        if (dh.Dok.txt_doktype_id == BDEService.TableTxt.GetRechnungDokId())
                        {
                            var teilprojekt = BDEService.TableProj.AllePanelbarProjekte.Where(o => o.projstrukt_id == dh.Dok.projstrukt_id).FirstOrDefault();
                            if(teilprojekt !=null && teilprojekt.projstrukt_idfrom==null && teilprojekt.txt_teilprojstatus_id != BDEService.TableTxt.GetAuftragStatusZahlungseingangId() && teilprojekt.txt_teilprojstatus_id !=BDEService.TableTxt.GetAuftragStatusGeschlossenId())
                            {
                                var outlookItem = _mainModel.SelectedProjektOutlookItem;
                                // Walks from the selected outlook item up through Parent until it
                                // reaches the project node or the top. The sub-project entry is
                                // then looked up by structure id among that node's MenuItems.
                                while(outlookItem.Action!=Constants.OutlookBarActions.Proj_Projekt && outlookItem.Parent!=null)
                                {
                                    outlookItem = outlookItem.Parent;
                                }
                                var teilitem = outlookItem.MenuItems.Where(o => o.Id == dh.Dok.projstrukt_id).FirstOrDefault();
                                _mainModel.SetTeilprojektStatus(teilitem, BDEService.TableTxt.GetAuftragStatusZahlungseingangId(), "pay");
                            }    
                        }
                    }
                    // Runs when the current status is Versand and the Prirero setting is off. It
                    // is blocked once a payment date exists. For invoices and deposit invoices the
                    // Topal entry is deleted, then dok_inserted is cleared and the row made
                    // editable again.
                    if(dh.StatusId == BDEService.TableTxt.GetDokStatusVersandId() && !TableTxt.Prirero)
                    {
                        if (dh.Dok.dok_zahlungsDatum != null)
                        {
                            BDEMessage.ShowInfo("Der Status kann nicht mehr geändert werden, da bereits eine Zahlung erfolgt ist.");
                            return;
                        }
                        if (dh.TypeName=="Rechnung" || dh.TypeName=="Akontorechnung")
                        {
                            Topal.DeleteRechnung(dh.Dok);
                        }
                        dh.Dok.dok_inserted = null;
                        dh.ReadOnly = false;
                    }
                    // Topal's debtor update runs right away when a document is set to Versand and
                    // the current user name is contained in the topalDebitorSofort config text.
                    if (artikelMenu.Id == BDEService.TableTxt.GetDokStatusVersandId() && BDEService.TableTxt.GetTxt("config","topalDebitorSofort").txt_name.Contains(Utils.UserName))
                    {
                        Topal.UpdateDebitor(null);
                    }
                    // The new status and its timestamp are saved last, after all the checks above
                    // have passed.
                    dh.StatusId = artikelMenu.Id;
                    dh.Dok.dok_statusDatum = DateTime.Now;
                    BDEService.DBService.BDE.UpdateObject(dh.Dok);
                    BDEService.DBService.BDE.SaveChanges();
                    break;
                case Constants.ContextMenuActions.Dokument_EzDrucken:
                    // Fields 0 to 7 are passed in order. The ninth field is used as the last
                    // argument only when there are exactly nine fields; otherwise an empty string
                    // is passed.
                    string[] daten = dh.Dok.dok_ez.Split('|');
                    string sw = "";
                    if (daten.Length == 9)
                        sw = daten[8];
                    Utilities.Print.PrintRechnung(daten[0], daten[1], daten[2], daten[3], daten[4], daten[5], daten[6], daten[7], sw);
                    break;
                case Constants.ContextMenuActions.Dokument_CreatePDF:
                    CreatePdf(dh);
                    break;
                case Constants.ContextMenuActions.Dokument_Einteilung:
                    break;
            }
        }
        /// <summary>
        /// The storage id stays null until the file has been registered. The check runs under
        /// dok_lock, the lock DeleteDokument holds while deleting, and the file is opened after the
        /// lock is released. SharePoint mode opens by path, and database mode passes both the
        /// record id and the stored path.
        /// </summary>
        public void OpenDok()
        {
            lock (TableLock.dok_lock)
            {
                if (_selectedDokument.Dok.dok_sharepointId == null)
                {
                    BDEMessage.ShowInfo("Das Dokument ist noch nicht im Sharepoint Server eingetragen. Bitte versuchen Sie es später nochmals.");
                    return;
                }
            }
            if (TableTxt.IsSharePoint())
                Sharepoint.OpenDok(_selectedDokument.Dok.dok_sharepointPath);
            else
                DbDokument.OpenProjDokument(_selectedDokument.Dok.dok_id, _selectedDokument.Dok.dok_sharepointPath);
        }
        /// <summary>
        /// Handles files dropped on the grid. A single dialog choice sets the type for all of them.
        /// Each file becomes a saved record at the top of the list, and then all records go to the
        /// storage helper in one call, with deleteFiles passed on.
        /// </summary>
        public void DragAndDropArtikel(StringCollection dropedFiles,bool deleteFiles)
        {
            BusyIndicator.SetBusy();
            InsertFiles = false;
            // The dialog gets this instance as its DataContext. After it closes, SelectedType is
            // used as the type for every dropped file.
            var dlg = new ComboAuswahlWindow { DataContext = this };
            dlg.ShowDialog();
            if (InsertFiles)
            {
                var list = new List<dok>();
                foreach (string file in dropedFiles)
                {
                    list.Add(CreateNewDok(file, SelectedType,null).Dok);
                }
                if (TableTxt.IsSharePoint())
                    Sharepoint.InsertProjDoks(list, deleteFiles, true);
                else
                    DbDokument.InsertProjDokIntoDB(list, deleteFiles);
            }
        }

        /// <summary>
        /// Template menu methods
        /// </summary>
        public ObservableCollection<ContextMenuItem> TemplateMenu
        {
            // Layout that other methods rely on. The top level is: new classification, separator,
            // one folder per classification, separator, Projektreport. Each folder's SubItems are:
            // rename, delete, new template, separator, then its templates. NewClassification
            // inserts at Count-2 to stay before the last separator and Projektreport, and a
            // folder's index 1 is its delete entry.
            get
            {
                if(_templateMenu == null)
                {
                    _templateMenu = new ObservableCollection<ContextMenuItem>();
                    var newEinteilung = new ContextMenuItem { Text = "Neue Vorlageneinteilung", Action = Constants.ContextMenuActions.Dokument_NeueEinteilung,IconPath= "../images/add.ico" };
                    _templateMenu.Add(newEinteilung); 
                    _templateMenu.Add(new ContextMenuItem { Text = "––––––––––––––––––––––––" });
                    var einteilungen = new Dictionary<string, ContextMenuItem>();
                    // Classifications are doktypeProj texts without txt_sys, apart from
                    // Projektreport, which has its own entry. Texts with the same name share one
                    // folder.
                    foreach (var item in TableTxt.Txt.Where(o => o.txt_art == "doktypeProj" && o.txt_sys==null && o.txt_name!="Projektreport").OrderBy(o => o.txt_name))
                    {
                        if (!einteilungen.ContainsKey(item.txt_name))
                        {
                            var menuItem = new ContextMenuItem { Text = item.txt_name, IconPath = "../images/folder.png" , Data = item, Parent = null};
                            menuItem.SubItems.Add(new ContextMenuItem { Text = "Einteilung umbenennen", Action= Constants.ContextMenuActions.Dokument_EinteilungUmbenennen, IconPath = "../images/umbenennen.png", Data = item, Parent=menuItem });
                            menuItem.SubItems.Add(new ContextMenuItem { Text = "Einteilung löschen", Action= Constants.ContextMenuActions.Dokument_EinteilungLöschen, IconPath = "../images/delete.ico", Data = item, Parent = menuItem });
                            menuItem.SubItems.Add(new ContextMenuItem { Text = "Neue Vorlage", Action =Constants.ContextMenuActions.Dokument_NeueVorlage, IconPath = "../images/add.ico", Data = item, Parent = menuItem });
                            menuItem.SubItems.Add(new ContextMenuItem { Text = "––––––––––––––––––––––––" });
                            _templateMenu.Add(menuItem);
                            einteilungen.Add(item.txt_name, menuItem);
                        }
                    }
                    _templateMenu.Add(new ContextMenuItem { Text = "––––––––––––––––––––––––" });
                    _templateMenu.Add(new ContextMenuItem { Text = "Projektreport" ,Action= Constants.ContextMenuActions.Dokument_TemplProjektreport, IconPath = "../images/excel.ico" });

                    // Templates are attached to a folder by classification name, and a template
                    // whose name matches no folder gets no entry. Adding a template disables the
                    // folder's delete entry, so a classification that holds templates cannot be
                    // deleted.
                    foreach (var vorlage in DbDokument.ProjTemplates.OrderBy(o=>o.doktemplate_name))
                    {
                        if(einteilungen.TryGetValue(vorlage.txt_name, out ContextMenuItem patent))
                        {
                            var newVorlagenMenu = new ContextMenuItem { Text = vorlage.doktemplate_name, IconPath = "../images/document.ico" , Data = vorlage, Parent = patent };
                            patent.SubItems.Add(newVorlagenMenu);
                            patent.SubItems[1].IsEnabled = false;
                            newVorlagenMenu.SubItems.Add(new ContextMenuItem { Text = "Vorlage bearbeiten", Action = Constants.ContextMenuActions.Dokument_VorlageEdit, IconPath = "../images/pencil.ico", Data = vorlage, Parent = newVorlagenMenu });
                            newVorlagenMenu.SubItems.Add(new ContextMenuItem { Text = "Vorlage ersetzen", Action =Constants.ContextMenuActions.Dokument_VorlageUpdate,IconPath = "../images/refresh.ico", Data = vorlage, Parent = newVorlagenMenu });
                            newVorlagenMenu.SubItems.Add(new ContextMenuItem { Text = "Vorlage löschen", Action=Constants.ContextMenuActions.Dokument_VorlageLöschen, IconPath = "../images/delete.ico", Data = vorlage, Parent = newVorlagenMenu });
                        }
                    }
                }
                return _templateMenu as ObservableCollection<ContextMenuItem>;
            }
        }
        /// <summary>
        /// Sends a template-menu choice to its handler. Each handler reads the clicked item's Data
        /// and follows its Parent links.
        /// </summary>
        public void TemplateMenuAction(ContextMenuItem contextMenuItem)
        {
            switch(contextMenuItem.Action)
            {
                case Constants.ContextMenuActions.Dokument_NeueEinteilung:
                    NewClassification();
                    break;
                case Constants.ContextMenuActions.Dokument_EinteilungLöschen:
                    DeleteClassification(contextMenuItem);
                    break;
                case Constants.ContextMenuActions.Dokument_EinteilungUmbenennen:
                    RenameClassification(contextMenuItem);
                    break;
                case Constants.ContextMenuActions.Dokument_NeueVorlage:
                    NewTemplate(contextMenuItem);
                    break;
                case Constants.ContextMenuActions.Dokument_VorlageEdit:
                    EditTemplate(contextMenuItem);
                    break;
                case Constants.ContextMenuActions.Dokument_VorlageUpdate:
                    UpdateTemplate(contextMenuItem);
                    break;
                case Constants.ContextMenuActions.Dokument_VorlageLöschen:
                    DeleteTemplate(contextMenuItem);
                    break;
                case Constants.ContextMenuActions.Dokument_TemplProjektreport:
                    UpdateProjektreport();
                    break;
            }
        }

        /// <summary>
        /// Keeps a single "Gesamtreport" template of the Projektreport type. The first upload
        /// creates it and registers a view row in DbDokument.Templates; later uploads replace its
        /// bytes and extension. On failure the entity is detached from the context.
        /// </summary>
        private void UpdateProjektreport()
        {
            doktemplate item =null;
            try
            {
                OpenFileDialog openFileDlg = new OpenFileDialog();
                openFileDlg.DefaultExt = ".*";
                openFileDlg.Filter = "Alle Dateien (*.*)|*.*";
                var result = openFileDlg.ShowDialog();
                // Closing the file dialog without a file returns before anything is changed.
                if (result != true) return;
                BusyIndicator.SetBusy();
                var ext = System.IO.Path.GetExtension(openFileDlg.FileName);
                var newType = BDEService.TableTxt.GetTxt("doktypeProj", "Projektreport");
                int? reportTypeId = newType.txt_id;
                // The report type is looked up under doktypeProj with the key Projektreport, and
                // the template is matched by both its name and that type id.
                item = BDEService.DBService.BDE.doktemplate.Where(o => o.doktemplate_name == "Gesamtreport" && o.txt_id_type == reportTypeId).FirstOrDefault();
                if (item == null)
                {
                    item = new doktemplate { doktemplate_name = "Gesamtreport", doktemplate_ext = ext, doktemplate_value = File.ReadAllBytes(openFileDlg.FileName),txt_id_type=newType.txt_id };
                    BDEService.DBService.BDE.AddTodoktemplate(item);
                    BDEService.DBService.BDE.SaveChanges();
                    // The view row copies the saved entity, including the id assigned by
                    // SaveChanges.
                    var type = new v_doktemplate { txt_id_type = item.txt_id_type, doktemplate_ext = ext, txt_name = newType.txt_name, doktemplate_name = item.doktemplate_name, doktemplate_id = item.doktemplate_id, txt_art = newType.txt_art };
                    DbDokument.Templates.Add(type);

                }
                else
                {
                    item.doktemplate_ext = ext;
                    item.doktemplate_value = File.ReadAllBytes(openFileDlg.FileName);
                    BDEService.DBService.BDE.UpdateObject(item);
                    BDEService.DBService.BDE.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Die Vorlage konnte nicht gespeichert werden", ex);
                if (item != null)
                    BDEService.DBService.BDE.Detach(item);
            }
        }
        /// <summary>
        /// Saves a new doktypeProj text for the current customer and adds it to both TableTxt
        /// caches under the id assigned by SaveChanges. It then inserts a folder with the four
        /// standard entries into the template menu, which must already have been built by reading
        /// TemplateMenu.
        /// </summary>
        private void NewClassification()
        {
            string name = "";
            if(BDEMessage.ShowInput("Neue Einteilung", "Bitte geben Sie den Namen der neuen Vorlageneinteilung ein:", ref name))
            {
                var newEinteilung = new txt { txt_name = name, txt_art = "doktypeProj", kunde_id = Utils.KundeId };
                BDEService.DBService.BDE.AddTotxt(newEinteilung);
                BDEService.DBService.BDE.SaveChanges();
                BDEService.TableTxt.Txt.Add(newEinteilung);
                BDEService.TableTxt.TxtDictionary.Add(newEinteilung.txt_id, newEinteilung);
                var menuItem = new ContextMenuItem { Text = name, Data = newEinteilung, IconPath = "../images/folder.png" };
                menuItem.SubItems.Add(new ContextMenuItem { Text = "Einteilung umbenennen", Data = newEinteilung, Action = Constants.ContextMenuActions.Dokument_EinteilungUmbenennen, IconPath = "../images/umbenennen.png", Parent = menuItem });
                menuItem.SubItems.Add(new ContextMenuItem { Text = "Einteilung löschen", Data = newEinteilung, Action = Constants.ContextMenuActions.Dokument_EinteilungLöschen, IconPath = "../images/delete.ico", Parent = menuItem });
                menuItem.SubItems.Add(new ContextMenuItem { Text = "Neue Vorlage", Data = newEinteilung, Action = Constants.ContextMenuActions.Dokument_NeueVorlage, IconPath = "../images/add.ico", Parent = menuItem });
                menuItem.SubItems.Add(new ContextMenuItem { Text = "––––––––––––––––––––––––" });
                _templateMenu.Insert(_templateMenu.Count-2, menuItem);
            }
        }
        /// <summary>
        /// The clicked entry is the folder's rename item, so the folder header to relabel is its
        /// Parent. Cancelling the input leaves everything unchanged.
        /// </summary>
        private void RenameClassification(ContextMenuItem contextMenuItem)
        {
            var item = contextMenuItem.Data as txt;
            string name = item?.txt_name;
            if (item != null && BDEMessage.ShowInput("BDE", "Bitte geben Sie den neuen Namen ein:", ref name))
            {
                BusyIndicator.SetBusy();
                item.txt_name = name;
                BDEService.DBService.BDE.UpdateObject(item);
                BDEService.DBService.BDE.SaveChanges();
                contextMenuItem.Parent.Text = name;
            }
        }
        /// <summary>
        /// The text entry is deleted in the database first. Only after that succeeds is it removed
        /// from both caches and its folder removed from the menu. On failure the entity is detached
        /// and the menu stays as it was.
        /// </summary>
        private void DeleteClassification(ContextMenuItem contextMenuItem)
        {
            var item = contextMenuItem.Data as txt;
            if (item == null || !BDEMessage.ShowQuestion($"Wollen Sie wirklich die Einteilung '{item.txt_name}' löschen?"))
                return;
            try
            {
                BusyIndicator.SetBusy();
                var id = item.txt_id;
                BDEService.DBService.BDE.DeleteObject(item);
                BDEService.DBService.BDE.SaveChanges();
                BDEService.TableTxt.Txt.Remove(item);
                BDEService.TableTxt.TxtDictionary.Remove(id);
                _templateMenu.Remove(contextMenuItem.Parent);
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Die Einteilung konnte nicht gelöscht werden", ex);
                BDEService.DBService.BDE.Detach(item);
            }
        }
        /// <summary>
        /// New and replace both go through CreateTemplate. Data is the classification text for a
        /// new template and the template view row for a replace.
        /// </summary>
        private void NewTemplate(ContextMenuItem contextMenuItem)
        {
            CreateTemplate(contextMenuItem, null);
        }
        private void EditTemplate(ContextMenuItem contextMenuItem)
        {
            EditTemplate(contextMenuItem, contextMenuItem.Data as v_doktemplate);
        }
        private void UpdateTemplate(ContextMenuItem contextMenuItem)
        {
            CreateTemplate(contextMenuItem, contextMenuItem.Data as v_doktemplate);
        }
        /// <summary>
        /// Opens the template by its id through the same helper that opens project documents, with
        /// an empty path and true as the last argument. Nothing happens without a view row.
        /// </summary>
        private void EditTemplate(ContextMenuItem contextMenuItem, v_doktemplate dt)
        {
            if(dt !=null)
                DbDokument.OpenProjDokument(dt.doktemplate_id, "", true);
        }
        /// <summary>
        /// For a new template, the picked file's name without extension becomes the template name,
        /// and its bytes are stored under the clicked folder's classification. For a replace, only
        /// the stored bytes change. After saving, a new template gets a view row in
        /// DbDokument.Templates and a menu entry under the folder, and the folder's delete entry is
        /// disabled.
        /// </summary>
        private void CreateTemplate(ContextMenuItem contextMenuItem, v_doktemplate dt)
        {
            doktemplate item = null;
            try
            {
                OpenFileDialog openFileDlg = new OpenFileDialog();
                openFileDlg.DefaultExt = ".*";
                openFileDlg.Filter = "Alle Dateien (*.*)|*.*";
                var result = openFileDlg.ShowDialog();
                if (result != true) return;
                BusyIndicator.SetBusy();
                var name = System.IO.Path.GetFileNameWithoutExtension(openFileDlg.FileName);
                var ext = System.IO.Path.GetExtension(openFileDlg.FileName);
                var type = contextMenuItem.Data as txt;
                if (dt == null)
                {
                    // type is null when Data is not a text entry, which gives a template with no
                    // classification.
                    item = new doktemplate { doktemplate_name = name, doktemplate_ext = ext, txt_id_type = type?.txt_id , doktemplate_value = File.ReadAllBytes(openFileDlg.FileName), kunde_id = Utils.KundeId };
                    BDEService.DBService.BDE.AddTodoktemplate(item);
                }
                else
                {
                    // If the template row no longer exists in the database, nothing is changed,
                    // but SaveChanges still runs.
                    item = BDEService.DBService.BDE.doktemplate.Where(o => o.doktemplate_id == dt.doktemplate_id).FirstOrDefault();
                    if (item != null)
                    {
                        item.doktemplate_value = File.ReadAllBytes(openFileDlg.FileName);
                        BDEService.DBService.BDE.UpdateObject(item);
                    }
                }
                BDEService.DBService.BDE.SaveChanges();
                if (dt == null)
                {
                    // Only new templates change the menu. Their entry gets replace and delete
                    // items bound to the new view row.
                    dt = new v_doktemplate { doktemplate_id = item.doktemplate_id, txt_name = type?.txt_name, txt_id_type = type?.txt_id, txt_art = type?.txt_art, doktemplate_ext = ext, doktemplate_name = name };
                    DbDokument.Templates.Add(dt);
                    var vorlage = new ContextMenuItem { Text = dt.doktemplate_name, IconPath = "../images/document.ico", Data = dt, Parent = contextMenuItem.Parent };
                    vorlage.SubItems.Add(new ContextMenuItem { Text = "Ersetzen", Action = Constants.ContextMenuActions.Dokument_VorlageUpdate, IconPath = "../images/refresh.ico", Data = dt, Parent = vorlage });
                    vorlage.SubItems.Add(new ContextMenuItem { Text = "Löschen", Action = Constants.ContextMenuActions.Dokument_VorlageLöschen, IconPath = "../images/delete.ico", Data = dt, Parent = vorlage });
                    contextMenuItem.Parent.SubItems.Add(vorlage);
                    contextMenuItem.Parent.SubItems[1].IsEnabled = false;
                }

            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Die Vorlage konnte nicht erstellt werden", ex);
                if (item != null)
                    BDEService.DBService.BDE.Detach(item);
            }
        }
        /// <summary>
        /// The clicked entry is a template's delete item: Parent is the template entry and
        /// Parent.Parent is its folder. The menu entry is removed even when the database row is
        /// already gone. Example: a folder holding one template has five sub-items, and after
        /// removal four remain, so its delete entry is enabled again.
        /// </summary>
        private void DeleteTemplate(ContextMenuItem contextMenuItem)
        {

            var item = contextMenuItem.Data as v_doktemplate;
            if (item == null || !BDEMessage.ShowQuestion($"Wollen Sie wirklich das Template '{item.doktemplate_name}' löschen?"))
                return;
            BusyIndicator.SetBusy();
            // The view row from Data is matched back to its entity by id before it is deleted.
            var dt = BDEService.DBService.BDE.doktemplate.Where(o => o.doktemplate_id == item.doktemplate_id).FirstOrDefault();
            if (dt != null)
            {
                BDEService.DBService.BDE.DeleteObject(dt);
                BDEService.DBService.BDE.SaveChanges();
                DbDokument.Templates.Remove(item);
            }
            contextMenuItem.Parent.Parent.SubItems.Remove(contextMenuItem.Parent);
            if (contextMenuItem.Parent.Parent.SubItems.Count == 4)
                contextMenuItem.Parent.Parent.SubItems[1].IsEnabled = true;

        }

        /// <summary>
        /// Builds a mail body from the email text of the document's dokvorlage. It passes the
        /// project's customer, shipping, invoice and site-management address parts, project and
        /// structure names, and project-lead contact data to Utils.ReplaceReportAdr, with the
        /// invoice date or today as the date. Returns an empty string when there is no such
        /// template or its email text is empty.
        /// </summary>
        private string GetEmailText(DokHolder dh)
        {
            string mailtext = "";

            var vorlage = BDEService.DBService.BDE.dokvorlage.Where(o => o.dokvorlage_id == dh.DokVorlageId).FirstOrDefault();
            if (vorlage != null && !string.IsNullOrEmpty(vorlage.dokvorlage_email))
                
            {
                // Four address roles are read for the project. Only site management also supplies
                // its two extra lines.
                Utils.GetAdresse(_projId, Constants.AdressType.kunde, out string kundenAnrede, out string kundenName, out string kundenTitel, out string kundenVorname, out string kundenNachname, out _, out _);
                Utils.GetAdresse(_projId, Constants.AdressType.versand, out string versandAnrede, out string versandName, out string versandTitel, out string versandVorname, out string versandNachname, out _, out _);
                Utils.GetAdresse(_projId, Constants.AdressType.rechnung, out string rechnungAnrede, out string rechnungName, out string rechnungTitel, out string rechnungVorname, out string rechnungNachname, out _, out _);
                Utils.GetAdresse(_projId, Constants.AdressType.bauleitung, out string bauleitungAnrede, out string bauleitungName, out string bauleitungTitel, out string bauleitungVorname, out string bauleitungNachname, out string bauleitungZusatz1, out string bauleitungZusatz2);
                var dbNamen = BDEService.DBService.BDE.v_projektName.Where(o => o.projstrukt_id == dh.ProjStruktId).FirstOrDefault();
                string ProjName="";
                string ProjStruktName ="";
                string projektleiter = "";
                string telefonnummer = "";
                string email = "";
                // When no name row exists for the structure, empty strings are passed for the
                // project names and contact data.
                if (dbNamen != null)
                {
                    ProjName = Utils.GetTextWithSpace(dbNamen.proj_nr) + dbNamen.proj_name;
                    ProjStruktName = dbNamen.projstrukt_name;
                    projektleiter = dbNamen.projektleiter;
                    telefonnummer = dbNamen.adr_telefonI;
                    email = dbNamen.adr_emailG;
                }
                mailtext = Utils.ReplaceReportAdr(vorlage.dokvorlage_email, 
                    kundenAnrede, kundenName, kundenTitel, kundenVorname, kundenNachname, 
                    versandAnrede, versandName, versandTitel, versandVorname, versandNachname, 
                    rechnungAnrede, rechnungName, rechnungTitel, rechnungVorname, rechnungNachname, 
                    bauleitungAnrede, bauleitungName, bauleitungTitel, bauleitungVorname, bauleitungNachname, 
                    ProjName, ProjStruktName, dh.ProjStruktId ?? 0, projektleiter, telefonnummer, email,
                    bauleitungZusatz1, bauleitungZusatz2,
                    dh.Rechnungsdatum ?? DateTime.Today, out mailtext);
            }
            return mailtext;
        }
        /// <summary>
        /// Groups the project's email recipients into one submenu per category name. Each category
        /// header also carries its first row as Data and has the send action, so clicking the
        /// header sends to that address. At the end the categories are sorted by their text.
        /// </summary>
        private void InitEmpfaenger(ContextMenuItem menuItem)
        {
            Dictionary<string, ContextMenuItem> katdic = new Dictionary<string, ContextMenuItem>();
            string lastText = "";
            foreach (var item in BDEService.DBService.BDE.v_projektEmail.Where(o => o.proj_id == _projId).OrderBy(o => o.kat_name).ThenBy(o=>o.adr_firma).ThenBy(o=>o.adr_nachname).ThenBy(o=>o.adr_vorname).ThenBy(o=>o.art))
            {
                ContextMenuItem kat;
                // A category entry is created at the first row of its category and kept in katdic,
                // so every later row of that category nests under it.
                if (!katdic.TryGetValue(item.kat_name, out kat))
                {
                    kat = new ContextMenuItem { Text = item.kat_name, Data = item, Action=Constants.ContextMenuActions.Dokument_Senden };
                    katdic.Add(item.kat_name, kat);
                    menuItem.SubItems.Add(kat);
                }
                // curText leaves out art, which is the last sort key. Consecutive rows that differ
                // only in art therefore give one entry, showing the first row's art.
                var curText = item.kat_name + item.adr_firma + item.adr_nachname + item.adr_vorname + item.adr_email;
                if(curText!=lastText)
                    kat.SubItems.Add(new ContextMenuItem {Text=GetName(item), Data = item, Action=Constants.ContextMenuActions.Dokument_Senden });
                lastText = curText;
            }
            var sortedItems = menuItem.SubItems.OrderBy(o => o.Text).ToList();
            menuItem.SubItems.Clear();
            menuItem.SubItems.AddRange(sortedItems);
            // With no recipients at all, one fixed entry is added so that the submenu is never
            // empty.
            if (!menuItem.SubItems.Any())
                menuItem.SubItems.Add(new ContextMenuItem { Text="Hans Muster",Data=new v_projektEmail { adr_email= "Hans.Muster@mail.example" },Action=Constants.ContextMenuActions.Dokument_Senden });

        }
        /// <summary>
        /// Builds "company, last first, art: email", adding each separator only after a non-empty
        /// part. Example: firma F, nachname N, vorname V, art A, email e gives "F, N V, A: e". With
        /// only art and email it gives "A: e".
        /// </summary>
        private string GetName(v_projektEmail item)
        {
            string name = item.adr_firma;
            if (!string.IsNullOrEmpty(item.adr_firma))
                name += ", ";
            name += item.adr_nachname;
            if (!string.IsNullOrEmpty(item.adr_nachname))
                name += " ";
            name += item.adr_vorname;
            if (!string.IsNullOrEmpty(item.adr_vorname))
                name += ", ";
            name = name + item.art + ": " + item.adr_email;
            return name;

        }
        /// <summary>
        /// Builds the status submenu. Each of Aktiv, Kontrolle, Rechnung and Versand is offered
        /// unless the user's profile gives it right "none" or it is the current status. The menu is
        /// added only if at least one option remains, and all options share one enabled flag.
        /// </summary>
        private void SetDokumentStatusMenu(ObservableCollection<ContextMenuItem> menuItems, DokHolder dokHolder)
        {
            // Status changes are enabled when the document has no structure, or when its
            // sub-project is open.
            var aktif = false;
            // neuer Status muss in zusäzlichem Teilobjekt aktiv sein
            aktif = dokHolder.ProjStruktId == null || BDEService.TableProj.IsTeilprojektOpen((int)dokHolder.ProjStruktId);
            if (dokHolder.Dok.txt_status_id == BDEService.TableTxt.GetDokStatusVersandId())
            {
                // vorheriger Status war Versand, drum darf Änderung nur für Versandadmins sein
                if (Utils.ProfileList.Where(o => o.profileaction_itemname == "DokAdmin" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() != null)
                    aktif = false;
            }
            var statusMenu = new ContextMenuItem { Text = "Dokumentstatus ändern", Action = Constants.ContextMenuActions.Dokument_ChangeStatus, IconPath = "/MELVELIX;component/images/changeDocStatus.ico", IsEnabled = aktif };
            var found = false;
            // aktif, kontrolle, rechnung verschickt dürfen nur wählbar sein, wenn berechtigt!
            if (Utils.ProfileList.Where(o => o.profileaction_itemname == "DokAktiv" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null
                && dokHolder.StatusId != BDEService.TableTxt.GetDokStatusAktivId())
            {
                var txt = BDEService.TableTxt.GetTxt(BDEService.TableTxt.GetDokStatusAktivId());
                var item = new ContextMenuItem { Text = txt.txt_name, Id = txt.txt_id, Action = Constants.ContextMenuActions.Dokument_ChangeStatus, IsEnabled = aktif };
                statusMenu.SubItems.Add(item);
                found = true;
            }
            if (Utils.ProfileList.Where(o => o.profileaction_itemname == "DokKontrolle" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null
                && dokHolder.StatusId != BDEService.TableTxt.GetDokStatusKontrolleId())
            {
                var txt = BDEService.TableTxt.GetTxt(BDEService.TableTxt.GetDokStatusKontrolleId());
                var item = new ContextMenuItem { Text = txt.txt_name, Id = txt.txt_id, Action = Constants.ContextMenuActions.Dokument_ChangeStatus, IsEnabled = aktif };
                statusMenu.SubItems.Add(item);
                found = true;
            }
            if (Utils.ProfileList.Where(o => o.profileaction_itemname == "DokRechnung" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null
                && dokHolder.StatusId != BDEService.TableTxt.GetDokStatusRechnungId())
            {
                var txt = BDEService.TableTxt.GetTxt(BDEService.TableTxt.GetDokStatusRechnungId());
                var item = new ContextMenuItem { Text = txt.txt_name, Id = txt.txt_id, Action = Constants.ContextMenuActions.Dokument_ChangeStatus, IsEnabled = aktif };
                statusMenu.SubItems.Add(item);
                found = true;
            }
            if (Utils.ProfileList.Where(o => o.profileaction_itemname == "DokVersand" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null
                && dokHolder.StatusId != BDEService.TableTxt.GetDokStatusVersandId())
            {
                var txt = BDEService.TableTxt.GetTxt(BDEService.TableTxt.GetDokStatusVersandId());
                var item = new ContextMenuItem { Text = txt.txt_name, Id = txt.txt_id, Action = Constants.ContextMenuActions.Dokument_ChangeStatus, IsEnabled = aktif };
                statusMenu.SubItems.Add(item);
                found = true;
            }
            if (found)
                menuItems.Add(statusMenu);
        }
        /// <summary>
        /// Returns false for offers, invoices, deposit invoices, creditor documents, Regie reports,
        /// confirmations and project reports, which disables copy and move for these types in the
        /// context menu.
        /// </summary>
        private bool IsDokEnabled(int? doktypeId)
        {
            if (doktypeId == BDEService.TableTxt.GetOfferteDokId()
                || doktypeId == BDEService.TableTxt.GetRechnungDokId()
                || doktypeId == BDEService.TableTxt.GetAkontoDokId()
                || doktypeId == BDEService.TableTxt.GetKreditorenDokId()
                || doktypeId == BDEService.TableTxt.GetRegieRapportDokId()
                || doktypeId == BDEService.TableTxt.GetBestaetigungDokId()
                || doktypeId == BDEService.TableTxt.GetProjektreportDokId())
                return false;
            return true;
        }
        /// <summary>
        /// Finishes a create or copy. With no storage id, the record is deleted and its row
        /// removed. Otherwise the name and storage path are set from the arguments and the row's
        /// image and path bindings are announced. SaveChanges runs in both cases.
        /// </summary>
        private void SaveDokInfos(DokHolder newDok, string dokName, string templateName)
        {
            if(newDok.Dok.dok_sharepointId==null)
            {
                BDEMessage.ShowError("Das Dokument konnte nicht eingefügt werden!");
                BDEService.DBService.BDE.DeleteObject(newDok.Dok);
                Dokumente.Remove(newDok);
            }
            else
            {
                // Strips folder and extension, so a template name of "Vorlagen\Offerte.docx" gives
                // "Offerte".
                newDok.Dok.dok_name = Path.GetFileNameWithoutExtension(templateName);
                newDok.Dok.dok_sharepointPath = dokName;
                BDEService.DBService.BDE.UpdateObject(newDok.Dok);
                newDok.OnPropertyChanged(() => newDok.SyncImage);
                newDok.OnPropertyChanged(() => newDok.DokumentPfad);
            }
            BDEService.DBService.BDE.SaveChanges();
            if(Grid!=null)
            {
                // Puts the new row into edit mode on the first column, the document name, so the
                // user can name the document at once.
                Grid.CurrentItem = newDok;
                Grid.CurrentColumn = Grid.Columns[0];
                Grid.BeginEdit();
            }

        }
        /// <summary>
        /// Rows leave only through DeleteDokument, and deletes of more than one row are ignored. A
        /// single structure-bound offer, invoice, deposit invoice or Regie report is kept when the
        /// project blocks document changes. Otherwise the grid's cancel flag ends up false only
        /// when DeleteDokument reports success.
        /// </summary>
        private void RowDeletingExecute(GridViewDeletingEventArgs args)
        {
            args.Cancel = true;
            if (Sec.IsModelReadOnly) return;
            if (args.Items.Count() == 1)
            {
                var dh = args.Items.FirstOrDefault() as DokHolder;
                if (dh != null && dh.ProjStruktId != null && (dh.Dok.txt_doktype_id == BDEService.TableTxt.GetRechnungDokId() || dh.Dok.txt_doktype_id == BDEService.TableTxt.GetAkontoDokId() || dh.Dok.txt_doktype_id == BDEService.TableTxt.GetOfferteDokId() || dh.Dok.txt_doktype_id == BDEService.TableTxt.GetRegieRapportDokId()))
                {
                    if (!BDEService.TableProj.IsProjektDocEnable((int)dh.ProjStruktId))
                    {
                        args.Cancel = true;
                        return;
                    }
                }
                args.Cancel = !DeleteDokument(dh);
            }
        }

        /// <summary>
        /// Copies a document into the general PDF documents. A file whose path contains ".pdf" is
        /// stored as it is, and other formats are converted first. Without a stored template path
        /// nothing happens. For a first copy the user enters a description, defaulting to the
        /// document name, and may cancel; an existing copy is replaced without asking.
        /// </summary>
        private void CreatePdf(DokHolder dh)
        {
            if (string.IsNullOrEmpty(dh.Dok.dok_sharepointVorlage))
            {
                BDEMessage.ShowError("Die Datei ist nicht vorhanden!");
                return;
            }

            var beschreibung = dh.Dok.dok_name;
            if (dh.Dok.pdfdok_id == null)
            {
                if (!BDEMessage.ShowInput("Erstellung allgemeine Dokumente", "Bitte geben Sie eine Beschreibung des Dokumentes ein:", ref beschreibung))
                    return;
            }
            BusyIndicator.SetBusy();
            if (TableTxt.IsSharePoint())
            {
                var documentFolder = Utils.GetDokBasisPath();
                var src = documentFolder + dh.Dok.dok_sharepointPath;
                // In SharePoint mode the file is read from the document base folder plus the
                // stored path. If the file is missing, the error at the end is shown.
                if (File.Exists(src))
                {
                    // The PDF test is a lowercase substring match on ".pdf" anywhere in the path.
                    if (src.ToLower().Contains(".pdf"))
                    {
                        var val = File.ReadAllBytes(src);
                        NewPdfDok(dh.Dok, Path.GetFileName(src), beschreibung, val);
                        return;
                    }
                    else
                    {
                        MoveDokToPdf(dh.Dok, src, beschreibung);
                        return;
                    }
                }
            }
            else
            {
                // In database mode the bytes come from the dokimage row, which is read under
                // dokimage_lock. If the row or its bytes are missing, the error at the end is
                // shown.
                dokimage dbDok;
                lock(TableLock.dokimage_lock)
                    dbDok= BDEService.DBService.BDE.dokimage.Where(o => o.dok_id == dh.Dok.dok_id).FirstOrDefault();
                if (dbDok != null && dbDok.dokimage_value != null)
                {
                    // nur pdfs kopieren
                    if (dh.Dok.dok_sharepointVorlage.ToLower().Contains(".pdf"))
                    {
                        NewPdfDok(dh.Dok, Path.GetFileName(dh.Dok.dok_sharepointVorlage), beschreibung, dbDok.dokimage_value);
                        return;
                    }
                    else
                    {
                        // The stored bytes are written to a randomly named file in the working
                        // directory, keeping the original extension, because the converters work
                        // on files; they get its full path, as Office resolves a bare name against
                        // its own folder.
                        string src = Path.GetFullPath(Path.GetRandomFileName() + Path.GetExtension(dh.Dok.dok_sharepointVorlage));
                        File.WriteAllBytes(src, dbDok.dokimage_value);
                        MoveDokToPdf(dh.Dok, src, beschreibung);
                        return;
                    }
                }
            }
            BDEMessage.ShowError("Die Datei konnte nicht kopiert werden!");
        }
        /// <summary>
        /// Picks a converter from the executable name Utils.FindExe returns for the file: Word,
        /// Excel or PowerPoint first, then plain text by the template's .txt extension, then
        /// images. A successful conversion stores the produced file's bytes through NewPdfDok. An
        /// unsupported format shows an info message.
        /// </summary>
        private void MoveDokToPdf(dok d, string file, string beschreibung)
        {
            string result;
            var exe = Utils.FindExe(file);
            // The executable name is upper-cased before matching, so letter case does not matter.
            if (exe.ToUpper().Contains("WINWORD"))
            {
                if(Office.WordToPdf(file, out result))
                    NewPdfDok(d, Path.GetFileName(result), beschreibung, File.ReadAllBytes(result));
            }
            else if (exe.ToUpper().Contains("EXCEL"))
            {
                if(Office.ExcelToPdf(file, out result))
                    NewPdfDok(d, Path.GetFileName(result), beschreibung, File.ReadAllBytes(result));
            }
            else if (exe.ToUpper().Contains("POWERPNT"))
            {
                if(Office.PowerPointToPDF(file, out result))
                    NewPdfDok(d, Path.GetFileName(result), beschreibung, File.ReadAllBytes(result));
            }
            else if ((Path.GetExtension(d.dok_sharepointVorlage) ?? "").ToLower() == ".txt")
            {
                if(Office.TextToPDF(file, out result))
                    NewPdfDok(d, Path.GetFileName(result), beschreibung, File.ReadAllBytes(result));
            }
            else if (Utils.IsImage(file))
            {
                if (Office.ImageToPDF(file, out result))
                    NewPdfDok(d, Path.GetFileName(result), beschreibung, File.ReadAllBytes(result));
            }
            else
            {
                BDEMessage.ShowInfo("Das Dateiformat wird nicht unterstützt. Es werden Word, Excel, Power Point, Bilder und Textdateien (.txt) unterstützt.");
            }

        }
        /// <summary>
        /// If the document already links to a pdfdok, only its image bytes are replaced, or added
        /// when the image row is missing. Otherwise a pdfdok row is saved first so that it has an
        /// id. Its image row is then added, the document linked to it, everything saved, and
        /// UpdateEvents.NewPdfDok raised.
        /// </summary>
        private void NewPdfDok(dok d, string filename, string beschreibung, byte[] val)
        {
            if (d.pdfdok_id != null)
            {
                var allgDok = BDEService.DBService.BDE.pdfdokimage.Where(o => o.pdfdok_id == d.pdfdok_id).FirstOrDefault();
                if(allgDok!=null)
                {
                    allgDok.pdfdokimage_value = val;
                    BDEService.DBService.BDE.UpdateObject(allgDok);
                    BDEService.DBService.BDE.SaveChanges();
                }
                else
                {
                    allgDok = new pdfdokimage { pdfdok_id = (int)d.pdfdok_id, pdfdokimage_value=val};
                    BDEService.DBService.BDE.AddTopdfdokimage(allgDok);
                    BDEService.DBService.BDE.SaveChanges();
                }
                return;
            }
            var pdf = new pdfdok { pdfdok_name = filename, pdfdok_beschreibung = beschreibung, pdfdok_datum = DateTime.Today, txt_doktype_id = d.txt_doktype_id };
            BDEService.DBService.BDE.AddTopdfdok(pdf);
            BDEService.DBService.BDE.SaveChanges();
            var pdfImage = new pdfdokimage { pdfdok_id = (int)pdf.pdfdok_id, pdfdokimage_value = val };
            BDEService.DBService.BDE.AddTopdfdokimage(pdfImage);
            // The document's link to the new pdfdok is saved together with the image row in the
            // final SaveChanges.
            d.pdfdok_id = pdf.pdfdok_id;
            BDEService.DBService.BDE.UpdateObject(d);
            BDEService.DBService.BDE.SaveChanges();
            UpdateEvents.NewPdfDok();
        }
        /// <summary>
        /// löscht das Dokument
        /// </summary>
        /// <param name="dh">dok</param>
        /// <returns>Gibt 'true' zurück, wenn das Dokument gelöscht wurde ist, ansonsten 'false'</returns>
        private bool DeleteDokument(DokHolder dh)
        {
            // Returns false at once if the user declines the question.
            if (!BDEMessage.ShowQuestion($"Wollen Sie wirklich das Dokument {dh.DokumentName} löschen?"))
            {
                return false;
            }
            else
            {
                BusyIndicator.SetBusy();
                try
                {
                    // Project and storage ids are taken before the delete, with null ids becoming
                    // 0.
                    var projId = dh.Dok.proj_id ?? 0;
                    var sharepointId = dh.Dok.dok_sharepointId ?? 0;
                    // The delete is saved under dok_lock, the same lock OpenDok checks under. The
                    // row is removed from the list only after the database delete succeeds, and
                    // the SharePoint file is deleted only for a nonzero storage id. On failure the
                    // entity is detached and false is returned.
                    lock (TableLock.dok_lock)
                    {
                        BDEService.DBService.BDE.DeleteObject(dh.Dok);
                        BDEService.DBService.BDE.SaveChanges();
                    }
                    Dokumente.Remove(dh);
                    if(dh.Dok.dok_sharepointId!= null && dh.Dok.dok_sharepointId!=0)
                        Sharepoint.DeleteProjDok(projId, sharepointId);
                    return true;
                }
                catch (Exception ex)
                {
                    BDEMessage.ShowError("Das Dokument konnte nicht gelöscht werden", ex);
                    BDEService.DBService.BDE.Detach(dh.Dok);
                    return false;
                }

            }
        }
        /// <summary>
        /// Handles structure changes; insert is true for an added or changed structure and false
        /// for a removed one. For an insert it recomputes the lock flags of that structure's
        /// documents and either adds the structure at the front of ProjStrukturen or updates its
        /// name.
        /// </summary>
        private void ChangeProjektstrukt(projstrukt item, bool insert)
        {
            if (insert)
            {
                foreach (var dok in Dokumente.Where(o => o.ProjStruktId == item.projstrukt_id))
                {
                    // Worked cases: status Absage, Auftrag or Zahlungseingang makes the bracketed
                    // test false, so ReadOnly becomes true. Geschlossen sets it through the second
                    // clause. Any other status leaves the document editable.
                    dok.ReadOnly = !(item.txt_projstatus_id != BDEService.TableTxt.GetOfferteStatusAbsageId() && item.txt_projstatus_id != BDEService.TableTxt.GetOfferteStatusAuftragId() && item.txt_projstatus_id != BDEService.TableTxt.GetAuftragStatusZahlungseingangId()) || item.txt_projstatus_id == BDEService.TableTxt.GetAuftragStatusGeschlossenId();
                    dok.ReadOnlyZahlung= item.txt_projstatus_id == BDEService.TableTxt.GetAuftragStatusGeschlossenId();
                }
                var strukt = ProjStrukturen.FirstOrDefault(o => o.projstrukt_id == item.projstrukt_id);
                if (strukt == null)
                    ProjStrukturen.Insert(0,item);
                else
                    strukt.projstrukt_name = item.projstrukt_name;

            }
            else
            {
                var strukt = ProjStrukturen.FirstOrDefault(o => o.projstrukt_id == item.projstrukt_id);
                if (strukt != null)
                    ProjStrukturen.Remove(strukt);
            }
        }
        /// <summary>
        /// Creates and saves a record for the current project so that it has an id before any file
        /// is stored. filename becomes the template path, and Utils.GetDokName of its file name
        /// becomes both name and storage path. A type id of 0 is stored as null. The new row is
        /// added at the top of the list.
        /// </summary>
        private DokHolder CreateNewDok(string filename, int? txtDoktypeId, int? projstruktId)
        {
            var item = new dok
            {
                proj_id = _projId,
                projstrukt_id = projstruktId,
                dok_erstelldatum = DateTime.Now,
                dok_name = Utils.GetDokName(Path.GetFileName(filename)),
                txt_doktype_id = txtDoktypeId == 0 ? null : txtDoktypeId,
                dok_sharepointVorlage = filename,
                dok_sharepointPath = Utils.GetDokName(Path.GetFileName(filename))
            };
            var dokument = item;
            var extension = Path.GetExtension(filename);
            // Total and date are read only for an existing file with a lowercase .xls or .xlsx
            // extension whose type is invoice or deposit invoice. A missing date defaults to
            // today.
            if ((File.Exists(filename)) && (extension == ".xls" || extension == ".xlsx") && (BDEService.TableTxt.GetRechnungDokId() == txtDoktypeId || BDEService.TableTxt.GetAkontoDokId() == txtDoktypeId))
            {
                Office.GetExcelValue(filename, "rgtotal", "OrtDatum", out double? value, out DateTime? datum);
                dokument.dok_rechnungsBetrag = value;
                dokument.dok_rechnungsDatum = datum ?? DateTime.Today;
            }
            BDEService.DBService.BDE.AddTodok(dokument);
            BDEService.DBService.BDE.SaveChanges();
            // The template column shows the full filename that was passed in.
            var newDok = new DokHolder { Dok = dokument, DokvorlageName = filename };
            Dokumente.Insert(0, newDok);
            return newDok;
        }
        /// <summary>
        /// Creates a record for the copy with the same project, structure, type, template and
        /// paths, named "Kopie " plus the original name. The file itself is copied afterwards by
        /// HeadMenuAction. On a save error the entity is detached and null is returned.
        /// </summary>
        private DokHolder CopyNewDok(DokHolder dh)
        {
            var dok = new dok
            {
                proj_id = dh.Dok.proj_id,
                projstrukt_id = dh.Dok.projstrukt_id,
                dok_erstelldatum = DateTime.Now,
                dok_name = "Kopie " + dh.DokumentName,
                txt_doktype_id = dh.Dok.txt_doktype_id,
                dok_sharepointVorlage = dh.Dok.dok_sharepointVorlage,
                dok_sharepointPath = dh.Dok.dok_sharepointPath,
                dokvorlage_id = dh.Dok.dokvorlage_id
            };
            try
            {
                BDEService.DBService.BDE.AddTodok(dok);
                BDEService.DBService.BDE.SaveChanges();
                var newDok = new DokHolder { Dok = dok };
                // The copy is inserted at the original's position, which moves the original down
                // by one.
                var i = Dokumente.IndexOf(dh);
                Dokumente.Insert(i, newDok);
                return newDok;
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Das Dokument konnte nicht kopiert werden", ex);
                BDEService.DBService.BDE.Detach(dok);
                return null;
            }
        }
        /// <summary>
        /// Handles document changes announced through UpdateEvents; a null item means the record
        /// with dokId was deleted. Email and image documents are ignored. An unknown id is added if
        /// it belongs to the shown project. A known row has its image, invoice and payment bindings
        /// announced again, or is removed when item is null.
        /// </summary>
        private void ChangeProjektDokument(dok item, int dokId)
        {
            if (item != null && (item.txt_doktype_id == _emailTypeId || item.txt_doktype_id == _imageTypeId))
                return;
            var tmp = Dokumente.FirstOrDefault(o => o.Dok.dok_id == dokId);
            if (tmp == null)
            {
                // Records of other projects are ignored. The template column is blank when the
                // template is not in the snapshot.
                if (item != null && item.proj_id == _projId)
                {
                    var dv = _dokVorlagen.FirstOrDefault(o => o.dokvorlage_id == item.dokvorlage_id);
                    Dokumente.Add(new DokHolder { Dok = item, DokvorlageName=dv==null?"":dv.dokvorlage_name});
                }
            }
            else
            {
                if (item != null)
                {
                    tmp.OnPropertyChanged(() => tmp.SyncImage);
                    tmp.OnPropertyChanged(() => tmp.Rechnungsdatum);
                    tmp.OnPropertyChanged(() => tmp.Rechnungsbetrag);
                    tmp.OnPropertyChanged(() => tmp.Zahlungsbetrag);
                    tmp.OnPropertyChanged(() => tmp.Zahlungsdatum);
                }
                else
                {
                    Dokumente.Remove(tmp);
                }
            }
        }

    }
}
