/*
 * Bundles a ProjektstruktId with a sequence of ProjektArtikelListItem entries.
 */
using System.Collections.Generic; 

namespace MELVELIX.Utilities
{
    using ViewModel;

    public class SaveArtikelParas
    {
        public int ProjektstruktId { get; set; }
        public IEnumerable<ProjektArtikelListItem> ProjektArtikel { get; set; }     
    }
}
