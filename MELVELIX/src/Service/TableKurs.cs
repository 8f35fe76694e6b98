/*
 * Caches the latest exchange rate per currency id from v_kursMax, loading the whole view on first
 * use and letting callers replace single entries after a rate changes.
 */
using BDEModel;
using MELVELIX.BDEService;
using MELVELIX.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace MELVELIX.Service
{
    public static class TableKurs
    {
        private static Dictionary<int, v_kursMax> _kurse;
        public static double GetActualKurs(int währungId)
        {
            if (_kurse == null)
            {
                // ToDictionary throws if the view returns two rows for the same currency id.
                _kurse = DBService.BDE.v_kursMax.Select(o => o).ToDictionary(o1 => o1.txt_id_waehrung, o2 => o2);
            }
            if (_kurse.TryGetValue(währungId, out v_kursMax k))
            {
                // A currency with no cached row, or a row whose rate is null, yields 1, so an
                // amount converted with it stays unchanged; for example, a missing id 7 returns
                // 1.0.
                return k.kurs_value.GetValueOrDefault(1);
            }
            else return 1;
        }
        public static void SetActualKurs(kurs newKurs)
        {
            // The argument is applied only when the map already exists; otherwise the map is
            // loaded from the server and newKurs itself is not added.
            if (_kurse == null)
            {
                _kurse = DBService.BDE.v_kursMax.Select(o => o).ToDictionary(o1 => o1.txt_id_waehrung, o2 => o2);
            }
            else
            {
                // Remove before Add keeps Add from throwing when the currency is already cached.
                _kurse.Remove(newKurs.txt_id_waehrung);
                _kurse.Add(newKurs.txt_id_waehrung, new v_kursMax() { kurs_value = newKurs.kurs_value, txt_id_waehrung = newKurs.txt_id_waehrung,  kurs_id=newKurs.kurs_id});
            }
        }
        public static void SetActualKurs(v_kursMax newKurs)
        {
            if (_kurse == null)
            {
                _kurse = DBService.BDE.v_kursMax.Select(o => o).ToDictionary(o1 => o1.txt_id_waehrung, o2 => o2);
            }
            else
            {
                _kurse.Remove(newKurs.txt_id_waehrung);
                _kurse.Add(newKurs.txt_id_waehrung, newKurs);
            }
        }
    }
}
