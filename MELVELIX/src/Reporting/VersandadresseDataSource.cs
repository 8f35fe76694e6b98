/*
 * Static list of address rows, created empty; VersandadresseReport binds to it through the
 * AdressList member.
 */
using System.Collections.Generic;

namespace MELVELIX.Reporting
{
    public static class VersandadresseDataSource
    {
        static VersandadresseDataSource()
        {
            AdressList = new List<VersandadresseItem>();
        }

        public static List<VersandadresseItem> AdressList { get; set; }
    }
}
