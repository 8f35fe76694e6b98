/*
 * Holds one employee's data for editing in several grids and works out their current employment
 * and yearly hour totals. The constructor copies the lookup lists, keeps only the yearly,
 * document, work-period and permission rows that belong to this person, and then derives
 * employment, wage group, location and active state for the given date. Each grid's validating
 * command saves a valid row at once through DBService.BDE. Each deleting command asks for
 * confirmation, deletes the row, and cancels the grid's own removal unless the delete succeeded.
 * Work-period edits rerun InitPersonalData, so the derived employment values follow the edited
 * rows. LoadStundenOverview fills the hour and holiday totals and the monthly booking rows, using
 * preloaded view lists when given and querying the database otherwise.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Media;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using GalaSoft.MvvmLight.Command;
using Telerik.Windows.Controls;
using System.Windows.Documents;

#endregion

namespace MELVELIX.ViewModel
{
    public class Person : BaseViewModel
    {
        private DateTime? _eintrittsdatum;
        private DateTime? _austrittsdatum;
        private int? _lohngruppeId;
        private int? _anstellungId;
        /// <summary>
        /// True only while the constructor loads data. The employment setters that check it skip
        /// change notification during that time. IsAktiv does not check it.
        /// </summary>
        private readonly bool _loading;
        private double _ferienguthaben;
        private double _ferienguthabenVorjahr;
        private double _ferienbezug;
        private double _sollStunden = 0;
        private double _istStunden = 0;
        private double _ueberstundenVorjahr;
        private double _ueberstundenAusbezahlt;
        private string _stundensaldoTitel;
        private bool _isAktiv;
        private string _anstellungName;
        private string _lohngruppeName;
        private double? _spesen;
        private DateTime _date;
        private string _standort;
        /// <summary>
        /// Shared by all instances. Mobilien builds it on first use and rebuilds it when
        /// RelaodMobilien is set.
        /// </summary>
        private static ObservableCollection<Artikel> _mobilien;

        /// <summary>
        /// The order matters. Per must be set before LoadData, because LoadData filters every list
        /// by Per.Per.per_id. _date is stored first because InitPersonalData, which LoadData calls,
        /// reads it.
        /// </summary>
        public Person (per p, List<txt> geschlecht, List<txt> ausbildung, List<txt> zivilstand, List<lohngruppe> lohngruppe, List<txt> anstellung, List<txt> perdokTypes, IEnumerable<perjahr> perjahrList, IEnumerable<perdok> perdokList, IEnumerable<perreg> perregList, List<v_perPensum> pensumList, DateTime date, List<standort> standorte, IEnumerable<mobilienberechtigung> mobilienList)
        {
            _date = date;
            Jahresdaten = new ObservableCollection<PerJahrHolder>();
            JahresdatenRowValidating = new RelayCommand<GridViewRowValidatingEventArgs>(JahresdatenRowValidatingExecute);
            JahresdatenRowDeleting = new RelayCommand<GridViewDeletingEventArgs>(JahresdatenRowDeletingExecute);
            Arbeitszeiten = new ObservableCollection<PerRegHolder>();
            ArbeitszeitenRowValidating = new RelayCommand<GridViewRowValidatingEventArgs>(ArbeitszeitenRowValidatingExecute);
            ArbeitszeitenRowDeleting = new RelayCommand<GridViewDeletingEventArgs>(ArbeitszeitenRowDeletingExecute);
            JournalDokumente = new ObservableCollection<PerDokHolder>();
            JournalRowValidating = new RelayCommand<GridViewRowValidatingEventArgs>(JournalRowValidatingExecute);
            JournalRowDeleting = new RelayCommand<GridViewDeletingEventArgs>(JournalRowDeletingExecute);
            Mobilienberechtigungen = new ObservableCollection<mobilienberechtigung>();
            MobilienRowValidating = new RelayCommand<GridViewRowValidatingEventArgs>(MobilienRowValidatingExecute);
            MobilienRowDeleting = new RelayCommand<GridViewDeletingEventArgs>(MobilienRowDeletingExecute);
            Temporärarbeiter = new ObservableCollection<TempMaHolder>();
            TemporärarbeiterRowValidating = new RelayCommand<GridViewRowValidatingEventArgs>(TemporärarbeiterRowValidatingExecute);
            TemporärarbeiterRowDeleting = new RelayCommand<GridViewDeletingEventArgs>(TemporärarbeiterRowDeletingExecute);
            MonatsBuchungen = new ObservableCollection<PersonBuchungen>();
            StundenJahresdaten = new ObservableCollection<v_personalStunden>();
            Per = new PerHolder { Per = p };
            Geschlecht = geschlecht;
            Ausbildung = ausbildung;
            Zivilstand = zivilstand;
            Anstellung = anstellung;
            Standorte = standorte;
            Lohngruppe = lohngruppe;
            PerDokTypes = perdokTypes;
            IsProduktion = Per.IsProduktion;
            // Set before LoadData so that the employment values assigned by InitPersonalData
            // during construction raise no change notifications.
            _loading = true;
            LoadData(perjahrList, perdokList, perregList, mobilienList);
            // Adr stays null when the person has no address id or when the id is missing from the
            // shared address dictionary.
            if (Per.Per.adr_id.HasValue && TableAdr.AlleAdressenDic.TryGetValue(Per.Per.adr_id.Value, out var a))
            {
                Adr = a;
            }
            _loading = false;
        }

        public PerHolder Per { get; set; }
        public adr Adr { get; set; }

        /// <summary>
        /// The grids bind to these collections. Mobilienberechtigungen holds the entities directly,
        /// while the others wrap them in holders. StundenJahresdaten and MonatsBuchungen are
        /// cleared and refilled by CreateBuchungsdaten.
        /// </summary>
        public ObservableCollection<PerJahrHolder> Jahresdaten { get; set; }
        public ObservableCollection<PerRegHolder> Arbeitszeiten { get; set; }
        public ObservableCollection<v_personalStunden> StundenJahresdaten { get; set; }
        public ObservableCollection<PersonBuchungen> MonatsBuchungen { get; set; }
        public ObservableCollection<PerDokHolder> JournalDokumente { get; set; }
        public ObservableCollection<mobilienberechtigung> Mobilienberechtigungen { get; set; }
        public ObservableCollection<TempMaHolder> Temporärarbeiter { get; set; }

        /// <summary>
        /// Lookup lists are passed in unchanged by the constructor. InitPersonalData also searches
        /// Lohngruppe to find the wage group name.
        /// </summary>
        public List<txt> Geschlecht { get; set; }
        public List<txt> Ausbildung { get; set; }
        public List<txt> Zivilstand { get; set; }
        public List<txt> Anstellung { get; set; }
        public List<txt> PerDokTypes { get; set; }
        public List<standort> Standorte { get; set; }
        public List<lohngruppe> Lohngruppe { get; set; }

        /// <summary>
        /// Each validating command saves its row once all checks pass. Each deleting command runs
        /// the matching Delete method and keeps the grid from removing the row unless that method
        /// returns true.
        /// </summary>
        public RelayCommand<GridViewRowValidatingEventArgs> JahresdatenRowValidating { get; set; }  
        public RelayCommand<GridViewDeletingEventArgs> JahresdatenRowDeleting { get; set; }
        public RelayCommand<GridViewRowValidatingEventArgs> ArbeitszeitenRowValidating { get; set; }
        public RelayCommand<GridViewDeletingEventArgs> ArbeitszeitenRowDeleting { get; set; }
        public RelayCommand<GridViewRowValidatingEventArgs> JournalRowValidating { get; set; }
        public RelayCommand<GridViewDeletingEventArgs> JournalRowDeleting { get; set; }
        public RelayCommand<GridViewRowValidatingEventArgs> MobilienRowValidating { get; set; }
        public RelayCommand<GridViewDeletingEventArgs> MobilienRowDeleting { get; set; }
        public RelayCommand<GridViewRowValidatingEventArgs> TemporärarbeiterRowValidating { get; set; }
        public RelayCommand<GridViewDeletingEventArgs> TemporärarbeiterRowDeleting { get; set; }

        /// <summary>
        /// Set by InitPersonalData from the employment type of the matching work period.
        /// UeberstundenSaldo returns 0 while it is true.
        /// </summary>
        public bool IsTemp { get; set; }
        /// <summary>
        /// Takes the first work period, in collection order, whose range contains the given month,
        /// and answers from that period's employment type. Only year and month are compared, so a
        /// period from 15.03 to 10.05 covers months 3 to 5. A null Von counts as an open start and
        /// a null Bis as an open end. When no period covers the month, the result is true.
        /// </summary>
        public bool IsTempOnDate(int year, int month)
        {
            foreach (var b in Arbeitszeiten)
            {
                var von = b.Von ?? DateTime.MinValue;
                var bis = b.Bis ?? DateTime.MaxValue;
                if ((year > von.Year || (year == von.Year && month >= von.Month))
                    && (year < bis.Year || (year == bis.Year && month <= bis.Month)))
                {
                    var anstellung = TableTxt.GetTxt(b.PerartId);
                    return anstellung.txt_sys == "temp";
                }
            }
            return true;
        }

        /// <summary>
        /// Unlike the employment setters below, this one notifies even while loading.
        /// </summary>
        public bool IsAktiv
        {
            get => _isAktiv;
            set
            {
                if (_isAktiv != value)
                {
                    _isAktiv = value;
                    OnPropertyChanged(() => IsAktiv);
                }
            }
        }

        public bool IsProduktion
        {
            get => Per.IsProduktion;
            set
            {
                if (Per.IsProduktion != value)
                {
                    Per.IsProduktion = value;
                    OnPropertyChanged(() => IsProduktion);
                }
            }
        }

        /// <summary>
        /// Black while InitPersonalData found a work period touching the evaluated month, red
        /// otherwise.
        /// </summary>
        public Brush ForegroundBrush
        {
            get
            {
                if (_isAktiv)
                {
                    return Brushes.Black;
                }
                else
                {
                    return Brushes.Red;
                }
            }
        }

        /// <summary>
        /// Created on first use and then shared by every instance.
        /// </summary>
        private static Brush _criticalBrush;
        public static Brush _warningBrush;

        /// <summary>
        /// Chosen by the person's booking status. Any status other than critical or warning gives a
        /// transparent background.
        /// </summary>
        public Brush BackgroundBrush
        {
            get
            {
                if (Per.Per.txt_buchungstatus_id == TableTxt.CriticalId)
                {
                    if (_criticalBrush == null)
                        _criticalBrush = new SolidColorBrush(Color.FromRgb(230, 0, 0))
                        { Opacity = 0.2 };
                    return _criticalBrush;
                }
                else if (Per.Per.txt_buchungstatus_id == TableTxt.WarnungId)
                {
                    if (_warningBrush == null)
                        _warningBrush = new SolidColorBrush(Color.FromRgb(250, 180, 100))
                        { Opacity = 0.2 };
                    return _warningBrush;
                }
                else
                    return Brushes.Transparent;
            }
        }

        /// <summary>
        /// Setting this to true makes the next read of Mobilien rebuild the list.
        /// </summary>
        public static bool RelaodMobilien { get; set; }

        /// <summary>
        /// Walks the top-level articles that are not hidden, collects the qualifying leaf articles,
        /// and sorts them by art_name. A rebuild creates a new collection instead of refilling the
        /// old one, so anything still holding the previous instance keeps the old items.
        /// </summary>
        public static ObservableCollection<Artikel> Mobilien
        {
            get
            {
                if (_mobilien == null || RelaodMobilien)
                {
                    RelaodMobilien = false;
                    List<Artikel> sortList = new List<Artikel>();
                    foreach (var art in TableArt.ArtikelTreeList.Where(o => !o.ArtAusblenden))
                    {
                        InsertMobilie(art, sortList);
                    }
                    _mobilien = new ObservableCollection<Artikel>();
                    foreach (var art in sortList.OrderBy(o => o.Art.art_name))
                    {
                        _mobilien.Add(art);
                    }
                }
                return _mobilien;
            }
        }

        /// <summary>
        /// Recurses into every active child that is marked as mobile in either of its two flags.
        /// The article itself is added only if it is active, has art_mobilie set and has no
        /// children at all. An article with only inactive children is therefore never added, even
        /// if it is flagged.
        /// </summary>
        private static void InsertMobilie(Artikel artikel, List<Artikel> sortList)
        {
            foreach (var art in artikel.Childs.Where(o => o.ArtAktiv && (o.IsMobilie || o.Art.art_mobilie)))
            {
                InsertMobilie(art, sortList);
            }
            if (artikel.ArtAktiv && artikel.Art.art_mobilie && !artikel.Childs.Any())
            {
                sortList.Add(artikel);
            }
        }

        /// <summary>
        /// The setters from here to Standort raise a notification only when the value changes and
        /// no load is running. InitPersonalData sets all of them.
        /// </summary>
        public DateTime? Eintrittsdatum
        {
            get { return _eintrittsdatum; }
            set
            {
                if (_eintrittsdatum != value)
                {
                    _eintrittsdatum = value;
                    if (!_loading)
                        OnPropertyChanged(() => Eintrittsdatum);
                }
            }
        }

        public DateTime? Austrittsdatum
        {
            get { return _austrittsdatum; }
            set
            {
                if (_austrittsdatum != value)
                {
                    _austrittsdatum = value;
                    if (!_loading)
                        OnPropertyChanged(() => Austrittsdatum);
                }
            }
        }

        public int? AnstellungId
        {
            get { return _anstellungId; }
            set
            {
                if (_anstellungId != value)
                {
                    _anstellungId = value;
                    if (!_loading)
                        OnPropertyChanged(() => AnstellungId);
                }
            }
        }

        public string AnstellungName
        {
            get { return _anstellungName; }
            set
            {
                if (_anstellungName != value)
                {
                    _anstellungName = value;
                    if (!_loading)
                        OnPropertyChanged(() => AnstellungName);
                }
            }
        }

        public double? Spesen
        {
            get { return _spesen; }
            set
            {
                if (_spesen != value)
                {
                    _spesen = value;
                    if (!_loading)
                        OnPropertyChanged(() => Spesen);
                }
            }
        }

        public int? LohngruppeId
        {
            get { return _lohngruppeId; }
            set
            {
                if (_lohngruppeId != value)
                {
                    _lohngruppeId = value;
                    if (!_loading)
                        OnPropertyChanged(() => LohngruppeId);
                }
            }
        }

        public string LohngruppeName
        {
            get { return _lohngruppeName; }
            set
            {
                if (_lohngruppeName != value)
                {
                    _lohngruppeName = value;
                    if (!_loading)
                        OnPropertyChanged(() => LohngruppeName);
                }
            }
        }

        /// <summary>
        /// Has no change notification. InitPersonalData sets it from the matching work period and
        /// may set it again through the KiKartei fallback.
        /// </summary>
        public int StandortId { get; set; }
        public string Standort
        {
            get { return _standort; }
            set
            {
                if (_standort != value)
                {
                    _standort = value;
                    if (!_loading)
                        OnPropertyChanged(() => Standort);
                }
            }
        }

        /// <summary>
        /// Rows with id 0 were never saved, so they are only removed from the list. If the delete
        /// fails, the entity is detached so it is not sent again with the next SaveChanges, and
        /// attached again so the still-visible row can be edited and saved.
        /// </summary>
        public bool DeletePerJahr(PerJahrHolder h)
        {
            if (BDEMessage.ShowQuestion("Wollen Sie den Eintrag vom '" + h.Datum + "' wirklich löschen?"))
            {
                try
                {
                    if (h.PerJahrId != 0)
                    {
                        DBService.BDE.DeleteObject(h.PerJahr);
                        DBService.BDE.SaveChanges();
                    }
                    Jahresdaten.Remove(h);
                }
                catch (Exception)
                {
                    BDEMessage.ShowError("Der Eintrag konnte nicht gelöscht werden, da er referenziert wird.");
                    DBService.BDE.Detach(h.PerJahr);
                    DBService.BDE.AttachTo("perjahr", h.PerJahr);
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// The ids are read before the delete. For a row that was never saved they stay 0, and the
        /// change event is still raised with those zeros. On success the grid handler reruns
        /// InitPersonalData.
        /// </summary>
        public bool DeletePerReg(PerRegHolder h)
        {
            if (BDEMessage.ShowQuestion($"Wollen Sie die Arbeitszeit vom '{h.Von:dd.MM.yyyy}' wirklich löschen?"))
            {
                try
                {
                    int regId = 0;
                    int perId = 0;
                    if (h.PerRegId != 0)
                    {
                        regId = h.PerReg.perreg_id;
                        perId = h.PerReg.per_id ?? 0;
                        DBService.BDE.DeleteObject(h.PerReg);
                        DBService.BDE.SaveChanges();
                    }
                    Arbeitszeiten.Remove(h);
                    // Raised after the row has left the collection, with no entity and a false
                    // flag. This differs from the save path, which passes the saved entity and
                    // true.
                    UpdateEvents.ChangePerreg(null, regId, perId, false);
                }
                catch (Exception)
                {
                    BDEMessage.ShowError("Der Eintrag konnte nicht gelöscht werden, da er referenziert wird.");
                    DBService.BDE.Detach(h.PerReg);
                    DBService.BDE.AttachTo("perreg", h.PerReg);
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// The SharePoint delete runs only for a row that was saved and only when SharePoint is
        /// configured. A missing SharePoint id is passed as 0. Any exception from either step shows
        /// the referenced message and reattaches the entity.
        /// </summary>
        public bool DeleteDok(PerDokHolder h)
        {
            if (BDEMessage.ShowQuestion("Wollen Sie das Dokument '" + h.PerDokName + "' wirklich löschen?"))
            {
                try
                {
                    if (h.PerDokId != 0)
                    {
                        DBService.BDE.DeleteObject(h.PerDok);
                        DBService.BDE.SaveChanges();
                        if (TableTxt.IsSharePoint())
                            Sharepoint.DeletePerDok(h.PerId, h.PerDok.perdok_sharepointId ?? 0);
                    }
                    JournalDokumente.Remove(h);
                }
                catch (Exception)
                {
                    BDEMessage.ShowError("Das Dokument konnte nicht gelöscht werden, da es referenziert wird.");
                    DBService.BDE.Detach(h.PerDok);
                    DBService.BDE.AttachTo("perdok", h.PerDok);
                    return false;
                }
                return true;
            }
            return false;
        }

        public string StundensaldoTitel
        {
            get { return _stundensaldoTitel; }
            set
            {
                if (_stundensaldoTitel != value)
                {
                    _stundensaldoTitel = value;
                    OnPropertyChanged(() => StundensaldoTitel);
                }
            }
        }

        /// <summary>
        /// Each of the four hour setters always notifies, even when the value is unchanged. Each
        /// also notifies UeberstundenSaldo, because that value is derived from all four.
        /// </summary>
        public double SollStunden
        {
            get { return _sollStunden; }
            set
            {
                _sollStunden = value;
                OnPropertyChanged(() => SollStunden);
                OnPropertyChanged(() => UeberstundenSaldo);
            }
        }

        public double IstStunden
        {
            get { return _istStunden; }
            set
            {
                _istStunden = value;
                OnPropertyChanged(() => IstStunden);
                OnPropertyChanged(() => UeberstundenSaldo);
            }
        }

        public double UeberstundenVorjahr
        {
            get { return _ueberstundenVorjahr; }
            set
            {
                _ueberstundenVorjahr = value;
                OnPropertyChanged(() => UeberstundenVorjahr);
                OnPropertyChanged(() => UeberstundenSaldo);
            }
        }

        public double UeberstundenAusbezahlt
        {
            get { return _ueberstundenAusbezahlt; }
            set
            {
                _ueberstundenAusbezahlt = value;
                OnPropertyChanged(() => UeberstundenAusbezahlt);
                OnPropertyChanged(() => UeberstundenSaldo);
            }
        }

        /// <summary>
        /// For example, Ist 160, Soll 168, Vorjahr 12 and Ausbezahlt 4 give 160 - 168 + 12 - 4 = 0.
        /// A temporary employee always gets 0.
        /// </summary>
        public double UeberstundenSaldo { get { return IsTemp ? 0 : IstStunden - SollStunden + UeberstundenVorjahr - UeberstundenAusbezahlt; } }

        /// <summary>
        /// The three holiday setters also notify FerienSaldo, because it is derived from them.
        /// </summary>
        public double Ferienguthaben
        {
            get { return _ferienguthaben; }
            set
            {
                _ferienguthaben = value;
                OnPropertyChanged(() => Ferienguthaben);
                OnPropertyChanged(() => FerienSaldo);
            }
        }

        public double Ferienbezug
        {
            get { return _ferienbezug; }
            set
            {
                _ferienbezug = value;
                OnPropertyChanged(() => Ferienbezug);
                OnPropertyChanged(() => FerienSaldo);
            }
        }

        public double FerienguthabenVorjahr
        {
            get { return _ferienguthabenVorjahr; }
            set
            {
                _ferienguthabenVorjahr = value;
                OnPropertyChanged(() => FerienguthabenVorjahr);
                OnPropertyChanged(() => FerienSaldo);
            }
        }

        /// <summary>
        /// For example, Guthaben 20, Vorjahr 3 and Bezug 5 give 20 + 3 - 5 = 18.
        /// </summary>
        public double FerienSaldo { get { return Ferienguthaben + FerienguthabenVorjahr - Ferienbezug; } }

        /// <summary>
        /// Has the shape of a DoWork handler. It takes the first view row for this person and the
        /// current year, with no month filter. It overwrites only IstStunden and Ferienbezug.
        /// Unlike CreateBuchungsdaten, it assigns ferienstd without converting it through
        /// GetFerienDay.
        /// </summary>
        public void UpdateStunden(object sender, DoWorkEventArgs doWorkEventArgs)
        {
            var view = DBService.BDE.v_JahresStd.Where(o => o.per_id == Per.Per.per_id && o.jahr == DateTime.Today.Year).FirstOrDefault();
            if (view != null)
            {
                IstStunden = view.iststd ?? 0;
                Ferienbezug = view.ferienstd ?? 0;
            }
        }

        /// <summary>
        /// Passing null lists makes CreateBuchungsdaten query both views from the database for
        /// today's year and month.
        /// </summary>
        public void ReloadStundenOverviewExecute()
        {
            LoadStundenOverview(DateTime.Today, null, null);
        }

        /// <summary>
        /// A null argument returns false without asking. On failure the entity is detached and
        /// reattached, so the pending delete is dropped and the row can still be edited.
        /// </summary>
        public bool DeleteMobilienBerechtigung(mobilienberechtigung mb)
        {
            try
            {
                if (mb != null)
                {
                    if (!BDEMessage.ShowQuestion("Wollen Sie die Berechtigung wirklich löschen?"))
                        return false;
                    if (mb.mobilienberechtigung_id != 0)
                    {
                        DBService.BDE.DeleteObject(mb);
                        DBService.BDE.SaveChanges();
                    }
                    Mobilienberechtigungen.Remove(mb);
                    return true;
                }
            }
            catch (Exception e)
            {
                BDEMessage.ShowError("Die Berechtigung konnte nicht gelöscht werden", e);
                DBService.BDE.Detach(mb);
                DBService.BDE.AttachTo("mobilienberechtigung", mb);
            }
            return false;
        }

        /// <summary>
        /// Follows the same pattern as DeleteMobilienBerechtigung, but works on the wrapped TempMa
        /// entity.
        /// </summary>
        public bool DeleteTemporärarbeiter(TempMaHolder ta)
        {
            try
            {
                if (ta != null)
                {
                    if (!BDEMessage.ShowQuestion("Wollen Sie den Temporärarbeiter wirklich löschen?"))
                        return false;
                    if (ta.TempMa.tempma_id != 0)
                    {
                        DBService.BDE.DeleteObject(ta.TempMa);
                        DBService.BDE.SaveChanges();
                    }
                    Temporärarbeiter.Remove(ta);
                    return true;
                }
            }
            catch (Exception e)
            {
                BDEMessage.ShowError("Der Temporärarbeiter konnte nicht gelöscht werden", e);
                DBService.BDE.Detach(ta.TempMa);
                DBService.BDE.AttachTo("tempma", ta.TempMa);
            }
            return false;
        }

        /// <summary>
        /// Resets the employment values and then walks the work periods sorted by start date.
        /// Eintrittsdatum comes from the first period. Austrittsdatum is overwritten on every pass,
        /// so it ends up as the last period's end. A later matching period overwrites the values of
        /// an earlier one. If no period matches, the date, name, Spesen and location values keep
        /// what they held before.
        /// </summary>
        public void InitPersonalData(DateTime date)
        {
            bool first = true;
            AnstellungId = 0;
            LohngruppeId = 0;
            IsAktiv = false;
            // For example, a date of 17.05.2024 gives a month from 01.05.2024 (caredate) to
            // 31.05.2024 (nextDate).
            var caredate = new DateTime(date.Year, date.Month, 1);
            var nextDate = caredate.AddMonths(1).AddDays(-1);
            // OrderBy puts periods with a null Von first.
            foreach (var arb in Arbeitszeiten.OrderBy(o => o.Von))
            {
                if (first)
                    Eintrittsdatum = arb.Von;
                Austrittsdatum = arb.Bis;
                // A period matches when it starts in the month, ends in the month, spans the whole
                // month, or is open-ended and starts by the month's end. A comparison with a null
                // Von or Bis is false under lifted operators, so such periods can match only
                // through the other clauses.
                if ((arb.Von >= caredate && arb.Von <= nextDate)
                    || (arb.Bis >= caredate && arb.Bis <= nextDate)
                    || (arb.Von <= caredate && arb.Bis >= nextDate)
                    || (arb.Von <= nextDate && arb.Bis == null))
                {
                    AnstellungId = arb.PerartId;
                    var anstellung = TableTxt.GetTxt(arb.PerartId);
                    AnstellungName = anstellung.txt_name;
                    IsTemp = anstellung.txt_sys == "temp";
                    LohngruppeId = arb.LohngruppeId;
                    Spesen = arb.Spesen;
                    var e = Lohngruppe.Where(o => o.lohngruppe_id == LohngruppeId).FirstOrDefault();
                    LohngruppeName = e == null ? "" : e.lohngruppe_name;
                    StandortId = arb.StandortId;
                    Standort = TableStandort.GetStandort(arb.StandortId);
                    IsAktiv = true;
                }
                first = false;
            }
            // Applies only when no location was found, the KiKartei config flag is "true", and the
            // user is not a global admin. It then takes the first location of the customer linked
            // to the person's address. If none is found, StandortId becomes 0.
            var kikartei = TableTxt.GetTxtByName("config", "KiKartei");
            if (StandortId == 0 && kikartei.txt_sys == "true" && !Utils.isGlobalAdmin)
            {
                var kundeId = DBService.BDE.adr.Where(a => a.adr_id == Per.Per.adr_id).FirstOrDefault()?.kunde_id;
                if (kundeId != null)
                {
                    StandortId = DBService.BDE.standort.Where(s => s.kunde_id == kundeId).FirstOrDefault()?.standort_id ?? 0;
                    Standort = TableStandort.GetStandort(StandortId);
                }
            }
        }

        /// <summary>
        /// Cancel is set first, so a read-only model or a selection of several rows leaves the grid
        /// unchanged. Only a single-row delete that succeeds clears Cancel.
        /// </summary>
        private void JournalRowDeletingExecute(GridViewDeletingEventArgs args)
        {
            args.Cancel = true;
            if (Sec.IsModelReadOnly) return;
            if (args.Items.Count() == 1)
            {
                var h = args.Items.FirstOrDefault() as PerDokHolder;
                args.Cancel = !DeleteDok(h);
            }
        }

        private void MobilienRowDeletingExecute(GridViewDeletingEventArgs args)
        {
            args.Cancel = true;
            if (Sec.IsModelReadOnly) return;
            if (args.Items.Count() == 1)
            {
                var h = args.Items.FirstOrDefault() as mobilienberechtigung;
                args.Cancel = !DeleteMobilienBerechtigung(h);
            }
        }

        private void TemporärarbeiterRowDeletingExecute(GridViewDeletingEventArgs args)
        {
            args.Cancel = true;
            if (Sec.IsModelReadOnly) return;
            if (args.Items.Count() == 1)
            {
                var ta = args.Items.FirstOrDefault() as TempMaHolder;
                args.Cancel = !DeleteTemporärarbeiter(ta);
            }
        }

        /// <summary>
        /// Every failed check adds a cell error. A valid row is saved immediately: an unsaved row
        /// (id 0) is added to the context, and any other row is marked as updated.
        /// </summary>
        private void JournalRowValidatingExecute(GridViewRowValidatingEventArgs args)
        {
            var perdok = ((RadRowItem)args.Row).Item as PerDokHolder;
            if (perdok == null)
                return;
            args.IsValid = true;
            if (string.IsNullOrEmpty(perdok.PerDokName))
            {
                args.ValidationResults.Add(new GridViewCellValidationResult
                {
                    ErrorMessage = "Der Dokumentname darf nicht leer sein!",
                    PropertyName = "PerDokName"
                });
                args.IsValid = false;
            }
            if (perdok.DokTypeId == null || perdok.DokTypeId == 0)
            {
                args.ValidationResults.Add(new GridViewCellValidationResult
                {
                    ErrorMessage = "Der Dokumenttyp darf nicht leer sein!",
                    PropertyName = "DokTypeId"
                });
                args.IsValid = false;
            }
            if (args.IsValid)
            {
                if (perdok.PerDokId == 0)
                    DBService.BDE.AddToperdok(perdok.PerDok);
                else
                    DBService.BDE.UpdateObject(perdok.PerDok);
                DBService.BDE.SaveChanges();
            }
        }

        /// <summary>
        /// Only the article is required. The save works the same way as in
        /// JournalRowValidatingExecute.
        /// </summary>
        private void MobilienRowValidatingExecute(GridViewRowValidatingEventArgs args)
        {
            var mb = ((RadRowItem)args.Row).Item as mobilienberechtigung;
            if (mb == null)
                return;
            args.IsValid = true;
            if (mb.art_id == 0)
            {
                args.ValidationResults.Add(new GridViewCellValidationResult
                {
                    ErrorMessage = "Die Mobilie darf nicht leer sein!",
                    PropertyName = "art_id"
                });
                args.IsValid = false;
            }
            if (args.IsValid)
            {
                if (mb.mobilienberechtigung_id == 0)
                    DBService.BDE.AddTomobilienberechtigung(mb);
                else
                    DBService.BDE.UpdateObject(mb);
                DBService.BDE.SaveChanges();
            }
        }

        /// <summary>
        /// A name made only of whitespace counts as empty. The save then adds the row or updates it
        /// by its id.
        /// </summary>
        private void TemporärarbeiterRowValidatingExecute(GridViewRowValidatingEventArgs args)
        {
            var ta = ((RadRowItem)args.Row).Item as TempMaHolder;
            if (ta == null)
                return;
            args.IsValid = true;
            if (string.IsNullOrWhiteSpace(ta.TempMa.tempma_name))
            {
                args.ValidationResults.Add(new GridViewCellValidationResult
                {
                    ErrorMessage = "Der Name darf nicht leer sein!",
                    PropertyName = "tempma_name"
                });
                args.IsValid = false;
            }

            if (args.IsValid)
            {
                if (ta.TempMa.tempma_id == 0)
                {
                    DBService.BDE.AddTotempma(ta.TempMa);
                }
                else
                {
                    DBService.BDE.UpdateObject(ta.TempMa);
                }
                DBService.BDE.SaveChanges();
            }
        }

        /// <summary>
        /// Follows the same cancel-first pattern as the journal handler.
        /// </summary>
        private void JahresdatenRowDeletingExecute(GridViewDeletingEventArgs args)
        {
            args.Cancel = true;
            if (Sec.IsModelReadOnly) return;
            if (args.Items.Count() == 1)
            {
                var h = args.Items.FirstOrDefault() as PerJahrHolder;
                args.Cancel = !DeletePerJahr(h);
            }
        }

        /// <summary>
        /// SollFerienStd is the only field checked before the yearly row is saved.
        /// </summary>
        private void JahresdatenRowValidatingExecute(GridViewRowValidatingEventArgs args)
        {
            var perja = ((RadRowItem)args.Row).Item as PerJahrHolder;
            if (perja == null)
                return;
            args.IsValid = true;
            if (perja.SollFerienStd == null)
            {
                args.ValidationResults.Add(new GridViewCellValidationResult
                {
                    ErrorMessage = "Der Sollwert darf nicht null sein!",
                    PropertyName = "SollFerienStd"
                });
                args.IsValid = false;
            }
            if (args.IsValid)
            {
                if (perja.PerJahrId == 0)
                    DBService.BDE.AddToperjahr(perja.PerJahr);
                else
                    DBService.BDE.UpdateObject(perja.PerJahr);
                DBService.BDE.SaveChanges();
            }
        }

        /// <summary>
        /// After a successful delete, the derived employment values are recomputed for the
        /// constructor's date from the periods that remain.
        /// </summary>
        private void ArbeitszeitenRowDeletingExecute(GridViewDeletingEventArgs args)
        {
            args.Cancel = true;
            if (Sec.IsModelReadOnly) return;
            if (args.Items.Count() == 1)
            {
                var h = args.Items.FirstOrDefault() as PerRegHolder;
                args.Cancel = !DeletePerReg(h);
                if (!args.Cancel)
                    InitPersonalData(_date);
            }
        }

        /// <summary>
        /// isValid tracks only the blocking checks and decides whether the row is saved.
        /// args.IsValid also turns false on the overlap warning.
        /// </summary>
        private void ArbeitszeitenRowValidatingExecute(GridViewRowValidatingEventArgs args)
        {
            var prh1 = ((RadRowItem)args.Row).Item as PerRegHolder;
            if (prh1 == null)
                return;
            var isValid = true;
            args.IsValid = true;
            if (prh1.Arbeitszeit == null)
            {
                args.ValidationResults.Add(new GridViewCellValidationResult
                {
                    ErrorMessage = "Die Arbeitszeit darf nicht leer sein!",
                    PropertyName = "Arbeitszeit"
                });
                args.IsValid = false;
                isValid = false;
            }
            // With a null Arbeitszeit both comparisons are false, so only the empty message
            // appears. For example, 120 fails this check and 0 or 100 pass.
            if (prh1.Arbeitszeit < 0 || prh1.Arbeitszeit > 100)
            {
                args.ValidationResults.Add(new GridViewCellValidationResult
                {
                    ErrorMessage = "Die Arbeitszeit muss zwischen 0% und 100% liegen!",
                    PropertyName = "Arbeitszeit"
                });
                args.IsValid = false;
                isValid = false;
            }
            if (prh1.PerartId == null)
            {
                args.ValidationResults.Add(new GridViewCellValidationResult
                {
                    ErrorMessage = "Die Anstellung darf nicht leer sein!",
                    PropertyName = "PerartId"
                });
                args.IsValid = false;
                isValid = false;
            }
            if (prh1.StandortId == 0)
            {
                args.ValidationResults.Add(new GridViewCellValidationResult
                {
                    ErrorMessage = "Der Standort darf nicht leer sein!",
                    PropertyName = "StandortId"
                });
                args.IsValid = false;
                isValid = false;
            }
            if (prh1.LohngruppeId == null)
            {
                args.ValidationResults.Add(new GridViewCellValidationResult
                {
                    ErrorMessage = "Die Lohngruppe darf nicht leer sein!",
                    PropertyName = "LohngruppeId"
                });
                args.IsValid = false;
                isValid = false;
            }
            if (prh1.Von == null)
            {
                args.ValidationResults.Add(new GridViewCellValidationResult
                {
                    ErrorMessage = "Der Begin der Arbeitszeit darf nicht leer sein!",
                    PropertyName = "Von"
                });
                args.IsValid = false;
                isValid = false;
            }
            // With a null Bis the comparison is false, so an open-ended period passes this check.
            if (prh1.Von > prh1.Bis)
            {
                args.ValidationResults.Add(new GridViewCellValidationResult
                {
                    ErrorMessage = "Der Begin der Arbeitszeit darf nicht nach dem Ende sein!",
                    PropertyName = "Von"
                });
                args.IsValid = false;
                isValid = false;
            }
            // An overlap only warns. isValid keeps what the checks above gave, so an otherwise
            // valid row is still saved even though the grid marks it invalid.
            if (Ueberschneidung(prh1))
            {
                args.ValidationResults.Add(new GridViewCellValidationResult
                {
                    ErrorMessage = "Warnung, die Arbeitszeiten überschneiden sich!",
                    PropertyName = "Von"
                });
                args.IsValid = false;
            }
            // A save raises the change event with the saved entity, recomputes the employment
            // values, and flags the personal selection for reloading.
            if (isValid)
            {
                if (prh1.PerRegId == 0)
                    DBService.BDE.AddToperreg(prh1.PerReg);
                else
                    DBService.BDE.UpdateObject(prh1.PerReg);
                DBService.BDE.SaveChanges();
                UpdateEvents.ChangePerreg(prh1.PerReg, prh1.PerReg.perreg_id, prh1.PerReg.per_id ?? 0, true);
                InitPersonalData(_date);
                TablePer.RelaodPersonalAuswahl = true;
            }
        }

        /// <summary>
        /// Compares the period with every other row by id. It reports an overlap when the period's
        /// start or end falls inside another row's range. For example, against an existing row from
        /// 01.01 to 30.06, a new row from 01.06 to 31.12 starts inside it and returns true. A null
        /// bound on either side makes that comparison false.
        /// </summary>
        private bool Ueberschneidung(PerRegHolder prh)
        {
            foreach (var regHolder in Arbeitszeiten)
            {
                if (regHolder.PerRegId != prh.PerRegId)
                {
                    if ((prh.Von >= regHolder.Von) && (prh.Von <= regHolder.Bis))
                        return true;
                    if ((prh.Bis >= regHolder.Von) && (prh.Bis <= regHolder.Bis))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Keeps only the rows whose per_id matches this person. InitPersonalData runs after
        /// Arbeitszeiten is filled because it reads that collection. Temporary workers are not
        /// passed in but queried from the database by Per.PerId.
        /// </summary>
        private void LoadData(IEnumerable<perjahr> perjahrList, IEnumerable<perdok> perdokList, IEnumerable<perreg> perregList, IEnumerable<mobilienberechtigung> mobilienList)
        {
            foreach (var o in perjahrList.Where(o => o.per_id == Per.Per.per_id))
            {
                Jahresdaten.Add(new PerJahrHolder { PerJahr = o, Parent = this });
            }
            // Formatted with the current culture's month name for today's date.
            StundensaldoTitel = $"Stundenübersicht {DateTime.Today:MMM yyyy}";
            foreach (var o in perdokList.Where(o => o.per_id == Per.Per.per_id))
            {
                JournalDokumente.Add(new PerDokHolder { PerDok = o, Parent = this });
            }
            foreach (var o in perregList.Where(o => o.per_id == Per.Per.per_id))
            {
                Arbeitszeiten.Add(new PerRegHolder { PerReg = o, Parent = this });
            }
            foreach (var o in mobilienList.Where(o => o.per_id == Per.Per.per_id))
            {
                Mobilienberechtigungen.Add(o);
            }

            InitPersonalData(_date);
            var tempmas = DBService.BDE.tempma.Where(t => t.per_id == Per.PerId);
            foreach (var ma in tempmas)
            {
                Temporärarbeiter.Add(new TempMaHolder() { TempMa = ma });
            }
        }

        /// <summary>
        /// Uses the first yearly row whose date falls in the given year. If there is none, the
        /// overtime and holiday carry-over values keep their previous contents.
        /// </summary>
        public void LoadStundenOverview(DateTime date, List<v_JahresStd> jahrdatenTemp, List<v_personalStunden> tmpStd)
        {
            BusyIndicator.SetBusy();
            var year = new DateTime(date.Year, 1, 1);
            var jahresdaten = Jahresdaten.Where(o => o.Datum.Year == year.Year).FirstOrDefault();
            if (jahresdaten != null)
            {
                UeberstundenVorjahr = jahresdaten.SaldoUeberStd ?? 0;
                UeberstundenAusbezahlt = jahresdaten.AusbezUeber ?? 0;
                Ferienguthaben = Utils.GetFerienDay(jahresdaten.SollFerienStd) ?? 0;
                FerienguthabenVorjahr = Utils.GetFerienDay(jahresdaten.SaldoFerienStd) ?? 0;
            }
            CreateBuchungsdaten(date, jahrdatenTemp, tmpStd);
        }

        /// <summary>
        /// A preloaded list is filtered the same way as the database query, by person and year and
        /// sorted by month. This lets a caller load the views once for many people.
        /// </summary>
        private void CreateBuchungsdaten(DateTime date, List<v_JahresStd> jahrdatenTemp, List<v_personalStunden> tmpStd)
        {
            if (jahrdatenTemp == null)
                jahrdatenTemp = DBService.BDE.v_JahresStd.Where(o => o.per_id == Per.Per.per_id
                        && o.jahr == date.Year)
                    .OrderBy(o => o.monat)
                    .ToList();
            else
                jahrdatenTemp = jahrdatenTemp.Where(o => o.per_id == Per.Per.per_id
                        && o.jahr == date.Year)
                    .OrderBy(o => o.monat)
                    .ToList();
            // Only months up to the given month count toward the totals. For example, May sums
            // months 1 to 5.
            var jahrdaten = jahrdatenTemp.Where(o => o.monat <= date.Month).ToList();

            SollStunden = 0;
            IstStunden = 0;
            Ferienbezug = 0;

            foreach (var row in jahrdaten)
            {
                SollStunden += row.sollstd ?? 0;
                IstStunden += row.iststd ?? 0;
                Ferienbezug += row.ferienstd ?? 0;
            }

            // The summed holiday hours are converted through GetFerienDay only after all months
            // have been added.
            Ferienbezug = Utils.GetFerienDay(Ferienbezug) ?? 0;

            StundenJahresdaten.Clear();
            // Rows whose txt is "Ist Std" are left out. The sort by txt lets the loop below group
            // equal texts as neighbours.
            if (tmpStd == null)
                tmpStd = DBService.BDE.v_personalStunden.Where(o => o.per_id == Per.Per.per_id
                                                                          && o.jahr == date.Year
                                                                          && o.monat <= date.Month
                                                                          && o.txt != "Ist Std")
                                                              .OrderBy(o => o.txt)
                                                              .ToList();
            else
                tmpStd = tmpStd.Where(o => o.per_id == Per.Per.per_id
                                                                          && o.jahr == date.Year
                                                                          && o.monat <= date.Month
                                                                          && o.txt != "Ist Std")
                                                              .OrderBy(o => o.txt)
                                                              .ToList();
            // Sums neighbouring rows that share a txt and emits the finished group when the text
            // changes. For example, A 2, A 3, B 4 emits A 5 when B arrives, and B 4 is emitted
            // after the loop. Only the final group is skipped when its sum is 0.
            double d = 0;
            v_personalStunden last = null;
            foreach (var jahrhd in tmpStd.OrderBy(o => o.txt))
            {
                if (last == null || last.txt == jahrhd.txt)
                {
                    d += jahrhd.std ?? 0;
                }
                else
                {
                    StundenJahresdaten.Add(new v_personalStunden { txt = last.txt, txt_sys = last.txt_sys, std = d, per_id = last.per_id, jahr = last.jahr });
                    d = jahrhd.std ?? 0;
                }
                last = jahrhd;
            }
            if (last != null && d != 0)
                StundenJahresdaten.Add(new v_personalStunden { txt = last.txt, txt_sys = last.txt_sys, std = d, per_id = last.per_id, jahr = last.jahr });

            // Soll and Ist always come first, followed by one row per distinct text. For each
            // month up to the given month, the first matching view row sets the value. Later
            // months are left unset.
            MonatsBuchungen.Clear();
            var soll = new PersonBuchungen { Text = "Soll" };
            MonatsBuchungen.Add(soll);
            var ist = new PersonBuchungen { Text = "Ist" };
            MonatsBuchungen.Add(ist);
            var arbeitsarten = tmpStd.OrderBy(o => o.txt).Select(o => o.txt).Distinct();
            foreach (var arbeitsart in arbeitsarten)
            {
                var arbeitsartBuchung = new PersonBuchungen { Text = arbeitsart };
                for (var i = 1; i <= 12; i++)
                {
                    var v = tmpStd.Where(o => o.monat == i && o.txt == arbeitsartBuchung.Text).FirstOrDefault();
                    if (v != null && i <= date.Month)
                        arbeitsartBuchung.SetVal(i, v.std ?? 0);
                }
                MonatsBuchungen.Add(arbeitsartBuchung);
            }

            // Months without a view row, and months after the given month, stay unset in the Soll
            // and Ist rows.
            for (var i = 1; i <= 12; i++)
            {
                var v = jahrdatenTemp.Where(o => o.monat == i).FirstOrDefault();
                if (v != null)
                {
                    if (i <= date.Month)
                    {
                        soll.SetVal(i, v.sollstd ?? 0);
                        ist.SetVal(i, v.iststd ?? 0);
                    }
                }
            }
        }
    }
}
