/*
 * Defines the row objects that Telerik reports bind to, and one static source that builds those
 * rows. OffertArtikelItem is one line of an article list. Its setters clean up incoming text, and
 * its read-only properties turn ItemType into layout values such as font size, colour, weight,
 * background, text width and page break. LagermaterialDataSource keeps shared static state.
 * Assigning HeadHolder at once calls LoadItems, which rebuilds StuecklisteDs from DBService.BDE
 * lookups and the holder's detail rows, so ArtikelNumberVisible, ProjId, NewLines and ReportType
 * must be set before HeadHolder. LagermateriaItem is the flat row type that LoadItems fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows;
using MELVELIX.Service;
using MELVELIX.ViewModel;
using Telerik.Reporting;
using MELVELIX.Utilities;
using BDEModel;
using static MELVELIX.Utilities.Constants;
using Image = System.Drawing.Image;
using Color = System.Drawing.Color;

namespace MELVELIX.Reporting
{
    /// <summary>
    /// One report line of an article list; layout values are returned as strings with units, such
    /// as "10pt" or "7.9cm", or as Color and bool.
    /// </summary>
    public class OffertArtikelItem
    {
        private string _beschreibung;
        private string _pos;
        private string _einheit;
        private string _menge;
        private string _preis;
        private string _total;

        public OffertArtikelItem()
        {
            // With a height of "0pt" the line reserves no image space until a caller sets a real
            // height.
            ImageHeight = "0pt";
        }

        public bool BeschreibungIsVisible { get; set; }
        public ProjektArtikelListItemType ItemType { get; set; }
        public bool PrintPositionTotal { get; set; }

        public string Pos
        {
            get => _pos;
            // Null or "" is stored as a single space; FontBold relies on this by treating " " the
            // same as no position.
            set
            {
                _pos = value;
                if (string.IsNullOrEmpty(_pos)) _pos = " ";
            }
        }

        public string Name { get; set; }
        /// <summary>
        /// Ausmass lines get the narrower 4.4cm text column; every other type gets 7.9cm.
        /// </summary>
        public string TextWidth =>
            ItemType == ProjektArtikelListItemType.Ausmass ? "4.4cm" : "7.9cm";


        public string Beschreibung
        {
            get => _beschreibung;
            // Rewrites the HTML in place: p tags become div, every "margin" becomes "padding", and
            // each "text-indent" and "line-height" declaration is cut up to and including its ';'.
            // Example: <p style="text-indent:5px; color:red">x</p> becomes <div style="
            // color:red">x</div>. Null or "" is stored unchanged.
            set
            {
                _beschreibung = value;

                if (string.IsNullOrEmpty(_beschreibung)) return;
                _beschreibung = _beschreibung.Replace("<p", "<div");
                _beschreibung = _beschreibung.Replace("/p>", "/div>");
                _beschreibung = _beschreibung.Replace("margin", "padding");

                // The search starts again from the beginning after each removal, so the loop ends
                // once no match is left, or when a match has no ';' after it, which then stays in
                // place.
                var index = _beschreibung.IndexOf("text-indent", StringComparison.CurrentCulture);
                while (index != -1)
                {
                    var end = _beschreibung.IndexOf(";", index, StringComparison.CurrentCulture);
                    if (end == -1) break;
                    var indexNext = end - index;
                    _beschreibung = _beschreibung.Remove(index, indexNext + 1);
                    index = _beschreibung.IndexOf("text-indent", StringComparison.CurrentCulture);
                }

                index = _beschreibung.IndexOf("line-height", StringComparison.CurrentCulture);
                while (index != -1)
                {
                    var end = _beschreibung.IndexOf(";", index, StringComparison.CurrentCulture);
                    if (end == -1) break;
                    var indexNext = end - index;
                    _beschreibung = _beschreibung.Remove(index, indexNext + 1);
                    index = _beschreibung.IndexOf("line-height", StringComparison.CurrentCulture);
                }
            }
        }

        public string Einheit
        {
            get => _einheit;
            // Unlike Menge, Preis, Total and Pos, an empty unit becomes "" rather than " ", so a
            // null unit ends up as an empty string.
            set
            {
                _einheit = value;
                if (string.IsNullOrEmpty(_einheit)) _einheit = "";
            }
        }
        public string Menge
        {
            get => _menge;
            // Menge, Preis and Total all replace null or "" with " ".
            set
            {
                _menge = value;
                if (string.IsNullOrEmpty(_menge)) _menge = " ";
            }
        }
        public string Preis
        {
            get => _preis;
            set
            {
                _preis = value;
                if (string.IsNullOrEmpty(_preis)) _preis = " ";
            }
        }
        public string Total
        {
            get => _total;
            set
            {
                _total = value;
                if (string.IsNullOrEmpty(_total)) _total = " ";
            }
        }

        
        /// <summary>
        /// Komponente and Ausmass lines are greyed to set them apart from their parent lines; every
        /// other type is black.
        /// </summary>
        public Color FontColor =>
            ItemType == ProjektArtikelListItemType.Komponente || ItemType == ProjektArtikelListItemType.Ausmass
                ? Color.DimGray
                : Color.Black;

        public bool FontBold
        {
            // Bold for Abschnitt and Total lines, and for any line with a real position number; a
            // Pos that was never set is null and still counts as empty.
            get
            {
                if (ItemType == ProjektArtikelListItemType.Abschnitt ||
                    ItemType == ProjektArtikelListItemType.Total ||
                    !string.IsNullOrEmpty(Pos) && Pos != " ") return true;
                return false;
            }
        }

        public string Top { get; set; }
        public string Bottom { get; set; }
        public string BemBottom { get; set; }
        public string AusmassFormel { get; set; }
        public int Seitenumbruch { get; set; }
        public bool IsPriceHeaderVisible { get; set; }
        public bool ImageVisible { get; set; }
        public string ImageName { get; set; }
        public string ImageHeight { get; set; }

        public int AbschnittGroup { get; set; }
        public int KomponentenGroup { get; set; }

        public string BetragWährung { get; set; }

        public string FontSize
        {
            get
            {
                // Sizes by type: Total 14pt, Abschnitt 12pt, Komponente and Ausmass 9pt, Abstand
                // 4pt as a spacer, and everything else 10pt.
                switch (ItemType)
                {
                    case ProjektArtikelListItemType.Total:
                        return "14pt";
                    case ProjektArtikelListItemType.Abschnitt:
                        return "12pt";
                    case ProjektArtikelListItemType.Komponente:
                    case ProjektArtikelListItemType.Ausmass:
                        return "9pt";
                    case ProjektArtikelListItemType.Abstand:
                        return "4pt";
                    default:
                        return "10pt";
                }
            }
        }

        public Color BackColor
        {
            get
            {
                // Checks run in order, so Abschnitt and Total are Gainsboro whatever
                // PrintPositionTotal is. Position and VerweisPosition are WhiteSmoke only when
                // PrintPositionTotal is true; every other case is transparent.
                if (ItemType == ProjektArtikelListItemType.Abschnitt ||
                    ItemType == ProjektArtikelListItemType.Total)
                    return Color.Gainsboro;
                if ((ItemType == ProjektArtikelListItemType.Position ||
                    ItemType == ProjektArtikelListItemType.VerweisPosition) && PrintPositionTotal)
                    return Color.WhiteSmoke;
                return Color.Transparent;
            }
        }

        public bool RegieRapport { get; set; }


        /// <summary>
        /// In Regie reports there is no page break; otherwise a break comes before the item.
        /// </summary>
        public PageBreak PageBreak => RegieRapport ? PageBreak.None : PageBreak.Before;
    }
    /// <summary>
    /// Static, so one set of settings and one row list is shared by every caller; a second load
    /// replaces the rows of the first.
    /// </summary>
    public static class LagermaterialDataSource
    {
        static LagermaterialDataSource()
        {
            // The list is created once here and then only cleared and refilled, so any reference
            // to StuecklisteDs stays valid.
            StuecklisteDs = new List<LagermateriaItem>();
        }

        private static Image _image;
        private static StuecklisteHeadHolder _headHolder;
        public static StuecklisteHeadHolder HeadHolder
        {
            get => _headHolder;
            // Setting the holder is what triggers the load; the other static settings are read
            // during LoadItems, so changing them later has no effect until HeadHolder is assigned
            // again.
            set
            {
                _headHolder = value;
                LoadItems();
            }
        }

        public static bool ArtikelNumberVisible { get; set; }
        public static int ProjId { get; set; }
        public static int NewLines { get; set; }
        public static LagerReporting ReportType { get; set; }

        public static List<LagermateriaItem> StuecklisteDs { get; set; }

        private static string _projektLeiter;
        private static string _projektName;
        private static string _teilprojektName;

        /// <summary>
        /// The header image is loaded on first use and then cached for every later row and load.
        /// </summary>
        public static Image HeaderImage => _image ?? (_image = Utils.GetImage("BriefHeader.png"));

        /// <summary>
        /// Clears the rows, looks up project names and the customer address, then adds one row per
        /// detail item, then NewLines blank rows.
        /// </summary>
        private static void LoadItems()
        {
            StuecklisteDs.Clear();

            // If no project row matches, the three name fields keep whatever an earlier load left
            // in them.
            var projektList = DBService.BDE.v_projektName.Where(o => o.projstrukt_id == HeadHolder.StuecklisteHead.projstrukt_id).FirstOrDefault();
            if (projektList != null)
            {
                _projektLeiter = projektList.projektleiter;
                _projektName = projektList.proj_nr + " " + projektList.proj_name;
                _teilprojektName = projektList.projstrukt_name;
            }

            // Kunde stays "" when the project has no customer link or the address is not found in
            // TableAdr.AlleAdressen; otherwise it is built from the company, name, street, PO box
            // and postcode/town parts.
            var kunde = "";            
            var projadr = DBService.BDE.projadr.Where(o => o.proj_id == ProjId && o.kat_id == TableKat.KundeId).FirstOrDefault();
            if (projadr != null)
            {
                var adr = TableAdr.AlleAdressen.Where(o => o.adr_id == projadr.adr_id).FirstOrDefault();
                if (adr != null)
                    kunde = adr.adr_firma.GetTextWithNewLine() +
                            (adr.adr_anrede.GetTextWithSpace() + adr.adr_vorname.GetTextWithSpace() +
                             adr.adr_nachname.GetTextWithSpace()).GetTextWithNewLine() +
                            adr.adr_strasse.GetTextWithNewLine() + adr.adr_postfach.GetTextWithNewLine() +
                            adr.adr_plz.GetTextWithSpace() + adr.adr_wohnort;
            }

            // Any ReportType other than the three listed leaves reportName empty, so the title
            // starts with ": ".
            string reportName = "";
            switch (ReportType)
            {
                case LagerReporting.Abrechnug:
                    reportName = "Lagermaterial Abrechnung";
                    break;
                case LagerReporting.Erfassung:
                    reportName = "Lagermaterial Erfassung";
                    break;
                case LagerReporting.Regie:
                    reportName = "Lagermaterial Regie";
                    break;
            }

            // Every row repeats the same header fields (image, title, customer, project, date and
            // list total) next to its own article data.
            foreach (var item in HeadHolder.StuecklisteDetail)
            {

                // In Abrechnung reports a quantity of 0 becomes null, so the cell is blank rather
                // than showing 0.
                var ds = new LagermateriaItem
                {
                    Image = HeaderImage,
                    Titel = string.Format("{0}: {1:dd.MM.yy} {2}", reportName, HeadHolder.StuecklisteHead.stuecklistehead_datum, HeadHolder.StuecklisteHead.stuecklistehead_name),
                    Kunde = kunde,
                    Projekt = _projektName,
                    Projektleiter = _projektLeiter,
                    Teilprojekt = _teilprojektName,
                    Stueckliste = HeadHolder.StuecklisteHead.stuecklistehead_name,
                    Datum = HeadHolder.StuecklisteHead.stuecklistehead_datum,
                    TotalListe = HeadHolder.Totalbetrag,


                    Artikel = item.ArtikelName,
                    ArtikelNr = item.ArtikelNr,
                    Verpackungseinheit = item.Verpackungseinheit,
                    EinheitName = item.EinheitName,
                    Selbstkosten = item.Selbstkosten,
                    TotalArtikel = item.Totalbetrag,

                    Anzahl = ReportType == LagerReporting.Abrechnug && item.StuecklisteAnzahl == 0? (double?)null: item.StuecklisteAnzahl,
                    Bemerkungen = item.StuecklisteBemerkung,
                    Retouren = item.StuecklisteRetouren,

                    ArtikelNrVisible = ArtikelNumberVisible,
                        
                };

                // Regie prices are scaled by (1 + Marge / 100) and then passed through
                // Utils.Round05; a null Marge counts as 0, and a null amount becomes 0 instead of
                // staying null.
                if (ReportType == LagerReporting.Regie)
                {
                    ds.Selbstkosten = Utils.Round05((ds.Selbstkosten ?? 0) * (1 + (HeadHolder.Marge ?? 0) / 100));
                    ds.TotalArtikel = Utils.Round05((ds.TotalArtikel ?? 0) * (1 + (HeadHolder.Marge ?? 0) / 100));
                    // TotalListe is set afresh from HeadHolder.Totalbetrag for each row, so the
                    // margin is applied once per row and never compounded.
                    ds.TotalListe = Utils.Round05((ds.TotalListe ?? 0) * (1 + (HeadHolder.Marge ?? 0) / 100));
                }

                StuecklisteDs.Add(ds);
            }

            // Blank rows carry only the header fields and leave all article fields null; no margin
            // is applied to their TotalListe.
            for (var i = 0; i < NewLines; i ++)
            {
                var ds = new LagermateriaItem
                {
                    Image = HeaderImage,
                    Titel = string.Format("{0}: {1:dd.MM.yy} {2}", reportName, HeadHolder.StuecklisteHead.stuecklistehead_datum, HeadHolder.StuecklisteHead.stuecklistehead_name),
                    Kunde = kunde,
                    Projekt = _projektName,
                    Projektleiter = _projektLeiter,
                    Teilprojekt = _teilprojektName,
                    Stueckliste = HeadHolder.StuecklisteHead.stuecklistehead_name,
                    Datum = HeadHolder.StuecklisteHead.stuecklistehead_datum,
                    TotalListe = HeadHolder.Totalbetrag,

                };
                StuecklisteDs.Add(ds);
            }
        }

    }


    /// <summary>
    /// Flat row that the Lagermaterial report binds to; every row carries both header and article
    /// fields.
    /// </summary>
    public class LagermateriaItem
    {
        public Image Image { get; set; }
        public string Titel { get; set; }
        public string Kunde { get; set; }

        public string Stueckliste { get; set; }
        public DateTime? Datum { get; set; }
        public string Projektabschnitt { get; set; }
        public string Teilprojekt { get; set; }
        public string Projekt { get; set; }
        public string Projektleiter { get; set; }
        public double? TotalListe { get; set; }

        public string Artikel { get; set; }
        public string ArtikelNr { get; set; }
        public string Verpackungseinheit { get; set; }
        public string EinheitName { get; set; }
        public double? Selbstkosten { get; set; }
        public double? TotalArtikel { get; set; }

        public double? Anzahl { get; set; }
        public double? Retouren { get; set; }
        public string Bemerkungen { get; set; }

        /// <summary>
        /// Always the opposite of ArtikelNrVisible.
        /// </summary>
        public bool AllColumns => !ArtikelNrVisible;

        public bool ArtikelNrVisible { get; set; }
        /// <summary>
        /// Column positions move right when the article number column is shown, for example Artikel
        /// starts at "1.5" instead of 0cm and is wider.
        /// </summary>
        public string ArtikelLeft => ArtikelNrVisible ? "1.5" : "0cm";
        public string ArtikelWidth => ArtikelNrVisible ? "12.74" : "4.6cm";
        public string EinheitLeft => ArtikelNrVisible ? "14.24" : "6.8cm";
        public string PreisLeft => ArtikelNrVisible ? "15.7" : "8.26cm";
        public string AnzahlLeft => ArtikelNrVisible ? "17.64" : "10.2cm";
    }
}
