/*
 * Builds the report rows that summarise supplements: one row for each supplement whose offer view
 * model has a Total line, then a grand total row. Callers set the static ProjId, Nachtrag and
 * Dokvorlage first, then call LoadReport. LoadReport clears and refills the shared ReportDs list
 * in place. Because all state is static, each load replaces the rows of the previous one.
 */
using System.Collections.Generic;
using System.Linq;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;

namespace MELVELIX.Reporting
{
    public static class NachtragDataSource
    {
        public static int ProjId { get; set; }
        public static int ProjstruktId { get; set; }
        public static List<projstrukt> Nachtrag { get; set; }
        public static dokvorlage Dokvorlage { get; set; }

        public static List<NachtragItem> ReportDs { get; set; }
        /// <summary>
        /// Creates ReportDs once, so the Clear at the start of every load has a list to work on.
        /// </summary>
        static NachtragDataSource()
        {
            ReportDs = new List<NachtragItem>();
        }

        public static void LoadReport()
        {            
            LoadItems();
        }

        private static void LoadItems()
        {
            ReportDs.Clear();
            // Sums the real supplement totals even when dokvorlage_hidePrice is true; only the
            // shown Betrag values are zeroed.
            double betrag = 0;
            // ReportDs was just cleared, so an empty Nachtrag leaves the report with no rows at
            // all.
            if (!Nachtrag.Any()) return;
            foreach (var item in Nachtrag)
            {
                // Only the first Total-type item of each supplement is used; a supplement without
                // one adds no row and nothing to the sum.
                ProjektArtikelListItem total = Utils
                    .GetProjektOfferteViewModel(ProjId, item.projstrukt_id).ProjektArtikel
                    .Where(o => o.ItemType == Constants.ProjektArtikelListItemType.Total).FirstOrDefault();

                if (total != null)
                {
                    // A null size gives "10pt"; otherwise "pt" is appended to the stored value, so
                    // 12 becomes "12pt". A null ProjartikelTotal counts as 0.
                    ReportDs.Add(new NachtragItem()
                    {
                        Text = total.ProjartikelName,
                        Betrag = Dokvorlage.dokvorlage_hidePrice == true ? 0 : total.ProjartikelTotal.GetValueOrDefault(),
                        FontName = TableTxt.GetTxt(Dokvorlage.txt_font_id).txt_name,
                        TitelzeileSize = "10pt",
                        TitelzeileBold = true,
                        PositionTitelSize = Dokvorlage.dokvorlage_positiontitel_size == null ? "10pt" : Dokvorlage.dokvorlage_positiontitel_size + "pt",
                        PositionTitelBold = Dokvorlage.dokvorlage_positiontitel_bold == true,
                        PositionSize = Dokvorlage.dokvorlage_position_size == null ? "10pt" : Dokvorlage.dokvorlage_position_size + "pt",
                        PositionBold = Dokvorlage.dokvorlage_position_bold == true
                    });
                    betrag += total.ProjartikelTotal.GetValueOrDefault();                    
                }
            }
            // Marks the last supplement line for the underline above the grand total. When no
            // supplement had a Total line, nothing is listed, not even the grand total line.
            if (!ReportDs.Any()) return;
            ReportDs.Last().Unterstrich1 = true;
            // Uses the same styling as the supplement rows. For example, supplements of 1200 and
            // 300 give a Betrag of 1500, or 0 when prices are hidden.
            ReportDs.Add(new NachtragItem()
            {
                Text = "Total Nachträge",
                Betrag = Dokvorlage.dokvorlage_hidePrice == true ? 0 : betrag,
                FontName = TableTxt.GetTxt(Dokvorlage.txt_font_id).txt_name,
                TitelzeileSize = "10pt",
                TitelzeileBold = true,
                PositionTitelSize = Dokvorlage.dokvorlage_positiontitel_size == null ? "10pt" : Dokvorlage.dokvorlage_positiontitel_size + "pt",
                PositionTitelBold = Dokvorlage.dokvorlage_positiontitel_bold == true,
                PositionSize = Dokvorlage.dokvorlage_position_size == null ? "10pt" : Dokvorlage.dokvorlage_position_size + "pt",
                PositionBold = Dokvorlage.dokvorlage_position_bold == true
            });
        }           
    }

    /// <summary>
    /// One row of the supplement summary. The size properties carry a "pt" suffix, ready for the
    /// report layout.
    /// </summary>
    public class NachtragItem
    {
        public string Text { get; set; }
        public double Betrag { get; set; }
        public string FontName { get; set; }
        public string TitelzeileSize { get; set; }
        public bool TitelzeileBold { get; set; }
        public string PositionTitelSize { get; set; }
        public bool PositionTitelBold { get; set; }
        public string PositionSize { get; set; }
        public bool PositionBold { get; set; }
        /// <summary>
        /// Set only on the last supplement row, just before the grand total row.
        /// </summary>
        public bool Unterstrich1 { get; set; }
    }
}
