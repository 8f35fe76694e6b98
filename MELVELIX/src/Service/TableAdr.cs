/*
 * Caches address data from the database in static fields and keeps per-category address lists
 * sorted for display. Load fills the copies of the main category ids, the active-personnel view,
 * all addresses with an id dictionary, and the address-category links, either on a
 * BackgroundWorker through LoadAdressen or synchronously through ReloadAdressen. The Kunden,
 * Personal, Lieferanten and Sponsoren lists are built from the links and the dictionary the first
 * time they are read, so Load must have finished before that. A perreg change event keeps the
 * active-personnel list current.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using BDEModel;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;

#endregion

namespace MELVELIX.Service {
    internal static class TableAdr {
        #region Constructor

        /// <summary>
        /// Subscribing here means ChangePerreg receives events from the first time any member of
        /// this class is used.
        /// </summary>
        static TableAdr() { UpdateEvents.ChangePerregEvent += ChangePerreg; }

        #endregion
        #region Variables

        /// <summary>
        /// The list and the dictionary hold the same addresses, and InsertNewAdr and DeleteAdr
        /// change both together so that lookups by id match the list.
        /// </summary>
        private static List<adr> _alleAdressen;
        private static Dictionary<int, adr> _alleAdressenDic;

        /// <summary>
        /// Links between an address id and a category id; one address can have links to several
        /// categories.
        /// </summary>
        private static List<adr_kat> _alleAdrKat;

        /// <summary>
        /// Keyed by GetSortAdrName, so values come out ordered by firm, surname, first name and id;
        /// each stays null until it is first read.
        /// </summary>
        private static SortedList<string, adr> _personalAdressen;
        private static SortedList<string, adr> _kundenAdressen;
        private static SortedList<string, adr> _lieferantenAdressen;
        private static SortedList<string, adr> _sponsorenAdressen;

        /// <summary>
        /// Copies of the TableKat ids taken in Load; each is 0 until Load has run.
        /// </summary>
        private static int _kundeId;
        private static int _personalId;
        private static int _lieferantId;
        private static int _internetId;
        private static int _sponsorId;
        private static List<v_personalAktiv> _aktivePersonalAdressen;

        #endregion

        #region Methods

        /// <summary>
        /// Returns at once; a failure is reported through BDEMessage in the completion handler.
        /// </summary>
        public  static void LoadAdressen() {
            System.ComponentModel.BackgroundWorker bg = new System.ComponentModel.BackgroundWorker();
            bg.DoWork += Load;
            bg.RunWorkerCompleted += (s, e) => {
                if (e.Error != null) BDEMessage.ShowError("Die Adressen konnten nicht geladen werden", e.Error);
            };
            bg.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the caller's thread, then rebuilds only the Kunden list, and only if it already
        /// exists; the other category lists keep their contents.
        /// </summary>
        public static void ReloadAdressen() {
            Load(null, null);
            ReloadKundenAdressen();
        }

        /// <summary>
        /// Only reading the reference happens under adr_lock; callers get the shared list itself.
        /// </summary>
        public static List<adr> AlleAdressen { get { lock (TableLock.adr_lock) { return _alleAdressen; } } set { _alleAdressen = value; } }

        public static Dictionary<int, adr> AlleAdressenDic { get { lock (TableLock.adr_lock) { return _alleAdressenDic; } } set { _alleAdressenDic = value; } }

        public static List<adr_kat> AlleAdrKat { get { lock (TableLock.adr_lock) { return _alleAdrKat; } } set { _alleAdrKat = value; } }

        public static int KundenId { get { lock (TableLock.adr_lock) { return _kundeId; } } }
        public static int InternetId { get { lock (TableLock.adr_lock) { return _internetId; } } }
        public static int PersonalId { get { lock (TableLock.adr_lock) { return _personalId; } } }
        public static int LieferantId { get { lock (TableLock.adr_lock) { return _lieferantId; } } }
        public static int SponsorId { get { lock (TableLock.adr_lock) { return _sponsorId; } } }

        /// <summary>
        /// Works for any category: it walks the links for katid and looks each address id up in the
        /// dictionary, skipping links whose address is absent, for example one removed by the
        /// customer filter in Load.
        /// </summary>
        public static List<adr> GetKatAdressen(int katid) {
            List<adr> adrList = new List<adr>();
            foreach (adr_kat katadr in AlleAdrKat.Where(o => o.kat_id == katid)) {
                if (AlleAdressenDic.TryGetValue(katadr.adr_id, out adr a)) {
                    adrList.Add(a);
                }
            }
            return adrList;
        }

        #region Overview Lists

        public static IList<adr> PersonalAdressen {
            get {
                // The field must be assigned before the reload, because ReloadPersonalAdressen
                // returns at once while the field is null.
                if (_personalAdressen == null) {
                    _personalAdressen = new SortedList<string, adr>();
                    ReloadPersonalAdressen();
                }
                // Values is a live view of the sorted list, so later reloads and inserts show up
                // in what callers already hold.
                return _personalAdressen.Values;
            }
        }

        public static List<v_personalAktiv> AktivePersonalAdressen{get{lock (TableLock.adr_lock) { return _aktivePersonalAdressen; }}}

        
        /// <summary>
        /// Lets callers check for the Kunden list without creating it, which reading KundenAdressen
        /// would do.
        /// </summary>
        public static bool KundenAdressenLoaded { get { return _kundenAdressen != null; } }

        public static IList<adr> KundenAdressen {
            get {
                if (_kundenAdressen == null) {
                    _kundenAdressen = new SortedList<string, adr>();
                    ReloadKundenAdressen();
                }
                return _kundenAdressen.Values;
            }
        }

        public static IList<adr> LieferantenAdressen
        {
            get
            {
                if (_lieferantenAdressen == null)
                {
                    _lieferantenAdressen = new SortedList<string, adr>();
                    ReloadLieferantenAdressen();
                }
                return _lieferantenAdressen.Values;
            }
        }

        public static IList<adr> SponsorenAdressen {
                    get {
                        if (_sponsorenAdressen == null) {
                            _sponsorenAdressen = new SortedList<string, adr>();
                            ReloadSponsorenAdressen();
                        }
                        return _sponsorenAdressen.Values;
                    }
                }
        #endregion

        #region TableAdrTyp

        private static List<adrtyp> _adrTypen;
        private static int? _versandTypId;
        private static int? _rechnungTypId;
        private static int? _bauleitungTypId;

        /// <summary>
        /// All three ids load together on the first read of any of them; a type with no matching
        /// adrtyp_sys stays null.
        /// </summary>
        public static int? VersandTypId { get {
            if (_adrTypen == null) LoadAdrTypen();
            return _versandTypId;
        } }
        public static int? RechnungTypId { get {
            if (_adrTypen == null) LoadAdrTypen();
            return _rechnungTypId;
        } }
        public static int? BauleitungTypId { get {
            if (_adrTypen == null) LoadAdrTypen();
            return _bauleitungTypId;
        } }
        #endregion
        #endregion

        #region Global Functions
        /// <summary>
        /// Fügt neue Adresse zur Liste hinzu
        /// </summary>
        public static void InsertNewAdr(adr newAdr) {
            // Dictionary.Add throws on an adr_id that is already present, and by then the list has
            // already been changed.
            AlleAdressen.Add(newAdr);
            AlleAdressenDic.Add(newAdr.adr_id, newAdr);
        }

        /// <summary>
        /// Enfernt die Adresse aus den Listen
        /// </summary>
        public static void DeleteAdr(adr delAdr) {
            AlleAdressen.Remove(delAdr);
            AlleAdressenDic.Remove(delAdr.adr_id);
        }

        /// <summary>
        /// Lädt die Tabellen adr_kat neu.
        /// </summary>
        public static void ReloadAdrKat() {
            AlleAdrKat = DBService.BDE_OhneLock.adr_kat.Select(o => o).ToList();
        }

        public static void ReloadAdressen(string katSys) {
            if (katSys == TableKat.PersonalKatName) {
                ReloadPersonalAdressen();
            } else if (katSys == TableKat.KundeKatName) {
                ReloadKundenAdressen();
            } else {
                ReloadLieferantenAdressen();
            }
        }

        /// <summary>
        /// Items with a Parent are subcategories and may always be removed. A main category may be
        /// removed only while the address still sits in another of Kunde, Personal or Lieferant,
        /// and reading those lists creates them. Any other case, the Sponsor category included,
        /// ends in the message and false.
        /// </summary>
        public static bool RemoveHauptKategorie(adr removeAdr, OutlookBarItem selectedEinteilung) {
            if (selectedEinteilung.Parent != null) return true;
            if (selectedEinteilung.Id == TableAdr.KundenId && (PersonalAdressen.Contains(removeAdr) || LieferantenAdressen.Contains(removeAdr))) {
                if (_kundenAdressen!=null)_kundenAdressen.Remove(GetSortAdrName(removeAdr));
                return true;
            }
            if (selectedEinteilung.Id == TableAdr.PersonalId && (KundenAdressen.Contains(removeAdr) || LieferantenAdressen.Contains(removeAdr))) {
                lock (TableLock.per_lock) {
                    // If deleting the per row fails, detaching it keeps the failed delete out of
                    // later SaveChanges calls, and returning false keeps the category.
                    per del = DBService.BDE.per.Where(o => o.adr_id == removeAdr.adr_id).FirstOrDefault();
                    if (del != null) {
                        try {
                            DBService.BDE.DeleteObject(del);
                            DBService.BDE.SaveChanges();
                        } catch (Exception) {
                            BDEMessage.ShowInfo("Die Adresse konnte nicht aus der Kategorie Personal ausgetragen werden, da bereits Personaldaten angelegt wurden!");
                            DBService.BDE.Detach(del);
                            return false;
                        }
                    }
                }
                if (_personalAdressen!=null)_personalAdressen.Remove(GetSortAdrName(removeAdr));
                return true;
            }
            if (selectedEinteilung.Id == TableAdr.LieferantId && (KundenAdressen.Contains(removeAdr) || PersonalAdressen.Contains(removeAdr))) {
                if (_lieferantenAdressen!=null)_lieferantenAdressen.Remove(GetSortAdrName(removeAdr));
                return true;
            }
            BDEMessage.ShowInfo("Die Adresse '" + removeAdr.adr_vorname + " " + removeAdr.adr_nachname + "' konnte nicht aus der Hautkategorie gelöscht werden, da mindestens eine Hauptkategorie existieren muss!");
            return false;
        }

        /// <summary>
        /// Reading KundenAdressen and the other properties in the condition creates the backing
        /// list, so the Add on the field that follows never meets null. The Contains check avoids a
        /// duplicate key, and an id that matches none of the three does nothing.
        /// </summary>
        public static void InsertHauptKategorie(adr adr, int id) {
            if (id == KundenId && !KundenAdressen.Contains(adr)) {
                _kundenAdressen.Add(GetSortAdrName(adr), adr);
            } else if (id == PersonalId && !PersonalAdressen.Contains(adr)) {
                _personalAdressen.Add(GetSortAdrName(adr), adr);
            } else if (id == LieferantId && !LieferantenAdressen.Contains(adr)) {
                _lieferantenAdressen.Add(GetSortAdrName(adr), adr);
            }
        }
        #endregion

        #region Helper
        /// <summary>
        /// Eindeutiger Name zum Sortieren der Adressen
        /// </summary>
        public static string GetSortAdrName(adr a) {
            // With firma "Firma", nachname "Nach", vorname "Vor" and id 7 the key is
            // "FirmaNachVor7". The id keeps equal names apart, and because the key is recomputed
            // each time, removing by key only finds an entry whose name fields have not changed.
            return a.adr_firma + a.adr_nachname + a.adr_vorname + a.adr_id;
        }

        private static void LoadAdrTypen()
        {
            // If several rows share an adrtyp_sys, the last one read wins.
            _adrTypen = DBService.BDE.adrtyp.ToList();
            foreach (adrtyp at in _adrTypen)
            {
                switch (at.adrtyp_sys)
                {
                    case "versand":
                        _versandTypId = at.adrtyp_id;
                        break;
                    case "rechnung":
                        _rechnungTypId = at.adrtyp_id;
                        break;
                    case "bauleitung":
                        _bauleitungTypId = at.adrtyp_id;
                        break;
                }
            }
        }

        /// <summary>
        /// The lock taken by the AktivePersonalAdressen getter is re-entered on the same thread. On
        /// insert, the view is queried for p.per_id and the cached entry is added or removed to
        /// match; otherwise any cached entry for perId is removed.
        /// </summary>
        private static void ChangePerreg(perreg p,int perregid, int perId,bool insert) {
        lock (TableLock.adr_lock) {
            v_personalAktiv old = AktivePersonalAdressen.Where(o => o.per_id == perId).FirstOrDefault();
            if (insert && p!=null) {
                v_personalAktiv newEntry = DBService.BDE.v_personalAktiv.Where(o => o.per_id == p.per_id).FirstOrDefault();
                if (newEntry != null && old == null) AktivePersonalAdressen.Add(newEntry);
                if (newEntry == null && old != null) AktivePersonalAdressen.Remove(old);
            }
            else {
                if (old != null) AktivePersonalAdressen.Remove(old);
            }
        }
        }

        private static void Load(object sender, System.ComponentModel.DoWorkEventArgs doWorkEventArgs) {
            // bde_lock is taken before adr_lock, and any other code that takes both needs the same
            // order.
            lock (TableLock.bde_lock) {
                lock (TableLock.adr_lock) {
                    _kundeId = TableKat.KundeId;
                    _personalId = TableKat.PersonalId;
                    _lieferantId = TableKat.LieferantId;
                    _internetId = TableKat.InternetId;
                    _sponsorId = TableKat.SponsorId;

                    RelaodAktivePersonalAdressen();
                    RelaodAdressenDic();
                    ReloadAdrKat();
                }
            }
        }

        private static void RelaodAktivePersonalAdressen()
        {
            _aktivePersonalAdressen = DBService.BDE_OhneLock.v_personalAktiv.Select(o => o).ToList();
        }

        private static void RelaodAdressenDic() {
            AlleAdressen = DBService.BDE_OhneLock.adr.Select(o => o).ToList();
            // Users who are not global admins get only addresses with their own kunde_id;
            // ToDictionary throws if two rows share an adr_id.
            if (!Utils.isGlobalAdmin) {
                AlleAdressen = DBService.BDE_OhneLock.adr.Where(o => o.kunde_id == Utils.KundeId).ToList();
            } else {
                AlleAdressen = DBService.BDE_OhneLock.adr.Select(o => o).ToList();
            }
            AlleAdressenDic = AlleAdressen.ToDictionary(o => o.adr_id);
        }

        /// <summary>
        /// SortedList.Add throws if two links give the same key, which happens when one address is
        /// linked to this category twice.
        /// </summary>
        private static void ReloadPersonalAdressen() {
            if (_personalAdressen == null) return;
            _personalAdressen.Clear();
            foreach (adr_kat katadr in AlleAdrKat.Where(o => o.kat_id == PersonalId)) {
                if (AlleAdressenDic.TryGetValue(katadr.adr_id, out adr adr)) {
                    _personalAdressen.Add(GetSortAdrName(adr), adr);
                }
            }
            // Appends a placeholder address under the key "", with only adr_activ and
            // adr_activatecodeauthenticate set; the Kunden list gets the same entry, and the
            // Lieferanten and Sponsoren lists get none.
            _personalAdressen.Add("", new adr() { adr_activ = true, adr_activatecodeauthenticate=false });
        }

        private static void ReloadKundenAdressen() {
            if (_kundenAdressen == null) return;
            _kundenAdressen.Clear();
            foreach (adr_kat katadr in AlleAdrKat.Where(o => o.kat_id == KundenId)) {
                if (AlleAdressenDic.TryGetValue(katadr.adr_id, out adr adr)) {
                    _kundenAdressen.Add(GetSortAdrName(adr), adr);
                }
            }
            _kundenAdressen.Add("", new adr() { adr_activ = true, adr_activatecodeauthenticate = false });
        }

        private static void ReloadLieferantenAdressen() {
            if (_lieferantenAdressen == null) return;
            _lieferantenAdressen.Clear();
            foreach (adr_kat katadr in AlleAdrKat.Where(o => o.kat_id == LieferantId)) {
                if (AlleAdressenDic.TryGetValue(katadr.adr_id, out adr adr)) {
                    _lieferantenAdressen.Add(GetSortAdrName(adr), adr);
                }
            }
        }

        private static void ReloadSponsorenAdressen() {
            if (_sponsorenAdressen == null) return;
            _sponsorenAdressen.Clear();
            foreach (adr_kat katadr in AlleAdrKat.Where(o => o.kat_id == SponsorId)) {
                if (AlleAdressenDic.TryGetValue(katadr.adr_id, out adr adr)) {
                    _sponsorenAdressen.Add(GetSortAdrName(adr), adr);
                }
            }
        }

        #endregion
    }
}
