/*
 * Keeps cached lists of bookable projects for the current user and for admins, plus the combo-box
 * collections built from them, in static fields shared by the whole application. The first read of
 * any public property runs LoadData, which queries the database views, drops duplicate project
 * rows, limits non-global admins to their customers' projects and then queues the combo fill on
 * the WPF dispatcher. Change events subscribed in the static constructor keep the caches current:
 * address changes trigger a full background reload, project changes rename entries in place, and
 * structure changes insert or remove single projects. Every access to the lists goes through
 * TableLock.v_projadr_lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using BDEModel;
using MELVELIX.Utilities;

namespace MELVELIX.Service
{
    /// <summary>
    /// The lists and combo collections are read and written only inside TableLock.v_projadr_lock.
    /// LoadData takes no lock itself and relies on each of its callers already holding it.
    /// </summary>
    public static class TableStundenerfProj
    {
        /// <summary>
        /// Rows from v_stundenerfProj whose status is one of the booking statuses. After LoadData
        /// it holds one row per proj_id.
        /// </summary>
        private static List<v_stundenerfProj> _adminBuchungsProjekte;
        /// <summary>
        /// Feeds the admin combo when LoadAllProjects is false. It is filtered by status or by an
        /// update date within the last year rather than by booking status.
        /// </summary>
        private static List<v_stundenerfProjDatum> _adminBuchungsProjekteDatum;

        /// <summary>
        /// LoadData creates this instance once and afterwards only clears and refills it, so a
        /// control bound to it keeps working across reloads.
        /// </summary>
        private static System.Collections.ObjectModel.ObservableCollection<ComboBoxItem>
            _adminBuchungsProjekteComboAuswahl;

        /// <summary>
        /// The admin rows reduced to those whose adr_id equals Utils.AdrId, with one row per
        /// project.
        /// </summary>
        private static List<v_stundenerfProj> _userBuchungsProjekte;
        private static List<v_stundenerfProjDatum> _userBuchungsProjekteDatum;

        private static System.Collections.ObjectModel.ObservableCollection<ComboBoxItem>
            _userBuchungsProjekteComboAuswahl;

        /// <summary>
        /// Chooses the source of the admin combo the next time it is filled. Setting it does not
        /// refill the combo.
        /// </summary>
        private static bool _loadAllProjects;

        /// <summary>
        /// Runs before the first member access, so the change handlers are attached before any list
        /// exists. Until the lists are loaded, the handlers either do nothing or only check for
        /// null.
        /// </summary>
        static TableStundenerfProj()
        {
            UpdateEvents.ChangeProjektAdressenEvent += ProjektAdressenChanged;
            UpdateEvents.ChangeProjektStruktEvent += ProjektStruktChanged;
            UpdateEvents.ChangeProjekteEvent += ProjekteChanged;
            _loadAllProjects = false;
        }

        /// <summary>
        /// Read only by LoadDataInGuiTread, so a new value takes effect at the next LoadData,
        /// whether that comes from a getter on a null field or from a reload.
        /// </summary>
        public static bool LoadAllProjects
        {
            get
            {
                return _loadAllProjects;
            }
            set
            {
                _loadAllProjects = value;
            }
        }

        /// <summary>
        /// Loads lazily under the lock. LoadData fills all four lists at once, so the first read of
        /// any getter also makes the other lists available.
        /// </summary>
        public static List<v_stundenerfProj> UserBuchungsProjekte
        {
            get
            {
                lock (TableLock.v_projadr_lock)
                {
                    if (_userBuchungsProjekte == null)
                    {
                        LoadData();
                    }
                    return _userBuchungsProjekte;
                }
            }
        }

        public static List<v_stundenerfProj> AdminBuchungsProjekte
        {
            get
            {
                lock (TableLock.v_projadr_lock)
                {
                    if (_adminBuchungsProjekte == null)
                    {
                        LoadData();
                    }
                    return _adminBuchungsProjekte;
                }
            }
        }

        /// <summary>
        /// On the first read this returns a newly created, still empty collection. Its items arrive
        /// later, when the dispatcher runs LoadDataInGuiTread.
        /// </summary>
        public static System.Collections.ObjectModel.ObservableCollection<ComboBoxItem>
            UserBuchungsProjekteComboAuswahl
        {
            get
            {
                lock (TableLock.v_projadr_lock)
                {
                    if (_userBuchungsProjekteComboAuswahl == null)
                    {
                        LoadData();
                    }
                    return _userBuchungsProjekteComboAuswahl;
                }
            }
        }

        public static System.Collections.ObjectModel.ObservableCollection<ComboBoxItem>
            AdminBuchungsProjekteComboAuswahl
        {
            get
            {
                lock (TableLock.v_projadr_lock)
                {
                    if (_adminBuchungsProjekteComboAuswahl == null)
                    {
                        LoadData();
                    }
                    return _adminBuchungsProjekteComboAuswahl;
                }
            }
        }

        /// <summary>
        /// Reload runs on a thread-pool thread, so the database queries do not block the caller.
        /// The combo refill is still marshalled back to the dispatcher by LoadData.
        /// </summary>
        public static void ReloadAsync()
        {
            var bg = new BackgroundWorker();
            bg.DoWork += Reload;
            bg.RunWorkerAsync();
        }

        private static void ProjektAdressenChanged(int projId)
        {
            // es kann auch sein, daß durch eine Adresse das Projekt in die (bzw aus) Liste kommt/geht
            ReloadAsync();
        }

        /// <summary>
        /// Updates only the display names of entries that are already cached. Membership in the
        /// lists is not changed here, and the insert flag is ignored.
        /// </summary>
        private static void ProjekteChanged(proj item, bool insert)
        {
            lock (TableLock.v_projadr_lock)
            {
                if (_userBuchungsProjekte != null)
                {
                    var guiItem = _userBuchungsProjekte.Where(o => o.proj_id == item.proj_id).FirstOrDefault();
                    if (guiItem != null)
                        guiItem.proj_guiname = Utilities.Utils.GetProjektGuiName(item);
                    // No null check is needed here because LoadData creates both combo collections
                    // whenever it sets the lists, and it does so under the same lock.
                    var guiCombo = _userBuchungsProjekteComboAuswahl.Where(o => o.id == item.proj_id).FirstOrDefault();
                    if (guiCombo != null)
                        guiCombo.gui_name = Utilities.Utils.GetProjektGuiName(item);
                }

                if (_adminBuchungsProjekte != null)
                {
                    var guiItem = _adminBuchungsProjekte.Where(o => o.proj_id == item.proj_id).FirstOrDefault();
                    if (guiItem != null)
                        guiItem.proj_guiname = Utilities.Utils.GetProjektGuiName(item);
                    var guiCombo = _adminBuchungsProjekteComboAuswahl.Where(o => o.id == item.proj_id).FirstOrDefault();
                    if (guiCombo != null)
                        guiCombo.gui_name = Utilities.Utils.GetProjektGuiName(item);
                }
            }
        }

        /// <summary>
        /// Adds a project to the cached lists or removes one when its structure row changes,
        /// instead of reloading everything. Each list is handled only if it has already been
        /// loaded.
        /// </summary>
        private static void ProjektStruktChanged(BDEModel.projstrukt item, bool insert)
        {
            lock (TableLock.v_projadr_lock)
            {
                // wenn beide Projektlisten (user + admin) null sind, kann nichts zu erledigen sein
                if (_userBuchungsProjekte == null && _adminBuchungsProjekte == null)
                    return;

                // After this step, insert is true only when the new status is the active offer
                // status or the active order status. Any other change falls through to the removal
                // check.
                if (insert)
                    // Item normalerweise noch nicht in der Liste, es sei denn es wird bis DB schon von einem anderen User veraendert
                    insert = (item.txt_projstatus_id == TableTxt.GetOfferteStatusAktivId() ||
                              item.txt_projstatus_id == TableTxt.GetAuftragStatusAktivId());

                // EINFUEGEN/LOESCHEN

                v_stundenerfProj projV = null;

                if (_userBuchungsProjekte != null)
                {
                    var listItem = _userBuchungsProjekte.Where(o => o.proj_id == item.proj_id).FirstOrDefault();

                    if (insert)
                    {
                        // The item counts as bookable only if the database view returns it for the
                        // user's address and, as in LoadData, it is one of the user's customers'
                        // projects; otherwise the list stays unchanged.
                        projV = DBService.BDE.v_stundenerfProj.Where(o => o.proj_id == item.proj_id && o.adr_id == Utilities.Utils.AdrId).FirstOrDefault();
                        if (listItem == null && projV != null && (Utilities.Utils.isGlobalAdmin || Utilities.Utils.KundeProjekte.Contains(projV.proj_id)))
                        {
                            SortedInsert(_userBuchungsProjekte, projV);
                            SortedInsert(_userBuchungsProjekteComboAuswahl,
                                new ComboBoxItem() { gui_name = projV.proj_guiname, id = projV.proj_id });
                        }
                    }
                    else
                    {
                        // AsEnumerable moves the ContainsValue check into memory after the
                        // database filters on proj_id. Without it the dictionary lookup would have
                        // to be translated into the query.
                        projV = DBService.BDE.v_stundenerfProj.Where(o => o.proj_id == item.proj_id).AsEnumerable()
                            .FirstOrDefault(o => Utilities.Utils.BuchungStatusDic.ContainsValue(o.txt_sys));
                        // Removal happens only when the view no longer returns the project with a
                        // bookable status, as LoadData filters it, so a status change that keeps it
                        // bookable leaves the entry in place.
                        if (listItem != null && projV == null)
                        {
                            _userBuchungsProjekte.Remove(listItem);
                            var cb = _userBuchungsProjekteComboAuswahl.Where(o => o.id == item.proj_id).FirstOrDefault();
                            if (cb != null)
                                _userBuchungsProjekteComboAuswahl.Remove(cb);
                        }
                    }
                }

                if (_adminBuchungsProjekte != null)
                {
                    var listItem = _adminBuchungsProjekte.Where(o => o.proj_id == item.proj_id).FirstOrDefault();

                    if (insert)
                    {
                        // Reuses the row found by the user branch, which refers to the same
                        // project, so a second query is skipped. If that branch found nothing, the
                        // view is queried without the address filter.
                        if (projV == null)
                            projV = DBService.BDE.v_stundenerfProj.Where(o => o.proj_id == item.proj_id).FirstOrDefault();

                        if (listItem == null && projV != null && (Utilities.Utils.isGlobalAdmin || Utilities.Utils.KundeProjekte.Contains(projV.proj_id)))
                        {
                            SortedInsert(_adminBuchungsProjekte, projV);
                            SortedInsert(_adminBuchungsProjekteComboAuswahl,
                                new ComboBoxItem() { gui_name = projV.proj_guiname, id = projV.proj_id });
                        }
                    }
                    else
                    {
                        // In the removal case the user branch ran the same query, so its result
                        // can be reused directly.
                        if (projV == null)
                            projV = DBService.BDE.v_stundenerfProj.Where(o => o.proj_id == item.proj_id).AsEnumerable()
                                .FirstOrDefault(o => Utilities.Utils.BuchungStatusDic.ContainsValue(o.txt_sys));

                        if (listItem != null && projV == null)
                        {
                            _adminBuchungsProjekte.Remove(listItem);
                            var cb = _adminBuchungsProjekteComboAuswahl.Where(o => o.id == item.proj_id).FirstOrDefault();
                            if (cb != null)
                                _adminBuchungsProjekteComboAuswahl.Remove(cb);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inserts newCB before the first entry whose name sorts lower under the current culture,
        /// which keeps the list in descending name order. For example, adding "Bb" to C, B, A: "Bb"
        /// compares lower than "C" and higher than "B", so it goes in at index 1, giving C, Bb, B,
        /// A.
        /// </summary>
        private static void SortedInsert(IList<ComboBoxItem> list, ComboBoxItem newCB)
        {
            int i = 0;
            foreach (var cb in list.ToList())
            {
                // A result of 0 is not greater than 0, so a new entry with a name equal to an
                // existing one is placed after the equal entries.
                if (string.Compare(newCB.gui_name, cb.gui_name, System.StringComparison.CurrentCulture) > 0)
                {
                    list.Insert(i, newCB);
                    return;
                }
                i += 1;
            }
            // Reached when the list is empty or every existing name sorts at or below the new one,
            // so the new entry goes last.
            list.Add(newCB);
        }

        /// <summary>
        /// Does the same as the ComboBoxItem overload, but compares proj_guiname.
        /// </summary>
        private static void SortedInsert(IList<v_stundenerfProj> list, v_stundenerfProj newItem)
        {
            int i = 0;
            foreach (var item in list.ToList())
            {
                if (string.Compare(newItem.proj_guiname, item.proj_guiname, System.StringComparison.CurrentCulture) > 0)
                {
                    list.Insert(i, newItem);
                    return;
                }
                i += 1;
            }
            list.Add(newItem);
        }

        /// <summary>
        /// The early return keeps a background reload from triggering the first load of the data.
        /// Only caches that some getter has already filled are refreshed.
        /// </summary>
        private static void Reload(object sender, DoWorkEventArgs doWorkEventArgs)
        {
            lock (TableLock.v_projadr_lock)
            {
                // wenn beide Projektlisten (user + admin) null sind, sind sie noch nie geladen worden, also nichts neu laden
                if (_userBuchungsProjekte == null && _adminBuchungsProjekte == null)
                    return;
                LoadData();
            }
        }

        /// <summary>
        /// Replaces all four lists with new query results and then queues the combo refill. The
        /// caller must hold TableLock.v_projadr_lock.
        /// </summary>
        private static void LoadData()
        {
            string status1 = "", status2 = "", status3 = "", status4 = "", status5 = "";

            int cnt = 0;
            // The status strings are taken by enumeration position. Entries at positions 0, 2, 3,
            // 4 and 5 go into status1 to status5, and the entry at position 1 and any after
            // position 5 are not used in the filter.
            foreach (var item in Utilities.Utils.BuchungStatusDic)
            {
                switch (cnt)
                {
                    case 0:
                        status1 = item.Value;
                        break;
                    case 2:
                        status2 = item.Value;
                        break;
                    case 3:
                        status3 = item.Value;
                        break;
                    case 4:
                        status4 = item.Value;
                        break;
                    case 5:
                        status5 = item.Value;
                        break;
                }

                cnt += 1;
            }

            // ToList weil eh normalerweise am WPF-Thread und man kann ein ObservableColection nicht im anderen Thread
            // fuellen
            _adminBuchungsProjekte = DBService.BDE.v_stundenerfProj
                .Where(o => o.txt_sys == status1 || o.txt_sys == status2 || o.txt_sys == status3 ||
                            o.txt_sys == status4 || o.txt_sys == status5)
                .OrderByDescending(o => o.proj_nr)
                .ThenBy(o => o.proj_name)
                .ThenBy(o => o.proj_id)
                .ToList();

            // A project is kept if its status is "aktiv" or "bill", or if it was updated at or
            // after this moment one year ago, whatever its status.
            _adminBuchungsProjekteDatum = DBService.BDE.v_stundenerfProjDatum
                .Where(o => o.txt_sys == "aktiv" || o.txt_sys == "bill" || o.proj_updatedatum >= DateTime.Now.AddYears(-1))
                .OrderByDescending(o => o.proj_nr)
                .ThenBy(o => o.proj_name)
                .ThenBy(o => o.proj_id)
                .ToList();


            // Derived in memory from the already loaded admin rows, so no further database query
            // is made.
            _userBuchungsProjekte = _adminBuchungsProjekte.Where(o => o.adr_id == Utilities.Utils.AdrId)
                .OrderByDescending(o => o.proj_nr)
                .ThenBy(o => o.proj_name)
                .ToList();

            // einige Projekte sind mehrfach, weil Projekt mehrere Adressen hat
            cnt = 0;
            foreach (var proj in _userBuchungsProjekte.ToList())
            {
                if (cnt == proj.proj_id)
                    _userBuchungsProjekte.Remove(proj);
                cnt = proj.proj_id;
            }

            cnt = 0;
            foreach (var proj in _adminBuchungsProjekte.ToList())
            {
                if (cnt == proj.proj_id)
                    _adminBuchungsProjekte.Remove(proj);
                cnt = proj.proj_id;
            }

            cnt = 0;
            foreach (var proj in _adminBuchungsProjekteDatum.ToList())
            {
                if (cnt == proj.proj_id)
                    _adminBuchungsProjekteDatum.Remove(proj);
                cnt = proj.proj_id;
            }


            // kein globaler Admin -> nur eigene Kunden zeigen
            if (!Utilities.Utils.isGlobalAdmin)
            {
                foreach (var item in _userBuchungsProjekte.ToList())
                {
                    if (!Utilities.Utils.KundeProjekte.Contains(item.proj_id))
                        _userBuchungsProjekte.Remove(item);
                }
                foreach (var item in _adminBuchungsProjekte.ToList())
                {
                    if (!Utilities.Utils.KundeProjekte.Contains(item.proj_id))
                        _adminBuchungsProjekte.Remove(item);
                }
                foreach (var item in _adminBuchungsProjekteDatum.ToList())
                {
                    if (!Utilities.Utils.KundeProjekte.Contains(item.proj_id))
                        _adminBuchungsProjekteDatum.Remove(item);
                }
            }

            // The collections are created only when they do not yet exist. Later reloads reuse the
            // same instances, so existing bindings stay attached.
            if (_userBuchungsProjekteComboAuswahl == null)
                _userBuchungsProjekteComboAuswahl = new System.Collections.ObjectModel.ObservableCollection<ComboBoxItem>();
            if (_adminBuchungsProjekteComboAuswahl == null)
                _adminBuchungsProjekteComboAuswahl = new System.Collections.ObjectModel.ObservableCollection<ComboBoxItem>();
            // BeginInvoke queues the work and returns at once. The caller, possibly on the UI
            // thread, therefore releases the lock before LoadDataInGuiTread tries to take it.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(LoadDataInGuiTread));
        }

        /// <summary>
        /// Rebuilds both combo collections from the current lists with gui_name and id, keeping the
        /// order of the lists.
        /// </summary>
        private static void LoadDataInGuiTread()
        {
            // Runs on the dispatcher after LoadData released the lock, so it takes the lock again
            // while it reads the lists that a reload or change event may modify meanwhile.
            lock (TableLock.v_projadr_lock)
            {
                //ObservableCollection kann nicht im anderen Thread gefuellt werden
                _userBuchungsProjekteComboAuswahl.Clear();
                foreach (var item in _userBuchungsProjekte)
                {
                    _userBuchungsProjekteComboAuswahl.Add(new ComboBoxItem()
                    { gui_name = item.proj_guiname, id = item.proj_id });
                }

                _adminBuchungsProjekteComboAuswahl.Clear();
                // True fills the admin combo from the booking-status list. False fills it from the
                // date-filtered list.
                if (LoadAllProjects)
                {
                    foreach (var item in _adminBuchungsProjekte)
                    {
                        // Applies the same customer-project restriction that LoadData already
                        // applied to the lists, so for non-global admins the combo shows only
                        // their own customers' projects.
                        if (!Utilities.Utils.isGlobalAdmin && !Utilities.Utils.KundeProjekte.Contains(item.proj_id))
                            continue;
                        _adminBuchungsProjekteComboAuswahl.Add(new ComboBoxItem()
                        { gui_name = item.proj_guiname, id = item.proj_id });
                    }
                }
                else
                {
                    foreach (var item in _adminBuchungsProjekteDatum)
                    {
                        if (!Utilities.Utils.isGlobalAdmin && !Utilities.Utils.KundeProjekte.Contains(item.proj_id))
                            continue;
                        _adminBuchungsProjekteComboAuswahl.Add(new ComboBoxItem()
                        { gui_name = item.proj_guiname, id = item.proj_id });
                    }
                }
            }
        }
    }
}
