/*
 * Caches wage groups sorted by name, loaded on first read, and updates the cache in place from
 * change events. Inserts go to their sorted position and deletions are removed by reference.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using BDEModel;
using MELVELIX.Utilities;

#endregion

namespace MELVELIX.Service {
    public static class TableLohngruppe {
        #region Konstruktor

        static TableLohngruppe() {
            UpdateEvents.ChangeLohngruppeEvent += ChangeLohngruppe;
        }

        #endregion

        #region Variable

        private static List<lohngruppe> _lohngruppe;

        #endregion

        #region Properties

        public static List<lohngruppe> Lohngruppe {
            get {
                List<lohngruppe> b = _lohngruppe;
                if (b == null) {
                    
                    // The list is assigned only after the query succeeds, so a failed load leaves
                    // the cache null and the next read tries again.
                    b = DBService.BDE.lohngruppe.OrderBy(o => o.lohngruppe_name).ToList();
                    _lohngruppe = b;
                }
                return b;
            }
        }

        #endregion

        public static lohngruppe GetLohngruppe(int? id) {
            // A null id or one that is not found matches nothing and gives a new, empty
            // lohngruppe.
            lohngruppe lg = Lohngruppe.Where(o => o.lohngruppe_id == id).FirstOrDefault();
            if (lg != null) return lg;
            return new lohngruppe();
        }
        private static void ChangeLohngruppe(lohngruppe grp, bool insert) {
            // Events are ignored until the list is loaded, because the first load reads the
            // current rows from the database anyway.
            if (_lohngruppe == null) return;
            if (insert) {
                lohngruppe old = _lohngruppe.Where(o => o.lohngruppe_id == grp.lohngruppe_id).FirstOrDefault();
                if (old == null) {
                    // Inserts before the first name that sorts after the new one by current
                    // culture: for "A" and "C", "B" goes to position 1, and a name sorting last is
                    // appended. An id already present is ignored.
                    int pos = 0;
                    foreach (var lohngruppe in Lohngruppe) {
                        if (String.Compare(lohngruppe.lohngruppe_name, grp.lohngruppe_name, StringComparison.CurrentCulture) > 0) {
                            _lohngruppe.Insert(pos, grp);
                            return;
                        }
                        pos++;
                    }
                    _lohngruppe.Add(grp);
                }
            }
            else {
                _lohngruppe.Remove(grp);
            }
        }
    }
}
