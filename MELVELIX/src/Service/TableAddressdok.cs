/*
 * Loads every addressdok row once and caches the rows grouped by adr_id, each key holding one
 * address's documents in the order the service returned them.
 */
using BDEModel;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Services.Client;
using System.Linq;

namespace MELVELIX.Service
{
    public static class TableAddressdok
    {
        static private Dictionary<int, List<addressdok>> _addressDoksDic;
        public static Dictionary<int, List<addressdok>> AddressDoksDic
        {
            get
            {
                // The dictionary is filled in a local and stored only once complete. An address
                // without documents has no key, so callers need TryGetValue.
                if (_addressDoksDic == null)
                {
                    var dic = new Dictionary<int, List<addressdok>>();
                    foreach (var o in DBService.BDE.addressdok.ToList())
                    {
                        if (!dic.TryGetValue(o.adr_id, out List<addressdok> doks))
                        {
                            doks = new List<addressdok>();
                            dic.Add(o.adr_id, doks);
                        }
                        doks.Add(o);
                    }
                    _addressDoksDic = dic;

                }
                return _addressDoksDic;
            }
        }

    }
}
