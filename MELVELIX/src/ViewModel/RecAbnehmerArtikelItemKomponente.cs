namespace MELVELIX.ViewModel
{
    /// <summary>
    /// Price component of a buyer article. A container (Gebinde) component is not added to the
    /// others but gives its own total in RecPreisSumme.
    /// </summary>
    public class RecAbnehmerArtikelItemKomponente : Artikel
    {
        public override string Icon => "/MELVELIX;component/images/leer.png";

        public override string RecName
        {
            get { return Art.art_name; }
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
            get { return Art.art_nr; }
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

        public bool IsGebinde => Art.art_gebinde ?? false;

        /// <summary>
        /// The component's price after adjustment; null without a price.
        /// </summary>
        public double? ActPreis => Preis?.ActualPreis?.preis_bereinigt;
    }
}
