/*
 * Wraps a v_projartikel as a tree node; the constructor starts Childs empty, and Parent stays null
 * until assigned, so roots have no parent.
 */
using BDEModel;
using System.Collections.Generic;

namespace MELVELIX.ViewModel
{
    public class CockpitArtikel
    {
        public CockpitArtikel()
        {
            Childs = new List<CockpitArtikel>();
        }

        public v_projartikel Artikel
        {
            get; set;
        }

        //for Tree structure
        public CockpitArtikel Parent
        {
            get; set;
        }

        public List<CockpitArtikel> Childs
        {
            get; set;
        }
    }
}
