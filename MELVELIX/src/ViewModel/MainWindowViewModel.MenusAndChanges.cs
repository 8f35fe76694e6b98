/*
 * Builds and updates the navigation side of the main window: it launches external helper programs,
 * works out which outlook bar sections the current user's profile allows, assembles the project
 * context menus (filters, recently opened projects, order status changes), and keeps existing bar
 * items in step when projects, structure nodes, customer names or address assignments change. The
 * permission checks read Utils.ProfileList. An entry with right "none" hides the named item. A
 * "write" or "user" entry decides whether a status-change item is offered, and a "user" entry also
 * requires the user to be project lead. UpdateProjekt saves timestamp and status through
 * DBService.BDE, and ReloadProjekteExecute rebuilds the project lists, the cached offer view model
 * and the other tabs.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace MELVELIX.ViewModel
{
    public partial class MainWindowViewModel : BaseViewModel
    {
        #region menus

        /// <summary>
        /// Tries three locations in a fixed order and starts the first executable found: the
        /// configured file under the current directory, then the 32-bit program files path, then
        /// the 64-bit one. If none exists, it starts a web page through the shell, which opens it
        /// in the default browser.
        /// </summary>
        private void StartTeamviewer()
        {
            BusyIndicator.SetBusy();
            // Path.Combine returns the setting unchanged when the setting is already an absolute
            // path, so the configured value may be either relative or absolute.
            if (File.Exists(Path.Combine(Environment.CurrentDirectory, Properties.Settings.Default.TeamViewer)))
                Process.Start(Path.Combine(Environment.CurrentDirectory, Properties.Settings.Default.TeamViewer));
            else if (File.Exists("C:\\Program Files (x86)\\TeamViewer\\TeamViewer.exe"))
                Process.Start("C:\\Program Files (x86)\\TeamViewer\\TeamViewer.exe");
            else if (File.Exists("C:\\Program Files\\TeamViewer\\TeamViewer.exe"))
                Process.Start("C:\\Program Files\\TeamViewer\\TeamViewer.exe");
            else Process.Start("https://www.teamviewer.com/de/");
        }

        /// <summary>
        /// Opens the configured manual file with its associated program only when the file exists.
        /// A missing file produces no message.
        /// </summary>
        private void StartBedienungsanleitung()
        {
            BusyIndicator.SetBusy();
            if (File.Exists(Path.Combine(Environment.CurrentDirectory, Properties.Settings.Default.Bedienungsanleitung)))
                Process.Start(Path.Combine(Environment.CurrentDirectory, Properties.Settings.Default.Bedienungsanleitung));
        }

        /// <summary>
        /// Each flag is true unless the profile list holds an entry for that item name whose right
        /// is "none". A missing entry therefore means visible, and several matching entries act the
        /// same as one.
        /// </summary>
        private void SetOutlookVisibiliy()
        {
            ProjekteMainOutlookItem = Utils.ProfileList.Where(o => o.profileaction_itemname == "ProjekteMainOutlookItem" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null;
            AdministrationMainOutlookItem = Utils.ProfileList.Where(o => o.profileaction_itemname == "AdministrationMainOutlookItem" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null;
            RecyclingMainOutlookItem = Utils.ProfileList.Where(o => o.profileaction_itemname == "RecyclingMainOutlookItem" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null;
            AdressenMainOutlookItem = Utils.ProfileList.Where(o => o.profileaction_itemname == "AdressenMainOutlookItem" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null;
            StundenerfassungMainOutlookItem = Utils.ProfileList.Where(o => o.profileaction_itemname == "StundenerfassungMainOutlookItem" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null;
            SystemMainOutlookItem = Utils.ProfileList.Where(o => o.profileaction_itemname == "SystemMainOutlookItem" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null;
            BerechtigungenMainOutlookItem = Utils.ProfileList.Where(o => o.profileaction_itemname == "BerechtigungenMainOutlookItem" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null;
            BuchhaltungMainOutlookItem = Utils.ProfileList.Where(o => o.profileaction_itemname == "BuchhaltungMainOutlookItem" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null;
            AnlassMainOutlookItem = Utils.ProfileList.Where(o => o.profileaction_itemname == "AnlassMainOutlookItem" && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null;
        }

        /// <summary>
        /// Maps an order status id to its context-menu action name and grants access unless the
        /// profile marks that action with right "none". A status id matching none of the five ids
        /// leaves the action empty, so the lookup then searches for entries with an empty item
        /// name.
        /// </summary>
        private bool CheckBerechtigung(int statusId)
        {
            string action = "";
            if (statusId == TableTxt.GetAuftragStatusAktivId()) action = Constants.ContextMenuActions.Proj_AuftragAktiv.ToString();
            else if (statusId == TableTxt.GetAuftragStatusAbrechnungId()) action = Constants.ContextMenuActions.Proj_AuftragAbrechnung.ToString();
            else if (statusId == TableTxt.GetAuftragStatusKalkulationId()) action = Constants.ContextMenuActions.Proj_AuftragCalc.ToString();
            else if (statusId == TableTxt.GetAuftragStatusZahlungseingangId()) action = Constants.ContextMenuActions.Proj_AuftragZahlung.ToString();
            else if (statusId == TableTxt.GetAuftragStatusGeschlossenId()) action = Constants.ContextMenuActions.Proj_AuftragClose.ToString();
            bool pass = Utils.ProfileList.Where(o => o.profileaction_itemname == action && o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null;
            return pass;
        }

        /// <summary>
        /// Three outcomes, traced: with no "write" and no "user" entry for the action, the result
        /// is false. With only a "write" entry, it is true. With a "user" entry, with or without
        /// "write", it is true only when Utils.IsProjektleiter accepts the project, so the "user"
        /// entry takes precedence.
        /// </summary>
        private bool ShowMenu(Constants.ContextMenuActions action, int projektId)
        {
            bool superUser = Utils.ProfileList.Where(o => o.profileaction_itemname == action.ToString() && o.profiledetail_right == Constants.ProfileRight.write.ToString()).FirstOrDefault() == null;
            bool user = Utils.ProfileList.Where(o => o.profileaction_itemname == action.ToString() && o.profiledetail_right == Constants.ProfileRight.user.ToString()).FirstOrDefault() != null;
            if (superUser && !user) return false;
            else if (user && !Utils.IsProjektleiter(projektId)) return false;
            return true;
        }

        /// <summary>
        /// Adds the filter menus only for the project start node; every other bar item gets
        /// nothing. Top-level items carry the bar item or a status text in Data, and leaf items
        /// carry a status id in Data and an object-type id in Id.
        /// </summary>
        private void InsertFilterMenus(List<ContextMenuItem> menuItems, OutlookBarItem outlookItem)
        {
            if (outlookItem.Action == Constants.OutlookBarActions.Proj_StartKnoten)
            {
                ContextMenuItem item = new ContextMenuItem() { Text = "Standardansicht", IconPath = "/MELVELIX;component/images/redo.ico", Action = Constants.ContextMenuActions.Proj_StandardFilter, Data = outlookItem };
                menuItems.Add(item);
                item = new ContextMenuItem() { Text = "Favoriten", IconPath = "/MELVELIX;component/images/favorit.ico", Action = Constants.ContextMenuActions.Proj_FavoritenFilter, Data = outlookItem };
                menuItems.Add(item);
                // This item and its status sub-items are always built, but the item is attached to
                // the menu only when Utils.isBDE is set.
                item = new ContextMenuItem() { Text = "Offertefilter", IconPath = "/MELVELIX;component/images/document.ico", Action = Constants.ContextMenuActions.Proj_OfferteFilter, Data = "offertstatus" };
                if (Utils.isBDE) menuItems.Add(item);
                foreach (var q in TableTxt.GetArtAuswahl("offertstatus"))
                {
                    ContextMenuItem conItem = new ContextMenuItem() { Text = q.txt_name, IconPath = Utils.GetProjektIcon(q.txt_id, null, outlookItem.VProj?.projstrukt_keineStundenerfassung ?? false), Action = Constants.ContextMenuActions.Proj_OfferteFilterItem, Data = q.txt_id };
                    item.SubItems.Add(conItem);
                    // Under each offer status, one entry per object type is added, sorted by name.
                    // With three statuses and four object types, this gives twelve leaf entries.
                    foreach (var f in TableTxt.Txt.Where(o => o.txt_art == "objektart").OrderBy(o => o.txt_name))
                    {
                        conItem.SubItems.Add(new ContextMenuItem() { Text = f.txt_name, Action = Constants.ContextMenuActions.Proj_OfferteFilterItem, Data = q.txt_id, Id = f.txt_id });
                    }
                }

                item = new ContextMenuItem() { Text = "Auftragsfilter", IconPath = "/MELVELIX;component/images/worker.ico", Action = Constants.ContextMenuActions.Proj_AuftragFilter, Data = "projstatus" };
                menuItems.Add(item);
                foreach (var q in TableTxt.GetArtAuswahl("auftragstatus"))
                {
                    var subItem = new ContextMenuItem() { Text = q.txt_name, IconPath = Utils.GetProjektIcon(q.txt_id, null, outlookItem.VProj?.projstrukt_keineStundenerfassung ?? false), Action = Constants.ContextMenuActions.Proj_AuftragFilterItem, Data = q.txt_id };
                    item.SubItems.Add(subItem);
                    foreach (var f in TableTxt.Txt.Where(o => o.txt_art == "objektart").OrderBy(o => o.txt_name))
                    {
                        subItem.SubItems.Add(new ContextMenuItem() { Text = f.txt_name, Action = Constants.ContextMenuActions.Proj_AuftragFilterItem, Data = q.txt_id, Id = f.txt_id });
                    }
                }
                // The document filter follows the same rule as the offer filter: its sub-items are
                // always filled, but the item is shown only when Utils.isBDE is set.
                item = new ContextMenuItem() { Text = "Dokumentfilter", IconPath = "/MELVELIX;component/images/worker.ico", Action = Constants.ContextMenuActions.Proj_DokFilter, Data = "projstatus" };
                if (Utils.isBDE) menuItems.Add(item);
                foreach (var q in TableTxt.GetArtAuswahl("dokstatus"))
                {
                    ContextMenuItem conItem = new ContextMenuItem() { Text = q.txt_name, Action = Constants.ContextMenuActions.Proj_DokFilter, Data = q.txt_id };
                    item.SubItems.Add(conItem);
                }
                item = new ContextMenuItem() { Text = "zuletzt geöffnete Projekte", IconPath = "/MELVELIX;component/images/worker.ico", Action = Constants.ContextMenuActions.Proj_DokFilter, Data = "projstatus" };
                menuItems.Add(item);
                // Recent projects are listed in the order the query returns them. An entry is
                // skipped when its project no longer appears in the panel bar view, and a null
                // customer name is replaced by an empty string before the label is built.
                foreach (var proj in DBService.BDE.letzteprojekte.Where(lp => lp.user_id == Utils.UserId))
                {
                    v_projekteInPanelbar pro = DBService.BDE.v_projekteInPanelbar.Where(ap => ap.proj_id == proj.proj_id).FirstOrDefault();
                    if (pro != null)
                    {
                        string kundenName = string.IsNullOrEmpty(pro.kundenName) ? "" : pro.kundenName;
                        ContextMenuItem conItem = new ContextMenuItem() { Text = GetProjektName(pro.proj_nr, kundenName, pro.proj_name), Action = Constants.ContextMenuActions.Proj_letzteProjekteFilter, Data = pro.proj_id };
                        item.SubItems.Add(conItem);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the "Status ändern" submenu only for top-level projects, which have no
        /// projstrukt_idfrom, and only when the user may act on the project's current status.
        /// </summary>
        private void InsertAuftragStatusMenus(List<ContextMenuItem> menuItems, OutlookBarItem outlookItem)
        {
            if (outlookItem.VProj.projstrukt_idfrom != null) return;
            if (!CheckBerechtigung(outlookItem.VProj.txt_teilprojstatus_id.GetValueOrDefault())) return;
            // A "noCalc" config value of "JA", compared without regard to case, removes the
            // calculation target from the submenu.
            bool noCalc = TableTxt.GetTxt("config", "noCalc").txt_name.ToUpper() == "JA" ? true : false;
            var changeItem = new ContextMenuItem() { Text = "Status ändern", IconPath = @"/MELVELIX;component/images/changeStatus.ico", Action = Constants.ContextMenuActions.Proj_AuftragAktiv, Data = outlookItem };
            bool insert = false;
            var item = new ContextMenuItem() { Text = "Auftrag auf Aktiv setzen", IconPath = @"/MELVELIX;component/images/worker.ico", Action = Constants.ContextMenuActions.Proj_AuftragAktiv, Data = outlookItem };
            // Each of the five targets is offered only if it differs from the current system
            // status and ShowMenu allows it. Example: with status "aktiv", noCalc set to "JA" and
            // full rights, the submenu lists Abrechnung, Zahlungseingang and Geschlossen.
            if (outlookItem.ProjektStatusSys != "aktiv" && ShowMenu(item.Action, outlookItem.ProjId))
            {
                changeItem.SubItems.Add(item);
                insert = true;
            }
            item = new ContextMenuItem() { Text = "Auftrag auf Kalkulation setzen", IconPath = @"/MELVELIX;component/images/worker_calc.ico", Action = Constants.ContextMenuActions.Proj_AuftragCalc, Data = outlookItem };
            if (outlookItem.ProjektStatusSys != "calc" && !noCalc && ShowMenu(item.Action, outlookItem.ProjId))
            {
                changeItem.SubItems.Add(item);
                insert = true;
            }
 
            item = new ContextMenuItem() { Text = "Auftrag auf Abrechnung setzen", IconPath = @"/MELVELIX;component/images/worker_abrechnen.ico", Action = Constants.ContextMenuActions.Proj_AuftragAbrechnung, Data = outlookItem };
            if (outlookItem.ProjektStatusSys != "bill" && ShowMenu(item.Action, outlookItem.ProjId))
            {
                changeItem.SubItems.Add(item);
                insert = true;
            }
            item = new ContextMenuItem() { Text = "Auftrag auf Zahlungseingang setzen", IconPath = @"/MELVELIX;component/images/worker_zahlung.ico", Action = Constants.ContextMenuActions.Proj_AuftragZahlung, Data = outlookItem };
            if (outlookItem.ProjektStatusSys != "pay" && ShowMenu(item.Action, outlookItem.ProjId))
            {
                changeItem.SubItems.Add(item);
                insert = true;
            }
            item = new ContextMenuItem() { Text = "Auftrag auf Geschlossen setzen", IconPath = @"/MELVELIX;component/images/worker_disabled.ico", Action = Constants.ContextMenuActions.Proj_AuftragClose, Data = outlookItem };
            if (outlookItem.ProjektStatusSys != "close" && ShowMenu(item.Action, outlookItem.ProjId))
            {
                changeItem.SubItems.Add(item);
                insert = true;
            }
            // The parent is added only when at least one target survived, so the menu never shows
            // an empty status submenu.
            if (insert) menuItems.Add(changeItem);
        }

        /// <summary>
        /// For an insert, it creates a bar item when the project has none, or else renames the
        /// existing item. For a removal, it drops the item if present. In both cases it then
        /// updates the time-recording project selection.
        /// </summary>
        private void ChangeProjekte(proj item, bool insert)
        {
            OutlookBarItem barItem = ProjektOutlookItems.Where(o => o.ProjId == item.proj_id).FirstOrDefault();
            if (insert)
            {
                if (barItem == null) InsertNewProjektAoutlookItem(item);
                else
                {
                    string kundenName = "";
                    // The customer name comes from the cached panel bar projects. If the project
                    // is not there yet, the label is built with an empty customer name.
                    v_projekteInPanelbar proj = TableProj.AllePanelbarProjekte.Where(o => o.proj_id == item.proj_id).FirstOrDefault();
                    if (proj != null) kundenName = proj.kundenName;
                    barItem.Name = GetProjektName(item.proj_nr, kundenName, item.proj_name);
                }
            }
            else
            {
                if (barItem != null)
                {
                    ProjektOutlookItems.Remove(barItem);
                }
            }
            UpdateProjektauswahlStundenerfassung(item, insert);
        }

        /// <summary>
        /// Relabels the project's bar item after a customer name change. Projects without a bar
        /// item are ignored.
        /// </summary>
        private void ChangeKundenName(v_projekteInPanelbar proj)
        {
            OutlookBarItem barItem = ProjektOutlookItems.Where(o => o.ProjId == proj.proj_id).FirstOrDefault();
            if (barItem != null)
            {
                barItem.Name = GetProjektName(proj.proj_nr, proj.kundenName, proj.proj_name);
            }
        }

        /// <summary>
        /// Copies the new structure status into the matching child menu item's view row, looked up
        /// by project id first and then by structure id.
        /// </summary>
        private void ChangeProjektStruk(projstrukt item, bool insert)
        {
            OutlookBarItem barItem = ProjektOutlookItems.Where(o => o.ProjId == item.proj_id).FirstOrDefault();
            if (barItem != null)
            {
                var projStruktItem = barItem.MenuItems.Where(o => o.Id == item.projstrukt_id).FirstOrDefault();
                if (projStruktItem != null)
                {
                    projStruktItem.VProj.txt_teilprojstatus_id = item.txt_projstatus_id;
                }
            }
        }

        /// <summary>
        /// Searches all project bar items for the structure node and recomputes its icon from the
        /// new status and parent link. It stops after the first match.
        /// </summary>
        private void ChangeProjekjtstruktStatus(projstrukt item)
        {
            foreach (OutlookBarItem projItem in ProjektOutlookItems)
            {
                var barItem = projItem.MenuItems.Where(o => o.Id == item.projstrukt_id).FirstOrDefault();
                if (barItem != null)
                {
                    barItem.Icon = Utils.GetProjektIcon(item.txt_projstatus_id, item.projstrukt_idfrom, barItem.VProj?.projstrukt_keineStundenerfassung ?? false);
                    return;
                }
            }
        }
       
        /// <summary>
        /// Keeps the "Projektsicht" list in time recording in step with the current user's address
        /// assignment: the entry is removed when the user is no longer assigned and inserted at the
        /// top when a new assignment appears.
        /// </summary>
        private void ChangeProjektAdresse(int projId)
        {
            OutlookBarItem proj = StundenerfassungOutlookItems.Where(o => o.Name == "Projektsicht").FirstOrDefault();
            if (proj != null)
            {
                OutlookBarItem outlookItem = proj.MenuItems.Where(o => o.Id == projId).FirstOrDefault();
                v_stundenerfProj item = DBService.BDE.v_stundenerfProj.Where(o => o.proj_id == projId && o.adr_id == Utils.AdrId).FirstOrDefault();
                if (item == null && outlookItem != null) proj.MenuItems.Remove(outlookItem);
                if (item != null && outlookItem == null)
                {
                    // The label is the project number and name separated by a comma, for example
                    // "1042, Umbau".
                    proj.MenuItems.Insert(0, new OutlookBarItem() { Action = Constants.OutlookBarActions.LstErf_Projektsicht_Projekt, Data = item, Id = item.proj_id, Name = item.proj_nr + ", " + item.proj_name, Parent = proj, TextBrush = _normalBrush });
                }
            }
        }

        #endregion menus

        /// <summary>
        /// Writes one formatted line to the console, indented by two spaces per level; indent 1
        /// gives two leading spaces.
        /// </summary>
        public static void Display(int indent, string format, params object[] param)
        {
            Console.Write(new string(' ', indent * 2));
            Console.WriteLine(format, param);
        }

        /// <summary>
        /// Sets the update date to now and, when updateStatus is true, sets the status to the
        /// active or passive id chosen by aktiv, then saves at once. An unknown project id does
        /// nothing.
        /// </summary>
        public void UpdateProjekt(int projId, bool updateStatus, bool aktiv = true)
        {
            proj item = TableProj.GetProjekt(projId);
            if (item != null)
            {
                try
                {
                    item.proj_updatedatum = DateTime.Now;

                    if (updateStatus)
                    {
                        item.txt_projstatus_id = aktiv ? TableTxt.GetProjektStatusAktivId() : TableTxt.GetProjektStatusPassivId();
                    }
                    DBService.BDE.UpdateObject(item);
                    DBService.BDE.SaveChanges();
                }
                catch (Exception ex)
                {
                    // Detaching removes the entity from the context's change tracking, so the
                    // rejected changes are not sent again by a later SaveChanges.
                    DBService.BDE.Detach(item);
                    BDEMessage.ShowError("Das Projekt '" + item.proj_nr + "' konnte nicht aktualisiert werden", ex);
                }
            }
        }

        #region methods

        /// <summary>
        /// Reloads the projects first and then runs the debtor update with a null argument.
        /// </summary>
        private void UpdateDebitorenExecute()
        {
            BusyIndicator.SetBusy();
            ReloadProjekteExecute();
            Topal.UpdateDebitor(null);
        }

        private void ReloadProjekteExecute()
        {
            // Before reloading, it writes the executing assembly's identity and each referenced
            // assembly's name, version, culture and public key token to the console.
            Assembly assem = Assembly.GetExecutingAssembly();

            Display(0, "Assembly identity={0}", assem.FullName);
            Display(1, "Codebase={0}", assem.CodeBase);
            Display(0, "Referenced assemblies:");
            foreach (AssemblyName name in assem.GetReferencedAssemblies())
            {
                // BitConverter.ToString renders the token as hyphen-separated hex pairs. An
                // assembly without a token yields an empty string.
                Display(1, @"Name={0}, Version={1}, Culture={2}, PublicKey token={3}", name.Name, name.Version, name.CultureInfo.Name,
                               BitConverter.ToString(name.GetPublicKeyToken()));
            }

            Display(0, "");

            BusyIndicator.SetBusy();
            TableProj.ReloadAllePanelbarProjekte(false);
            TableStundenerfProj.ReloadAsync();

            // Users with at least one favourite get the favourites-based project tree, and all
            // other users get the full project tree.
            if (DBService.BDE.favoriten.Where(f => f.user_id == Utils.UserId).Count() > 0)
            {
                GenerateFavoritenProjektItems();
            }
            else
            {
                GenerateProjektItems();
            }
            // Only an exact ProjektOfferteViewModel context counts, because GetType() does not
            // match subclasses. Its data is saved before the cached offer view models are cleared,
            // and then a fresh one is created for the same project and structure and navigated to.
            if (_currentContext != null && _currentContext.GetType() == typeof(ProjektOfferteViewModel))
            {
                ProjektOfferteContext.Save();
                Utils.ProjektOfferteViewModelDic?.Clear();
                ProjektOfferteContext = Utils.GetProjektOfferteViewModel(ActualProjektId, ActualProjektStruktId.GetValueOrDefault());
                GoToProjectStrukt(ActualProjektId, ActualProjektStruktId.GetValueOrDefault());
            }
            else Utils.ProjektOfferteViewModelDic?.Clear();

            // After the project lists, the address, ticket, document and creditor views are
            // refreshed so that they reflect the reloaded data.
            AdressenContext.ReloadAddressen.Execute(null);
            TicketübersichtContext.Reload();
            DokumentContext.UpdateTab();
            KreditorenContext.UpdateTab();
        }

        #endregion methods

        /// <summary>
        /// Opens the new-appointment dialog for a project and blocks until it closes. If the
        /// project is not in the panel bar cache, the name is built from null parts. TerminModel
        /// stays null unless the appointment overview window is open with a matching data context.
        /// </summary>
        private void AddTermin(int projektId)
        {
            var pro = TableProj.AllePanelbarProjekte.Where(o => o.proj_id == projektId).FirstOrDefault();
            var tvm = new NewTerminViewModel
            {
                TerminModel = _terminübersichtWindow?.DataContext as TerminübersichtViewModel,
                ProjektName = Utils.GetLabelTextWithSpace(pro?.proj_nr, pro?.proj_name),
                ProjektId = projektId
            };
            View.NewTerminWindow ntw = new View.NewTerminWindow
            {
                DataContext = tvm
            };
            ntw.ShowDialog();
        }
    }
}
