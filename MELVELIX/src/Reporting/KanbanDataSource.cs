/*
 * Builds the rows for a kanban card report from one project's article list. LoadReport reads the
 * article lines for ProjId and ProjstruktId, handles each source article once, and packs the
 * resulting cards four to a KanbanItem row. Callers set ProjId and ProjstruktId before calling it,
 * and each call replaces Items with a new list. Prices are shown with the project's mwst_satz rate
 * added, or 8 when no rate is found.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace MELVELIX.Reporting
{
    public static class KanbanDataSource
    {
        #region Properties

        /// <summary>
        /// Report rows rebuilt by each LoadReport call; each row holds up to four article cards.
        /// </summary>
        public static List<KanbanItem> Items { get; set; }

        /// <summary>
        /// Static inputs read by LoadReport, so every caller shares them; ProjstruktId also picks
        /// the v_projrabatt row for the rate.
        /// </summary>
        public static int ProjId { get; set; }

        public static int ProjstruktId { get; set; }
        #endregion
        #region Methods

        /// <summary>
        /// Walks the article lines in order, filling slots 1 to 4 of the current row and starting a
        /// new row after every fourth card.
        /// </summary>
        public static void LoadReport()
        {
            Items = new List<KanbanItem>();

            // Only Artikel lines with a source article id count; all other lines are dropped here.
            var projektArtikel = Utils.GetProjektOfferteViewModel(ProjId, ProjstruktId).ProjektArtikel.Where(o => o.ItemType == Constants.ProjektArtikelListItemType.Artikel && o.ArtIdfrom.HasValue).ToList();
            // Keys are source article ids; the value is unused. When several lines share an
            // article, only the first line's price is used.
            var doneItems = new Dictionary<int, int>();
            // Slot number, 1 to 4, for the next card in the current row.
            var counter = 1;
            KanbanItem item = null;
            // Default rate when there is no discount record or its mwst_satz is null.
            var ustSatz = 8.0;
            var rabatt = DBService.BDE.v_projrabatt.FirstOrDefault(o => o.projstrukt_id == ProjstruktId);
            if (rabatt != null && rabatt.mwst_satz.HasValue)
            {
                ustSatz = rabatt.mwst_satz.GetValueOrDefault();
            }

            foreach (var pa in projektArtikel)
            {
                if (!doneItems.ContainsKey(pa.ArtIdfrom.GetValueOrDefault()))
                {
                    // The id is marked done before the lookup, so an id missing from
                    // ArtikelDictionary is skipped once and leaves no empty slot, because counter
                    // is not advanced.
                    doneItems.Add(pa.ArtIdfrom.GetValueOrDefault(), 0);
                    if (TableArt.ArtikelDictionary.TryGetValue(pa.ArtIdfrom.GetValueOrDefault(), out var art))
                    {
                        // Stays empty when the address is not found; a null AdrId looks up key 0.
                        var lieferant = "";
                        if (TableAdr.AlleAdressenDic.TryGetValue(art.AdrId.GetValueOrDefault(), out var adr))
                        {
                            lieferant = adr.adr_firma;
                        }

                        Image img = null;
                        if (art.ArtFoto != null)
                        {
                            MemoryStream ms = new MemoryStream(art.ArtFoto, 0, art.ArtFoto.Length);

                            ms.Write(art.ArtFoto, 0, art.ArtFoto.Length);
                            // The Write leaves the position at the end, so it is reset for
                            // FromStream to read from the first byte.
                            ms.Position = 0;
                            // The stream is left undisposed, which GDI+ needs for as long as the
                            // Image is in use.
                            img = Image.FromStream(ms, true);
                        }

                        // Adds the rate as a percentage before rounding: a purchase price of 10 at
                        // rate 8 gives 10 + 0.8 = 10.8, which is then passed to Utils.Round10.
                        var einkaufspreis = Utils.Round10(art.ArtEKP + (art.ArtEKP / 100 * ustSatz));
                        var verkaufspreis = Utils.Round10(pa.ProjartikelPreis + (pa.ProjartikelPreis / 100 * ustSatz));

                        // Slot 1 always starts a new row; its other slots keep their defaults
                        // until filled.
                        if (counter == 1)
                        {
                            item = new KanbanItem { Titel1 = art.ArtGuiName, Mindestbestand1 = $"{art.Mindestbestand:N0}", Bestellmenge1 = $"{art.Bestellmenge:N0}", Artikelnummer1 = art.ArtNr, Lieferant1 = lieferant, Einkaufspreis1 = $"{einkaufspreis:N2}", Verkaufspreis1 = $"{verkaufspreis:N2}", Image1 = img };
                            Items.Add(item);
                        }
                        else if (counter == 2 && item != null)
                        {
                            // The item null check above only fails if slot 1 was never filled,
                            // which the counter order does not allow.
                            item.Visible2 = true;
                            item.Titel2 = art.ArtGuiName;
                            item.Mindestbestand2 = $"{art.Mindestbestand:N0}";
                            item.Bestellmenge2 = $"{art.Bestellmenge:N0}";
                            item.Artikelnummer2 = art.ArtNr;
                            item.Lieferant2 = lieferant;
                            item.Einkaufspreis2 = $"{einkaufspreis:N2}";
                            item.Verkaufspreis2 = $"{verkaufspreis:N2}";
                            item.Image2 = img;
                        }
                        else if (counter == 3 && item != null)
                        {
                            item.Visible3 = true;
                            item.Titel3 = art.ArtGuiName;
                            item.Mindestbestand3 = $"{art.Mindestbestand:N0}";
                            item.Bestellmenge3 = $"{art.Bestellmenge:N0}";
                            item.Artikelnummer3 = art.ArtNr;
                            item.Lieferant3 = lieferant;
                            item.Einkaufspreis3 = $"{einkaufspreis:N2}";
                            item.Verkaufspreis3 = $"{verkaufspreis:N2}";
                            item.Image3 = img;
                        }
                        else if (counter == 4 && item != null)
                        {
                            item.Visible4 = true;
                            item.Titel4 = art.ArtGuiName;
                            item.Mindestbestand4 = $"{art.Mindestbestand:N0}";
                            item.Bestellmenge4 = $"{art.Bestellmenge:N0}";
                            item.Artikelnummer4 = art.ArtNr;
                            item.Lieferant4 = lieferant;
                            item.Einkaufspreis4 = $"{einkaufspreis:N2}";
                            item.Verkaufspreis4 = $"{verkaufspreis:N2}";
                            item.Image4 = img;
                        }

                        counter++;
                        // Wraps after slot 4, so nine articles give three rows, the last holding
                        // only slot 1.
                        if (counter == 5) counter = 1;
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// One report row with four card slots. Slot 1 has no visibility flag because a row exists only
    /// once slot 1 is filled.
    /// </summary>
    public class KanbanItem
    {
        #region Properties

        public string Titel1 { get; set; }

        public string Bestellmenge1 { get; set; }

        public string Mindestbestand1 { get; set; }

        public string Artikelnummer1 { get; set; }

        public string Lieferant1 { get; set; }

        public string Einkaufspreis1 { get; set; }

        public string Verkaufspreis1 { get; set; }

        /// <summary>
        /// Null when the article has no photo; the same holds for Image2 to Image4.
        /// </summary>
        public Image Image1 { get; set; }

        /// <summary>
        /// False by default, so unused slots on the last row stay hidden; set only when that slot
        /// gets a card.
        /// </summary>
        public bool Visible2 { get; set; }

        public string Titel2 { get; set; }

        public string Bestellmenge2 { get; set; }

        public string Mindestbestand2 { get; set; }

        public string Artikelnummer2 { get; set; }

        public string Lieferant2 { get; set; }

        public string Einkaufspreis2 { get; set; }

        public string Verkaufspreis2 { get; set; }

        public Image Image2 { get; set; }

        public bool Visible3 { get; set; }

        public string Titel3 { get; set; }

        public string Bestellmenge3 { get; set; }

        public string Mindestbestand3 { get; set; }

        public string Artikelnummer3 { get; set; }

        public string Lieferant3 { get; set; }

        public string Einkaufspreis3 { get; set; }

        public string Verkaufspreis3 { get; set; }

        public Image Image3 { get; set; }

        /// <summary>
        /// Like Visible2 and Visible3, true only when a fourth card fills the row.
        /// </summary>
        public bool Visible4 { get; set; }

        public string Titel4 { get; set; }

        public string Bestellmenge4 { get; set; }

        public string Mindestbestand4 { get; set; }

        public string Artikelnummer4 { get; set; }

        public string Lieferant4 { get; set; }

        public string Einkaufspreis4 { get; set; }

        public string Verkaufspreis4 { get; set; }

        public Image Image4 { get; set; }
        #endregion
    }
}
