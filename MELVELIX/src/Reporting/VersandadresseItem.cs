/*
 * One row whose strings bind to the report picture box's Value, Height and Width.
 */
namespace MELVELIX.Reporting
{
    public class VersandadresseItem
    {
        public string VersandadresseHTMLImage { get; set; }
        public string VersandadresseHTMLImageHeight { get; set; }
        public string VersandadresseHTMLImageWidth { get; set; }
    }
}
