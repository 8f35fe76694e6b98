/*
 * Caches the tenant list once, sorted by name: global admins get all tenants, and other users only
 * those whose site is one of the customer's sites. The default tenant id is derived from that
 * cached list.
 */
using BDEModel;
using System.Collections.Generic;
using System.Linq;

namespace MELVELIX.Service
{
    public class TableMandant
    {
        private static List<mandant> _mandanten;
        public static List<mandant> Mandanten
        {
            get
            {
                if (_mandanten == null)
                {
                    if (Utilities.Utils.isGlobalAdmin)
                    { 
                        _mandanten = DBService.BDE.mandant.OrderBy(o => o.mandant_name).ToList();
                    }
                    else
                    {
                        List<mandant> m = DBService.BDE.mandant.OrderBy(o => o.mandant_name).ToList();
                        // Filtered on the client after loading all tenants; a tenant with a null
                        // standort_id is left out.
                        _mandanten = m.Where(o => o.standort_id.HasValue && Utilities.Utils.KundeStandorte.Contains(o.standort_id.Value)).ToList();
                    }
                }
                return _mandanten;
            }
        }
        static int? _defaultMandantId;
        public static int? DefaultMandantId
        {
            get
            {
                // Only a found id is cached, so while the list is empty the lookup runs again on
                // each access and returns null.
                if (!_defaultMandantId.HasValue)
                {
                    // The first tenant flagged mandant_default wins, with a null flag counting as
                    // false; if none is flagged, the first tenant by name is used.
                    _defaultMandantId = Mandanten.Where(o => o.mandant_default.GetValueOrDefault()).FirstOrDefault()?.mandant_id;
                    if (!_defaultMandantId.HasValue)
                        _defaultMandantId = Mandanten.FirstOrDefault()?.mandant_id;
                }
                return _defaultMandantId;
            }
        }
    }
}
