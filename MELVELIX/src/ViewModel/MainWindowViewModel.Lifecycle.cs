/*
 * Builds the main window view model: the constructor creates the child view models and ribbon
 * RelayCommands, subscribes to UpdateEvents and child events, applies profile rights and config
 * flags, and starts polling timers for some users. The bound properties track the current frame,
 * the selected project-data tab, the RTF editing target and the current project, which sets
 * read-only state on the project tabs. Context menus are built from database queries: some once
 * and cached, the Standort menu on every read. Shared flags are published through Utils.
 * ClosingApplication runs the shutdown steps and returns true when closing must be cancelled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BDEModel;
using MELVELIX.Model;
using MELVELIX.Service;
using GalaSoft.MvvmLight.Command;
using System.Data;
using System.Collections.ObjectModel;
using Telerik.Windows.Controls;
using System.Windows;
using MELVELIX.Utilities;
using MELVELIX.View;
using Telerik.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Threading;
using Color = System.Windows.Media.Color;
using String = System.String;
using Screen = System.Windows.Forms.Screen;
using System.Windows.Media.Animation;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.GanttView;
using System.Windows.Threading;

namespace MELVELIX.ViewModel
{
    public partial class MainWindowViewModel : BaseViewModel
    {
        
        public MainWindowViewModel()
        {
            BusyIndicator.SetBusy();
            SetOutlookVisibiliy();
            RecyclingContext = new RecyclingViewModel();
            ArtikelContext = new ArtikelViewModel();

            // Runs before the constructors below that are passed AdministrationMainOutlookItem,
            // AdressenOutlookItems and ProjektOutlookItems, so those values are read after this
            // call.
            GenerateOutlookItems(); 
            GenerateProjektStartItems();
            
            ProjektOfferteContext = new ProjektOfferteViewModel();
            ProjektViewContext = new ProjektViewViewModel();
            TicketübersichtContext = new TicketübersichtViewModel();
            // Lets the ticket overview switch the main window to a project through this class's
            // GoToProject handler.
            TicketübersichtContext.GoToProject += GoToProject;
            ProjektMitarbeiterContext = new ProjektMitarbeiterViewModel();
            PersonalContext = new PersonalViewModel(AdministrationMainOutlookItem);
            StundenverwaltungContext = new StundenverwaltungViewModel();
            SollstundenContext = new SollstundenViewModel();
            KreditorCheckContext = new KreditorCheckViewModel();
            FerienplanungContext = new FerienplanungViewModel();
            StandortContext = new StandortViewModel();
            FahrzeugContext = new FahrzeugViewModel();
            AdressenContext = new AdressenViewModel(AdressenOutlookItems);
            // The address view can start a new project or jump to an existing one; both requests
            // are handled here.
            AdressenContext.CreateNewProject += NewProjekt;
            AdressenContext.GoToProject += GoToProject;
            StundenerfassungMonatContext = new StundenerfassungMonatViewModel();
            StundenerfassungProjektContext = new StundenerfassungProjektViewModel();
            LohngruppeContext = new LohngruppeViewModel();
            TextContext = new TextViewModel();
            MehrwertsteuerContext = new MehrwertsteuerViewModel();
            OfferteTemplateContext = new OfferteTemplateViewModel();
            RabattContext = new RabattViewModel();
            VersandContext = new VersandViewModel();
            UserContext = new UserViewModel();
            ProfileContext = new ProfileViewModel();
            BuchhaltungContext = new BuchhaltungViewModel();

            KursContext = new RecKursViewModel();
            RecMargeContext = new RecMargeViewModel();
            // Takes the RecyclingContext created at the top of the constructor, so that assignment
            // must stay before this line.
            RecAbfallartenContext = new RecAbfallartenViewModel(RecyclingContext);
            RecGebindeContext = new RecGebindeViewModel();
            RecBereitstellungenContext = new RecBereitstellungenViewModel();
           
            MandantContext = new MandantViewModel();
            // Reads PersonalContext.Personen, so PersonalContext must already be built above.
            AnlassContext = new AnlassViewModel(PersonalContext.Personen);
            AllgemeineDokumenteContext = new AllgemeineDokumenteViewModel();
            ZolldeklarationContext = new ZolldeklarationViewModel();

            // -1 means no project-data tab is selected yet. Each tab context below is checked in
            // order, and the first visible one claims its fixed index. Example: if the
            // ProjektDaten and Dokument tabs are hidden but Kreditoren is visible, the index
            // becomes 2, and every later check fails because the index is no longer -1. If no tab
            // is visible, it stays -1.
            SelectedProjektDatenTabIndex = -1;
            ProjektDatenContext = new ProjektDatenTabViewModel(ProjektOutlookItems);
            if (ProjektDatenContext.IsTabVisible && SelectedProjektDatenTabIndex == -1) SelectedProjektDatenTabIndex = 0;
            // Unlike the other tab view models, the document tab gets a reference to this main
            // view model.
            DokumentContext = new DokumentTabViewModel(this);
            if (DokumentContext.IsTabVisible && SelectedProjektDatenTabIndex == -1) SelectedProjektDatenTabIndex = 1;
            KreditorenContext = new KreditorenTabViewModel();
            if (KreditorenContext.IsTabVisible && SelectedProjektDatenTabIndex == -1) SelectedProjektDatenTabIndex = 2;
            StundenfreigabeContext = new StundenfreigabeTabViewModel();
            if (StundenfreigabeContext.IsTabVisible && SelectedProjektDatenTabIndex == -1) SelectedProjektDatenTabIndex = 3;
            LagermaterialContext = new LagermaterialTabViewModel();
            if (LagermaterialContext.IsTabVisible && SelectedProjektDatenTabIndex == -1) SelectedProjektDatenTabIndex = 4;
            MobilienContext = new MobilienTabViewModel();
            if (MobilienContext.IsTabVisible && SelectedProjektDatenTabIndex == -1) SelectedProjektDatenTabIndex = 5;
            CockpitContext = new CockpitTabViewModel();
            if (CockpitContext.IsTabVisible && SelectedProjektDatenTabIndex == -1) SelectedProjektDatenTabIndex = 6;
            TicketContext = new TicketTabViewModel();
            if (TicketContext.IsTabVisible && SelectedProjektDatenTabIndex == -1) SelectedProjektDatenTabIndex = 7;
            AbzugContext = new AbzugTabViewModel();
            if (AbzugContext.IsTabVisible && SelectedProjektDatenTabIndex == -1) SelectedProjektDatenTabIndex = 8;
            EmailContext = new EmailTabViewModel();
            if (EmailContext.IsTabVisible && SelectedProjektDatenTabIndex == -1) SelectedProjektDatenTabIndex = 9;
            BilderContext = new BilderTabViewModel();
            if (BilderContext.IsTabVisible && SelectedProjektDatenTabIndex == -1) SelectedProjektDatenTabIndex = 10;

            // True when no profile entry sets the right "none" for OpenSharepointProjekt. A
            // missing entry therefore counts as allowed, and only an explicit "none" blocks it.
            _openSharepointProj = Utils.ProfileList.Where(o => o.profileaction_itemname == "OpenSharepointProjekt" && o.profiledetail_right == "none").FirstOrDefault()==null;


            _tabSperrDate = Utils.GetSperrDate();

            // Same pattern: the per-person Stundencheck data is loaded only if the profile does
            // not deny "stundencheck". ToDictionary needs each per_id to occur once in
            // v_stundencheckAlle; a duplicate throws ArgumentException and ends construction.
            var Stundencheck= Utils.ProfileList.Where(o => o.profileaction_itemname == "stundencheck" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault();
            if (Stundencheck == null)
                Utils.StundenCheckDic = DBService.BDE.v_stundencheckAlle.ToDictionary(o => o.per_id);
            CancelProjektFilter = new RelayCommand(CancelProjektFilterAction);
            AdditiveProjektFilter = new RelayCommand(AdditiveProjektFilterAction);
            ExclusiveProjektFilter = new RelayCommand(ExclusiveProjektFilterAction);
            FuzzyProjektFilter = new RelayCommand(FuzzyProjektFilterAction);
            ReductiveProjektFilter = new RelayCommand(ReductiveProjektFilterAction);
            ExecuteTeilprojektFilter = new RelayCommand(ExecuteTeilprojektFilterAction);
            RemoveProjects = new RelayCommand(RemoveProjectsAction);
            ReferenznummerExecute = new RelayCommand(ExecuteFilterReferenznummer);
            // Cancelling the reference-number filter uses the same action as the general
            // project-filter cancel.
            ReferenznummerCancel = new RelayCommand(CancelProjektFilterAction);
            ReloadProjekte = new RelayCommand(ReloadProjekteExecute);
            OpenTermine = new RelayCommand(OpenTermineExecute);
            FindLagerArtikelCommand = new RelayCommand(FindLagerArtikelExecute);
            FindArtikelCommand = new RelayCommand(FindArtikelExecute);
            ExportOffeneRechnungenCommand = new RelayCommand(ExportOffeneRechnungenExecute);
            ExportZeitdifferenzenCommand = new RelayCommand(ExportZeitdifferenzenExecute);
            ExportBetriebsdatenAuswertungCommand = new RelayCommand(ExportBetriebsdatenAuswertungExecute);
            ExportBereichstundenCommand = new RelayCommand(ExportBereichstundenExecute);
            MandantenauswertungCommand = new RelayCommand(MandantenauswertungExecute);
            SharePointDbConverterCommand = new RelayCommand(SharePointDbConverterExecute);
            
            ShowVersionCommand = new RelayCommand(ShowVersionsinfo);
            StartTeamviewerCommand =new RelayCommand(StartTeamviewer);
            StartAnleitungCommand = new RelayCommand(StartBedienungsanleitung);
            ImportBookRibbonCommand=new RelayCommand(ExecuteImportBook);
            ExportOffeneAufwaendeCommand=new RelayCommand(ExportOffeneAufwaendeExecute);
            EzPrinterKonfCommand=new RelayCommand(EzPrinterKonfExecute);

            /*deBITOR*/
            ImportArtikelCommand=new RelayCommand(ImportArtikel);
            OpenTreeCommand=new RelayCommand(OpenTreeExecute);
            CloseTreeCommand=new RelayCommand(CloseTree);
            ReadMercurioCommand=new RelayCommand(ReadMercurio);
            ReadZodiakCommand=new RelayCommand(ReadZodiak);
            DebitorenUpdateRibbonCommand=new RelayCommand(UpdateDebitorenExecute);

            FerienplanungCommand=new RelayCommand(FerienplanungExecute);
            LehrlingeCommand = new RelayCommand(LehrlingeExecute);
            DispositionCommand = new RelayCommand(DispositionExecute);
            WochenplanungCommand = new RelayCommand(WochenplanungExecute);

            // Handlers for changes raised elsewhere through UpdateEvents, so projects, tree nodes,
            // hours and appointments shown here stay current.
            UpdateEvents.ChangeProjekteEvent += ChangeProjekte;
            UpdateEvents.ChangeKundenNameEvent += ChangeKundenName;
            UpdateEvents.ChangeProjektStruktEvent += ChangeProjektStruk;
            UpdateEvents.ChangeProjektStruktStatusEvent += ChangeProjekjtstruktStatus;
            UpdateEvents.ChangeProjektAdressenEvent += ChangeProjektAdresse;
            UpdateEvents.ChangeProjektStruktNameEvent += ChangeProjektStruktName;
            UpdateEvents.CreateTempTeilprojektEvent += CreateTempTeilprojekt;
            UpdateEvents.InsertStdEvent += InsertStd;
            UpdateEvents.ChangeStdFreigabeEvent += ChangeStdFreigabe;
            UpdateEvents.ChangeStdEvent += UpdateEvents_ChangeStdEvent;
            UpdateEvents.UpdateGuiTeilprojektStatusEvent += UpdateGuiTeilprojektStatus;
            UpdateEvents.TerminNewEvent += TerminNew;
            UpdateEvents.TerminDeletedEvent += TerminDeleted;
            UpdateEvents.UpdateProjektstruktTreeNameEvent += UpdateProjstruktTreeName;
            
            CryptPasswordCommand=new RelayCommand(CryptPasswordExecute);


            #region Ferienplanung
            // Only users with write right on Admin_Ferienplanung get the holiday-planning check.
            // It runs once now, then every 300000 ms (5 minutes) on a Windows Forms timer.
            if (Utils.ProfileList.Count(o=>o.profileaction_itemname== "Admin_Ferienplanung"&&o.profiledetail_right== Constants.ProfileRight.write.ToString())>0)
            {
                CheckFerienplanung(null, null);

                var timer = new System.Windows.Forms.Timer();
                timer.Interval = 300000;
                timer.Tick += CheckFerienplanung;
                timer.Start();

                // Removes hour entries still at Teilfreigabe2 whose date is before today.
                // SaveChanges runs only when at least one entry was deleted, so an empty list
                // causes no database write.
                var deleteStdList=DBService.BDE.std.Where(s=>s.std_absenzfreigabe==(int)AbsenzfreigabeEnum.Teilfreigabe2&&s.std_datum<DateTime.Now.Date).ToList();
                foreach (var std in deleteStdList)
                {
                    DBService.BDE.DeleteObject(std);
                }
                if(deleteStdList.Count>0)
                    DBService.BDE.SaveChanges();
            }

            #endregion

            #region Prirero

            // Import polling runs only when TableTxt.Prirero is set.
            if (TableTxt.Prirero)
            {
                // With Prirero set, the PowerSuite import is checked once now and then every 30000
                // ms (30 seconds). The Kodiak import below is checked once now and then every
                // 900000 ms (15 minutes).
                CheckPowerSuiteImport(null, null);
                var powerSuiteTimer = new System.Windows.Forms.Timer();
                powerSuiteTimer.Interval = 30000;
                powerSuiteTimer.Tick += CheckPowerSuiteImport;
                powerSuiteTimer.Start();


                CheckKodiakImport(null, null);
                var kodiakImportTimer=new System.Windows.Forms.Timer();
                kodiakImportTimer.Interval = 900000;
                kodiakImportTimer.Tick += CheckKodiakImport;
                kodiakImportTimer.Start();
            }

            #endregion

            // Published only after the steps above, so the initial checks called earlier in the
            // constructor run before Utils.mainWindowViewModel refers to this instance.
            Utils.mainWindowViewModel = this;

            // This flag only ever becomes true here when the config text's txt_name is "true". Any
            // other value leaves Utils.attachProjectWindow as it was.
            var textWin = TableTxt.GetTxt( "config", "attach_projwindow");
            if (textWin.txt_name == "true")
                Utils.attachProjectWindow = true;

            /*Kikartei*/
            var kikartei=TableTxt.GetTxtByName( "config", "KiKartei");
            // This check reads txt_sys, not txt_name. Exactly one of isBDE and isKiKartei ends up
            // true.
            if (kikartei.txt_sys == "true")
            {
                Utils.isBDE=false;
                Utils.isKiKartei=true;
            }
            else
            {
                Utils.isBDE=true;
                Utils.isKiKartei=false;
            }
        }

        #region Properties

        #region BDE

        /// <summary>
        /// Prefixed with a space and "v", e.g. " v" followed by the version from Utils.GetVersion.
        /// </summary>
        public string Version => " v" + Utils.GetVersion();


        /// <summary>
        /// The setter acts only on a new value. After notifying, it removes one entry from the
        /// frame's navigation back stack, so switching frames does not build up back history. The
        /// removal is skipped when MainFrame is null.
        /// </summary>
        public string ActualFrame
        {
            get { return _frameName; }
            set
            {
                if (value != _frameName)
                {
                    _frameName = value;
                    OnPropertyChanged(()=>ActualFrame);
                    MainFrame?.NavigationService.RemoveBackEntry();
                }
            }
        }


        public string SystemName
        {
            get { return _systemName; }
            set
            {
                _systemName = value;
                OnPropertyChanged(()=>SystemName);
            }
        }

        /// <summary>
        /// Notifies on every assignment, even when the value is unchanged.
        /// </summary>
        public int SelectedProjektDatenTabIndex
        {
            get { return _selectedProjektDatenTabIndex; }
            set
            {
                _selectedProjektDatenTabIndex = value;
                OnPropertyChanged(()=>SelectedProjektDatenTabIndex);
            }
        }

        /// <summary>
        /// Each assignment reloads the project tab after the change notification, even when the
        /// same tab is set again.
        /// </summary>
        public RadTabItem SelectedProjektDatenTab
        {
            get { return _selectedProjektDatenTab; }
            set
            {
                _selectedProjektDatenTab = value;
                OnPropertyChanged(()=>SelectedProjektDatenTab);
                ReloadProjektTab();
            }
        }

        public bool IsProjektTabEnabled
        {
            get { return _isProjektTabEnabled; }
            set
            {
                // Notification is raised only on a real change.
                if (_isProjektTabEnabled != value)
                {
                    _isProjektTabEnabled = value;
                    OnPropertyChanged(()=>IsProjektTabEnabled);

                }
            }
        }

        /// <summary>
        /// ProjektArtikelListItem
        /// </summary>
        public object RTFBusinessObject
        {
            // Write-only. The stored object decides where RTF edits go. For a
            // ProjektArtikelListItem, the editor text comes from ArtBeschreibung. For an Artikel,
            // it comes from Art.art_beschreibung. For any other type, RTFEditText keeps the
            // previous text. The text is assigned through RTFEditText, whose setter writes it
            // straight back into the object just loaded.
            set
            {
                _rtfBusinessObject = value;
                ProjektArtikelListItem a = _rtfBusinessObject as ProjektArtikelListItem;
                if (a != null)
                    RTFEditText = a.ArtBeschreibung;
                Artikel artikel = _rtfBusinessObject as Artikel;
                if (artikel != null)
                    RTFEditText = artikel.Art.art_beschreibung;
            }
        }

        /// <summary>
        /// ProjektArtikelListItem
        /// </summary>
        public string RTFEditText
        {
            get { return _rtfEditText; }
            set
            {
                // Unchanged text is ignored. Otherwise the text is stored and written into the
                // current business object: ArtBeschreibung for either supported type. For an
                // Artikel, this is a different member than the Art.art_beschreibung read on load.
                if (_rtfEditText != value)
                {
                    _rtfEditText = value;

                    ProjektArtikelListItem a = _rtfBusinessObject as ProjektArtikelListItem;
                    if (a != null)
                        a.ArtBeschreibung = _rtfEditText;
                    Artikel artikel = _rtfBusinessObject as Artikel;
                    if (artikel != null)
                    {

                        artikel.ArtBeschreibung = RTFEditText;
                    }
                    OnPropertyChanged(()=>RTFEditText);

                }
            }
        }

        /// <summary>
        /// state wird auf disabled geswitscht wenn der User nicht Projektleiter ist
        /// </summary>
        public int ActualProjektId
        {
            get { return _actualProjektId; }
            set
            {
                // On a new project id, the nine tab contexts listed below become read-only unless
                // the user leads that project. Tabs whose Sec.IsUserRight is false keep their
                // current read-only state. EmailContext and BilderContext are not touched here.
                if (_actualProjektId != value)
                {
                    _actualProjektId = value;

                    bool isProjektLeiter = Utils.IsProjektleiter(_actualProjektId);


                    if (ProjektDatenContext.Sec.IsUserRight) ProjektDatenContext.Sec.IsModelReadOnly = !isProjektLeiter;
                    if (DokumentContext.Sec.IsUserRight) DokumentContext.Sec.IsModelReadOnly = !isProjektLeiter;
                    if (KreditorenContext.Sec.IsUserRight) KreditorenContext.Sec.IsModelReadOnly = !isProjektLeiter;
                    if (StundenfreigabeContext.Sec.IsUserRight) StundenfreigabeContext.Sec.IsModelReadOnly = !isProjektLeiter;
                    if (LagermaterialContext.Sec.IsUserRight) LagermaterialContext.Sec.IsModelReadOnly = !isProjektLeiter;
                    if (MobilienContext.Sec.IsUserRight) MobilienContext.Sec.IsModelReadOnly = !isProjektLeiter;
                    if (CockpitContext.Sec.IsUserRight) CockpitContext.Sec.IsModelReadOnly = !isProjektLeiter;
                    if (TicketContext.Sec.IsUserRight) TicketContext.Sec.IsModelReadOnly = !isProjektLeiter;
                    if (AbzugContext.Sec.IsUserRight) AbzugContext.Sec.IsModelReadOnly = !isProjektLeiter;
                } //if
            }
        }

        public ObservableCollection<ContextMenuItem> StandortMenu
        {
            // Rebuilt on every read, so each binding evaluation queries the database again.
            get
            {
                UpdateStandortMenuExecute();

                return _standortMenu;
            }
        }

        public ObservableCollection<ContextMenuItem> MandantMenu
        {
            get
            {
                // Built once on first read, sorted by mandant_name. Mandants added later do not
                // appear in this menu.
                if (_mandantMenu == null)
                {
                    _mandantMenu = new ObservableCollection<ContextMenuItem>();
                    foreach (var m in DBService.BDE.mandant.OrderBy(m=>m.mandant_name))
                    {
                        var c = new ContextMenuItem() {Text = m.mandant_name, Id = m.mandant_id};
                        _mandantMenu.Add(c);

                    }
                }
                return _mandantMenu;
            }
        }

        /// <summary>
        /// The same collection instance is cleared and refilled, so views bound to it keep their
        /// reference. Each Standort of the current customer, ordered by id, gets a check icon when
        /// any Teilfreigabe1 entry dated today or later belongs to a person whose perreg range
        /// covers now at that Standort. One count query can run per Standort and entry: 3 Standorte
        /// and 4 entries mean up to 12 queries.
        /// </summary>
        public void UpdateStandortMenuExecute()
        {
            if (_standortMenu == null)
            {
                _standortMenu = new ObservableCollection<ContextMenuItem>();
            }

            _standortMenu.Clear();
            List<standort> standortList = DBService.BDE.standort.Where(s => s.kunde_id == Utils.KundeId).ToList();
            List<std> stdList=DBService.BDE.std.Where(s => s.std_absenzfreigabe == (int)AbsenzfreigabeEnum.Teilfreigabe1 && s.std_datum >= DateTime.Now.Date).ToList();
            foreach (var standort in standortList.OrderBy(s => s.standort_id))
            {
                bool found = false;
                foreach (var std in stdList)
                {
                    if (DBService.BDE.perreg.Count(p=>p.per_id==std.per_id&&p.perreg_von<=DateTime.Now&&p.perreg_bis>=DateTime.Now&&p.standort_id==standort.standort_id)>0)
                    {
                        found=true;
                        // One match is enough to mark the Standort, so the remaining entries are
                        // skipped.
                        break;
                    }
                }
                var c = new ContextMenuItem() { Text = standort.standort_name, Id = standort.standort_id };
                if(found)
                    c.IconPath = "../images/check.ico";
                _standortMenu.Add(c);
            }
        }

        /// <summary>
        /// Articles are loaded on a separate thread only if the System, Projekte or Recycling
        /// outlook item is true. Otherwise Utils.artikelLoaded is set directly, without loading.
        /// </summary>
        public void loadDataBackground()
        {
            if (SystemMainOutlookItem==true||
                ProjekteMainOutlookItem==true||
                RecyclingMainOutlookItem==true)
            {
                var _dataThread = new Thread(Utils.loadArtikelBackground);
                // The thread runs in an STA apartment. As a background thread, it does not keep
                // the process alive on exit.
                _dataThread.SetApartmentState(ApartmentState.STA);
                _dataThread.IsBackground = true;
                _dataThread.Start();
            }
            else
            {
                Utils.artikelLoaded=true;
            }
            
            
        }

        /// <summary>
        /// Returns true to cancel closing. Open offers are saved and Terminplan windows are closed
        /// before the Buchhaltung check, so those steps have already happened even when closing is
        /// cancelled.
        /// </summary>
        public bool ClosingApplication()
        {
            BusyIndicator.SetBusy();

            ProjektOfferteContext.Save();

            // Iterates a copy, so _terminplanWindows can change while windows close without
            // breaking the loop.
            foreach (var win in _terminplanWindows.ToList()) win.Close();
            
            if (!BuchhaltungContext.CanCloseApplication()) //Offene Buchhaltungsseiten
            {
                BDEMessage.ShowInfo("Bitte schliessen Sie zuerst das Buchhaltungsprogramm");
                return true;
            }

            _terminübersichtWindow?.Close();
            
            WindowManager.closeWindows();
            if (Utils.artikelWindow != null)
            {
                // Utils.isClosing is set before the article window is closed, so that window's
                // closing code can tell the application is shutting down.
                Utils.isClosing = true;
                Utils.artikelWindow.Close();
            }
            return false; //true cancel
        }
        #endregion
        #region Draratro
        /// <summary>
        /// Built once. There is one top-level item per Standort from TableStandort.Standorte. Each
        /// one has child items for the years found in v_produktivUbs for that Standort, newest
        /// first, with the year in Data and the parent set. A year repeated in the view produces a
        /// repeated child item.
        /// </summary>
        public List<ContextMenuItem> MitarbeiterProduktivitätMenu
        {
            get
            {
                if (_mitarbeiterProduktivitätMenu == null)
                {
                    _mitarbeiterProduktivitätMenu = new List<ContextMenuItem>();
                    var l = DBService.BDE.v_produktivUbs.ToList();
                    foreach (var s in TableStandort.Standorte)
                    {
                        var c = new ContextMenuItem() {Text = s.standort_name,Data=s};
                        _mitarbeiterProduktivitätMenu.Add(c);
                        foreach (var o in l.Where(o => o.standort_id == s.standort_id).OrderByDescending(o => o.jahr))
                        {
                            c.SubItems.Add(new ContextMenuItem() { Text = $"{o.jahr}", Data = o.jahr, Parent = c });
                        }
                    }
                }

                return _mitarbeiterProduktivitätMenu;
            }
        }
        public List<ContextMenuItem> VerpflegungskostenMenu
        {
            get
            {
                // Returns the same list instance as MitarbeiterProduktivitätMenu, so both menus
                // share items and cache.
                return MitarbeiterProduktivitätMenu;
            }
        }
        #endregion
        #endregion

        #region Fields
        /// <summary>
        /// Read-only collections, so bindings keep the same instances while items are added or
        /// removed.
        /// </summary>
        readonly ObservableCollection<OutlookBarItem> _projektOutlookItems = new ObservableCollection<OutlookBarItem>();
        readonly ObservableCollection<OutlookBarItem> _systemOutlookItems = new ObservableCollection<OutlookBarItem>();
        readonly ObservableCollection<OutlookBarItem> _recyclingOutlookItems = new ObservableCollection<OutlookBarItem>();
        readonly ObservableCollection<OutlookBarItem> _adressenOutlookItems = new ObservableCollection<OutlookBarItem>();
        readonly ObservableCollection<OutlookBarItem> _sekretariatOutlookItems = new ObservableCollection<OutlookBarItem>();
        readonly ObservableCollection<OutlookBarItem> _stundenerfassungOutlookItems = new ObservableCollection<OutlookBarItem>();
        readonly ObservableCollection<OutlookBarItem> _berechtigungOutlookItems = new ObservableCollection<OutlookBarItem>();
        readonly ObservableCollection<OutlookBarItem> _buchhaltungOutlookItems = new ObservableCollection<OutlookBarItem>();
        /// <summary>
        /// Nine slots, all empty at start. The position in the list identifies the page named in
        /// each entry, so the order must be kept.
        /// </summary>
        readonly List<FrameHolder> _pageList=new List<FrameHolder>
        {
            null, //AdministrationPage
            null, //RecyclingPage
            null, //AdressenPage
            null, //ProjektPage
            null, //StundenPage
            null, //SekretariatPage
            null, //OffeneStundenPage
            null, //BerechtigungPage
            null, //BuchhaltungPage
        };
        private bool _isProjektTabEnabled = true;
        /// <summary>
        /// Starts at -1 (no tab); the constructor replaces it with the first visible tab's index.
        /// </summary>
        private int _selectedProjektDatenTabIndex = -1;
        /// <summary>
        /// Highlight brushes: green at half opacity for matches, fully transparent white for
        /// non-matches, and a light green at 0.4 opacity for appointments.
        /// </summary>
        readonly Brush _foundBrush = new SolidColorBrush(Colors.Green) {Opacity = 0.5};
        readonly Brush _notFoundBrush = new SolidColorBrush(Colors.White) {Opacity = 0};
        readonly Brush _terminBrusch = new SolidColorBrush(Color.FromRgb(180, 250, 180)) { Opacity = 0.4 };
        private string _systemName = "System";
        #endregion

        #region Methods

        #region Terminplanung

        /// <summary>
        /// Tracks the open Terminplan windows; ClosingApplication closes each one on shutdown.
        /// </summary>
        readonly List<MELVELIX.View.TerminplanWindow> _terminplanWindows = new List<View.TerminplanWindow>();

        #endregion

        #endregion

        #region Ribbon Methods
        private bool _showAlleAnlässe=false;

        private bool _isApplicationButtonVisible = true;

        /*Ferienplanung*/
        private bool _isFerienplanungHighlighted=false;

        #endregion
    }
}
