/*
 * Keeps one shared cached list of v_per rows ordered by per_nr, loaded lazily from DBService.BDE
 * and, for users who are not global admins, limited to rows whose standort_id is in
 * Utils.KundeStandorte. The static constructor subscribes to UpdateEvents, so that new, deleted,
 * renamed or renumbered personnel patch the cached rows in place rather than triggering a reload.
 * Setting RelaodPersonalAuswahl makes the next read of PersonalAuswahl reload the list under
 * TableLock.v_per_lock. LoadPersonenAuswahlAsync reloads on a background worker, but only after a
 * first load has happened. The event handlers do nothing while no list is cached.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BDEModel;
using MELVELIX.Utilities;

namespace MELVELIX.Service;

public static class TablePer
{
    /// <summary>
    /// Null until the first load; every handler treats null as nothing cached and returns.
    /// </summary>
    private static List<v_per>? _personalAuswahl;

    static TablePer()
    {
        UpdateEvents.NewPersonalEvent += NewPersonalEvent;
        UpdateEvents.DeletePersonalEvent += DeletePersonalEvent;
        UpdateEvents.ChangePersonalNameEvent += ChangePersonalNameEvent;
        UpdateEvents.ChangePersonalNrEvent += ChangePersonalNrEvent;
    }

    public static bool RelaodPersonalAuswahl { get; set; }

    public static List<v_per> PersonalAuswahl
    {
        get
        {
            lock (TableLock.v_per_lock)
            {
                // Loads on first access or when the flag is set, then clears the flag so later
                // reads reuse the cache.
                if (_personalAuswahl == null || RelaodPersonalAuswahl) LoadPersonenAuswahl(null, null);
                RelaodPersonalAuswahl = false;
                return _personalAuswahl!;
            }
        }
    }

    public static List<VPer> PersonalAuswahlRapper
    {
        get
        {
            List<VPer> result = new List<VPer>();
            // Each call builds a new list of new VPer wrappers around the cached rows.
            foreach (v_per v_Per in PersonalAuswahl) result.Add(new VPer { DB = v_Per });
            return result;
        }
    }

    public static void LoadPersonenAuswahlAsync()
    {
        // With nothing cached there is nothing to refresh; the first PersonalAuswahl read performs
        // the load.
        if (_personalAuswahl == null) return;

        BackgroundWorker bw = new BackgroundWorker();
        bw.DoWork += LoadPersonenAuswahl;
        bw.RunWorkerAsync();
    }

    private static void LoadPersonenAuswahl(object? sender, DoWorkEventArgs? doWorkEventArgs)
    {
        lock (TableLock.v_per_lock)
        {
            // With KundeStandorte {1, 3}, rows with standort_id 2 are dropped and the per_nr order
            // is kept.
            if (!Utils.isGlobalAdmin)
            {
                _personalAuswahl = new List<v_per>();
                List<v_per> list =
                    DBService.BDE.v_per.OrderBy(o => o.per_nr).ToList();
                foreach (var vPer in list)
                {
                    if (Utils.KundeStandorte.Contains(vPer.standort_id)) _personalAuswahl.Add(vPer);
                }
            }
            else
            {
                _personalAuswahl = DBService.BDE.v_per.OrderBy(o => o.per_nr).ToList();
            }
        }
    }

    private static void ChangePersonalNrEvent(int perId, int perNr)
    {
        if (_personalAuswahl == null) return;

        var p = _personalAuswahl.Where(o => o.per_id == perId).FirstOrDefault();
        if (p == null) return;

        p.per_nr = perNr;
        // Rebuilds the display name from the new number and the stored adr_name.
        p.per_name = Utils.GetPerGuiName(p.per_nr, p.adr_name);
    }

    private static void ChangePersonalNameEvent(int adrId, string vorname, string nachname)
    {
        if (_personalAuswahl == null) return;

        var p = _personalAuswahl.Where(o => o.adr_id == adrId).FirstOrDefault();
        if (p == null) return;

        // Stored as surname, a space, then first name, so a later renumbering rebuilds per_name
        // consistently.
        p.adr_name = $"{nachname} {vorname}";
        p.per_name = Utils.GetPerGuiName(p.per_nr, vorname, nachname);
    }

    private static void DeletePersonalEvent(int perId)
    {
        if (_personalAuswahl == null) return;

        var p = _personalAuswahl.Where(o => o.per_id == perId).FirstOrDefault();
        if (p == null) return;

        _personalAuswahl.Remove(p);
    }

    private static void NewPersonalEvent(per p)
    {
        if (_personalAuswahl == null) return;

        // An id already cached is ignored, so repeated events add no duplicates.
        var v = _personalAuswahl.Where(o => o.per_id == p.per_id).FirstOrDefault();
        if (v != null) return;

        lock (TableLock.v_per_lock)
        {
            // Reads the matching v_per row from the database; if none exists, nothing is added.
            var pers = DBService.BDE.v_per.Where(o => o.per_id == p.per_id).FirstOrDefault();
            if (pers != null) _personalAuswahl.Add(pers);
        }
    }
}
