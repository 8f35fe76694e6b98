/*
 * Caches articles and their prices from the database the first time they are read, and exposes
 * shared article collections. Prices are grouped by article into Preis objects that hold the
 * current price, the next future price and all rows. ReloadArtikel drops both caches so the next
 * read queries again, and the Ist methods match an article number against configured text entries.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using BDEModel;
using MELVELIX.Utilities;
using MELVELIX.View;
using MELVELIX.ViewModel;

#endregion

namespace MELVELIX.Service {
    public static class TableArt {
        #region Variabls

        private static List<art> _allArtikel;
        private static Dictionary<int, Preis> _preise;

        #endregion

        #region Prop.

        /// <summary>
        /// With Utils.isBDE set, every article is loaded; otherwise only articles with the current
        /// kunde_id are loaded.
        /// </summary>
        public static List<art> AllArtikel
        {
            get
            {
                if (_allArtikel == null) {
                    System.Diagnostics.Debug.WriteLine("Artikel vom Server geladen");
				    if (Utils.isBDE) _allArtikel = DBService.BDE.art.Select(o => o).ToList();
					else _allArtikel = DBService.BDE.art.Where(o => o.kunde_id == Utils.KundeId).ToList();                    
                }
                return _allArtikel;
            }
        }

        public static Dictionary<int, Preis> Preise { get {
            if (_preise == null) {
                _preise = new Dictionary<int, Preis>();
                // Sorting by article and then by start date puts each article's rows together in
                // date order; a new Preis starts whenever art_id changes. Leading rows with art_id
                // 0 are skipped, because lastArtId starts at 0 and lastPreis stays null.
                List<preis> preise = DBService.BDE.preis.OrderBy(o => o.art_id).ThenBy(o => o.preis_datumVon).ToList();
                int lastArtId = 0;
                Preis lastPreis = null;
                foreach (preis actPreis in preise) {
                    if (lastArtId != actPreis.art_id) {
                        lastPreis = new Preis();
                        _preise.Add(actPreis.art_id, lastPreis);
                    }
                    if (lastPreis != null) {
                        // Later rows overwrite earlier ones, so the actual price is the newest
                        // that has started by today and the future price is the next one still to
                        // come.
                        if (actPreis.preis_datumVon.Date <= DateTime.Today) lastPreis.ActualPreis = actPreis;
                        // For today on day 10 with rows on days 1, 5, 20 and 25, the actual price
                        // is the day 5 row and the future price is the day 20 row; a later row
                        // dated day 20 replaces it.
                        if (actPreis.preis_datumVon.Date > DateTime.Today && (lastPreis.FuturePreis == null || lastPreis.FuturePreis.preis_datumVon == actPreis.preis_datumVon)) lastPreis.FuturePreis = actPreis;
                        lastPreis.PreisList.Add(actPreis);
                    }
                    lastArtId = actPreis.art_id;
                }
            }
            return _preise;
        } }

        #endregion

        #region Methods

        /// <summary>
        /// Only the two caches are cleared; the Artikel collections below keep their contents.
        /// </summary>
        public static void ReloadArtikel() {
            _allArtikel = null;
            _preise = null;
        }

        /// <summary>
        /// Returns false for an id that is not in ArtikelDictionary, so the result depends on that
        /// dictionary having been filled.
        /// </summary>
        public static bool IstZollabgabenArtikel(int artId) {
            if (ArtikelDictionary.TryGetValue(artId, out Artikel a)) {
                return a.ArtNr == TableTxt.GetTxt("config","TotalZollabgaben").txt_name;
            }
            return false;
        }

        public static bool IstMwstAbgabenArtikel(int artId)
        {
            if (ArtikelDictionary.TryGetValue(artId, out Artikel a))
            {
                return a.ArtNr == TableTxt.GetTxt("config", "TotalMwstAbgaben").txt_name;
            }
            return false;
        }

        public static bool IstZusatzabgabenArtikel(int artId)
        {
            if (ArtikelDictionary.TryGetValue(artId, out Artikel a))
            {
                return a.ArtNr == TableTxt.GetTxt("config", "TotalZusatzabgaben").txt_name;
            }
            return false;
        }

        public static bool IstGebührenArtikel(int artId)
        {
            if (ArtikelDictionary.TryGetValue(artId, out Artikel a))
            {
                return a.ArtNr == TableTxt.GetTxt("config", "TotalGebühren").txt_name;
            }
            return false;
        }
        /// <summary>
        /// These start empty and are shared instances that are never replaced, so bindings to them
        /// stay valid.
        /// </summary>
        public static ObservableCollection<Artikel> ArtikelTreeList { get; } = new ObservableCollection<Artikel>();
        public static ObservableCollection<Artikel> AuswahlTreeList { get; } = new ObservableCollection<Artikel>();
        public static Dictionary<int, Artikel> ArtikelDictionary { get; } = new Dictionary<int, Artikel>();
        public static Dictionary<int, Artikel> PriceArtikelDictionary { get; } = new Dictionary<int, Artikel>();

        #endregion
    }
}
