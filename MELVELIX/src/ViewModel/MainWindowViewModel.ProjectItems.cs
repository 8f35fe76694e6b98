/*
 * Builds the project tree in the outlook-style project bar from the cached panel-bar rows: one
 * top-level item per project, with nested offer and order items under it. GenerateProjektItemsHelp
 * is the shared builder. Its ref pair projId/projektItem carries the current project from one call
 * to the next, so callers must feed each project's rows one after another. CreateOutlookItem makes
 * the sub-items and subscribes to their renames, which are written back to the database. The file
 * also records the user's recently opened projects and computes an hourly rate from closed orders'
 * cockpit figures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using static MELVELIX.Utilities.Constants;
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using System.ComponentModel;

namespace MELVELIX.ViewModel
{
    public partial class MainWindowViewModel : BaseViewModel
    {
        private static readonly Brush _normalBrush = Brushes.Black;

        /// <summary>
        /// Picks one top-level structure row (no projstrukt_idfrom) for a project, trying statuses
        /// in a fixed priority: active order, active offer, order in calculation, billing, payment
        /// receipt, closed order, declined offer. Within a status the alphabetically first name
        /// wins. If none match, it returns any row of the project, which may be a child row, or
        /// null when the project has no rows.
        /// </summary>
        private v_projekteInPanelbar GetFirstProjStrukt(int projId)
        {
            v_projekteInPanelbar node = null;

            //wenn projekt geschlossen jedoch nur letztes Projekt anzeigen
            node = TableProj.AllePanelbarProjekte.Where(p => p.proj_id == projId && p.txt_teilprojstatus_id == TableTxt.GetAuftragStatusAktivId()
                && p.teilprojekt_type == "auftragstatus" && !p.projstrukt_idfrom.HasValue).OrderBy(p => p.projstrukt_name).FirstOrDefault();
            if (node != null) //Auftrag soll angezeigt werden
            {
                return node;
            }

            node = TableProj.AllePanelbarProjekte.Where(p => p.proj_id == projId && p.txt_teilprojstatus_id == TableTxt.GetOfferteStatusAktivId()
                && p.teilprojekt_type == "offertstatus" && !p.projstrukt_idfrom.HasValue).OrderBy(p => p.projstrukt_name).FirstOrDefault();
            if (node != null) //Offerte soll angezeigt werden
            {
                return node;
            }

            node = TableProj.AllePanelbarProjekte.Where(p => p.proj_id == projId && p.txt_teilprojstatus_id == TableTxt.GetAuftragStatusKalkulationId()
                && p.teilprojekt_type == "auftragstatus" && !p.projstrukt_idfrom.HasValue).OrderBy(p => p.projstrukt_name).FirstOrDefault();
            if (node != null) //Auftrag 'in Kalkulation' soll angezeigt werden
            {
                return node;
            }

            node = TableProj.AllePanelbarProjekte.Where(p => p.proj_id == projId && p.txt_teilprojstatus_id == TableTxt.GetAuftragStatusAbrechnungId()
                && p.teilprojekt_type == "auftragstatus" && !p.projstrukt_idfrom.HasValue).OrderBy(p => p.projstrukt_name).FirstOrDefault();
            if (node != null) //Auftrag 'in Abrechnung' soll angezeigt werden
            {
                return node;
            }

            node = TableProj.AllePanelbarProjekte.Where(p => p.proj_id == projId && p.txt_teilprojstatus_id == TableTxt.GetAuftragStatusZahlungseingangId()
                && p.teilprojekt_type == "auftragstatus" && !p.projstrukt_idfrom.HasValue).OrderBy(p => p.projstrukt_name).FirstOrDefault();
            if (node != null) //Auftrag 'in Zahlungseingang' soll angezeigt werden
            {
                return node;
            }

            node = TableProj.AllePanelbarProjekte.Where(p => p.proj_id == projId && p.txt_teilprojstatus_id == TableTxt.GetAuftragStatusGeschlossenId()
                && p.teilprojekt_type == "auftragstatus" && !p.projstrukt_idfrom.HasValue).OrderBy(p => p.projstrukt_name).FirstOrDefault();
            if (node != null) //'Geschlossenen' Auftrag soll angezeigt werden
            {
                return node;
            }

            node = TableProj.AllePanelbarProjekte.Where(p => p.proj_id == projId && p.txt_teilprojstatus_id == TableTxt.GetOfferteStatusAbsageId()
                && p.teilprojekt_type == "offertstatus" && !p.projstrukt_idfrom.HasValue).OrderBy(p => p.projstrukt_name).FirstOrDefault();
            if (node != null) //'Absage' Offerte soll angezeigt werden
            {
                return node;
            }

            //Default:
            //ersten Eintrag des Projekts zeigen
            node = TableProj.AllePanelbarProjekte
                .Where(p => p.proj_id == projId).FirstOrDefault();
            return node;
        }

        /// <summary>
        /// Adds a single project at the top of the bar, expanded, then loads its sub-projects and
        /// recolours it. Starting projId at 0 forces the helper to build a new project item.
        /// </summary>
        private void GenerateletzteProjektItems(int proj_id)
        {
            int projId = 0;
            OutlookBarItem projektItem = null;

            v_projekteInPanelbar row = TableProj.AllePanelbarProjekte.Where(p => p.proj_id == proj_id && p.projstrukt_idfrom == null).FirstOrDefault();

            // Projects without a top-level structure row are not shown.
            if (row == null) return;
            GenerateProjektItemsHelp(row, ref projektItem, ref projId, true, true);

            LoadTeilprojekte(projektItem);

            SetClosedToViolet(projektItem);
        }

        /// <summary>
        /// Blue marks a project with open hours (openStd) and is never overridden here. A project
        /// turns violet when every child is "close" or "absage", and also when it has no children,
        /// because FirstOrDefault over an empty list gives null. A violet project goes back to
        /// black once an open child exists.
        /// </summary>
        public void SetClosedToViolet(OutlookBarItem projektItem)
        {
            if (projektItem == null || projektItem.TextBrush == Brushes.Blue) return;

            OutlookBarItem offerte = projektItem.MenuItems.Where(o => o.VProj.teilprojekt_status != "close" && o.VProj.teilprojekt_status != "absage").FirstOrDefault();
            if (offerte == null)
                projektItem.TextBrush = Brushes.MediumVioletRed;
            else if (projektItem.TextBrush == Brushes.MediumVioletRed)
                projektItem.TextBrush = Brushes.Black;
        }

        /// <summary>
        /// Rebuilds the bar from the documents with the given status, showing only projects that
        /// also appear in the top-ten list. The helper's duplicate check stops a project from being
        /// added twice when several documents point to it.
        /// </summary>
        private void GenerateFilteredProjektDoks(int statusId)
        {
            int projId = 0;
            OutlookBarItem projektItem = null;
            ProjektOutlookItems.Clear();
            foreach (dok d in DBService.BDE.dok.Where(o => o.txt_status_id == statusId).ToList())
            {
                foreach (v_projekteInPanelbar row in TableProj.TopTenPanelbarProjekte.Where(o => o.proj_id == d.proj_id))
                {
                    GenerateProjektItemsHelp(row, ref projektItem, ref projId, false);
                }
            }
        }

        /// <summary>
        /// A null artId matches any type and statusId -1 matches any status. Sorting by proj_nr
        /// keeps each project's rows together, which the running projId in the helper depends on.
        /// </summary>
        private void GenerateFilteredProjektItems(int statusId, int? artId)
        {
            int projId = 0;
            OutlookBarItem projektItem = null;
            ProjektOutlookItems.Clear();
            foreach (v_projekteInPanelbar row in TableProj.AllePanelbarProjekte.Where(p => (artId == null || p.txt_teilprojart_id == artId) && (statusId == -1 || p.txt_teilprojstatus_id == statusId))
                    .OrderByDescending(p => p.proj_nr).ThenBy(p => p.projstrukt_name))
            {
                v_projekteInPanelbar parent = row;
                // A matching child row is replaced by its parent structure, so the bar shows the
                // top-level offer or order that contains the match.
                if (row.projstrukt_idfrom.HasValue) parent = TableProj.AllePanelbarProjekte.Where(o => o.projstrukt_id == row.projstrukt_idfrom).FirstOrDefault();
                GenerateProjektItemsHelp(parent, ref projektItem, ref projId, false);
            }
        }

        /// <summary>
        /// Called once per row. The first row of a new project id creates the project item. Each
        /// row with a structure then adds at most one top-level structure item, along with that
        /// item's whole child subtree.
        /// </summary>
        private void GenerateProjektItemsHelp(v_projekteInPanelbar row, ref OutlookBarItem projektItem, ref int projId, bool insertFirst, bool expand = false)
        {
            if (projId != row.proj_id)
            {
                string komm = string.IsNullOrEmpty(row.kundenName) ? "" : row.kundenName;

                projektItem = new OutlookBarItem
                {
                    Id = null,
                    ProjId = row.proj_id,
                    Name = GetProjektName(row.proj_nr, komm, row.proj_name),
                    Action = OutlookBarActions.Proj_Projekt,
                    Parent = null,
                    TextBrush = row.openStd ? Brushes.Blue : Brushes.Black,
                    BackgroundBrush = row.hastermin == 1 ? _terminBrusch : Brushes.Transparent,
                    VProj = row,
                    Data = this
                };

                // If the project is already listed, the existing item is expanded and the method
                // stops. projId is not updated in this case, so the next row of the same project
                // takes this branch again.
                if (ProjektOutlookItems.Where(p => p.ProjId == row.proj_id).Count() > 0)
                {
                    ProjektOutlookItems.Where(p => p.ProjId == row.proj_id).First().IsExpanded = true;
                    return;
                }
                else if (insertFirst)
                    ProjektOutlookItems.Insert(0, projektItem);
                else
                    ProjektOutlookItems.Add(projektItem);
                projId = row.proj_id;
                projektItem.IsExpanded = expand;
            }
            // A projstrukt_id of 0 means the row yields only the project item.
            if (row.projstrukt_id == 0) return;
            // Several rows can share one structure. The first one creates the item, and a later
            // row owned by the current user replaces its VProj.
            OutlookBarItem item = projektItem.MenuItems.Where(o => o.VProj.projstrukt_id == row.projstrukt_id).FirstOrDefault();
            if (item == null)
            {
                OutlookBarItem stuktItem = CreateOutlookItem(row, projektItem); ;
                // The structure is hidden when the user's profile grants the right "none" on its
                // action (Proj_Offerte or Proj_Auftrag). Its children are then skipped as well.
                if (projektItem != null && Utils.ProfileList.Where(o => o.profileaction_itemname == stuktItem.Action.ToString()
                        && o.profiledetail_right == ProfileRight.none.ToString()).FirstOrDefault() == null)
                {
                    projektItem.MenuItems.Add(stuktItem);
                    InsertAuftragChilds(stuktItem);
                }
            }
            else if (row.user_id == Utils.UserId)
            {
                item.VProj = row;
            }
        }

        /// <summary>
        /// Adds the children of item depth-first, matching rows whose projstrukt_idfrom equals the
        /// item's Id. Sorting by name and then id keeps rows of the same structure next to each
        /// other, so childId can spot repeats. Only the current user's repeat row replaces VProj.
        /// Children get no profile-right check.
        /// </summary>
        private void InsertAuftragChilds(OutlookBarItem item)
        {
            int childId = 0;
            OutlookBarItem stuktItem = null;
            foreach (v_projekteInPanelbar row in TableProj.AllePanelbarProjekte.Where(o => o.projstrukt_idfrom == item.Id).OrderBy(o => o.projstrukt_name).ThenBy(o => o.projstrukt_id))
            {
                if (childId != row.projstrukt_id)
                {
                    stuktItem = CreateOutlookItem(row, item);
                    item.MenuItems.Add(stuktItem);
                    InsertAuftragChilds(stuktItem);
                    childId = row.projstrukt_id;
                }
                else if (row.user_id == Utils.UserId && stuktItem != null)
                {
                    stuktItem.VProj = row;
                }
            }
        }

        /// <summary>
        /// Template structures (projstrukt_vorlage true) are Marked and drawn in forest green, all
        /// others in black. A missing status is passed to the icon lookup as 0, and a missing
        /// no-time-tracking flag as false.
        /// </summary>
        private OutlookBarItem CreateOutlookItem(v_projekteInPanelbar row, OutlookBarItem parent)
        {
            OutlookBarItem stuktItem = new OutlookBarItem
            {
                Id = row.projstrukt_id,
                ProjId = row.proj_id,
                Name = row.projstrukt_name,
                Action = row.teilprojekt_type == "offertstatus" ? OutlookBarActions.Proj_Offerte : OutlookBarActions.Proj_Auftrag,
                Parent = parent,
                Marked = row.projstrukt_vorlage == null ? false : row.projstrukt_vorlage.Value,
                Icon = Utils.GetProjektIcon(row.txt_teilprojstatus_id == null ? 0 : row.txt_teilprojstatus_id.Value,
                    row.projstrukt_idfrom, row.projstrukt_keineStundenerfassung == null ? false : row.projstrukt_keineStundenerfassung.Value),
                VProj = row,
                TextBrush = row.projstrukt_vorlage == null ? Brushes.Black : row.projstrukt_vorlage.Value ? Brushes.ForestGreen : Brushes.Black
            };
            // This subscription is what makes an in-place rename reach the database.
            stuktItem.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OutlookItemPropertyChanged);
            return stuktItem;
        }

        /// <summary>
        /// Only Name changes are handled. The structure is looked up by item.Id and saved right
        /// away, one SaveChanges per rename. Project-level items have a null Id and find no row.
        /// </summary>
        private void OutlookItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
            {
                OutlookBarItem item = sender as OutlookBarItem;
                if (item != null)
                {
                    projstrukt s = DBService.BDE.projstrukt.Where(o => o.projstrukt_id == item.Id).FirstOrDefault();
                    if (s != null)
                    {
                        s.projstrukt_name = item.Name;
                        DBService.BDE.UpdateObject(s);
                        DBService.BDE.SaveChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Sets the current user's last-access time for the project, adding a row if none exists
        /// yet. The list is then trimmed.
        /// </summary>
        private void saveLastOpenedProject(int projId)
        {
            letzteprojekte lp = DBService.BDE.letzteprojekte.Where(p => p.proj_id == projId && p.user_id == Utils.UserId).FirstOrDefault();
            if (lp == null)
            {
                lp = new letzteprojekte();
                lp.proj_id = projId;
                lp.user_id = Utils.UserId;
                lp.letzter_aufruf = DateTime.Now;
                DBService.BDE.AddToletzteprojekte(lp);
            }
            else
            {
                lp.letzter_aufruf = DateTime.Now;
                DBService.BDE.UpdateObject(lp);
            }
            var letzte = DBService.BDE.letzteprojekte.Where(p => p.user_id == Utils.UserId);
            // Once there are more than 30 rows, the 31st most recent timestamp becomes the cutoff,
            // and only older rows are deleted. This keeps 31 entries, or more when timestamps tie.
            if (letzte.Count() > 30)
            {
                DateTime letztes_datum = DBService.BDE.letzteprojekte.Where(p => p.user_id == Utils.UserId).OrderByDescending(p => p.letzter_aufruf).Skip(30).First().letzter_aufruf;
                var loschen = DBService.BDE.letzteprojekte.Where(p => p.user_id == Utils.UserId && p.letzter_aufruf < letztes_datum).ToList();
                loschen.ForEach(p => DBService.BDE.DeleteObject(p));
            }
            // While articles or projects are loading, saving is skipped. The pending add, update
            // and delete stay in the context until a later SaveChanges.
            if (!Utils.artikelLoading && !Utils.projekteLoading) DBService.BDE.SaveChanges();
        }

        /// <summary>
        /// Computes an hourly rate for ActualProjektId from its closed orders. The net is revenue
        /// actual minus each section's material actuals; the hours are the sum of each section's
        /// actual hours. For example, 10000 revenue, 2000 material and 40 hours give 200.
        /// </summary>
        private void updateStundensatz()
        {
            double einnahmen = 0;
            double stunden = 0;
            // The cockpit tab is refreshed for the current project before its items are built.
            CockpitContext.UpdateTab(ActualProjektId);
            var auftrag = DBService.BDE.projstrukt.Where(t => t.proj_id == ActualProjektId && t.txt_projstatus_id == TableTxt.GetAuftragStatusGeschlossenId()).ToList();
            foreach (projstrukt eineStruktur in auftrag)
            {
                CockbitItem item = CockpitContext.CreateCockpitItems(eineStruktur);
                CockbitItem einnahme = item.Childs.Where(c => c.ItemType == CockbitItemType.Einnahme).FirstOrDefault();
                // ToList never returns null, so in the check below only einnahme can actually be
                // null.
                List<CockbitItem> abschnitte = item.Childs.Where(c => c.ItemType == CockbitItemType.Kosten).FirstOrDefault().Childs.Where(c => c.ItemType == CockbitItemType.Abschnitt).ToList();
                if (einnahme != null && abschnitte != null)
                {
                    einnahmen = einnahmen + einnahme.IstF;
                    foreach (CockbitItem abschnitt in abschnitte)
                    {
                        foreach (CockbitItem material in abschnitt.Childs.Where(a => a.ItemType == CockbitItemType.Material))
                        {
                            einnahmen = einnahmen - material.IstF;
                        }
                        foreach (CockbitItem stunde in abschnitt.Childs.Where(a => a.ItemType == CockbitItemType.Stunden))
                        {
                            stunden = stunden + stunde.IstH.GetValueOrDefault();
                        }
                    }
                }
            }
            // The rate is cleared instead of computed when there are no hours or the net is not
            // positive, which also avoids dividing by zero.
            if (stunden > 0 && einnahmen > 0)
                ProjektDatenContext.Stundensatz = einnahmen / stunden;
            else
                ProjektDatenContext.Stundensatz = null;
        }
    }
}
