/*
 * Runs the commands picked from the context menus of the navigation bars: projects, sub-projects
 * (offers, orders and their Nachträge), address categories, material categories, bookkeeping
 * entries and events. The one method first marks the UI busy and saves the pending changes of
 * ProjektOfferteContext, then switches on the menu item's action. Most cases act on the clicked
 * node, which is carried in the menu item's Data, and some also read a target or template id from
 * the menu item's Id. Cases that re-parent a sub-project change the in-memory tree (MenuItems,
 * Parent, Icon, VProj) and the matching projstrukt row, call SaveChanges, and then notify
 * listeners through UpdateEvents.ChangeProjektStrukt. Any exception from any case ends up in one
 * catch that shows an error message.
 */
using BDEModel;
using MELVELIX.Utilities;
using MELVELIX.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using Telerik.Windows.Controls;
using MELVELIX.Service;
using System.Linq;
using Telerik.Windows;
using MELVELIX.View;
using System.Data.Services.Client;

namespace MELVELIX.ViewModel
{
    public partial class MainWindowViewModel : BaseViewModel
    {
        #region Ereignissmethoden

        /// <summary>
        /// Carries out one context-menu command. For node commands, item.Data holds the clicked
        /// OutlookBarItem. For filter commands it holds a number instead, so barItem is null there.
        /// item.Id carries a second id where a case needs one, such as the target node of a move or
        /// the template to copy, and item.Text carries the template name.
        /// </summary>
        public void OutlookBarContextMenuClicked(ContextMenuItem item)
        {
            try
            {
                BusyIndicator.SetBusy();

                // Das OutlookBarItem ist im Data gespeichert
                var barItem = item.Data as OutlookBarItem;
                // die noch gehaltenen Änderungen speichern
                ProjektOfferteContext.Save();
                // Each case handles one action constant, and an action with no matching case does
                // nothing. A few cases reach barItem without a null check, so they depend on a
                // node being present in item.Data.
                switch (item.Action)
                {
                    case Constants.ContextMenuActions.Proj_NeuesProjekt:
                        // The new project does not depend on the clicked node. The node's parent,
                        // which is null when there is no node, is only passed on to
                        // SetClosedToViolet.
                        NewProjekt();
                        SetClosedToViolet(barItem?.Parent);
                        break;
                    case Constants.ContextMenuActions.Proj_NeuerSammelauftrag:
                        OpenSammelprojektWindow(barItem, false);
                        break;
                    case Constants.ContextMenuActions.Proj_NeuerSammelauftragGesplittet:
                        OpenSammelprojektWindow(barItem, true);
                        break;
                    case Constants.ContextMenuActions.Proj_OpenSharepointProjekt:
                        // The SharePoint actions run only with a node, using its project id. Site
                        // creation also passes the project number from VProj.
                        if (barItem != null) Sharepoint.OpenProjekt(barItem.ProjId);
                        break;
                    case Constants.ContextMenuActions.Proj_NeuesSharepointProjekt:
                        if (barItem != null) Sharepoint.CreateProjektSiteAsync(barItem.ProjId, barItem.VProj.proj_nr);
                        break;
                    case Constants.ContextMenuActions.Proj_DeleteProjekt:
                        if (barItem != null)
                        {
                            // After the project is deleted, the content frame is switched to the
                            // blank page so that nothing of the deleted project stays on screen.
                            TableProj.DeleteProjekt(barItem.ProjId);
                            ActualFrame = "LeerPage.xaml";
                        }
                        break;
                    case Constants.ContextMenuActions.Proj_StandardFilter:
                        GenerateProjektItems();
                        break;
                    case Constants.ContextMenuActions.Proj_FavoritenFilter:
                        GenerateFavoritenProjektItems();
                        break;
                    case Constants.ContextMenuActions.Proj_letzteProjekteFilter:
                        // Here item.Data is a boxed int rather than a bar item, and the cast
                        // unboxes it. A Data value of another type throws InvalidCastException,
                        // which the catch at the end reports.
                        GenerateletzteProjektItems((int)item.Data);
                        break;
                    case Constants.ContextMenuActions.Proj_OfferteFilterItem:
                    case Constants.ContextMenuActions.Proj_AuftragFilterItem:
                        // The offer filter and the order filter share one call. They are told
                        // apart by item.Id, and item.Data gives the numeric filter value.
                        GenerateFilteredProjektItems((int)item.Data, item.Id);
                        break;
                    case Constants.ContextMenuActions.Proj_NeueOfferte:
                        if (item.Data != null && barItem != null)
                        {
                            // Creates a new offer sub-project under the clicked node, with a
                            // placeholder name, the offer bar action and the active offer status
                            // id.
                            NeuesTeilprojekt(barItem, "Neue Offerte ...", Constants.OutlookBarActions.Proj_Offerte, TableTxt.GetOfferteStatusAktivId());
                            SetClosedToViolet(barItem);
                        }
                        break;
                    case Constants.ContextMenuActions.Proj_NeuerAuftrag:
                        if (item.Data != null && barItem != null)
                        {
                            // Same as the offer case above, but with the order bar action and the
                            // active order status id.
                            NeuesTeilprojekt(barItem, "Neuer Auftrag ...", Constants.OutlookBarActions.Proj_Auftrag, TableTxt.GetAuftragStatusAktivId());
                            SetClosedToViolet(barItem);
                        }
                        break;
                    case Constants.ContextMenuActions.Proj_AlleTeilprojekte:
                        if (barItem != null)
                        {
                            // Adds a node for each sub-project row of this project that the
                            // clicked node does not yet show. Rows are matched by projstrukt_id
                            // against the VProj of the existing children and visited in ascending
                            // teilprojekt_von order.
                            foreach (var row in TableProj.AllePanelbarProjekte.Where(p => p.proj_id == barItem.ProjId).OrderBy(p => p.teilprojekt_von))
                            {
                                if (barItem.MenuItems.Where(i => i.VProj != null && i.VProj.projstrukt_id == row.projstrukt_id).FirstOrDefault() == null)
                                {
                                    // actlevel is reset to the project id for each row because it
                                    // is passed by ref, along with barItem, and
                                    // GenerateProjektItemsHelp may change both.
                                    var actlevel = barItem.ProjId;
                                    GenerateProjektItemsHelp(row, ref barItem, ref actlevel, false, false);
                                }
                            }
                        }
                        break;
                    case Constants.ContextMenuActions.Proj_AuftragAktiv:
                        // The status change takes a status id plus a short status word. The
                        // address update gets project id 0 when there is no node, and the parent
                        // node goes to SetClosedToViolet.
                        SetTeilprojektStatus(barItem, TableTxt.GetAuftragStatusAktivId(), "aktiv");
                        UpdateEvents.ChangeProjektAdressen(barItem?.ProjId ?? 0);
                        SetClosedToViolet(barItem?.Parent);
                        break;
                    case Constants.ContextMenuActions.Proj_AuftragCalc:
                        // Only the calculation case checks the result of SetTeilprojektStatus. The
                        // address update and SetClosedToViolet run only when that call returns
                        // true.
                        if (SetTeilprojektStatus(barItem, TableTxt.GetAuftragStatusKalkulationId(), "calc"))
                        {
                            UpdateEvents.ChangeProjektAdressen(barItem?.ProjId ?? 0);
                            SetClosedToViolet(barItem?.Parent);
                        }
                        break;
                    case Constants.ContextMenuActions.Proj_AuftragAbrechnung:
                        // The billing, payment and closing cases differ only in the status id and
                        // status word they pass. None of them updates addresses.
                        SetTeilprojektStatus(barItem, TableTxt.GetAuftragStatusAbrechnungId(), "bill");
                        SetClosedToViolet(barItem?.Parent);
                        break;
                    case Constants.ContextMenuActions.Proj_AuftragZahlung:
                        SetTeilprojektStatus(barItem, TableTxt.GetAuftragStatusZahlungseingangId(), "pay");
                        SetClosedToViolet(barItem?.Parent);
                        break;
                    case Constants.ContextMenuActions.Proj_AuftragClose:
                        SetTeilprojektStatus(barItem, TableTxt.GetAuftragStatusGeschlossenId(), "close");
                        SetClosedToViolet(barItem?.Parent);
                        break;
                    case Constants.ContextMenuActions.Proj_OfferteLoose:
                        // Sets the offer to the lost (Absage) status, then hands the parent node
                        // to SetClosedToViolet.
                        SetTeilprojektStatus(barItem, TableTxt.GetOfferteStatusAbsageId(), "absage");
                        SetClosedToViolet(barItem?.Parent);
                        break;
                    case Constants.ContextMenuActions.Proj_Nachtrag:
                        if (barItem != null)
                        {
                            // A Nachtrag is created as an active order that gets the clicked
                            // node's id as an extra last argument. The other Nachtrag creations
                            // below pass the id of the order they attach to in the same position.
                            NeuesTeilprojekt(barItem, "Neuer Nachtrag ...", Constants.OutlookBarActions.Proj_Auftrag, TableTxt.GetAuftragStatusAktivId(), barItem.Id);
                        }
                        break;
                    case Constants.ContextMenuActions.Proj_MoveNachtragBack:
                        // Detaches a Nachtrag from its order and moves it one level up, next to
                        // that order. The tree node and the projstrukt row both get
                        // projstrukt_idfrom set to null.
                        var nachtrag2 = DBService.BDE.projstrukt.Where(o => o.projstrukt_id == barItem.Id).FirstOrDefault();
                        if (nachtrag2 != null && barItem?.Id != null)
                        {
                            // The node is removed from its current parent's children before Parent
                            // is reassigned, because after that reassignment the old parent could
                            // no longer be reached from the node.
                            barItem.Parent.MenuItems.Remove(barItem);
                            barItem.VProj.projstrukt_idfrom = null;
                            // The icon is rebuilt from the status id (0 when there is none), a
                            // from-id of null since the link was just cleared, and the
                            // no-time-recording flag (false when it is missing).
                            barItem.Icon = Utils.GetProjektIcon(barItem.VProj.txt_teilprojstatus_id ?? 0, null, barItem.VProj?.projstrukt_keineStundenerfassung ?? false);
                            var newparent = barItem.Parent.Parent;
                            barItem.Parent = newparent;
                            newparent.MenuItems.Add(barItem);
                            nachtrag2.projstrukt_idfrom = null;
                            DBService.BDE.UpdateObject(nachtrag2);
                            // The change is saved to the database first, and listeners are
                            // notified afterwards with the updated row.
                            DBService.BDE.SaveChanges();
                            UpdateEvents.ChangeProjektStrukt(nachtrag2);
                        }
                        break;
                    case Constants.ContextMenuActions.Proj_MoveAuftragToNachtrag:
                        // Turns an order into a Nachtrag of another order. item.Id is the target
                        // order, which must be a sibling of the clicked node under the same
                        // parent.
                        var nachtrag3 = DBService.BDE.projstrukt.Where(o => o.projstrukt_id == barItem.Id).FirstOrDefault();
                        if (nachtrag3 != null && barItem?.Id != null)
                        {
                            var haupt = barItem.Parent.MenuItems.Where(i => i.Id == item.Id).FirstOrDefault();
                            if (haupt != null)
                            {
                                var docs = DBService.BDE.dok.Where(o => o.projstrukt_id == barItem.Id
                                    && (o.txt_doktype_id == TableTxt.GetRechnungDokId() || o.txt_doktype_id == TableTxt.GetAkontoDokId())).FirstOrDefault();
                                // An order that already has an invoice or down-payment document
                                // cannot be converted. The return leaves the whole method, so
                                // nothing in the tree or the database has changed at this point.
                                if (docs != null)
                                {
                                    BDEMessage.ShowInfo("Der Auftrag enthält bereits Rechnungen und kann deshalb nicht in einen Nachtrag umgewandelt werden!");
                                    return;
                                }
                                var krs = DBService.BDE.kreditorhead.Where(o => o.projstrukt_id == barItem.Id).FirstOrDefault();
                                // The same early exit applies when any kreditor header already
                                // points at this order.
                                if (krs != null)
                                {
                                    BDEMessage.ShowInfo("Der Auftrag enthält bereits Kreditoren und kann deshalb nicht in einen Nachtrag umgewandelt werden!");
                                    return;
                                }
                                // Moves the node under the target order, sets its from-id to the
                                // target in both the view row and the database row, rebuilds the
                                // icon with that id, and expands the target so the moved node is
                                // visible.
                                barItem.Parent.MenuItems.Remove(barItem);
                                barItem.VProj.projstrukt_idfrom = haupt.Id;
                                barItem.Parent = haupt;
                                barItem.Icon = Utils.GetProjektIcon(barItem.VProj.txt_teilprojstatus_id ?? 0, haupt.Id, barItem.VProj?.projstrukt_keineStundenerfassung ?? false);
                                haupt.MenuItems.Add(barItem);
                                haupt.IsExpanded = true;
                                nachtrag3.projstrukt_idfrom = haupt.Id;
                                DBService.BDE.UpdateObject(nachtrag3);
                                DBService.BDE.SaveChanges();
                                UpdateEvents.ChangeProjektStrukt(nachtrag3);
                            }
                        }
                        break;
                    case Constants.ContextMenuActions.Proj_AddOfferteToAuftrag:
                        // Turns an offer into a new Nachtrag of an existing order. item.Id is that
                        // order, a sibling of the offer.
                        var offerte1 = DBService.BDE.projstrukt.Where(o => o.projstrukt_id == barItem.Id).FirstOrDefault();
                        if (offerte1 != null && barItem?.Id != null && item.Id != null)
                        {
                            // The offer's view row is marked with the offer status that stands for
                            // "became an order", and its icon is rebuilt before the target is
                            // looked up.
                            barItem.VProj.txt_teilprojstatus_id = TableTxt.GetOfferteStatusAuftragId();
                            barItem.VProj.teilprojekt_status = "auftrag";
                            barItem.Icon = Utils.GetProjektIcon(TableTxt.GetOfferteStatusAuftragId(), null, barItem.VProj?.projstrukt_keineStundenerfassung ?? false);
                            // The node is removed first, so the search below runs only over the
                            // remaining siblings. If the target is not found, the node stays
                            // detached and the status change on it stays in place.
                            barItem.Parent.MenuItems.Remove(barItem);
                            var newparent1 = barItem.Parent.MenuItems.Where(i => i.Id == item.Id).FirstOrDefault();
                            if (newparent1 != null)
                            {
                                // The new Nachtrag is an active order named "Nachtrag " plus the
                                // offer name, created under the target order with item.Id as its
                                // last argument. The offer's content is then copied into it, and a
                                // missing new id becomes 0 through GetValueOrDefault.
                                var newAuftrag1 = NeueOfferte(newparent1, $"Nachtrag {barItem.Name}", Constants.OutlookBarActions.Proj_Auftrag, TableTxt.GetAuftragStatusAktivId(), item.Id);
                                CopyTeilprojekt(barItem.Id.Value, newAuftrag1.Id.GetValueOrDefault(), barItem.Name, $"Nachtrag {barItem.Name}", false, false, false);
                                UpdateProjekt(barItem.ProjId, true, true);
                                newparent1.IsExpanded = true;
                                // The offer node is hung under the new Nachtrag. Its database row
                                // gets the ordered offer status and a from-link to the new
                                // Nachtrag.
                                barItem.Parent = newAuftrag1;
                                newAuftrag1.MenuItems.Add(barItem);
                                newAuftrag1.IsExpanded = true;
                                offerte1.txt_projstatus_id = TableTxt.GetOfferteStatusAuftragId();
                                offerte1.projstrukt_idfrom = newAuftrag1.Id;
                                DBService.BDE.UpdateObject(offerte1);
                                DBService.BDE.SaveChanges();
                                UpdateEvents.ChangeProjektStrukt(offerte1);
                            }
                        }
                        break;
                    case Constants.ContextMenuActions.Proj_AddOfferteToOfferte:
                        // Places an offer under another offer given by item.Id, which must be one
                        // of its siblings.
                        var offerte2 = DBService.BDE.projstrukt.Where(o => o.projstrukt_id == barItem.Id).FirstOrDefault();
                        if (offerte2 != null && barItem?.Id != null)
                        {
                            // The view row's from-id is set to item.Id. The database row later
                            // gets newparent2.Id, which is the same value because newparent2 was
                            // found by that id.
                            barItem.VProj.projstrukt_idfrom = item.Id;
                            barItem.Icon = Utils.GetProjektIcon(TableTxt.GetOfferteStatusAuftragId(), item.Id, barItem.VProj?.projstrukt_keineStundenerfassung ?? false);
                            barItem.Parent.MenuItems.Remove(barItem);
                            var newparent2 = barItem.Parent.MenuItems.Where(i => i.Id == item.Id).FirstOrDefault();
                            if (newparent2 != null)
                            {
                                barItem.Parent = newparent2;
                                newparent2.MenuItems.Add(barItem);
                                newparent2.IsExpanded = true;
                                offerte2.projstrukt_idfrom = newparent2.Id;
                                DBService.BDE.UpdateObject(offerte2);
                                DBService.BDE.SaveChanges();
                                UpdateEvents.ChangeProjektStrukt(offerte2);
                            }
                        }
                        break;
                    case Constants.ContextMenuActions.Proj_OfferteMoveToAuftrag:
                        // Turns an offer into a new order in the same place. The offer, its child
                        // nodes, its kreditor headers and its attachment references are all moved
                        // over to that new order.
                        var offerte3 = DBService.BDE.projstrukt.Where(o => o.projstrukt_id == barItem.Id).FirstOrDefault();
                        if (offerte3 != null && barItem?.Id != null)
                        {
                            barItem.VProj.txt_teilprojstatus_id = TableTxt.GetOfferteStatusAuftragId();
                            barItem.VProj.teilprojekt_status = "auftrag";
                            barItem.Icon = Utils.GetProjektIcon(TableTxt.GetOfferteStatusAuftragId(), null, barItem.VProj?.projstrukt_keineStundenerfassung ?? false);
                            barItem.Parent.MenuItems.Remove(barItem);
                            // After Remove, barItem.Parent still points to the offer's old parent,
                            // so the new order, which keeps the offer's name, is created at the
                            // offer's former level.
                            var newAuftrag = NeueOfferte(barItem.Parent, barItem.Name, Constants.OutlookBarActions.Proj_Auftrag, TableTxt.GetAuftragStatusAktivId());
                            // The copy runs with the third flag set to true, unlike the other copy
                            // paths in this method. UpdateProjekt follows every CopyTeilprojekt
                            // call here.
                            CopyTeilprojekt(barItem.Id.Value, newAuftrag.Id.GetValueOrDefault(), barItem.Name, barItem.Name, false, false, true);
                            UpdateProjekt(barItem.ProjId, true, true);
                            barItem.Parent = newAuftrag;
                            newAuftrag.MenuItems.Add(barItem);
                            newAuftrag.IsExpanded = true;
                            // Both the view row and the database row of the offer now link to the
                            // new order, and the database row also gets the ordered offer status.
                            barItem.VProj.projstrukt_idfrom = newAuftrag.Id.GetValueOrDefault();
                            offerte3.txt_projstatus_id = TableTxt.GetOfferteStatusAuftragId();
                            offerte3.projstrukt_idfrom = newAuftrag.Id.GetValueOrDefault();
                            DBService.BDE.UpdateObject(offerte3);
                            DBService.BDE.SaveChanges();
                            UpdateEvents.ChangeProjektStrukt(offerte3);
                            // Every kreditor header that pointed at the offer is re-pointed to the
                            // new order. All of them are saved with one SaveChanges after the
                            // loop, and that call has nothing to write when there were no headers.
                            var krs = DBService.BDE.kreditorhead.Where(k => k.projstrukt_id == barItem.Id).ToList();
                            foreach (var kr in krs)
                            {
                                kr.projstrukt_id = newAuftrag.Id.GetValueOrDefault();
                                DBService.BDE.UpdateObject(kr);
                            }
                            DBService.BDE.SaveChanges();
                            // Each child node of the offer gets its own new active order under the
                            // new order, with the child's name, and the child's content is copied
                            // into it. The child's database row is then marked as ordered.
                            foreach (var anhang in barItem.MenuItems)
                            {
                                var newAuftrag2 = NeueOfferte(newAuftrag, anhang.Name, Constants.OutlookBarActions.Proj_Auftrag, TableTxt.GetAuftragStatusAktivId(), newAuftrag.Id);
                                CopyTeilprojekt(anhang.Id.GetValueOrDefault(), newAuftrag2.Id.GetValueOrDefault(), null, null, false, false, false);
                                anhang.Parent = newAuftrag;
                                // offerte2 was declared in the previous case. In C# all sections
                                // of one switch share a scope, so this case can assign to it.
                                offerte2 = DBService.BDE.projstrukt.Where(o => o.projstrukt_id == anhang.Id).FirstOrDefault();
                                if (offerte2 != null)
                                {
                                    offerte2.txt_projstatus_id = TableTxt.GetOfferteStatusAuftragId();
                                    DBService.BDE.UpdateObject(offerte2);
                                    DBService.BDE.SaveChanges();
                                    UpdateEvents.ChangeProjektStrukt(offerte2);
                                }
                            }
                            // Finds the attachment-type article rows of the new order. Each of
                            // these rows names, in projstrukt_id_nachtrag, the sub-project it
                            // refers to.
                            var anhaenge = DBService.BDE.projartikel.Where(p => p.projstrukt_id == (newAuftrag.Id ?? 0)
                                && p.projartikel_itemtype == (int)ProjArtikelItemType.Anhang).ToList();
                            foreach (var verweis in anhaenge)
                            {
                                // A reference is re-pointed by name. For example, if it pointed at
                                // an old child named "Beleuchtung", it is moved to the child of
                                // the new order named "Beleuchtung" that the loop above created.
                                // When no child of that name exists, the reference is kept as it
                                // is but still saved.
                                var altesTeilprojekt = DBService.BDE.projstrukt.Where(p => p.projstrukt_id == verweis.projstrukt_id_nachtrag).FirstOrDefault()?.projstrukt_name;
                                if (altesTeilprojekt != null)
                                {
                                    var neuePos = DBService.BDE.projstrukt.Where(p => p.projstrukt_idfrom == (newAuftrag.Id ?? 0) && p.projstrukt_name == altesTeilprojekt).FirstOrDefault();
                                    if (neuePos != null)
                                    {
                                        verweis.projstrukt_id_nachtrag = neuePos.projstrukt_id;
                                    }
                                    DBService.BDE.UpdateObject(verweis);
                                    DBService.BDE.SaveChanges();
                                }
                            }
                        }
                        break;
                    case Constants.ContextMenuActions.Proj_InsertOfferteIntoAuftrag:
                        // Merges an offer into an existing order given by item.Id, a sibling of
                        // the offer. Unlike the cases above, no new Nachtrag is created: the
                        // offer's articles are inserted into that order.
                        var offerte = DBService.BDE.projstrukt.Where(o => o.projstrukt_id == barItem.Id).FirstOrDefault();
                        if (offerte != null && barItem?.Id != null && item.Id != null)
                        {
                            barItem.VProj.txt_teilprojstatus_id = TableTxt.GetOfferteStatusAuftragId();
                            barItem.VProj.teilprojekt_status = "auftrag";
                            barItem.Icon = Utils.GetProjektIcon(TableTxt.GetOfferteStatusAuftragId(), null, barItem.VProj?.projstrukt_keineStundenerfassung ?? false);
                            barItem.Parent.MenuItems.Remove(barItem);
                            // The offer's articles are read from a fresh view model of the offer
                            // before anything is moved.
                            var newOfferteModel = Utils.GetProjektOfferteViewModel(barItem.ProjId, barItem.Id.Value);
                            var arts = newOfferteModel.ProjektArtikel.ToList();
                            var newparent2 = barItem.Parent.MenuItems.Where(i => i.Id == item.Id)
                                .FirstOrDefault();
                            if (newparent2 != null)
                            {
                                // The target becomes the selected node, and its page is opened
                                // unless it is already the current sub-project. This happens
                                // before ProjektOfferteContext.InsertIntoProjekt is called.
                                SelectedProjektOutlookItem = newparent2;
                                if (ActualProjektStruktId != newparent2.Id) OpenNewPage(newparent2, false);
                                barItem.Parent = newparent2;
                                newparent2.MenuItems.Add(barItem);
                                newparent2.IsExpanded = true;
                                // Inserts the offer's articles into the target order. The offer's
                                // database row then gets the ordered status and a from-link to the
                                // target.
                                ProjektOfferteContext.InsertIntoProjekt(barItem.Id.Value, arts, item.Id.Value);
                                UpdateProjekt(barItem.ProjId, true, true);
                                offerte.txt_projstatus_id = TableTxt.GetOfferteStatusAuftragId();
                                offerte.projstrukt_idfrom = item.Id;
                                DBService.BDE.UpdateObject(offerte);
                                DBService.BDE.SaveChanges();
                                UpdateEvents.ChangeProjektStrukt(offerte);
                                // Children are handled as in the move-to-order case, but the new
                                // orders are created directly under the target order. Because the
                                // offerte variable is reused in this loop, it holds the last
                                // child's row afterwards.
                                foreach (var anhang in barItem.MenuItems)
                                {
                                    var newAuftrag = NeueOfferte(newparent2, anhang.Name, Constants.OutlookBarActions.Proj_Auftrag, TableTxt.GetAuftragStatusAktivId(), newparent2.Id);
                                    CopyTeilprojekt(anhang.Id.GetValueOrDefault(), newAuftrag.Id.GetValueOrDefault(), null, null, false, false, false);
                                    anhang.Parent = newparent2;
                                    offerte = DBService.BDE.projstrukt.Where(o => o.projstrukt_id == anhang.Id).FirstOrDefault();
                                    if (offerte != null)
                                    {
                                        offerte.txt_projstatus_id = TableTxt.GetOfferteStatusAuftragId();
                                        DBService.BDE.UpdateObject(offerte);
                                        DBService.BDE.SaveChanges();
                                        UpdateEvents.ChangeProjektStrukt(offerte);
                                    }
                                }
                            }
                        }
                        break;
                    case Constants.ContextMenuActions.Proj_OfferteKopieren:
                        // A copy is placed at project level. The code climbs from the parent until
                        // it reaches a node with the project action or a node without a parent.
                        // For example, for an offer two levels below the project node, the climb
                        // stops at that project node.
                        if (barItem != null && barItem.Parent != null && barItem.Id != null)
                        {
                            var newparent = barItem.Parent;
                            while (newparent.Parent != null && newparent.Action != Constants.OutlookBarActions.Proj_Projekt)
                            {
                                newparent = newparent.Parent;
                            }
                            // The copy gets a "Kopie " name prefix and a fresh active offer
                            // status. The content copy gets "Gesamtkosten Kopie " plus the name
                            // and is run with the first flag set to true.
                            var newid = NeueOfferte(newparent, "Kopie " + barItem.Name, Constants.OutlookBarActions.Proj_Offerte, TableTxt.GetOfferteStatusAktivId()).Id;
                            CopyTeilprojekt(barItem.Id.Value, newid.GetValueOrDefault(), barItem.Name, "Gesamtkosten Kopie " + barItem.Name, true, false, false);
                            UpdateProjekt(barItem.ProjId, true, true);
                            SetClosedToViolet(barItem.Parent);
                        }
                        break;
                    case Constants.ContextMenuActions.Proj_AuftragKopieren:
                        if (barItem != null && barItem.Parent != null && barItem.Id != null)
                        {
                            var newparent4 = barItem.Parent;
                            // Climbs to the project level as in the offer copy case, but creates
                            // an active order.
                            while (newparent4.Parent != null && newparent4.Action != Constants.OutlookBarActions.Proj_Projekt)
                            {
                                newparent4 = newparent4.Parent;
                            }
                            var newid = NeueOfferte(newparent4, "Kopie " + barItem.Name, Constants.OutlookBarActions.Proj_Auftrag, TableTxt.GetAuftragStatusAktivId()).Id;
                            CopyTeilprojekt(barItem.Id.Value, newid.GetValueOrDefault(), barItem.Name, "Gesamtkosten Kopie " + barItem.Name, true, false, false);
                            UpdateProjekt(barItem.ProjId, true, true);
                            SetClosedToViolet(barItem.Parent);
                        }
                        break;
                    case Constants.ContextMenuActions.Proj_OfferteLöschen:
                    case Constants.ContextMenuActions.Proj_AuftragLöschen:
                        if (barItem != null)
                        {
                            // The confirmation text is chosen by the action. The node leaves the
                            // tree only after the user says yes and DeleteTeilProjekt returns
                            // true.
                            var txt = item.Action == Constants.ContextMenuActions.Proj_OfferteLöschen ? "die Offerte" : "den Auftrag";
                            if (BDEMessage.ShowQuestion($"Wollen Sie {txt} '{barItem.Name}' wirklich löschen?"))
                            {
                                if (DeleteTeilProjekt(barItem.ProjId, barItem.Id, item.Action))
                                {
                                    barItem.Parent.MenuItems.Remove(barItem);
                                    SetClosedToViolet(barItem.Parent);
                                }
                            }
                        }
                        break;
                    case Constants.ContextMenuActions.Proj_OfferteAusVorlageErzeugen:
                        if (item.Id != null && barItem != null)
                        {
                            // item.Id is the template sub-project and item.Text its name. For a
                            // template named "Standard", an offer "Standard" is created under the
                            // clicked node and filled from the template, with "Gesamtkosten
                            // Standard" as the second name.
                            var newid = NeueOfferte(barItem, item.Text, Constants.OutlookBarActions.Proj_Offerte, TableTxt.GetOfferteStatusAktivId()).Id;
                            CopyTeilprojekt(item.Id.Value, newid.GetValueOrDefault(), item.Text, "Gesamtkosten " + item.Text, true, false, false);
                            UpdateProjekt(barItem.ProjId, true, true);
                            SetClosedToViolet(barItem.Parent);
                        }
                        break;
                    case Constants.ContextMenuActions.Proj_AuftragAusVorlageErzeugen:
                        if (item.Id != null && barItem != null)
                        {
                            // Same as the offer template case, but creates an active order.
                            var newid2 = NeueOfferte(barItem, item.Text, Constants.OutlookBarActions.Proj_Auftrag, TableTxt.GetAuftragStatusAktivId()).Id;
                            CopyTeilprojekt(item.Id.Value, newid2.GetValueOrDefault(), item.Text, "Gesamtkosten " + item.Text, true, false, false);
                            UpdateProjekt(barItem.ProjId, true, true);
                            SetClosedToViolet(barItem.Parent);
                        }
                        break;
                    case Constants.ContextMenuActions.Proj_OfferteMarkieren:
                        if (barItem != null && barItem.Id != null)
                        {
                            // Only the node itself is used as a template, so the user is told when
                            // it has children. The mark is shown as green text and stored through
                            // VorlagenMarkierungUpdaten.
                            if (barItem.MenuItems.Any()) BDEMessage.ShowInfo("Nur der Auftrag wird als Vorlage verwendet, Anhänge werden nicht beachtet!");
                            barItem.Marked = true;
                            barItem.TextBrush = System.Windows.Media.Brushes.ForestGreen;
                            var id = barItem.Id;
                            VorlagenMarkierungUpdaten(id.Value, true);
                        }
                        break;
                    case Constants.ContextMenuActions.Proj_MarkierungVorlageLöschen:
                        if (item.Id != null)
                        {
                            // This command comes from the template menu itself. item.Id is the
                            // template, and both its stored mark and its flag in the navigation
                            // bar are cleared.
                            var id = item.Id;
                            VorlagenMarkierungUpdaten(id.Value, false);
                            id = item.Id;
                            UpdateOutlookVorlagenFlag(id.Value, false);
                        }
                        break;
                    case Constants.ContextMenuActions.Proj_OfferteMarkierungLöschen:
                        if (barItem != null && barItem.Id != null)
                        {
                            // Clears the template mark on the clicked node and sets its text back
                            // to black.
                            barItem.Marked = false;
                            barItem.TextBrush = System.Windows.Media.Brushes.Black;
                            var id = barItem.Id;
                            VorlagenMarkierungUpdaten(id.Value, false);
                        }
                        break;
                    case Constants.ContextMenuActions.Adr_NeueEinteilung:
                        if (AdressenContext != null)
                        {
                            // A new category opens its page only when the address page is not
                            // already shown and a category was actually created.
                            var newItem = AdressenContext.NewKategorie(barItem);
                            if (ActualFrame != "AdressenPage.xaml" && newItem != null) OpenNewPage(newItem, false);
                        }
                        break;
                    case Constants.ContextMenuActions.Adr_EinteilungLöschen:
                        if (AdressenContext != null)
                        {
                            AdressenContext.DeleteFolder(barItem);
                        }
                        break;
                    case Constants.ContextMenuActions.Proj_DokFilter:
                        // Stops when Data is set but is not numeric. A null Data passes this
                        // check, and the cast that follows then throws, which the catch below
                        // reports.
                        if (item.Data != null && !int.TryParse(item.Data.ToString(), out _)) { return; }
                        GenerateFilteredProjektDoks((int)item.Data);
                        break;

                    case Constants.ContextMenuActions.Buch_Delete:
                        // The clicked bar item's own Data holds the bookkeeping entity to delete.
                        var item1 = item.Data as OutlookBarItem;
                        if (item1 != null)
                        {
                            var curBuchhaltung = item1.Data as buchhaltung;
                            if (curBuchhaltung != null)
                            {
                                if (BDEMessage.ShowQuestion($"Wollen Sie wirklich die Buchhaltung '{curBuchhaltung.buchhaltung_name}' löschen?"))
                                {
                                    // The bookkeeping folder lies under the application base
                                    // directory, in "Buchhaltung" plus the entity name with
                                    // illegal characters removed.
                                    var buchhaltungDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Buchhaltung");
                                    buchhaltungDir = Path.Combine(buchhaltungDir, Utils.RemoveIlegaleCharackter(curBuchhaltung.buchhaltung_name));

                                    // The folder is deleted recursively before the database row.
                                    // If the folder deletion throws, the row and the node stay,
                                    // and the catch reports the error.
                                    if (Directory.Exists(buchhaltungDir)) Directory.Delete(buchhaltungDir, true);

                                    DBService.BDE.DeleteObject(curBuchhaltung);
                                    DBService.BDE.SaveChanges();
                                    BuchhaltungOutlookItems.Remove(item1);
                                    ActualFrame = "LeerPage.xaml";
                                }
                            }
                        }

                        break;

                    case Constants.ContextMenuActions.Proj_Terminplan:
                        // With no node, the schedule gets id 0. The window is non-modal and is
                        // kept in _terminplanWindows. The Closed handler is attached before Show
                        // so that it is in place for the whole life of the window.
                        TerminplanViewModel tvm = new TerminplanViewModel(barItem?.Id ?? 0);
                        View.TerminplanWindow tpw = new View.TerminplanWindow
                        {
                            DataContext = tvm
                        };
                        tpw.Closed += CloseTerminplanWindow;
                        tpw.Show();
                        this._terminplanWindows.Add(tpw);
                        break;
                    case Constants.ContextMenuActions.Proj_Disposition:
                        // The disposition window is registered with DispositionWindowManager under
                        // the project id of the clicked node.
                        DispositionViewModel dvm = new DispositionViewModel(barItem.ProjId, 1);
                        DispositionWindowManager.addWindow(barItem.ProjId, dvm);
                        break;

                    case Constants.ContextMenuActions.Rec_NeueEinteilung:
                        CreateNewMaterialKategorie();
                        break;
                    case Constants.ContextMenuActions.Rec_EinteilungLöschen:
                        // Deleting a material category uses the clicked node, while creating one
                        // needs no node.
                        DeletewMaterialKategorie(barItem);
                        break;

                    case Constants.ContextMenuActions.Adr_Aktualisieren:
                        // The node's Data is expected to hold a kat entity. Otherwise null is
                        // passed.
                        AdresskategorieAktualisieren(barItem?.Data as kat);
                        break;
                    case Constants.ContextMenuActions.Adr_InhaltOjektart:
                        // The address content is stored as text built from the menu item. For Id 7
                        // this gives "7", and a null Id interpolates as an empty string.
                        var inhaltOjektart = $"{item.Id}";
                        SaveAdressInhalt(barItem?.Data as kat, inhaltOjektart);
                        break;
                    case Constants.ContextMenuActions.Adr_InhaltOfferte:
                        // For Id 7 this gives "7;offertstatus".
                        var inhaltOfferte = $"{item.Id};offertstatus";
                        SaveAdressInhalt(barItem?.Data as kat, inhaltOfferte);
                        break;
                    case Constants.ContextMenuActions.Adr_InhaltAuftrag:
                        // For Id 7 this gives "7;auftragstatus".
                        var inhaltAuftrag = $"{item.Id};auftragstatus";
                        SaveAdressInhalt(barItem?.Data as kat, inhaltAuftrag);
                        break;
                    case Constants.ContextMenuActions.Adr_InhaltStatus:
                        // The sort value comes first and the id third, with the second field left
                        // empty. Sort 2 and Id 7 give "2;;7".
                        var inhaltStatus = $"{item.Sort};;{item.Id}";
                        SaveAdressInhalt(barItem?.Data as kat, inhaltStatus);
                        break;

                    case Constants.ContextMenuActions.Proj_AddTermin:
                        // The appointment cases fall back to project id 0 and a null name when
                        // there is no node.
                        AddTermin(barItem?.ProjId ?? 0);
                        break;
                    case Constants.ContextMenuActions.Proj_Termin:
                        ShowTermine(barItem?.ProjId ?? 0, barItem?.Name);
                        break;
                    case Constants.ContextMenuActions.Proj_AddFavorit:
                        // The favorite cases use barItem directly and need a node.
                        AddFavorit(barItem.ProjId);
                        break;
                    case Constants.ContextMenuActions.Proj_RemoveFavorit:
                        RemoveFavorit(barItem.ProjId);
                        break;
                    case Constants.ContextMenuActions.Proj_ChangeVerrechnungsjahr:
                        // Passes the node's project row, or null when there is no node.
                        ChangeVerrechnungsjahr(barItem?.VProj);
                        break;

                    case Constants.ContextMenuActions.Anlass_New:
                        // The event commands are handed on to their own methods, most of them with
                        // the clicked node.
                        NewAnlass();
                        break;
                    case Constants.ContextMenuActions.Anlass_ShowAll:
                        ShowAlleAnlässe();
                        break;
                    case Constants.ContextMenuActions.Anlass_Edit:
                        EditAnlass(barItem);
                        break;
                    case Constants.ContextMenuActions.Anlass_Delete:
                        DeleteAnlass(barItem);
                        break;
                    case Constants.ContextMenuActions.Anlass_ExportToExcel:
                        ExportAnlass(barItem);
                        break;
                    case MELVELIX.Utilities.Constants.ContextMenuActions.Proj_stundenerfassungActivate:
                        // The same helper switches time recording on or off for the clicked node.
                        SetStundenerfassung(true, barItem);
                        break;
                    case MELVELIX.Utilities.Constants.ContextMenuActions.Proj_stundenerfassungDelete:
                        SetStundenerfassung(false, barItem);
                        break;
                    case Constants.ContextMenuActions.Proj_RechnungSplitten:
                        // Splitting an invoice and creating a credit note both act on the clicked
                        // node.
                        SplitRechnung(barItem);
                        break;
                    case Constants.ContextMenuActions.Proj_GutschriftErzeugen:
                        CreateGutschrift(barItem);
                        break;

                }
            }
            catch (Exception ex)
            {
                // Any exception from any case is shown to the user here. Steps that were already
                // done, such as tree changes or saved rows, are not undone.
                BDEMessage.ShowError("Der Befehl konnte nicht ausgeführt werden", ex);
            }
        }

        #endregion
    }
}
