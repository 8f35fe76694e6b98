/*
 * Edits the target hours for one location at a time: a weekday template with a target and a
 * calculated value per weekday, the dated stdpt rows of that location, and yearly totals built
 * from those rows. Setting SelectedStandortId triggers everything else. It runs Update, which
 * picks the location's template row from a cached list, refreshes every weekday property, reloads
 * the dated rows and rebuilds the yearly sums, and it copies the location's stored project and
 * sub-project into the selection. Weekday edits, project and sub-project changes, validated grid
 * rows and deletions are written through DBService.BDE with an immediate SaveChanges. InsertHours
 * fills the missing days between From and To from the template, while InsertHolidays books std
 * entries for the current month for staff of the location, using dated rows that carry a project
 * section as templates.
 */
using BDEModel;
using MELVELIX.Reporting;
using MELVELIX.Service;
using MELVELIX.Utilities;
using static MELVELIX.Utilities.Constants;
using MELVELIX.View;
using GalaSoft.MvvmLight.CommandWpf;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telerik.Windows.Controls;

namespace MELVELIX.ViewModel
{
    /// <summary>
    /// ViewModel für die Sollstundenansicht.
    /// </summary>
    public class SollstundenViewModel : BaseViewModel
    {
        /// <summary>
        /// All sollstunden rows of every location; Update loads them only while this is null, so
        /// later location switches search the same list instead of querying again.
        /// </summary>
        private List<sollstunden> _defaultStunden;
        private DateTime _from;
        private DateTime _to;
        /// <summary>
        /// Written by GetMenuItems and read by MenuAction, so the delete action relies on
        /// GetMenuItems having run for the same right-click just before.
        /// </summary>
        private bool _isMultiselection;
        private int _selectedStandortId;
        private int _selectedProjId;
        private int _selectedProjstruktId;
        /// <summary>
        /// Template row of the selected location, or null when that location has none; in that case
        /// every weekday getter returns 0 and every weekday setter ignores the input.
        /// </summary>
        private sollstunden _standortStunden;
        private bool _isRibbonVisible;

        /// <summary>
        /// Erstellt eine neue Instanz der <see cref="SollstundenViewModel"/> Klasse.
        /// </summary>
        public SollstundenViewModel()
        {
            // Both collections are created once here and afterwards only cleared and refilled by
            // Update and the insert and delete methods, so views bound to them keep the same
            // instances.
            Sollstunden = new ObservableCollection<StdptHolder>();
            Jahrstunden = new ObservableCollection<StdptHolder>();

            // The grid's validating and deleting events are routed here as commands, so saving and
            // deleting edited rows is handled by this class rather than the view.
            ArbeitsstundenReportRibbonCommand = new RelayCommand(ArbeitsstundenReportExecute, CanArbeitsstundenReportExecute);
            RowValidating = new RelayCommand<GridViewRowValidatingEventArgs>(RowValidatingExecute);
            RowDeleting = new RelayCommand<GridViewDeletingEventArgs>(RowDeletingExecute);

            // The default range covers the whole current calendar year, from January 1 to December
            // 31; InsertHours walks this range inclusively.
            From = new DateTime(DateTime.Today.Year, 1, 1);
            To = new DateTime(DateTime.Today.Year, 12, 31);

            InsertHours = new RelayCommand(InsertHoursCommand, CanExecuteInsertHours);
            InsertHolidays = new RelayCommand(InsertHolidaysCommand, CanExecuteInsertHolidays);
            // Starts empty; the Projektabschnitte getter fills it on first read.
            _projektabschnitte = new ObservableCollection<Utilities.ComboBoxItem>();

            ViewModelSecName = "SollstundenViewModel";
            LoadSecurity();
        }

        /// <summary>
        /// Die Stundenansicht.
        /// </summary>
        public RadGridView Grid { get; set; }

        /// <summary>
        /// Die Auflistung der gültigen Standorte.
        /// </summary>
        public List<standort> Standorte
        {
            get { return TableStandort.Standorte; }
        }

        /// <summary>
        /// Die Id des aktuell ausgewählten Standortes.
        /// </summary>
        public int SelectedStandortId
        {
            get
            {
                return _selectedStandortId;
            }
            set
            {
                if (_selectedStandortId != value)
                {
                    _selectedStandortId = value;
                    OnPropertyChanged(() => SelectedStandortId);
                    // Update runs before the project fields are touched, so the template row, the
                    // dated rows and the yearly totals switch to the new location first.
                    Update();

                    // The location record is read to copy its stored project and sub-project ids
                    // into the current selection.
                    standort selStandort = DBService.BDE.standort.Where(s => s.standort_id == _selectedStandortId).FirstOrDefault();

                    ComboBoxItem cb = Projekte.FirstOrDefault();
                    // The backing field is written directly instead of through SelectedProjId, so
                    // this copy does not save the location again; when the location stores no
                    // project, the previous project id remains selected.
                    if (selStandort.proj_id != null)
                    {
                        _selectedProjId = selStandort.proj_id.Value;
                    }

                    OnPropertyChanged(() => _selectedProjId);
                    OnPropertyChanged(() => SelectedProjId);

                    projstrukt projStrukt = ProjektStrukturen.FirstOrDefault();

                    // As with the project, a location without a stored sub-project keeps the
                    // previous sub-project id, and the field write avoids a save through the
                    // setter.
                    if (selStandort.projstrukt_id != null)
                    {
                        _selectedProjstruktId = selStandort.projstrukt_id.Value;
                    }

                    // ProjektStrukturen is re-raised because its query depends on _selectedProjId,
                    // which may just have changed.
                    OnPropertyChanged(() => ProjektStrukturen);
                    OnPropertyChanged(() => _selectedProjstruktId);
                    OnPropertyChanged(() => SelectedProjstruktId);
                }
            }
        }

        /// <summary>
        /// Die Aflistung der gültigen Projekte.
        /// </summary>
        public ObservableCollection<ComboBoxItem> Projekte
        {
            get { return TableStundenerfProj.AdminBuchungsProjekteComboAuswahl; }
        }

        /// <summary>
        /// Die Id des aktuell ausgewählten Projekts.
        /// </summary>
        public int SelectedProjId
        {
            get { return _selectedProjId; }
            set
            {
                if (_selectedProjId != value)
                {
                    _selectedProjId = value;
                    OnPropertyChanged(() => SelectedProjId);
                    // Notifying ProjektStrukturen makes the view requery the sub-projects for the
                    // newly chosen project.
                    OnPropertyChanged(() => ProjektStrukturen);

                    standort selStandort = DBService.BDE.standort.Where(s => s.standort_id == _selectedStandortId).FirstOrDefault();

                    // When no location record matches the current id, the choice stays in memory
                    // only; otherwise the project id is stored on the location at once.
                    if (selStandort != null)
                    {
                        // Selektiertes Teilprojekt aktualisieren
                        if (selStandort.projstrukt_id != null)
                        {
                            // The sub-project selection is reset to the one stored on the
                            // location, through the field so no extra save happens here.
                            _selectedProjstruktId = selStandort.projstrukt_id.Value;
                            OnPropertyChanged(() => SelectedProjstruktId);
                        }


                        // The change is persisted right away, so picking a project in the combo
                        // box is a database write.
                        selStandort.proj_id = _selectedProjId;
                        DBService.BDE.UpdateObject(selStandort);
                        DBService.BDE.SaveChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Die Liste der zum selektierten Projekt gültigen Teilprojekte.
        /// </summary>
        public List<projstrukt> ProjektStrukturen
        {
            get
            {
                // The query runs on every read and returns sub-projects sorted by name; it yields
                // an empty list when no sub-project carries the selected project id.
                List<projstrukt> projektstrukturen = DBService.BDE.projstrukt.Where(o => o.proj_id == _selectedProjId).OrderBy(o => o.projstrukt_name).ToList();

                return projektstrukturen;
            }
        }

        /// <summary>
        /// Die Id des aktuell ausgewählten Teilprojekts.
        /// </summary>
        public int SelectedProjstruktId
        {
            get { return _selectedProjstruktId; }
            set
            {
                if (_selectedProjstruktId != value)
                {
                    // As with the project, the sub-project choice is saved on the location record
                    // immediately when a matching record exists.
                    _selectedProjstruktId = value;
                    OnPropertyChanged(() => SelectedProjstruktId);

                    standort selStandort = DBService.BDE.standort.Where(s => s.standort_id == _selectedStandortId).FirstOrDefault();

                    if (selStandort != null)
                    {
                        selStandort.projstrukt_id = _selectedProjstruktId;
                        DBService.BDE.UpdateObject(selStandort);
                        DBService.BDE.SaveChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Die Sollstundenansicht.
        /// </summary>
        public ObservableCollection<StdptHolder> Sollstunden { get; set; }

        /// <summary>
        /// Die Stundenansicht der Jahreswerte.
        /// </summary>
        public ObservableCollection<StdptHolder> Jahrstunden { get; set; }

        /// <summary>
        /// Der Befehl zum Einfügen der Sollstunden.
        /// </summary>
        public RelayCommand InsertHours { get; set; }

        /// <summary>
        /// Der Befehl zum Einfügen der Urlaubs- und Arztage.
        /// </summary>
        public RelayCommand InsertHolidays { get; set; }

        /// <summary>
        /// Blendet die Ribbonleiste aus.
        /// </summary>
        public override void DisableRibbonCommands()
        {
            IsRibbonVisible = false;
        }

        /// <summary>
        /// Alle selektierten Elemente der Stunden.
        /// </summary>
        public ObservableCollection<object> SelectedStunden { get; set; }

        /// <summary>
        /// Der Command um die Stundenansicht zu drucken (als Liste).
        /// </summary>
        public RelayCommand ArbeitsstundenReportRibbonCommand { get; set; }

        /// <summary>
        /// Blendet die Ribbonleiste ein.
        /// </summary>
        public override void EnableRibbonCommands()
        {
            IsRibbonVisible = true;
        }

        /// <summary>
        /// Die zu validierenden Daten einer Zeile.
        /// </summary>
        public RelayCommand<GridViewRowValidatingEventArgs> RowValidating { get; set; }

        /// <summary>
        /// Die zu löschenden Daten einer Zeile.
        /// </summary>
        public RelayCommand<GridViewDeletingEventArgs> RowDeleting { get; set; }

        /// <summary>
        /// Fügt Kontextmenü Elemente zur Stundenansicht hinzu.
        /// </summary>
        /// <param name="stdptHolder">Der ausgewählte Stundeneintrag.</param>
        /// <returns>Die verfügbaren Menüeinträge.</returns>
        public IEnumerable GetMenuItems(StdptHolder stdptHolder)
        {
            ObservableCollection<ContextMenuItem> menuItems = new ObservableCollection<ContextMenuItem>();

            // Read-only users get null instead of a list, so no menu entries appear for them.
            if (Sec.IsModelReadOnly == true)
                return null;

            // The result is kept for MenuAction, which then deletes either the whole selection or
            // only the clicked row.
            _isMultiselection = IsMultiSelection(stdptHolder);

            if (_isMultiselection)
            {
                ContextMenuItem contextMenuItem = new ContextMenuItem()
                {
                    Text = "Selektierte Stundeneinträge löschen",
                    Action = ContextMenuActions.Sollstunden_Delete,
                    IconPath = "/MELVELIX;component/images/delete.ico"
                };

                menuItems.Add(contextMenuItem);
            }
            else
            {
                // A right-click outside any row passes null and, without a multiselection,
                // produces an empty menu.
                if (stdptHolder != null)
                {
                    ContextMenuItem contextMenuItem = new ContextMenuItem()
                    {
                        Text = "Stundeneintrag löschen",
                        Action = ContextMenuActions.Sollstunden_Delete,
                        IconPath = "/MELVELIX;component/images/delete.ico"
                    };
                    menuItems.Add(contextMenuItem);
                }
            }

            return menuItems;
        }

        /// <summary>
        /// Führt die Aktionen der Kontextmenüeinträge aus.
        /// </summary>
        /// <param name="artikelMenu">Der ausgewählte Eintrag im Kontextmenü.</param>
        /// <param name="stdptHolder">Der ausgewählte Stundeneintrag.</param>
        public void MenuAction(ContextMenuItem artikelMenu, StdptHolder stdptHolder)
        {
            // The busy indicator is set before the confirmation question is asked.
            BusyIndicator.SetBusy();

            switch (artikelMenu.Action)
            {
                case ContextMenuActions.Sollstunden_Delete:
                    if (_isMultiselection)
                    {
                        if (!BDEMessage.ShowQuestion("Wollen Sie die selektierten Stundeneinträge wirklich löschen?"))
                            return;

                        // A copy of the selection is iterated so the loop does not depend on
                        // SelectedStunden staying unchanged while DeleteUser removes rows from
                        // Sollstunden.
                        foreach (var item in SelectedStunden.ToList())
                        {
                            DeleteUser((StdptHolder)item);
                        }
                    }
                    else
                    {
                        // The single-entry question names the clicked row's date so the user can
                        // see which entry is affected.
                        if (!BDEMessage.ShowQuestion("Wollen Sie den Stundeneintrag vom'" + stdptHolder.Datum.ToString() + "'wirklich löschen?"))
                            return;

                        DeleteUser(stdptHolder);
                    }
                    break;
            }
        }

        /// <summary>
        /// Ruft ab oder legt fest, ob die Ribbonleiste sichtbar ist.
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
        /// Das Datum von wo die Stunden angezeigt werden sollen (Jahr).
        /// </summary>
        public DateTime From
        {
            get
            {
                return _from;
            }

            set
            {
                if (_from != value)
                {
                    _from = value;
                    OnPropertyChanged(() => From);
                }
            }
        }

        /// <summary>
        /// Das Datum bis wo die Stunden angezeigt werden sollen (Jahr).
        /// </summary>
        public DateTime To
        {
            get
            {
                return _to;
            }

            set
            {
                if (_to != value)
                {
                    _to = value;
                    OnPropertyChanged(() => To);
                }
            }
        }

        #region Sollstunden
        /// <summary>
        /// Die Montagstunden.
        /// </summary>
        public double MoSoll
        {
            get
            {
                // Without a template row the view shows 0 for every weekday.
                return _standortStunden != null ? _standortStunden.sollstunden_moSoll : 0;
            }
            set
            {
                // This setter ignores the edit when the location has no template row, matching the
                // getter. The same applies to all weekday setters below.
                if (_standortStunden == null || _standortStunden.sollstunden_moSoll == value) return;

                _standortStunden.sollstunden_moSoll = value;
                // Each changed value is saved on its own with one SaveChanges per edit; the
                // equality check above avoids a write when the bound value is set to what it
                // already is.
                DBService.BDE.UpdateObject(_standortStunden);
                DBService.BDE.SaveChanges();

                OnPropertyChanged(() => MoSoll);
            }
        }

        /// <summary>
        /// Die Dienstagstunden.
        /// </summary>
        public double DiSoll
        {
            get
            {
                return _standortStunden != null ? _standortStunden.sollstunden_diSoll : 0;
            }
            set
            {
                if (_standortStunden == null || _standortStunden.sollstunden_diSoll == value) return;

                _standortStunden.sollstunden_diSoll = value;
                DBService.BDE.UpdateObject(_standortStunden);
                DBService.BDE.SaveChanges();

                OnPropertyChanged(() => DiSoll);
            }
        }

        /// <summary>
        /// Die Mittwochstunden.
        /// </summary>
        public double MiSoll
        {
            get
            {
                return _standortStunden != null ? _standortStunden.sollstunden_miSoll : 0;
            }
            set
            {
                if (_standortStunden == null || _standortStunden.sollstunden_miSoll == value) return;

                _standortStunden.sollstunden_miSoll = value;
                DBService.BDE.UpdateObject(_standortStunden);
                DBService.BDE.SaveChanges();

                OnPropertyChanged(() => MiSoll);
            }
        }

        /// <summary>
        /// Die Donnerstagstunden.
        /// </summary>
        public double DoSoll
        {
            get
            {
                return _standortStunden != null ? _standortStunden.sollstunden_doSoll : 0;
            }
            set
            {
                if (_standortStunden == null || _standortStunden.sollstunden_doSoll == value) return;

                _standortStunden.sollstunden_doSoll = value;
                DBService.BDE.UpdateObject(_standortStunden);
                DBService.BDE.SaveChanges();

                OnPropertyChanged(() => DoSoll);
            }
        }

        /// <summary>
        /// Die Freitagstunden.
        /// </summary>
        public double FrSoll
        {
            get
            {
                return _standortStunden != null ? _standortStunden.sollstunden_frSoll : 0;
            }
            set
            {
                if (_standortStunden == null || _standortStunden.sollstunden_frSoll == value) return;

                _standortStunden.sollstunden_frSoll = value;
                DBService.BDE.UpdateObject(_standortStunden);
                DBService.BDE.SaveChanges();

                OnPropertyChanged(() => FrSoll);
            }
        }

        /// <summary>
        /// Die Samstagstunden.
        /// </summary>
        public double SaSoll
        {
            get
            {
                return _standortStunden != null ? _standortStunden.sollstunden_saSoll : 0;
            }
            set
            {
                if (_standortStunden == null || _standortStunden.sollstunden_saSoll == value) return;

                _standortStunden.sollstunden_saSoll = value;
                DBService.BDE.UpdateObject(_standortStunden);
                DBService.BDE.SaveChanges();

                OnPropertyChanged(() => SaSoll);
            }
        }

        /// <summary>
        /// Die Sonntagstunden.
        /// </summary>
        public double SoSoll
        {
            get
            {
                return _standortStunden != null ? _standortStunden.sollstunden_soSoll : 0;
            }
            set
            {
                if (_standortStunden == null || _standortStunden.sollstunden_soSoll == value) return;

                _standortStunden.sollstunden_soSoll = value;
                DBService.BDE.UpdateObject(_standortStunden);
                DBService.BDE.SaveChanges();

                OnPropertyChanged(() => SoSoll);
            }
        }
        #endregion Sollstunden

        #region Calcstunden
        /// <summary>
        /// Die Montagstunden.
        /// </summary>
        public double MoCalc
        {
            get
            {
                // The calculated values follow the same rules as the target values: 0 without a
                // template row, a guard against unchanged input and an immediate save; InsertHours
                // copies them into stdpt_calcstd.
                return _standortStunden != null ? _standortStunden.sollstunden_moCalc : 0;
            }
            set
            {
                // Edits are ignored without a template row and skipped when unchanged, exactly as
                // in the target-hour setters.
                if (_standortStunden == null || _standortStunden.sollstunden_moCalc == value) return;

                _standortStunden.sollstunden_moCalc = value;
                DBService.BDE.UpdateObject(_standortStunden);
                DBService.BDE.SaveChanges();

                OnPropertyChanged(() => MoCalc);
            }
        }

        /// <summary>
        /// Die Dienstagstunden.
        /// </summary>
        public double DiCalc
        {
            get
            {
                return _standortStunden != null ? _standortStunden.sollstunden_diCalc : 0;
            }
            set
            {
                if (_standortStunden == null || _standortStunden.sollstunden_diCalc == value) return;

                _standortStunden.sollstunden_diCalc = value;
                DBService.BDE.UpdateObject(_standortStunden);
                DBService.BDE.SaveChanges();

                OnPropertyChanged(() => DiCalc);
            }
        }

        /// <summary>
        /// Die Mittwochstunden.
        /// </summary>
        public double MiCalc
        {
            get
            {
                return _standortStunden != null ? _standortStunden.sollstunden_miCalc : 0;
            }
            set
            {
                if (_standortStunden == null || _standortStunden.sollstunden_miCalc == value) return;

                _standortStunden.sollstunden_miCalc = value;
                DBService.BDE.UpdateObject(_standortStunden);
                DBService.BDE.SaveChanges();

                OnPropertyChanged(() => MiCalc);
            }
        }

        /// <summary>
        /// Die Donnerstagstunden.
        /// </summary>
        public double DoCalc
        {
            get
            {
                return _standortStunden != null ? _standortStunden.sollstunden_doCalc : 0;
            }
            set
            {
                if (_standortStunden == null || _standortStunden.sollstunden_doCalc == value) return;

                _standortStunden.sollstunden_doCalc = value;
                DBService.BDE.UpdateObject(_standortStunden);
                DBService.BDE.SaveChanges();

                OnPropertyChanged(() => DoCalc);
            }
        }

        /// <summary>
        /// Die Freitagstunden.
        /// </summary>
        public double FrCalc
        {
            get
            {
                return _standortStunden != null ? _standortStunden.sollstunden_frCalc : 0;
            }
            set
            {
                if (_standortStunden == null || _standortStunden.sollstunden_frCalc == value) return;

                _standortStunden.sollstunden_frCalc = value;
                DBService.BDE.UpdateObject(_standortStunden);
                DBService.BDE.SaveChanges();

                OnPropertyChanged(() => FrCalc);
            }
        }

        /// <summary>
        /// Die Samstagstunden.
        /// </summary>
        public double SaCalc
        {
            get
            {
                return _standortStunden != null ? _standortStunden.sollstunden_saCalc : 0;
            }
            set
            {
                if (_standortStunden == null || _standortStunden.sollstunden_saCalc == value) return;

                _standortStunden.sollstunden_saCalc = value;
                DBService.BDE.UpdateObject(_standortStunden);
                DBService.BDE.SaveChanges();

                OnPropertyChanged(() => SaCalc);
            }
        }

        /// <summary>
        /// Die Sonntagsstunden.
        /// </summary>
        public double SoCalc
        {
            get
            {
                return _standortStunden != null ? _standortStunden.sollstunden_soCalc : 0;
            }
            set
            {
                if (_standortStunden == null || _standortStunden.sollstunden_soCalc == value) return;

                _standortStunden.sollstunden_soCalc = value;
                DBService.BDE.UpdateObject(_standortStunden);
                DBService.BDE.SaveChanges();

                OnPropertyChanged(() => SoCalc);
            }
        }
        #endregion Calcstunden

        #region Feiertage
        ObservableCollection<ComboBoxItem> _projektabschnitte;
        public ObservableCollection<Utilities.ComboBoxItem> Projektabschnitte
        {
            get
            {
                // The list is built only while empty: the config text absenzenAbschnitte is parsed
                // as a parent art id and its child art rows are listed in art_sort order. If the
                // text is not a number, nothing is added and the lookup repeats on the next read.
                if (_projektabschnitte.Count == 0)
                {
                    string absenzenAbschnitte = TableTxt.GetTxt("config", "absenzenAbschnitte").txt_name;
                    int parentId = 0;

                    if (Int32.TryParse(absenzenAbschnitte, out parentId))
                    {

                        // Child rows are those whose art_idto points at the parent id; each
                        // becomes an id and name pair for the combo box.
                        var ablaufabschnitte = DBService.BDE.art.Where(a => a.art_idto == parentId).OrderBy(a => a.art_sort).ToList();
                        foreach (var ablaufabschnitt in ablaufabschnitte)
                        {
                            ComboBoxItem cbi = new ComboBoxItem() { id = ablaufabschnitt.art_id, gui_name = ablaufabschnitt.art_name };
                            _projektabschnitte.Add(cbi);
                        }
                    }
                }

                return _projektabschnitte;
            }
        } 
        #endregion Feiertage
        #region Commands

        /// <summary>
        /// Gibt an, ob der Report gedruckt werden darf.
        /// </summary>
        /// <returns>True wenn der Report gedruckt werden darf.</returns>
        private bool CanArbeitsstundenReportExecute()
        {
            // The report is only allowed once a grid has been attached from outside and it shows
            // at least one row.
            return Grid != null && Grid.Items.Count > 0;
        }

        /// <summary>
        /// Druckt den Report.
        /// </summary>
        private void ArbeitsstundenReportExecute()
        {
            BusyIndicator.SetBusy();

            // The report data comes from the grid's Items, so it reflects what the grid holds
            // rather than the Sollstunden collection directly.
            SollstundenDataSource.Load(Grid.Items);
            ReportWindow repViewer = new ReportWindow();
            Print.RepViewer = repViewer.RepViewer;
            SollstundenReport report = new SollstundenReport();
            repViewer.SetReportDocument(report);
            // These static Utils values are shared settings for sending reports, so they are set
            // for this report before the viewer opens.
            Utils.SendProjId = 0;
            Utils.SendEz = false;
            Utils.SendDateiName = "Sollstunden";
            Utils.ReportFileName = null;
            Utils.SendReport = report;
            // ShowDialog blocks until the report viewer is closed.
            repViewer.ShowDialog();
        }

        /// <summary>
        /// Aktualisiert die Sollstundenansicht.
        /// </summary>
        private void Update()
        {
            // The template rows are loaded only on the first call and reused for every later
            // location.
            if (_defaultStunden == null)
                _defaultStunden = DBService.BDE.sollstunden.ToList();

            // FirstOrDefault gives null when the location has no template row and the first one
            // when several exist.
            _standortStunden = _defaultStunden.Where(o => o.standort_id == SelectedStandortId).FirstOrDefault();

            #region Sollstunden
            // The fourteen weekday properties read from _standortStunden, so each is re-raised
            // after the row changes to refresh the bound fields.
            OnPropertyChanged(() => MoSoll);
            OnPropertyChanged(() => DiSoll);
            OnPropertyChanged(() => MiSoll);
            OnPropertyChanged(() => DoSoll);
            OnPropertyChanged(() => FrSoll);
            OnPropertyChanged(() => SaSoll);
            OnPropertyChanged(() => SoSoll);
            #endregion Sollstunden

            #region Calcstunden
            OnPropertyChanged(() => MoCalc);
            OnPropertyChanged(() => DiCalc);
            OnPropertyChanged(() => MiCalc);
            OnPropertyChanged(() => DoCalc);
            OnPropertyChanged(() => FrCalc);
            OnPropertyChanged(() => SaCalc);
            OnPropertyChanged(() => SoCalc);
            #endregion Calcstunden

            // The dated rows are reloaded from the database for the selected location, ordered by
            // date, each wrapped in a StdptHolder.
            Sollstunden.Clear();
            foreach (stdpt pt in DBService.BDE.stdpt.Where(o => o.standort_id == SelectedStandortId).OrderBy(o => o.stdpt_datum).ToList())
            {
                Sollstunden.Add(new StdptHolder { StdPt = pt });
            }

            // Jahresstunden
            StdptHolder lastStunde = null;
            Jahrstunden.Clear();

            // The yearly totals rely on Sollstunden being sorted by date: the first row and every
            // row in a new year start a fresh total seeded with that row's values, and later rows
            // of the same year are added. For example, rows of 8 and 8 hours in one year and 7 in
            // the next give two totals, 16 and 7. A row without a date never starts a new total
            // and is added to the current one.
            foreach (StdptHolder stunde in Sollstunden)
            {
                if (lastStunde == null || (lastStunde.Datum.HasValue && stunde.Datum.HasValue && lastStunde.Datum.Value.Year != stunde.Datum.Value.Year))
                {
                    // The total rows are new in-memory stdpt objects; they are not added to the
                    // database context, so they are never saved.
                    lastStunde = new StdptHolder { StdPt = new BDEModel.stdpt { stdpt_datum = stunde.Datum, stdpt_calcstd = stunde.CalcStd, stdpt_sollstd = stunde.SollStd } };
                    Jahrstunden.Add(lastStunde);

                    continue;
                }

                // These are nullable sums, so one row with an empty value makes that year's total
                // empty.
                lastStunde.CalcStd = lastStunde.CalcStd + stunde.CalcStd;
                lastStunde.SollStd = lastStunde.SollStd + stunde.SollStd;
            }
        }

        /// <summary>
        /// Gibt an ob es sich um einen Multiselect handelt.
        /// </summary>
        /// <param name="item">der ausgewählte Eintrag</param>
        /// <returns>True wenn es sich um einen Multiselect handelt.</returns>
        private bool IsMultiSelection(StdptHolder item)
        {
            // A multiselection means at least two selected rows with the clicked row among them;
            // one selected row, no selection, or a right-click on an unselected row all count as a
            // single selection.
            if (SelectedStunden == null || item == null || SelectedStunden.Count == 1)
                return false;

            foreach (StdptHolder stunde in SelectedStunden)
            {
                // Rows are compared by reference, which works because SelectedStunden and the
                // clicked item come from the same Sollstunden instances.
                if (stunde == item)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Bestimmt ob die Sollstunden eingetragen werden dürfen
        /// </summary>
        /// <returns>True wenn die Sollstunden eingetragen werden dürfen.</returns>
        private bool CanExecuteInsertHours()
        {
            // Inserting requires write access and a chosen location.
            return !Sec.IsModelReadOnly && SelectedStandortId != 0;
        }

        /// <summary>
        /// Fügt die Sollstunden in die Ansicht ein.
        /// </summary>
        private void InsertHoursCommand()
        {
            try
            {
                BusyIndicator.SetBusy();

                bool datenEingetragen = false;
                string nichtEingetragenWeilVorhanden = "";

                // Walks every day from From to To inclusive, so a full non-leap year gives 365
                // iterations.
                for (DateTime start = From; start <= To; start = start.AddDays(1))
                {
                    // Existence is checked against the in-memory rows of the current location by
                    // exact date comparison; days already present are skipped and collected for
                    // the message.
                    if (Sollstunden.Where(o => o.Datum == start).FirstOrDefault() == null)
                    {
                        StdptHolder stdpt = new StdptHolder { StdPt = new stdpt { stdpt_datum = start, standort_id = SelectedStandortId } };

                        // The weekday decides which template pair is copied; without a template
                        // row all values are 0.
                        switch (start.DayOfWeek)
                        {
                            case DayOfWeek.Monday:
                                {
                                    stdpt.StdPt.stdpt_calcstd = MoCalc;
                                    stdpt.StdPt.stdpt_sollstd = MoSoll;
                                }
                                break;
                            case DayOfWeek.Tuesday:
                                {
                                    stdpt.StdPt.stdpt_calcstd = DiCalc;
                                    stdpt.StdPt.stdpt_sollstd = DiSoll;
                                }
                                break;
                            case DayOfWeek.Wednesday:
                                {
                                    stdpt.StdPt.stdpt_calcstd = MiCalc;
                                    stdpt.StdPt.stdpt_sollstd = MiSoll;
                                }
                                break;
                            case DayOfWeek.Thursday:
                                {
                                    stdpt.StdPt.stdpt_calcstd = DoCalc;
                                    stdpt.StdPt.stdpt_sollstd = DoSoll;
                                }
                                break;
                            case DayOfWeek.Friday:
                                {
                                    stdpt.StdPt.stdpt_calcstd = FrCalc;
                                    stdpt.StdPt.stdpt_sollstd = FrSoll;
                                }
                                break;
                            case DayOfWeek.Saturday:
                                {
                                    stdpt.StdPt.stdpt_calcstd = SaCalc;
                                    stdpt.StdPt.stdpt_sollstd = SaSoll;
                                }
                                break;
                            case DayOfWeek.Sunday:
                                {
                                    stdpt.StdPt.stdpt_calcstd = SoCalc;
                                    stdpt.StdPt.stdpt_sollstd = SoSoll;
                                }
                                break;
                        }

                        Sollstunden.Add(stdpt);
                        // New rows are only queued here; the single SaveChanges after the loop
                        // writes all of them together.
                        DBService.BDE.AddTostdpt(stdpt.StdPt);

                        datenEingetragen = true;
                    }
                    else
                    {
                        // Skipped days are collected as dd.MM.yyyy, each followed by a space, for
                        // the final message.
                        nichtEingetragenWeilVorhanden += string.Format("{0:dd.MM.yyyy} ", start);
                    }
                }

                DBService.BDE.SaveChanges();

                // If nothing was inserted, only that is reported; if some days were inserted and
                // others skipped, the skipped days are listed; otherwise success is reported.
                if (!datenEingetragen)
                    BDEMessage.ShowInfo("Es wurden keine Daten eingetragen!");
                else if (nichtEingetragenWeilVorhanden.Any())
                    BDEMessage.ShowInfo("Folgende Daten konnten nicht eingetragen werden, da sie bereits vorhanden sind:" + nichtEingetragenWeilVorhanden);
                else
                    BDEMessage.ShowInfo("Die Daten wurden erfolgreich eingefügt!");
            }
            catch (Exception ex)
            {
                // Any exception, including one from the final SaveChanges, is shown as an error
                // dialog.
                BDEMessage.ShowError("Error", ex);
            }
        }

        /// <summary>
        /// Bestimmt ob die Urlaubstage eingetragen werden dürfen
        /// </summary>
        /// <returns>True wenn ein Projekt und ein Teilprojekt ausgewählt sind.</returns>
        private bool CanExecuteInsertHolidays()
        {
            // Booking absences needs both a project and a sub-project; the location is not checked
            // here.
            return (_selectedProjId > 0 && _selectedProjstruktId > 0);
        }

        /// <summary>
        /// Bucht die Absenzen (z. B. Feiertage) des aktuellen Monats für alle anwesenden Mitarbeiter des Standortes.
        /// Die Tage werden den Sollstunden des Standortes mit Projektabschnitt entnommen, diese dienen als Vorlagen.
        /// </summary>
        private void InsertHolidaysCommand()
        {
            if (!BDEMessage.ShowQuestion("Sollen die Feiertage für den aktuellen Monat gebucht werden?"))
                return;

            // The range is the current month, from its first day to its last, both at midnight.
            DateTime startDate = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, 1);
            DateTime endDate = startDate.AddMonths(1).AddDays(-1);
            // The sub-project id is copied once and used for every lookup and booking in this run.
            int projstruktId = SelectedProjstruktId;

            // Templates nehmen zb Feiertage, Urlaub und Krank mit Zeiten von und bis
            var templates = DBService.BDE.stdpt.Where(
                s => s.standort_id == SelectedStandortId &&
                     s.stdpt_datum >= startDate &&
                     s.stdpt_datum <= endDate &&
                     s.art_id_projab != null).ToList();

            // Each dated row of the location in this month that has a project section serves as a
            // template day.
            foreach (var feiertag in templates)
            {
                // Projektabschnitt ist auf der Vorlage hinterlegt
                Nullable<int> projabschnittId = feiertag.art_id_projab;

                // The work type is the projartikel_idfrom of the first article of the sub-project
                // that matches the template's section and is flagged as a work type.
                Nullable<int> artikelId = DBService.BDE.projartikel
                    .Where(p => p.projstrukt_id == projstruktId && 
                                p.art_id_projabschnitt == projabschnittId &&
                                p.projartikel_arbeitsart == true)
                    .FirstOrDefault()?.projartikel_idfrom;

                // A missing work type stops the whole run with an error; entries already saved for
                // earlier template days stay saved because every booking is saved on its own.
                if (!artikelId.HasValue)
                {
                    BDEMessage.ShowError("Arbeitsart-ID nicht gefunden für Tag " + feiertag.stdpt_datum.Value.ToShortDateString());
                    return;
                }

                // Alle anwesenden Mitarbeiter an diesem Tag im Standort holen
                var ma = DBService.BDE.perreg
                   .Where(m => m.perreg_von <= feiertag.stdpt_datum && m.perreg_bis >= feiertag.stdpt_datum && m.standort_id == SelectedStandortId && m.perreg_arbeitszeit > 0)
                   .ToList();

                // Each staff registration of the location whose period covers the template day and
                // whose workload is above 0 gets an entry.
                foreach (var m in ma)
                {
                    // Prüfen ob es bereits für diesen Tag und MA einen Eintrag gibt
                    var stunden = DBService.BDE.std.Where(s => s.per_id == m.per_id && s.std_datum == feiertag.stdpt_datum).FirstOrDefault();

                    // An existing std entry for that person on that day, whatever its project,
                    // skips the booking, so running the command again does not create duplicates.
                    if (stunden != null)
                        continue;

                    // Von den Feiertagen die Sollstunden holen und die Anwesenheit (Pensum im Vertrag) vom MA berücksichtigen.
                    var std = new BDEModel.std() {
                        std_datum = feiertag.stdpt_datum.Value,
                        per_id = m.per_id,
                        std_anz = Math.Round(feiertag.stdpt_calcstd.Value * ((double)m.perreg_arbeitszeit.Value / 100), 2, MidpointRounding.AwayFromZero),
                        std_bemerkungen = "",
                        std_freigabe = true,
                        std_regie = false,
                        std_mittagessen = false,
                        std_kmprivat = 0,
                        std_kmgeschaeft = 0,
                        projstrukt_id = projstruktId,
                        art_id_arbeitsart = artikelId,
                        art_id_projabschnitt = projabschnittId,
                        std_rejected = false,
                        projartikel_id_regie = null,
                        std_absenzfreigabe = 0,
                        tempma_id = null
                    };

                    // The booked hours are the template's calculated hours scaled by the workload
                    // percent and rounded to two decimals away from zero, for example 8.5 hours at
                    // 75 percent gives 6.375, which becomes 6.38. Each entry is saved immediately
                    // after being added.
                    DBService.BDE.AddTostd(std);
                    DBService.BDE.SaveChanges();
                }
            }
            // This message is shown whenever no error stopped the run, including when no template
            // day was found or every person was skipped.
            BDEMessage.ShowInfo("Feiertage erfolgreich eingetragen!");
        }
        #endregion Commands

        /// <summary>
        /// Validiert die Daten einer Zeile und speichert sie, wenn sie gültig sind.
        /// </summary>
        /// <param name="args">Die zu validierenden Daten.</param>
        private void RowValidatingExecute(GridViewRowValidatingEventArgs args)
        {
            // Rows that are not StdptHolder objects are left as the grid has them.
            StdptHolder stunde = args.Row.Item as StdptHolder;

            if (stunde == null)
                return;

            // Both checks run before deciding, so both error messages can appear together.
            args.IsValid = true;

            if (!stunde.SollStd.HasValue)
            {
                args.ValidationResults.Add(new GridViewCellValidationResult() { ErrorMessage = "Die Sollstunden dürfen nicht leer sein!", PropertyName = "SollStd" });
                args.IsValid = false;
            }

            if (!stunde.CalcStd.HasValue)
            {
                args.ValidationResults.Add(new GridViewCellValidationResult() { ErrorMessage = "Die berechneten Stunden dürfen nicht leer sein!", PropertyName = "CalcStd" });
                args.IsValid = false;
            }

            // Only a row with both values present is written to the database.
            if (args.IsValid)
            {
                DBService.BDE.UpdateObject(stunde.StdPt);
                DBService.BDE.SaveChanges();
            }
        }

        /// <summary>
        /// Prüft ob der Eintrag gelöscht werden darf.
        /// </summary>
        /// <param name="args">Der zu löschende Eintrag.</param>
        private void RowDeletingExecute(GridViewDeletingEventArgs args)
        {
            // The grid's own removal is always cancelled; rows leave the view only when DeleteUser
            // removes them from Sollstunden after a successful delete.
            args.Cancel = true;

            // Read-only users cannot delete, and the cancel above keeps the rows in place.
            if (Sec.IsModelReadOnly == true)
                return;

            if (!BDEMessage.ShowQuestion("Wollen Sie die selektierten Stunden wirklich löschen?"))
                return;

            // A copy of the event's items is iterated because DeleteUser changes the collection
            // the grid shows.
            foreach (var item in args.Items.ToList())
            {
                DeleteUser((StdptHolder)item);
            }
        }

        /// <summary>
        /// Löscht die Stunden aus der Datenbank.
        /// </summary>
        /// <param name="u">Der zu löschende Stundeneintrag.</param>
        private void DeleteUser(StdptHolder u)
        {
            try
            {
                // The holder is removed from Sollstunden only after SaveChanges succeeds;
                // Jahrstunden is not recalculated here and changes on the next Update.
                DBService.BDE.DeleteObject(u.StdPt);
                DBService.BDE.SaveChanges();
                Sollstunden.Remove(u);
            }
            catch (Exception)
            {
                BDEMessage.ShowError("Die Stunden konnten nicht gelöscht werden!");
                // Detaching the entity drops its pending delete from the context, so it is not
                // carried into the next SaveChanges.
                DBService.BDE.Detach(u.StdPt);
            }
        }

        /// <summary>
        /// Ermittelt das zu selektierende Teilprojekt für die Subquery-Liste der Projekte
        /// </summary>
        /// <param name="projektStrukturen">Die vorhandenen Teilprojekte jeweils zum Subquery-Projekt</param>
        /// <returns>Das aktive oder sonst das erste Teilprojekt.</returns>
        private projstrukt GetTeilprojekt(List<projstrukt> projektStrukturen)
        {
            // Prefers the sub-project whose status id matches the active status, otherwise the
            // first in the list; an empty list gives null.
            projstrukt projStrukt = projektStrukturen.Where(o => o.txt_projstatus_id == TableTxt.GetAuftragStatusAktivId()).FirstOrDefault();

            if (projStrukt == null)
                projStrukt = projektStrukturen.FirstOrDefault();

            return projStrukt;
        }
    }
}
