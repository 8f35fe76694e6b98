/*
 * Wraps one KV record split into columns; Vermerke at index 5 is its only field after the five
 * header columns.
 */
using MELVELIX.Utilities;

namespace MELVELIX.Prirero
{
    public class KvSatz
    {
        public enum KvFelder
        {
            Satzbezeichner,
            Mandantennummer,
            Auftragsnummer,
            Blattnummer,
            Versionsnummer,
            Vermerke
        }

        readonly string _kvStr;
        readonly string[] _kvList;

        public KvSatz(string line, string[] cols)
        {
            _kvStr = line;
            _kvList = cols;
        }

        public string GetSringValue(KvFelder pos)
        {
            if (_kvList.Length > (int)pos)
                return _kvList[(int)pos];
            else
            {
                // A record with five or fewer columns reaches this report each time Vermerke is
                // requested, and the caller then gets null.
                BDEMessage.ShowError($"Der Datensatz '{_kvStr}' hat zu wenig Felder");
                return null;
            }
        }
    }
}
