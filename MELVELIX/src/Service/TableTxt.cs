/*
 * Holds the whole txt lookup table from the database in a static in-memory list and answers every
 * query in this class from that list. Rows are found by id, by (txt_art, txt_sys), by (txt_art,
 * txt_name) or by (txt_art, txt_sys, txt_kurzbez). Many members read the txt_name of a "config"
 * row and turn it into a flag, number, path or account string. Most ids are cached in static
 * fields on first use. A lookup that finds nothing returns a blank txt with an empty txt_name
 * instead of null, so the chained .txt_name and .txt_id reads do not throw. The first read of Txt
 * loads the table once, and nothing in this class reloads it.
 */
using BDEModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;

namespace MELVELIX.Service {
    public static class TableTxt {

        /// <summary>
        /// Backing list for Txt. It stays null until first read and is never cleared here, so rows
        /// added or changed in the database afterwards are not seen by any lookup in this class.
        /// </summary>
        private static List<txt> _txt;
        /// <summary>
        /// Runs the query against DBService.BDE on first access and materialises it with ToList.
        /// Every later call returns the same list instance, and all the linear Where scans below
        /// run over it.
        /// </summary>
        public static List<txt> Txt {
            get {
                if (_txt == null)
                {
                    _txt = DBService.BDE.txt.ToList();
                }
                return _txt;
            }
        }

        /// <summary>
        /// Index over the same rows as Txt, keyed by txt_id, built once on first access.
        /// ToDictionary throws if two rows share a txt_id.
        /// </summary>
        private static Dictionary<int, txt> _txtDictionary;
        /// <summary>
        /// Only GetTxt(int?) uses this. The other lookups scan Txt linearly.
        /// </summary>
        public static Dictionary<int, txt> TxtDictionary {
            get {
                if (_txtDictionary == null) {
                    _txtDictionary = Txt.ToDictionary(o => o.txt_id);
                }
                return _txtDictionary;
            }
        }

        /// <summary>
        /// The show_* flags are true only when the row's text, lowercased, equals "ja". "Ja" and
        /// "JA" count as true. A missing row gives the blank fallback with an empty name, so the
        /// feature is hidden. A found row must have a non-null txt_name for ToLower to run.
        /// </summary>
        public static bool IsArtikelVisible {
            get {
                return GetTxt("config", "show_artikel").txt_name.ToLower() == "ja";

            }
        }

        public static bool IsMittagessenVisible {
            get {
                return GetTxt("config", "show_mittagessen").txt_name.ToLower() == "ja";

            }
        }

        public static bool IsKmPVisible {
            get {
                return GetTxt("config", "show_kmp").txt_name.ToLower() == "ja";

            }
        }

        public static bool IsKmGVisible {
            get {
                return GetTxt("config", "show_kmg").txt_name.ToLower() == "ja";

            }
        }

        public static bool IsMobilieVisible {
            get {
                return GetTxt("config", "show_mobilie").txt_name.ToLower() == "ja";

            }
        }

        /// <summary>
        /// This flag is the inverse of the show_* flags: it is true unless the text is "nein". A
        /// missing CreateArtikel row yields "" and therefore true, and any value other than "nein"
        /// (for example "ja" or "x") also yields true.
        /// </summary>
        public static bool ArtikelErzeugen {
            get {
                return GetTxt("config", "CreateArtikel").txt_name.ToLower() != "nein";

            }
        }


        /// <summary>
        /// These are txt_sys values used with ArtikelSys ("art") as txt_art in GetBereichId and the
        /// related methods further down. ArtikelSys serves as both art and sys in GetArtId.
        /// </summary>
        public const string BereichSys = "bereich";
        public const string AbschnittSys = "abschnitt";
        public const string DefaultAbschnittSys = "defaultabschnitt";
        public const string ArbeitsartSys = "arbeitsart";
        public const string MobilieSys = "mobilie";
        public const string KategorieSys = "kat";
        public const string ArtikelSys = "art";


        /// <summary>
        /// Uses 0 as the not-yet-loaded marker. When the "buchungstatus"/"normal" row is missing,
        /// the blank fallback supplies its id, which is expected to be 0 and is then not
        /// remembered, so the list is scanned again on every read. CriticalId and WarnungId follow
        /// the same pattern.
        /// </summary>
        private static int _normalId;
        public static int NormalId {
            get {
                if (_normalId == 0)
                    _normalId = GetTxt("buchungstatus", "normal").txt_id;
                return _normalId;
            }
        }

        private static int _criticalId;
        public static int CriticalId {
            get {
                if (_criticalId == 0)
                    _criticalId = GetTxt("buchungstatus", "kritisch").txt_id;
                return _criticalId;
            }
        }

        private static int _warnungId;
        public static int WarnungId {
            get {
                if (_warnungId == 0)
                    _warnungId = GetTxt("buchungstatus", "warnung").txt_id;
                return _warnungId;
            }
        }


        /// <summary>
        /// These are txt_art keys passed to GetArtAuswahl to fetch whole groups of rows.
        /// NewTicketStatus is not referenced in this class.
        /// </summary>
        public const string ArbeitsartDispoArt = "arbeitsart_dispo";
        public const string EinheitArt = "einheit";
        public const string WährungArt = "währung";
        public const string ProduktivArt = "produktiv";
        public const string NewTicketStatus = "ticketNew";
        public const string ArbeitstypArt = "arbeitstyp";


        #region Projektstatus
        /// <summary>
        /// The three project-status methods are not cached. Each call scans Txt, and a missing row
        /// makes GetValueOrDefault return 0.
        /// </summary>
        public const string ProjektStatusArt = "projstatus";
        public const string ProjektStatusAktiv = "aktiv";
        public const string ProjektStatusPassiv = "passiv";

        /// <summary>
        /// Projektstatus aktiv
        /// </summary>
        public static int GetProjektStatusAktivId() {
            // Passes the literal "aktiv", which equals ProjektStatusAktiv.
            return GetIdFromTxt(ProjektStatusArt, "aktiv").GetValueOrDefault();
        }

        /// <summary>
        /// Projektstatus passiv
        /// </summary>
        public static int GetProjektStatusPassivId() {
            return GetIdFromTxt(ProjektStatusArt, ProjektStatusPassiv).GetValueOrDefault();
        }

        #endregion Projektstatus

        #region Offertestatus

        /// <summary>
        /// Offer status rows share txt_sys "aktiv" with the project and order statuses. They are
        /// kept apart only by txt_art, so the art must always be passed with the sys.
        /// </summary>
        public const string OfferteStatusArt = "offertstatus";
        public const string OfferteStatusAktiv = "aktiv";
        public const string OfferteStatusAbsage = "absage";
        public const string OfferteStatusAuftrag = "auftrag";

        /// <summary>
        /// Offertestatus aktiv
        /// </summary>
        public static int GetOfferteStatusAktivId() {
            // Uncached. The result is 0 if no "offertstatus"/"aktiv" row exists.
            return GetIdFromTxt(OfferteStatusArt, "aktiv").GetValueOrDefault();
        }

        /// <summary>
        /// Offertestatus absage
        /// </summary>
        public static int GetOfferteStatusAbsageId() {
            return GetIdFromTxt(OfferteStatusArt, OfferteStatusAbsage).GetValueOrDefault();
        }

        /// <summary>
        /// Offertestatus auftrag
        /// </summary>
        public static int GetOfferteStatusAuftragId() {
            return GetIdFromTxt(OfferteStatusArt, OfferteStatusAuftrag).GetValueOrDefault();
        }
        #endregion Offertestatus


        #region Auftragstatus

        /// <summary>
        /// The five order-status sys values below are the set IsAuftrag tests against.
        /// </summary>
        public const string AuftragStatusArt = "auftragstatus";

        public const string AuftragStatusAktiv = "aktiv";
        public const string AuftragStatusKalkulation = "calc";
        public const string AuftragStatusAbrechnung = "bill";
        public const string AuftragStatusZahlungseingang = "pay";
        public const string AuftragStatusGeschlossen = "close";

        /// <summary>
        /// Auftragstatus aktiv
        /// </summary>
        public static int GetAuftragStatusAktivId() {
            // Uncached. Like the other order-status getters, it scans Txt on each call, so
            // IsAuftrag performs up to five scans.
            return GetIdFromTxt(AuftragStatusArt, "aktiv").GetValueOrDefault();
        }

        /// <summary>
        /// Auftragstatus kalkulation
        /// </summary>
        public static int GetAuftragStatusKalkulationId() {
            return GetIdFromTxt(AuftragStatusArt, AuftragStatusKalkulation).GetValueOrDefault();
        }

        /// <summary>
        /// Auftragstatus abrechnung
        /// </summary>
        public static int GetAuftragStatusAbrechnungId() {
            return GetIdFromTxt(AuftragStatusArt, AuftragStatusAbrechnung).GetValueOrDefault();
        }

        /// <summary>
        /// Auftragstatus zahlungseingang
        /// </summary>
        public static int GetAuftragStatusZahlungseingangId() {
            return GetIdFromTxt(AuftragStatusArt, AuftragStatusZahlungseingang).GetValueOrDefault();
        }

        /// <summary>
        /// Auftragstatus geschlossen
        /// </summary>
        public static int GetAuftragStatusGeschlossenId() {
            return GetIdFromTxt(AuftragStatusArt, AuftragStatusGeschlossen).GetValueOrDefault();
        }

        #endregion Auftragstatus


        #region Dokumentstatus

        /// <summary>
        /// The document-status ids are cached in the int fields below, unlike the project, offer
        /// and order statuses.
        /// </summary>
        public const string DokumentStatusArt = "dokstatus";
        public const string DokumentStatusAktiv = "aktiv";
        public const string DokumentStatusKontrolle = "kontrolle";
        public const string DokumentStatusVersand = "versand";
        public const string DokumentStatusRechnung = "rechnung";

        /// <summary>
        /// 0 marks the value as not yet loaded. A status that resolves to 0 because its row is
        /// missing is looked up again on every call.
        /// </summary>
        private static int _dokStatusKontrolleId;
        private static int _dokStatusAktivId;
        private static int _dokStatusRechnungId;
        private static int _dokStatusVersandId;

        /// <summary>
        /// Dokumentstatus aktiv
        /// </summary>
        public static int GetDokStatusAktivId() {
            // GetIdFromTxt returns null on a miss, and GetValueOrDefault turns that into 0, which
            // leaves the cache empty.
            if (_dokStatusAktivId == 0)
                _dokStatusAktivId = GetIdFromTxt(DokumentStatusArt, "aktiv").GetValueOrDefault();
            return _dokStatusAktivId;
        }

        /// <summary>
        /// Dokumentstatus kontrolle
        /// </summary>
        public static int GetDokStatusKontrolleId() {
            if (_dokStatusKontrolleId == 0)
                _dokStatusKontrolleId = GetIdFromTxt(DokumentStatusArt, DokumentStatusKontrolle).GetValueOrDefault();
            return _dokStatusKontrolleId;
        }

        /// <summary>
        /// Dokumentstatus rechnung
        /// </summary>
        public static int GetDokStatusRechnungId() {
            if (_dokStatusRechnungId == 0)
                _dokStatusRechnungId = GetIdFromTxt(DokumentStatusArt, DokumentStatusRechnung).GetValueOrDefault();
            return _dokStatusRechnungId;
        }

        /// <summary>
        /// Dokumentstatus versand
        /// </summary>
        public static int GetDokStatusVersandId() {
            if (_dokStatusVersandId == 0)
                _dokStatusVersandId = GetIdFromTxt(DokumentStatusArt, DokumentStatusVersand).GetValueOrDefault();
            return _dokStatusVersandId;
        }

        #endregion Dokumentstatus

        #region Abgabe
        /// <summary>
        /// These are txt_sys values under txt_art "rec_art". The Rec*Id properties below resolve
        /// them to ids.
        /// </summary>
        public const string RecKunde = "rec_kunde";
        public const string RecAbnehmer = "rec_abnehmer";
        public const string RecGebinde = "rec_gebinde";
        public const string RecBereitstellung = "rec_bereitstellung";
        public const string RecRohmaterial = "rec_rohmaterial";
        public const string RecArtikel = "rec_artikel";

        /// <summary>
        /// A nullable cache. After the first read HasValue is true even when the row was missing
        /// and txt_id came from the blank fallback, so a later-added row is not picked up. This
        /// differs from the 0-sentinel caches above.
        /// </summary>
        private static int? _recAbnehmerId;
        public static int RecAbnehmerId {
            get {
                if (!_recAbnehmerId.HasValue) {
                    // GetTxt never returns null, so this assignment always gives the field a
                    // value.
                    _recAbnehmerId = GetTxt("rec_art", RecAbnehmer).txt_id;
                }
                return _recAbnehmerId.GetValueOrDefault();
            }
        }

        private static int? _recKundeId;
        public static int RecKundeId {
            get {
                if (!_recKundeId.HasValue) {
                    _recKundeId = GetTxt("rec_art", RecKunde).txt_id;
                }
                return _recKundeId.GetValueOrDefault();
            }
        }

        private static int? _recArtikelId;
        public static int RecArtikelId {
            get {
                if (!_recArtikelId.HasValue) {
                    _recArtikelId = GetTxt("rec_art", RecArtikel).txt_id;
                }
                return _recArtikelId.GetValueOrDefault();
            }
        }

        private static int? _recGebindeId;
        public static int RecGebindeId {
            get {
                if (!_recGebindeId.HasValue) {
                    _recGebindeId = GetTxt("rec_art", RecGebinde).txt_id;
                }
                return _recGebindeId.GetValueOrDefault();
            }
        }

        private static int? _recBereitstellungId;
        public static int RecBereitstellungId {
            get {
                if (!_recBereitstellungId.HasValue) {
                    _recBereitstellungId = GetTxt("rec_art", RecBereitstellung).txt_id;
                }
                return _recBereitstellungId.GetValueOrDefault();
            }
        }

        private static int? _recRohmaterialId;
        public static int RecRohmaterialId {
            get {
                if (!_recRohmaterialId.HasValue) {
                    _recRohmaterialId = GetTxt("rec_art", RecRohmaterial).txt_id;
                }
                return _recRohmaterialId.GetValueOrDefault();
            }
        }

        #endregion

        #region RechtsLageItem

        /// <summary>
        /// The *Item ids use literal sys strings built from the matching Rec constant plus "Item",
        /// for example "rec_abnehmer" becomes "rec_abnehmerItem". The same one-time nullable
        /// caching applies.
        /// </summary>
        private static int? _recAbnehmerItemId;
        public static int RecAbnehmerItemId {
            get {
                if (!_recAbnehmerItemId.HasValue) {
                    _recAbnehmerItemId = GetTxt("rec_art", "rec_abnehmerItem").txt_id;
                }
                return _recAbnehmerItemId.GetValueOrDefault();
            }
        }

        private static int? _recKundeItemId;
        public static int RecKundeItemId {
            get {
                if (!_recKundeItemId.HasValue) {
                    _recKundeItemId = GetTxt("rec_art", "rec_kundeItem").txt_id;
                }
                return _recKundeItemId.GetValueOrDefault();
            }
        }

        private static int? _recArtikelItemId;
        public static int RecArtikelItemId {
            get {
                if (!_recArtikelItemId.HasValue) {
                    _recArtikelItemId = GetTxt("rec_art", "rec_artikelItem").txt_id;
                }
                return _recArtikelItemId.GetValueOrDefault();
            }
        }

        private static int? _recGebindeItemId;
        public static int RecGebindeItemId {
            get {
                if (!_recGebindeItemId.HasValue) {
                    _recGebindeItemId = GetTxt("rec_art", "rec_gebindeItem").txt_id;
                }
                return _recGebindeItemId.GetValueOrDefault();
            }
        }

        private static int? _recBereitstellungItemId;
        public static int RecBereitstellungItemId {
            get {
                if (!_recBereitstellungItemId.HasValue) {
                    _recBereitstellungItemId = GetTxt("rec_art", "rec_bereitstellungItem").txt_id;
                }
                return _recBereitstellungItemId.GetValueOrDefault();
            }
        }

        private static int? _recRohmaterialItemId;
        public static int RecRohmaterialItemId {
            get {
                if (!_recRohmaterialItemId.HasValue) {
                    _recRohmaterialItemId = GetTxt("rec_art", "rec_rohmaterialItem").txt_id;
                }
                return _recRohmaterialItemId.GetValueOrDefault();
            }
        }

        #endregion Rechtslage

        #region Rechtslage Abnehmer

        /// <summary>
        /// These rows are the buyer-related "rec_art" rows. Each id is resolved from Txt once and
        /// then kept for the life of the process.
        /// </summary>
        private static int? _recAbnehmerRohpreisId;
        public static int RecAbnehmerRohpreisId {
            get {
                if (!_recAbnehmerRohpreisId.HasValue) {
                    _recAbnehmerRohpreisId = GetTxt("rec_art", "rec_abnehmerRohpreis").txt_id;
                }
                return _recAbnehmerRohpreisId.GetValueOrDefault();
            }
        }

        private static int? _recAbnehmerArtikelId;
        public static int RecAbnehmerArtikelId {
            get {
                if (!_recAbnehmerArtikelId.HasValue) {
                    _recAbnehmerArtikelId = GetTxt("rec_art", "rec_abnehmerArtikel").txt_id;
                }
                return _recAbnehmerArtikelId.GetValueOrDefault();
            }
        }

        private static int? _recAbnehmerArtikelItemId;
        public static int RecAbnehmerArtikelItemId {
            get {
                if (!_recAbnehmerArtikelItemId.HasValue) {
                    _recAbnehmerArtikelItemId = GetTxt("rec_art", "rec_abnehmerArtikelItem").txt_id;
                }
                return _recAbnehmerArtikelItemId.GetValueOrDefault();
            }
        }

        private static int? _recAbnehmerArtikelItemKomponenteId;
        public static int RecAbnehmerArtikelItemKomponenteId {
            get {
                if (!_recAbnehmerArtikelItemKomponenteId.HasValue) {
                    _recAbnehmerArtikelItemKomponenteId = GetTxt("rec_art", "rec_abnehmerArtikelItemKomponente").txt_id;
                }
                return _recAbnehmerArtikelItemKomponenteId.GetValueOrDefault();
            }
        }

        private static int? _recAbnehmerTransportId;
        public static int RecAbnehmerTransportId {
            get {
                if (!_recAbnehmerTransportId.HasValue) {
                    _recAbnehmerTransportId = GetTxt("rec_art", "rec_abnehmerTransport").txt_id;
                }
                return _recAbnehmerTransportId.GetValueOrDefault();
            }
        }

        private static int? _recAbnehmerRohpreisItemId;
        public static int RecAbnehmerRohpreisItemId {
            get {
                if (!_recAbnehmerRohpreisItemId.HasValue) {
                    _recAbnehmerRohpreisItemId = GetTxt("rec_art", "rec_abnehmerRohpreisItem").txt_id;
                }
                return _recAbnehmerRohpreisItemId.GetValueOrDefault();
            }
        }

        private static int? _recAbnehmerTransportItemId;
        public static int RecAbnehmerTransportItemId {
            get {
                if (!_recAbnehmerTransportItemId.HasValue) {
                    _recAbnehmerTransportItemId = GetTxt("rec_art", "rec_abnehmerTransportItem").txt_id;
                }
                return _recAbnehmerTransportItemId.GetValueOrDefault();
            }
        }

        #endregion Rechtslage Abnehmer

        #region Rechtslage Kunde
        /// <summary>
        /// These are the customer-related "rec_art" rows, cached in the same way.
        /// </summary>
        private static int? _recKundeArtikelId;
        public static int RecKundeArtikelId {
            get {
                if (!_recKundeArtikelId.HasValue) {
                    _recKundeArtikelId = GetTxt("rec_art", "rec_kundeArtikel").txt_id;
                }
                return _recKundeArtikelId.GetValueOrDefault();
            }
        }

        private static int? _recKundeArtikelKomponenteId;
        public static int RecKundeArtikelKomponenteId {
            get {
                if (!_recKundeArtikelKomponenteId.HasValue) {
                    _recKundeArtikelKomponenteId = GetTxt("rec_art", "rec_kundeArtikelKomponente").txt_id;
                }
                return _recKundeArtikelKomponenteId.GetValueOrDefault();
            }
        }

        #endregion Rechtslage Kunde

        #region Rechtslage Rohmaterial
        private static int? _recRohmaterialEinteilungId;
        /// <summary>
        /// This property reads the row with sys "rec_rohmaterialEinteilung". The field name, not
        /// the property name, matches that sys.
        /// </summary>
        public static int RecRohmaterialKategorieId {
            get {
                if (!_recRohmaterialEinteilungId.HasValue) {
                    _recRohmaterialEinteilungId = GetTxt("rec_art", "rec_rohmaterialEinteilung").txt_id;
                }
                return _recRohmaterialEinteilungId.GetValueOrDefault();
            }
        }
        #endregion Rechtslage Rohmaterial

        #region Rechtslage Artikel
        private static int? _recArtikelKategorieId;
        /// <summary>
        /// This property reads the row with sys "rec_artikelEinteilung" and caches it like the Rec*
        /// ids above.
        /// </summary>
        public static int RecArtikelKategorieId {
            get {
                if (!_recArtikelKategorieId.HasValue) {
                    _recArtikelKategorieId = GetTxt("rec_art", "rec_artikelEinteilung").txt_id;
                }
                return _recArtikelKategorieId.GetValueOrDefault();
            }
        }
        #endregion Rechtslage Artikel
        /// <summary>
        /// Looks the id up in the dictionary. Both a null id and an id with no row return a new
        /// blank txt with txt_name "", never null. The ContainsKey check is what keeps the indexer
        /// from throwing KeyNotFoundException.
        /// </summary>
        public static txt GetTxt(int? id) {
            if (id != null && TxtDictionary.ContainsKey(id.Value)) {
                return TxtDictionary[id.Value];
            } else {
                return new txt { txt_name = "" };
            }
        }

        /// <summary>
        /// Units come from the "einheit" art, sorted as GetArtAuswahl sorts them.
        /// </summary>
        public static List<txt> GetEinheiten() {
            return GetArtAuswahl(EinheitArt);
        }


        public static List<txt> GetWährungen() {
            return GetArtAuswahl(WährungArt);
        }

        /// <summary>
        /// Scans the list instead of the dictionary and returns only the name, "" when no row has
        /// this id. The id itself is not checked against the "einheit" art.
        /// </summary>
        public static string GetEinheit(int id) {
            var retVal = Txt.Where(o => o.txt_id == id).FirstOrDefault();
            if (retVal != null) {
                return retVal.txt_name;
            } else {
                return "";
            }
        }
        /// <summary>
        /// Matching uses ordinal, case-sensitive string ==. When several rows share (art, sys),
        /// FirstOrDefault returns the first in list order. On a miss the blank fallback is
        /// returned, so callers cannot tell a miss from a real row with an empty name except by its
        /// id.
        /// </summary>
        public static txt GetTxt(string art, string sys) {
            var retVal = Txt.Where(o => o.txt_art == art && o.txt_sys == sys).FirstOrDefault();
            if (retVal != null) {
                return retVal;
            } else {
                return new txt { txt_name = "" };
            }
        }

        /// <summary>
        /// Matches on the display text txt_name instead of txt_sys. Otherwise it behaves like
        /// GetTxt(art, sys), including the blank fallback.
        /// </summary>
        public static txt GetTxtByName(string art, string name) {
            var retVal = Txt.Where(o => o.txt_art == art && o.txt_name == name).FirstOrDefault();
            if (retVal != null) {
                return retVal;
            } else {
                return new txt { txt_name = "" };
            }
        }

        /// <summary>
        /// Adds txt_kurzbez as a third key to separate rows that share art and sys.
        /// </summary>
        public static txt GetTxt(string art, string sys, string kurzbez) {
            var retVal = Txt.Where(o => o.txt_art == art && o.txt_sys == sys && o.txt_kurzbez == kurzbez).FirstOrDefault();
            if (retVal != null) {
                return retVal;
            } else {
                return new txt { txt_name = "" };
            }
        }

        /// <summary>
        /// Unlike GetTxt, this returns null on a miss. The lazy getters below depend on that so
        /// they can tell "not found" apart from a real id.
        /// </summary>
        public static int? GetIdFromTxt(string art, string sys) {
            var retVal = Txt.Where(o => o.txt_art == art && o.txt_sys == sys).FirstOrDefault();
            if (retVal != null) {
                return retVal.txt_id;
            }
            return null;
        }

        /// <summary>
        /// Because GetIdFromTxt yields null on a miss, the cache stays empty and the lookup is
        /// retried on each call while the method returns 0. Once a row is found, its id is kept.
        /// </summary>
        private static int? _bereichId;
        public static int GetBereichId() {
            // Reads the row with art "art" and sys "bereich". The following getters differ only in
            // the sys constant they use.
            if (!_bereichId.HasValue) {
                _bereichId = GetIdFromTxt(ArtikelSys, BereichSys);
            }
            return _bereichId.GetValueOrDefault();
        }

        private static int? _abschnittId;
        public static int GetAbschnittId() {
            if (!_abschnittId.HasValue) {
                _abschnittId = GetIdFromTxt(ArtikelSys, AbschnittSys);
            }
            return _abschnittId.GetValueOrDefault();
        }
        private static int? _defaultAbschnittId;
        public static int GetDefaultAbschnittId() {
            if (!_defaultAbschnittId.HasValue) {
                _defaultAbschnittId = GetIdFromTxt(ArtikelSys, DefaultAbschnittSys);
            }
            return _defaultAbschnittId.GetValueOrDefault();
        }

        private static int? _arbeitsartId;
        public static int GetArbeitsartId() {
            if (!_arbeitsartId.HasValue) {
                _arbeitsartId = GetIdFromTxt(ArtikelSys, ArbeitsartSys);
            }
            return _arbeitsartId.GetValueOrDefault();
        }

        private static int? _mobilieId;
        public static int GetMobilieId() {
            if (!_mobilieId.HasValue) {
                _mobilieId = GetIdFromTxt(ArtikelSys, MobilieSys);
            }
            return _mobilieId.GetValueOrDefault();
        }

        private static int? _katId;
        public static int GetKatId() {
            if (!_katId.HasValue) {
                _katId = GetIdFromTxt(ArtikelSys, KategorieSys);
            }
            // Returns the same result as GetValueOrDefault: 0 when no "art"/"kat" row exists.
            return _katId == null ? 0 : _katId.Value;
        }

        private static int? _artId;
        public static int GetArtId() {
            if (!_artId.HasValue) {
                // ArtikelSys is used as both txt_art and txt_sys here, so this resolves the row
                // art "art", sys "art".
                _artId = GetIdFromTxt(ArtikelSys, ArtikelSys);
            }
            return _artId == null ? 0 : _artId.Value;
        }

        /// <summary>
        /// Returns all rows of one txt_art, ordered first by txt_sort and then alphabetically by
        /// txt_name, as a new list.
        /// </summary>
        public static List<txt> GetArtAuswahl(string art) {
            // The special art "texttabelle" returns the cached Txt list itself, unsorted and
            // unfiltered. Adding to or removing from the result changes the list that every other
            // lookup uses.
            if (art == "texttabelle") return Txt;

            return Txt.Where(o => o.txt_art == art).OrderBy(o => o.txt_sort).ThenBy(o => o.txt_name).ToList();
        }

        public static List<txt> GetProduktivitäten() {
            return GetArtAuswahl(ProduktivArt);
        }

        public static List<txt> GetArbeitstypen() {
            return GetArtAuswahl(ArbeitstypArt);
        }

        public static List<txt> GetArbeitsartenDispo() {
            return GetArtAuswahl(ArbeitsartDispoArt);
        }

        /// <summary>
        /// Reads the id of the default "anzsperrtage" row. GetSperrtageBuchungen then reads the
        /// number of days from that row's name.
        /// </summary>
        public static int GetDefaultSperrtageBuchungenId() {
            return GetTxt("anzsperrtage", "default").txt_id;
        }

        /// <summary>
        /// Parses the txt_name of the row with this id as an integer. For example, a name of "5"
        /// gives 5. An unknown id gives "" and a name such as "fünf" fails to parse, and both
        /// return 0.
        /// </summary>
        public static int GetSperrtageBuchungen(int id) {
            int sperrtage;
            var sperrtageString = GetTxt(id).txt_name;
            if (int.TryParse(sperrtageString, out sperrtage))
                return sperrtage;
            else
                return 0;
        }

        /// <summary>
        /// Not cached. Each call re-reads and re-parses the config row, and any non-integer text
        /// gives 0.
        /// </summary>
        public static int GetConfigSperrtageProjekt() {
            int sperrtage;
            var sperrtageString = GetTxt("config", "SperrtageStundenprüfungProjekt").txt_name;
            if (int.TryParse(sperrtageString, out sperrtage))
                return sperrtage;
            else
                return 0;
        }

        /// <summary>
        /// A nullable cache. It is set to 0 before parsing, so an unparsable or missing value is
        /// cached as 0 and not retried.
        /// </summary>
        private static double? _gkz;
        public static double KreditorGKZ() {
            if (!_gkz.HasValue) {
                var sGKZ = GetTxt("config", "KreditorGKZ").txt_name;

                _gkz = 0;
                double gkz;
                // double.TryParse without a culture uses the current culture, so the accepted
                // decimal separator depends on the machine settings.
                if (double.TryParse(sGKZ, out gkz)) {
                    _gkz = gkz;
                }
            }
            return _gkz.Value;
        }

        /// <summary>
        /// GetTxt returns the blank fallback instead of null. A missing "doktypeProj" template row
        /// therefore returns the fallback's txt_id. The other *DokId getters work the same way with
        /// different sys values.
        /// </summary>
        public static int GetRechnungDokId() {
            var retVal = GetTxt("doktypeProj", "auftragtemplate");
            if (retVal != null) return retVal.txt_id;
            else return 0;
        }
        public static int GetOfferteDokId() {
            var retVal = GetTxt("doktypeProj", "offertetemplate");
            if (retVal != null) return retVal.txt_id;
            else return 0;
        }
        public static int GetAkontoDokId() {
            var retVal = GetTxt("doktypeProj", "akontotemplate");
            if (retVal != null) return retVal.txt_id;
            else return 0;
        }
        public static int GetMahnungDokId() {
            var retVal = GetTxt("doktypeProj", "mahnungtemplate");
            if (retVal != null) return retVal.txt_id;
            else return 0;
        }
        public static int GetAusmassDokId() {
            var retVal = GetTxt("doktypeProj", "ausmasstemplate");
            if (retVal != null) return retVal.txt_id;
            else return 0;
        }
        public static int GetKreditorenDokId() {
            var retVal = GetTxt("doktypeProj", "kreditor");
            if (retVal != null) return retVal.txt_id;
            else return 0;
        }
        public static int GetDeviDokId() {
            var retVal = GetTxt("doktypeProj", "devitemplate");
            if (retVal != null) return retVal.txt_id;
            else return 0;
        }

        public static int GetBestaetigungDokId() {
            var retVal = GetTxt("doktypeProj", "bestaetigungtemplate");
            if (retVal != null) return retVal.txt_id;
            else return 0;
        }

        public static int GetProjektreportDokId() {
            var retVal = GetTxt("doktypeProj", "projektreport");
            if (retVal != null) return retVal.txt_id;
            else return 0;
        }
        public static int GetRegieRapportDokId() {
            var retVal = GetTxt("doktypeProj", "regietemplate");
            if (retVal != null) return retVal.txt_id;
            else return 0;
        }

        /// <summary>
        /// Checks whether the row's txt_sys is exactly "per". For a null or unknown id the check
        /// runs against the blank fallback row.
        /// </summary>
        public static bool IsPerEinheit(int? id) {
            var retVal = GetTxt(id);
            return retVal.txt_sys == "per";
        }

        private static double? _lagerMarge;
        public static double GetLagermaterialMarge() {
            if (!_lagerMarge.HasValue) {
                // The cache is seeded with 0 before parsing, so a missing or unparsable
                // "lagermaterialMarge" value is remembered as 0.
                _lagerMarge = 0;
                var sMarge = GetTxt("config", "lagermaterialMarge").txt_name;

                double marge;
                if (double.TryParse(sMarge, out marge)) {
                    _lagerMarge = marge;
                }
            }
            return _lagerMarge.Value;
        }

        private static double? _stdFerientag;
        public static double GetStdProFerientag() {
            if (!_stdFerientag.HasValue) {
                // This is the same seed-then-parse caching, so a bad "StdFerientag" value returns
                // 0 for the life of the process.
                _stdFerientag = 0;
                var sStd = GetTxt("config", "StdFerientag").txt_name;

                double std;
                if (double.TryParse(sStd, out std)) {
                    _stdFerientag = std;
                }
            }
            return _stdFerientag.Value;
        }

        public static bool IsSharePoint() {
            // True for every value except exactly "Datenbank", case-sensitive. A missing row gives
            // "" and therefore true.
            return GetTxt("config", "dokverwaltung").txt_name != "Datenbank";
        }

        #region Währung
        /// <summary>
        /// The currency ids are cached once in nullable fields. .Value is safe to read here because
        /// the line above always assigns the field.
        /// </summary>
        private static int? _währungFranken;
        public static int GetWährungFranken() {
            if (!_währungFranken.HasValue) {
                _währungFranken = GetTxt(WährungArt, "fr").txt_id;
            }
            return _währungFranken.Value;
        }
        private static int? _währungEuro;
        public static int GetWährungEuro() {
            if (!_währungEuro.HasValue) {
                _währungEuro = GetTxt(WährungArt, "euro").txt_id;
            }
            return _währungEuro.Value;
        }

        private static int? _währungDollar;
        public static int GetWährungDollar() {
            if (!_währungDollar.HasValue) {
                _währungDollar = GetTxt(WährungArt, "dollar").txt_id;
            }
            return _währungDollar.Value;
        }
        #endregion Währung

        /// <summary>
        /// Not cached. It re-reads "zahlungsfrist" on each call and returns 0 when the text is not
        /// an integer.
        /// </summary>
        public static int GetZahlungsfrist() {
            int frist;
            var sFrist = GetTxt("config", "zahlungsfrist").txt_name;
            if (int.TryParse(sFrist, out frist))
                return frist;
            else
                return 0;
        }

        /// <summary>
        /// The Topal settings and the Konto* account strings are read again from the in-memory list
        /// on every access. None of them are cached in fields.
        /// </summary>
        public static string TopalUser {
            get {
                return GetTxt("config", "TopalUser").txt_name;
            }
        }
        public static string TopalPwd {
            get {
                return GetTxt("config", "TopalPwd").txt_name;
            }
        }
        public static bool TopalUseSSL {
            get {
                // True only when "TopalServerSSL" lowercased equals "ja".
                return GetTxt("config", "TopalServerSSL").txt_name.ToLower() == "ja";
            }
        }
        public static bool TopalShrinkDebitoren {
            get {
                // Reads the config sys "TopalShrinkPostings" and is true only for the text
                // "zusammenfassen" in any letter case.
                return GetTxt("config", "TopalShrinkPostings").txt_name.ToLower() == "zusammenfassen";
            }
        }
        public static string KontoAbzug {
            get {
                return GetTxt("config", "KontoNrAbzug").txt_name;
            }
        }
        public static string KontoAkonto {
            get {
                return GetTxt("config", "KontoNrAkonto").txt_name;
            }
        }
        public static string KontoNachtrag {
            get {
                return GetTxt("config", "KontoNrNachtrag").txt_name;
            }
        }

        /// <summary>
        /// Caches the printer ticket text. It is loaded from config on first read, and both the
        /// setter and SetPrintTicket overwrite it.
        /// </summary>
        private static string _ezPrinterTicket;
        public static string EzPrinterTicket {
            get {
                if (_ezPrinterTicket == null) {
                    _ezPrinterTicket = GetTxt("printerconfig", "EzPrinterTicket").txt_name;
                    // Removes one leading '?' from the stored text. For example, "?<ticket…>"
                    // becomes "<ticket…>", and a value of just "?" becomes "". Any() on the string
                    // checks for a first character before it is indexed.
                    if (_ezPrinterTicket.Any() && _ezPrinterTicket[0] == '?')
                        _ezPrinterTicket = _ezPrinterTicket.Substring(1, _ezPrinterTicket.Length - 1);
                }
                return _ezPrinterTicket;
            }
            // Replaces only the in-memory value. Unlike SetPrintTicket, it writes nothing to the
            // database.
            set {
                _ezPrinterTicket = value;
            }
        }

        public static bool QrCode {
            get {
                var str = GetTxt("config", "qrCode").txt_name;
                // A substring test, unlike the exact "ja" checks elsewhere, so texts such as "Ja,
                // aktiv" count as true.
                return str.ToLower().Contains("ja");
            }
        }

        /// <summary>
        /// The account and total settings below all return the raw config text. The result is ""
        /// when the row is missing.
        /// </summary>
        public static string Zollkonto {
            get {
                var str = GetTxt("config", "zollkonto").txt_name;
                return str;
            }
        }

        public static string MwstKonto {
            get {
                var str = GetTxt("config", "mwstkonto").txt_name;
                return str;
            }
        }

        public static string ZollkontoEuro {
            get {
                var str = GetTxt("config", "zollkontoEuro").txt_name;
                return str;
            }
        }

        public static string MwstKontoEuro {
            get {
                var str = GetTxt("config", "mwstkontoEuro").txt_name;
                return str;
            }
        }

        public static string MwstKontoEuro2 {
            get {
                var str = GetTxt("config", "mwstkontoEuro2").txt_name;
                return str;
            }
        }

        public static string TotalZollabgaben {
            get {
                var str = GetTxt("config", "TotalZollabgaben").txt_name;
                return str;
            }
        }

        public static string TotalMwstAbgaben {
            get {
                var str = GetTxt("config", "TotalMwstAbgaben").txt_name;
                return str;
            }
        }

        public static string TotalZusatzabgaben {
            get {
                var str = GetTxt("config", "TotalZusatzabgaben").txt_name;
                return str;
            }
        }

        public static string TotalGebühren {
            get {
                var str = GetTxt("config", "TotalGebühren").txt_name;
                return str;
            }
        }

        private static bool? _prirero;
        public static bool Prirero {
            get {
                // Cached after the first read. True only when the config "kundenname" lowercased
                // is "prirero".
                if (!_prirero.HasValue)
                    _prirero = (GetTxt("config", "kundenname").txt_name.ToLower() == "prirero");
                return _prirero.Value;
            }
        }

        private static string _prireroFilePath;
        public static string PrireroFilePath {
            get {
                // A null-sentinel string cache. The blank fallback has txt_name "", so a missing
                // row is cached as "" and not looked up again.
                if (_prireroFilePath == null) _prireroFilePath = GetTxt("config", "PrireroFilePath").txt_name;
                return _prireroFilePath;
            }
        }
        private static string _prireroErrorFilePath;
        public static string PrireroErrorFilePath {
            get {
                if (_prireroErrorFilePath == null) _prireroErrorFilePath = GetTxt("config", "PrireroErrorFilePath").txt_name;
                return _prireroErrorFilePath;
            }
        }

        private static string _prireroImportPath;
        public static string PrireroImportPath {
            get {
                if (_prireroImportPath == null) _prireroImportPath = GetTxt("config", "PrireroImportPath").txt_name;
                return _prireroImportPath;
            }
        }

        private static string _velranexFtpServer;
        public static string VelranexFtpServer {
            get {
                if (_velranexFtpServer == null) _velranexFtpServer = GetTxt("config", "VelranexFtpServer").txt_name;
                return _velranexFtpServer;
            }
        }
        private static int? _velranexFtpPort;
        public static int? VelranexFtpPort {
            get {
                // The port is cached only after a successful parse. A missing or non-numeric value
                // leaves the result null, and the row is reparsed on each read.
                if (!_velranexFtpPort.HasValue) {
                    int port;
                    if (int.TryParse(GetTxt("config", "VelranexFtpPort").txt_name, out port)) {
                        _velranexFtpPort = port;
                    }
                }
                return _velranexFtpPort;
            }
        }

        private static string _velranexFtpPath;
        public static string VelranexFtpPath {
            get {
                if (_velranexFtpPath == null) _velranexFtpPath = GetTxt("config", "VelranexFtpPath").txt_name;
                return _velranexFtpPath;
            }
        }
        private static string _velranexFtpUser;
        public static string VelranexFtpUser {
            get {
                if (_velranexFtpUser == null) _velranexFtpUser = GetTxt("config", "VelranexFtpUser").txt_name;
                return _velranexFtpUser;
            }
        }
        private static string _velranexFtpPwd;
        public static string VelranexFtpPwd {
            get {
                if (_velranexFtpPwd == null) _velranexFtpPwd = GetTxt("config", "VelranexFtpPasswort").txt_name;
                return _velranexFtpPwd;
            }
        }
        private static bool? _velranexFtpSSL;
        public static bool VelranexFtpSSL {
            get {
                // The SSL flag is cached in a nullable bool, so the config text is read once per
                // process.
                if (!_velranexFtpSSL.HasValue) _velranexFtpSSL = GetTxt("config", "VelranexFtpSSL").txt_name.ToLower() == "ja";
                return _velranexFtpSSL.GetValueOrDefault();
            }
        }

        private static string _topalArchivPathKreditor;
        public static string TopalArchivPathKreditor {
            get {
                // Uses the same null-sentinel caching as the other path settings.
                if (_topalArchivPathKreditor == null) _topalArchivPathKreditor = GetTxt("config", "TopalArchivPathKreditor").txt_name;
                return _topalArchivPathKreditor;
            }
        }

        /// <summary>
        /// Decodes the whole stream buffer as UTF-8 and keeps the text in the cache used by
        /// EzPrinterTicket. It then writes the text into the "printerconfig"/"EzPrinterTicket" row
        /// and saves. The ToArray call copies the entire buffer regardless of the stream's current
        /// position.
        /// </summary>
        public static void SetPrintTicket(MemoryStream getXmlStream) {
            var enc = Encoding.UTF8;
            // This value is not stripped of a leading '?', unlike the text the EzPrinterTicket
            // getter loads from config.
            _ezPrinterTicket = enc.GetString(getXmlStream.ToArray());

            var item = TableTxt.GetTxt("printerconfig", "EzPrinterTicket");
            if (item != null) {
                item.txt_name = _ezPrinterTicket;
                // The row object belongs to the cached Txt list. Setting txt_name above updates
                // in-memory lookups right away, and these calls persist it through the BDE
                // context.
                DBService.BDE.UpdateObject(item);
                DBService.BDE.SaveChanges();
            }
        }

        /// <summary>
        /// True when the id equals any of the five order-status ids. Each getter returns 0 for a
        /// missing row, so with a missing order-status row, IsAuftrag(0) also returns true.
        /// </summary>
        public static bool IsAuftrag(int statusId) {
            return statusId == GetAuftragStatusAktivId() ||
                 statusId == GetAuftragStatusKalkulationId() ||
                 statusId == GetAuftragStatusAbrechnungId() ||
                 statusId == GetAuftragStatusZahlungseingangId() ||
                 statusId == GetAuftragStatusGeschlossenId();
        }

        public static string GetProtokollPath() {
            var val = GetTxt("config", "TopalProtokollPath").txt_name;
            // Falls back to the system temporary folder when the "TopalProtokollPath" config text
            // is missing or empty.
            if(string.IsNullOrEmpty(val))
                val = System.IO.Path.GetTempPath();
            return val;
        }
    }
}
