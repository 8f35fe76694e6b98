/*
 * Builds the flat row list for a supplier-invoice report of one project substructure. Assigning
 * Kreditoren starts the rebuild at once, so ProjId, ProjektStruktId and KundenAdressen must
 * already be set. The project and customer header text is looked up first and kept in static
 * fields. Each matching invoice head then adds a grey header row followed by one white row per
 * detail line. The header's amount is filled in after its details are summed, and the grand total
 * is written to every row at the end.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;

namespace MELVELIX.Reporting
{
    public static class LieferantenrechnungDataSource
    {
        #region Variables
        /// <summary>
        /// Cache for HeaderImage, loaded once on first access and shared by every header row.
        /// </summary>
        static Image _image;
        /// <summary>
        /// These three fields change only when a matching project view row is found; otherwise they
        /// keep the values from an earlier load.
        /// </summary>
        static string _projektLeiter;
        static string _projektName;
        static string _teilprojektName;
        static ObservableCollection<KreditorHeadHolder> _kreditoren;
        #endregion

        #region Constructor
        static LieferantenrechnungDataSource()
        {
            LieferantenrechnungDs = new List<LieferantenrechnungItem>();
        }
        #endregion

        #region Getter/Setter
        /// <summary>
        /// Projekt Id
        /// </summary>
        public static int ProjId { get; set; }
        /// <summary>
        /// Struktur Id
        /// </summary>
        public static int ProjektStruktId { get; set; }
        public static List<ComboBoxItem> KundenAdressen { get; set; }
        public static ObservableCollection<KreditorHeadHolder> Kreditoren
        {
            get => _kreditoren;
            // The assignment itself rebuilds LieferantenrechnungDs, so set the other static inputs
            // before this property.
            set { _kreditoren = value; LoadItems(); }
        }
        public static List<LieferantenrechnungItem> LieferantenrechnungDs { get; set; }
        public static Image HeaderImage
        {
            get
            {
                if (_image == null)
                    _image = Utils.GetImage("BriefHeader.png");
                return _image;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Step 1: Load Datasource to generate Report
        /// </summary>
        private static void LoadItems()
        {
            // Clears the existing list instance instead of replacing it, so a holder of the old
            // reference sees the new rows.
            LieferantenrechnungDs.Clear();

            #region Allgemeine Daten
            v_projektName proj = DBService.BDE.v_projektName.Where(o => o.projstrukt_id == ProjektStruktId).FirstOrDefault();
            if (proj != null)
            {
                _projektLeiter = proj.projektleiter;
                _projektName = proj.proj_nr + " " + proj.proj_name;
                _teilprojektName = proj.projstrukt_name;
            }

            // Stays empty when the project has no customer address link or the linked address is
            // not found.
            string kunde = "";
            projadr projadr = DBService.BDE.projadr.Where(o => o.proj_id == ProjId && o.kat_id == TableKat.KundeId).FirstOrDefault();
            if (projadr != null)
            {
                adr adr = TableAdr.AlleAdressen.Where(o => o.adr_id == projadr.adr_id).FirstOrDefault();
                if (adr != null)
                {
                    // Joins company, salutation, first and last name, street, PO box, postcode and
                    // place, in that order, into one address block.
                    kunde = Utils.GetTextWithNewLine(adr.adr_firma) + Utils.GetTextWithNewLine(Utils.GetTextWithSpace(adr.adr_anrede) + Utils.GetTextWithSpace(adr.adr_vorname) + Utils.GetTextWithSpace(adr.adr_nachname)) + Utils.GetTextWithNewLine(adr.adr_strasse) +
                                  Utils.GetTextWithNewLine(adr.adr_postfach) + Utils.GetTextWithSpace(adr.adr_plz) + adr.adr_wohnort;
                }
            }
            #endregion

            double total = 0;
            // Only heads of the current substructure are used; ordering by date, then number,
            // fixes the row order of the report.
            foreach (KreditorHeadHolder kh in Kreditoren.Where(o => o.KreditorHead.projstrukt_id == ProjektStruktId).OrderBy(o => o.KreditorHead.kreditorhead_datum).ThenBy(o => o.KreditorHead.kreditorhead_nr))
            {
                #region Kreditorrechnung
                // The supplier name falls back to an empty string when the head's address id is
                // not in KundenAdressen.
                ComboBoxItem adrLieferant = KundenAdressen.Where(o => o.id == kh.KreditorHead.adr_id).FirstOrDefault();
                // Header row; Skonto is stored as a fraction and multiplied by 100 for display,
                // e.g. 0.02 becomes 2. Rechnungsbetrag is set only after the detail loop.
                LieferantenrechnungItem kreditorrechnung = new LieferantenrechnungItem
                {
                    KreditorHeaderId = kh.KreditorHead.kreditorhead_id,
                    Image = HeaderImage,
                    Titel = "Lieferantenrechnungen",
                    Kunde = kunde,
                    Projekt = _projektName,
                    Projektleiter = _projektLeiter,
                    Teilprojekt = _teilprojektName,
                    Datum = kh.KreditorHead.kreditorhead_datum,
                    Nr = kh.KreditorHead.kreditorhead_nr,
                    Lieferant = adrLieferant == null ? "" : adrLieferant.gui_name,
                    Skonto = kh.KreditorHead.kreditorhead_skonto * 100,
                    Status = TableTxt.GetTxt(kh.KreditorHead.txt_id_status).txt_name,
                    Background = Color.FromArgb(235, 235, 235)
                };
                LieferantenrechnungDs.Add(kreditorrechnung);
                // Per-head running sum of the detail gross amounts, restarted at 0 for each head.
                var zwischenTotal = (double?)0;
                #endregion

                #region Abschnitte
                foreach (KreditorHolder det in kh.KreditorenDetail)
                {
                    // The section is matched by its art id; its name falls back to an empty string
                    // when no section matches.
                    var abschnitt = kh.AlleAbschnitte.Where(o => o.art_abschnitt_id == det.Kreditor.art_id_projabschnitt).FirstOrDefault();
                    LieferantenrechnungItem kreditordetail = new LieferantenrechnungItem
                    {
                        KreditorHeaderId = kh.KreditorHead.kreditorhead_id,
                        KreditorId = det.Kreditor.kreditor_id,
                        Abschnitt = abschnitt == null ? "" : abschnitt.abschnitt_name,
                        Brutto = det.Kreditor.kreditor_bruttobetrag,
                        Background = Color.White
                    };
                    LieferantenrechnungDs.Add(kreditordetail);
                    zwischenTotal = zwischenTotal + det.Kreditor.kreditor_bruttobetrag;
                }
                #endregion

                // Discount is applied to the sum, e.g. details 100 and 50 with skonto 0.02 give
                // 150 × 0.98 = 147 before Utils.Round05; a missing skonto counts as 0.
                kreditorrechnung.Rechnungsbetrag = Utils.Round05(zwischenTotal * (1 - kh.KreditorHead.kreditorhead_skonto.GetValueOrDefault()));
                // The grand total adds only the discounted header amounts, not the detail Brutto
                // values.
                total = total + (double)kreditorrechnung.Rechnungsbetrag;
            }

            // The total is only known after all heads are processed, so it is copied to every row
            // afterwards.
            foreach (LieferantenrechnungItem det in LieferantenrechnungDs)
            {
                det.Total = total;
            }
        }
        #endregion
    }

    #region Item
    /// <summary>
    /// One report row. Header rows fill the invoice fields, detail rows fill KreditorId, Abschnitt
    /// and Brutto, and Background tells the two apart.
    /// </summary>
    public class LieferantenrechnungItem
    {
        #region Getter/Setter
        public Image Image { get; set; }
        public string Titel { get; set; }
        public string Kunde { get; set; }
        public string Projekt { get; set; }
        public string Projektleiter { get; set; }
        public string Teilprojekt { get; set; }
        /// <summary>
        /// Holds the same grand total on every row.
        /// </summary>
        public double Total { get; set; }
        public int KreditorHeaderId { get; set; }
        public DateTime? Datum { get; set; }
        public string Nr { get; set; }
        public string Lieferant { get; set; }
        /// <summary>
        /// Left null on detail rows.
        /// </summary>
        public double? Rechnungsbetrag { get; set; }
        public double? Skonto { get; set; }
        public string Status { get; set; }
        // Detail
        public int? KreditorId { get; set; }
        public string Abschnitt { get; set; }
        public double? Brutto { get; set; }
        public Color Background { get; set; }
        #endregion
    }
    #endregion
}
