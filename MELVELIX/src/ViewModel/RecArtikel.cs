/*
 * Shows a recycling article together with the Abnehmer offers for its raw material and the offer
 * chosen for it. InitArtikelauswahl reads the offers from Utils.AbnehmerArtikelPreise, sorts them
 * by price and sets GewählterArtikel to the offer matching the stored Abnehmer and Gebinde, and
 * TiefsterArtikel to a cheaper offer when one exists. Setting GewählterArtikel writes the choice
 * into Art and saves it; the context menu reaches it through SelectAbnehmer, which also informs
 * the parent RecArtikelList.
 */
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.View;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace MELVELIX.ViewModel
{
    public class RecArtikel : Artikel
    {
        public RecyclingViewModel RecyclingContext { get; set; }
        public DateTime UpdatePreisDatum { get; set; }

        public RecArtikel(RecyclingViewModel model) {RecyclingContext = model;}

        public override string RecName
        {
            get => Art.art_name;
            set
            {
                if (Art.art_name != value)
                {
                    Art.art_name = value;
                    SaveArtikel();

                    OnPropertyChanged(() => RecName);
                }
            }
        }

        public override string RecNr
        {
            get => Art.art_nr;
            set
            {
                if (Art.art_nr != value)
                {
                    Art.art_nr = value;
                    SaveArtikel();

                    OnPropertyChanged(() => RecNr);
                }
            }
        }

        public IEnumerable GetMenuItems(PreisHelper ph)
        {
            List<ContextMenuItem> cmi = new List<ContextMenuItem>();
            // The select entry appears only for offers that are not already checked, since the
            // chosen offer carries the check image.
            if (string.IsNullOrEmpty(ph?.CheckImage))
            {
                cmi.Add(new ContextMenuItem { Text = "Abnehmer auswählen", Action = Constants.ContextMenuActions.Art_AbnehmerAuswählen, IconPath = "/MELVELIX;component/images/check.ico" });
            }



            return cmi;
        }

        public void MenuClick(ContextMenuItem menu, PreisHelper artikel)
        {
            switch (menu.Action)
            {
                // Only this action is handled; any other action is ignored.
                case Constants.ContextMenuActions.Art_AbnehmerAuswählen:
                    SelectAbnehmer(artikel);
                    break;
            }
        }

        public override string Icon => "/MELVELIX;component/images/leer.png";

        /// <summary>
        /// Orange when a cheaper offer exists and its change date or validity date is later than
        /// art_herstellerAuswahldatum; a null date on either side makes that comparison false.
        /// </summary>
        public Brush Backcolor => TiefsterArtikel != null && (Art.art_herstellerAuswahldatum < TiefsterArtikel.ChangeDate || Art.art_herstellerAuswahldatum < TiefsterArtikel.GültigAb) ? Brushes.Orange : Brushes.WhiteSmoke;

        public PreisHelper GewählterArtikel
        {
            get => _gewählterArtikel;
            set
            {
                // Moves the check image from the old offer to the new one.
                if (_gewählterArtikel != value)
                {
                    if (_gewählterArtikel != null) _gewählterArtikel.CheckImage = "";
                    _gewählterArtikel = value;
                    if (_gewählterArtikel != null) _gewählterArtikel.CheckImage = "..\\images\\check.ico";

                    // Art is saved on each real change, including changes made while
                    // InitArtikelauswahl rebuilds the list; a Gebinde id of 0, or no selection, is
                    // stored as null.
                    Art.art_id_abnehmer = GewählterArtikel?.ArtikelId;
                    Art.art_id_gebinde = GewählterArtikel?.GebindeId == 0 ? (int?)null : GewählterArtikel?.GebindeId;
                    DBService.BDE.UpdateObject(Art);
                    DBService.BDE.SaveChanges();
                    OnPropertyChanged(() => Abnehmer);
                    OnPropertyChanged(() => Gebinde);
                    OnPropertyChanged(() => ActPreis);
                    OnPropertyChanged(() => GültigAb);
                }
            }
        }

        private PreisHelper _gewählterArtikel;
        private PreisHelper _tiefsterArtikel;

        public PreisHelper TiefsterArtikel
        {
            get => _tiefsterArtikel;
            set
            {
                // There is no change check, so each rebuild of the list notifies the Tiefst fields
                // again.
                _tiefsterArtikel = value;
                OnPropertyChanged(() => TiefsterAbnehmer);
                OnPropertyChanged(() => TiefstesGebinde);
                OnPropertyChanged(() => TiefsterPreis);
                OnPropertyChanged(() => TiefstesGültigAb);
            }
        }

        public string Abnehmer => GewählterArtikel?.Abnehmer;
        public string Gebinde => GewählterArtikel?.Gebinde;
        public double? ActPreis => GewählterArtikel?.ActPreis;
        public DateTime? GültigAb => GewählterArtikel?.Bewertungsdatum;

        public string TiefsterAbnehmer => TiefsterArtikel?.Abnehmer;
        public string TiefstesGebinde => TiefsterArtikel?.Gebinde;
        public double? TiefsterPreis => TiefsterArtikel?.ActPreis;
        public DateTime? TiefstesGültigAb => TiefsterArtikel?.Bewertungsdatum;

        /// <summary>
        /// Discards the rebuilt list and keeps only its effect on GewählterArtikel and
        /// TiefsterArtikel.
        /// </summary>
        public void UpdatePreisauswahl()
        {
            InitArtikelauswahl();
        }

        /// <summary>
        /// Each read rebuilds the list and may reassign GewählterArtikel, which saves Art when the
        /// choice changes.
        /// </summary>
        public List<PreisHelper> Preisauswahl => InitArtikelauswahl();

        public void UpdateArtikel()
        {
            // Recomputes the prices of each RecAbnehmerArtikelItem with this raw material before
            // rebuilding the selection.
            var abnArtikel = TableArt.ArtikelDictionary.Where(o => o.Value.TxtArtId == TableTxt.RecAbnehmerArtikelItemId   && o.Value.Art.art_id_rohmaterial == Art.art_id_rohmaterial);
            foreach (KeyValuePair<int, Artikel> item in abnArtikel)
            {
                var abnArtikelItem = item.Value as RecAbnehmerArtikelItem;
                if (abnArtikelItem != null) Utils.UpdateAbnehmerArtikelPreise(abnArtikelItem);
            }
            UpdatePreisauswahl();
        }

        private void SelectAbnehmer(PreisHelper ph)
        {
            // Setting the property saves the choice before the parent list is informed.
            GewählterArtikel = ph;

            (Parent as RecArtikelList)?.UpdateKundenArtikel(this,ph);
        }

        private List<PreisHelper> InitArtikelauswahl()
        {
            List<PreisHelper> lph = new List<PreisHelper>();
            PreisHelper first = null;
            PreisHelper tief = null;
            // Offers are nested by Abnehmer key, then Gebinde key; a missing raw material looks up
            // key 0, and when that is absent the list stays empty.
            if (Utils.AbnehmerArtikelPreise.TryGetValue(Art.art_id_rohmaterial ?? 0, out var akn))
            {
                foreach (var kundeItem in akn)
                {
                    foreach (var gebItem in kundeItem.Value)
                    {
                        // A null stored Gebinde id matches Gebinde key 0.
                        if (kundeItem.Key == Art.art_id_abnehmer && gebItem.Key == (Art.art_id_gebinde ?? 0))
                            first = gebItem.Value;
                        // The first offer seeds the minimum even if its price is null; later
                        // offers replace it only when their price is non-null and lower, or the
                        // current minimum has no price.
                        if (tief == null || (gebItem.Value.ActPreis != null && (tief.ActPreis == null || gebItem.Value.ActPreis < tief.ActPreis))) tief = gebItem.Value;

                        lph.Add(gebItem.Value);
                    }
                }
                // OrderBy places offers with a null price first.
                lph = lph.OrderBy(o => o.ActPreis).ToList();
            }
            // With a stored choice, TiefsterArtikel is kept only when strictly cheaper; e.g.
            // chosen 50 and lowest 45 keeps it, while 50 against 50 clears it.
            if (first != null)
            {
                GewählterArtikel = first;
                TiefsterArtikel = (tief?.ActPreis < first.ActPreis && tief?.ActPreis != null) ? tief : null;
            }
            else
            {
                // Without a stored match the cheapest offer becomes the choice and is saved into
                // Art, and no cheaper alternative is shown; with no offers both become null.
                GewählterArtikel = tief;
                TiefsterArtikel = null;
            }

            return lph;
        }
    }
}
