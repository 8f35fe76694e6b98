/*
 * Builds the rows of a monthly hours-and-vacation report and keeps them in the static Stunden
 * list, which each LoadReport call refills. LoadReport reads registrations, monthly hour records
 * and locations once, then walks the year's person records ordered by name. Only people whose id
 * is in the passed dictionary and who have a matching registration get a row. Each row starts from
 * yearly balances and adds up the monthly records. FerienSaldo and FerienKommentar are worked out
 * when read.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.ViewModel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace MELVELIX.Reporting
{
    public static class StundenFerienguthabenDataSource
    {
        public static List<StundenFerienguthabenItem> Stunden { get; set; }

        /// <summary>
        /// Loaded on first access and then reused, so every row shares one header image.
        /// </summary>
        private static Image _image;
        public static Image Image
        {
            get
            {
                if (_image == null)
                    _image = Utilities.Utils.GetImage("ReportHeader.png");
                return _image;
            }
        }

        public static void LoadReport(DateTime date, Dictionary<int, Person> dic)
        {
            // Clearing keeps repeated calls from stacking rows from earlier months.
            if (Stunden == null)
                Stunden = new List<StundenFerienguthabenItem>();
            else
                Stunden.Clear();

            // A registration qualifies if it starts by the date and ends after the date one month
            // earlier, or has no end; for 31 March the end must fall after the last day of
            // February, since AddMonths clamps the day.
            var perreg = DBService.BDE.perreg.Where(o => o.perreg_von <= date && (o.perreg_bis > date.AddMonths(-1) || o.perreg_bis == null)).ToList();
            // All months of the year up to and including the report month.
            var jahresstd = DBService.BDE.v_JahresStd.Where(o => o.jahr == date.Year && o.monat <= date.Month).ToList();
            var stdOrte = DBService.BDE.standort.Select(o => o).ToDictionary(o => o.standort_id);
            foreach (var p in DBService.BDE.v_perjahr.Where(o => o.jahr == date.Year).OrderBy(o => o.per_name).ToList())
            {
                // A missing per_id becomes key 0.
                if (dic.ContainsKey(p.per_id.GetValueOrDefault()))
                {
                    var reg = perreg.Where(o => o.per_id == p.per_id).FirstOrDefault();
                    if (reg != null)
                    {
                        StundenFerienguthabenItem sf;
                        // An unknown location leaves standort null, so the colour falls back to
                        // white.
                        stdOrte.TryGetValue(reg.standort_id, out standort standort);
                        Stunden.Add(sf = new StundenFerienguthabenItem()
                        {
                            DatumOrt = "",
                            Image = StundenFerienguthabenDataSource.Image,
                            Titel = string.Format("Stunden- und Ferienguthaben {0: MMMM yyyy}", date),
                            Name = p.per_name,
                            Nr = p.per_nr,
                            Ferien = Utilities.Utils.GetFerienDay(p.perjahr_sollferienstd) ?? 0,
                            FerienVorjahr = Utilities.Utils.GetFerienDay(p.perjahr_saldoferienstd) ?? 0,
                            StdSaldo = (double)((p.perjahr_saldoueberstd ?? 0) - (p.perjahr_ausbezueber ?? 0)),
                            StandortColor = System.Drawing.ColorTranslator.FromHtml(standort?.standort_farbe ?? "#FFFFFF"),
                            Pensum = reg.perreg_arbeitszeit == 100 ? "" : reg.perreg_arbeitszeit.ToString() + "%"
                        });
                        // The hour balance adds each month's actual minus target hours; for
                        // example, a yearly balance of 10, 4 paid out, and months of +2 and −1
                        // give 7. Actual and target hours are taken from the report month only.
                        foreach (var js in jahresstd.Where(o => o.per_id == p.per_id))
                        {
                            sf.Ferienbezug += (double)(js.ferienstd ?? 0);
                            sf.StdSaldo += (double)((js.iststd ?? 0) - (js.sollstd ?? 0));
                            if (js.monat == date.Month)
                            {
                                sf.IstStd += (double)(js.iststd ?? 0);
                                sf.SollStd += (double)(js.sollstd ?? 0);
                            }
                        }
                        // Vacation is summed in hours and converted only once at the end.
                        sf.Ferienbezug = Utilities.Utils.GetFerienDay(sf.Ferienbezug) ?? 0;
                        // Registrations whose type has txt_sys "temp" show no hour balance.
                        if (TableTxt.GetTxt(reg.txt_perart_id).txt_sys == "temp")
                            sf.StdSaldo = 0;
                    }

                }
            }
        }
    }
    public class StundenFerienguthabenItem
    {
        public Image Image { get; set; }
        public string DatumOrt { get; set; }
        public string Titel { get; set; }
        public string Name { get; set; }
        public int? Nr { get; set; }

        public double SollStd { get; set; }
        public double IstStd { get; set; }
        public double StdSaldo { get; set; }
        public double Ferien { get; set; }
        public double FerienVorjahr { get; set; }
        public double Ferienbezug { get; set; }
        public double FerienSaldo
        {
            // For example, 20 + 3 − 5 gives 18.
            get { return Ferien + FerienVorjahr - Ferienbezug; }
        }
        public string FerienKommentar
        {
            get
            {
                if (Utilities.Utils.isKiKartei)
                {
                    return "";
                }
                else
                    return string.Format("* Ferientag = {0} h", TableTxt.GetStdProFerientag());
            }
        }
        public Color StandortColor { get; set; }
        /// <summary>
        /// Empty at 100, otherwise for example "80%".
        /// </summary>
        public string Pensum { get; set; }
    }
}
