/*
 * Builds the rows of an hours-and-expenses statement for the month of a given date, with one row
 * for each person in Per. LoadReport queries the database views once for the whole run and narrows
 * each query to a single person id when Per holds exactly one entry. It then works through each
 * person: it sums the months up to the report month, adds the opening balances for the year,
 * formats lunch and kilometre expenses, and appends a StundenSpesenAbrechnungItem. It also stores
 * a newly built Person for each entry in a shared static list. LoadBuchungen reads that list to
 * fill Buchungen, so LoadReport must run first for the same people.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using Image = System.Drawing.Image;

namespace MELVELIX.Reporting
{
    public static class StundenSpesenAbrechnungDataSource
    {
        /// <summary>
        /// Loaded on the first read of Image and then shared by every report row.
        /// </summary>
        private static Image _image;
        /// <summary>
        /// Holds the persons built by the most recent LoadReport and is cleared at the start of
        /// each run, so LoadBuchungen finds nothing before a run or for an id that was not in Per.
        /// </summary>
        private static readonly List<Person> _tmpPerList = new List<Person>();

        /// <summary>
        /// Per must be set before LoadReport, which reads its Count and indexes its first element.
        /// </summary>
        public static List<Person> Per { get; set; }
        public static List<StundenSpesenAbrechnungItem> StundenSpesenDS { get; set; }

        public static List<PersonaldatenItem> Buchungen { get; set; }

        public static Image Image => _image ?? (_image = Utils.GetImage("ReportHeader.png"));

        /// <summary>
        /// The year of date picks the yearly data and the month sets the cut-off month, so hours
        /// are summed from January up to that month.
        /// </summary>
        public static void LoadReport(DateTime date)
        {
            // The existing list is cleared instead of replaced, so anything still holding
            // StundenSpesenDS sees the new rows.
            if (StundenSpesenDS == null)
                StundenSpesenDS = new List<StundenSpesenAbrechnungItem>();
            else
                StundenSpesenDS.Clear();

            List<v_JahresStd> jahresstd;
            List<v_personalStunden> pstd;
            List<v_spesenReport> lstSpesen; 
            List<perjahr> perJahr;
            List<perreg> perReg;
            List<v_perPensum> v_perPensum;
            List<perdok> perDok = new List<perdok>();
            List<mobilienberechtigung> mobilienberechtigung;

            // Jahresübersicht kalkulieren
            if (Per.Count == 1)
            {
                // Nur für einen Ausgewählten
                jahresstd = DBService.BDE.v_JahresStd.Where(o => o.jahr == date.Year && o.per_id == Per[0].Per.PerId).OrderBy(o => o.monat).ToList();
                // Rows with the text "Ist Std" are excluded, and months after the report month are
                // dropped.
                pstd = DBService.BDE.v_personalStunden.Where(o => o.jahr == date.Year && o.per_id == Per[0].Per.PerId && o.monat <= date.Month && o.txt != "Ist Std").OrderBy(o => o.txt).ToList();
                lstSpesen = DBService.BDE.v_spesenReport.Where(o => o.jahr == date.Year && o.monat == date.Month && o.per_id == Per[0].Per.PerId).ToList();
                // Only year and registration records dated on or before the report date are
                // loaded, sorted oldest first.
                perJahr = DBService.BDE.perjahr.Where(o => o.per_id == Per[0].Per.PerId && o.perjahr_datum <= date).OrderBy(o => o.perjahr_datum).ToList();
                perReg = DBService.BDE.perreg.Where(o => o.per_id == Per[0].Per.PerId && o.perreg_von <= date).OrderBy(o => o.perreg_von).ToList();
                v_perPensum = DBService.BDE.v_perPensum.Where(o => o.per_id == Per[0].Per.PerId).ToList();
                mobilienberechtigung = DBService.BDE.mobilienberechtigung.Where(o => o.per_id == Per[0].Per.PerId).ToList();
            }
            else
            {
                // für Alle
                jahresstd = DBService.BDE.v_JahresStd.Where(o => o.jahr == date.Year).OrderBy(o => o.monat).ToList();
                pstd = DBService.BDE.v_personalStunden.Where(o => o.jahr == date.Year && o.monat <= date.Month && o.txt != "Ist Std").OrderBy(o => o.txt).ToList();
                lstSpesen = DBService.BDE.v_spesenReport.Where(o => o.jahr == date.Year && o.monat == date.Month).ToList();
                perJahr = DBService.BDE.perjahr.Where(o => o.perjahr_datum <= date).OrderBy(o => o.perjahr_datum).ToList();
                perReg = DBService.BDE.perreg.Where(o => o.perreg_von <= date).OrderBy(o => o.perreg_von).ToList();
                v_perPensum = DBService.BDE.v_perPensum.ToList();
                mobilienberechtigung = DBService.BDE.mobilienberechtigung.ToList();
            }

            _tmpPerList.Clear();
            foreach (var p in Per)
            {
                // Übersicht Kalkulieren
                double stdFerien = 0, stdIst = 0, stdSoll = 0, stdSaldo = 0;
                // For a March report, January to March feed the vacation and overtime totals,
                // while IstStd and SollStd take only the March row; a missing March row leaves
                // both at 0.
                var pJo = jahresstd.Where(o => o.per_id == p.Per.PerId && o.jahr == date.Year && o.monat <= date.Month);
                foreach (var jo in pJo)
                {
                    stdFerien += jo.ferienstd ?? 0;
                    stdSaldo += (jo.iststd ?? 0) - (jo.sollstd ?? 0);
                    if (jo.monat == date.Month)
                    {
                        stdIst = jo.iststd ?? 0;
                        stdSoll = jo.sollstd ?? 0;
                    }
                }

                // Ferien Saldo
                stdFerien = Utils.GetFerienDay(stdFerien) ?? 0;
                // Sollferienstd
                double ferienSoll = 0, ferienVorjahr = 0;
                var perJahrDate = new DateTime(date.Year, 1, 1);
                // The opening balances come from the year record dated 1 January of the report
                // year; without one, planned and carried-over vacation stay 0 and the overtime
                // balance holds only this year's months.
                var perJa = DBService.BDE.v_perjahr.Where(o => o.per_id == p.Per.PerId && o.perjahr_datum == perJahrDate).FirstOrDefault();
                if (perJa != null)
                {
                    ferienSoll = Utils.GetFerienDay(perJa.perjahr_sollferienstd) ?? 0;
                    ferienVorjahr = Utils.GetFerienDay(perJa.perjahr_saldoferienstd) ?? 0;
                    // Carried-over overtime is added, less any overtime paid out, and a null value
                    // counts as 0.
                    stdSaldo += (perJa.perjahr_saldoueberstd ?? 0) - (perJa.perjahr_ausbezueber ?? 0);
                }

                // Spesen Kalkulieren
                var spesen = lstSpesen.Where(o => o.per_id == p.Per.PerId).FirstOrDefault();
                // Mittag
                string mittagText = "";
                // The text is built only when the count is not zero, so the unit price never
                // divides by zero; 4 lunches totalling 60 give "4 x CHF 15" with two decimals.
                if ((spesen?.mittag ?? 0) != 0)
                    mittagText = $"{spesen?.mittag} x CHF {spesen?.sumMittag / (double?)spesen?.mittag:N2}";
                // Km
                string kmText = "";
                if ((spesen?.km ?? 0) != 0)
                    kmText = $"{spesen?.km} x CHF {spesen?.sumKm / (double?)spesen?.km:N2}";



                // Every Person receives the same full lists loaded above, and LoadStundenOverview
                // works from the same yearly and personal hours, so the monthly bookings match
                // this report.
                var personTmp = new Person(p.Per.Per, p.Geschlecht, p.Ausbildung, p.Zivilstand, p.Lohngruppe, p.Anstellung, p.PerDokTypes, perJahr, perDok, perReg, v_perPensum, date, p.Standorte, mobilienberechtigung);
                personTmp.LoadStundenOverview(date, jahresstd, pstd);
                _tmpPerList.Add(personTmp);

                // Missing expense data gives 0 for lunch, kilometres and the expense total, so
                // SaldoSpesen is the sum of whatever exists.
                StundenSpesenDS.Add(new StundenSpesenAbrechnungItem
                {
                    PerId = p.Per.PerId,
                    Image = Image,
                    DatumOrt = $"{DateTime.Today:dddd, dd. MMMM yyyy}",
                    Adresse = Utils.GetTextWithNewLine(p.Adr.adr_anrede) + Utils.GetTextWithNewLine(Utils.GetTextWithSpace(p.Adr.adr_vorname) + Utils.GetTextWithSpace(p.Adr.adr_nachname)) + Utils.GetTextWithNewLine(p.Adr.adr_strasse) + Utils.GetTextWithSpace(p.Adr.adr_plz) + Utils.GetTextWithSpace(p.Adr.adr_wohnort),
                    Personalnummer = p.Per.PerNr,
                    AHV = p.Per.Per.per_ahv,
                    Geburi = $"{p.Per.Geburi:dd.MM.yyyy}",
                    Titel = $"Stundenabrechnung {date:MMMM yyyy}",
                    SollStd = stdSoll,
                    IstStd = stdIst,
                    UeberstundenSaldo = (p.IsTemp ? 0 : stdSaldo),
                    FerienLabel = (!Utils.isBDE ? "Ferien " : "Ferien* ") + date.Year.ToString(),
                    Ferien = ferienSoll,
                    FerienVorjahr = ferienVorjahr,
                    Ferienbezug = stdFerien,
                    FerienSaldo = ferienSoll + ferienVorjahr - stdFerien,
                    MittagMalKosten = mittagText,
                    Mittag = spesen?.sumMittag ?? 0,
                    KilometerMalKosten = kmText,
                    Kilometer = spesen?.sumKm ?? 0,
                    Spesen = personTmp.Spesen ?? 0,
                    SaldoSpesen = (spesen?.sumMittag ?? 0) + (spesen?.sumKm ?? 0) + (personTmp.Spesen ?? 0),
                    PersonaldatenJahr = $"Buchungsdaten {date:yyyy}"
                });
            }



        }

        /// <summary>
        /// Fills Buchungen with one row per monthly booking line of the given person, taken from
        /// the list built by the last LoadReport.
        /// </summary>
        public static void LoadBuchungen(int perId)
        {
            // Like StundenSpesenDS, the existing list is cleared and reused, so an unknown id
            // leaves it empty.
            if (Buchungen == null)
                Buchungen = new List<PersonaldatenItem>();
            else
                Buchungen.Clear();

            // Only the first match is used if an id appears more than once in Per.
            var person = _tmpPerList.Where(o => o.Per.PerId == perId).FirstOrDefault();
            if (person != null)
            {
                foreach (var item in person.MonatsBuchungen)
                {
                    // Each booking line keeps its text, its twelve monthly values and its total.
                    var newItem = new PersonaldatenItem
                    {
                        PerId = person.Per.PerId,
                        Arbeitsart = item.Text,
                        Jan = item.Jan, Feb = item.Feb, Mar = item.Mar, Apr = item.Apr, Mai = item.Mai, Jun = item.Jun,
                        Jul = item.Jul, Aug = item.Aug, Sep = item.Sep, Okt = item.Okt, Nov = item.Nov, Dez = item.Dez,
                        Total = item.Total
                    };
                    Buchungen.Add(newItem);
                }
            }
        }

    }

    /// <summary>
    /// One row of the statement, holding the header, address, hours, vacation and expense figures
    /// for one person and one month.
    /// </summary>
    public class StundenSpesenAbrechnungItem
    {
        public int PerId { get; set; }
        public Image Image { get; set; }
        public string DatumOrt { get; set; }
        public string Adresse { get; set; }
        public int? Personalnummer { get; set; }
        public string AHV { get; set; }
        public string Geburi { get; set; }
        public string Titel { get; set; }
        public double SollStd { get; set; }
        public double IstStd { get; set; }
        public double UeberstundenSaldo { get; set; }
        public string FerienLabel { get; set; }
        public double Ferien { get; set; }
        public double FerienVorjahr { get; set; }
        public double Ferienbezug { get; set; }
        public double FerienSaldo { get; set; }
        /// <summary>
        /// Computed on each read, so the note follows the current Utils.isKiKartei flag and
        /// TableTxt hours value instead of being stored.
        /// </summary>
        public string FerienKommentar => !Utils.isKiKartei ? $"* Ferientag = {TableTxt.GetStdProFerientag()} h" : "";
        public string MittagMalKosten { get; set; }
        public double Mittag { get; set; }
        public string KilometerMalKosten { get; set; }
        public double Kilometer { get; set; }
        public string SpesenFuer { get; set; }
        public double Spesen { get; set; }
        public double SaldoSpesen { get; set; }
        public string PersonaldatenJahr { get; set; }
    }
}
