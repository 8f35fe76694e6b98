/*
 * Keeps an in-memory list of panel-bar project rows in sync with the database and offers project
 * creation, deletion, status checks and free-text search over that list. The full list is loaded
 * lazily or on demand under TableLock.v_projekteInPanelbar_lock, and a short list of the user's
 * most recently updated active projects is derived from it. Creating and deleting projects writes
 * through DBService.BDE and then patches the cached list instead of reloading it. Handlers
 * registered in the static constructor apply project, sub-project and name changes to the same
 * cached rows, but only once the list has been loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BDEModel;
using MELVELIX.Utilities;
using static MELVELIX.Utilities.Utils;

namespace MELVELIX.Service
{
    /// <summary>
    /// Every member is static, so the cached lists are shared by all callers in the process, and
    /// every change made here is seen by every later reader.
    /// </summary>
    public static class TableProj
    {
        /// <summary>
        /// Set to false in the static constructor; no other member here reads or writes it.
        /// </summary>
        private static bool _initialLoading;

        /// <summary>
        /// Runs once before the first use of the class, so the four handlers are attached exactly
        /// once; each of them leaves the cache alone while it is still null.
        /// </summary>
        static TableProj()
        {
            _initialLoading = false;
            UpdateEvents.ChangeProjekteEvent += ChangeProjekte;
            UpdateEvents.ChangeProjektStruktEvent += ChangeProjektStrukt;
            UpdateEvents.ChangeProjektStruktNameEvent += ChangeProjektStruktName;
            UpdateEvents.UpdateProjektViewEvent += UpdateProjekt;
        }

        #region Projekt-Panelbar
        /// <summary>
        /// With disableCache true the whole view is read again; with false the cached list is kept
        /// as it is and only the top list is rebuilt from it.
        /// </summary>
        public static void ReloadAllePanelbarProjekte(bool disableCache = false)
        {
            try
            {
                // The loading flag is set before the lock is taken and is cleared both on success
                // and in finally, so it is already false by the time the top list is built below.
                projekteLoading = true;
                lock (TableLock.v_projekteInPanelbar_lock)
                {
                if (disableCache)
                {
                    System.Diagnostics.Debug.WriteLine("alle Projekte werden ohne Cache geladen");
                        if (isGlobalAdmin)
                        {
                            // Global admins see rows for every mandant, without any filtering.
                            _allePanelbarProjekte = DBService.BDE.v_projekteInPanelbar.Select(o => o).ToList(); 
                        }
                        else
                        {
                            // Other users keep only rows whose mandant_id appears in
                            // TableMandant.Mandanten; if that list is empty, the cache ends up as
                            // an empty list rather than null.
                            List<v_projekteInPanelbar> tmpAllePanelbarProjekte = DBService.BDE.v_projekteInPanelbar.Select(o => o).ToList();
                            _allePanelbarProjekte = tmpAllePanelbarProjekte.Where(o => TableMandant.Mandanten.Any(m => m.mandant_id == o.mandant_id)).ToList();
                        }
                        projekteComplete = true;
                        System.Diagnostics.Debug.WriteLine("Ende Laden aller Projekte");
                    }
                    // The top list is emptied here and rebuilt in the second lock section, so a
                    // reader that gets in between the two sections sees an empty list, never stale
                    // entries.
                    _topTenPanelbarProjekte = new List<v_projekteInPanelbar>();
                }
                projekteLoading = false;
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Fehler beim Laden der Projekte", ex);
            }
            finally
            {
                projekteLoading = false;
            }

            // This part runs even after a failed load; if _allePanelbarProjekte is still null, the
            // top list is reset and nothing is built.
            int anzProjekte = 0;
            int lastProjektNr = 0;
    
            // The limit comes from the config text "AnzahlProjekte"; when it is missing or not
            // numeric, an error is shown and 10 is used instead.
            if (!int.TryParse(TableTxt.GetTxt("config", "AnzahlProjekte").txt_name, out int maxProjekte))
            {
                BDEMessage.ShowError("Die Anzahl darzustellende Projekte wurde nicht konfiguriert");
                maxProjekte = 10;
            }

            // Top-10 anzeigen
            lock (TableLock.v_projekteInPanelbar_lock)
            {
            if (_allePanelbarProjekte == null)
            {
                _topTenPanelbarProjekte = null;
                return;
            }
            var topTen = new List<v_projekteInPanelbar>();
            // Only rows for which the current user is project leader and whose project is active
            // are taken, newest update first.
            foreach (var projekt in _allePanelbarProjekte
                .Where(o => o.kat_id_intern_sys == "projleiter"
                && o.user_id == Utils.UserId
                && o.txt_projstatus_sys == "aktiv")
                .OrderByDescending(o => o.proj_updatedatum))
            {
                // The counter counts distinct proj_id values in a row, not rows: with a limit of 2
                // and rows A, A, B, B, C, the rows A, A and B are added; the second B finds the
                // count at 2 and the loop stops.
                if (anzProjekte < maxProjekte)
                    topTen.Add(projekt);
                else
                    break;

                // A project with several rows (one per sub-project) is counted only once, as long
                // as its rows come one after another in the sorted order.
                if (lastProjektNr != projekt.proj_id)
                {
                    anzProjekte++;
                    lastProjektNr = projekt.proj_id;
                }

            }
            _topTenPanelbarProjekte = topTen;
            }
        }

        /// <summary>
        /// Stays null until a load with disableCache true has finished; all the event handlers test
        /// for null and do nothing until then.
        /// </summary>
        private static List<v_projekteInPanelbar> _allePanelbarProjekte;
        public static List<v_projekteInPanelbar> AllePanelbarProjekte
        {
            get
            {
                // First waits through waitForProjekte, then loads the full list synchronously if
                // it is still missing, so callers may block on a database read here.
                waitForProjekte(false);
                if (_allePanelbarProjekte == null)
                    ReloadAllePanelbarProjekte(true);
                // Can still be null if the load just above threw an exception, because the error
                // is only shown and not passed on.
                return _allePanelbarProjekte;
            }
        }

        /// <summary>
        /// Rebuilt on every call to ReloadAllePanelbarProjekte and never patched by the event
        /// handlers.
        /// </summary>
        private static List<v_projekteInPanelbar> _topTenPanelbarProjekte;

        public static List<v_projekteInPanelbar> TopTenPanelbarProjekte
        {
            get
            {
                // A null value triggers a full reload, which sets this field back to null when the
                // full list could not be loaded, so the getter can return null.
                if (_topTenPanelbarProjekte == null)
                    ReloadAllePanelbarProjekte(true);
                return _topTenPanelbarProjekte;
            }
        }


        #endregion

        /// <summary>
        /// Reads straight from the database under proj_lock, not from the cache; returns null when
        /// no project has that id.
        /// </summary>
        public static proj GetProjekt(int projId)
        {
            lock(TableLock.proj_lock)
            return DBService.BDE.proj.Where(o => o.proj_id == projId).FirstOrDefault();
        }


        /// <summary>
        /// Builds the project number from the current year and the highest existing number, picks a
        /// VAT head, saves the project, adds its default addresses and then puts it into the cached
        /// list.
        /// </summary>
        public static proj NewProjekt(int adrId = 0, int? subEinteilungId = null, string projName = null, int? zahlungsfrist = null)
        {
            try
            {
                // Projektnummer generieren
                var colName = DateTime.Today.Year.ToString(System.Globalization.CultureInfo.InvariantCulture).Substring(2, 2);
                // The prefix is the last two digits of the current year; the suffix "-01" is
                // fixed, and this value is used only when the view returns no row.
                var projNr = colName + "-0001-01";

            var maxNr = DBService.BDE.v_projnumber.Select(o => o).FirstOrDefault();
           
                if (maxNr != null)
                {
                    // Example: a number of 41 in the view gives "YY-0042-01"; the "0000" format
                    // pads to four digits but does not cut a number longer than four digits.
                    projNr = colName + "-" + string.Format("{0:0000}", maxNr.number + 1) + "-01";
                }

                // The entry named "normal", compared case-insensitively through ToLower, wins;
                // otherwise the first entry is used, and without any entries mwsthead_id stays
                // null.
                int? mwstId = null;
                var mwstHead = DBService.BDE.mwsthead.Select(o => o).ToList();
                if (mwstHead.Any())
                {
                    var norm = mwstHead.Where(o => o.mwsthead_name.ToLower()=="normal").FirstOrDefault();
                    if (norm != null)
                        mwstId = norm.mwsthead_id;
                    else
                        mwstId = mwstHead.First().mwsthead_id;
                }

                    // Projekt erstellen
                    var p = new proj
                    {
                        proj_nr = projNr,
                        proj_name = projName,
                        txt_projstatus_id = TableTxt.GetProjektStatusAktivId(),
                        proj_erstelldatum = DateTime.Today,
                        proj_updatedatum = DateTime.Today,
                        mwsthead_id = mwstId,
                        proj_skonto = 0,
                        proj_rabatt = 0,
                        proj_fristrg = GetZahlungsfrist(null, zahlungsfrist),
                        mandant_id = TableMandant.DefaultMandantId
                    };


                // The project is saved first so that p.proj_id holds the value generated by the
                // database before any address rows refer to it.
                DBService.BDE.AddToproj(p);
                DBService.BDE.SaveChanges();

                // Address rows are added and saved in a second SaveChanges; if that fails, the
                // project itself is already stored while the catch below returns null.
                InsertProjektadressen(p.proj_id, adrId, subEinteilungId);
                // Puts the view rows for the new project at the front of the cached list; because
                // they are now present, a later insert call for the same project only refreshes
                // number, name and short name.
                InsertIntoAllePanelbarProjekte(p, true);

                UpdateEvents.ChangeProjekte(p, true);

                return p;
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Es konnte kein neues Projekt erstellt werden", ex);
                return null;
            }
        }

        /// <summary>
        /// Copies terms, currency, mandant and VAT head from templateProj when one is given, then
        /// attaches the given addresses and every address of the template, skipping repeats.
        /// </summary>
        public static proj NewProjekt(string projNr, string projName, Dictionary<int, adr> adrDic, proj templateProj, int? zahlungsfrist)
        {
            try
            {
                var p = new proj
                {
                    proj_nr = projNr,
                    proj_name = projName,
                    proj_skonto = templateProj?.proj_skonto,
                    proj_rabatt = templateProj?.proj_rabatt,
                    proj_fristrg = GetZahlungsfrist(templateProj, zahlungsfrist),
                    proj_fristskonto = templateProj?.proj_fristskonto,
                    proj_regie = templateProj?.proj_regie ?? false,
                    txt_projstatus_id = TableTxt.GetProjektStatusAktivId(),
                    proj_erstelldatum = DateTime.Today,
                    proj_updatedatum = DateTime.Today,
                    mwsthead_id = templateProj?.mwsthead_id,
                    mandant_id = templateProj?.mandant_id,
                    txt_id_währung = templateProj?.txt_id_währung,
                };

                DBService.BDE.AddToproj(p);
                DBService.BDE.SaveChanges();

                // Holds keys of address links already created, so that an address coming from both
                // adrDic and the template is inserted only once.
                var hsKatIds = new HashSet<string>();

                if(adrDic != null)
                foreach (var item in adrDic)
                {
                    int? katIdIntern = null;
                    // The dictionary key is compared with three TableKat ids to choose an address
                    // type; any other key leaves the type null.
                    if (item.Key == TableKat.VersenderId)
                        katIdIntern = TableAdr.VersandTypId;
                    else if (item.Key == TableKat.ImporteurId)
                        katIdIntern = TableAdr.RechnungTypId;
                    else if (item.Key == TableKat.EmpfängerId)
                        katIdIntern = TableAdr.BauleitungTypId;

                    // Key example: address 7 with type 3 gives "7.<KundenId>.3"; the type ends up
                    // in the adrTypId argument of CreateProjAdr, while item.Key is passed as
                    // kat_id_intern.
                    var katKey = item.Value.adr_id + "." + TableAdr.KundenId + "." + katIdIntern;
                    if (!hsKatIds.Contains(katKey))
                    {
                        CreateProjAdr(p.proj_id, item.Value.adr_id, TableAdr.KundenId, item.Key, katIdIntern);
                        hsKatIds.Add(katKey);
                    }
                }

                // All projadr rows of the template are copied with their kat_id and kat_id_intern;
                // a null adr_id becomes 0, which CreateProjAdr skips.
                if (templateProj != null)
                {
                    var projAdrDic = DBService.BDE.projadr.Where(o => o.proj_id == templateProj.proj_id).ToList();

                    foreach (var item in projAdrDic)
                    {
                        // Template keys have the form "adr.kat", two parts, so they are checked
                        // against the set in that form and are added to it in that form.
                        var katKey = item.adr_id + "." + item.kat_id;
                        if (!hsKatIds.Contains(katKey))
                        {
                            CreateProjAdr(p.proj_id, item.adr_id.GetValueOrDefault(), item.kat_id, item.kat_id_intern.GetValueOrDefault());
                            hsKatIds.Add(katKey);
                        }
                    }
                }

                // A single save stores every address row created above; CreateProjAdr only adds
                // rows to the context and does not save them.
                DBService.BDE.SaveChanges();
                InsertIntoAllePanelbarProjekte(p, true);
                UpdateEvents.ChangeProjekte(p, true);
                return p;
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Es konnte kein neues Projekt erstellt werden", ex);
                return null;
            }
        }

        /// <summary>
        /// Asks the user for confirmation, marks the address rows and the project itself for
        /// deletion, and saves them together in one SaveChanges.
        /// </summary>
        public static void DeleteProjekt(int projId)
        {
            var p = GetProjekt(projId);

            if (p != null)
            {
                if (!BDEMessage.ShowQuestion(string.Format("Wollen Sie das Projekt '{0}' wirklich löschen? Auch alle Teilprojekte werden gelöscht.", (p.proj_nr + " " + p.proj_name))))
                    return;

                // These lists remember every object marked for deletion, so that all of them can
                // be detached again if the save fails.
                var lstDelGevAdr = new List<projadr>();
                var lstDelProjStrukt = new List<projstrukt>();
                var lstDelZoll = new List<zolldeklaration>();
                try
                {
                    foreach(var it in DBService.BDE.projadr.Where(o => o.proj_id == p.proj_id))
                    {
                        DBService.BDE.DeleteObject(it);
                        lstDelGevAdr.Add(it);
                    }

                    // Sub-projects and their customs declarations are deleted only under this
                    // condition; otherwise just the address rows and the project are deleted, and
                    // the save can fail when sub-projects still refer to it.
                    if (TableTxt.Prirero && UserName == "support")
                    {
                        foreach (var it in DBService.BDE.projstrukt.Where(o => o.proj_id == p.proj_id))
                        {
                            foreach (var item in DBService.BDE.zolldeklaration.Where(o => o.projstrukt_id == it.projstrukt_id))
                            {
                                DBService.BDE.DeleteObject(item);
                                lstDelZoll.Add(item);
                            }

                            DBService.BDE.DeleteObject(it);
                            lstDelProjStrukt.Add(it);
                        }
                    }

                    // The project is deleted last, after its dependent rows have been marked; the
                    // save then sends all the deletions together.
                    DBService.BDE.DeleteObject(p);
                    DBService.BDE.SaveChanges();
                    UpdateEvents.ChangeProjekte(p, false);
                    if (TableTxt.IsSharePoint())
                        Sharepoint.DeleteProjektSite(p.proj_id, p.proj_nr);

                    foreach (var it in lstDelProjStrukt) 
                        UpdateEvents.ChangeProjektStrukt(it, false);
                }
                catch (Exception) 
                {
                    // Detaching takes the failed deletions out of the shared context, so they are
                    // not sent again by the next SaveChanges somewhere else in the program.
                    foreach (var it in lstDelGevAdr)
                        DBService.BDE.Detach(it);

                    foreach (var it in lstDelProjStrukt)
                        DBService.BDE.Detach(it);

                    foreach (var it in lstDelZoll)
                        DBService.BDE.Detach(it);

                    DBService.BDE.Detach(p);
                    BDEMessage.ShowInfo("Das Projekt konnte nicht gelöscht werden, da es oder Teile davon referenziert werden!");
                }
            }
        }

        /// <summary>
        /// Looks the sub-project up in the cached list; returns true only when its status is one of
        /// four: offer active, order active, order in calculation or order in billing.
        /// </summary>
        public static bool IsProjektDocEnable(int ProjstruktId)
        {
            var pS = AllePanelbarProjekte.Where(o=>o.projstrukt_id == ProjstruktId).FirstOrDefault();

            if (pS != null && (pS.txt_teilprojstatus_id == TableTxt.GetOfferteStatusAktivId() ||
                pS.txt_teilprojstatus_id == TableTxt.GetAuftragStatusAktivId() ||
                pS.txt_teilprojstatus_id == TableTxt.GetAuftragStatusKalkulationId() ||
                pS.txt_teilprojstatus_id == TableTxt.GetAuftragStatusAbrechnungId()))
                return true;

            return false;
        }

        /// <summary>
        /// An id that is not in the cached list returns false; any status other than order closed
        /// counts as open.
        /// </summary>
        public static bool IsTeilprojektOpen(int ProjstruktId)
        {
            var pS = AllePanelbarProjekte.Where(o => o.projstrukt_id == ProjstruktId).FirstOrDefault();

            if (pS != null)
                return (pS.txt_teilprojstatus_id != TableTxt.GetAuftragStatusGeschlossenId());

            return false;
        }

        #region Projektadressen
        /// <summary>
        /// Only adds the row to the context; the caller has to call SaveChanges, as NewProjekt and
        /// InsertProjektadressen both do.
        /// </summary>
        public static projadr CreateProjAdr(int projId, int adrId, int katId, int katIdIntern, int? adrTypId = null)
        {
            // An address id of 0 means no address: nothing is added and null is returned, which
            // the callers here ignore.
            if (adrId == 0)
                return null;

            var geob = new projadr()
            {
                adr_id = adrId,
                proj_id = projId,
                kat_id = katId,
                kat_id_intern = katIdIntern,
                adrtyp_id = adrTypId,
            };

            DBService.BDE.AddToprojadr(geob);

            return geob;
        }
        #endregion Projektadressen

        #region Panelbar

        /// <summary>
        /// With insert true, cached rows of the project get its number, name and short name, or the
        /// project's view rows are fetched when none are cached yet; with insert false, all of its
        /// rows are removed.
        /// </summary>
        public static void InsertIntoAllePanelbarProjekte(proj p, bool insert)
        {
            lock (TableLock.v_projekteInPanelbar_lock)
            {
                if (_allePanelbarProjekte != null)
                {


            var oldItem = false;
            // ToList takes a snapshot of the matching rows, so removing rows from the list inside
            // the loop does not break the enumeration.
            foreach (var it in _allePanelbarProjekte.Where(o => o.proj_id == p.proj_id).ToList())
            {
                if (insert)
                {
                    it.proj_nr = p.proj_nr;
                    it.proj_name = p.proj_name;
                    it.proj_kurzbez = p.proj_kurzbez;
                }
                else
                {
                    if (it != null)
                        _allePanelbarProjekte.Remove(it);
                }
                oldItem = true;
            }
            // New rows are inserted at index 0, so new projects show up first in the panel bar.
            if (insert && !oldItem)
            {
                foreach (var item in DBService.BDE.v_projekteInPanelbar.Where(o => o.proj_id == p.proj_id))
                {
                    _allePanelbarProjekte.Insert(0, item);
                }
            }
                }
            }
        }
        #endregion Panelbar

        #region Suche

        /// <summary>
        /// Collects search tokens for each active main project, narrows the results with the
        /// alternative terms, then drops every project that misses any term marked with '+'.
        /// </summary>
        public static List<v_projekteInPanelbar> SearchProjekt(string suchbegriffe, bool unscharfeSuche)
        {
            // Maps each proj_id to the upper-cased tokens of its customer, order number, short
            // name, name, number, status, object type and object name.
            var dicProjekte = new Dictionary<int, List<string>>();
            var sTokens = new List<SearchToken>();
            bool found = false;

            // Dictionary<ProjektId, tokenized strings>
            foreach (var p in AllePanelbarProjekte.Where(p => p.projstrukt_idfrom == null && p.txt_name == "Aktiv"))
            {
                List<string> tokenListe = tokenizeString(p.kundenName);

                tokenListe.AddRange(tokenizeString(p.proj_bestellnr));
                tokenListe.AddRange(tokenizeString(p.proj_kurzbez));
                tokenListe.AddRange(tokenizeString(p.proj_name));
                tokenListe.AddRange(tokenizeString(p.proj_nr));
                tokenListe.AddRange(tokenizeString(p.txt_name));
                tokenListe.AddRange(tokenizeString(p.txt_objart));
                tokenListe.AddRange(tokenizeString(p.txt_objbez));

                // Names of the project's sub-project rows are added too, so a search term can find
                // a project through one of its sub-projects.
                foreach (var tp in AllePanelbarProjekte.Where(tp => tp.proj_id == p.proj_id && tp.projstrukt_idfrom != null))
                {
                    tokenListe.AddRange(tokenizeString(tp.projstrukt_name));
                }

                // Only the first main row of a proj_id supplies the tokens for that project.
                if (!dicProjekte.ContainsKey(p.proj_id))
                    dicProjekte.Add(p.proj_id, tokenListe);
            }

            // Empty terms from double or trailing spaces are dropped, since in exact mode an
            // empty term is contained in every token.
            foreach (var token in suchbegriffe.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // The leading '+' is removed and the term is created with the flag that the AND
                // check below filters on; whether matching is exact or fuzzy follows from
                // unscharfeSuche.
                if (token.StartsWith("+"))
                {
                    sTokens.Add(new SearchToken(token.Remove(0, 1), true, !unscharfeSuche));
                }
                else
                {
                    sTokens.Add(new SearchToken(token, false, !unscharfeSuche));
                }
            }

            // Alle Projekte deren Namen auf alle ND passen (eine ODER Verknüpfung usw.)
            var projekteSchnittmenge = new List<v_projekteInPanelbar>();

            // Without alternative terms, every active main row is a candidate, so a search made
            // only of '+' terms is filtered from the whole list.
            if (!sTokens.Any(t => !t.und))
            {
                projekteSchnittmenge.AddRange(AllePanelbarProjekte.Where(p => p.projstrukt_idfrom == null && p.txt_name == "Aktiv"));
            }
            else
            {
                // Projekte die auf einen ND matchen abspeichern
                foreach (var pt in dicProjekte)
                {
                    // One matching token is enough: the project's rows are added once, and found
                    // breaks out of the token loop as well.
                    foreach (string suchbegriff in pt.Value)
                    {
                        foreach (var token in sTokens.Where(t => !t.und))
                        {
                            if (matchToken(token, suchbegriff))
                            {
                                if (!projekteSchnittmenge.Any(x => x.proj_id == pt.Key))
                                {
                                    projekteSchnittmenge.AddRange(AllePanelbarProjekte.Where(y => y.proj_id == pt.Key && y.projstrukt_idfrom == null && y.txt_name == "Aktiv"));
                                    found = true;
                                    break;
                                }
                            }
                        }

                        if (found)
                        {
                            found = false;
                            break;
                        }
                    }
                }
            }

            // Für jedes Projekt in projekteSchnittmenge wird kontrolliert, ob alle "und" Suchbegriffe enthalten sind
            if (!sTokens.Any(t => t.und))
            {
                return projekteSchnittmenge;
            }
            else
            {
                // The ids are copied first because RemoveAll changes the candidate list; each
                // candidate has an entry in dicProjekte since both were built with the same
                // filter.
                foreach (int pId in projekteSchnittmenge.Select((p) => p.proj_id).ToList())
                {
                    List<string> stringListe = dicProjekte[pId];

                    // Every '+' term has to match at least one token of the project; if the token
                    // list is empty, found2 stays true and the project is kept.
                    bool found2 = true;

                    foreach (SearchToken token in sTokens.Where(t => t.und))
                    { 
                        // The first matching token sets found2 and stops the search; a term that
                        // matches no token leaves found2 false, and the project is dropped.
                        foreach (string suchbegriff in stringListe)
                        {
                            if (!matchToken(token, suchbegriff))
                                found2 = false;
                            else
                            {
                                found2 = true;
                                break;
                            }
                        }

                        if (!found2)
                            break;
                    }

                    if (!found2)
                    {
                        projekteSchnittmenge.RemoveAll(p => p.proj_id == pId);
                    }
                }
                return projekteSchnittmenge;
            }

        }

        

        #endregion Suche

        /// <summary>
        /// Meant for a background thread: it polls artikelLoaded once a second and then calls the
        /// reload with the cache enabled, so only the top list is rebuilt from whatever is already
        /// cached.
        /// </summary>
        public static void loadProjekteBackground()
        {
            while (!Utils.artikelLoaded)
            {
                System.Threading.Thread.Sleep(1000);
            }
            System.Diagnostics.Debug.WriteLine("Start Laden Projekte aus Hintergrundthread");

            ReloadAllePanelbarProjekte(false);

            System.Diagnostics.Debug.WriteLine("Ende Laden Projekte aus Hintergrundthread");
        }

        /// <summary>
        /// Adds the creating user as project leader, the customer address, every user flagged
        /// user_insertToProjAdr, and then the team members, all in one save at the end.
        /// </summary>
        private static void InsertProjektadressen(int projId, int adrId, int? subEinteilungId)
        {
            // AdrId is read through the static Utils import; when it is null it becomes 0, and
            // CreateProjAdr then adds no row.
            CreateProjAdr(projId, AdrId.GetValueOrDefault(), TableAdr.PersonalId, TableKat.GetKat("projleiter").kat_id);
            // The customer link uses subEinteilungId as kat_id_intern when it is given and
            // KundenId otherwise; an adrId of 0 adds nothing.
            CreateProjAdr(projId, adrId, TableAdr.KundenId, subEinteilungId.HasValue ? subEinteilungId.GetValueOrDefault() : TableAdr.KundenId);

            // Used as a set of address ids added by the user loop; the values are never read.
            var hsInserted = new Dictionary<int, int>();

            foreach (var it in TableUser.Users.Where(o => o.User.user_insertToProjAdr))
            {
                var p = TablePer.PersonalAuswahl.Where(o => o.per_id == it.PerId).FirstOrDefault();
                if (p != null)
                {
                    CreateProjAdr(projId, p.adr_id.GetValueOrDefault(), TableAdr.PersonalId, it.KatId.HasValue ? it.KatId.GetValueOrDefault() : TableAdr.PersonalId);
                    if (!hsInserted.ContainsKey(p.adr_id.GetValueOrDefault()))
                        hsInserted.Add(p.adr_id.GetValueOrDefault(), 0);
                }
            }

            // Team members already added as flagged users are skipped; the creator's and the
            // customer's addresses are not checked here.
            foreach (var it in TableProjektleiterAdr.UserTeam)
            {
                if (!hsInserted.ContainsKey(it.adr_id_arbeiter))
                {
                    CreateProjAdr(projId, it.adr_id_arbeiter, TableAdr.PersonalId, TableAdr.PersonalId);
                }
            }
            DBService.BDE.SaveChanges();
        }

        /// <summary>
        /// Handler for ChangeProjekteEvent: forwards the project and the insert flag to
        /// InsertIntoAllePanelbarProjekte.
        /// </summary>
        private static void ChangeProjekte(proj p, bool insert)
        {
            InsertIntoAllePanelbarProjekte(p, insert);
        }

        /// <summary>
        /// Copies the project fields shown below onto every cached row of the project, so that all
        /// of its sub-project rows show the same values.
        /// </summary>
        private static void UpdateProjekt(proj item)
        {
            if (_allePanelbarProjekte == null)
                return;

            // Unlike the other handlers, this loop runs without taking v_projekteInPanelbar_lock.
            foreach (var it in _allePanelbarProjekte.Where(o => o.proj_id == item.proj_id))
            {
                it.proj_bestelldatum = item.proj_bestelldatum;
                it.proj_bestellnr = item.proj_bestellnr;
                it.proj_bestellwahrscheinlichkeit = item.proj_bestellwahrscheinlichkeit;
                it.proj_endrgdatum = item.proj_endrgdatum;
                it.proj_erstelldatum = item.proj_erstelldatum;
                it.proj_inbetriebnahme = item.proj_inbetriebnahme;
                it.proj_kalkdatum = item.proj_kalkdatum;
                it.proj_stundensatzRegie = item.proj_stundensatzRegie;
                it.proj_onlyPl = item.proj_onlyPl;
                it.txt_objart_id = item.txt_objart_id;
                it.mandant_id = item.mandant_id;
                it.proj_erstelldatum = item.proj_erstelldatum;
                it.txt_projstatus_id = item.txt_projstatus_id;
                it.proj_updatedatum = item.proj_updatedatum;
                it.txt_id_währung = item.txt_id_währung;
                it.proj_fristrg = item.proj_fristrg;
                it.proj_fristskonto = item.proj_fristskonto;
                it.proj_skonto = item.proj_skonto;
            }
        }

        /// <summary>
        /// Sets the new sub-project name on the cached rows of that sub-project; rows that already
        /// have the new name are skipped.
        /// </summary>
        private static void ChangeProjektStruktName(int projstruktid, string oldname, string newname, int projId)
        {          
            lock (TableLock.v_projekteInPanelbar_lock)
            {
                if (_allePanelbarProjekte != null)
                {
                    var elem = _allePanelbarProjekte.Where(o => o.projstrukt_id == projstruktid && o.projstrukt_name != newname);
                    foreach (var item in elem)
                    {
                        item.projstrukt_name = newname;
                    }
                }
            }
        }

        /// <summary>
        /// With insert true, cached rows of the sub-project are refreshed or, when there are none,
        /// fetched once from the view; with insert false, they are removed from the list.
        /// </summary>
        private static void ChangeProjektStrukt(projstrukt item, bool insert)
        {
            lock (TableLock.v_projekteInPanelbar_lock)
            {
                if (_allePanelbarProjekte != null)
                {
                    var p = _allePanelbarProjekte.Where(o => o.projstrukt_id == item.projstrukt_id).ToList();

                    if (insert)
                    {
                        // Only the first matching view row is fetched, and it is put at the front
                        // of the list.
                        if (!p.Any())
                        {
                            var it = DBService.BDE.v_projekteInPanelbar.Where(o => o.projstrukt_id == item.projstrukt_id).FirstOrDefault();
                            if (it != null)
                            {
                                _allePanelbarProjekte.Insert(0, it);
                            }
                        }
                        else
                        {
                            // The status id is copied from the sub-project, and its system text is
                            // looked up through TableTxt.GetTxt.
                            foreach (var it in p)
                            {
                                it.projstrukt_name = item.projstrukt_name;
                                it.txt_teilprojstatus_id = item.txt_projstatus_id;
                                it.teilprojekt_status = TableTxt.GetTxt(item.txt_projstatus_id).txt_sys;
                            }
                        }
                    }
                    else
                    {
                        // Iterates the separate list p, so removing from _allePanelbarProjekte
                        // does not disturb the loop.
                        foreach (var it in p)
                        {
                            _allePanelbarProjekte.Remove(it);
                        }
                    }
                }
            }
        }
        #region Suche
        /// <summary>
        /// Returns an empty list for null; otherwise splits on single spaces and upper-cases each
        /// word, so double spaces give empty tokens.
        /// </summary>
        private static List<string> tokenizeString(string begriff)
        {
            var erg = new List<string>();

            if (begriff == null)
            {
                return erg;
            }

            string[] tokenizedWords = begriff.Split(' ');

            foreach (string word in tokenizedWords)
            {
                erg.Add(word.ToUpper());

                    // Wenn Kunde Bindestriche drinn hat, dann splittet er auch diese auf
                    if (word.Contains("-"))
                    {
                        // A hyphenated word is kept whole and its parts are added as well:
                        // "NORD-OST" gives "NORD-OST", "NORD" and "OST".
                        string[] tokWords = word.Split('-');

                        foreach (var it in tokWords)
                        {
                            erg.Add(it.ToUpper());
                        }
                    }
            }

            return erg;
        }

        /// <summary>
        /// Exact mode checks for a substring; fuzzy mode needs a length difference below 2 and a
        /// Levenshtein distance below 3.
        /// </summary>
        private static bool matchToken(SearchToken token, string suchbegriff)
        {
            if (token.exakt)
            {
                // String.Contains compares ordinally and is case-sensitive, and the tokens were
                // upper-cased when they were built.
                return suchbegriff.Contains(token.text);
            }
            else
            {
                // Example: "BANHOF" against "BAHNHOF" differs by 1 in length at distance 1 and
                // matches; "HALLE" against "HALLENBAD" differs by 4 in length and fails before any
                // distance is computed.
                if ((Math.Abs(token.text.Length - suchbegriff.Length) < 2) && ((LevenshteinDistance.Calculate(token.text, suchbegriff) < 3)))
                {
                     return true;
                }
                else
                    return false;
            }

        }
        #endregion Suche
    }
}
