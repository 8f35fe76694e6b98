/*
 * Builds the in-memory data for a monthly hours statement report. LoadReport walks the persons in
 * Per and, for each one, adds a header row to PerDS and that person's released bookings for the
 * month to StundenDS. The header row holds month hours, overtime balance and vacation figures.
 * Both lists are static and shared, are emptied at the start of every call and are read once
 * LoadReport returns. Header and booking rows use the same StundenabrechnungMonatItem type and are
 * matched through PerId. GetWochendatum labels each booking with its Monday–Sunday week, cut to
 * the booking's month.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BDEModel;
using MELVELIX.Utilities;
using MELVELIX.Service;
using MELVELIX.ViewModel;
using Telerik.Reporting;

namespace MELVELIX.Reporting {
    public static class StundenabrechnungDataSource {
        /// <summary>
        /// Loaded on the first read of Image, then reused for every header row.
        /// </summary>
        private static System.Drawing.Image _image;

        /// <summary>
        /// Must be assigned before LoadReport runs, because the loop enumerates it directly. Its
        /// order sets the order of the rows.
        /// </summary>
        public static List<Person> Per { get; set; }

        public static List<StundenabrechnungMonatItem> PerDS { get; set; }
        public static List<StundenabrechnungMonatItem> StundenDS { get; set; }

        public static System.Drawing.Image Image {
            get { return _image ?? (_image = Utils.GetImage("ReportHeader.png")); }
        }

        public static void LoadReport(DateTime date) {
            // Existing lists are cleared rather than replaced, so anyone holding the current list
            // instance sees the new rows.
            if (PerDS == null) PerDS = new List<StundenabrechnungMonatItem>();
            else PerDS.Clear();

            if (StundenDS == null) StundenDS = new List<StundenabrechnungMonatItem>();
            else StundenDS.Clear();

            foreach (var p in Per) {
                // Ferien
                double istFerien = 0;
                double datumMonatSoll = 0;
                double datumMonatIst = 0;
                // Überstunden
                double saldoMonat = 0;

                // Takes the rows from January through the report month of the same year. Vacation
                // hours add up year to date, while only the report month's row sets soll and ist.
                IQueryable<v_JahresStd> querySummen = DBService.BDE.v_JahresStd.Where(o => o.per_id == p.Per.PerId && o.jahr == date.Year && o.monat <= date.Month);
                foreach (var row in querySummen) {
                    istFerien += row.ferienstd ?? 0;
                    if (row.monat == date.Month) {
                        datumMonatSoll = row.sollstd ?? 0;
                        datumMonatIst = row.iststd ?? 0;
                    }
                    // Months in which IsTempOnDate is true add nothing to the overtime balance.
                    if (!p.IsTempOnDate(row.jahr, row.monat))
                        saldoMonat += (row.iststd ?? 0) - (row.sollstd ?? 0);
                }

                // Ferien
                istFerien = Utils.GetFerienDay(istFerien) ?? 0;

                // Ferien
                double sollFerien = 0;
                double saldoFerien = 0;
                // Überstunden
                double saldoJahr = saldoMonat;

                var datum = new DateTime(date.Year, 1, 1);
                // The yearly record is keyed by January 1 of the report year.
                v_perjahr rowJahr = DBService.BDE.v_perjahr.Where(o => o.per_id == p.Per.PerId && o.perjahr_datum == datum).FirstOrDefault();
                // Without a yearly record, entitlement and carry-over stay 0 and saldoJahr equals
                // the year-to-date saldoMonat. Otherwise overtime carried in, minus overtime paid
                // out, is added to it.
                if (rowJahr != null) {
                    // Ferien
                    sollFerien = Utils.GetFerienDay(rowJahr.perjahr_sollferienstd) ?? 0;
                    saldoFerien = Utils.GetFerienDay(rowJahr.perjahr_saldoferienstd) ?? 0;
                    // Überstunden
                    saldoJahr += (rowJahr.perjahr_saldoueberstd ?? 0) - (rowJahr.perjahr_ausbezueber ?? 0);
                }

                // gestellt?
                bool isTemp = p.IsTempOnDate(date.Year, date.Month);

                // GlazVormonat removes this month's own difference from the balance. For example,
                // with a balance of 10, ist 170 and soll 168 it is 10 − 170 + 168 = 8. If the
                // person is temp in the report month, both balances start from 0. FerienSaldo is
                // entitlement plus carry-over minus days taken, all in days after GetFerienDay.
                PerDS.Add(new StundenabrechnungMonatItem {
                    PerId = p.Per.PerId,
                    Image = Image,
                    DatumOrt = string.Format("{0:dddd, dd. MMMM yyyy}", DateTime.Today),
                    Adresse = Utils.GetTextWithNewLine(p.Adr.adr_anrede) + Utils.GetTextWithNewLine(Utils.GetTextWithSpace(p.Adr.adr_vorname) + Utils.GetTextWithSpace(p.Adr.adr_nachname)) + Utils.GetTextWithNewLine(p.Adr.adr_strasse) + Utils.GetTextWithSpace(p.Adr.adr_plz) + Utils.GetTextWithSpace(p.Adr.adr_wohnort),
                    Personalnummer = p.Per.PerNr,
                    AHV = p.Per.Per.per_ahv,
                    Geburi = string.Format("{0:dd.MM.yyyy}", p.Per.Geburi),
                    Titel = string.Format("Stundenabrechnung {0:MMMM yyyy}", date),
                    SollStd = datumMonatSoll,
                    IstStd = datumMonatIst,
                    UeberstundenSaldo = isTemp ? 0 : saldoJahr,
                    GlazVormonat = (isTemp ? 0 : saldoJahr) - datumMonatIst + datumMonatSoll,
                    FerienLabel = Utils.isBDE ? "Ferien* " + date.Year.ToString() : "Ferien " + date.Year.ToString(),
                    Ferien = sollFerien,
                    FerienVorjahr = saldoFerien,
                    Ferienbezug = istFerien,
                    FerienSaldo = sollFerien + saldoFerien - istFerien
                });

                // Only bookings with std_freigabe set are listed, ordered by date and then by
                // project name.
                List<v_std> query = DBService.BDE.v_std
                    .Where(o => o.per_id == p.Per.PerId && o.std_freigabe && o.std_datum.Year == date.Year && o.std_datum.Month == date.Month)
                    .OrderBy(o => o.std_datum).ThenBy(o => o.proj_guiname).ToList();
                // A placeholder gives a person without bookings at least one detail row. Its
                // MinValue date later prints as an empty Buchungsdatum.
                if (!query.Any()) query.Add(new v_std { std_datum = DateTime.MinValue, proj_guiname = "---" });
                double SumSpesen = 0;
                double SumGLAZ = 0;
                double SumKm = 0;
                double SumStunden = 0;
                // Week numbers follow the current culture's calendar, week rule and first weekday.
                // Woche is 0 when no culture info is available.
                var dtfi = DateTimeFormatInfo.CurrentInfo;
                Calendar cal = null;
                if (dtfi != null) cal = dtfi.Calendar;
                // A booking whose txt_arbeitsart_sys equals "GLAZ", ignoring case, counts as GLAZ.
                // Every other booking, including one with a null type, counts toward Stunden.
                // Spesen counts one per lunch flag.
                foreach (v_std row in query) {
                    SumSpesen += row.std_mittagessen ? 1 : 0;
                    SumGLAZ += row.txt_arbeitsart_sys?.ToUpper() == "GLAZ" ? row.std_anz : 0;
                    SumKm += row.std_kmprivat != 0 ? row.std_kmprivat : 0;
                    SumStunden += row.txt_arbeitsart_sys?.ToUpper() != "GLAZ" ? row.std_anz : 0;

                    // Null values leave empty cells in the report. StundenReport uses 0 instead of
                    // null, so GLAZ rows still carry a number.
                    StundenDS.Add(new StundenabrechnungMonatItem {
                        PerId = p.Per.PerId,
                        Auftrag = row.proj_guiname,
                        Buchungsdatum = row.std_datum != DateTime.MinValue ? string.Format("{0:dd.MM.yyyy}", row.std_datum) : "",
                        Arbeitsart = row.arbeitsart_name,
                        Stunden = row.txt_arbeitsart_sys?.ToUpper() != "GLAZ" ? row.std_anz : (double?)null,
                        StundenReport = row.txt_arbeitsart_sys?.ToUpper() != "GLAZ" ? row.std_anz : 0,
                        GLAZ = row.txt_arbeitsart_sys?.ToUpper() == "GLAZ" ? row.std_anz : (double?)null,
                        Spesen = row.std_mittagessen ? 1 : (double?)null,
                        Km = row.std_kmprivat != 0 ? row.std_kmprivat : (double?)null,
                        Woche = cal != null ? cal.GetWeekOfYear(row.std_datum, dtfi.CalendarWeekRule, dtfi.FirstDayOfWeek) : 0,
                        Wochendatum = GetWochendatum(row.std_datum)
                    });
                }

                // The totals are only known after the loop, so they are copied afterwards onto
                // every detail row with this person's PerId.
                foreach (StundenabrechnungMonatItem row in StundenDS.Where(o => o.PerId == p.Per.PerId)) {
                    row.SumStunden = SumStunden;
                    row.SumGLAZ = SumGLAZ;
                    row.SumSpesen = SumSpesen;
                    row.SumKm = SumKm;
                }
            }
        }

        /// <summary>
        /// Returns the Monday–Sunday week around the date, limited to the date's month. For a
        /// Wednesday on the 2nd, Monday lies in the previous month, so the start moves forward to
        /// the 1st and the result runs from the 1st to the 6th.
        /// </summary>
        private static string GetWochendatum(DateTime datum) {
            DateTime minDat;
            switch (datum.DayOfWeek) {
                case DayOfWeek.Monday:
                    minDat = datum;
                    break;
                case DayOfWeek.Tuesday:
                    minDat = datum.AddDays(-1);
                    break;
                case DayOfWeek.Wednesday:
                    minDat = datum.AddDays(-2);
                    break;
                case DayOfWeek.Thursday:
                    minDat = datum.AddDays(-3);
                    break;
                case DayOfWeek.Friday:
                    minDat = datum.AddDays(-4);
                    break;
                case DayOfWeek.Saturday:
                    minDat = datum.AddDays(-5);
                    break;
                default: {// Sonntag:
                        minDat = datum.AddDays(-6);
                        break;
                    }
            }

            DateTime maxDat;
            switch (datum.DayOfWeek) {
                case DayOfWeek.Monday:
                    maxDat = datum.AddDays(6);
                    break;
                case DayOfWeek.Tuesday:
                    maxDat = datum.AddDays(5);
                    break;
                case DayOfWeek.Wednesday:
                    maxDat = datum.AddDays(4);
                    break;
                case DayOfWeek.Thursday:
                    maxDat = datum.AddDays(3);
                    break;
                case DayOfWeek.Friday:
                    maxDat = datum.AddDays(2);
                    break;
                case DayOfWeek.Saturday:
                    maxDat = datum.AddDays(1);
                    break;
                default: {// Sonntag:
                        maxDat = datum;
                        break;
                    }
            }

            // The start lies at most six days back and the end at most six days ahead. So these
            // loops stop at the month's first or last day at the latest.
            while (minDat.Month != datum.Month) {
                minDat = minDat.AddDays(1);
            }

            while (maxDat.Month != datum.Month) {
                maxDat = maxDat.AddDays(-1);
            }


            return string.Format("{0:dd.MM.} - {1:dd.MM.yyyy}", minDat, maxDat);
        }
    }

    /// <summary>
    /// One row type serves both lists. Header rows fill the person, hour-balance and vacation
    /// fields, and booking rows fill the booking and sum fields.
    /// </summary>
    public class StundenabrechnungMonatItem {
        public int PerId { get; set; }
        public System.Drawing.Image Image { get; set; }
        public string DatumOrt { get; set; }
        public string Adresse { get; set; }
        public int? Personalnummer { get; set; }
        public string AHV { get; set; }
        public string Geburi { get; set; }
        public string Titel { get; set; }
        public double SollStd { get; set; }
        public double IstStd { get; set; }

        public double UeberstundenSaldo { get; set; }
        public double GlazVormonat { get; set; }

        /// <summary>
        /// The asterisk added when Utils.isBDE is set matches the footnote text built in
        /// FerienKommentar.
        /// </summary>
        public string FerienLabel { get; set; }
        public double Ferien { get; set; }
        public double FerienVorjahr { get; set; }
        public double Ferienbezug { get; set; }
        public double FerienSaldo { get; set; }

        public string Auftrag { get; set; }
        public string Buchungsdatum { get; set; }
        public string Arbeitsart { get; set; }
        public double? Stunden { get; set; }
        public double StundenReport { get; set; }
        /// <summary>
        /// Each booking row has exactly one of Stunden or GLAZ set, so this gives the row's hours
        /// regardless of type. It is 0 on header rows.
        /// </summary>
        public double StundenGlaz => Stunden ?? GLAZ ?? 0;

        public double? GLAZ { get; set; }
        public double? SumGLAZ { get; set; }

        public double? Spesen { get; set; }
        public double? SumSpesen { get; set; }

        public double? Km { get; set; }
        public double? SumKm { get; set; }

        public double SumStunden { get; set; }

        /// <summary>
        /// Empty when Utils.isKiKartei is set. Otherwise it gives the footnote with hours per
        /// vacation day from TableTxt.
        /// </summary>
        public string FerienKommentar {
            get {
                if (Utils.isKiKartei) {
                    return "";
                } else return string.Format("* Ferientag = {0} h", TableTxt.GetStdProFerientag());
            }
        }

        public int Woche { get; set; }
        public string Wochendatum { get; set; }
    }
}
