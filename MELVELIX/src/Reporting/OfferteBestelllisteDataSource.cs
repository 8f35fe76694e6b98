using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;

namespace MELVELIX.Reporting
{
    /// <summary>
    /// Order list of the materials of one offer or order: ProjId and ProjstruktId must be set
    /// before LoadReport, and Items is rebuilt on each load.
    /// </summary>
    public static class OfferteBestelllisteDataSource
    {
        private static Image _image;

        public static int ProjId { get; set; }
        public static int ProjstruktId { get; set; }
        public static List<BestelllisteItem> Items { get; set; } = new List<BestelllisteItem>();

        public static Image Image => _image ?? (_image = Utils.GetImage("ReportHeader.png"));

        /// <summary>
        /// AlleArtikel and Artikelnummer list the catalogue materials, summed per article (by
        /// name, or only those with a number, by number); Fremdmaterial lists the free positions
        /// that come from no catalogue article.
        /// </summary>
        public static void LoadReport(Constants.Artikelliste type)
        {
            var positionen = new List<ProjektArtikelListItem>();
            Collect(Utils.GetProjektOfferteViewModel(ProjId, ProjstruktId).ProjektArtikel, positionen);
            var pro = TableProj.AllePanelbarProjekte.FirstOrDefault(o => o.proj_id == ProjId);
            var titel = (type == Constants.Artikelliste.Fremdmaterial ? "Fremdmaterial " : "Bestellliste ") + pro?.proj_nr + " " + pro?.proj_name;

            var liste = type == Constants.Artikelliste.Fremdmaterial
                ? positionen.Where(o => o.ArtIdfrom == null).Select(o => new BestelllisteItem { ArtikelNr = o.ProjartikelNummer, Artikel = o.ProjartikelName, Menge = o.ProjartikelMenge ?? 0, Einheit = TableTxt.GetEinheit(o.EinheitId ?? 0) }).ToList()
                : positionen.Where(o => o.ArtIdfrom != null).GroupBy(o => o.ArtIdfrom.Value).Select(g => Item(g.Key, g)).ToList();
            if (type == Constants.Artikelliste.Artikelnummer)
                liste = liste.Where(o => !string.IsNullOrEmpty(o.ArtikelNr)).OrderBy(o => o.ArtikelNr).ToList();
            else
                liste = liste.OrderBy(o => o.Artikel).ToList();
            foreach (var item in liste)
            {
                item.Titel = titel;
                item.Image = Image;
            }
            Items = liste;
        }

        private static BestelllisteItem Item(int artId, IEnumerable<ProjektArtikelListItem> positionen)
        {
            var first = positionen.First();
            var item = new BestelllisteItem { ArtikelNr = first.ProjartikelNummer, Artikel = first.ProjartikelName, Menge = positionen.Sum(o => o.ProjartikelMenge ?? 0), Einheit = TableTxt.GetEinheit(first.EinheitId ?? 0) };
            // The catalogue article supplies number, name and supplier where it is still known.
            if (TableArt.ArtikelDictionary.TryGetValue(artId, out var art))
            {
                item.ArtikelNr = art.ArtNr ?? item.ArtikelNr;
                item.Artikel = art.ArtName;
                if (TableAdr.AlleAdressenDic.TryGetValue(art.AdrId.GetValueOrDefault(), out var adr))
                    item.Lieferant = adr.adr_firma;
            }
            return item;
        }

        /// <summary>
        /// Only article and component rows count, with their children, in list order.
        /// </summary>
        private static void Collect(IEnumerable<ProjektArtikelListItem> list, List<ProjektArtikelListItem> positionen)
        {
            foreach (var item in list)
            {
                if (item.ItemType == Constants.ProjektArtikelListItemType.Artikel || item.ItemType == Constants.ProjektArtikelListItemType.Komponente)
                    positionen.Add(item);
                if (item.Childs != null) Collect(item.Childs, positionen);
            }
        }
    }

    /// <summary>
    /// One line of the order list.
    /// </summary>
    public class BestelllisteItem
    {
        public Image Image { get; set; }
        public string Titel { get; set; }
        public string ArtikelNr { get; set; }
        public string Artikel { get; set; }
        public double Menge { get; set; }
        public string Einheit { get; set; }
        public string Lieferant { get; set; }
    }
}
