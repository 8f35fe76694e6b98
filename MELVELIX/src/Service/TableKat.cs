/*
 * Loads every category once, in its static constructor, into a list and a dictionary keyed by
 * kat_sys, and resolves the ids of frequently used categories. GetKat gives a new empty kat
 * instead of null when a name is unknown. AddNewKat and RemoveKat keep the cache in step with
 * later changes.
 */
#region

using System.Collections.Generic;
using System.Linq;
using BDEModel;

#endregion

namespace MELVELIX.Service {
    public static class TableKat {
        #region Varibalen

        private static readonly Dictionary<string, kat> _dictionary;
        private static readonly List<kat> _kat;

        /// <summary>
        /// Static field initializers run before the static constructor body, so these names are set
        /// when it looks them up.
        /// </summary>
        public static string KundeKatName = "Kunde";
        public static string PersonalKatName = "Personal";
        public static string LieferantKatName = "Lieferant";
        public static string InternetKatName = "Internet";
        public static string SponsorKatName = "Sponsor";
        public static string ProjektleiterKatName = "projleiter";
        public static string VersenderKatName = "Versender";
        public static string ImporteurKatName = "Importeur";
        public static string EmpfängerKatName = "Empfänger";
        public static string SpediteurKatName = "Spediteur";

        #endregion

        #region Konstruktor

        /// <summary>
        /// The database is read on first use of this class. Categories come sorted by kat_name;
        /// when several share a kat_sys, the dictionary keeps the first and the list keeps them
        /// all.
        /// </summary>
        static TableKat() {
            _dictionary = new Dictionary<string, kat>();
            _kat = new List<kat>();

            foreach (kat k in DBService.BDE_OhneLock.kat.OrderBy(o => o.kat_name)) {
                if (!_dictionary.ContainsKey(k.kat_sys)) _dictionary.Add(k.kat_sys, k);
                _kat.Add(k);
            }

            // Hole häufig verwendete Kategorien
            KundeId = GetKat(KundeKatName).kat_id;
            PersonalId = GetKat(PersonalKatName).kat_id;
            LieferantId = GetKat(LieferantKatName).kat_id;
            InternetId = GetKat(InternetKatName).kat_id;
            SponsorId = GetKat(SponsorKatName).kat_id;
            ProjektleiterKatId = GetKat(ProjektleiterKatName).kat_id;
            VersenderId = GetKat(VersenderKatName).kat_id;
            ImporteurId = GetKat(ImporteurKatName).kat_id;
            EmpfängerId = GetKat(EmpfängerKatName).kat_id;
            SpediteurId = GetKat(SpediteurKatName).kat_id;
        }

        #endregion

        #region Properties

        public static int KundeId { get; set; }

        public static int PersonalId { get; set; }

        public static int LieferantId { get; set; }

        public static int InternetId { get; set; }
        public static int SponsorId { get; set; }
        public static int ProjektleiterKatId { get; set; }
        public static int EmpfängerId { get; set; }
        public static int ImporteurId { get; set; }
        public static int SpediteurId { get; set; }
        public static int VersenderId { get; set; }

        #endregion

        /// <returns>Neue Kategorie, wenn die Kategorie nicht gefunden wird.</returns>
        public static kat GetKat(string sys) {
            if (_dictionary.TryGetValue(sys, out kat k)) {
                return k;
            }
            // A missing category gives a fresh, unsaved kat, so an id resolved from it carries
            // that object's default kat_id.
            return new kat();
        }

        public static List<kat> Kat {
            get { return _kat; }
        }
        /// <summary>
        /// Like the constructor, an existing kat_sys keeps its earlier dictionary entry, while the
        /// list always gains the new kat.
        /// </summary>
        public static void AddNewKat(kat newKat) {
            if (!_dictionary.ContainsKey(newKat.kat_sys)) _dictionary.Add(newKat.kat_sys,newKat);
            _kat.Add(newKat);
        }

        /// <summary>
        /// Removes the dictionary entry for the kat_sys even when it belongs to another kat object
        /// with the same key.
        /// </summary>
        public static void RemoveKat(kat delKat) {
            if (_dictionary.ContainsKey(delKat.kat_sys)) _dictionary.Remove(delKat.kat_sys);
            _kat.Remove(delKat);
        }
    }
}
