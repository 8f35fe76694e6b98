/*
 * A plain record of Kategorie, Nr, Name and SchüttGewicht values, with no logic.
 */
namespace MELVELIX.Utilities
{
    public class RecArtikelImport
    {
        public string Kategorie { get; set; }
        public string Nr { get; set; }
        public string Name { get; set; }
        public double SchüttGewicht { get; set; }  
    }


}
