/*
 * Drives navigation and filtering in the Outlook-style side bar of the main window. It can jump to
 * a project structure or an address category, and can rebuild or narrow the project panel from
 * search text. It also creates a bookkeeping from a template, sets sub-project status down a tree,
 * shows article info and adds new offer structures. The project filters read
 * TableProj.AllePanelbarProjekte, skip rows already shown using a dictionary of top-level items
 * and a set of "projId.projstruktId" keys, and add the rest through GenerateProjektItemsHelp.
 * GoToAdress stores its target ids in fields that SelectAdresse reads, either at once or later
 * through Utils.GotoAdressModel. Methods that write to DBService.BDE then mirror the change into
 * OutlookBarItem objects and notify UpdateEvents.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Controls;
using BDEModel;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.GanttView;
using MELVELIX.Service;
using MELVELIX.Utilities;
using static MELVELIX.Utilities.Constants;
using MELVELIX.View;
using System.Windows;
using MELVELIX.Properties;
using System.Resources;

namespace MELVELIX.ViewModel
{
    public partial class MainWindowViewModel : BaseViewModel
    {
        /// <summary>
        /// Switches the bar to projects and expands the project item. It opens the child whose Id
        /// equals projStruktId; if no child matches, the project stays expanded and no page is
        /// opened.
        /// </summary>
        public void GoToProjectStrukt(int projId, int projStruktId)
        {
            SelectOutlookItem?.Invoke(OutlookBarMainItems.Projekte);
            // A project not yet listed in the bar is generated on demand. If that also yields
            // null, nothing further happens.
            OutlookBarItem projektItem = this.ProjektOutlookItems.Where(o => o.ProjId == projId).FirstOrDefault() ?? GenerateNewProjektItem(projId);

            if (projektItem != null)
            {
                projektItem.IsExpanded = true;
                // Only direct children are searched; deeper structure levels are not reached.
                OutlookBarItem projStruktItem = projektItem.MenuItems.Where(o => o.Id == projStruktId).FirstOrDefault();
                if (projStruktItem != null)
                {
                    SelectedProjektOutlookItem = projStruktItem;
                    OpenNewPage(projStruktItem, false);
                }
            }
        }

        #region -------------- GoToAdress  --------------
        // Der Aufruf dieser Methode wird in die Warteschlange gestellt, um vom Frame aus aufgerufen zu werden!
        public void GoToAdress(int? adrId, int katId, int? katIdIntern)
        {
            // Only the first address root is used. When the list is empty, the target ids are not
            // stored and nothing is opened.
            this.SelectOutlookItem?.Invoke(OutlookBarMainItems.Adressen);
            if (this.AdressenOutlookItems.FirstOrDefault() != null)
            {
                OutlookBarItem adressenItem = AdressenOutlookItems[0];
                OutlookKatHierarchyConverter conv = new OutlookKatHierarchyConverter();
                // Kept in fields so SelectAdresse can read them whether it runs now or is
                // triggered later.
                this._goToAdressKatId = katId;
                this._goToAdressAdrId = adrId;
                // Falls MenuItems ist schon erstellt dann direkt zuspringen. ansonsten in der Warteschlange stellen!
                if (adressenItem.MenuItems.Any() == false)
                    Utils.GotoAdressModel = this;
                else
                    SelectAdresse(adressenItem);
            }
        }
        /// <summary>
        /// Picks the child whose Id equals the stored category id, and the last match wins if
        /// several match. With no match, the root passed in is opened itself. It then loads that
        /// category into AdressenContext (Id null becomes 0) and selects the stored address id,
        /// which may be null.
        /// </summary>
        public void SelectAdresse(OutlookBarItem outlookItem)
        {
            foreach (OutlookBarItem adressenItem in outlookItem.MenuItems)
            {
                if (this._goToAdressKatId == adressenItem.Id)
                    outlookItem = adressenItem;
            }
            OpenNewPage(outlookItem, false);
            this.AdressenContext.SelectedEinteilung = outlookItem;
            this.AdressenContext.Reload = true;
            this.AdressenContext.Update(outlookItem.Id.GetValueOrDefault(), outlookItem.Name);
            this.AdressenContext.SetSelectedAdress(this._goToAdressAdrId);
            // Clearing the queued reference marks the pending jump as done, so it does not run
            // again.
            Utils.GotoAdressModel = null;
        }
        #endregion

        #region -------------- Filter Commands --------------
        /// <summary>
        /// Merges search hits into the existing project bar instead of replacing it, so callers
        /// clear ProjektOutlookItems first when only hits should remain.
        /// </summary>
        public void ExecuteProjektFilterAction(bool unscharfeSuche)
        {
            BusyIndicator.SetBusy();

            // Trimmed and upper-cased, e.g. " ab 12 " becomes "AB 12".
            string filter = ProjektFilter.Trim().ToUpper();
            // Only distinct proj_id values are used below, so this ordering (proj_nr descending
            // first) sets the order in which new projects are appended.
            var searchResults = TableProj.SearchProjekt(filter, unscharfeSuche)
                                         .OrderByDescending(p => p.proj_nr).ThenBy(p => p.proj_id)
                                         .ThenBy(p=>p.projstrukt_name).ToList();
            // Selection is dropped before the item list changes underneath it.
            this.SelectedProjektOutlookItem = null;
            // Shared across all passes and passed by reference to GenerateProjektItemsHelp
            // together with pItem. It is set to the project id only when that project already has
            // an item.
            int oldPId = 0;
            // Index of what is already shown. Top-level items are keyed by project id, with the
            // first item kept on duplicates, and children by a composite key, e.g. project 12 with
            // structure 340 gives "12.340". Rows already present are skipped, so repeated additive
            // searches do not duplicate entries.
            var existingItems = new Dictionary<int, OutlookBarItem>();
            var existingSubItems = new HashSet<string>();
            foreach (var item in this.ProjektOutlookItems)
            {
                if (!existingItems.ContainsKey(item.VProj.proj_id))
                    existingItems.Add(item.VProj.proj_id, item);
                foreach (var subItem in item.MenuItems)
                    existingSubItems.Add(subItem.VProj.proj_id + "." + subItem.VProj.projstrukt_id);

            }
            // Each hit project is processed in seven passes over its top-level structures
            // (projstrukt_idfrom null), each sorted by name. The order is active orders, active
            // offers, calculation, billing, payment received, closed orders and declined offers,
            // which fixes the order children are appended.
            foreach (int pId in searchResults.Select(p => p.proj_id).Distinct())
            {
                foreach (v_projekteInPanelbar v in TableProj.AllePanelbarProjekte.Where(o => o.proj_id == pId && o.txt_teilprojstatus_id == TableTxt.GetAuftragStatusAktivId() && o.teilprojekt_type == "auftragstatus" && o.projstrukt_idfrom == null).OrderBy(o => o.projstrukt_name))
                {
                    if (!existingSubItems.Contains(v.proj_id + "." + v.projstrukt_id))
                    {
                        // TryGetValue leaves pItem null when the project has no item yet. The item
                        // coming back from the helper is then recorded below.
                        if (existingItems.TryGetValue(v.proj_id, out OutlookBarItem pItem))
                            oldPId = v.proj_id;

                        GenerateProjektItemsHelp(v, ref pItem, ref oldPId, true, false);
                        SetClosedToViolet(pItem);
                        
                        // Registering the item lets later rows of the same project reuse it
                        // instead of producing a second project entry.
                        if (!existingItems.ContainsKey(v.proj_id))
                            existingItems.Add(v.proj_id, pItem);
                    }
                }
                // Active offers; offer rows carry teilprojekt_type "offertstatus" rather than
                // "auftragstatus".
                foreach (v_projekteInPanelbar v in TableProj.AllePanelbarProjekte.Where(o => o.proj_id == pId && o.txt_teilprojstatus_id == TableTxt.GetOfferteStatusAktivId() && o.teilprojekt_type == "offertstatus" && o.projstrukt_idfrom == null).OrderBy(o => o.projstrukt_name))
                {
                    if (!existingSubItems.Contains(v.proj_id + "." + v.projstrukt_id))
                    {
                        if (existingItems.TryGetValue(v.proj_id, out OutlookBarItem pItem))
                            oldPId = v.proj_id;

                        GenerateProjektItemsHelp(v, ref pItem, ref oldPId, true, false);
                        SetClosedToViolet(pItem);

                        if (!existingItems.ContainsKey(v.proj_id))
                            existingItems.Add(v.proj_id, pItem);
                    }
                }
                // Orders in calculation status, handled with the same skip and register steps.
                foreach (v_projekteInPanelbar v in TableProj.AllePanelbarProjekte.Where(o => o.proj_id == pId && o.txt_teilprojstatus_id == TableTxt.GetAuftragStatusKalkulationId() && o.teilprojekt_type == "auftragstatus" && o.projstrukt_idfrom == null).OrderBy(o => o.projstrukt_name))
                {
                    if (!existingSubItems.Contains(v.proj_id + "." + v.projstrukt_id))
                    {
                        if (existingItems.TryGetValue(v.proj_id, out OutlookBarItem pItem))
                            oldPId = v.proj_id;

                        GenerateProjektItemsHelp(v, ref pItem, ref oldPId, true, false);
                        SetClosedToViolet(pItem);

                        if (!existingItems.ContainsKey(v.proj_id))
                            existingItems.Add(v.proj_id, pItem);
                    }
                }
                // Orders in billing status.
                foreach (v_projekteInPanelbar v in TableProj.AllePanelbarProjekte.Where(o => o.proj_id == pId && o.txt_teilprojstatus_id == TableTxt.GetAuftragStatusAbrechnungId() && o.teilprojekt_type == "auftragstatus" && o.projstrukt_idfrom == null).OrderBy(o => o.projstrukt_name))
                {
                    if (!existingSubItems.Contains(v.proj_id + "." + v.projstrukt_id))
                    {
                        if (existingItems.TryGetValue(v.proj_id, out OutlookBarItem pItem))
                            oldPId = v.proj_id;

                        GenerateProjektItemsHelp(v, ref pItem, ref oldPId, true, false);
                        SetClosedToViolet(pItem);

                        if (!existingItems.ContainsKey(v.proj_id))
                            existingItems.Add(v.proj_id, pItem);
                    }
                }
                // Orders whose payment has been received.
                foreach (v_projekteInPanelbar v in TableProj.AllePanelbarProjekte.Where(o => o.proj_id == pId && o.txt_teilprojstatus_id == TableTxt.GetAuftragStatusZahlungseingangId() && o.teilprojekt_type == "auftragstatus" && o.projstrukt_idfrom == null).OrderBy(o => o.projstrukt_name))
                {
                    if (!existingSubItems.Contains(v.proj_id + "." + v.projstrukt_id))
                    {
                        if (existingItems.TryGetValue(v.proj_id, out OutlookBarItem pItem))
                            oldPId = v.proj_id;

                        GenerateProjektItemsHelp(v, ref pItem, ref oldPId, true, false);
                        SetClosedToViolet(pItem);

                        if (!existingItems.ContainsKey(v.proj_id))
                            existingItems.Add(v.proj_id, pItem);
                    }
                }
                // Closed orders.
                foreach (v_projekteInPanelbar v in TableProj.AllePanelbarProjekte.Where(o => o.proj_id == pId && o.txt_teilprojstatus_id == TableTxt.GetAuftragStatusGeschlossenId() && o.teilprojekt_type == "auftragstatus" && o.projstrukt_idfrom == null).OrderBy(o => o.projstrukt_name))
                {
                    if (!existingSubItems.Contains(v.proj_id + "." + v.projstrukt_id))
                    {
                        if (existingItems.TryGetValue(v.proj_id, out OutlookBarItem pItem))
                            oldPId = v.proj_id;

                        GenerateProjektItemsHelp(v, ref pItem, ref oldPId, true, false);
                        SetClosedToViolet(pItem);

                        if (!existingItems.ContainsKey(v.proj_id))
                            existingItems.Add(v.proj_id, pItem);
                    }
                }
                // Declined offers, the last pass, again matched on "offertstatus".
                foreach (v_projekteInPanelbar v in TableProj.AllePanelbarProjekte.Where(o => o.proj_id == pId && o.txt_teilprojstatus_id == TableTxt.GetOfferteStatusAbsageId() && o.teilprojekt_type == "offertstatus" && o.projstrukt_idfrom == null).OrderBy(o => o.projstrukt_name))
                {
                    if (!existingSubItems.Contains(v.proj_id + "." + v.projstrukt_id))
                    {
                        if (existingItems.TryGetValue(v.proj_id, out OutlookBarItem pItem))
                            oldPId = v.proj_id;

                        GenerateProjektItemsHelp(v, ref pItem, ref oldPId, true, false);
                        SetClosedToViolet(pItem);

                        if (!existingItems.ContainsKey(v.proj_id))
                            existingItems.Add(v.proj_id, pItem);
                    }
                }
            }
            // If the project open in ProjektDatenContext is no longer in the bar, e.g. after an
            // exclusive filter, the frame falls back to the empty page.
            if (this.ProjektDatenContext != null && this.ProjektDatenContext.Proj != null && !this.ProjektOutlookItems.Any(p => p.ProjId == this.ProjektDatenContext.Proj.proj_id))
            {
                this.ActualFrame = "LeerPage.xaml";
            }
        }

        public void CancelProjektFilterAction()
        {
            // Discards the filtered state by rebuilding the full project list.
            GenerateProjektItems();
        }

        public void AdditiveProjektFilterAction()
        {
            // Keeps the current items and adds exact-search hits.
            ExecuteProjektFilterAction(false);
        }

        public void ExclusiveProjektFilterAction()
        {
            // Clearing first leaves only the hits of this search.
            ProjektOutlookItems.Clear();
            ExecuteProjektFilterAction(false);
        }

        public void FuzzyProjektFilterAction()
        {
            // Same as the exclusive filter but with fuzzy search.
            ProjektOutlookItems.Clear();
            ExecuteProjektFilterAction(true);
        }

        public void ReductiveProjektFilterAction()
        {
            // A copy is iterated because removing from the collection while enumerating it would
            // throw. Only top-level names are tested, case-insensitively via upper-casing, and an
            // empty filter removes nothing since every name contains "".
            var items = ProjektOutlookItems.ToList();
            foreach (var item in items)
            {
                if (!item.Name.ToUpper().Contains(ProjektFilter.Trim().ToUpper()))
                    ProjektOutlookItems.Remove(item);
            }
        }

        /// <summary>
        /// Matches top-level structures whose name contains the upper-cased filter, or whose id
        /// text equals it; e.g. "340" hits id 340 and any name containing "340". The filter is not
        /// trimmed here. Rows are merged one by one with the same skip logic as the project filter.
        /// </summary>
        public void ExecuteTeilprojektFilterAction()
        {
            BusyIndicator.SetBusy();

            string filter = TeilprojektFilter.ToUpper();
            var searchResults = TableProj.AllePanelbarProjekte
                                        .Where(o => !o.projstrukt_idfrom.HasValue && ((o.projstrukt_name != null && o.projstrukt_name.ToUpper().Contains(filter)) || o.projstrukt_id.ToString() == filter))
                                        .OrderByDescending(o=>o.proj_nr).ThenBy(o=>o.proj_id).ThenBy(o=>o.projstrukt_name)
                                        .ToList();
            this.SelectedProjektOutlookItem = null;
            int oldPId = 0;
            var existingItems = new Dictionary<int, OutlookBarItem>();
            var existingSubItems = new HashSet<string>();
            foreach (var item in this.ProjektOutlookItems)
            {
                if (!existingItems.ContainsKey(item.VProj.proj_id))
                    existingItems.Add(item.VProj.proj_id, item);

                foreach (var subItem in item.MenuItems)
                    existingSubItems.Add(subItem.VProj.proj_id + "." + subItem.VProj.projstrukt_id);
            }
            foreach (var searchResult in searchResults)
            {
                if (!existingSubItems.Contains(searchResult.proj_id + "." + searchResult.projstrukt_id))
                {
                    if (existingItems.TryGetValue(searchResult.proj_id, out OutlookBarItem pItem))
                        oldPId = searchResult.proj_id;

                    GenerateProjektItemsHelp(searchResult, ref pItem, ref oldPId, false, true);
                    SetClosedToViolet(pItem);

                    if (!existingItems.ContainsKey(searchResult.proj_id))
                        existingItems.Add(searchResult.proj_id, pItem);
                }
            }
        }
        public void RemoveProjectsAction()
        {
            ProjektOutlookItems.Clear();
        }


        public void ExecuteFilterReferenznummer()
        {
            // The page is only reopened when another item is selected, so an open project page is
            // not reloaded before filtering.
            if (this.SelectedProjektOutlookItem != this.ProjektOutlookBarItem)
            {
                this.SelectedProjektOutlookItem = this.ProjektOutlookBarItem;
                OpenNewPage(this.ProjektOutlookBarItem, false);
            }
            ProjektViewContext.DoExecuteReferenznummerFilter(ReferenznummerFilter);
        }

        #endregion

        #region -------------- Buchaltung --------------
        /// <summary>
        /// menu.Id is a buchfile id whose buchvalue serves as the template; without one, nothing is
        /// created. Cancelling the name prompt also aborts before any folder or record exists.
        /// </summary>
        public void TemplateMenuAction(ContextMenuItem menu)
        {
            BusyIndicator.SetBusy();
            var buchMenu = DBService.BDE.buchvalue.FirstOrDefault(o => o.buchfile_id == menu.Id);
            if (buchMenu != null)
            {
                string buchaltungName = "";

                if (!BDEMessage.ShowInput("Neue Buchhaltung", "Bitte geben Sie den Namen für die neue Buchhaltung ein:", ref buchaltungName))
                    return;

                  // Neues Ordner für die neue Buchhaltung erstellen!
                string ordnerName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Buchhaltung");
                if (!Directory.Exists(ordnerName))
                    Directory.CreateDirectory(ordnerName);

                // Only the folder name is sanitized; the database record keeps the name as typed.
                ordnerName = Path.Combine(ordnerName, Utils.RemoveIlegaleCharackter(buchaltungName));
                if (!Directory.Exists(ordnerName))
                    Directory.CreateDirectory(ordnerName);

                // Neue Buchhaltung erstellen
                var newBuchaltung = new BDEModel.buchhaltung() { buchhaltung_name = buchaltungName };
                DBService.BDE.AddTobuchhaltung(newBuchaltung);
                // Saved before continuing because the generated buchhaltung_id is needed for the
                // bar item and the new file.
                DBService.BDE.SaveChanges();

                // Neue Buchhaltung in OutlookBar hinzufügen
                OutlookBarItem buchOutlookItem = new OutlookBarItem()
                {
                    Name = newBuchaltung.buchhaltung_name,
                    Id = newBuchaltung.buchhaltung_id,
                    Action = OutlookBarActions.BuchhaltungMainOutlookItem,
                    Data = newBuchaltung,
                };
                this.BuchhaltungOutlookItems.Add(buchOutlookItem);

                // Buchhaltung Template in neue Buchhaltung kopieren
                var newBuchfile = new BDEModel.buchfile() { buchfile_name = menu.Text, buchfile_template = false, buchhaltung_id = newBuchaltung.buchhaltung_id };
                DBService.BDE.AddTobuchfile(newBuchfile);
                // Saved again so buchfile_id exists for the value row.
                DBService.BDE.SaveChanges();
                // The cached file list is only extended when it has already been loaded.
                if (this.BuchhaltungContext.AllFiles != null)
                    this.BuchhaltungContext.AllFiles.Add(newBuchfile);
                // Copies the template content into the new file.
                var newBuchvalue = new BDEModel.buchvalue() { buchfile_id = newBuchfile.buchfile_id, buchvalue_val = buchMenu.buchvalue_val };
                DBService.BDE.AddTobuchvalue(newBuchvalue);
                DBService.BDE.SaveChanges();

                // Selektiert die neue Buchhaltung und öffne Buchhaltung Seite
                SelectedBuchhaltungItem = buchOutlookItem;
                OpenNewPage(buchOutlookItem, false);

            }
        }

        #endregion

        /// <summary>
        /// Diese Funktion setzt den Status für ein ProjektStrukt in einer rekursiven weise, bis der kein Childitems hat.
        /// </summary>
        /// <param name="barItem">Die OutlookBarItem als Root, wo der Prozess fängt und wird in alle tiefe weiter gerufen falls es vorhanden ist.</param>
        /// <param name="statusId">Die Id von der gewüschten Status, auf der Datenbank.</param>
        /// <param name="statusSysText">Update ist notwendig auf der Typ von dem Status.</param>
        public bool SetTeilprojektStatus(OutlookBarItem barItem, int statusId, string statusSysText)
        {
            // Returns false for a null item or when unreleased hours block the change; otherwise
            // true, even if no database row was found.
            if (barItem == null)
                return false;

            // Any status other than "aktiv" needs every hour entry of this structure released. A
            // single open entry aborts before anything is written, children included.
            if (statusSysText != "aktiv")
            {
                // check ob zu dem projektstruktur noch freizugebende std vorhanden sind!
                var projStruktStd = DBService.BDE.std.FirstOrDefault(o => o.projstrukt_id == barItem.Id && o.std_freigabe == false);
                if (projStruktStd != null)
                {
                    BDEMessage.ShowInfo("Das Teilprojekt hat noch offene Stunden, bitte kontrollieren Sie diese zuerst!");
                    return false;
                }
            }


            // If the row is missing, the item is left unchanged but the children are still
            // processed.
            BDEModel.projstrukt projStruktur = DBService.BDE.projstrukt.FirstOrDefault(o => o.projstrukt_id == barItem.Id);
            if (projStruktur != null)
            {
                projStruktur.txt_projstatus_id = statusId;
                // Änderung speichern
                DBService.BDE.UpdateObject(projStruktur);
                DBService.BDE.SaveChanges();
                // Änderung in Outlook aktualisieren
                barItem.VProj.txt_teilprojstatus_id = projStruktur.txt_projstatus_id;
                barItem.VProj.teilprojekt_status = statusSysText;
                barItem.Icon = Utils.GetProjektIcon(projStruktur.txt_projstatus_id, projStruktur.projstrukt_idfrom ,barItem.VProj?.projstrukt_keineStundenerfassung??false);
                UpdateProjekt(barItem.ProjId, false, true);
                // Alle andere Reiter die auf dem gleichen Projekt geöffnet sind updaten
                UpdateEvents.ChangeProjektStrukt(projStruktur);
            }

            // Method recursive aufrufen falls ein Child vorhanden ist, ansonsten fürs child rufen.
            foreach (var childItem in barItem.MenuItems)
            {
                // Only children of the same ProjektTypSys are updated, and a child blocked by open
                // hours does not stop its siblings.
                if (childItem.ProjektTypSys == barItem.ProjektTypSys)
                {
                    SetTeilprojektStatus(childItem, statusId, statusSysText);
                }
            }
            // Falls das letzte Teilprojekt geschlossen wird, wird das gesamte Projekt im Outlook automatisch ausgeblendet.
            if (TableTxt.Prirero && statusId == TableTxt.GetAuftragStatusGeschlossenId())
            {
                // FirstOrDefault returns null only when every sibling, this item included, now has
                // statusId. For example, three siblings all closed trigger the project update.
                // This check needs barItem.Parent to be set and runs again at each recursion
                // level.
                if (barItem.Parent.MenuItems.FirstOrDefault(o => o.VProj.txt_teilprojstatus_id != statusId) == null)
                {
                    UpdateProjekt(barItem.ProjId, true, false);
                }
            }
            return true;
        }

        #region -------------- Artikel Menu  --------------

        /// <summary>
        /// Never returns null: an empty list without an article, one info entry with one.
        /// </summary>
        public IEnumerable GetArtikelMenuItems(Artikel artikel)
        {
            List<ContextMenuItem> menuItems = new List<ContextMenuItem>();
            if (artikel != null)
            {
                menuItems.Add(new ContextMenuItem() { Text = "Info anzeigen", Action = ContextMenuActions.Art_ShowInfo, IconPath = "../images/information2.ico" });
            }
            return menuItems;
        }

        public void ArtikelMenuClick(ContextMenuItem menu, Artikel artikel)
        {
            // Only the info action is handled; it opens a modal window, and other actions do
            // nothing.
            switch (menu.Action)
            {
                case ContextMenuActions.Art_ShowInfo:
                    ArtikelInfoViewModel viewModel = new ArtikelInfoViewModel() { Art = artikel.Art };
                    ArtikelInfoWindow window = new ArtikelInfoWindow() { DataContext = viewModel };
                    window.ShowDialog();
                    break;
            }
        }
        #endregion

        #region -------------- Offerte Logik --------------
        public OutlookBarItem NeueOfferte(OutlookBarItem item, string newName, OutlookBarActions action, int? statusId, int? idFrom = null)
        {
            // Defaults the accounting year to the current year.
            return NeueOfferte(item, newName, action, statusId, idFrom, DateTime.Today.Year);
        }

        public OutlookBarItem NeueOfferte(OutlookBarItem item, string newName, OutlookBarActions action, int? statusId, int? idFrom, int vJahr)
        {
            // A null statusId is stored as 0.
            var projStruktur = new BDEModel.projstrukt() { proj_id = item.ProjId, projstrukt_verrechnungsjahr = vJahr, projstrukt_name = newName, txt_projstatus_id = statusId ?? 0, projstrukt_changedTime = DateTime.Now, projstrukt_idfrom = idFrom };
            DBService.BDE.AddToprojstrukt(projStruktur);
            // Saved first so projstrukt_id is generated before the panel view row is read by it.
            DBService.BDE.SaveChanges();
            UpdateEvents.ChangeProjektStrukt(projStruktur);

            // The view row must exist after the save, since its projstrukt_keineStundenerfassung
            // is read without a null check.
            BDEModel.v_projekteInPanelbar structVProj = DBService.BDE.v_projekteInPanelbar.Where(o => o.projstrukt_id == projStruktur.projstrukt_id).FirstOrDefault();
            OutlookBarItem outlookItem = new OutlookBarItem()
            {
                Id = projStruktur.projstrukt_id,
                ProjId = projStruktur.proj_id,
                Name = newName,
                Action = action,
                Parent = item,
                Icon = Utils.GetProjektIcon(statusId.GetValueOrDefault(), idFrom, structVProj.projstrukt_keineStundenerfassung ?? false),
                VProj = structVProj
            };
            // The new item becomes a child of the given item, which is also set as its Parent.
            item.MenuItems.Add(outlookItem);
            // Creating an order also signals an address change for the project.
            if (action == OutlookBarActions.Proj_Auftrag)
                UpdateEvents.ChangeProjektAdressen(outlookItem.ProjId);

            return outlookItem;
        }

        #endregion
    }
}
