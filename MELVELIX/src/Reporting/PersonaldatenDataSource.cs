/*
 * Builds the row lists that a personnel data sheet report binds to, kept in static fields that all
 * callers share. A caller sets Per and then calls LoadReport with a reporting date. LoadData
 * queries the BDE views for that year and month and builds one Person per entry of Per into
 * _tmpPerList. For each person it also adds one PersonaldatenItem to Personaldaten, carrying the
 * personal, hours, holiday, expense and productivity figures. LoadBuchungen reads only from
 * _tmpPerList, so it finds a person only after LoadReport has run for a Per list containing them;
 * it turns that person's monthly bookings into colored rows in Buchungen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BDEModel;
using System.Drawing;
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;

namespace MELVELIX.Reporting
{
    public static class PersonaldatenDataSource
    {
        /// <summary>
        /// Cached header image, filled on the first read of HeaderImage and then reused for every
        /// item.
        /// </summary>
        private static Image _image;
        /// <summary>
        /// Input set by the caller before LoadReport; LoadData reads its Count and each entry, so
        /// it must not be null at that point.
        /// </summary>
        public static List<Person> Per { get; set; }
        /// <summary>
        /// One row per entry of Per, rebuilt on every LoadData call.
        /// </summary>
        public static List<PersonaldatenItem> Personaldaten { get; set; }
        /// <summary>
        /// Monthly booking rows for a single person, rebuilt on every LoadBuchungen call.
        /// </summary>
        public static List<PersonaldatenItem> Buchungen { get; set; }
        /// <summary>
        /// Report date set by LoadReport; it fixes the year and month of every query and the titles
        /// in both row lists.
        /// </summary>
        private static DateTime _date;

        /// <summary>
        /// The ??= style assignment stores the loaded image, so later reads skip Utils.GetImage
        /// unless the first load returned null.
        /// </summary>
        public static Image HeaderImage => _image ?? (_image = Utils.GetImage("ReportHeader.png"));

        /// <summary>
        /// The date is stored first because LoadData and any later LoadBuchungen call both read
        /// _date.
        /// </summary>
        public static void LoadReport(DateTime date)
        {
            _date = date;
            LoadData();
        }

        /// <summary>
        /// Clears and refills the existing list rather than replacing it; if perId has no entry in
        /// _tmpPerList, Buchungen ends up empty.
        /// </summary>
        public static void LoadBuchungen(int perId)
        {
            if (Buchungen == null)
                Buchungen = new List<PersonaldatenItem>();
            else
                Buchungen.Clear();
            // Takes the first match among the persons built by the most recent LoadData.
            var tmp = _tmpPerList.Where(o => o.Per.PerId == perId).FirstOrDefault();
            var colorSoll = Color.FromArgb(255, 230, 230);
            var colorIst = Color.FromArgb(232, 255, 221);
            var colorAusgleichszeit = Color.FromArgb(255, 250, 220);
            if (tmp != null)
            {
                foreach (var monatsBuchung in tmp.MonatsBuchungen)
                {
                    var color = Color.White;
                    // Row tint follows the booking text with exact, case-sensitive matches for
                    // Soll, Ist, Ferien and Gleitstunden; any other text keeps white.
                    if (monatsBuchung.Text == "Soll")
                        color = colorSoll;
                    if (monatsBuchung.Text == "Ist")
                        color = colorIst;
                    if (monatsBuchung.Text == "Ferien")
                        color = Color.Azure;
                    if (monatsBuchung.Text == "Gleitstunden")
                        color = colorAusgleichszeit;
                    // The twelve month values and the total are copied unchanged; the title
                    // carries only the year of _date.
                    var item = new PersonaldatenItem
                    {
                        PerId = tmp.Per.PerId,
                        Arbeitsart = monatsBuchung.Text,
                        Jan = monatsBuchung.Jan,
                        Feb = monatsBuchung.Feb,
                        Mar = monatsBuchung.Mar,
                        Apr = monatsBuchung.Apr,
                        Mai = monatsBuchung.Mai,
                        Jun = monatsBuchung.Jun,
                        Jul = monatsBuchung.Jul,
                        Aug = monatsBuchung.Aug,
                        Sep = monatsBuchung.Sep,
                        Okt = monatsBuchung.Okt,
                        Nov = monatsBuchung.Nov,
                        Dez = monatsBuchung.Dez,
                        Total = monatsBuchung.Total,
                        BuchungTitel = $"Buchungsdaten {_date:yyyy}",
                        BackgroundColor = color
                    };
                    Buchungen.Add(item);
                }
            }
        }

        /// <summary>
        /// Returns the same list instance that the next LoadData clears and refills, not a copy.
        /// </summary>
        public static List<Person> NewPerList => _tmpPerList;
        private static readonly List<Person> _tmpPerList = new List<Person>();

        /// <summary>
        /// Fetches all source data up front, then works person by person in memory.
        /// </summary>
        static void LoadData()
        {
            if (Personaldaten == null)
                Personaldaten = new List<PersonaldatenItem>();
            else
                Personaldaten.Clear();
            List<v_JahresStd> jarhesstd;
            List<v_personalStunden> stundengesamt;
            List<v_spesenReport> spesenlist;
            List<perjahr> perjahrliste;
            // Passed empty to each Person; nothing here fills it.
            List<perdok> perdoktypen = new List<perdok>();
            List<perreg> perreglist;
            List<v_perPensum> perPensum;
            List<v_produktivMit> produktiv;
            List<mobilienberechtigung> mobilienberechtigung;
            // With exactly one person, every query is narrowed to that PerId. With zero or several
            // persons, the data of all persons for the period is loaded, and only the expense and
            // productivity rows are matched by PerId in the loop below.
            if (Per.Count == 1)
            {
                jarhesstd = DBService.BDE.v_JahresStd.Where(o => o.jahr == _date.Year && o.per_id == Per[0].Per.PerId).OrderBy(o => o.monat).ToList();
                // Covers the months up to and including the report month and leaves out rows whose
                // text is "Ist Std".
                stundengesamt = DBService.BDE.v_personalStunden.Where(o => o.jahr == _date.Year && o.per_id == Per[0].Per.PerId && o.monat <= _date.Month && o.txt != "Ist Std").OrderBy(o => o.txt).ToList();
                // Expenses and productivity use only the report month, while the hour lists cover
                // the year.
                spesenlist = DBService.BDE.v_spesenReport.Where(o => o.jahr == _date.Year && o.monat == _date.Month && o.per_id == Per[0].Per.PerId).ToList();
                // Year and regulation records take every entry dated up to _date, including
                // earlier years, ordered oldest first.
                perjahrliste = DBService.BDE.perjahr.Where(o => o.per_id == Per[0].Per.PerId && o.perjahr_datum <= _date).OrderBy(o => o.perjahr_datum).ToList();
                perreglist = DBService.BDE.perreg.Where(o => o.per_id == Per[0].Per.PerId && o.perreg_von <= _date).OrderBy(o => o.perreg_von).ToList();
                perPensum = DBService.BDE.v_perPensum.Where(o => o.per_id == Per[0].Per.PerId).ToList();
                produktiv = DBService.BDE.v_produktivMit.Where(o => o.jahr == _date.Year && o.monat == _date.Month && o.per_id == Per[0].Per.PerId).OrderBy(o => o.monat).ToList();
                mobilienberechtigung = DBService.BDE.mobilienberechtigung.Where(o => o.per_id == Per[0].Per.PerId).ToList();
            }
            else
            {
                jarhesstd = DBService.BDE.v_JahresStd.Where(o => o.jahr == _date.Year).OrderBy(o => o.monat).ToList();
                stundengesamt = DBService.BDE.v_personalStunden.Where(o => o.jahr == _date.Year && o.monat <= _date.Month && o.txt != "Ist Std").OrderBy(o => o.txt).ToList();
                spesenlist = DBService.BDE.v_spesenReport.Where(o => o.jahr == _date.Year && o.monat == _date.Month).ToList();
                perjahrliste = DBService.BDE.perjahr.Where(o => o.perjahr_datum <= _date).OrderBy(o => o.perjahr_datum).ToList();
                perreglist = DBService.BDE.perreg.Where(o => o.perreg_von <= _date).OrderBy(o => o.perreg_von).ToList();
                // Select(o => o) loads the whole view without any filter.
                perPensum = DBService.BDE.v_perPensum.Select(o => o).ToList();
                produktiv = DBService.BDE.v_produktivMit.Where(o => o.jahr == _date.Year && o.monat == _date.Month)
                    .OrderBy(o => o.per_id).ThenBy(o => o.monat).ToList();
                mobilienberechtigung = DBService.BDE.mobilienberechtigung.ToList();
            }

            // Cleared before the loop so that _tmpPerList and Personaldaten are built from the
            // same Per list.
            _tmpPerList.Clear();
            foreach (var p in Per)
            {
                // The fetched lists are passed whole, so with several persons each Person receives
                // the rows of all persons.
                var tmpPer = new Person(p.Per.Per, p.Geschlecht, p.Ausbildung, p.Zivilstand, p.Lohngruppe, p.Anstellung,p.PerDokTypes,
                    perjahrliste, perdoktypen, perreglist, perPensum, _date, p.Standorte, mobilienberechtigung);

                // Fills the hours overview from the yearly and year-to-date lists before the
                // person is stored and read below.
                tmpPer.LoadStundenOverview(_date, jarhesstd, stundengesamt);
                _tmpPerList.Add(tmpPer);
                var filname = "";
                // The employment text stays empty when no Anstellung entry matches the person's
                // AnstellungId.
                var firstOrDefault = tmpPer.Anstellung.Where(o => o.txt_id == tmpPer.AnstellungId).FirstOrDefault();
                if (firstOrDefault != null)
                    filname = firstOrDefault.txt_name;
                var filausb = TableTxt.GetTxt(tmpPer.Per.AusbildungId).txt_name;
                var filzivil = TableTxt.GetTxt(tmpPer.Per.ZivilId).txt_name;
                // True only when the gender text's system code is exactly "m"; any other value is
                // shown as female in the report.
                var filgesch = TableTxt.GetTxt(tmpPer.Per.GechlechtId).txt_sys == "m";
                // First expense row of this person in the report month, or null when none exists.
                var spesen = spesenlist.Where(o=>o.per_id == tmpPer.Per.PerId).FirstOrDefault();
                var mittagsProMalesProKosten = "";
                var kilometerProMalesProKosten = "";
                if (spesen != null)
                {
                    // Count times unit price, skipped at zero so there is no division by zero; for
                    // example, mittag 4 with sumMittag 60 gives "4 x CHF 15.00", using two
                    // decimals in the current culture.
                    if (spesen.mittag != 0)
                        mittagsProMalesProKosten = $"{spesen.mittag} x CHF {spesen.sumMittag/(double?)spesen.mittag:N2}";
                    if (spesen.km != 0)
                        kilometerProMalesProKosten = $"{spesen.km} x CHF {spesen.sumKm / (double?)spesen.km:N2}";
                }

                // Stays "-" when the month has no productive or unproductive counts for this
                // person.
                var produktivProzent = "-";
                double anzProdProz = 0;
                double anzUnprodProz = 0;
                // If several rows share a type, the last one wins.
                foreach (var mit in produktiv.Where(o=>o.per_id == p.Per.PerId))
                {
                    if (mit.typ == "produktiv")
                        anzProdProz = mit.anzahl ?? 0;
                    if (mit.typ == "unproduktiv")
                        anzUnprodProz = mit.anzahl ?? 0;
                }
                // Productive share of all counted, rounded to a whole percent; for example, 30
                // productive and 10 unproductive give 30 / 40 * 100 = "75 %".
                if (anzProdProz + anzUnprodProz > 0)
                    produktivProzent = $"{(anzProdProz / (anzProdProz + anzUnprodProz) * 100):F0} %";

                //General Information
                var item = new PersonaldatenItem
                {
                    PersonaldatenblattMonat = $"Personaldatenblatt {_date:MMMM yyyy}",
                    PerId = tmpPer.Per.PerId,
                    Image = HeaderImage,
                    PersonalNummer = tmpPer.Per.PerNr,
                    Kürzel = tmpPer.Per.PerKurz,
                    Anrede = tmpPer.Adr.adr_anrede,
                    Nachname = tmpPer.Adr.adr_nachname,
                    Vorname = tmpPer.Adr.adr_vorname,
                    Strasse = tmpPer.Adr.adr_strasse,
                    PLZ = tmpPer.Adr.adr_plz,
                    Wohnort = tmpPer.Adr.adr_wohnort,
                    Männlich = filgesch,
                    TelefonP = tmpPer.Adr.adr_telefonP,
                    Mobile = tmpPer.Adr.adr_mobil,
                    TelefonG = tmpPer.Adr.adr_telefonG,
                    TelefonI = tmpPer.Adr.adr_telefonI,
                    EmailP = tmpPer.Adr.adr_emailP,
                    EmailG = tmpPer.Adr.adr_emailG,
                    Zivilstand = filzivil,
                    AHV = tmpPer.Per.Ahv,
                    Geburi = tmpPer.Per.Geburi,
                    Heimatort = tmpPer.Per.Heimatort,
                    Eintritt = tmpPer.Eintrittsdatum,
                    Austritt = tmpPer.Austrittsdatum,
                    Anstellung = filname,
                    Ausbildung = filausb,
                    Produktiv = produktivProzent,
                    StundenabrechnungBis = "Stundenabrechnung",
                    Sollstunden = tmpPer.SollStunden,
                    IstStunden = tmpPer.IstStunden,
                    UeberstundenVorjahr = tmpPer.UeberstundenVorjahr,
                    AusbezahlteUeberstunden = tmpPer.UeberstundenAusbezahlt,
                    SaldoUeberstunden = tmpPer.UeberstundenSaldo,
                    FerienabrechnungBis = Utils.isBDE ? "Ferienabrechnung*" : "Ferienabrechnung",
                    Ferienguthaben = tmpPer.Ferienguthaben,
                    FerienguthabenVorjahr = tmpPer.FerienguthabenVorjahr,
                    Ferienbezug = tmpPer.Ferienbezug,
                    SaldoFerien = tmpPer.FerienSaldo,
                    SpesenFuer = "Spesen",
                    MittagMalKosten = mittagsProMalesProKosten,
                    Mittag = spesen?.sumMittag ?? 0,
                    KilometerMalKosten = kilometerProMalesProKosten,
                    Kilometer = spesen?.sumKm ?? 0,
                    Spesen = tmpPer.Spesen ?? 0,
                    SaldoSpesen = (spesen?.sumMittag ?? 0) + (spesen?.sumKm ?? 0) + (tmpPer.Spesen ?? 0),
                };
                // A missing expense row counts as 0 in Mittag, Kilometer and Spesen, so
                // SaldoSpesen is always the sum of lunch, kilometer and other expenses.
                Personaldaten.Add(item);
            }
            
        }
    }
}
