using System.Collections.Generic;

namespace MELVELIX.Reporting
{
    /// <summary>
    /// Rows of the site-management address page; OfferteHeaderDataSource fills it next to
    /// VersandadresseDataSource, and BauleitungsadresseReport binds to AdressList by name.
    /// </summary>
    public static class BauleitungsadresseDataSource
    {
        static BauleitungsadresseDataSource()
        {
            AdressList = new List<VersandadresseItem>();
        }

        public static List<VersandadresseItem> AdressList { get; set; }
    }
}
