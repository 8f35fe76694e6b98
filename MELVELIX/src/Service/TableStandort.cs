/*
 * Loads the visible sites once, sorted by name, and resolves a site id to its name from that list.
 */
using BDEModel;
using System.Collections.Generic;
using System.Linq;

namespace MELVELIX.Service
{
    // Standorte werden einmalig geladen.
    public static class TableStandort
    {
        private static List<standort> _standorte;
        public static List<standort> Standorte
        {
            get
            {
                if (_standorte == null)
                {
                    // Global admins see every site, while others see only the sites of their own
                    // KundeId, filtered by the service query.
                    if (Utilities.Utils.isGlobalAdmin)
                        _standorte = DBService.BDE.standort.OrderBy(o => o.standort_name).ToList();
                    else
                        _standorte = DBService.BDE.standort.Where(o => o.kunde_id == Utilities.Utils.KundeId).OrderBy(o => o.standort_name).ToList();

                }
                return _standorte;
            }
        }
        public static string GetStandort(int id)
        {
            // Returns an empty string for an id not in the cached list, which for non-admins
            // includes sites of other customers.
            standort s = Standorte.Where(o => o.standort_id == id).FirstOrDefault();
            return (s != null) ? s.standort_name : "";
        }
    }
}
