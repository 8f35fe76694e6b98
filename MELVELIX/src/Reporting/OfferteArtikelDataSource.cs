/*
 * Flattens the article tree of one offer structure, or of each supplement, into OffertArtikelItem
 * rows for a report. LoadReport picks the structures and passes their top-level items to
 * LoadItemsRec. LoadItemsRec walks them depth first and shares the following with every recursive
 * call: one PrintWindow for rendering description images, the section and component group
 * counters, and the page counter. After the walk, a second pass sets each row's Top and Bottom
 * spacing from the row's type and the type of the row before it. Dokvorlage must be set before
 * loading, because every row reads it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.View;
using MELVELIX.ViewModel;

namespace MELVELIX.Reporting
{
    public class OfferteArtikelDataSource
    {
        private Image _image;
        /// <summary>
        /// Page counter copied into each row as Seitenumbruch. It rises on NeueSeite items and
        /// after each supplement, so every supplement starts with a new value.
        /// </summary>
        private int _newPage;
        private string _währung;
        public dokvorlage Dokvorlage { get; set; }
        public bool ShowAusmass { get; set; }
        public int ProjId { get; set; }
        public int ProjStruktId { get; set; }
        public List<projstrukt> Nachtrag { get; set; }

        /// <summary>
        /// Loaded on first access and cached in _image for all later reads.
        /// </summary>
        public Image HeaderImage
        {
            get
            {
                if (_image == null)
                    _image = Utils.GetImage("ReportHeader.png");
                return _image;
            }
        }

        public List<OffertArtikelItem> ProjektArtikelReportDs { get; set; }

        public OfferteArtikelDataSource()
        {
            ProjektArtikelReportDs = new List<OffertArtikelItem>();
        }

        /// <summary>
        /// The regie flag is copied onto every row as RegieRapport.
        /// </summary>
        public void LoadReport(string währung, bool regie = false)
        {
            PrintWindow printWindow = new PrintWindow();
            ProjektArtikelReportDs.Clear();
            _währung = währung;
            _newPage = 0;
            // These counters are passed by ref through every recursive call and across
            // supplements, so group numbers keep rising instead of restarting for each supplement.
            bool nextAbschnitt = false;
            int aCount = 0;
            int kCount = 0;
            if (Nachtrag == null)
            {
                // Only items with a null ProjIdto are walked from the top; deeper items are
                // reached through Komponenten, Ausmasse and Childs.
                LoadItemsRec(Utils.GetProjektOfferteViewModel(ProjId, ProjStruktId).ProjektArtikel.Where(o => o.ProjIdto == null).ToList(), printWindow, ref nextAbschnitt, ref aCount, ref kCount, regie);
            }
            else
            {
                foreach (var item in Nachtrag)
                {
                    LoadItemsRec(Utils.GetProjektOfferteViewModel(ProjId, item.projstrukt_id).ProjektArtikel
                        .Where(o => o.ProjIdto == null).ToList(), printWindow, ref nextAbschnitt, ref aCount, ref kCount, regie);
                    ++_newPage;
                }
            }

            // Closed only after the whole walk, because every description image is rendered
            // through this one window.
            printWindow.Close();
            OffertArtikelItem oldItem = null;
            // Spacing pass. Position and Abschnitt rows get a Top of 2pt, and the row before an
            // Abschnitt gets a Bottom of 10pt. If that row is the Abstand spacer added after a
            // Total, its Bottom is 0pt instead. If it is an Artikel with a visible, non-empty
            // description, its BemBottom also becomes 10pt.
            foreach (var item in ProjektArtikelReportDs)
            {
                if (item.ItemType == Constants.ProjektArtikelListItemType.Position ||
                    item.ItemType == Constants.ProjektArtikelListItemType.Abschnitt)
                    item.Top = "2pt";

                if (item.ItemType == Constants.ProjektArtikelListItemType.Abschnitt && oldItem != null)
                {
                    if (oldItem.ItemType == Constants.ProjektArtikelListItemType.Artikel &&
                        oldItem.BeschreibungIsVisible &&
                        !string.IsNullOrEmpty(oldItem.Beschreibung))
                        oldItem.BemBottom = "10pt";

                    if (oldItem.ItemType == Constants.ProjektArtikelListItemType.Abstand)
                        oldItem.Bottom = "0pt";
                    else
                        oldItem.Bottom = "10pt";
                }

                // Position is in this list too, so its 2pt from above becomes 4pt; only Abschnitt
                // rows keep 2pt.
                if (item.ItemType == Constants.ProjektArtikelListItemType.Position ||
                    item.ItemType == Constants.ProjektArtikelListItemType.Artikel ||
                    item.ItemType == Constants.ProjektArtikelListItemType.VerweisArtikel ||
                    item.ItemType == Constants.ProjektArtikelListItemType.VerweisPosition)
                {
                    {
                        item.Top = "4pt";
                    }
                }

                oldItem = item;
            }
        }

        /// <summary>
        /// Counter trace, starting with abschnitt false and aCount 0. For the items Artikel,
        /// Abschnitt, Artikel, Artikel, the group numbers are 1, 3, 3, 4. The row right after an
        /// Abschnitt or Verweis shares that row's group. Every other row starts a new group.
        /// </summary>
        private void LoadItemsRec(IEnumerable<ProjektArtikelListItem> projektArtikel, PrintWindow printWindow,
            ref bool abschnitt, ref int aCount, ref int kCount, bool regie)
        {
            foreach (var item in projektArtikel)
            {
                if (abschnitt)
                    abschnitt = false;
                else
                    aCount++;
                if (item.ItemType == Constants.ProjektArtikelListItemType.Abschnitt)
                {
                    aCount++;
                    abschnitt = true;
                }

                if (item.ItemType == Constants.ProjektArtikelListItemType.Verweis)
                {
                    abschnitt = true;
                }

                // Komponente rows do not raise kCount, so they share the KomponentenGroup of the
                // row they follow. An Artikel at 5 and its two components all get 5.
                if (item.ItemType != Constants.ProjektArtikelListItemType.Komponente) kCount++;

                // The counters have already moved, but an EndPlatzhalter gets no row and its
                // descendants are not visited.
                if (item.ItemType==Constants.ProjektArtikelListItemType.EndPlatzhalter) continue;

                // An empty measurement row is dropped together with all its descendants.
                if (!LeeresAusmass(item))
                {
                    // A NeueSeite item adds no row; the rows after it carry the higher
                    // Seitenumbruch.
                    if (item.ItemType == Constants.ProjektArtikelListItemType.NeueSeite)
                    {
                        ++_newPage;
                        continue;
                    }

                    // When prices are hidden, Preis and Total take the text from price and total
                    // below instead of formatted numbers.
                    bool rowIsVisible = Dokvorlage.dokvorlage_hidePrice == true;

                    double? artikelTotal = null;

                    // && binds tighter than ||. So every item except Position and VerweisPosition
                    // gets a total, and those two get one only when dokvorlage_printPositionTotal
                    // is true.
                    if (item.ItemType != Constants.ProjektArtikelListItemType.Position &&
                        item.ItemType != Constants.ProjektArtikelListItemType.VerweisPosition ||
                        Dokvorlage.dokvorlage_printPositionTotal == true)
                        artikelTotal = Dokvorlage.dokvorlage_hideDetailPrice ? null : item.ProjartikelTotal;

                    double? artikelPreis = Dokvorlage.dokvorlage_hideDetailPrice ? null : item.ProjartikelPreis;

                    // With hidden prices, Abschnitt rows show no price, and Position,
                    // VerweisPosition and Komponente rows show neither price nor total. All other
                    // rows show Utils.PriceHolder.
                    string price = Utils.PriceHolder;
                    string total = Utils.PriceHolder;
                    if (item.ItemType == Constants.ProjektArtikelListItemType.Abschnitt ||
                        item.ItemType == Constants.ProjektArtikelListItemType.Position ||
                        item.ItemType == Constants.ProjektArtikelListItemType.VerweisPosition)
                        price = "";
                    if (item.ItemType == Constants.ProjektArtikelListItemType.Position ||
                        item.ItemType == Constants.ProjektArtikelListItemType.VerweisPosition ||
                        item.ItemType == Constants.ProjektArtikelListItemType.Komponente)
                    {
                        price = "";
                        total = "";
                    }

                    // A null value formats to an empty string, so Verweis rows show no price and
                    // no total.
                    if (item.ItemType == Constants.ProjektArtikelListItemType.Verweis)
                    {
                        artikelTotal = null;
                        artikelPreis = null;
                    }

                    OffertArtikelItem artikelItem =
                        new OffertArtikelItem()
                        {
                            Pos = item.ProjartikelPosGui,
                            Name = item.ProjartikelName,
                            Beschreibung = item.ArtBeschreibung,
                            Menge = String.Format("{0:N2}", item.ProjartikelIstMenge),
                            Preis = rowIsVisible ? price : String.Format("{0:N2}", artikelPreis),
                            Total = rowIsVisible ? total : String.Format("{0:N2}", artikelTotal),
                            ItemType = item.ItemType,
                            Top = "0pt",
                            Bottom = "2pt",
                            BemBottom = "4pt",
                            Seitenumbruch = _newPage,
                            IsPriceHeaderVisible = !Dokvorlage.dokvorlage_hideDetailPrice,
                            BeschreibungIsVisible = item.ArtikelBeschreibungIsVisible,
                            ImageVisible = item.ArtikelBeschreibungIsVisible,
                            AbschnittGroup = aCount,
                            KomponentenGroup = kCount,
                            RegieRapport = regie,
                            PrintPositionTotal = Dokvorlage.dokvorlage_printPositionTotal == true,
                            BetragWährung = $"Betrag [{_währung}]"
                        };

                    // Renders the description into the shared window and writes it as a PNG in the
                    // temp path, named after the structure and article ids. The height is scaled
                    // to a width of 224pt: an image 448 by 300 gives "150pt". The invariant
                    // culture keeps the decimal separator a dot.
                    if (artikelItem.ImageVisible)
                    {
                        printWindow.SetText(item.ArtBeschreibung, 20, 322);
                        printWindow.Show();
                        double x, y;
                        string filename = Utils.GetTmpPath() + "P_" + item.ProjStruktId + "." + item.ProjartikelId +
                                          ".png";
                        printWindow.CreateImage(filename, out x, out y);
                        artikelItem.ImageName = filename;
                        artikelItem.ImageHeight = (y / (x / 224)).ToString(System.Globalization.CultureInfo.InvariantCulture) + "pt";
                    }

                    if (ShowAusmass)
                    {
                        // A measurement row shows its measured value as the quantity, shows its
                        // formula, and shows no total.
                        if (item.ItemType == Constants.ProjektArtikelListItemType.Ausmass)
                        {
                            artikelItem.Menge = String.Format("{0:N2}", item.AusmassValue);
                            artikelItem.AusmassFormel = item.AusmassFormel;
                            artikelItem.Total = "";
                        }
                    }

                    if (item.EinheitId != null)
                        artikelItem.Einheit = TableTxt.GetEinheit((int)item.EinheitId);
                    else
                        artikelItem.Einheit = " ";

                    ProjektArtikelReportDs.Add(artikelItem);

                    // Adds a spacer row after each Total. The spacing pass sets the spacer's
                    // Bottom to 0pt when an Abschnitt follows it.
                    if (item.ItemType == Constants.ProjektArtikelListItemType.Total)
                    {
                        ProjektArtikelReportDs.Add(new OffertArtikelItem()
                        {
                            Name = " ",
                            BemBottom = "0pt",
                            Top = "0pt",
                            ItemType = Constants.ProjektArtikelListItemType.Abstand,
                            Seitenumbruch = _newPage,
                            BetragWährung = $"Betrag [{_währung}]"
                        });
                    }

                    // Descendants are added in this order: components (only when the item is
                    // expanded and measurements are off), then measurements (only when they are
                    // on), then children sorted by ProjartikelPos with PosComparer.
                    if (!ShowAusmass && item.IsExpanded == true)
                        LoadItemsRec(item.Komponenten, printWindow, ref abschnitt, ref aCount, ref kCount, regie);

                    if (ShowAusmass)
                        LoadItemsRec(item.Ausmasse, printWindow, ref abschnitt, ref aCount, ref kCount, regie);

                    LoadItemsRec(
                        item.Childs.OrderBy(c => c.ProjartikelPos, new PosComparer()),
                        printWindow, ref abschnitt, ref aCount, ref kCount, regie);
                }
            }
        }

        /// <summary>
        /// True only when measurements are shown and the item is an Ausmass with both an empty name
        /// and an empty formula.
        /// </summary>
        private bool LeeresAusmass(ProjektArtikelListItem artikel)
        {
            return ShowAusmass && artikel.ItemType == Constants.ProjektArtikelListItemType.Ausmass &&
                   String.IsNullOrEmpty(artikel.ProjartikelName) &&
                   String.IsNullOrEmpty(artikel.AusmassFormel);
        }
    }
}
