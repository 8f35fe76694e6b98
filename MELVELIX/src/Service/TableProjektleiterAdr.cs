/*
 * Caches all projektleiteradr rows once and filters them in memory by project leader address id,
 * either for the logged-in user or for a given id.
 */
using BDEModel;
using System.Collections.Generic;
using System.Linq;

namespace MELVELIX.Service
{
    public static class TableProjektleiterAdr
    {
        private static List<projektleiteradr> _all;
        public static List<projektleiteradr> All
        {
            get
            {
                if (_all == null)
                {
                    _all = DBService.BDE.projektleiteradr.ToList();
                }
                return _all;
            }
        }
        public static List<projektleiteradr> UserTeam
        {
            get
            {
                // Builds a new list on each access from the current AdrId; the list is empty when
                // that user leads no team.
                return All.Where(o => o.adr_id_pl == Utilities.Utils.AdrId).ToList();
            }
        }
        public static List<projektleiteradr> GetTeam(int plId)
        {
            return All.Where(o => o.adr_id_pl == plId).ToList();
        }
    }
}
