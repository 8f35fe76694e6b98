/*
 * Keeps two lists of people for the current user: the team already linked to them, and the staff
 * who can still be added. Team is built lazily from the user's link records and fills _teamDic
 * with the linked address ids. Auswahl reads Team first, so that set is ready before staff are
 * filtered against it. Context-menu clicks and drag-and-drop both go to Add and Remove. Those
 * methods save to the database first, then move the PlAdresse between the two lists and keep
 * _teamDic in step.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using GalaSoft.MvvmLight.Command;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using System.Collections.Generic;
using static MELVELIX.Utilities.Constants;
using System.Windows;
using System.Windows.Controls;
using System.Linq;

namespace MELVELIX.ViewModel
{
    public class ProjektMitarbeiterViewModel : BaseViewModel
    {
        private ObservableCollection<PlAdresse> _team;
        public ObservableCollection<PlAdresse> Team
        {
            get
            {
                // Built only on first access. A link record whose worker id is not in
                // AlleAdressenDic is skipped and gets no row.
                if (_team == null)
                {
                    _team = new ObservableCollection<PlAdresse>();
                    var list = new List<PlAdresse>();
                    foreach (var o in TableProjektleiterAdr.UserTeam)
                    {
                        if (TableAdr.AlleAdressenDic.TryGetValue(o.adr_id_arbeiter, out var a))
                        {
                            list.Add(new PlAdresse { Adr = a, PlAdr = o });
                            // The guard stops a second link record for the same worker from
                            // throwing on a duplicate key.
                            if (!_teamDic.ContainsKey(a.adr_id)) _teamDic.Add(a.adr_id, 0);
                        }
                    }
                    // The list is sorted by surname, then first name, only here; people added
                    // later through Add are appended at the end.
                    _team.AddRange(list.OrderBy(o => o.Adr.adr_nachname).ThenBy(o => o.Adr.adr_vorname));
                }
                return _team;
            }
        }

        private ObservableCollection<PlAdresse> _auswahl;
        public ObservableCollection<PlAdresse> Auswahl
        {
            get
            {
                if (_auswahl == null)
                {
                    _auswahl = new ObservableCollection<PlAdresse>();
                    // Reading Team fills _teamDic, which the filter below depends on.
                    var team = Team;
                    var list = new List<PlAdresse>();
                    var personalids = new Dictionary<int, int>();
                    // Only personnel periods that include today count. A null perreg_bis is
                    // treated as today, so an open period always passes.
                    foreach (var p in TablePer.PersonalAuswahl.Where(o=>DateTime.Today>= o.perreg_von && DateTime.Today <= (o.perreg_bis??DateTime.Today)))
                    {
                        // A null adr_id is stored as 0. The dictionary is used only as a set, so
                        // duplicates are ignored.
                        if (!personalids.ContainsKey(p.adr_id??0)) personalids.Add(p.adr_id??0, 0);
                    }
                    foreach (var a in TableAdr.GetKatAdressen(TableKat.PersonalId))
                    {
                        // A candidate must have the personnel category, an active period today and
                        // no team link.
                        if (!_teamDic.ContainsKey(a.adr_id) && personalids.ContainsKey(a.adr_id)) list.Add(new PlAdresse { Adr = a });
                    }
                    _auswahl.AddRange(list.OrderBy(o => o.Adr.adr_nachname).ThenBy(o => o.Adr.adr_vorname));
                }
                return _auswahl;
            }
        }

        /// <summary>
        /// Holds the address ids of everyone in Team. Only the keys matter, and every value is 0.
        /// </summary>
        private readonly Dictionary<int, int> _teamDic = new Dictionary<int, int>();


        #region MenuItems
        /// <summary>
        /// For the team list, this gives one remove entry when a row is given and an empty list
        /// when it is null.
        /// </summary>
        public IEnumerable GetLeftMenuItems(PlAdresse plAdresse)
        {
            var list = new List<ContextMenuItem>();
            if (plAdresse != null)
            {
                list.Add(new ContextMenuItem
                {
                    Text = $"Mitarbeiter '{plAdresse.Adr.adr_vorname} {plAdresse.Adr.adr_nachname}' entfernen",
                    IconPath = "../images/delete.ico",
                    Action = Constants.ContextMenuActions.Delete
                });
            }
            return list;
        }

        /// <summary>
        /// For the candidate list, this gives one add entry when a row is given and an empty list
        /// otherwise.
        /// </summary>
        public IEnumerable RightLeftMenuItems(PlAdresse plAdresse)
        {
            var list = new List<ContextMenuItem>();
            if (plAdresse != null)
            {
                list.Add(new ContextMenuItem
                {
                    Text = $"Mitarbeiter '{plAdresse.Adr.adr_vorname} {plAdresse.Adr.adr_nachname}' einfügen",
                    IconPath = "../images/add.ico",
                    Action = Constants.ContextMenuActions.Add
                });
            }
            return list;
        }

        /// <summary>
        /// Actions other than Add and Delete are ignored after the busy state is set.
        /// </summary>
        public void MenuClick(ContextMenuItem menu, PlAdresse plAdresse)
        {
            BusyIndicator.SetBusy();
            switch (menu.Action)
            {
                case Constants.ContextMenuActions.Add:
                    Add(plAdresse);
                    break;
                case Constants.ContextMenuActions.Delete:
                    Remove(plAdresse);
                    break;
            }
        }

        public void DragAndDropItems(ObservableCollection<object> selectedItems, bool add)
        {
            BusyIndicator.SetBusy();
            // The loop runs over a copy, so changes to selectedItems during Add or Remove cannot
            // break the enumeration.
            foreach (var h in selectedItems.ToList())
            {
                if (add)
                    Add(h as PlAdresse);
                else
                    Remove(h as PlAdresse);
            }
        }

        /// <summary>
        /// Links pa to the current user. Utils.AdrId falls back to 0 when it has no value.
        /// </summary>
        public void Add(PlAdresse pa)
        {
            try
            {
                pa.PlAdr = new projektleiteradr
                {
                    adr_id_pl = Utils.AdrId.GetValueOrDefault(),
                    adr_id_arbeiter = pa.Adr.adr_id
                };
                // The record is saved before any list changes, so a failed save leaves pa in
                // Auswahl.
                DBService.BDE.AddToprojektleiteradr(pa.PlAdr);
                DBService.BDE.SaveChanges();
                TableProjektleiterAdr.All.Add(pa.PlAdr);
                Auswahl.Remove(pa);
                Team.Add(pa);
                _teamDic.Add(pa.Adr.adr_id, 0);
            }
            catch (Exception e)
            {
                // On failure the new link is detached from the context and cleared from pa.
                BDEMessage.ShowError("Die Zuweisung konnte nicht ausgeführt werden", e);
                DBService.BDE.Detach(pa.PlAdr);
                pa.PlAdr = null;
            }
        }


        /// <summary>
        /// Deletes pa's link record, then moves pa back to the end of Auswahl, unsorted.
        /// </summary>
        public void Remove(PlAdresse pa)
        {
            try
            {
                DBService.BDE.DeleteObject(pa.PlAdr);
                DBService.BDE.SaveChanges();
                TableProjektleiterAdr.All.Remove(pa.PlAdr);
                // The link no longer exists, so pa no longer carries it.
                pa.PlAdr = null;
                Team.Remove(pa);
                Auswahl.Add(pa);
                _teamDic.Remove(pa.Adr.adr_id);
            }
            catch (Exception e)
            {
                // On failure the link is detached, but pa keeps its PlAdr and stays in Team.
                BDEMessage.ShowError("Die Zuweisung konnte nicht aufgehoben werden", e);
                DBService.BDE.Detach(pa.PlAdr);
            }
        }
        #endregion, Menus
    }
}
