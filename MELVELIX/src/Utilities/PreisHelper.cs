using System;
using MELVELIX.ViewModel;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// One buyer's offer for a raw material in one container: the current cleaned price and the
    /// dates it is valid from. The chosen offer carries a check image.
    /// </summary>
    public class PreisHelper : BaseViewModel
    {
        private string _checkImage;

        /// <summary>
        /// The buyer article (art_id_abnehmer) and the container (0 for none).
        /// </summary>
        public int ArtikelId { get; set; }
        public int GebindeId { get; set; }
        public string Abnehmer { get; set; }
        public string Gebinde { get; set; }
        public double? ActPreis { get; set; }
        public DateTime Bewertungsdatum { get; set; }
        public DateTime GültigAb { get; set; }
        public DateTime? ChangeDate { get; set; }

        public string CheckImage
        {
            get { return _checkImage; }
            set
            {
                if (_checkImage == value) return;
                _checkImage = value;
                OnPropertyChanged(() => CheckImage);
            }
        }
    }
}
