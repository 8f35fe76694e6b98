/*
 * Wraps one record that has already been split into columns, keeping the raw line and the column
 * array, and reads fields by position, using KdFelder as a zero-based column index. Each getter
 * first checks the array length and returns null when the record is too short. The typed getters
 * also return null when the text does not parse. The record also carries lists for related DD, KS,
 * KC, KV and K1 records plus a single K0. These start empty, with K0 null, and are filled from
 * outside through the public setters.
 */
using System;
using System.Collections.Generic;

namespace MELVELIX.Prirero
{
    public class KdSatz
    {
        /// <summary>
        /// Each member's value is the column index it reads; the trailing comments mark the
        /// positions 10, 20 and so on up to 90, and 190.
        /// </summary>
        public enum KdFelder
        {
            Satzbezeichner,
            Mandantennummer,
            Auftragsnummer,
            Blattnummer,
            Versionsnummer,
            Sammelnummer,
            Sendedatum,
            Sendezeit,
            Dienststellencode,
            Dienststellenbezeichnung,
            Relationsnummer,         //10
            Referenznummer,
            Positionsnummer,
            ErfasstAm,
            Reserve15,
            MutiertAm,
            Reserve17,
            DatumKursumrechnung,
            DeklarationsnummerZoll,
            DeklarationsnummerSpediteur,
            Annahmedatum,            //20
            Annahmezeit,
            Recisionscode,
            Revisionstext,
            Freigabecode,
            Freigabetext,
            Selektionsergebnistext,
            TotalZusatzabgaben,
            TotalGebühren,
            TotalZollabgaben,
            TotalMwStAbgaben,        //30
            Reserve32,
            VersandvorgangTypCode,
            VersandvorgangTypeText,
            AbfertigungsortCode,
            AbfertigungscodeText,
            AnmeldungszeitpunktCode,
            AnmeldungszeitpunktText,
            AnmeldungstypCode,
            AnmeldungstypText,
            BegründungCode,          //40
            BegründungText,
            Sprachencode,
            SprachencodeText,
            ErzeugungslandCode,
            ErzeugungslandText,
            VerkehrszweigCode,
            /// <summary>
            /// This explicit value skips indices 47 to 49, so VerkehrszweigCode is 46 and the
            /// members below count on from 50; inserting a member above this line shifts only the
            /// members before it.
            /// </summary>
            BeförderungsmittelKennz = 50,  //50
            BeförderungsmittelLandCd,
            BeförderungsmittelLandTxt,
            IncotermsCode,
            IncotermsText,
            ZahlungsstundungCode,
            ZahlungsstundungText,
            KontoZoll,
            KontoMWST,
            MWSTNummer,
            VersenderKundennummer,   //60
            VersenderName,
            VersenderBezeichnung1,
            Reserve64,
            VersenderStrasse,
            VersenderLand,
            VersenderPLZ,
            VersenderOrt,
            VersenderTIN,
            ImporteurKundennummer,
            ImporteurName,            //70
            ImporteurBezeichnung1,
            Reserve73,
            ImporteurStrasse,
            ImporteurLand,
            ImporteurPLZ,
            ImporteurOrt,
            EmpfängerKundennummer,
            EmpfängerName,
            EmpfängerBezeichnung1,
            Reserve81,                //80
            EmpfängerStrasse,
            EmpfängerLand,
            EmpfängerPLZ,
            EmpfängerOrt,
            EmpfängerTIN,
            SpediteurKundennummer,
            SpediteurName,
            Reserve89,
            Reserve90,
            SpediteurStrasse,         //90
            SpediteurLand,
            SpediteurPLZ,
            SpediteurOrt,
            Deklarantennummer,
            Deklarantenname,
            ZollZahler,
            MwStZahler,
            /// <summary>
            /// MwStZahler falls at 97, so columns 98 to 105 have no name here; the next explicit
            /// values likewise skip 107 to 185 and 188 to 189, giving TotalMwStAbgabenEvv 187 and
            /// TotalGebührenEvv 191.
            /// </summary>
            Korrekturcode = 106,
            TotalZollabgabenEvv = 186,
            TotalMwStAbgabenEvv,
            TotalZusatzabgabenEvv = 190,          //190
            TotalGebührenEvv,
        }

        /// <summary>
        /// Raw line as passed to the constructor; all getters read only _kdList.
        /// </summary>
        readonly string _kdStr;
        readonly string[] _kdList;

        public List<DdSatz> DD { get; set; }
        public List<KsSatz> KS { get; set; }
        public List<KcSatz> KC { get; set; }
        public List<KvSatz> KV { get; set; }
        public K0Satz K0 { get; set; }
        public List<K1Satz> K1 { get; set; }

        /// <summary>
        /// cols is stored as given, so the indices in KdFelder must match how the caller split
        /// line; a null cols makes every getter throw.
        /// </summary>
        public KdSatz(string line, string[] cols)
        {
            _kdStr = line;
            _kdList = cols;

            DD = new List<DdSatz>();
            KS = new List<KsSatz>();
            KC = new List<KcSatz>();
            KV = new List<KvSatz>();
            K0 = null;
            K1 = new List<K1Satz>();
        }

        /// <summary>
        /// Returns the raw column text, which may be empty, or null when there is no such index; a
        /// 40-column record asked for Relationsnummer (10) returns its text, but asked for
        /// BeförderungsmittelKennz (50) returns null.
        /// </summary>
        public string GetSringValue(KdFelder pos)
        {
            if (_kdList.Length > (int)pos) 
                return _kdList[(int)pos];
            else return null;
        }

        public DateTime? GetDateValue(KdFelder pos) {
            if(_kdList.Length > (int)pos) {
                DateTime rst;
                // TryParse without a format provider uses the current culture, so date text is
                // read according to the machine's settings; empty or malformed text yields null,
                // the same as a missing column.
                if (DateTime.TryParse(_kdList[(int)pos], out rst))
                    return rst;
            }
            return null;
        }

        public int? GetIntValue(KdFelder pos) {
            if (_kdList.Length > (int)pos) {
                int rst;
                // Accepts an optional sign and surrounding whitespace; a decimal point, empty text
                // or a value outside the Int32 range gives null instead of an exception.
                if (int.TryParse(_kdList[(int)pos], out rst))
                    return rst;
            }
            return null;
        }

        public decimal? GetDecimalValue(KdFelder pos) {
            if (_kdList.Length > (int)pos) {
                decimal rst;
                // The current culture decides which characters count as decimal and group
                // separators; empty or unparseable text gives null.
                if (decimal.TryParse(_kdList[(int)pos], out rst))
                    return rst;
            }
            return null;
        }
    }

}
