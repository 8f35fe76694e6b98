/*
 * Builds the rows for a monthly expense report from the v_spesen view. LoadReport reads the
 * records for the month set in Jahr and Monat, sorted by last and then first name, and keeps only
 * persons found in the given dictionary. For each record it splits the total into counts of each
 * denomination, from 1000 down to 0.05, using CalcGeld. It then copies the grand totals into every
 * row. Jahr and Monat must be set before LoadReport is called, and the static list SpesenDs is
 * refilled in place on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using MELVELIX.ViewModel;
using MELVELIX.Service;

namespace MELVELIX.Reporting
{
    public static class SpesenDataSource
    {


        /// <summary>
        /// Jahr and Monat must form a valid DateTime (Monat 1–12), or LoadReport throws when it
        /// builds the title date.
        /// </summary>
        public static int Jahr { get; set; }
        public static int Monat { get; set; }
        /// <summary>
        /// Shared static list: LoadReport clears and refills the same instance once it exists, so
        /// earlier references to it see the new rows.
        /// </summary>
        public static List<SpesenItem> SpesenDs { get; set; }


        private static Image _image = null;
        public static Image Image
        {
            get
            {
                // The image is cached after the first non-null result and shared by all rows; if
                // GetImage returns null, the next access tries again.
                if (_image == null) _image = Utilities.Utils.GetImage(@"ReportHeader.png");
                return _image;
            }
        }

        public static void LoadReport(Dictionary<int, Person> perDic)
        {
            if (SpesenDs == null) SpesenDs = new List<SpesenItem>();
            else SpesenDs.Clear();

            // Day 1 is used only to format the title, which shows the month name in the current
            // culture.
            var dt = new DateTime(Jahr, Monat, 1);

            var titel = string.Format("Spesenübersicht {0:MMMM yyyy}", dt);
            double famtKm = 0;
            double famtMit = 0;
            double famtSpe = 0;
            double fsumtotal = 0;
            int fsumn1000 = 0, fsumn200 = 0, fsumn100 = 0, fsumn50 = 0, fsumn20 = 0, fsumn10 = 0, fsumn5 = 0, fsumn2 = 0, fsumn1 = 0, fsumn05 = 0, fsumn02 = 0, fsumn01 = 0, fsumn005 = 0;
            // alt flips only when a row is actually added, so the stripes alternate over printed
            // rows and skipped records don't break the pattern.
            bool alt = false;


            // ToList materializes the query before the loop, which then changes the fetched
            // objects' mittag, km and spesen values.
            foreach (var item in MELVELIX.Service.DBService.BDE.v_spesen.Where(o => o.jahr == Jahr && o.monat == Monat).OrderBy(o => o.adr_nachname).ThenBy(o => o.adr_vorname).ToList())
            {
                // Persons missing from perDic are skipped entirely and don't count toward the
                // grand totals.
                if (perDic.ContainsKey(item.per_id))
                {
                    int? n1000, n200, n100, n50, n20, n10, n5, n2, n1, n05, n02, n01, n005;
                    double sumtotal = (item.mittag ?? 0) + (item.km ?? 0) + (item.spesen ?? 0);

                    CalcGeld(sumtotal, out n1000, out n200, out n100, out n50, out n20, out n10, out n5, out n2, out n1, out n05, out n02, out n01, out n005);

                    // Zero amounts become null so they print blank; a record whose three amounts
                    // are all zero or null adds no row.
                    if (item.mittag == 0) item.mittag = null;
                    if (item.km == 0) item.km = null;
                    if (item.spesen == 0) item.spesen = null;
                    if ((item.mittag != null) || (item.km != null) || (item.spesen != null))
                    {
                        // Total is summed again after zeros were nulled; since null counts as
                        // zero, it equals sumtotal.
                        SpesenDs.Add(new SpesenItem() { Image = Image, Background = (alt ? Color.Gainsboro : Color.White) , Titel = titel, Nr = item.per_nr, Name = item.adr_nachname + " " + item.adr_vorname, Km = item.km, Mittag = item.mittag, Spesen = item.spesen, Total = (item.mittag ?? 0) + (item.km ?? 0) + (item.spesen ?? 0), N1000 = n1000, N200 = n200, N100 = n100, N50 = n50, N20 = n20, N10 = n10, N5 = n5, N2 = n2, N1 = n1, N05 = n05, N02 = n02, N01 = n01, N005 = n005 });

                        famtKm += item.km ?? 0;
                        famtMit += item.mittag ?? 0;
                        famtSpe += item.spesen ?? 0;
                        fsumtotal += ((item.km ?? 0) + (item.mittag ?? 0) + (item.spesen ?? 0));
                        fsumn1000 += n1000 ?? 0;
                        fsumn200 += n200 ?? 0;
                        fsumn100 += n100 ?? 0;
                        fsumn50 += n50 ?? 0;
                        fsumn20 += n20 ?? 0;
                        fsumn10 += n10 ?? 0;
                        fsumn5 += n5 ?? 0;
                        fsumn2 += n2 ?? 0;
                        fsumn1 += n1 ?? 0;
                        fsumn05 += n05 ?? 0;
                        fsumn02 += n02 ?? 0;
                        fsumn01 += n01 ?? 0;
                        fsumn005 += n005 ?? 0;
                        alt = !alt;
                    }
                }
            }

            // Every row carries the same grand totals, so the report can show them from any row;
            // with no rows they are stored nowhere.
            foreach (var item in SpesenDs)
            {
                item.SumKm = famtKm;
                item.SumMittag = famtMit;
                item.SumSpesen = famtSpe;
                item.SumTotal = fsumtotal;
                item.SumN1000 = fsumn1000;
                item.SumN200 = fsumn200;
                item.SumN100 = fsumn100;
                item.SumN50 = fsumn50;
                item.SumN20 = fsumn20;
                item.SumN10 = fsumn10;
                item.SumN5 = fsumn5;
                item.SumN2 = fsumn2;
                item.SumN1 = fsumn1;
                item.SumN05 = fsumn05;
                item.SumN02 = fsumn02;
                item.SumN01 = fsumn01;
                item.SumN005 = fsumn005;
            }

        }

        /// <summary>
        /// Greedy split: each pass takes the largest denomination that still fits. Counts stay
        /// null, not zero, when unused, so they print blank.
        /// </summary>
        private static void CalcGeld(double total, out int? n1000, out int? n200, out int? n100, out int? n50, out int? n20, out int? n10, out int? n5, out int? n2, out int? n1, out int? n05, out int? n02, out int? n01, out int? n005)
        {
            n1000 = null;
            n200 = null;
            n100 = null;
            n50 = null;
            n20 = null;
            n10 = null;
            n5 = null;
            n2 = null;
            n1 = null;
            n05 = null;
            n02 = null;
            n01 = null;
            n005 = null;
            // The extra 0.001 absorbs floating-point shortfall. For example, 12.35 becomes 12.351,
            // which splits into 10, 2, 0.2, 0.1 and 0.05, leaving 0.001 and ending the loop.
            total = total + 0.001;
            // Remainders of 0.025 or less are dropped, and zero or negative totals leave every
            // count null.
            while (total > 0.025)
            {
                if (total >= 1000) { total -= 1000; n1000 = (n1000 ?? 0) + 1; }
                else if (total >= 200) { total -= 200; n200 = (n200 ?? 0) + 1; }
                else if (total >= 100) { total -= 100; n100 = (n100 ?? 0) + 1; }
                else if (total >= 50) { total -= 50; n50 = (n50 ?? 0) + 1; }
                else if (total >= 20) { total -= 20; n20 = (n20 ?? 0) + 1; }
                else if (total >= 10) { total -= 10; n10 = (n10 ?? 0) + 1; }
                else if (total >= 5) { total -= 5; n5 = (n5 ?? 0) + 1; }
                else if (total >= 2) { total -= 2; n2 = (n2 ?? 0) + 1; }
                else if (total >= 1) { total -= 1; n1 = (n1 ?? 0) + 1; }
                else if (total >= 0.5) { total -= 0.5; n05 = (n05 ?? 0) + 1; }
                else if (total >= 0.2) { total -= 0.2; n02 = (n02 ?? 0) + 1; }
                else if (total >= 0.1) { total -= 0.1; n01 = (n01 ?? 0) + 1; }
                else if (total >= 0.025) { total -= 0.05; n005 = (n005 ?? 0) + 1; }
            }
        }

    }

    /// <summary>
    /// One report row for a person, holding that person's amounts and denomination counts plus Sum*
    /// fields that repeat the report-wide totals.
    /// </summary>
    public class SpesenItem
    {
        public System.Drawing.Color Background { get; set; }
        public string Titel { get; set; }
        public Image Image { get; set; }
        public int? Nr { get; set; }
        public string Name { get; set; }
        public double? Mittag { get; set; }
        public double? Km { get; set; }
        public double? Spesen { get; set; }
        public double? Total { get; set; }
        public int? N1000 { get; set; }
        public int? N200 { get; set; }
        public int? N100 { get; set; }
        public int? N50 { get; set; }
        public int? N20 { get; set; }
        public int? N10 { get; set; }
        public int? N5 { get; set; }
        public int? N2 { get; set; }
        public int? N1 { get; set; }
        public int? N05 { get; set; }
        public int? N02 { get; set; }
        public int? N01 { get; set; }
        public int? N005 { get; set; }


        /// <summary>
        /// These totals are filled in after all rows exist and hold the same values in every row of
        /// one load.
        /// </summary>
        public double SumMittag { get; set; }
        public double SumKm { get; set; }
        public double SumSpesen { get; set; }
        public double SumTotal { get; set; }
        public int SumN1000 { get; set; }
        public int SumN200 { get; set; }
        public int SumN100 { get; set; }
        public int SumN50 { get; set; }
        public int SumN20 { get; set; }
        public int SumN10 { get; set; }
        public int SumN5 { get; set; }
        public int SumN2 { get; set; }
        public int SumN1 { get; set; }
        public int SumN05 { get; set; }
        public int SumN02 { get; set; }
        public int SumN01 { get; set; }
        public int SumN005 { get; set; }
    }
}
