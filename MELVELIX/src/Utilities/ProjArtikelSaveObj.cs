/*
 * Pairs a list of projartikel items with a ChangedTime timestamp.
 */
using System;
using System.Collections.Generic; 

namespace MELVELIX.Utilities
{
    using BDEModel;

    public class ProjArtikelSaveObj
    {
        public DateTime ChangedTime { get; set; }
        public List<projartikel> ArtikelItems { get; set; }     
    }
}
