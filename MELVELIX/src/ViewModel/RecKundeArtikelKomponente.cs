/*
 * Tree node for one component of a customer article. Editing its name or number saves the article
 * at once, and it exposes its adjusted price. RecKundeArtikel.UpdatePreis adds that price into the
 * parent's total. For components linked to raw material, UpdatePreis replaces this price with a
 * copy taken from the raw material.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.View;
using GalaSoft.MvvmLight.Command;
using System;
using static MELVELIX.Utilities.Constants;

namespace MELVELIX.ViewModel
{
    /// <summary>
    /// Component of a customer article; its price is what UpdatePreis adds up.
    /// </summary>
    public class RecKundeArtikelKomponente : Artikel
    {
        public override string Icon
        {
            get
            {
                return "/MELVELIX;component/images/leer.png";
            }
        }

        public override string RecName
        {
            get
            {
                return Art.art_name;
            }
            set
            {
                if (!(Art.art_name != value))
                    return;
                Art.art_name = value;
                SaveArtikel();
                OnPropertyChanged(() => RecName);
            }
        }

        public override string RecNr
        {
            get
            {
                return Art.art_nr;
            }
            set
            {
                if (!(Art.art_nr != value))
                    return;
                Art.art_nr = value;
                // A changed number is saved before the change notification is raised.
                this.SaveArtikel();
                this.OnPropertyChanged(() => RecNr);
            }
        }

        /// <summary>
        /// The component's price after adjustment, the value summed into the parent article.
        /// </summary>
        public double? ActPreis
        {
            get
            {
                // This is null when there is no price row or no adjusted value, and the parent's
                // UpdatePreis then counts the component as 0.
                return Preis?.ActualPreis?.preis_bereinigt;
            }
        }
    }
}
