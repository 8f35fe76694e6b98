/*
 * Wraps one KS record split into columns and reads its fields by the zero-based KsFelder index.
 * Unlike KdSatz, a read past the last column reports the raw line through BDEMessage.ShowError
 * before returning null.
 */
using MELVELIX.Utilities;

namespace MELVELIX.Prirero
{
    public class KsSatz
    {

        public enum KsFelder
        {
            Satzbezeichner,
            Mandantennummer,
            Auftragsnummer,
            Blattnummer,
            Versionsnummer,
            ArtVorpapier,
            Zeichen,
            Zusatz,
            ArtVorpapierText
        }

        readonly string _ksStr;
        readonly string[] _ksList;

        public KsSatz(string line, string[] cols)
        {
            _ksStr = line;
            _ksList = cols;
        }

        public string GetSringValue(KsFelder pos)
        {
            if (_ksList.Length > (int)pos)
                return _ksList[(int)pos];
            else
            {
                // Runs on every short read, not once per record.
                BDEMessage.ShowError($"Der Datensatz '{_ksStr}' hat zu wenig Felder");
                return null;
            }
        }
    }
}
