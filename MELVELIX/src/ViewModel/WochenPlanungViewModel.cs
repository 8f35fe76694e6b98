/*
 * Runs the weekly staff and vehicle planning view for one location: employees and vehicles are
 * dropped onto construction-site rows of a grid, and each booking is written to the database at
 * once. Update fills in-memory lists with all plans, bookings, site plans, sites and vehicles from
 * four weeks before the current week onward, then selects a week. Selecting a week loads
 * attendance, rebuilds the employee and vehicle pick lists with their per-day status, and rebuilds
 * the grid. Every add or remove saves, re-reads the affected five-day slice into the cached lists,
 * and then rebuilds rows from those lists. The export writes the selected week into a spreadsheet
 * template.
 */
using MELVELIX.BDEService;
using MELVELIX.Service;
using MELVELIX.Utilities;
using BDEModel;
using GalaSoft.MvvmLight.CommandWpf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace MELVELIX.ViewModel
{
    /// <summary>
    /// Holds all planning data as lists that act as a cache over the database. Reads for the grid,
    /// the status flags and the export go only to these lists, so each write path must re-read its
    /// slice after saving or the screen falls behind the database.
    /// </summary>
    public class WochenplanungViewModel:BaseViewModel
    {
        /// <summary>
        /// Assigned from outside, and it must be set before Update runs, because Update reads its
        /// column count and later code rebinds it and feeds it rows.
        /// </summary>
        public RadGridView gridBaustellen;
        /// <summary>
        /// Only sites whose client record has this location id are kept in the site list, and
        /// attendance is requested for this location.
        /// </summary>
        private int _standortId;

        private ObservableCollection<WocheAuswahl> _wochen;
        private WocheAuswahl _woche;

        private ObservableCollection<BookingRow> _table;
        /// <summary>
        /// These five lists are filled by Update with rows dated on or after four weeks before the
        /// current week. The three booking lists are later patched per project and day window by
        /// the saveAndRefresh methods.
        /// </summary>
        private List<wochenplan> _alleWochenplaene;
        private List<v_wpfz> _alleWpfz;
        private List<v_wpma> _alleWpma;
        private List<v_wptempma> _alleWptempma;
        private List<projplan> _alleProjPlan;
        private List<v_projekteInPanelbar> _alleBaustellen;
        private List<fahrzeug> _alleFahrzeuge;
        private ObservableCollection<FahrzeugAuswahl> _fahrzeuge;
        private List<MELVELIX.BDEService.maHolder> _alleMitarbeiter;
        /// <summary>
        /// Attendance per day, keyed by the exact date at midnight. A day is fetched from the
        /// service once and then reused for every later week switch.
        /// </summary>
        private Dictionary<DateTime, List<MELVELIX.BDEService.maHolder>> _alleMitarbeiterProTag;
        private ObservableCollection<MitarbeiterAuswahl> _mitarbeiter;

        private List<v_per> _alleVPer;
        private List<tempma> _alleTempma;

        /// Kommando zum Exportieren nach Excel
        public RelayCommand ExcelExportCommand { get; set; }

        /// <summary>
        /// Copied from the security settings loaded in the constructor, so a change in rights takes
        /// effect only for a new instance.
        /// </summary>
        public bool isReadOnly { get; set; }

        /// <summary>
        /// Day offset from today to the Monday of the previous week. It stays between -13 and -7
        /// and is the anchor for the data window, the week list and the default week.
        /// </summary>
        private int _offsetMontagVorEinerWoche = 0;

        /// <summary>
        /// LoadSecurity runs only after the security name is set, and isReadOnly reads its result.
        /// The collections are created here so that loadFahrzeuge, loadMitarbeiter and the grid can
        /// clear and fill the same instances that the view binds to.
        /// </summary>
        public WochenplanungViewModel(int standortId = 1)
        {
            ViewModelSecName = "DispositionViewModel";
            LoadSecurity();
            isReadOnly = Sec.IsModelReadOnly;

            ExcelExportCommand = new RelayCommand(excelExport, canExcelExport);

            _standortId = standortId;
            // Example: on a Wednesday the offset is -9, which lands on the Monday one week and two
            // days back. On a Monday it is -7, which is exactly one week back.
            switch(DateTime.Now.DayOfWeek)
            {
                case DayOfWeek.Monday: _offsetMontagVorEinerWoche = -7; break;
                case DayOfWeek.Tuesday: _offsetMontagVorEinerWoche = -8; break;
                case DayOfWeek.Wednesday: _offsetMontagVorEinerWoche = -9; break;
                case DayOfWeek.Thursday: _offsetMontagVorEinerWoche = -10; break;
                case DayOfWeek.Friday: _offsetMontagVorEinerWoche = -11; break;
                case DayOfWeek.Saturday: _offsetMontagVorEinerWoche = -12; break;
                case DayOfWeek.Sunday: _offsetMontagVorEinerWoche = -13; break;
            }
            _fahrzeuge = new ObservableCollection<FahrzeugAuswahl>();

            _alleMitarbeiter = new List<maHolder>();
            _alleMitarbeiterProTag = new Dictionary<DateTime, List<maHolder>>();
            _mitarbeiter = new ObservableCollection<MitarbeiterAuswahl>();
            _table = new ObservableCollection<BookingRow>();
        }

        /// <summary>
        /// Must run after gridBaustellen is set. It loads everything dated on or after the previous
        /// week's Monday minus 21 days, four weeks before the current Monday, keeps only sites of
        /// this location, builds the grid columns once, and then selects the default week, which
        /// triggers all loading through the Woche setter.
        /// </summary>
        public void Update()
        {

            // Daten aus der Datenbank holen
            _alleWochenplaene = DBService.BDE.wochenplan.Where(p => p.wochenplan_datum >= DateTime.Now.AddDays(_offsetMontagVorEinerWoche - 21)).ToList();
            _alleWpfz = DBService.BDE.v_wpfz.Where(p => p.wochenplan_datum >= DateTime.Now.AddDays(_offsetMontagVorEinerWoche - 21)).ToList();
            _alleWpma = DBService.BDE.v_wpma.Where(p => p.wochenplan_datum >= DateTime.Now.AddDays(_offsetMontagVorEinerWoche - 21)).ToList();
            _alleWptempma = DBService.BDE.v_wptempma.Where(p => p.wochenplan_datum >= DateTime.Now.AddDays(_offsetMontagVorEinerWoche - 21)).ToList();
            // Site plans decide which projects show up and how many employee slots a day needs, so
            // the site list below is built only from projects that appear here.
            _alleProjPlan = DBService.BDE.projplan.Where(p => p.projplan_datum >= DateTime.Now.AddDays(_offsetMontagVorEinerWoche - 21)).ToList();

            // alle Projekte des letzen Zeitraums laden
            var alleProjekteDesZeitraums = _alleProjPlan.Select(p => p.proj_id).Distinct().ToList();
            // The clients are loaded once so that the location check inside the loop does not
            // query the database for each project.
            var alleMandanten = DBService.BDE.mandant.ToList();
            _alleBaustellen = new List<v_projekteInPanelbar>();
            // One query per distinct project. A project missing from the site query, or one whose
            // client is missing or belongs to another location, is dropped and never appears in
            // the grid or the export.
            foreach (var projId in alleProjekteDesZeitraums)
            {
                var proj = DBService.BDE.v_projekteInPanelbar.Where(p => p.proj_id == projId).FirstOrDefault();
                if(proj == null) continue;
                var mandant = alleMandanten.Where(m => m.mandant_id == proj.mandant_id).FirstOrDefault();
                if(mandant == null || mandant.standort_id != _standortId) continue;
                _alleBaustellen.Add(proj);
            }
            // All vehicles are loaded without a location filter, so the vehicle pick list always
            // shows the whole fleet.
            _alleFahrzeuge = DBService.BDE.fahrzeug.ToList();

            // Falls noch nicht gemacht die Spalten des Grids erstellem
            if (gridBaustellen.Columns.Count == 0) initBaustellenGrid();

            // Default sollte die nächste Kalenderwoche angezeigt werden
            var wochenStart = DateTime.Now.Date.AddDays(_offsetMontagVorEinerWoche + 7);
            // Today's date plus offset + 7 is the Monday of the current week. On a Thursday, for
            // example, -10 + 7 = -3 goes back to this Monday. Wochen contains an entry with
            // exactly that date, because its loop steps through offset + 7.
            var akt = Wochen.Where(w => w.Von == wochenStart).FirstOrDefault();
            // If no entry matches, Woche stays unset, nothing is loaded, and the export command
            // stays disabled.
            if(akt != null)
            {
                Woche = akt;
            }
        }

        // Vom Drag Drop Event gerufen
        public void DragDropGrid(string sourceGrid, IEnumerable<object> items, int projId, string columnName)
        {
            // Placeholder date for column names that are not mapped below. With it, the site-day
            // check in addMitarbeiter and addFahrzeug finds no plan unless one exists for that
            // date, so such drops add nothing.
            var datum = new DateTime(2000, 1, 1);
            bool ganzeWoche = false;
            // The column names are the Name values set in initBaustellenGrid. A drop on an
            // employee column or on a vehicle column of the same weekday gives the same date, so
            // the dropped item, not the column, decides what is booked.
            switch (columnName)
            {
                // A drop on the site name column books Monday to Friday. Each of the five days is
                // still checked separately in the add methods.
                case "Baustelle": datum = _woche.Von; ganzeWoche = true; break;
                case "MaMo": case "FzMo": datum = _woche.Von; break;
                case "MaDi": case "FzDi": datum = _woche.Von.AddDays(1); break;
                case "MaMi": case "FzMi": datum = _woche.Von.AddDays(2); break;
                case "MaDo": case "FzDo": datum = _woche.Von.AddDays(3); break;
                case "MaFr": case "FzFr": datum = _woche.Von.AddDays(4); break;
            }
            // The source grid name decides the cast. An item of the other type becomes null
            // through "as" and is not checked here.
            switch (sourceGrid)
            {
                case "gridMitarbeiterAuswahl":
                    foreach (var item in items)
                    {
                        var mAuswahl = item as MitarbeiterAuswahl;
                        addMitarbeiter(projId, mAuswahl, datum, ganzeWoche);
                        // Refreshed again after each item, because the add can change the item's
                        // per-day booking counts.
                        setMaPlannedStatusForWeek(mAuswahl, _woche.Von);
                    }
                    break;
                case "gridFahrzeugAuswahl":
                    foreach (var item in items)
                    {
                        var fAuswahl = item as FahrzeugAuswahl;
                        addFahrzeug(projId, fAuswahl, datum, ganzeWoche);
                        fAuswahl.setStatusAuswahl(false);
                    }
                    break;
            }
            // Rebuilds every row of the week once after all items are booked, instead of once per
            // item.
            loadWoche(_woche.Von);
        }

        /// <summary>
        /// Called from a grid cell. removeMitarbeiter deletes the booking and rebuilds the grid,
        /// and the matching pick-list entry is then found by both id and type, because an employee
        /// and a temporary worker can share an id.
        /// </summary>
        public void removeMaGrid(MaCell cell)
        {
            removeMitarbeiter(cell.maId, cell.maType, cell.Row.ProjId, cell.Date);
            var ma = _mitarbeiter.Where(m => m.Id == cell.maId && m.maType == cell.maType).FirstOrDefault();
            if (ma != null)
            {
                setMaPlannedStatusForWeek(ma, _woche.Von);
            }
        }

        /// <summary>
        /// Same flow as removeMaGrid for vehicles. The pick-list entry is found by vehicle id
        /// alone.
        /// </summary>
        public void removeFzGrid(FzCell cell)
        {
            removeFahrzeug(cell.fzId, cell.Row.ProjId, cell.Date);
            var fz = _fahrzeuge.Where(f => f.Fahrzeug.fahrzeug_id == cell.fzId).FirstOrDefault();
            if (fz != null)
            {
                setFzPlannedStatusForWeek(fz, _woche.Von);
            }
        }

        /// <summary>
        /// Built once, on first access, and cached. Each entry starts on a Monday at midnight, so
        /// its Von can be compared directly with the stored plan dates.
        /// </summary>
        public ObservableCollection<WocheAuswahl> Wochen
        {
            get
            {
                if (_wochen == null)
                {
                    _wochen = new ObservableCollection<WocheAuswahl>();

                    // The loop runs from offset - 70 to at most 70 in steps of 7. On a Monday that
                    // is -77, -70, ... 70, and on a Sunday it is -83 ... 64, which gives 22 weeks
                    // on any weekday: eleven before the current week, the current week itself, and
                    // ten after it.
                    for (int i = _offsetMontagVorEinerWoche - 70; i <= 70; i = i + 7)
                    {
                        DateTime woStart = DateTime.Now.Date.AddDays(i);
                        WocheAuswahl wa = new WocheAuswahl(woStart);
                        // offset + 7 is the current week's Monday, which is the same week that
                        // Update selects as the default.
                        if (i == _offsetMontagVorEinerWoche + 7)
                        {
                            wa.Hintergrund = BrushesExt.MiddleGreen; // nächste Woche hervorheben
                        }
                        _wochen.Add(wa);
                    }
                }
                return _wochen;
            }
        }

        /// <summary>
        /// Setting a week drives every reload. Attendance must load first, because the vehicle and
        /// grid steps do not need it but each employee's status reads the per-day attendance cache.
        /// A null value would fail when Von is read.
        /// </summary>
        public WocheAuswahl Woche
        {
            get
            {
                return _woche;
            }
            set
            {
                _woche = value;
                BusyIndicator.SetBusy();
                OnPropertyChanged(() => Woche);
                loadMitarbeiter(_woche.Von);
                loadFahrzeuge(_woche.Von);
                loadWoche(_woche.Von);
            }
        }

        public ObservableCollection<FahrzeugAuswahl> Fahrzeuge
        {
            get
            {
                return _fahrzeuge;
            }
            set
            {
                _fahrzeuge = value;
                OnPropertyChanged(() => Fahrzeuge);
            }
        }

        public ObservableCollection<MitarbeiterAuswahl> Mitarbeiter
        {
            get
            {
                return _mitarbeiter;
            }
            set
            {
                _mitarbeiter = value;
                OnPropertyChanged(() => Mitarbeiter);
            }
        }

        /// <summary>
        /// Rebuilds the vehicle pick list from the full fleet. The status of each vehicle is
        /// computed for the currently selected week, read from _woche.
        /// </summary>
        private void loadFahrzeuge(DateTime startDate)
        {
            _fahrzeuge.Clear();
            foreach (fahrzeug fz in _alleFahrzeuge)
            {
                FahrzeugAuswahl fza = new FahrzeugAuswahl(fz);
                // Marks each weekday as free or booked before the item is added, so the view never
                // shows an entry without status.
                setFzPlannedStatusForWeek(fza, _woche.Von);
                _fahrzeuge.Add(fza);
            }
        }

        /// <summary>
        /// Staff attendance is fetched per day and cached by date, so switching back to a week does
        /// not ask the service again. The weekly list is the union of all five days, with people
        /// removed by id and type when they appear on several days.
        /// </summary>
        private void loadMitarbeiter(DateTime startDate)
        {
            List<maHolder> alleMitarbeiterZuDiesemStandort = new List<maHolder>();
            // Mitarbeiter zu dieser Woche laden, da die Anwesenheit von Mitarbeiter auch von der Woche abhängt, müssen alle Mitarbeiter der Woche geholt werden
            for (int i = 0; i <= 4; i++)
            {
                // The dictionary key is this exact DateTime. startDate must therefore be a Monday
                // at midnight, or the cache misses on every call and isMitarbeiterAvailable cannot
                // find the day.
                var d = startDate.AddDays(i);
                // nur mitarbeiter die am tag noch nicht geladen sind holen
                if (!_alleMitarbeiterProTag.ContainsKey(d) || _alleMitarbeiterProTag[d] == null)
                {
                    // The service result is sorted by type, then by name, before it is cached.
                    // Each later read of the cache sees that order.
                    _alleMitarbeiterProTag[d] = MELVELIX.Service.BDEServiceClient.Service.GetAnwesendeMitarbeiter(d, _standortId).OrderBy(m => m.type).ThenBy(m => m.name).ToList();
                }
                foreach(var ma in _alleMitarbeiterProTag[d])
                {
                    // Linear search on id plus type. The first occurrence in Monday-to-Friday
                    // order is kept, and later duplicates are dropped.
                    if (!alleMitarbeiterZuDiesemStandort.Any(m => m.id == ma.id && m.type == ma.type)) alleMitarbeiterZuDiesemStandort.Add(ma);
                }
            }
            // The union is sorted again, because adding people day by day breaks the order across
            // days.
            _alleMitarbeiter = alleMitarbeiterZuDiesemStandort.OrderBy(m => m.type).ThenBy(m => m.name).ToList();

            _mitarbeiter.Clear();
            foreach (var ma in _alleMitarbeiter)
            {
                var mav = new MitarbeiterAuswahl(ma);
                // Runs after the loop above has filled all five days of the cache, which this
                // status check needs.
                setMaPlannedStatusForWeek(mav, _woche.Von);
                _mitarbeiter.Add(mav);
            }
        }

        /// <summary>
        /// Sorts in place by clearing and refilling the same collection, so a view bound to this
        /// instance keeps its binding.
        /// </summary>
        private void SortFahrzeuge(ObservableCollection<FahrzeugAuswahl> fahrzeuge)
        {
            var sortiert = new ObservableCollection<FahrzeugAuswahl>(fahrzeuge.OrderBy(f => f.Fahrzeug.fahrzeug_nr));
            fahrzeuge.Clear();
            fahrzeuge.AddRange(sortiert);
        }

        /// <summary>
        /// Same in-place approach, ordering by type and then by name, like the order in which the
        /// attendance list is built.
        /// </summary>
        private void SortMitarbeiter(ObservableCollection<MitarbeiterAuswahl> mitarbeiter)
        {
            var m = new ObservableCollection<MitarbeiterAuswahl>(mitarbeiter.OrderBy(f => f.maType).ThenBy(f => f.Name));
            mitarbeiter.Clear();
            mitarbeiter.AddRange(m);
        }

        // Wochenplan vom Cache abholen
        // Datum muss auf den Mo der gewählten Woche geschnittten sein
        private int getWochenplanId(DateTime datum, int projId, bool noCreate = false)
        {


            // Matches the exact date and project against the cached plans. A date with a time part
            // never matches and leads to a second plan being created for the same day.
            var wpBs = _alleWochenplaene.Where(w => w.wochenplan_datum == datum && w.proj_id == projId).FirstOrDefault();
            if (wpBs != null)
            {
                return wpBs.wochenplan_id;
            }
            else
            {
                // Used by the remove paths, so that deleting from an empty cell never creates an
                // empty plan.
                if(noCreate)
                {
                    return -1;
                }
                else
                {
                    // Creates the day plan for this project and saves it at once, because the
                    // bookings inserted next need its id.
                    wochenplan wp = new wochenplan();
                    wp.wochenplan_datum = datum;
                    wp.proj_id = projId;
                    DBService.BDE.AddTowochenplan(wp);
                    DBService.BDE.SaveChanges();
                    // Added to the cache after saving, so the next lookup for the same day and
                    // project finds this plan instead of creating another.
                    _alleWochenplaene.Add(wp);
                    return wp.wochenplan_id;
                }
            }
        }

        /// <summary>
        /// Saves pending changes, then replaces every cached vehicle booking of this project from
        /// datum to datum + 4 with a fresh read. Bookings made through the entity set show up in
        /// the v_wpfz query only after they are saved.
        /// </summary>
        private void saveAndRefreshFz(DateTime datum, int projId)
        {
            DBService.BDE.SaveChanges();

            // Copied with ToList first, because removing from _alleWpfz while enumerating a query
            // over it would throw.
            var alteWpfz = _alleWpfz.Where(w => w.wochenplan_datum >= datum && w.wochenplan_datum <= datum.AddDays(4) && w.proj_id == projId).ToList();
            foreach (var wpfz in alteWpfz)
            {
                _alleWpfz.Remove(wpfz);
            }

            var neueWpfz = DBService.BDE.v_wpfz.Where(p => p.wochenplan_datum >= datum && p.wochenplan_datum <= datum.AddDays(4) && p.proj_id == projId).ToList();
            foreach (var wpfz in neueWpfz)
            {
                _alleWpfz.Add(wpfz);
            }
        }

        /// <summary>
        /// Same save and re-read cycle for employee bookings. The isMaPlanned and setMaPlanned
        /// methods read only this cached list.
        /// </summary>
        private void saveAndRefreshMa(DateTime datum, int projId)
        {
            DBService.BDE.SaveChanges();

            var alteWpma = _alleWpma.Where(w => w.wochenplan_datum >= datum && w.wochenplan_datum <= datum.AddDays(4) && w.proj_id == projId).ToList();
            foreach (var wpma in alteWpma)
            {
                _alleWpma.Remove(wpma);
            }

            var neueWpma = DBService.BDE.v_wpma.Where(p => p.wochenplan_datum >= datum && p.wochenplan_datum <= datum.AddDays(4) && p.proj_id == projId).ToList();
            foreach (var wpma in neueWpma)
            {
                _alleWpma.Add(wpma);
            }
        }

        /// <summary>
        /// Same save and re-read cycle for temporary-worker bookings, which are kept apart from
        /// employee bookings and matched by tempma_id.
        /// </summary>
        private void saveAndRefreshTempMa(DateTime datum, int projId)
        {
            DBService.BDE.SaveChanges();

            var alteWptempma = _alleWptempma.Where(w => w.wochenplan_datum >= datum && w.wochenplan_datum <= datum.AddDays(4) && w.proj_id == projId).ToList();
            foreach (var wptempma in alteWptempma)
            {
                _alleWptempma.Remove(wptempma);
            }

            var neueWptempma = DBService.BDE.v_wptempma.Where(p => p.wochenplan_datum >= datum && p.wochenplan_datum <= datum.AddDays(4) && p.proj_id == projId).ToList();
            foreach (var wptempma in neueWptempma)
            {
                _alleWptempma.Add(wptempma);
            }
        }

        /// <summary>
        /// Counts this vehicle's bookings across all projects from startDate to startDate + 4 in
        /// the cache. One booking is enough to return true.
        /// </summary>
        private bool isFzPlannedForWeek(fahrzeug fz, DateTime startDate)
        {
            var anz = _alleWpfz.Where(w => w.wochenplan_datum >= startDate && w.wochenplan_datum <= startDate.AddDays(4) && w.fahrzeug_id == fz.fahrzeug_id).Count();
            if (anz > 0) return true; else return false;
        }

        /// <summary>
        /// The type decides which booking list is searched. An employee and a temporary worker with
        /// the same id are never mixed up.
        /// </summary>
        private bool isMaPlannedForWeek(MitarbeiterAuswahl ma, DateTime startDate)
        {
            if (ma.maType == BDEService.MitarbeiterType.Angestellt)
            {
                var anz = _alleWpma.Where(w => w.wochenplan_datum >= startDate && w.wochenplan_datum <= startDate.AddDays(4) && w.per_id == ma.Id).Count();
                if (anz > 0) return true; else return false;
            }
            else
            {
                var anz = _alleWptempma.Where(w => w.wochenplan_datum >= startDate && w.wochenplan_datum <= startDate.AddDays(4) && w.tempma_id == ma.Id).Count();
                if (anz > 0) return true; else return false;
            }
        }

        /// <summary>
        /// For each day from Monday to Friday, this writes attendance from the per-day cache and
        /// the number of bookings on all projects. A count above 1 shows that a person is booked
        /// twice on one day.
        /// </summary>
        private void setMaPlannedStatusForWeek(MitarbeiterAuswahl ma, DateTime startDate)
        {
            for (int i = 0; i <= 4; i++)
            {
                var tag = startDate.AddDays(i);
                // Reads _alleMitarbeiterProTag[tag] directly. If loadMitarbeiter has not cached
                // that day, the dictionary lookup throws.
                bool isAvailable = isMitarbeiterAvailable(ma, tag);
                ma.setStatusAnwesendTag(tag.DayOfWeek, isAvailable);

                int anzMa = 0;
                if (ma.maType == BDEService.MitarbeiterType.Angestellt)
                {
                    anzMa = _alleWpma.Where(w => w.wochenplan_datum == tag && w.per_id == ma.Id).Count();
                }
                else
                {
                    anzMa = _alleWptempma.Where(w => w.wochenplan_datum == tag && w.tempma_id == ma.Id).Count();
                }
                ma.setStatusEingeplantTag(tag.DayOfWeek, anzMa);
            }
        }


        /// <summary>
        /// true means the vehicle has no booking on any project that day. Its availability is based
        /// only on bookings, with no attendance involved.
        /// </summary>
        private void setFzPlannedStatusForWeek(FahrzeugAuswahl fza, DateTime startDate)
        {
            for (int i = 0; i <= 4; i++)
            {
                var tag = startDate.AddDays(i);
                var anz = _alleWpfz.Where(w => w.wochenplan_datum == tag && w.fahrzeug_id == fza.Fahrzeug.fahrzeug_id).Count();
                if(anz > 0)
                {
                    fza.setStatusTag(tag.DayOfWeek, false);
                }
                else
                {
                    fza.setStatusTag(tag.DayOfWeek, true);
                }
            }
        }

        // prüft ob an dem Tag generell verplant werden darf, d.h. ob für die Baustelle an dem Tag Personal benötigt wird
        private bool isBaustelleAvailable(int projId, DateTime datum)
        {
            // A site can be booked on a day only if a site plan with a count above zero exists for
            // that exact date. With no plan, or only zero counts, the day is skipped.
            var pp = _alleProjPlan.Where(p => p.proj_id == projId && p.projplan_anzahl > 0 && p.projplan_datum == datum).FirstOrDefault();
            return pp != null ? true : false;
        }

        private bool isMitarbeiterAvailable(MitarbeiterAuswahl mitarbeiter, DateTime datum)
        {
            // Attendance is matched by id and type in the cached list for that exact date, which
            // must already be loaded.
            var mitarbeiterx = _alleMitarbeiterProTag[datum].Where(m => m.id == mitarbeiter.Id && m.type == mitarbeiter.maType).FirstOrDefault();
            return mitarbeiterx != null ? true : false;
        }

        /// <summary>
        /// Books one person on one day, or on Monday to Friday when ganzeWoche is set. Days without
        /// a site plan are skipped, and so are days where the person is already booked on this
        /// project. Each inserted day is saved and re-read at once.
        /// </summary>
        private void addMitarbeiter(int projId, MitarbeiterAuswahl m, DateTime startDatum, bool ganzeWoche)
        {
            // Anzahl der Tage
            int anzTage = 0;
            // anzTage 4 with an inclusive loop gives five days. For a single-day drop it is 0,
            // which gives one pass.
            if (ganzeWoche) anzTage = 4;
            // Jeden Tag einfügen
            for (int i=0; i <= anzTage; i++)
            {
                // Datum
                var datum = startDatum.AddDays(i);
                // prüfen ob die Baustelle geöffnet/benötigt ist
                if (!isBaustelleAvailable(projId, datum))
                {
                    continue; 
                }
                // Every day is checked for attendance. An absent person is skipped for a
                // whole-week drop, and the user is asked about a single-day drop.
                if (!isMitarbeiterAvailable(m, datum))
                {
                    // For a whole-week drop, absent days are skipped without asking, so one drop
                    // never raises up to five questions.
                    if (ganzeWoche)
                    {
                        continue; // bei der ganzen Woche jeden Tag prüfen
                    }
                    else
                    {
                        if(!BDEMessage.ShowQuestion("Der Mitarbeiter " + m.Name + " arbeitet am " + datum.ToShortDateString() + " nicht. Soll er an diesem Tag trotzdem eingeplant werden?"))
                        {
                            continue;
                        }
                    }
                }

                // Creates and saves the day plan if needed, even when the duplicate check below
                // then skips the day.
                int wpId = getWochenplanId(datum, projId); // Lazy Load
                if (m.maType == BDEService.MitarbeiterType.Angestellt)
                {
                    // Duplicate check against the cache, scoped to this project's plan for the
                    // day. The same person can still be booked on another project the same day.
                    var al = _alleWpma.Where(w => w.wochenplan_id == wpId && w.per_id == m.Id).Count();
                    if (al > 0)
                    {
                        continue;
                    }
                    wpma wpMa = new wpma();
                    wpMa.wochenplan_id = wpId;
                    wpMa.per_id = m.Id;
                    DBService.BDE.AddTowpma(wpMa);
                    // Saving per day keeps the cache current before the next pass, so a later day
                    // of the same drop sees earlier inserts.
                    saveAndRefreshMa(datum, projId);
                }
                else
                {
                    var al = _alleWptempma.Where(w => w.wochenplan_id == wpId && w.tempma_id == m.Id).Count();
                    if (al > 0)
                    {
                        continue;
                    }
                    wptempma wpTempMa = new wptempma();
                    wpTempMa.wochenplan_id = wpId;
                    wpTempMa.tempma_id = m.Id;
                    DBService.BDE.AddTowptempma(wpTempMa);
                    saveAndRefreshTempMa(datum, projId);
                }

            }
            // einplanungsstatus neu auswerten, da Anzahl der Einplanungen möglicherweise geändert
            setMaPlannedStatusForWeek(m, _woche.Von);
        }

        /// <summary>
        /// Deletes one booking of one person from one site day. The booking is looked up in the
        /// database, not in the cache, and the cache slice is re-read only if something was
        /// deleted.
        /// </summary>
        private void removeMitarbeiter(int maId, MitarbeiterType maType, int projId, DateTime datum)
        {
            // With no plan for that day and project there is nothing to delete. The method then
            // returns before the grid reload.
            int wpId = getWochenplanId(datum, projId, noCreate: true);
            if(wpId == -1) return;
            if (maType == BDEService.MitarbeiterType.Angestellt)
            {
                wpma tmp = DBService.BDE.wpma.Where(w => w.wochenplan_id == wpId && w.per_id == maId).FirstOrDefault();
                if (tmp != null)
                {
                    DBService.BDE.DeleteObject(tmp);
                    saveAndRefreshMa(datum, projId);
                }
            }
            else
            {
                wptempma tmp = DBService.BDE.wptempma.Where(w => w.wochenplan_id == wpId && w.tempma_id == maId).FirstOrDefault();
                if (tmp != null)
                {
                    DBService.BDE.DeleteObject(tmp);
                    saveAndRefreshTempMa(datum, projId);
                }
            }
            // Reloads the whole week, whether or not a row was found and deleted.
            loadWoche(_woche.Von);
        }

        /// <summary>
        /// Books a vehicle on one day, or on Monday to Friday, skipping only days without a site
        /// plan.
        /// </summary>
        private void addFahrzeug(int projId, FahrzeugAuswahl f, DateTime startDatum, bool ganzeWoche)
        {
            // Anzahl der Tage
            int anzTage = 0;
            if (ganzeWoche) anzTage = 4;
            // Jeden Tag einfügen
            for (int i = 0; i <= anzTage; i++)
            {
                // Datum
                var datum = startDatum.AddDays(i);
                // prüfen ob die Baustelle geöffnet/benötigt ist
                if (!isBaustelleAvailable(projId, datum))
                {
                    continue;
                }

                // Lazily creates the day plan, as in addMitarbeiter.
                int wpId = getWochenplanId(datum, projId); // Lazy Load

                wpfz wpFz = new wpfz();
                wpFz.wochenplan_id = wpId;
                wpFz.fahrzeug_id = f.Fahrzeug.fahrzeug_id;
                DBService.BDE.AddTowpfz(wpFz);
                // Saved and re-read per day, so setFzPlannedStatusForWeek below sees all new
                // bookings.
                saveAndRefreshFz(datum, projId);
            }
            // einplanungsstatus neu auswerten, da Anzahl der Einplanungen möglicherweise geändert
            setFzPlannedStatusForWeek(f, _woche.Von);
    }

        /// <summary>
        /// Mirrors removeMitarbeiter for vehicles: it looks up the database row by plan id and
        /// vehicle id, deletes it, re-reads the slice, and reloads the week.
        /// </summary>
        private void removeFahrzeug(int fzId, int projId, DateTime datum)
        {
            int wpId = getWochenplanId(datum, projId, noCreate: true);
            if (wpId == -1) return;
            wpfz fz = DBService.BDE.wpfz.Where(w => w.wochenplan_id == wpId && w.fahrzeug_id == fzId).FirstOrDefault();
            if (fz != null)
            {
                DBService.BDE.DeleteObject(fz);
                saveAndRefreshFz(datum, projId);
            }
            loadWoche(_woche.Von);
        }

        /// Methode zum definieren der Spalten für die Baustellen Gridview
        private void initBaustellenGrid()
        {
            // The column names here are the strings that DragDropGrid switches on. Renaming a
            // column breaks the date mapping for drops on it.
            var grdColBaustelle = new GridViewDataColumn();
            grdColBaustelle.Name = "Baustelle";
            grdColBaustelle.Header = "Baustelle";
            grdColBaustelle.DataMemberBinding = new System.Windows.Data.Binding("Projekt.Content");
            gridBaustellen.Columns.Add(grdColBaustelle);

            // Each employee column gets the custom cell style selector, and the vehicle columns do
            // not. Each column binds to the Content of the matching cell property on BookingRow.
            var grdColMaMo = new GridViewDataColumn()
            {
                Name = "MaMo",
                Header = "Montag",
                DataMemberBinding = new System.Windows.Data.Binding("MaMo.Content"),
                CellStyleSelector = new CustomMaCellStyle()
            };
            gridBaustellen.Columns.Add(grdColMaMo);

            var grdColFzMo = new GridViewDataColumn();
            grdColFzMo.Name = "FzMo";
            grdColFzMo.Header = "Fahrzeuge";
            grdColFzMo.DataMemberBinding = new System.Windows.Data.Binding("FzMo.Content");
            gridBaustellen.Columns.Add(grdColFzMo);

            var grdColMaDi = new GridViewDataColumn()
            {
                Name = "MaDi",
                Header = "Dienstag",
                DataMemberBinding = new System.Windows.Data.Binding("MaDi.Content"),
                CellStyleSelector = new CustomMaCellStyle()
            };
            gridBaustellen.Columns.Add(grdColMaDi);

            var grdColFzDi = new GridViewDataColumn();
            grdColFzDi.Name = "FzDi";
            grdColFzDi.Header = "Fahrzeuge";
            grdColFzDi.DataMemberBinding = new System.Windows.Data.Binding("FzDi.Content");
            gridBaustellen.Columns.Add(grdColFzDi);

            var grdColMaMi = new GridViewDataColumn()
            {
                Name = "MaMi",
                Header = "Mittwoch",
                DataMemberBinding = new System.Windows.Data.Binding("MaMi.Content"),
                CellStyleSelector = new CustomMaCellStyle()
            };
            gridBaustellen.Columns.Add(grdColMaMi);

            var grdColFzMi = new GridViewDataColumn();
            grdColFzMi.Name = "FzMi";
            grdColFzMi.Header = "Fahrzeuge";
            grdColFzMi.DataMemberBinding = new System.Windows.Data.Binding("FzMi.Content");
            gridBaustellen.Columns.Add(grdColFzMi);

            var grdColMaDo = new GridViewDataColumn()
            {
                Name = "MaDo",
                Header = "Donnerstag",
                DataMemberBinding = new System.Windows.Data.Binding("MaDo.Content"),
                CellStyleSelector = new CustomMaCellStyle()
            };
            gridBaustellen.Columns.Add(grdColMaDo);

            var grdColFzDo = new GridViewDataColumn();
            grdColFzDo.Name = "FzDo";
            grdColFzDo.Header = "Fahrzeuge";
            grdColFzDo.DataMemberBinding = new System.Windows.Data.Binding("FzDo.Content");
            gridBaustellen.Columns.Add(grdColFzDo);

            var grdColMaFr = new GridViewDataColumn()
            {
                Name = "MaFr",
                Header = "Freitag",
                DataMemberBinding = new System.Windows.Data.Binding("MaFr.Content"),
                CellStyleSelector = new CustomMaCellStyle()
            };
            gridBaustellen.Columns.Add(grdColMaFr);

            var grdColFzFr = new GridViewDataColumn();
            grdColFzFr.Name = "FzFr";
            grdColFzFr.Header = "Fahrzeuge";
            grdColFzFr.DataMemberBinding = new System.Windows.Data.Binding("FzFr.Content");
            gridBaustellen.Columns.Add(grdColFzFr);

            // The grid shows _table itself. loadWoche and refreshBaustelle change that collection
            // in place instead of replacing the source.
            gridBaustellen.ItemsSource = _table;
        }

        // die Woche mit der Datenbasis neuladen
        private void loadWoche(DateTime startDate)
        {
            // Clears every row first, so refreshBaustelle's own removal of old rows finds nothing
            // when it is called from here.
            _table.Clear();

            // Projekte laden die in der aktuellen Woche angezeigt werden müssen
            // Das sind die Projekte die in der Wochenleiste und beim AU angelegt sind
            var projPlanAnz = _alleProjPlan.Where(p => p.projplan_anzahl > 0 && p.projplan_datum >= startDate && p.projplan_datum <= startDate.AddDays(4)).Select(p => new { op = p.proj_id }).ToList();
            // The anonymous objects compare by value, so Distinct removes repeated project ids
            // across the five days.
            var projPlanAnzDistinct = projPlanAnz.Distinct().ToList();
            // auch noch nach Standort filtern, wenn ein Projekt an andrem Standort eingeplannt wird soll es in diesem Standort nicht angezeigt werden
            var alleBa = new List<v_projekteInPanelbar>();
            // Projects not in _alleBaustellen are dropped, which applies the location filter from
            // Update.
            foreach (var op in projPlanAnzDistinct)
            {
                var ba = _alleBaustellen.Where(p => p.proj_id == op.op).FirstOrDefault();
                if(ba != null) alleBa.Add(ba);
            }

            // Each site appends its rows to _table, so the grid order follows the site names.
            foreach (var ba in alleBa.OrderBy(b => b.proj_name))
            {
                refreshBaustelle(startDate, ba.proj_id);
            }
        }

        // Aktuallisiert die Einplanungen einer Baustelle
        // Algorithmus: Es wird bei jedem Tag von Mo - Fr geschaut wieviele Ma, Ma Temp und FZ belegt sind
        //              Wenn einer der Tage mehr als die anderen braucht, werden die anderen Tage mit Frei aufgefüllt
        private void refreshBaustelle(DateTime startDate, int projId)
        {
            // Zeile entfernen falls vorhanden
            var alteZeile = _table.Where(r => r.ProjId == projId).ToList();
            // Removes any rows this project already has, so that refreshBaustelle can also rebuild
            // a single site.
            foreach (var z in alteZeile)
            {
                _table.Remove(z);
            }

            // Einplanungen von Mo - Fr
            // und die Anzahl der benötigten Angestellten

            var alleMa = new Dictionary<DateTime, List<v_per>>();
            // Per day: employees, temporary workers and vehicles booked on this site, plus the
            // number of people the site plan asks for.
            var alleMaTemp = new Dictionary<DateTime, List<tempma>>();
            var alleFz = new Dictionary<DateTime, List<fahrzeug>>();
            var maxBelegt = new Dictionary<DateTime, double>();
            // The row count is the largest of three values over the five days: people booked,
            // vehicles booked, and people planned. Example: Monday has two employees and one
            // temporary worker, which is 3, and Tuesday plans 4. Then maxAnz is 4.
            double maxAnz = 0;
            for (int i = 0; i <= 4; i++)
            {
                var datum = startDate.AddDays(i);

                var ma = getBaustelleMa(datum, projId);
                alleMa.Add(datum, ma);
                var maTemp = getBaustelleTempMa(datum, projId);
                alleMaTemp.Add(datum, maTemp);
                var fz = getBaustelleFz(datum, projId);
                alleFz.Add(datum, fz);
                var belegt = getBaustellePlannedMa(datum, projId);
                maxBelegt.Add(datum, belegt);
                // Employees and temporary workers are added together because they share one
                // column. Vehicles have their own column and are compared alone.
                if (ma.Count + maTemp.Count > maxAnz) maxAnz = ma.Count + maTemp.Count;
                if (fz.Count > maxAnz) maxAnz = fz.Count;
                if (belegt > maxAnz) maxAnz = belegt;
            }

            // Anzahl der benötigten Zeilen
            var zeilen = new List<BookingRow>();
            // maxAnz is a double, so a plan of 2.5 gives rows for i = 0, 1 and 2, which is three
            // rows.
            for (int i = 0; i < maxAnz; i++)
            {
                var zeile = new BookingRow(_table, projId);
                // Every row of the site carries the site name. FirstOrDefault cannot be null here,
                // because loadWoche passes only projects taken from _alleBaustellen.
                zeile.Projekt = new Utilities.ProjectCell(zeile, _alleBaustellen.Where(b => b.proj_id == projId).FirstOrDefault().proj_name);
                zeilen.Add(zeile);
            }
            for (int i = 0; i <= 4; i++)
            {
                var datum = startDate.AddDays(i);
                var anz = alleMa[datum];
                // Employees fill the rows from the top. The temporary loop below goes on from the
                // same counter, so temporary workers appear under the employees in the same day
                // column.
                var zeile = 0;
                foreach (var zelleInhalt in anz)
                {
                    switch (i)
                    {
                        case 0: zeilen[zeile].MaMo = new MaCell(zeilen[zeile], datum, MitarbeiterType.Angestellt, zelleInhalt.per_id); zeilen[zeile].MaMo.Content = zelleInhalt.adr_name; break;
                        case 1: zeilen[zeile].MaDi = new MaCell(zeilen[zeile], datum, MitarbeiterType.Angestellt, zelleInhalt.per_id); zeilen[zeile].MaDi.Content = zelleInhalt.adr_name; break;
                        case 2: zeilen[zeile].MaMi = new MaCell(zeilen[zeile], datum, MitarbeiterType.Angestellt, zelleInhalt.per_id); zeilen[zeile].MaMi.Content = zelleInhalt.adr_name; break;
                        case 3: zeilen[zeile].MaDo = new MaCell(zeilen[zeile], datum, MitarbeiterType.Angestellt, zelleInhalt.per_id); zeilen[zeile].MaDo.Content = zelleInhalt.adr_name; break;
                        case 4: zeilen[zeile].MaFr = new MaCell(zeilen[zeile], datum, MitarbeiterType.Angestellt, zelleInhalt.per_id); zeilen[zeile].MaFr.Content = zelleInhalt.adr_name; break;
                    }
                    zeile++;
                }
                // Temporary workers are labelled with last name, first name and "(temp)". Their
                // cells carry the Temporaer type, so removal targets the right table.
                var anzTemp = alleMaTemp[datum];
                foreach (var zelleInhalt in anzTemp)
                {
                    switch (i)
                    {
                        case 0: zeilen[zeile].MaMo = new MaCell(zeilen[zeile], datum, MitarbeiterType.Temporaer, zelleInhalt.tempma_id); zeilen[zeile].MaMo.Content = zelleInhalt.tempma_name + " " + zelleInhalt.tempma_vorname + " (temp)"; break;
                        case 1: zeilen[zeile].MaDi = new MaCell(zeilen[zeile], datum, MitarbeiterType.Temporaer, zelleInhalt.tempma_id); zeilen[zeile].MaDi.Content = zelleInhalt.tempma_name + " " + zelleInhalt.tempma_vorname + " (temp)"; break;
                        case 2: zeilen[zeile].MaMi = new MaCell(zeilen[zeile], datum, MitarbeiterType.Temporaer, zelleInhalt.tempma_id); zeilen[zeile].MaMi.Content = zelleInhalt.tempma_name + " " + zelleInhalt.tempma_vorname + " (temp)"; break;
                        case 3: zeilen[zeile].MaDo = new MaCell(zeilen[zeile], datum, MitarbeiterType.Temporaer, zelleInhalt.tempma_id); zeilen[zeile].MaDo.Content = zelleInhalt.tempma_name + " " + zelleInhalt.tempma_vorname + " (temp)"; break;
                        case 4: zeilen[zeile].MaFr = new MaCell(zeilen[zeile], datum, MitarbeiterType.Temporaer, zelleInhalt.tempma_id); zeilen[zeile].MaFr.Content = zelleInhalt.tempma_name + " " + zelleInhalt.tempma_vorname + " (temp)"; break;
                    }
                    zeile++;
                }

                var fzs = alleFz[datum];
                // Vehicles start again at row 0, because they use the separate vehicle column.
                zeile = 0;
                foreach (var fz in fzs)
                {
                    switch (i)
                    {
                        case 0: zeilen[zeile].FzMo = new FzCell(zeilen[zeile], datum, fz.fahrzeug_id); zeilen[zeile].FzMo.Content = fz.fahrzeug_nr + " " + fz.fahrzeug_typ; break;
                        case 1: zeilen[zeile].FzDi = new FzCell(zeilen[zeile], datum, fz.fahrzeug_id); zeilen[zeile].FzDi.Content = fz.fahrzeug_nr + " " + fz.fahrzeug_typ; break;
                        case 2: zeilen[zeile].FzMi = new FzCell(zeilen[zeile], datum, fz.fahrzeug_id); zeilen[zeile].FzMi.Content = fz.fahrzeug_nr + " " + fz.fahrzeug_typ; break;
                        case 3: zeilen[zeile].FzDo = new FzCell(zeilen[zeile], datum, fz.fahrzeug_id); zeilen[zeile].FzDo.Content = fz.fahrzeug_nr + " " + fz.fahrzeug_typ; break;
                        case 4: zeilen[zeile].FzFr = new FzCell(zeilen[zeile], datum, fz.fahrzeug_id); zeilen[zeile].FzFr.Content = fz.fahrzeug_nr + " " + fz.fahrzeug_typ; break;
                    }

                    zeile++;
                }

                // The planned count is rounded half away from zero, so 2.5 marks three rows and
                // 2.4 marks two. The result never exceeds the number of rows built above.
                int anzAuszufüllen = (int)Math.Round(maxBelegt[datum], MidpointRounding.AwayFromZero);
                zeile = 0;
                for (; zeile < anzAuszufüllen; zeile++)
                {
                    // Fills each empty employee cell of this row with a placeholder cell, because
                    // isPlanned is set on a cell object. Cells that are already booked keep their
                    // person.
                    createMaCells(zeilen[zeile]);
                    switch (i)
                    {
                        case 0: zeilen[zeile].MaMo.isPlanned = true; break;
                        case 1: zeilen[zeile].MaDi.isPlanned = true; break;
                        case 2: zeilen[zeile].MaMi.isPlanned = true; break;
                        case 3: zeilen[zeile].MaDo.isPlanned = true; break;
                        case 4: zeilen[zeile].MaFr.isPlanned = true; break;
                    }
                }
            }
            // Rows are added only after all five days are filled. Each row therefore enters _table
            // complete.
            foreach (var z in zeilen)
            {
                _table.Add(z);
            }
            // Forces the grid to redraw. Changing cell properties inside rows that are already
            // added does not necessarily refresh the view.
            gridBaustellen.Rebind();
        }

        /// <summary>
        /// Placeholder cells use the fixed date 2000-01-01 and id -1, which no booked cell has.
        /// Only cells that are still null are replaced.
        /// </summary>
        private void createMaCells(BookingRow row)
        {
            if (row.MaMo == null) row.MaMo = new MaCell(row, new DateTime(2000, 1, 1), MitarbeiterType.Angestellt, -1);
            if (row.MaDi == null) row.MaDi = new MaCell(row, new DateTime(2000, 1, 1), MitarbeiterType.Angestellt, -1);
            if (row.MaMi == null) row.MaMi = new MaCell(row, new DateTime(2000, 1, 1), MitarbeiterType.Angestellt, -1);
            if (row.MaDo == null) row.MaDo = new MaCell(row, new DateTime(2000, 1, 1), MitarbeiterType.Angestellt, -1);
            if (row.MaFr == null) row.MaFr = new MaCell(row, new DateTime(2000, 1, 1), MitarbeiterType.Angestellt, -1);
        }

        // Gibt alle Ma eines bestimmten Tages/Projektes aus
        private List<v_per> getBaustelleMa(DateTime date, int projId)
        {
            // The person list is loaded once per instance on first use. The export does the same,
            // and neither path loads it again.
            if (_alleVPer == null) _alleVPer = DBService.BDE.v_per.ToList();
            var wpt = _alleWochenplaene.Where(w => w.wochenplan_datum == date && w.proj_id == projId).FirstOrDefault();
            if (wpt == null) return new List<v_per>();
            var wpma = _alleWpma.Where(m => m.wochenplan_id == wpt.wochenplan_id).ToList();
            // Keeps persons that have at least one booking in this day plan, sorted by name. With
            // no plan for that exact day, the result is an empty list.
            var per = _alleVPer.Where(v => wpma.Where(w => w.per_id == v.per_id).Count() > 0).OrderBy(v => v.adr_name).ToList();
            return per;
        }

        // Gibt alle temporären Ma eines bestimmten Tages/Projektes aus
        private List<tempma> getBaustelleTempMa(DateTime date, int projId)
        {
            // Same lazy load and filter for temporary workers, sorted by last name and then first
            // name.
            if (_alleTempma == null) _alleTempma = DBService.BDE.tempma.ToList();
            var wpt = _alleWochenplaene.Where(w => w.wochenplan_datum == date && w.proj_id == projId).FirstOrDefault();
            if (wpt == null) return new List<tempma>();
            var wptempma = _alleWptempma.Where(m => m.wochenplan_id == wpt.wochenplan_id).ToList();
            var tm = _alleTempma.Where(v => wptempma.Where(w => w.tempma_id == v.tempma_id).Count() > 0).OrderBy(v => v.tempma_name).ThenBy(v => v.tempma_vorname).ToList();
            return tm;
        }

        // Gibt alle Fz eines bestimmten Tages/Projektes aus
        private List<fahrzeug> getBaustelleFz(DateTime date, int projId)
        {
            // Vehicles of the day plan, taken from the full fleet list and sorted by number, then
            // by type.
            var wpt = _alleWochenplaene.Where(w => w.wochenplan_datum == date && w.proj_id == projId).FirstOrDefault();
            if (wpt == null) return new List<fahrzeug>();
            var wpfz = _alleWpfz.Where(f => f.wochenplan_id == wpt.wochenplan_id).ToList();
            var fzx = _alleFahrzeuge.Where(f => wpfz.Where(w => w.fahrzeug_id == f.fahrzeug_id).Count() > 0).OrderBy(f => f.fahrzeug_nr).ThenBy(f => f.fahrzeug_typ).ToList();
            return fzx;
        }

        // Anzahl eingeplanter Mitarbeiter wie im AU
        private double getBaustellePlannedMa(DateTime date, int projId)
        {
            // Sums every site plan row for that day and project. With no row the sum is 0, and
            // refreshBaustelle then marks no rows on that day.
            return _alleProjPlan.Where(p => p.projplan_datum == date && p.proj_id == projId).Sum(p => p.projplan_anzahl);
        }

        /// <summary>
        /// Enables the export only after a week is selected, which happens in Update or when the
        /// user picks a week.
        /// </summary>
        private bool canExcelExport()
        {
            if (Woche != null) return true; else return false;
        }

        private void excelExport()
        {
            // The lists are loaded here as well, because an export can run before any grid cell
            // has caused them to load.
            if (_alleVPer == null)
                _alleVPer = DBService.BDE.v_per.ToList();
            if (_alleTempma == null)
                _alleTempma = DBService.BDE.tempma.ToList();


            // Every date below comes from this Monday. The week number is computed from it, and
            // the year of the file name is also taken from this Monday.
            var ersterTagderWoche = _woche.Von;

            // Die Wochennummer des ersten Tages
            var wochenNr = Utils.getWochenNr(ersterTagderWoche);

            // The template is stored in the database under this name. Without it the export stops
            // before any file is touched.
            var doktemplate = DBService.BDE.doktemplate.Where(d => d.doktemplate_name == "Wochenplanung").FirstOrDefault();
            if (doktemplate == null)
            {
                BDEMessage.ShowError("Es ist keine Vorlage für die Wochenplanung hinterlegt");
                return;
            }

            // fertige Datei
            var adr = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Wochenplanung_" + wochenNr.ToString() + "_" + _woche.Von.Year.ToString() + ".xlsx");

            // The temp file is reused for the same week and year. If it cannot be opened for
            // exclusive write access, it counts as open in another program, and the export stops
            // so that the file is not overwritten.
            if (System.IO.File.Exists(adr))
            {
                try
                {
                    System.IO.FileStream fs = System.IO.File.Open(adr, System.IO.FileMode.Open, System.IO.FileAccess.Write, System.IO.FileShare.None);
                    fs.Close();
                    fs.Dispose();
                }
                catch (Exception)
                {
                    // Locked ?
                    BDEMessage.ShowError("Die Wochenplanung dieser Woche ist bereits geöffnet, bitte schliessen Sie sie zuerst");
                    return;
                }
                // Deleted only after the exclusive open has succeeded and the handle is closed.
                // WriteAllBytes then always starts from the original template.
                System.IO.File.Delete(adr);
            }
            // Vorlage als Datei schreiben
            System.IO.File.WriteAllBytes(adr, doktemplate.doktemplate_value);

            // Excel Datei öffnen
            GemBox.Spreadsheet.SpreadsheetInfo.SetLicense("GEMBOX-LICENSE-KEY");
            // Loaded from the file just written. The license call must come before this load.
            var excelFile = GemBox.Spreadsheet.ExcelFile.Load(adr);
            // Arbeitsblatt; es wird immer in das erste Blatt gespeichert, das andere ist nur der Text in Dropdowns etc
            var worksheet = excelFile.Worksheets.First();
            //Titel
            worksheet.NamedRanges["WochenNr"].Range.Value = wochenNr;
            worksheet.NamedRanges["Jahr"].Range.Value = _woche.Von.Year;
            worksheet.NamedRanges["ErstellDatum"].Range.Value = DateTime.Now.ToString("dd.MM.yyyy");
            // Wochentage
            worksheet.NamedRanges["DatumMontag"].Range.Value = ersterTagderWoche.ToShortDateString();
            worksheet.NamedRanges["DatumDienstag"].Range.Value = ersterTagderWoche.AddDays(1).ToShortDateString();
            worksheet.NamedRanges["DatumMittwoch"].Range.Value = ersterTagderWoche.AddDays(2).ToShortDateString();
            worksheet.NamedRanges["DatumDonnerstag"].Range.Value = ersterTagderWoche.AddDays(3).ToShortDateString();
            worksheet.NamedRanges["DatumFreitag"].Range.Value = ersterTagderWoche.AddDays(4).ToShortDateString();

            // Daten aus der DB
            var wps = _alleWochenplaene.Where(p => p.wochenplan_datum >= ersterTagderWoche && p.wochenplan_datum <= ersterTagderWoche.AddDays(4)).ToList();
            // Only sites of this location with a plan inside the selected week, sorted by project
            // number and then by name.
            var projekteUnsortiert = _alleBaustellen.Where(b => wps.Count(w => w.proj_id == b.proj_id) > 0).ToList(); // nur Projekte die auch in diesem Zeitraum sind
            var projekte = projekteUnsortiert.OrderBy(b => b.proj_nr).ThenBy(b => b.proj_name).ToList();
            
            // Startzeile
            var row = worksheet.NamedRanges["StartInhalt"].Range.FirstRowIndex;
            // i counts the projects written, for the grey shading. row is the next free sheet row,
            // starting at the template's StartInhalt range.
            int i = 0;
            foreach (var proj in projekte)
            {
                // prüfen ob es im Zeitraum WP gibt, Angestellt, Temp oder FZ
                var alleWpBs = _alleWochenplaene.Where(w => w.proj_id == proj.proj_id).ToList();
                // Decides whether the project is written at all. Vehicle bookings are counted only
                // inside the week, and employee and temporary bookings across all of the project's
                // cached plans.
                bool dasWpGibtEsUndHatWas = false;
                foreach (var wpBs in alleWpBs)
                {
                    if (_alleWpma.Where(m => m.wochenplan_id == wpBs.wochenplan_id).Count() > 0) dasWpGibtEsUndHatWas = true;
                    if (_alleWptempma.Where(t => t.wochenplan_id == wpBs.wochenplan_id).Count() > 0) dasWpGibtEsUndHatWas = true;
                    if (_alleWpfz.Where(f => f.wochenplan_id == wpBs.wochenplan_id && f.wochenplan_datum >= ersterTagderWoche && f.wochenplan_datum <= ersterTagderWoche.AddDays(4)).Count() > 0) dasWpGibtEsUndHatWas = true;
                    if (dasWpGibtEsUndHatWas) break;
                }
                if (!dasWpGibtEsUndHatWas) continue;


                // Projektinfotext erzeugen
                var anschrift = proj.proj_nr + " / " + proj.proj_name;
                // Initials from the first letter of each project lead name, and an empty or null
                // part adds nothing. A first name starting with A and a last name starting with B
                // give "AB".
                var kuerzel = (string.IsNullOrEmpty(proj.plVorname) ? "" : proj.plVorname.Substring(0, 1)) + (string.IsNullOrEmpty(proj.plNachname) ? "" : proj.plNachname.Substring(0, 1));
                worksheet.Cells[row, 0].Value = anschrift;
                worksheet.Cells[row, 1].Value = kuerzel;


                // Employees and vehicles fill separate columns from the same start row. The block
                // height is therefore the larger of the two maximum counts across the five days.
                var maxZeilen1 = 0;
                var maxZeilen2 = 0;
                // Der Wochenplan von Mo - Fr
                for (int j = 0; j <= 4; j++)
                {
                    // Datum
                    var datum = ersterTagderWoche.AddDays(j);

                    // Days without a plan for this project leave their columns empty. Such a day
                    // still counts as zero for the height.
                    var wp = wps.Where(w => w.wochenplan_datum == datum && w.proj_id == proj.proj_id).FirstOrDefault();
                    if (wp == null) continue;

                    var wpmas = _alleWpma.Where(m => m.wochenplan_id == wp.wochenplan_id).ToList();
                    var wptempmas = _alleWptempma.Where(m => m.wochenplan_id == wp.wochenplan_id).ToList();
                    var wpfzs = _alleWpfz.Where(f => f.wochenplan_id == wp.wochenplan_id).ToList();

                    var personalAlleTage = _alleVPer.Where(v => wpmas.Where(w => w.per_id == v.per_id).Count() > 0).OrderBy(v => v.adr_name).ToList();
                    var personalTempAlleTage = _alleTempma.Where(v => wptempmas.Where(w => w.tempma_id == v.tempma_id).Count() > 0).OrderBy(v => v.tempma_name).ThenBy(v=>v.tempma_vorname).ToList();
                    var fzAlleTage = _alleFahrzeuge.Where(f => wpfzs.Where(w => w.fahrzeug_id == f.fahrzeug_id).Count() > 0).OrderBy(f => f.fahrzeug_nr).ThenBy(f => f.fahrzeug_typ).ToList();

                    var zeilen = 0;
                    // Mitarbeiter ausgeben
                    foreach(var maV in personalAlleTage)
                    {
                        // Day j puts people in column 2 + 2j and vehicles in 3 + 2j. Monday uses
                        // columns 2 and 3, and Friday uses 10 and 11.
                        worksheet.Cells[row + zeilen, 2 + j * 2].Value = maV.adr_name;
                        zeilen++;
                    }
                    // temporäre Mitarbeiter
                    foreach (var maV in personalTempAlleTage)
                    {
                        // Temporary workers go under the employees in the same column, set in
                        // italics instead of being labelled "(temp)" as in the grid.
                        worksheet.Cells[row + zeilen, 2 + j * 2].Value = maV.tempma_name + " " + maV.tempma_vorname;
                        worksheet.Cells[row + zeilen, 2 + j * 2].Style.Font.Italic = true;
                        zeilen++;
                    }
                    // Fahrzeuge
                    var zeilen2 = 0;
                    foreach (var maF in fzAlleTage)
                    {
                        // Vehicles start again at the project's first row, in the column to the
                        // right of the people column.
                        worksheet.Cells[row + zeilen2, 3 + j * 2].Value = maF.fahrzeug_nr + " " + maF.fahrzeug_typ;
                        zeilen2++;
                    }

                    if(zeilen > maxZeilen1) maxZeilen1 = zeilen;
                    if (zeilen2 > maxZeilen2) maxZeilen2 = zeilen2;
                }
                // Example: Monday has three people and one vehicle, and Tuesday has two vehicles.
                // maxZeilen1 is 3 and maxZeilen2 is 2, so the block spans three rows.
                var maxZeilen = Math.Max(maxZeilen1, maxZeilen2);

                // Shades the project blocks with even i, from column 0 to 11 across the full block
                // height, in a light grey.
                if (maxZeilen > 0 && i % 2 == 0)
                {
                    // jede 2. Zeile grau hinterlegen
                    // 11 ist die letzte Spalte des gesamten WP
                    worksheet.Cells.GetSubrangeAbsolute(row, 0, row + maxZeilen - 1, 11).Style.FillPattern.SetSolid(GemBox.Spreadsheet.SpreadsheetColor.FromArgb(220, 220, 220));
                }
                // i is counted for every project written, so the shading alternates per project
                // block.
                i++;

                // die nächste Zeile besteht also aus der vorherigen + den benötigten Zeilen
                row = row + maxZeilen;
            }

            // Auto-fits every used column over all rows, after all content is written, so the
            // widths fit the longest name.
            int maxCol = worksheet.CalculateMaxUsedColumns();
            for (int ii = 0; ii < maxCol; ii++)
            {
                worksheet.Columns[ii].AutoFit(1, worksheet.Rows[0], worksheet.Rows[worksheet.Rows.Count - 1]);
            }
            // Saved over the same temp file, which is then handed to the spreadsheet program.
            excelFile.Save(adr);
            Utilities.Office.OpenExcel(adr);
        }

        #region Tools

        /// <summary>
        /// Returns the Monday at midnight of the given date's week, where weeks run Monday to
        /// Sunday. A Sunday goes back six days.
        /// </summary>
        private DateTime getMondayOfWeek(DateTime datum)
        {
            switch (datum.DayOfWeek)
            {
                case DayOfWeek.Monday: return datum.Date;
                case DayOfWeek.Tuesday: return datum.Date.AddDays(-1);
                case DayOfWeek.Wednesday: return datum.Date.AddDays(-2);
                case DayOfWeek.Thursday: return datum.Date.AddDays(-3);
                case DayOfWeek.Friday: return datum.Date.AddDays(-4);
                case DayOfWeek.Saturday: return datum.Date.AddDays(-5);
                case DayOfWeek.Sunday: return datum.Date.AddDays(-6);
            }
            // Reached only for a value outside the seven weekdays. The date then comes back
            // unchanged, time included.
            return datum;
        }

        /// <summary>
        /// Returns that week's Friday at midnight only for Monday to Friday. Saturday and Sunday
        /// return their own date.
        /// </summary>
        private DateTime getFridayOfWeek(DateTime datum)
        {
            switch (datum.DayOfWeek)
            {
                case DayOfWeek.Monday: return datum.Date.AddDays(4);
                case DayOfWeek.Tuesday: return datum.Date.AddDays(3);
                case DayOfWeek.Wednesday: return datum.Date.AddDays(2);
                case DayOfWeek.Thursday: return datum.Date.AddDays(1);
                case DayOfWeek.Friday: return datum.Date;
                case DayOfWeek.Saturday: return datum.Date;
                case DayOfWeek.Sunday: return datum.Date;
            }
            return datum;
        }
        #endregion
    }

}
