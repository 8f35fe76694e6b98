/*
 * Wraps a record line that has already been split into columns, one class per record type, and
 * reads its fields by position. Each class keeps the raw line and its column array, and an enum
 * value cast to int is the column index. Most getters show an error naming the raw line and return
 * null when the array is too short. The DdSatz getters return null without a message. DdSatz also
 * owns fourteen child-record lists, created empty in its constructor, while the other classes hold
 * only their own columns.
 */
using System;
using System.Collections.Generic;
using MELVELIX.Utilities;

namespace MELVELIX.Prirero
{
    /// <summary>
    /// Holds one K0 record, read through the K0Felder positions.
    /// </summary>
    public class K0Satz
    {
        #region Properties
        /// <summary>
        /// The raw line is kept only so the error message can quote the whole record.
        /// </summary>
        private readonly string _k0Str;
        /// <summary>
        /// The caller's array is stored by reference, not copied, so later changes the caller makes
        /// to it show through in every getter.
        /// </summary>
        private readonly string[] _k0List;
        #endregion

        #region Enums

        /// <summary>
        /// Each member's value is its column index: Satzbezeichner is 0 and AccessCode is 6, so a
        /// record needs at least 7 columns for every field to be readable.
        /// </summary>
        public enum K0Felder {
            Satzbezeichner,
            Mandantennummer,
            Auftragsnummer,
            Blattnummer,
            Versionsnummer,
            Ausstellungsdatum,
            AccessCode
        }

        #endregion

        #region Construction
        public K0Satz(string line, string[] cols)
        {
            _k0Str = line;
            _k0List = cols;
        }

        /// <summary>
        /// Returns the column text as it stands, so an empty column comes back as "" and not null.
        /// Example: with 5 columns, asking for Ausstellungsdatum (5) fails the test 5 &gt; 5, shows
        /// the message and returns null, which callers must handle.
        /// </summary>
        public string GetSringValue(K0Felder pos)
        {
            if (_k0List.Length > (int)pos)
                return _k0List[(int)pos];
            BDEMessage.ShowError($"Der Datensatz '{_k0Str}' hat zu wenig Felder");
            return null;
        }
        #endregion

    }

    /// <summary>
    /// Same layout as K0Satz, with an extra getter that parses a column as decimal.
    /// </summary>
    public class K1Satz
    {
        #region Properties
        private readonly string _k1Str;
        private readonly string[] _k1List;
        #endregion

        #region Enums

        /// <summary>
        /// BetragInCh is index 7, so it can only be read from a record with at least 8 columns.
        /// </summary>
        public enum K1Felder
        {
            Satzbezeichner,
            Mandantennummer,
            Auftragsnummer,
            Blattnummer,
            Versionsnummer,
            AbgabentypCode,
            AbgabentypText,
            BetragInCh,
        }

        #endregion

        #region Construction
        public K1Satz(string line, string[] cols)
        {
            _k1Str = line;
            _k1List = cols;
        }

        public string GetSringValue(K1Felder pos)
        {
            if (_k1List.Length > (int)pos)
                return _k1List[(int)pos];
            BDEMessage.ShowError($"Der Datensatz '{_k1Str}' hat zu wenig Felder");
            return null;
        }

        /// <summary>
        /// Returns null and shows the same "too few fields" message in both cases: when the column
        /// is missing and when its text does not parse. decimal.TryParse uses the current culture,
        /// so whether "12,50" or "12.50" is accepted depends on the machine's settings.
        /// </summary>
        public decimal? GetDecimalValue(K1Felder pos)
        {
            if (_k1List.Length > (int)pos)
                if (decimal.TryParse(_k1List[(int)pos], out var erg))
                    return erg;
            BDEMessage.ShowError($"Der Datensatz '{_k1Str}' hat zu wenig Felder");

            return null;
        }
        #endregion

    }

    /// <summary>
    /// Same pattern again, naming six leading columns with Containernummer at index 5.
    /// </summary>
    public class KcSatz
    {

        #region Properties
        private readonly string _kcStr;
        private readonly string[] _kcList;
        #endregion

        #region Enums

        public enum KcFelder
        {
            Satzbezeichner,
            Mandantennummer,
            Auftragsnummer,
            Blattnummer,
            Versionsnummer,
            Containernummer,
        }
        #endregion

        #region Construction
        public KcSatz(string line, string[] cols)
        {
            _kcStr = line;
            _kcList = cols;
        }
        /// <summary>
        /// A record with at most 5 columns gives null for Containernummer, after the message has
        /// been shown.
        /// </summary>
        public string GetSringValue(KcFelder pos)
        {
            if (_kcList.Length > (int)pos)
                return _kcList[(int)pos];
            BDEMessage.ShowError($"Der Datensatz '{_kcStr}' hat zu wenig Felder");
            return null;
        }

        #endregion
    }

    /// <summary>
    /// A record that also owns the child records grouped under it. Nothing in this class adds to
    /// the lists.
    /// </summary>
    public class DdSatz
    {
        #region Properties

        private readonly string _ddStr;
        private readonly string[] _ddList;
        /// <summary>
        /// The setters are public, so a caller may replace a list. Readers can iterate without null
        /// checks because the constructor starts each list empty, as long as no caller later
        /// assigns null.
        /// </summary>
        public List<DnSatz> DN { get; set; }

        public List<DgSatz> DG { get; set; }

        public List<DpSatz> DP { get; set; }

        public List<DbSatz> DB { get; set; }

        public List<DuSatz> DU { get; set; }

        public List<DvSatz> DV { get; set; }

        public List<DzSatz> DZ { get; set; }

        public List<DfSatz> DF { get; set; }

        public List<DtSatz> DT { get; set; }

        public List<D0Satz> D0 { get; set; }
        public List<D1Satz> D1 { get; set; }
        public List<D2Satz> D2 { get; set; }
        public List<D3Satz> D3 { get; set; }
        public List<D4Satz> D4 { get; set; }


        #endregion
        #region Enums

        /// <summary>
        /// After Statustext (7) the numbering jumps to 14 and then to 35–37, because the values are
        /// column indexes. Columns 8–13 and 15–34 have no name here. Warenbezeichnung2 reads index
        /// 37, so it needs a record of at least 38 columns.
        /// </summary>
        public enum DdFelder
        {
            Satzbezeichner,
            Mandantennummer,
            Auftragsnummer,
            Blattnummer,
            Versionsnummer,
            PositionsNrDetailDaten,
            Statuscode,
            Statustext,
            Rohmasse = 14,
            AnzahlPackstücke = 35,
            Warenbezeichnung1 = 36,
            Warenbezeichnung2 = 37
        }

        #endregion

        #region Construction
        /// <summary>
        /// All fourteen child lists are created here, so a DdSatz never starts with a null list.
        /// </summary>
        public DdSatz(string line, string[] cols)
        {
            _ddStr = line;
            _ddList = cols;
            DN = new List<DnSatz>();
            DG = new List<DgSatz>();
            DP = new List<DpSatz>();
            DB = new List<DbSatz>();
            DU = new List<DuSatz>();
            DV = new List<DvSatz>();
            DZ = new List<DzSatz>();
            DF = new List<DfSatz>();
            DT = new List<DtSatz>();
            D0 = new List<D0Satz>();
            D1 = new List<D1Satz>();
            D2 = new List<D2Satz>();
            D3 = new List<D3Satz>();
            D4 = new List<D4Satz>();
        }

        /// <summary>
        /// Unlike the other record classes, the Dd getters show no message on a short record. They
        /// return null quietly, and callers cannot tell a missing column from any other null.
        /// </summary>
        public string GetSringValue(DdFelder pos)
        {
            if (_ddList.Length > (int)pos)
                return _ddList[(int)pos];
            return null;
        }

        /// <summary>
        /// DateTime.TryParse follows the current culture, so the accepted date order and separators
        /// depend on the machine. Text that is not a date, or is empty, gives null.
        /// </summary>
        public DateTime? GetDateValue(DdFelder pos)
        {
            if (_ddList.Length > (int)pos)
                if (DateTime.TryParse(_ddList[(int)pos], out var erg))
                    return erg;
            return null;
        }

        /// <summary>
        /// Example: "35" gives 35, while "3.5", "" or a value beyond int range gives null, because
        /// TryParse fails instead of throwing.
        /// </summary>
        public int? GetIntValue(DdFelder pos)
        {
            if (_ddList.Length > (int)pos)
                if (int.TryParse(_ddList[(int)pos], out var erg))
                    return erg;
            return null;
        }

        /// <summary>
        /// Suited to columns such as Rohmasse (index 14). A missing column and unparsable text both
        /// give null, and neither shows a message.
        /// </summary>
        public decimal? GetDecimalValue(DdFelder pos)
        {
            if (_ddList.Length > (int)pos)
                if (decimal.TryParse(_ddList[(int)pos], out var erg))
                    return erg;
            return null;
        }

        #endregion

    }

    /// <summary>
    /// Child record of a DdSatz, with only the five leading key columns named.
    /// </summary>
    public class D0Satz
    {

        #region Properties
        private readonly string _line;
        private readonly string[] _cols;
        #endregion

        #region Enums

        /// <summary>
        /// The getter below takes D3Satz.KvFelder, not this enum. Both define the same five members
        /// with values 0–4, so they select the same columns.
        /// </summary>
        public enum KvFelder
        {
            Satzbezeichner,
            Mandantennummer,
            Auftragsnummer,
            Blattnummer,
            Versionsnummer
        }
        #endregion

        #region Construction
        /// <summary>
        /// Stores the line and columns unchanged. No validation happens until a getter is called.
        /// </summary>
        public D0Satz(string line, string[] cols)
        {
            _line = line;
            _cols = cols;
        }
        /// <summary>
        /// Short records show the message with the raw line and return null.
        /// </summary>
        public string GetSringValue(D3Satz.KvFelder pos)
        {
            if (_cols.Length > (int)pos)
                return _cols[(int)pos];
            BDEMessage.ShowError($"Der Datensatz '{_line}' hat zu wenig Felder");
            return null;
        }

        #endregion
    }

    /// <summary>
    /// Same structure as D0Satz, for D1 child records.
    /// </summary>
    public class D1Satz
    {

        #region Properties
        private readonly string _line;
        private readonly string[] _cols;
        #endregion

        #region Enums

        public enum KvFelder
        {
            Satzbezeichner,
            Mandantennummer,
            Auftragsnummer,
            Blattnummer,
            Versionsnummer
        }
        #endregion

        #region Construction
        public D1Satz(string line, string[] cols)
        {
            _line = line;
            _cols = cols;
        }
        /// <summary>
        /// Indexed by D3Satz.KvFelder, like every child-record getter in this namespace.
        /// </summary>
        public string GetSringValue(D3Satz.KvFelder pos)
        {
            if (_cols.Length > (int)pos)
                return _cols[(int)pos];
            BDEMessage.ShowError($"Der Datensatz '{_line}' hat zu wenig Felder");
            return null;
        }

        #endregion
    }

    /// <summary>
    /// Same structure as D0Satz, for D2 child records.
    /// </summary>
    public class D2Satz
    {

        #region Properties
        private readonly string _line;
        private readonly string[] _cols;
        #endregion

        #region Enums

        public enum KvFelder
        {
            Satzbezeichner,
            Mandantennummer,
            Auftragsnummer,
            Blattnummer,
            Versionsnummer
        }
        #endregion

        #region Construction
        public D2Satz(string line, string[] cols)
        {
            _line = line;
            _cols = cols;
        }
        /// <summary>
        /// Example: a 3-column record asked for Blattnummer (3) fails 3 &gt; 3 and returns null.
        /// </summary>
        public string GetSringValue(D3Satz.KvFelder pos)
        {
            if (_cols.Length > (int)pos)
                return _cols[(int)pos];
            BDEMessage.ShowError($"Der Datensatz '{_line}' hat zu wenig Felder");
            return null;
        }

        #endregion
    }

    /// <summary>
    /// Owner of the KvFelder enum that every child-record getter takes as its parameter type.
    /// </summary>
    public class D3Satz
    {

        #region Properties
        private readonly string _line;
        private readonly string[] _cols;
        #endregion

        #region Enums

        /// <summary>
        /// Renumbering or reordering these members changes the columns read by all fourteen
        /// child-record classes, not just this one.
        /// </summary>
        public enum KvFelder
        {
            Satzbezeichner,
            Mandantennummer,
            Auftragsnummer,
            Blattnummer,
            Versionsnummer
        }
        #endregion

        #region Construction
        public D3Satz(string line, string[] cols)
        {
            _line = line;
            _cols = cols;
        }
        public string GetSringValue(D3Satz.KvFelder pos)
        {
            if (_cols.Length > (int)pos)
                return _cols[(int)pos];
            BDEMessage.ShowError($"Der Datensatz '{_line}' hat zu wenig Felder");
            return null;
        }

        #endregion
    }

    /// <summary>
    /// Same structure as D0Satz, for D4 child records.
    /// </summary>
    public class D4Satz
    {

        #region Properties
        private readonly string _line;
        private readonly string[] _cols;
        #endregion

        #region Enums

        public enum KvFelder
        {
            Satzbezeichner,
            Mandantennummer,
            Auftragsnummer,
            Blattnummer,
            Versionsnummer
        }
        #endregion

        #region Construction
        public D4Satz(string line, string[] cols)
        {
            _line = line;
            _cols = cols;
        }
        /// <summary>
        /// Returns the column as stored. Empty text stays "".
        /// </summary>
        public string GetSringValue(D3Satz.KvFelder pos)
        {
            if (_cols.Length > (int)pos)
                return _cols[(int)pos];
            BDEMessage.ShowError($"Der Datensatz '{_line}' hat zu wenig Felder");
            return null;
        }

        #endregion
    }

    /// <summary>
    /// Child record held in DdSatz.DN, with the same five named key columns.
    /// </summary>
    public class DnSatz
    {

        #region Properties
        private readonly string _line;
        private readonly string[] _cols;
        #endregion

        #region Enums

        public enum KvFelder
        {
            Satzbezeichner,
            Mandantennummer,
            Auftragsnummer,
            Blattnummer,
            Versionsnummer
        }
        #endregion

        #region Construction
        public DnSatz(string line, string[] cols)
        {
            _line = line;
            _cols = cols;
        }
        /// <summary>
        /// Versionsnummer (4) needs at least 5 columns. Otherwise the message is shown and null
        /// comes back.
        /// </summary>
        public string GetSringValue(D3Satz.KvFelder pos)
        {
            if (_cols.Length > (int)pos)
                return _cols[(int)pos];
            BDEMessage.ShowError($"Der Datensatz '{_line}' hat zu wenig Felder");
            return null;
        }

        #endregion
    }

    /// <summary>
    /// Child record held in DdSatz.DG.
    /// </summary>
    public class DgSatz
    {

        #region Properties
        private readonly string _line;
        private readonly string[] _cols;
        #endregion

        #region Enums

        public enum KvFelder
        {
            Satzbezeichner,
            Mandantennummer,
            Auftragsnummer,
            Blattnummer,
            Versionsnummer
        }

        #endregion

        #region Construction
        public DgSatz(string line, string[] cols)
        {
            _line = line;
            _cols = cols;
        }
        /// <summary>
        /// Same column check and error path as the other child records.
        /// </summary>
        public string GetSringValue(D3Satz.KvFelder pos)
        {
            if (_cols.Length > (int)pos)
                return _cols[(int)pos];
            BDEMessage.ShowError($"Der Datensatz '{_line}' hat zu wenig Felder");
            return null;
        }

        #endregion
    }

    /// <summary>
    /// Child record held in DdSatz.DP.
    /// </summary>
    public class DpSatz
    {

        #region Properties
        private readonly string _line;
        private readonly string[] _cols;
        #endregion

        #region Enums

        public enum KvFelder
        {
            Satzbezeichner,
            Mandantennummer,
            Auftragsnummer,
            Blattnummer,
            Versionsnummer
        }
        #endregion

        #region Construction
        public DpSatz(string line, string[] cols)
        {
            _line = line;
            _cols = cols;
        }
        public string GetSringValue(D3Satz.KvFelder pos)
        {
            if (_cols.Length > (int)pos)
                return _cols[(int)pos];
            BDEMessage.ShowError($"Der Datensatz '{_line}' hat zu wenig Felder");
            return null;
        }

        #endregion
    }

    /// <summary>
    /// Child record held in DdSatz.DB.
    /// </summary>
    public class DbSatz
    {

        #region Properties
        private readonly string _line;
        private readonly string[] _cols;
        #endregion

        #region Enums

        public enum KvFelder
        {
            Satzbezeichner,
            Mandantennummer,
            Auftragsnummer,
            Blattnummer,
            Versionsnummer
        }
        #endregion

        #region Construction
        public DbSatz(string line, string[] cols)
        {
            _line = line;
            _cols = cols;
        }
        public string GetSringValue(D3Satz.KvFelder pos)
        {
            if (_cols.Length > (int)pos)
                return _cols[(int)pos];
            BDEMessage.ShowError($"Der Datensatz '{_line}' hat zu wenig Felder");
            return null;
        }

        #endregion
    }

    /// <summary>
    /// Child record held in DdSatz.DU.
    /// </summary>
    public class DuSatz
    {

        #region Properties
        private readonly string _line;
        private readonly string[] _cols;
        #endregion

        #region Enums

        public enum KvFelder
        {
            Satzbezeichner,
            Mandantennummer,
            Auftragsnummer,
            Blattnummer,
            Versionsnummer
        }
        #endregion

        #region Construction
        public DuSatz(string line, string[] cols)
        {
            _line = line;
            _cols = cols;
        }
        public string GetSringValue(D3Satz.KvFelder pos)
        {
            if (_cols.Length > (int)pos)
                return _cols[(int)pos];
            BDEMessage.ShowError($"Der Datensatz '{_line}' hat zu wenig Felder");
            return null;
        }

        #endregion
    }

    /// <summary>
    /// Child record held in DdSatz.DV.
    /// </summary>
    public class DvSatz
    {

        #region Properties
        private readonly string _line;
        private readonly string[] _cols;
        #endregion

        #region Enums

        public enum KvFelder
        {
            Satzbezeichner,
            Mandantennummer,
            Auftragsnummer,
            Blattnummer,
            Versionsnummer
        }
        #endregion

        #region Construction
        public DvSatz(string line, string[] cols)
        {
            _line = line;
            _cols = cols;
        }
        public string GetSringValue(D3Satz.KvFelder pos)
        {
            if (_cols.Length > (int)pos)
                return _cols[(int)pos];
            BDEMessage.ShowError($"Der Datensatz '{_line}' hat zu wenig Felder");
            return null;
        }

        #endregion
    }

    /// <summary>
    /// Child record held in DdSatz.DZ.
    /// </summary>
    public class DzSatz
    {

        #region Properties
        private readonly string _line;
        private readonly string[] _cols;
        #endregion

        #region Enums

        public enum KvFelder
        {
            Satzbezeichner,
            Mandantennummer,
            Auftragsnummer,
            Blattnummer,
            Versionsnummer
        }
        #endregion

        #region Construction
        public DzSatz(string line, string[] cols)
        {
            _line = line;
            _cols = cols;
        }
        public string GetSringValue(D3Satz.KvFelder pos)
        {
            if (_cols.Length > (int)pos)
                return _cols[(int)pos];
            BDEMessage.ShowError($"Der Datensatz '{_line}' hat zu wenig Felder");
            return null;
        }

        #endregion
    }

    /// <summary>
    /// Child record held in DdSatz.DF.
    /// </summary>
    public class DfSatz
    {

        #region Properties
        private readonly string _line;
        private readonly string[] _cols;
        #endregion

        #region Enums

        public enum KvFelder
        {
            Satzbezeichner,
            Mandantennummer,
            Auftragsnummer,
            Blattnummer,
            Versionsnummer
        }
        #endregion

        #region Construction
        public DfSatz(string line, string[] cols)
        {
            _line = line;
            _cols = cols;
        }
        public string GetSringValue(D3Satz.KvFelder pos)
        {
            if (_cols.Length > (int)pos)
                return _cols[(int)pos];
            BDEMessage.ShowError($"Der Datensatz '{_line}' hat zu wenig Felder");
            return null;
        }

        #endregion
    }

    /// <summary>
    /// Child record held in DdSatz.DT. It follows the same five-column key layout as the others.
    /// </summary>
    public class DtSatz
    {

        #region Properties
        private readonly string _line;
        private readonly string[] _cols;
        #endregion

        #region Enums

        public enum KvFelder
        {
            Satzbezeichner,
            Mandantennummer,
            Auftragsnummer,
            Blattnummer,
            Versionsnummer
        }
        #endregion

        #region Construction
        public DtSatz(string line, string[] cols)
        {
            _line = line;
            _cols = cols;
        }
        /// <summary>
        /// The message quotes the whole raw line, which lets the short record be found in the
        /// input.
        /// </summary>
        public string GetSringValue(D3Satz.KvFelder pos)
        {
            if (_cols.Length > (int)pos)
                return _cols[(int)pos];
            BDEMessage.ShowError($"Der Datensatz '{_line}' hat zu wenig Felder");
            return null;
        }

        #endregion
    }

}
