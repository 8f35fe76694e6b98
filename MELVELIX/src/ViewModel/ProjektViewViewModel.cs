/*
 * Drives the project panel: it turns cached project rows into a tree of project nodes, each
 * holding its Offerte and Auftrag subprojects, and it offers text and reference-number filters, a
 * context menu, drag and drop of subprojects, and Excel and report exports. Update builds the tree
 * once with LoadAllProjekte, and every later rebuild runs through GenerateProjektItems, which
 * refills the shared Projekte collection. The shared project cache TableProj.AllePanelbarProjekte
 * is the source for the tree, and it is patched when a subproject moves. Update events from other
 * views either patch single nodes or insert and remove project nodes. Ribbon buttons appear
 * according to a global ribbon flag and the user's profile rights.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telerik.Windows.Controls;
using GalaSoft.MvvmLight.CommandWpf;
using MELVELIX.Service;
using BDEModel;
using System.Windows;
using System.ServiceModel;
using System.Data.Services.Client;
using System.Windows.Controls;
using MELVELIX.Utilities;
using MELVELIX.View;
using MELVELIX.Reporting;
using System.Windows.Threading;
using System.Windows.Media.Media3D;
using Color = System.Windows.Media.Color;

namespace MELVELIX.ViewModel
{
    /// <summary>
    /// View model behind the project panel and its ribbon group. Projekte stays null until the
    /// first Update call, and the event handlers ignore updates until then.
    /// </summary>
    public class ProjektViewViewModel : BaseViewModel
    {
        /// <summary>
        /// Global ribbon switch that every IsRibbon…Visible getter combines with its own profile
        /// check.
        /// </summary>
        private bool _isRibbonVisible;

        /// <summary>
        /// Rows that the last text or reference filter matched, sorted the way GenerateProjektItems
        /// needs; set to null when the filter is cancelled.
        /// </summary>
        public List<v_projekteInPanelbar> FilteredItems { get; set; }
        /// <summary>
        /// True after a filter has rebuilt the tree, so the next Update call restores the full
        /// list.
        /// </summary>
        private bool _filtered;

        #region ctor
        public ProjektViewViewModel()
		{
            // Both events go to a ChangeProjekte handler; the compiler picks the overload whose
            // parameters match each event's delegate type.
            UpdateEvents.ChangeProjekteEvent += ChangeProjekte;
            UpdateEvents.UpdateProjektViewEvent += ChangeProjekte;
            // Commands for the whole list use CanExportProjekte, which checks that the tree has
            // nodes, and the Sel… commands use CanSelExportProjekte, which checks for selected
            // grid rows. The Umsatzliste command has no condition.
            ExportToExcelRibbonCommand = new RelayCommand(ExportProjekte, CanExportProjekte);
            SelExportToExcelRibbonCommand = new RelayCommand(SelExportProjekte, CanSelExportProjekte);
            ExportProduktivProjektCommand = new RelayCommand(ExportProduktivProjekt, CanExportProjekte);
            SelExportProduktivProjektCommand = new RelayCommand(SelExportProduktivProjekt, CanSelExportProjekte);
            ProjektStundenreportCommand = new RelayCommand(ProjektStundenreport, CanExportProjekte);
            SelProjektStundenreportCommand = new RelayCommand(SelProjektStundenreport, CanSelExportProjekte);
            UmsatzlisteRibbonCommand = new RelayCommand(ExportUmsatzliste);
            ArtikelCalcRibbonCommand = new RelayCommand(ExportArtikelCalc, CanExportProjekte);
            SelArtikelCalcRibbonCommand = new RelayCommand(SelExportArtikelCalc, CanSelExportProjekte);
            // The security name is set before LoadSecurity, which reads it.
            ViewModelSecName = "ProjektViewViewModel";
            LoadSecurity();
        }
        #endregion ctor

        #region public
        public RelayCommand ExportToExcelRibbonCommand { get; set; }
        public RelayCommand SelExportToExcelRibbonCommand { get; set; }
        public RelayCommand ExportProduktivProjektCommand { get; set; }
        public RelayCommand SelExportProduktivProjektCommand { get; set; }
        public RelayCommand ProjektStundenreportCommand { get; set; }
        public RelayCommand SelProjektStundenreportCommand { get; set; }
        public RelayCommand UmsatzlisteRibbonCommand { get; set; }
        public RelayCommand ArtikelCalcRibbonCommand { get; set; }
        public RelayCommand SelArtikelCalcRibbonCommand { get; set; }
		#endregion public

		#region Properties
		/// <summary>
		/// Top-level project nodes, with subprojects in each node's MenuItems. The collection
		/// object is created once and then cleared and refilled in place, so bindings to it stay
		/// valid.
		/// </summary>
		public ObservableCollection<OutlookBarItem> Projekte { get; set; }
		/// <summary>
		/// Grid that shows the projects, assigned from outside; the export methods read its Items
		/// or SelectedItems.
		/// </summary>
		public RadGridView DataGrid { get; set; }
        #endregion Properties

        #region methods
        /// <summary>
        /// The first call creates the collection and loads all projects. After that, a call
        /// rebuilds the tree only when a filter is active, which resets it to the unfiltered list.
        /// </summary>
        public void Update()
        {
            if (Projekte == null)
            {
                Projekte = new ObservableCollection<OutlookBarItem>();
                LoadAllProjekte();
            }
            else if (_filtered)
            {
                CancelFilterAction();
                _filtered = false;
            }
        }

        #region Security
        public bool IsRibbonVisible
        {
            get { return _isRibbonVisible; }
            // Raises change notifications for every dependent visibility property as well, because
            // each of them reads _isRibbonVisible.
            set
            {
                if (_isRibbonVisible != value)
                {
                    _isRibbonVisible = value;
                    OnPropertyChanged(() => IsRibbonVisible);
                    OnPropertyChanged(() => IsRibbonDatenexportVisible);
                    OnPropertyChanged(() => IsRibbonProduktivitätVisible);
                    OnPropertyChanged(() => IsRibbonStundenreportVisible);
                    OnPropertyChanged(() => IsRibbonUmsatzlisteVisible);
                    OnPropertyChanged(() => IsRibbonRegieartikelVisible);
                    OnPropertyChanged(() => IsRibbonLagerartikelVisible);
                }
            }
        }

        public bool IsRibbonDatenexportVisible
        {
            // A button is shown unless the profile holds an entry for this item with the right
            // "none", so a missing entry means visible. For example, an entry
            // "Ribbon_Projekte_Datenexport" with right "write" still shows the button. The other
            // five getters follow the same pattern with their own item names.
            get { return _isRibbonVisible && Utils.ProfileList.Where(o => o.profileaction_itemname == "Ribbon_Projekte_Datenexport" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null; }
        }
        public bool IsRibbonProduktivitätVisible
        {
            get { return _isRibbonVisible && Utils.ProfileList.Where(o => o.profileaction_itemname == "Ribbon_Projekte_Produktivität" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null; }
        }
        public bool IsRibbonStundenreportVisible
        {
            get { return _isRibbonVisible && Utils.ProfileList.Where(o => o.profileaction_itemname == "Ribbon_Projekte_Stundenreport" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null; }
        }
        public bool IsRibbonUmsatzlisteVisible
        {
            get { return _isRibbonVisible && Utils.ProfileList.Where(o => o.profileaction_itemname == "Ribbon_Projekte_Umsatzliste" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null; }
        }
        public bool IsRibbonRegieartikelVisible
        {
            get { return _isRibbonVisible && Utils.ProfileList.Where(o => o.profileaction_itemname == "Ribbon_Projekte_Regieartikel" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null; }
        }
        public bool IsRibbonLagerartikelVisible
        {
            get { return _isRibbonVisible && Utils.ProfileList.Where(o => o.profileaction_itemname == "Ribbon_Projekte_Lagerartikel" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null; }
        }
        /// <summary>
        /// Turning the flag off hides all six ribbon groups in one step through the setter's
        /// notifications.
        /// </summary>
        public override void DisableRibbonCommands()
        {
            IsRibbonVisible = false;
        }
        public override void EnableRibbonCommands()
        {
            IsRibbonVisible = true;
        }
        #endregion Security

        #region Context Menu Handling
        /// <summary>
        /// Returns null, meaning no menu at all, when the model is read-only. Otherwise "Neues
        /// Projekt" is always offered, and "Projekt löschen" only when the menu was opened on a
        /// node.
        /// </summary>
        public IEnumerable GetMenuItems(OutlookBarItem item)
        {
            var liste = new ObservableCollection<ContextMenuItem>();
            if (Sec.IsModelReadOnly)
                return null;
            var menu = new ContextMenuItem
            {
                Text = "Neues Projekt",
                Action = Constants.ContextMenuActions.ProjektView_NewProjekt,
                IconPath = "/MELVELIX;component/images/add.ico"
            };
            liste.Add(menu);
            if (item != null)
            {
                menu = new ContextMenuItem
                {
                    Text = "Projekt löschen",
                    Action = Constants.ContextMenuActions.ProjektView_DeleteProjekt,
                    IconPath = "/MELVELIX;component/images/delete.ico"
                };
                liste.Add(menu);
            }
            return liste;
        }
        /// <summary>
        /// The busy indicator is set before the database work. A new project is announced through
        /// UpdateEvents with insert set to true, which reaches ChangeProjekte and puts the project
        /// at the top of the tree.
        /// </summary>
        public void MenuAction(ContextMenuItem artikelMenu, OutlookBarItem outlookBarItem)
        {
            Utilities.BusyIndicator.SetBusy();
            switch (artikelMenu.Action)
            {
                case Constants.ContextMenuActions.ProjektView_NewProjekt:
                    proj myProj = TableProj.NewProjekt();
                    UpdateEvents.ChangeProjekte(myProj, true);
                    break;
                case Constants.ContextMenuActions.ProjektView_DeleteProjekt:
                    // The node's ProjId is used, so a subproject node passes the id of the project
                    // it belongs to.
                    TableProj.DeleteProjekt(outlookBarItem.ProjId);
                    break;
            }
        }
        #endregion context menu handling

        /// <summary>
        /// Rebuilds the tree from the full cache and drops the stored filter result; the _filtered
        /// flag is reset by the caller (see Update).
        /// </summary>
        public void CancelFilterAction()
        {
            Utilities.BusyIndicator.SetBusy();
            FilteredItems = null;
            LoadAllProjekte();
        }
        /// <summary>
        /// Case-insensitive substring match: the filter and every non-null column are upper-cased
        /// before Contains runs. A row matches if any of the nine text columns contains the filter,
        /// so "bau" finds a row whose proj_name is "Neubau". filterString must not be null. The
        /// result is sorted by project number and then subproject name, so rows of one project sit
        /// next to each other for GenerateProjektItems.
        /// </summary>
        public void DoExecuteFilterAction(string filterString, IEnumerable<v_projekteInPanelbar> itemList)
        {
            Utilities.BusyIndicator.SetBusy();
            var filter = filterString.ToUpper();
            FilteredItems = itemList.Where(o => (o.kundenName != null && o.kundenName.ToUpper().Contains(filter)) ||
                                                (o.proj_bestellnr != null && o.proj_bestellnr.ToUpper().Contains(filter)) ||
                                                (o.proj_kurzbez != null && o.proj_kurzbez.ToUpper().Contains(filter)) ||
                                                (o.proj_name != null && o.proj_name.ToUpper().Contains(filter)) ||
                                                (o.proj_nr != null && o.proj_nr.ToUpper().Contains(filter)) ||
                                                (o.projstrukt_name != null && o.projstrukt_name.ToUpper().Contains(filter)) ||
                                                (o.txt_name != null && o.txt_name.ToUpper().Contains(filter)) ||
                                                (o.txt_objart != null && o.txt_objart.ToUpper().Contains(filter)) ||
                                                (o.txt_objbez != null && o.txt_objbez.ToUpper().Contains(filter))).OrderByDescending(o => o.proj_nr).ThenBy(o => o.projstrukt_name).ToList();
            GenerateProjektItems(FilteredItems);
            _filtered = true;
        }

        /// <summary>
        /// Finds projects that have documents whose dok_ez contains the filter. The query goes to
        /// the data service and is sorted by proj_id, so documents of one project arrive next to
        /// each other.
        /// </summary>
        public void DoExecuteReferenznummerFilter(string filter)
        {
            Utilities.BusyIndicator.SetBusy();
            var docs = Service.DBService.BDE.dok.Where(o => o.dok_ez != null && o.dok_ez.Contains(filter)).OrderBy(o => o.proj_id).ToList();
            // Comparing with the previous proj_id adds each project at most once. For document
            // proj_ids 4, 4, 9, the projects 4 and 9 are each looked up once. Projects missing
            // from the panel cache are skipped.
            int? lastProj = 0;
            var temp = new List<v_projekteInPanelbar>();
            foreach (var item in docs)
            {
                if (lastProj != item.proj_id)
                {
                    var panelbarProj = TableProj.AllePanelbarProjekte.Where(o => o.proj_id == item.proj_id).FirstOrDefault();
                    if (panelbarProj != null)
                        temp.Add(panelbarProj);
                    lastProj = item.proj_id;
                }
            }
            // The cache rows found here are whatever the first row for each project is, then
            // sorted like the text filter result.
            FilteredItems = temp.OrderByDescending(o => o.proj_nr).ThenBy(o => o.projstrukt_name).ToList();
            GenerateProjektItems(FilteredItems);
            _filtered = true;
        }

        /// <summary>
        /// Guards, in order: the user needs a profile entry "CopyMoveTeilprojekte" with write right
        /// (no entry means no action); nothing happens inside one project; only Offerte or Auftrag
        /// nodes may be dragged; the drop target must be a project node.
        /// </summary>
        public void DragAndDropTeilprojekt(OutlookBarItem srcTeilprojekt, OutlookBarItem destProj)
        {
            if (Utils.ProfileList.Where(o => o.profileaction_itemname == "CopyMoveTeilprojekte" && o.profiledetail_right == Constants.ProfileRight.write.ToString()).FirstOrDefault() == null)
                return;
            if (srcTeilprojekt.ProjId == destProj.ProjId)
                return;
            if (srcTeilprojekt.Action != Constants.OutlookBarActions.Proj_Auftrag && srcTeilprojekt.Action != Constants.OutlookBarActions.Proj_Offerte)
                return;
            if (destProj.Action != Constants.OutlookBarActions.Proj_Projekt)
                return;
            // Holding Ctrl copies the subproject; otherwise it is moved. Each case asks for
            // confirmation first.
            if (KeyboardModifiers.IsControlDown)
            {
                // copy
                if (!BDEMessage.ShowQuestion("Wollen Sie wirklich das Teilprojekt '" + srcTeilprojekt.Name + "' zum Projekt '" + destProj.Name + "' kopieren?"))
                    return;
                CopyTeilprojekt(srcTeilprojekt, destProj);
            }
            else
            {
                // move
                if (!BDEMessage.ShowQuestion("Wollen Sie wirklich das Teilprojekt '" + srcTeilprojekt.Name + "' zum Projekt '" + destProj.Name + "' verschieben?"))
                    return;
                MoveTeilprojekt(srcTeilprojekt, destProj);
            }
        }
        /// <summary>
        /// Opens a modal date dialog preset to the current calendar year, 1 January to 31 December,
        /// with the title Lagerartikel.
        /// </summary>
        public void LagerartikelReport(int mandantId)
        {
            Utilities.BusyIndicator.SetBusy();
            var dateWindow = new DateInputWindow(new DateTime(DateTime.Today.Year, 1, 1), new DateTime(DateTime.Today.Year, 12, 31), false)
            {
                Title = "Lagerartikel",
                LabelText = "Bitte geben Sie den Zeitrahmen für die Auswertung Lagerartikel ein:"
            };
            dateWindow.ShowDialog();
            DateTime? von, bis;
            if (dateWindow.GetValues(out von, out bis))
            {
            }
            dateWindow.Close();
        }
        #endregion methods
        #region private
        /// <summary>
        /// Moves a subproject to another project in the database and in the tree. The subproject's
        /// projstrukt row and the rows derived from it (projstrukt_idfrom) get the new proj_id, and
        /// so do their documents.
        /// </summary>
        private void MoveTeilprojekt(OutlookBarItem srcTeilprojekt, OutlookBarItem destProj)
        {
            Utilities.BusyIndicator.SetBusy();
            // move teilprojekt to new proj id
            var projList = MELVELIX.Service.DBService.BDE.projstrukt.Where(o => o.projstrukt_id == srcTeilprojekt.Id || o.projstrukt_idfrom == srcTeilprojekt.Id).ToList();
            foreach (var item in projList)
            {
                item.proj_id = destProj.ProjId;
                MELVELIX.Service.DBService.BDE.UpdateObject(item);
                var docList = MELVELIX.Service.DBService.BDE.dok.Where(o => o.projstrukt_id == item.projstrukt_id).ToList();
                docList.ForEach(d => { d.proj_id = destProj.ProjId; MELVELIX.Service.DBService.BDE.UpdateObject(d); });
                docList = MELVELIX.Service.DBService.BDE.dok.Where(o => o.projstrukt_id == item.projstrukt_id).ToList();
                docList.ForEach(d => { d.proj_id = destProj.ProjId; MELVELIX.Service.DBService.BDE.UpdateObject(d); });
                // For each derived row, the structures the cache lists as derived from it are
                // updated as well; their documents are not reassigned here.
                if (srcTeilprojekt.Id != item.projstrukt_id)
                {
                    foreach (var projektItem in TableProj.AllePanelbarProjekte.Where(o => o.projstrukt_idfrom == item.projstrukt_id))
                    {
                        var teilprojekt = MELVELIX.Service.DBService.BDE.projstrukt.Where(o => o.projstrukt_id == projektItem.projstrukt_id).FirstOrDefault();
                        if (teilprojekt != null)
                        {
                            teilprojekt.proj_id = destProj.ProjId;
                            MELVELIX.Service.DBService.BDE.UpdateObject(teilprojekt);
                        }
                    }
                }
            }
            // All queued updates are sent in one SaveChanges call before the tree is changed.
            Service.DBService.BDE.SaveChanges();
            // outlook bar drag and drop control
            var searchItem = FindParent(srcTeilprojekt, destProj.ProjId);
            // Insert runs before Remove because Remove goes through srcTeilprojekt.Parent, which
            // must still point to the old project. Parent is reassigned only afterwards. If no
            // target is found, the node is only removed from its old place.
            searchItem?.MenuItems.Insert(0, srcTeilprojekt);
            srcTeilprojekt.Parent.MenuItems.Remove(srcTeilprojekt);
            srcTeilprojekt.ProjId = destProj.ProjId;
            srcTeilprojekt.Parent = searchItem;
            if (searchItem != null) searchItem.IsExpanded = true;
            // remove from alle projekte panelbar
            foreach (var item in TableProj.AllePanelbarProjekte.Where(o => o.projstrukt_id == srcTeilprojekt.Id).ToList())
            {
                TableProj.AllePanelbarProjekte.Remove(item);
            }
            // add to alle projekte panelbar
            var firstRow = true;
            foreach (var item in MELVELIX.Service.DBService.BDE.v_projekteInPanelbar.Where(o => o.projstrukt_id == srcTeilprojekt.Id).ToList())
            {
                TableProj.AllePanelbarProjekte.Add(item);
                // The node keeps the first fresh row, or the row belonging to the current user if
                // there is one, which matches the choice made in GenerateProjektItems.
                if (firstRow || item.user_id == Utils.UserId)
                    srcTeilprojekt.VProj = item;
                firstRow = false;
            }
        }

        /// <summary>
        /// Creates a new Offerte or Auftrag under the target project, named "Kopie " plus the
        /// source name and given the active status for its type. The main window view model then
        /// copies the content into it and refreshes the target project's node, subprojects and
        /// colouring. Any other node type does nothing.
        /// </summary>
        private void CopyTeilprojekt(OutlookBarItem srcTeilprojekt, OutlookBarItem destProj)
        {
            Utilities.BusyIndicator.SetBusy();
            OutlookBarItem proj;
            switch (srcTeilprojekt.Action)
            {
                case Constants.OutlookBarActions.Proj_Offerte:
                    proj = Utils.mainWindowViewModel.NeueOfferte(destProj, "Kopie " + srcTeilprojekt.Name, Constants.OutlookBarActions.Proj_Offerte, TableTxt.GetOfferteStatusAktivId());
                    break;
                case Constants.OutlookBarActions.Proj_Auftrag:
                    proj = Utils.mainWindowViewModel.NeueOfferte(destProj, "Kopie " + srcTeilprojekt.Name, Constants.OutlookBarActions.Proj_Auftrag, TableTxt.GetAuftragStatusAktivId());
                    break;
                default:
                    return;
            }
            Utils.mainWindowViewModel.CopyTeilprojekt(srcTeilprojekt.Id.Value, proj.Id.GetValueOrDefault(), srcTeilprojekt.Name, "Gesamtkosten Kopie " + srcTeilprojekt.Name);
            Utils.mainWindowViewModel.UpdateProjekt(destProj.ProjId, true, true);
            Utils.mainWindowViewModel.LoadAlleTeilprojekte(destProj);
            Utils.mainWindowViewModel.SetClosedToViolet(destProj);
        }

        /// <summary>
        /// Climbs to the root of the dragged node, whose Data is expected to be the
        /// MainWindowViewModel. Returns the project node with the given id from that model's
        /// ProjektOutlookItems, or null if the root carries a different object or no such project
        /// exists.
        /// </summary>
        private OutlookBarItem FindParent(OutlookBarItem dest, int projektId)
        {
            while (dest.Parent != null)
            {
                dest = dest.Parent;
            }
            var ownerViewModel = dest.Data as MainWindowViewModel;
            var result = ownerViewModel?.ProjektOutlookItems.Where(o => o.ProjId == projektId && o.Action == Constants.OutlookBarActions.Proj_Projekt).FirstOrDefault();
            return result;
        }
        /// <summary>
        /// Asks for a period that starts on 1 January of the current year with no preset end. The
        /// export runs only when GetValues reports true, and it covers all rows the grid currently
        /// holds, each cast to OutlookBarItem.
        /// </summary>
        private void ExportProduktivProjekt()
        {
            Utilities.BusyIndicator.SetBusy();
            var dateWindow = new DateInputWindow(new DateTime(DateTime.Today.Year, 1, 1), null, true)
            {
                Title = "Produktivität",
                LabelText = "Bitte geben Sie den Zeitrahmen für die Produktivität ein:"
            };
            dateWindow.ShowDialog();
            DateTime? start, end;
            if (dateWindow.GetValues(out start, out end))
            {
                Utilities.BusyIndicator.SetBusy();
                var sourceList = new ObservableCollection<OutlookBarItem>();
                foreach (OutlookBarItem item in DataGrid.Items)
                {
                    sourceList.Add(item);
                }
                Utilities.Office.ExportProjektProduktivitätToExcel(sourceList, start, end);
            }
            dateWindow.Close();
        }
        /// <summary>
        /// Same as ExportProduktivProjekt but limited to the selected rows. Nothing is exported
        /// when the selection is empty, yet the date dialog is still shown first.
        /// </summary>
        private void SelExportProduktivProjekt()
        {
            Utilities.BusyIndicator.SetBusy();
            var dateWindow = new DateInputWindow(new DateTime(DateTime.Today.Year, 1, 1), null, true)
            {
                Title = "Produktivität",
                LabelText = "Bitte geben Sie den Zeitrahmen für die Produktivität ein:"
            };
            dateWindow.ShowDialog();
            DateTime? start, end;
            if (dateWindow.GetValues(out start, out end))
            {
                Utilities.BusyIndicator.SetBusy();
                if (DataGrid != null && DataGrid.SelectedItems != null && DataGrid.SelectedItems.Any())
                {
                    var sourceList = new ObservableCollection<OutlookBarItem>();
                    foreach (OutlookBarItem item in DataGrid.SelectedItems)
                    {
                        sourceList.Add(item);
                    }
                    Utilities.Office.ExportProjektProduktivitätToExcel(sourceList, start, end);
                }
            }
            dateWindow.Close();
        }

        /// <summary>
        /// Asks for a period from the first of the current month to today and needs both dates. It
        /// loads the selected rows into ProjektstundenDataSource and shows the hours report in a
        /// modal window.
        /// </summary>
        private void SelProjektStundenreport()
        {
            Utilities.BusyIndicator.SetBusy();
            var dateWindow = new DateInputWindow(new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1), DateTime.Today, false);
            dateWindow.ShowDialog();
            DateTime? start, end;
            if (dateWindow.GetValues(out start, out end) && start.HasValue && end.HasValue)
            {
                Utilities.BusyIndicator.SetBusy();
                if (DataGrid != null && DataGrid.SelectedItems != null && DataGrid.SelectedItems.Any())
                {
                    var sourceList = new ObservableCollection<OutlookBarItem>();
                    foreach (OutlookBarItem item in DataGrid.SelectedItems)
                    {
                        sourceList.Add(item);
                    }
                    ProjektstundenDataSource.LoadReport(sourceList, start.Value, end.Value);
                    var window = new ReportWindow();
                    Utilities.Print.RepViewer = window.RepViewer;
                    var report = new ProjektstundenReport();
                    window.SetReportDocument(report);
                    // The shared Utils send fields are set for this report (project id 0, no Ez,
                    // file name Projektstunden, no report file name) before the modal window
                    // opens.
                    Utils.SendProjId = 0;
                    Utils.SendEz = false;
                    Utils.SendDateiName = "Projektstunden";
                    Utils.ReportFileName = null;
                    Utils.SendReport = report;
                    window.ShowDialog();
                }
            }
            dateWindow.Close();
        }
        /// <summary>
        /// Same flow as SelProjektStundenreport but over all rows in the grid instead of the
        /// selection.
        /// </summary>
        private void ProjektStundenreport()
        {
            Utilities.BusyIndicator.SetBusy();
            var dateWindow = new DateInputWindow(new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1), DateTime.Today, false);
            dateWindow.ShowDialog();
            DateTime? start, end;
            if (dateWindow.GetValues(out start, out end) && start.HasValue && end.HasValue)
            {
                Utilities.BusyIndicator.SetBusy();
                var sourceList = new ObservableCollection<OutlookBarItem>();
                foreach (OutlookBarItem item in DataGrid.Items)
                {
                    sourceList.Add(item);
                }
                ProjektstundenDataSource.LoadReport(sourceList, start.Value, end.Value);
                var window = new ReportWindow();
                Utilities.Print.RepViewer = window.RepViewer;
                var report = new ProjektstundenReport();
                window.SetReportDocument(report);
                Utils.SendProjId = 0;
                Utils.SendEz = false;
                Utils.SendDateiName = "Projektstunden";
                Utils.ReportFileName = null;
                Utils.SendReport = report;
                window.ShowDialog();
            }
            dateWindow.Close();
        }

        /// <summary>
        /// Checks the tree (Projekte), not the grid, so the commands stay enabled while the tree
        /// has any node.
        /// </summary>
        private bool CanExportProjekte()
        {
            return Projekte != null && Projekte.Any();
        }
        /// <summary>
        /// Copies every grid row into a new collection and exports it to Excel.
        /// </summary>
        private void ExportProjekte()
        {
            Utilities.BusyIndicator.SetBusy();
            var sourceList = new ObservableCollection<OutlookBarItem>();
            foreach (OutlookBarItem item in DataGrid.Items)
            {
                sourceList.Add(item);
            }
            Utilities.Office.ExportProjekteToExcel(sourceList);
        }
        /// <summary>
        /// Not tied to the grid: the export collects its own data.
        /// </summary>
        private void ExportUmsatzliste()
        {
            Utilities.BusyIndicator.SetBusy();
            Utilities.Office.ExportUmsatzlisteToExcel();
        }
        /// <summary>
        /// Excel article calculation for all rows in the grid.
        /// </summary>
        private void ExportArtikelCalc()
        {
            Utilities.BusyIndicator.SetBusy();
            var sourceList = new ObservableCollection<OutlookBarItem>();
            foreach (OutlookBarItem item in DataGrid.Items)
            {
                sourceList.Add(item);
            }
            Utilities.Office.ExportArtikelCalcToExcel(sourceList);
        }
        /// <summary>
        /// True only when the grid is set and at least one row is selected; used by all Sel…
        /// commands.
        /// </summary>
        private bool CanSelExportProjekte() { return DataGrid != null && DataGrid.SelectedItems != null && DataGrid.SelectedItems.Any(); }
        /// <summary>
        /// Rechecks the selection because the command may run without CanExecute being asked again.
        /// </summary>
        private void SelExportProjekte()
        {
            Utilities.BusyIndicator.SetBusy();
            if (DataGrid != null && DataGrid.SelectedItems != null && DataGrid.SelectedItems.Any())
            {
                var sourceList = new ObservableCollection<OutlookBarItem>();
                foreach (OutlookBarItem item in DataGrid.SelectedItems)
                {
                    sourceList.Add(item);
                }
                Utilities.Office.ExportProjekteToExcel(sourceList);
            }
        }
        /// <summary>
        /// Article calculation export for the selected rows only, with the same selection recheck.
        /// </summary>
        private void SelExportArtikelCalc()
        {
            Utilities.BusyIndicator.SetBusy();
            if (DataGrid != null && DataGrid.SelectedItems != null && DataGrid.SelectedItems.Any())
            {
                var sourceList = new ObservableCollection<OutlookBarItem>();
                foreach (OutlookBarItem item in DataGrid.SelectedItems)
                {
                    sourceList.Add(item);
                }
                Utilities.Office.ExportArtikelCalcToExcel(sourceList);
            }
        }

        /// <summary>
        /// Shows rows of projects that are not marked proj_onlyPl, and for marked projects only the
        /// rows where the current user is the project leader. Sorting by proj_nr keeps each
        /// project's rows together, which GenerateProjektItems needs.
        /// </summary>
        private void LoadAllProjekte()
        {
            GenerateProjektItems(TableProj.AllePanelbarProjekte.Where(o => !o.proj_onlyPl || (o.kat_id_intern_sys == "projleiter" && o.user_id == Utils.UserId)).ToList().OrderByDescending(o => o.proj_nr).ThenBy(o => o.projstrukt_name).ToList());
        }
        /// <summary>
        /// Walks sorted rows and starts a new project node whenever proj_id changes. Rows with
        /// projstrukt_id 0 only create the project node. Repeated rows of one subproject (one per
        /// user) produce a single child, whose VProj is switched to the current user's row. For
        /// example, rows (proj 5, strukt 10, user 3) and (5, 10, user 7) with UserId 7 give one
        /// child whose VProj is the second row. Nodes are collected first and added to Projekte in
        /// one AddRange.
        /// </summary>
        private void GenerateProjektItems(IEnumerable<v_projekteInPanelbar> pList)
        {
            var lastProj = 0;
            var lastProjStruct = 0;
            OutlookBarItem itemProj = null;
            OutlookBarItem itemProjStruct = null;
            Projekte.Clear();
            var insertList = new List<OutlookBarItem>();
            foreach (var item in pList)
            {
                if (lastProj != item.proj_id)
                {
                    // The customer part " / name" is added only when a customer name exists, for
                    // example "1234, Neubau / Kunde".
                    string kdName = string.IsNullOrEmpty(item.kundenName) ? "" : " / " + item.kundenName;
                    itemProj = new OutlookBarItem
                    {
                        Id = null,
                        ProjId = item.proj_id,
                        Name = item.proj_nr + ", " + item.proj_name + kdName,
                        Action = Constants.OutlookBarActions.Proj_Projekt,
                        Parent = null,
                        VProj = item
                    };
                    insertList.Add(itemProj);
                    lastProj = item.proj_id;
                    // Reset so that a repeated subproject row from the previous project cannot
                    // update a node of this one.
                    itemProjStruct = null;
                }
                if (item.projstrukt_id != 0)
                {
                    if (lastProjStruct != item.projstrukt_id)
                    {
                        itemProjStruct = new OutlookBarItem
                        {
                            Id = item.projstrukt_id,
                            ProjId = item.proj_id,
                            Name = item.projstrukt_name,
                            Action = item.teilprojekt_type == "offertstatus" ? Constants.OutlookBarActions.Proj_Offerte : Constants.OutlookBarActions.Proj_Auftrag,
                            Parent = itemProj,
                            Marked = item.projstrukt_vorlage.GetValueOrDefault(),
                            Icon = Utils.GetProjektIcon(item.txt_teilprojstatus_id.GetValueOrDefault(), item.projstrukt_idfrom, item.projstrukt_keineStundenerfassung.GetValueOrDefault()),
                            VProj = item
                        };
                        if (itemProj != null) itemProj.MenuItems.Add(itemProjStruct);
                    }
                    else
                    {
                        if (itemProjStruct != null && item.user_id == Utils.UserId)
                        {
                            itemProjStruct.VProj = item;
                        }
                    }
                    lastProjStruct = item.projstrukt_id;
                }
            }
            Projekte.AddRange(insertList);
        }

        /// <summary>
        /// With insert set to true, an existing node only gets its name rebuilt from the new number
        /// and name. A project that is not shown yet is inserted at the top, but only if the cache
        /// already holds it. With insert set to false, the node is removed.
        /// </summary>
        private void ChangeProjekte(proj item, bool insert)
        {
            // called from Edit wizzards and new projekt, no change, if projekte is null
            if (Projekte == null)
                return;
            var projItem = Projekte.Where(o => o.ProjId == item.proj_id).FirstOrDefault();
            if (insert)
            {
                if (projItem != null)
                {
                    // insert projects name after change
                    var names = projItem.Name.Split('/');
                    if (names.Length == 2)
                    {
                        projItem.Name = item.proj_nr + ", " + item.proj_name + " / " + names[1];
                    }
                    else
                    {
                        projItem.Name = item.proj_nr + ", " + item.proj_name;
                    }
                }
                else
                {
                    // insert project at position 0
                    var pr = TableProj.AllePanelbarProjekte.Where(o => o.proj_id == item.proj_id).FirstOrDefault();
                    if (pr != null)
                    {
                        string kdName = string.IsNullOrEmpty(pr.kundenName) ? "" : " / " + pr.kundenName;
                        Projekte.Insert(0, new OutlookBarItem
                        {
                            Id = null,
                            ProjId = pr.proj_id,
                            Name = pr.proj_nr + ", " + pr.proj_name + kdName,
                            Action = Constants.OutlookBarActions.Proj_Projekt,
                            Parent = null,
                            VProj = pr
                        });
                    }
                }
            }
            else
            {
                // remove project
                if (projItem != null)
                {
                    Projekte.Remove(projItem);
                }
            }
        }
        /// <summary>
        /// Copies the edited project fields into the VProj row cached on the matching top-level
        /// node. The node's display name and its subprojects stay unchanged, and projects that are
        /// not shown are ignored.
        /// </summary>
        private void ChangeProjekte(proj item)
        {
            // called from mainwindow update
            if (Projekte == null)
                return;
            var projItem = Projekte.Where(o => o.ProjId == item.proj_id).FirstOrDefault();
            if (projItem != null)
            {
                projItem.VProj.proj_bestelldatum = item.proj_bestelldatum;
                projItem.VProj.proj_bestellnr = item.proj_bestellnr;
                projItem.VProj.proj_bestellwahrscheinlichkeit = item.proj_bestellwahrscheinlichkeit;
                projItem.VProj.proj_endrgdatum = item.proj_endrgdatum;
                projItem.VProj.proj_erstelldatum = item.proj_erstelldatum;
                projItem.VProj.proj_inbetriebnahme = item.proj_inbetriebnahme;
                projItem.VProj.proj_kalkdatum = item.proj_kalkdatum;
                projItem.VProj.proj_stundensatzRegie = item.proj_stundensatzRegie;
                projItem.VProj.proj_onlyPl = item.proj_onlyPl;
                projItem.VProj.txt_objart_id = item.txt_objart_id;
                projItem.VProj.mandant_id = item.mandant_id;
                projItem.VProj.proj_erstelldatum = item.proj_erstelldatum;
                projItem.VProj.txt_projstatus_id = item.txt_projstatus_id;
                projItem.VProj.proj_updatedatum = item.proj_updatedatum;
                projItem.VProj.txt_id_währung = item.txt_id_währung;
                projItem.VProj.proj_fristrg = item.proj_fristrg;
                projItem.VProj.proj_fristskonto = item.proj_fristskonto;
                projItem.VProj.proj_skonto = item.proj_skonto;
            }
        }
        #endregion private

    }
}
