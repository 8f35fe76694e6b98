/*
 * Backs an hours-administration screen. It loads rows from the v_std_alle view for one of several
 * scopes: unreleased entries, active projects, a year, a month, a day or one person. It narrows
 * those rows to what the current user may see and shows them either as editable StdHolder wrappers
 * in Stunden or as raw rows in StundenView. Each load records its scope in _loadType, and paged
 * scopes keep the whole filtered list in _alleDaten so ChangePage and ExecuteLoadAll can later cut
 * 100-row pages or load everything. The grid, pager, context menu and ribbon call back in to
 * validate and save rows, add, copy, split or delete entries, and print or export what the current
 * grid shows.
 */
using System;
using System.Windows;
using GalaSoft.MvvmLight.CommandWpf;
using BDEModel;
using MELVELIX.Utilities;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using System.Collections;
using System.Collections.Generic;
using MELVELIX.Service;
using Telerik.Windows.Controls;

namespace MELVELIX.ViewModel
{
    public class StundenverwaltungViewModel : BaseViewModel
    {
        /// <summary>
        /// Reference date for the loaded view. New entries from the context menu take it as their
        /// date. Update sets it to today, UpdateMonth to today or the month's first day, and the
        /// day load to the chosen day.
        /// </summary>
        private DateTime _day;
        private bool _isRibbonVisible;
        /// <summary>
        /// Scope values kept by the year, month and person loads so later page or load-all calls
        /// can query the same rows again.
        /// </summary>
        private int? _jahr, _monat, _per_id;
        private bool _isDateVisible;
        /// <summary>
        /// Whole filtered result of a paged load (Update, UpdateAll, UpdatePer), from which pages
        /// are cut. Every other load resets it to null.
        /// </summary>
        private List<v_std_alle> _alleDaten = null;
        /// <summary>
        /// For a global admin the list comes back unchanged. Otherwise only rows are kept whose
        /// person is in Utils.KundeMitarbeiter and whose project appears in
        /// TableProj.AllePanelbarProjekte. Rows without per_id are always dropped. The input order
        /// is kept, so the sorting done by callers survives.
        /// </summary>
        List<v_std_alle> filterStunden(List<v_std_alle> stunden)
        {
            if (Utils.isGlobalAdmin)
            {
                return stunden;
            }
            
            return stunden.Where(s =>
            {
                return s.per_id.HasValue && Utils.KundeMitarbeiter.Contains(s.per_id.Value) &&
                TableProj.AllePanelbarProjekte.Any(p => p.proj_id == s.proj_id);
            }).ToList();
        }

        /// <summary>
        /// Date range handed to each StdHolder as StartDate and EndDate. The MinValue/MaxValue pair
        /// means no limit; UpdateMonth narrows it to the month and UpdatePer to one month back
        /// through three months ahead.
        /// </summary>
        DateTime _startDate = DateTime.MinValue, _endDate = DateTime.MaxValue;
        /// <summary>
        /// Name of the current scope. Empty means the whole result is shown on one page. A
        /// non-empty value selects the 100-row paging in ChangePage and the CurrentPager setter,
        /// and enables LoadAllRibbonCommand.
        /// </summary>
        string _loadType = "";
        /// <summary>
        /// Total number of rows in the current scope after filtering, not just the rows of the
        /// current page.
        /// </summary>
        int _anzDatensaetze = 0;
        
        public StundenverwaltungViewModel()
        {
            Stunden = new ObservableCollectionExt<StdHolder>();
            RowValidating = new RelayCommand<GridViewRowValidatingEventArgs>(RowValidatingExecute);
            RowDeleting = new RelayCommand<GridViewDeletingEventArgs>(RowDeletingExecute);
            StundenreportRibbonCommand = new RelayCommand(ExecuteStundenreport, CanExecuteStundenreport);
            PreviewRibbonCommand = new RelayCommand(ExecutePreview, CanExecutePreview);
            PrintRibbonCommand = new RelayCommand(ExecutePrint, CanExecutePrint);
            ExportRibbonCommand = new RelayCommand(ExecuteExport, CanExecuteExport);
            LoadAllRibbonCommand = new RelayCommand(ExecuteLoadAll, CanExecuteLoadAll);
            LoadAllProjectsCommand = new RelayCommand(ExecuteLoadAllProjects, CanExecuteLoadAllProjects);

            // Lets the loaded rows follow an object removal raised elsewhere through the static
            // DeleteMobilienEvent; see DeleteMobilien.
            UpdateEvents.DeleteMobilienEvent += DeleteMobilien;

            ViewModelSecName = "StundenverwaltungViewModel";
            LoadSecurity();
        }

        #region Properties
        /// <summary>
        /// Editable grid bound to Stunden. The context menu actions set its current item and column
        /// and start editing in it, so it must be assigned before those actions run.
        /// </summary>
        public RadGridView StundenverwaltungGrid { get; set; }

        /// <summary>
        /// Grid currently shown, used by print, preview and export. Export reads its items and
        /// handles StdHolder, v_std and v_std_alle rows.
        /// </summary>
        public RadGridView CurrentGrid { get; set; }
        private RadDataPager _currentPager;
        /// <summary>
        /// The page hands its pager over only after Update… has loaded the rows, so the pager gets
        /// the page size of the loaded view here: paged views (a load type) 100 rows, the others all.
        /// </summary>
        public RadDataPager CurrentPager
        {
            get { return _currentPager; }
            set
            {
                _currentPager = value;
                InitPager(string.IsNullOrEmpty(_loadType));
            }
        }

        public RelayCommand<GridViewRowValidatingEventArgs> RowValidating { get; set; }
        public RelayCommand<GridViewDeletingEventArgs> RowDeleting { get; set; }

        public RelayCommand StundenreportRibbonCommand { get; set; }
        public RelayCommand PreviewRibbonCommand { get; set; }
        public RelayCommand PrintRibbonCommand { get; set; }
        public RelayCommand ExportRibbonCommand { get; set; }
        public RelayCommand LoadAllRibbonCommand { get; set; }
        public RelayCommand LoadAllProjectsCommand { get; set; }

        #region Ribbon
        public bool IsRibbonVisible
        {
            get
            {
                return _isRibbonVisible;
            }
            set
            {
                // Notification fires only on a real change. IsRibbonStundenverwaltungVisible is
                // notified as well because it is derived from this flag.
                if (_isRibbonVisible != value)
                {
                    _isRibbonVisible = value;
                    OnPropertyChanged(() => IsRibbonVisible);
                    OnPropertyChanged(() => IsRibbonStundenverwaltungVisible);
                }
            }
        }

        public bool IsRibbonStundenverwaltungVisible
        {
            get
            {
                // Example: with the ribbon visible and a profile entry for
                // Ribbon_Administration_Stundenverwaltung whose right is "none", the result is
                // false; without such an entry it is true.
                return IsRibbonVisible && Utils.ProfileList.Where(o => o.profileaction_itemname == "Ribbon_Administration_Stundenverwaltung" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null;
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
        #endregion

        /// <summary>
        /// True in every scope except the single-day load, where all rows share one date.
        /// HeadMenuAction uses it to start editing in column 0 when the date is shown, or in column
        /// 1 when it is not.
        /// </summary>
        public bool IsDateVisible
        {
            get { return _isDateVisible; }
            set
            {
                if (_isDateVisible != value)
                {
                    _isDateVisible = value;
                    OnPropertyChanged(() => IsDateVisible);
                }
            }
        }
        #endregion

        #region Methods
        public void Update()
        {
            // Loads the unreleased entries: the newest 100 go into Stunden, and the count covers
            // all unreleased entries the user may see. The filter runs on all unreleased entries
            // first, and pages are cut from that filtered list.
            _loadType = "Update";
            _alleDaten = null;
            InitPager();

            IsDateVisible = true;

            Stunden.Clear();
            // New entries default to today, and the unlimited range lets them take any date.
            _day = DateTime.Today;
            _startDate = DateTime.MinValue;
            _endDate = DateTime.MaxValue;
            _alleDaten = filterStunden(DBService.BDE.v_std_alle.Where(o => o.std_freigabe == false).OrderByDescending(o => o.std_datum).ThenBy(o => o.per_guiname).ToList());
            // Only the first page becomes StdHolder rows; the rest stay in _alleDaten for
            // ChangePage.
            InitStunden(_alleDaten.Take(100).ToList());
            AnzDatensaetze = _alleDaten.Count();
        }
        /// <summary>
        /// Loads all entries of projects whose status id equals the active-status id from TableTxt.
        /// They appear as raw v_std_alle rows in StundenView while Stunden stays empty. Only the
        /// first 100 go into the view, and the pager pages through _alleDaten.
        /// </summary>
        public void UpdateAll()
        {
            _loadType = "UpdateAll";
            _alleDaten = null;
            InitPager();
            IsDateVisible = true;
            Stunden.Clear();
            _jahr = null;
            _monat = null;
            var id = TableTxt.GetProjektStatusAktivId();
            // Clear empties the previous list object itself before the property is pointed at a
            // new one.
            if (StundenView != null) StundenView.Clear();
            _alleDaten = filterStunden(DBService.BDE.v_std_alle.Where(o => o.txt_projstatus_id == id).OrderByDescending(o => o.std_datum).ThenBy(o => o.proj_guiname).ToList());
            // The property raises no notification of its own, so the explicit OnPropertyChanged
            // below is what makes the grid pick up the new list.
            StundenView = _alleDaten.Take(100).ToList();
            AnzDatensaetze = _alleDaten.Count();
            OnPropertyChanged(() => StundenView);
        }
        /// <summary>
        /// Year scope is unpaged: _loadType is empty and the page size is int.MaxValue. StundenView
        /// holds every filtered row of the year at once, and _alleDaten stays null.
        /// </summary>
        public void UpdateYear(int year)
        {
            _loadType = "";
            _alleDaten = null;
            InitPager(true);
            IsDateVisible = true;
            Stunden.Clear();
            _jahr = year;
            _monat = null;
            if (StundenView != null) StundenView.Clear();
            StundenView = filterStunden(DBService.BDE.v_std_alle.Where(o => o.jahr == _jahr).OrderByDescending(o => o.std_datum).ThenBy(o => o.proj_guiname).ToList());
            AnzDatensaetze = StundenView.Count();
            OnPropertyChanged(() => StundenView);
        }
        /// <summary>
        /// Raw rows for the UpdateAll and UpdateYear scopes. Assigning it raises no change
        /// notification, so each method that sets it calls OnPropertyChanged itself.
        /// </summary>
        public List<v_std_alle> StundenView { get; set; }
        public int AnzDatensaetze
        {
            get { return _anzDatensaetze; }
            set
            {
                _anzDatensaetze = value;
                OnPropertyChanged(() => AnzDatensaetze);
            }
        }
        /// <summary>
        /// Month scope is unpaged; every filtered row of the month becomes a StdHolder.
        /// </summary>
        public void UpdateMonth(v_stdpm stdpm)
        {
            _loadType = "";
            _alleDaten = null;
            InitPager(true);
            IsDateVisible = true;
            Stunden.Clear();
            _jahr = stdpm.jahr;
            _monat = stdpm.monat;
            // Builds the month range. Example: monat 4 gives _startDate the 1st and _endDate the
            // 30th, because one month later minus one day is the month's last day. A missing year
            // or month falls back to the current year and to January.
            _startDate = new DateTime(_jahr ?? DateTime.Today.Year, _monat ?? 1, 1);
            _endDate = _startDate.AddMonths(1).AddDays(-1);
            // New entries default to today when today falls inside the month, otherwise to the
            // month's first day.
            if (DateTime.Today >= _startDate && DateTime.Today <= _endDate)
                _day = DateTime.Today;
            else
                _day = _startDate;
            var stunden = filterStunden(DBService.BDE.v_std_alle.Where(o => o.jahr == _jahr && o.monat == _monat).OrderByDescending(o => o.std_datum).ThenBy(o => o.per_guiname).ToList());
            InitStunden(stunden);
            AnzDatensaetze = stunden.Count();
        }

        /// <summary>
        /// Day scope is unpaged: only rows whose std_datum equals the given value, sorted by person
        /// name alone. The date column is hidden because every row shares it.
        /// </summary>
        public void Update(DateTime day)
        {
            _loadType = "";
            _alleDaten = null;
            InitPager(true);
            IsDateVisible = false;
            Stunden.Clear();
            _day = day;
            var stunden = filterStunden(DBService.BDE.v_std_alle.Where(o => o.std_datum == day).OrderBy(o => o.per_guiname).ToList());
            InitStunden(stunden);
            AnzDatensaetze = stunden.Count();
        }

        /// <summary>
        /// Person scope: all entries of one person, newest first, paged by 100 through _alleDaten.
        /// </summary>
        public void UpdatePer(v_per per)
        {
            _loadType = "UpdatePer";
            _alleDaten = null;
            InitPager();
            IsDateVisible = true;
            // The range handed to holders starts one month before and ends three months after the
            // current moment, time of day included.
            _startDate = DateTime.Now.AddMonths(-1);
            _endDate = DateTime.Now.AddMonths(3);
            Stunden.Clear();
            // Kept so ExecuteLoadAll can query the same person again.
            _per_id = per.per_id;
            _alleDaten = filterStunden(DBService.BDE.v_std_alle.Where(o => o.per_id == _per_id).OrderByDescending(d => d.std_datum).ThenBy(d => d.proj_guiname).ToList());
            InitStunden(_alleDaten.Take(100).ToList());
            AnzDatensaetze = _alleDaten.Count();

        }

        /// <summary>
        /// Turns a zero-based page index into an offset. Page 0 covers rows 0 to 99; page 3 skips
        /// 300 rows and shows rows 300 to 399, or fewer on the last page.
        /// </summary>
        public void ChangePage(int newPageIndex)
        {
            int skip = newPageIndex * 100;

            if (_alleDaten != null)
            {
                // Scopes shown as StdHolder rows rebuild Stunden. The UpdateAll scope swaps
                // StundenView instead, and Stunden is cleared so no stale holders remain.
                if (_loadType == "Update" || _loadType == "UpdateMonth" || _loadType == "UpdateDay" || _loadType == "UpdatePer")
                {
                    Stunden.Clear();
                    InitStunden(_alleDaten.Skip(skip).Take(100).ToList());

                }
                else
                {
                    Stunden.Clear();
                    if (StundenView != null) StundenView.Clear();
                    StundenView = _alleDaten.Skip(skip).Take(100).ToList();
                    OnPropertyChanged(() => StundenView);
                }
            }
            else
            {
                switch (_loadType)
                {
                    case "Update":
                        Stunden.Clear();
                        InitStunden(filterStunden(DBService.BDE.v_std_alle.Where(o => o.std_freigabe == false).OrderByDescending(o => o.std_datum).ThenBy(o => o.per_guiname).Skip(skip).Take(100).ToList()));
                        break;
                    case "UpdateAll":
                        Stunden.Clear();
                        var id = TableTxt.GetProjektStatusAktivId();
                        if (StundenView != null) StundenView.Clear();
                        StundenView = filterStunden(DBService.BDE.v_std_alle.Where(o => o.txt_projstatus_id == id).OrderByDescending(o => o.std_datum).ThenBy(o => o.proj_guiname).Skip(skip).Take(100).ToList());
                        OnPropertyChanged(() => StundenView);
                        break;
                    case "UpdateYear":
                        Stunden.Clear();
                        if (StundenView != null) StundenView.Clear();
                        StundenView = filterStunden(DBService.BDE.v_std_alle.Where(o => o.jahr == _jahr).OrderByDescending(o => o.std_datum).ThenBy(o => o.proj_guiname).Skip(skip).Take(100).ToList());
                        OnPropertyChanged(() => StundenView);
                        break;
                    case "UpdateMonth":
                        Stunden.Clear();
                        InitStunden(filterStunden(DBService.BDE.v_std_alle.Where(o => o.jahr == _jahr && o.monat == _monat).OrderByDescending(o => o.std_datum).ThenBy(o => o.per_guiname).Skip(skip).Take(100).ToList()));
                        break;
                    case "UpdateDay":
                        Stunden.Clear();
                        InitStunden(filterStunden(DBService.BDE.v_std_alle.Where(o => o.std_datum == _day).OrderBy(o => o.per_guiname).Skip(skip).Take(100).ToList()));
                        break;
                    case "UpdatePer":
                        Stunden.Clear();
                        InitStunden(filterStunden(DBService.BDE.v_std_alle.Where(o => o.per_id == _per_id).OrderByDescending(d => d.std_datum).ThenBy(d => d.proj_guiname).Skip(skip).Take(100).ToList()));
                        break;
                }
            }
        }

        /// <summary>
        /// Editable rows bound to StundenverwaltungGrid. Every holder this model adds is subscribed
        /// to StdHolderPropertyChanged.
        /// </summary>
        public ObservableCollectionExt<StdHolder> Stunden { get; set; }

        /// <summary>
        /// Shared project choice list; each StdHolder receives this same collection as
        /// ProjektAuswahl.
        /// </summary>
        public ObservableCollection<ComboBoxItem> Projekte
        {
            get
            {
                return TableStundenerfProj.AdminBuchungsProjekteComboAuswahl;
            }
        }

        /// <summary>
        /// Builds the row context menu. In read-only mode the result is null rather than an empty
        /// list. Creating an entry is always offered. Copy, multiply, split, delete and reject are
        /// added only when a row was clicked and that row is not yet released (std_freigabe false).
        /// </summary>
        public IEnumerable GetContextMenuItems(StdHolder sh)
        {
            var contextMenuItems = new ObservableCollection<ContextMenuItem>();
            if (Sec.IsModelReadOnly) return null;
            var menu = new ContextMenuItem { Text = "Neuer Stundeneintrag", Action = Constants.ContextMenuActions.Std_New, IconPath = "/MELVELIX;component/images/add.ico" };
            contextMenuItems.Add(menu);
            if (sh != null)
            {
                if (sh.Std.std_freigabe == false)
                {
                    menu = new ContextMenuItem { Text = "Stundeneintrag kopieren", Action = Constants.ContextMenuActions.Std_Copy, IconPath = "/MELVELIX;component/images/add_column.ico" };
                    contextMenuItems.Add(menu);
                    menu = new ContextMenuItem { Text = "Stundeneintrag vervielfachen", Action = Constants.ContextMenuActions.Std_Multi, IconPath = "/MELVELIX;component/images/open.ico" };
                    contextMenuItems.Add(menu);
                    menu = new ContextMenuItem { Text = "Stundeneintrag aufteilen", Action = Constants.ContextMenuActions.Std_Split, IconPath = "/MELVELIX;component/images/branch.ico" };
                    contextMenuItems.Add(menu);
                    menu = new ContextMenuItem { Text = "Stundeneintrag löschen", Action = Constants.ContextMenuActions.Std_Delete, IconPath = "/MELVELIX;component/images/delete.ico" };
                    contextMenuItems.Add(menu);
                    menu = new ContextMenuItem { Text = "Stundeneintrag zurückweisen", Action = Constants.ContextMenuActions.Std_Rejected, IconPath = "/MELVELIX;component/images/stopclock.ico" };
                    contextMenuItems.Add(menu);
                }
            }
            return contextMenuItems;
        }

        /// <summary>
        /// Runs the chosen context action on the clicked row sh. Std_Delete and Std_Rejected use sh
        /// directly, and GetContextMenuItems offers them only when a row was clicked. The copy,
        /// multiply and split cases check sh themselves.
        /// </summary>
        public void HeadMenuAction(ContextMenuItem artikelMenu, StdHolder sh)
        {
            BusyIndicator.SetBusy();
            int index;
            StdHolder newSTd;
            switch (artikelMenu.Action)
            {
                case Constants.ContextMenuActions.Std_New:

                    // The new row goes directly below the clicked row, or to the top when none was
                    // clicked. IndexOf returning -1 for a row not in Stunden also yields 0.
                    index = 0;
                    if (sh != null)
                        index = Stunden.IndexOf(sh) + 1;

                    double anz;

                    // Target hours for today: value becomes the entry's amount and StdAnzSoll, and
                    // anz becomes its StdAnzCalc.
                    Utils.GetSollArbeitsstunden(DateTime.Today, out double value, out anz);

                    // The date falls back to today when _day still holds a default value such as
                    // year 1, which the year-2000 check catches.
                    newSTd = new StdHolder
                    {
                        Std = new std
                        {
                            std_datum = _day.Year > 2000 ? _day : DateTime.Today,
                            std_anz = value,
                            std_freigabe = false,
                            std_kmgeschaeft = 0,
                            std_kmprivat = 0,
                            std_mittagessen = false,
                            std_regie = false
                        },
                        StdAnzSoll = value,
                        StdAnzCalc = anz,
                        ProjektAuswahl = Projekte,
                        PersonalCheck = false,
                        IsLoaded = true,
                        StartDate = _startDate,
                        EndDate = _endDate
                    };
                    // Subscribed before insertion so a later Freigabe change on the new row
                    // reaches StdHolderPropertyChanged.
                    newSTd.PropertyChanged += StdHolderPropertyChanged;
                    Stunden.Insert(index, newSTd);
                    StundenverwaltungGrid.CurrentItem = newSTd;
                    // Editing starts in the date column when it is shown, otherwise in the next
                    // column.
                    StundenverwaltungGrid.CurrentColumn = IsDateVisible ? StundenverwaltungGrid.Columns[0] : StundenverwaltungGrid.Columns[1];
                    StundenverwaltungGrid.BeginEdit();
                    break;
                case Constants.ContextMenuActions.Std_Copy:
                    if (sh != null)
                    {
                        // CopyStd receives the amount and the Stunden collection. UpdateStd then
                        // runs on the copy before it is selected for editing.
                        var copyStd = sh.CopyStd(sh.Anzahl, Stunden);

                        copyStd.UpdateStd();
                        StundenverwaltungGrid.CurrentItem = copyStd;
                        StundenverwaltungGrid.CurrentColumn = IsDateVisible ? StundenverwaltungGrid.Columns[0] : StundenverwaltungGrid.Columns[1];
                        StundenverwaltungGrid.BeginEdit();
                    }
                    break;
                case Constants.ContextMenuActions.Std_Multi:
                    if (sh != null)
                    {
                        var vonbisViewModel = new VonBisAuswahlViewModel();
                        var vonbisWindow = new View.VonBisAuswahlWindow { DataContext = vonbisViewModel };
                        vonbisWindow.ShowDialog();

                        // A year of 1 means Von was left at its default, so no range was chosen,
                        // and the method ends without creating rows.
                        if (vonbisViewModel.Von.Year == 1) return;

                        // Finds the person's location record valid at the start date: begun
                        // strictly before Von, and either open-ended or ending after Von. This
                        // single location is used for every day of the range.
                        var perreg = DBService.BDE.perreg.Where(o => o.per_id == sh.PerId && o.perreg_von < vonbisViewModel.Von && (o.perreg_bis > vonbisViewModel.Von || o.perreg_bis == null)).FirstOrDefault();

                        if (perreg == null)
                        {
                            BDEMessage.ShowError("Für diesen Mitarbeiter ist kein Standort hinterlegt!");
                            break;
                        }
                        var standortId = perreg.standort_id;

                        var von = vonbisViewModel.Von;
                        // Walks day by day from Von through Bis inclusive, one copy per day that
                        // has hours. Example: Monday to Friday with 8 calculated hours on four
                        // days and 0 on one gives four new rows of 8 hours.
                        while (von <= vonbisViewModel.Bis)
                        {
                            // double.MaxValue marks a day with no stdpt row or no stdpt_calcstd;
                            // that day shows an error and is skipped. A calculated value of 0
                            // skips the day without a message.
                            double calcAnz = double.MaxValue;
                            var stdpt = DBService.BDE.stdpt.Where(o => o.stdpt_datum == von.Date && o.standort_id == standortId).FirstOrDefault();
                            if (stdpt != null && stdpt.stdpt_calcstd.HasValue)
                                calcAnz = (double)stdpt.stdpt_calcstd.Value;

                            if (calcAnz == double.MaxValue)
                            {
                                BDEMessage.ShowError("Für den " + von.ToShortDateString() + " sind keine Sollstunden hinterlegt!");
                                von = von.AddDays(1);
                            }
                            else if (calcAnz == 0)
                            {
                                von = von.AddDays(1);
                            }
                            else
                            {
                                var addStd = sh.CopyStd(calcAnz, Stunden);
                                addStd.Datum = von.Date;
                                // When the copy's section id, as text, equals the configured
                                // projAbschnittFerien value, the amount and both targets become
                                // 8.4 instead of the day's calculated hours.
                                if (addStd.ProjabschnittId.ToString() == TableTxt.GetTxt("config", "projAbschnittFerien").txt_name)
                                {
                                    addStd.Anzahl = 8.4;
                                    addStd.StdAnzSoll = 8.4;
                                    addStd.StdAnzCalc = 8.4;
                                }
                                addStd.UpdateStd();
                                // Each new row becomes the current item in turn, so the last
                                // created day ends up selected; no edit is started here.
                                StundenverwaltungGrid.CurrentItem = addStd;
                                von = von.AddDays(1);
                            }
                        }

                    }
                    break;
                case Constants.ContextMenuActions.Std_Split:
                    if (sh != null)
                    {
                        // The prompt is prefilled with the current amount in two decimals,
                        // formatted in the current culture, which TryParse below also uses.
                        var stdAnz = String.Format("{0:N2}", sh.Anzahl);
                        var content = BDEMessage.ShowInput("BDE", "Bitte geben Sie den Stundenbetrag ein, den der neue Eintrag erhalten soll:", ref stdAnz);
                        if (content)
                        {
                            BusyIndicator.SetBusy();
                            var s = new double();
                            if (double.TryParse(stdAnz, out s))
                            {
                                // Example: a row of 8.00 hours split with input 3 keeps 5, and the
                                // new row gets 3, so the total stays the same. Lunch and both
                                // kilometre values are reset on the new row so they are counted
                                // only once.
                                sh.Anzahl = sh.Anzahl - s;
                                sh.UpdateStd();
                                newSTd = sh.CopyStd(s, Stunden);
                                newSTd.Mittagessen = false;
                                newSTd.KmP = 0;
                                newSTd.KmG = 0;
                                newSTd.UpdateStd();
                                StundenverwaltungGrid.CurrentItem = newSTd;
                                StundenverwaltungGrid.CurrentColumn = IsDateVisible ? StundenverwaltungGrid.Columns[0] : StundenverwaltungGrid.Columns[1];
                                StundenverwaltungGrid.BeginEdit();
                            }
                            else
                            {
                                BDEMessage.ShowInfo("Die Aktion konnte nicht durchgeführt werden. Bitte geben Sie einen gültigen Betrag ein.");
                            }
                        }
                    }
                    break;
                case Constants.ContextMenuActions.Std_Delete:
                    // The person's display name serves only the confirmation text; an unknown
                    // person gives an empty name.
                    var pers = TablePer.PersonalAuswahl.Where(o => o.per_id == sh.Std.per_id).FirstOrDefault();
                    var perName = pers == null ? "" : Utils.GetPerGuiName(pers.per_nr, pers.adr_name);
                    // Released rows are left as they are, without a message.
                    if (sh.Std.std_freigabe == false)
                    {
                        if (BDEMessage.ShowQuestion("Wollen Sie den Stundeneintrag von '" + perName + "' wirklich löschen?"))
                        {
                            sh.Delete();
                            Stunden.Remove(sh);
                        }
                    }
                    break;
                case Constants.ContextMenuActions.Std_Rejected:
                    // Only sets the flag on the holder; nothing in this method saves it.
                    sh.Rejected = true;
                    break;
            }
        }

        private void DeleteMobilien(int id)
        {
            // Every row pointing to the removed object is cleared.
            foreach (var found in Stunden.Where(o => o.MobilieId == id).ToList())
            {
                // The three linked fields are cleared together so the row keeps no partial
                // reference.
                found.MobilieId = null;
                found.MobilieName = null;
                found.MobilieArtikelId = null;

                OnPropertyChanged(() => found.MobilieName);

            }

        }

        /// <summary>
        /// Turns view rows into StdHolder wrappers. The editable std entity is rebuilt from the
        /// view's columns, and the joined names go into the display properties. Nullable view
        /// values default to 0 or false. All holders are built first and then added with a single
        /// AddRange call.
        /// </summary>
        private void InitStunden(IEnumerable<v_std_alle> list)
        {
            var stunden = new List<StdHolder>();
            foreach (var std in list)
            {
                // Init stays true while the initializer sets the properties and is set to false
                // after the handler is attached. The release control is collapsed for rows of the
                // default section with a productive type, or with std_absenzfreigabe 3.
                var newSTd = new StdHolder
                {
                    Init = true,
                    Std = new BDEModel.std
                    {
                        std_id = std.std_id,
                        std_von = std.std_von,
                        std_bis = std.std_bis,
                        std_pause = std.std_pause,
                        std_anz = std.std_anz,
                        std_bemerkungen = std.std_bemerkungen,
                        std_datum = std.std_datum,
                        std_freigabe = std.std_freigabe,
                        std_kmgeschaeft = std.std_kmgeschaeft,
                        std_kmprivat = std.std_kmprivat,
                        std_mittagessen = std.std_mittagessen,
                        per_id = std.per_id,
                        art_id_projabschnitt = std.art_id_projabschnitt,
                        art_id_arbeitsart = std.art_id_arbeitsart,
                        projstrukt_id = std.projstrukt_id,
                        std_rejected = std.std_rejected,
                        projartikel_id_regie = std.projartikel_id_regie,
                        std_absenzfreigabe = std.std_absenzfreigabe,
                    },
                    ProjId = std.proj_id,
                    PersonalName = Utils.GetPerGuiName(std.per_nr, std.adr_name),
                    ProjektName = std.proj_guiname,
                    ProjstruktName = std.projstrukt_name,
                    ProjektAuswahl = Projekte,
                    ProjabName = std.abschnitt_name,
                    ArbeitsartName = std.arbeitsart_name,
                    RegieArtikelName = std.projartikel_name,
                    PersonalCheck = false,
                    IsLoaded = false,
                    StartDate = _startDate,
                    EndDate = _endDate,
                    IsFreigabeVisible = (std.txt_abschnitt_sys == "defaultabschnitt" && std.txt_produktiv_sys == "produktiv") || (std.std_absenzfreigabe == 3) ? Visibility.Collapsed : Visibility.Visible,
                    KommentarErzwingen = std.art_kommentarErzwingen ?? false,
                    StdAnzCalc = std.stdpt_calcstd ?? 0,
                    StdAnzSoll = std.stdpt_sollstd ?? 0,
                    Sec = Sec,
                    Regie = std.art_regie ?? false,
                    MobilieName = std.mobilie_name,
                    MobilieId = std.mobilie_id,
                    MobilieArtikelId = std.art_id_mobilie
                };
                newSTd.PropertyChanged += StdHolderPropertyChanged;
                stunden.Add(newSTd);
                newSTd.Init = false;
            }
            Stunden.AddRange(stunden);
        }

        /// <summary>
        /// Keeps std_absenzfreigabe in step with a release change: 2 becomes 1 once std_freigabe is
        /// true. Other properties and other values are left untouched.
        /// </summary>
        void StdHolderPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var sh = sender as StdHolder;
            if (sh == null) return;
            if (e.PropertyName == "Freigabe")
            {
                if (sh.Std.std_freigabe == true && sh.Std.std_absenzfreigabe == 2)
                {
                    sh.Std.std_absenzfreigabe = 1;
                }
            }

        }

        private void RowValidatingExecute(GridViewRowValidatingEventArgs args)
        {
            var sh = ((RadRowItem)args.Row).Item as StdHolder;
            if (sh != null)
            {
                // A failed check marks the row invalid, and the row is then not saved.
                if (!sh.DataChecked(args))
                {
                    args.IsValid = false;
                    return;
                }

                // Derives std_absenzfreigabe from the row's work type: 2 when art_freigabe is set,
                // 0 when it is unset or null, and 1 when it is set and the row is already
                // released. A work type that cannot be found leaves the value unchanged.
                var ar = DBService.BDE.art.Where(o => o.art_id == sh.Std.art_id_arbeitsart).FirstOrDefault();
                if (ar != null)
                {
                    if (ar.art_freigabe ?? false)
                    {
                        sh.Std.std_absenzfreigabe = 2;
                    }
                    else
                    {
                        sh.Std.std_absenzfreigabe = 0;
                    }
                    if ((ar.art_freigabe ?? false) && sh.Std.std_freigabe == true)
                    {
                        sh.Std.std_absenzfreigabe = 1;
                    }
                }

                // A valid row is written through UpdateStd during validation itself; there is no
                // separate save step.
                sh.UpdateStd();
            }
        }

        private void RowDeletingExecute(GridViewDeletingEventArgs args)
        {
            if (Sec.IsModelReadOnly) return;
            // The grid's own delete goes ahead only when the user confirmed.
            args.Cancel = !DeleteStunden(args.Items);
        }

        /// <summary>
        /// Asks once for all selected rows. Only unreleased rows are deleted and taken out of
        /// Stunden; released ones stay. The result is true after any confirmation, even if every
        /// selected row was released.
        /// </summary>
        private bool DeleteStunden(IEnumerable<object> stunden)
        {
            if (BDEMessage.ShowQuestion("Wollen Sie die selektierten Stunden wirklich löschen?"))
            {
                foreach (StdHolder sh in stunden)
                {
                    if (sh.Std.std_freigabe == false)
                    {
                        sh.Delete();
                        Stunden.Remove(sh);
                    }
                }
                return true;
            }
            return false;
        }

        private bool CanExecuteStundenreport()
        {
            return StundenverwaltungGrid != null;
        }

        private void ExecuteStundenreport()
        {
            BusyIndicator.SetBusy();
            // The date dialog opens with the first of the current month through today. The export
            // runs only if both dates come back.
            var msgWindow = new View.DateInputWindow(new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1), DateTime.Today, false);

            msgWindow.ShowDialog();
            DateTime? von, bis;
            if (msgWindow.GetValues(out von, out bis) && von.HasValue && bis.HasValue)
            {
                Office.ExportStundenToExcel(von.Value, bis.Value);
            }
            msgWindow.Close();
        }

        private bool CanExecutePrint()
        {
            return (CurrentGrid != null);
        }

        /// <summary>
        /// Prints the current grid in landscape; the preview below differs only by a grey group
        /// header.
        /// </summary>
        private void ExecutePrint()
        {
            BusyIndicator.SetBusy();
            if (CurrentGrid != null)
            {
                CurrentGrid.Print(new PrintSettings { GroupHeaderBackground = Colors.White, HeaderBackground = Colors.Gainsboro, RowBackground = Colors.White, Orientation = Telerik.Windows.Documents.Model.PageOrientation.Landscape });
            }
        }

        private bool CanExecutePreview()
        {
            return true;
        }

        private void ExecutePreview()
        {
            BusyIndicator.SetBusy();
            if (CurrentGrid != null)
            {
                CurrentGrid.PrintPreview(new PrintSettings { GroupHeaderBackground = Colors.Gainsboro, HeaderBackground = Colors.Gainsboro, RowBackground = Colors.White, Orientation = Telerik.Windows.Documents.Model.PageOrientation.Landscape });
            }
        }

        private bool CanExecuteExport()
        {
            return (CurrentGrid != null);
        }

        /// <summary>
        /// Builds the Excel export from whatever CurrentGrid shows. The header and each row add the
        /// optional columns in the same order under the same TableTxt flags, so a change to one
        /// must be made to the other.
        /// </summary>
        private void ExecuteExport()
        {
            BusyIndicator.SetBusy();

            var isArtikelVisible = TableTxt.IsArtikelVisible;
            var isMittagessenVisible = TableTxt.IsMittagessenVisible;
            var isKmPVisible = TableTxt.IsKmPVisible;
            var isKmGVisible = TableTxt.IsKmGVisible;
            var isMobilieVisible = TableTxt.IsMobilieVisible;

            var tabellenKopf = new List<string> { "Datum", "Personal", "Projektnummer", "Teilprojekt", "Abschnitt", "Arbeitsart" };
            if (isArtikelVisible)
                tabellenKopf.Add("Artikel");
            tabellenKopf.Add("Std");
            if (isMittagessenVisible)
                tabellenKopf.Add("Essen");
            if (isKmPVisible)
                tabellenKopf.Add("Km P");
            if (isKmGVisible)
                tabellenKopf.Add("Km G");
            if (isMobilieVisible)
                tabellenKopf.Add("Mobilie");
            tabellenKopf.Add("Bemerkungen");
            tabellenKopf.Add("Kontrolle");

            var inhalt = new List<List<object>>();

            // Items are matched by type: StdHolder for the editable grid, v_std and v_std_alle for
            // raw rows. Items of any other type are not exported.
            foreach (var item in CurrentGrid.Items)
            {
                var sh = item as StdHolder;
                if (sh != null)
                {
                    var zeile = new List<object>
                    {
                        sh.Datum,
                        sh.PersonalName,
                        sh.ProjektName,
                        sh.ProjstruktName,
                        sh.ProjabName,
                        sh.ArbeitsartName
                    };
                    if (isArtikelVisible)
                        zeile.Add(sh.RegieArtikelName);
                    zeile.Add(sh.Anzahl);
                    if (isMittagessenVisible)
                        zeile.Add(sh.Mittagessen ? "Ja" : "Nein");
                    if (isKmPVisible)
                        zeile.Add(sh.KmP);
                    if (isKmGVisible)
                        zeile.Add(sh.KmG);
                    if (isMobilieVisible)
                        zeile.Add(sh.MobilieName);
                    zeile.Add(sh.Bemerkungen);
                    zeile.Add(sh.Freigabe ? "Ja" : "Nein");
                    inhalt.Add(zeile);
                }
                var std = item as v_std;
                if (std != null)
                {
                    var zeile = new List<object>
                    {
                        std.std_datum,
                        std.per_guiname,
                        std.proj_guiname,
                        std.projstrukt_name,
                        std.abschnitt_name,
                        std.arbeitsart_name,
                    };
                    if (isArtikelVisible)
                        zeile.Add(std.projartikel_name);
                    zeile.Add(std.std_anz);
                    if (isMittagessenVisible)
                        zeile.Add(std.std_mittagessen ? "Ja" : "Nein");
                    if (isKmPVisible)
                        zeile.Add(std.std_kmprivat);
                    if (isKmGVisible)
                        zeile.Add(std.std_kmgeschaeft);
                    if (isMobilieVisible)
                        zeile.Add(std.mobilie_name);
                    zeile.Add(std.std_bemerkungen);
                    zeile.Add(std.std_freigabe ? "Ja" : "Nein");
                    inhalt.Add(zeile);
                }
                var std1 = item as v_std_alle;
                if (std1 != null)
                {
                    var zeile = new List<object>
                    {
                        std1.std_datum,
                        std1.per_guiname,
                        std1.proj_guiname,
                        std1.projstrukt_name,
                        std1.abschnitt_name,
                        std1.arbeitsart_name
                    };
                    if (isArtikelVisible)
                        zeile.Add(std1.projartikel_name);
                    zeile.Add(std1.std_anz);
                    if (isMittagessenVisible)
                        zeile.Add(std1.std_mittagessen ? "Ja" : "Nein");
                    if (isKmPVisible)
                        zeile.Add(std1.std_kmprivat);
                    if (isKmGVisible)
                        zeile.Add(std1.std_kmgeschaeft);
                    if (isMobilieVisible)
                        zeile.Add(std1.mobilie_name);
                    zeile.Add(std1.std_bemerkungen);
                    zeile.Add(std1.std_freigabe ? "Ja" : "Nein");
                    inhalt.Add(zeile);
                }
            }
            // The sheet title carries today's date in dd.MM.yyyy form.
            Office.ExportPersonendatenToExcel("Stundenverwaltung", string.Format("Stundenverwaltung {0:dd.MM.yyyy}", DateTime.Today), tabellenKopf, inhalt);
        }

        /// <summary>
        /// Only paged scopes hold more rows than they show, so only they offer loading everything.
        /// </summary>
        private bool CanExecuteLoadAll()
        {
            return !string.IsNullOrEmpty(_loadType);
        }

        /// <summary>
        /// Switches the pager to one page of unlimited size and reloads the whole scope, filtered,
        /// into Stunden or StundenView. _alleDaten and AnzDatensaetze keep their values.
        /// </summary>
        private void ExecuteLoadAll()
        {

            if (CurrentPager != null)
            {
                CurrentPager.PageIndex = 0;
                CurrentPager.PageSize = int.MaxValue;
            }

            if (_alleDaten != null && _alleDaten.Count > 0 && (_loadType == "UpdateMonth" || _loadType == "UpdateYear"))
            {
                Stunden.Clear();

                var filteredStunden = filterStunden(
                    _alleDaten
                    );

                InitStunden(filteredStunden);
            }
            else
            {
                switch (_loadType)
                {
                    case "Update":
                        Stunden.Clear();
                        // Unreleased entries again, this time without the 100-row cut.
                        var stunden = DBService.BDE.v_std_alle.Where(o => o.std_freigabe == false).OrderByDescending(o => o.std_datum).ThenBy(o => o.per_guiname).ToList();
                        var fs = filterStunden(stunden);
                        InitStunden(fs);
                        break;
                    case "UpdateAll":
                        Stunden.Clear();
                        var id = TableTxt.GetProjektStatusAktivId();
                        if (StundenView != null) StundenView.Clear();
                        // The query result is filtered in a second step, and the property then
                        // points to the filtered list.
                        StundenView = DBService.BDE.v_std_alle.Where(o => o.txt_projstatus_id == id).OrderByDescending(o => o.std_datum).ThenBy(o => o.proj_guiname).ToList();
                        StundenView = filterStunden(StundenView);
                        OnPropertyChanged(() => StundenView);
                        break;
                    case "UpdateYear":
                        Stunden.Clear();
                        if (StundenView != null) StundenView.Clear();
                        StundenView = DBService.BDE.v_std_alle.Where(o => o.jahr == _jahr).OrderByDescending(o => o.std_datum).ThenBy(o => o.proj_guiname).ToList();
                        StundenView = filterStunden(StundenView);
                        OnPropertyChanged(() => StundenView);
                        break;
                    case "UpdateMonth":
                        Stunden.Clear();
                        var any = DBService.BDE.v_std_alle.Where(o => o.jahr == _jahr && o.monat == _monat).OrderByDescending(o => o.std_datum).ThenBy(o => o.per_guiname).ToList();
                        var filter = filterStunden(any);
                        InitStunden(filter);
                        break;
                    case "UpdateDay":
                        Stunden.Clear();
                        var vuch = DBService.BDE.v_std_alle.Where(o => o.std_datum == _day).OrderBy(o => o.per_guiname).ToList();
                        var orth = filterStunden(vuch);
                        InitStunden(orth);
                        break;
                    case "UpdatePer":
                        Stunden.Clear();
                        var stundens = DBService.BDE.v_std_alle.Where(o => o.per_id == _per_id).OrderByDescending(d => d.std_datum).ThenBy(d => d.proj_guiname).ToList();
                        var stunden1 = filterStunden(stundens);
                        InitStunden(stunden1);
                        break;
                }
            }
        }

        private bool CanExecuteLoadAllProjects()
        {
            // Offered only until the flag is set; nothing in this model sets it back.
            return TableStundenerfProj.LoadAllProjects == false;
        }

        private void ExecuteLoadAllProjects()
        {
            TableStundenerfProj.LoadAllProjects = true;
            OnPropertyChanged(() => TableStundenerfProj.LoadAllProjects);
            // The reload is called without await, so the project list may refresh after the
            // command returns.
            TableStundenerfProj.ReloadAsync();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Both modes return to the first page. A paged view uses 100 rows per page, matching the
        /// 100 in ChangePage and the Take calls; disabled shows everything on one page. Without a
        /// pager nothing happens, and the CurrentPager setter applies the size once the pager
        /// arrives.
        /// </summary>
        private void InitPager(bool disabled = false)
        {
            if (CurrentPager != null)
            {
                if (!disabled)
                {
                    CurrentPager.PageIndex = 0;
                    CurrentPager.PageSize = 100;
                }
                else
                {
                    CurrentPager.PageIndex = 0;
                    CurrentPager.PageSize = int.MaxValue;
                }
            }
        }

        #endregion


    }

}
