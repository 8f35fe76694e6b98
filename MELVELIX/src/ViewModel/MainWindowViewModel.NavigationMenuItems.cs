/*
 * Builds the context menu for a node in the Outlook-style navigation bar and returns it as a list
 * of ContextMenuItem objects. Each item carries an Action, plus Id, Data and sometimes Sort, for
 * whatever handles the click. Entries from InsertFilterMenus come first. Then Utils.ProfileList
 * and a database lookup decide whether the node gets a menu at all, and a denied node yields null
 * rather than an empty list. A switch on the node's Action appends entries per node kind, nesting
 * choices through SubItems, and Anlass entries are appended afterwards whenever that ribbon is
 * visible. Building the menu has side effects: it calls WindowManager.saveWindowContent and loads
 * sub-projects into the node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using BDEModel;
using MELVELIX.Properties;
using MELVELIX.Service;
using MELVELIX.Utilities;
using GalaSoft.MvvmLight.Command;
using Telerik.Windows.Controls;

namespace MELVELIX.ViewModel
{
    public partial class MainWindowViewModel : BaseViewModel
    {
        #region GetOtlookBarContextMenuItems

        /// <summary>
        /// Returns null to mean "no menu for this node" and a list, possibly empty, otherwise. A
        /// null outlookItem skips both the permission check and the per-kind switch, so only the
        /// Anlass entries after it can end up in the list. Entries are appended in the order they
        /// are built below.
        /// </summary>
        public List<ContextMenuItem> GetOtlookBarContextMenuItems(RadContextMenu menu, OutlookBarItem outlookItem)
        {
            // Every branch appends to this one list, and each early null return discards it,
            // including entries already added.
            List<ContextMenuItem> cmis = new List<ContextMenuItem>();

            if (outlookItem != null)
            {
                // These entries are inserted before the permission check. On a denied node they
                // are thrown away with the list when null is returned.
                InsertFilterMenus(cmis, outlookItem);
                // True when the profile holds no write entry for this node's action, so write ==
                // true means the write entry is missing. Example: a profile with only a user entry
                // for this action gives write = true and user = true.
                var write = Utils.ProfileList.Where(o =>
                    o.profileaction_itemname == outlookItem.Action.ToString() &&
                    o.profiledetail_right == Constants.ProfileRight.write.ToString()).FirstOrDefault() ==null;
                // True when the profile holds a user-level entry for the same action. This
                // narrower right is then checked against the project below.
                var user = Utils.ProfileList.Where(o =>
                    o.profileaction_itemname == outlookItem.Action.ToString() &&
                    o.profiledetail_right == Constants.ProfileRight.user.ToString()).FirstOrDefault() != null;
                // No write entry and no user entry means no menu at all. With a write entry the
                // node passes this test regardless of user; with only a user entry it must still
                // pass the project check next.
                if (write && !user)
                    return null;

                // User-level access is limited to projects where v_projektleiterHelp has a row
                // pairing the node's ProjId with the current Utils.PerId; without that row the
                // menu is refused. Because the condition tests only user, a holder of a write
                // entry also faces this check when a user entry exists too.
                if (user && DBService.BDE.v_projektleiterHelp
                        .Where(o => o.proj_id == outlookItem.ProjId && o.per_id == Utils.PerId).FirstOrDefault() == null)
                    return null;

                // Calls WindowManager.saveWindowContent with the node's projstrukt_id as a side
                // effect of opening the menu, before any entry is built, for every node that
                // carries a VProj.
                if (outlookItem.VProj != null)
                    WindowManager.saveWindowContent(outlookItem.VProj.projstrukt_id);

                // Each case appends entries for one kind of node. Kinds without a case contribute
                // nothing here and leave only the InsertFilterMenus and Anlass entries.
                switch (outlookItem.Action)
                {
                    // The start node offers only project creation; Data and Id carry the clicked
                    // node to the handler.
                    case Constants.OutlookBarActions.Proj_StartKnoten:
                        {
                            ContextMenuItem cmi = new ContextMenuItem
                            {
                                Text = "Neues Projekt",
                                IconPath = "/MELVELIX;component/images/gear_add.png",
                                Action = Constants.ContextMenuActions.Proj_NeuesProjekt,
                                Data = outlookItem,
                                Id = outlookItem.Id
                            };
                            cmis.Add(cmi);
                        }
                        break;

                    // A project node gets, in this order: new offer, new order, the two
                    // collective-invoice variants, show all sub-projects, the two template
                    // submenus, delete, SharePoint entries, appointment entries, disposition and a
                    // favourites toggle.
                    case Constants.OutlookBarActions.Proj_Projekt:
                        {
                            ContextMenuItem cmi = new ContextMenuItem
                            {
                                Text = "Neue Offerte",
                                IconPath = "/MELVELIX;component/images/document_add.png",
                                Action = Constants.ContextMenuActions.Proj_NeueOfferte,
                                Data = outlookItem,
                                Id = outlookItem.Id
                            };
                            cmis.Add(cmi);
                        }

                        {
                            ContextMenuItem cmi = new ContextMenuItem
                            {
                                Text = "Neuer Auftrag",
                                IconPath = "/MELVELIX;component/images/worker_add.png",
                                Action = Constants.ContextMenuActions.Proj_NeuerAuftrag,
                                Data = outlookItem,
                                Id = outlookItem.Id
                            };
                            cmis.Add(cmi);
                        }

                        {
                            ContextMenuItem cmi = new ContextMenuItem
                            {
                                Text = "Neue Sammelrechnung erstellen",
                                IconPath = "/MELVELIX;component/images/gear_add.png",
                                Action = Constants.ContextMenuActions.Proj_NeuerSammelauftrag,
                                Data = outlookItem,
                                Id = outlookItem.Id
                            };
                            // Collective invoices are only offered with Prirero enabled. They
                            // also require that the project node has no sub-items loaded yet.
                            if(TableTxt.Prirero && !outlookItem.MenuItems.Any())
                                cmis.Add(cmi);
                        }

                        {
                            ContextMenuItem cmi = new ContextMenuItem
                            {
                                Text = "Neue gesplittete Sammelrechnung erstellen",
                                IconPath = "/MELVELIX;component/images/gear_add.png",
                                Action = Constants.ContextMenuActions.Proj_NeuerSammelauftragGesplittet,
                                Data = outlookItem,
                                Id = outlookItem.Id
                            };
                            if (TableTxt.Prirero && !outlookItem.MenuItems.Any())
                                cmis.Add(cmi);
                        }

                        {
                            // Listing all sub-projects is offered for every project node, without
                            // any condition.
                            ContextMenuItem cmi = new ContextMenuItem
                            {
                                Text = "Alle Teilprojekte anzeigen",
                                IconPath = "/MELVELIX;component/images/showactiv.ico",
                                Action = Constants.ContextMenuActions.Proj_AlleTeilprojekte,
                                Data = outlookItem,
                                Id = outlookItem.Id
                            };
                            cmis.Add(cmi);
                        }

                        {
                            // The parent entry carries no Id and serves as a container. Each
                            // template becomes a submenu entry whose Id is the template's
                            // projstrukt_id while Data stays the clicked project, so a click
                            // delivers both the template id and the project node.
                            ContextMenuItem cmi = new ContextMenuItem
                            {
                                Text = "Offerte aus Vorlagen erstellen",
                                IconPath = "/MELVELIX;component/images/copy.png",
                                Action = Constants.ContextMenuActions.Proj_VorlagenAnzeigen,
                                Data = outlookItem
                            };
                            cmis.Add(cmi);

                            // oldId collapses repeated rows for the same template: a row is
                            // skipped when its projstrukt_id equals that of the row just before
                            // it. Example: ids arriving as 5, 5, 9 produce two entries. Only
                            // adjacent repeats are merged; the OrderBy on projstrukt_name is what
                            // places rows sharing a name next to each other.
                            int oldId = 0;
                            // A null projstrukt_vorlage counts as false through GetValueOrDefault,
                            // so only rows explicitly flagged as templates are listed.
                            foreach (var vorlage in TableProj.AllePanelbarProjekte
                                                                .Where(o => o.projstrukt_vorlage.GetValueOrDefault())
                                                                .OrderBy(o => o.projstrukt_name))
                            {
                                if (oldId != vorlage.projstrukt_id)
                                {
                                    var cmi2 = new ContextMenuItem
                                    {
                                        Text = vorlage.projstrukt_name,
                                        Action = Constants.ContextMenuActions.Proj_OfferteAusVorlageErzeugen,
                                        Data = outlookItem,
                                        Id = vorlage.projstrukt_id
                                    };
                                    cmi.SubItems.Add(cmi2);

                                    // Each template entry nests one more entry that removes its
                                    // template flag. Its label uses proj_name while the parent
                                    // entry shows projstrukt_name, and both carry the same
                                    // template id.
                                    var cmi21 = new ContextMenuItem
                                    {
                                        Text = $"Vorlagenmarkierung aus '{vorlage.proj_name}' entfernen",
                                        Action = Constants.ContextMenuActions.Proj_MarkierungVorlageLöschen,
                                        Data = outlookItem,
                                        Id = vorlage.projstrukt_id,
                                        IconPath = "../images/delete.ico"
                                    };
                                    cmi2.SubItems.Add(cmi21);
                                }

                                oldId = vorlage.projstrukt_id;
                            }
                        }

                        {
                            // Built the same way as the offer-template menu above, differing only
                            // in the Action of the per-template entries. The nested remove-flag
                            // entries are identical in both menus.
                            ContextMenuItem cmi = new ContextMenuItem
                            {
                                Text = "Auftrag aus Vorlagen erstellen",
                                IconPath = "/MELVELIX;component/images/copy.png",
                                Action = Constants.ContextMenuActions.Proj_VorlagenAnzeigen,
                                Data = outlookItem
                            };
                            cmis.Add(cmi);

                            int oldId = 0;
                            foreach (var vorlage in TableProj.AllePanelbarProjekte
                                                           .Where(o => o.projstrukt_vorlage.GetValueOrDefault())
                                                           .OrderBy(o => o.projstrukt_name))
                            {
                                if (oldId != vorlage.projstrukt_id)
                                {
                                    var cmi2 = new ContextMenuItem
                                    {
                                        Text = vorlage.projstrukt_name,
                                        Action = Constants.ContextMenuActions.Proj_AuftragAusVorlageErzeugen,
                                        Data = outlookItem,
                                        Id = vorlage.projstrukt_id
                                    };
                                    cmi.SubItems.Add(cmi2);

                                    var cmi21 = new ContextMenuItem
                                    {
                                        Text = $"Vorlagenmarkierung aus '{vorlage.proj_name}' entfernen",
                                        Action = Constants.ContextMenuActions.Proj_MarkierungVorlageLöschen,
                                        Data = outlookItem,
                                        Id = vorlage.projstrukt_id,
                                        IconPath = "../images/delete.ico"
                                    };
                                    cmi2.SubItems.Add(cmi21);
                                }

                                oldId = vorlage.projstrukt_id;
                            }
                        }

                        {
                            // Deletion is offered for every project node; no status or child check
                            // is made here.
                            ContextMenuItem cmi = new ContextMenuItem
                            {
                                Text = "Projekt löschen",
                                IconPath = "/MELVELIX;component/images/delete.ico",
                                Action = Constants.ContextMenuActions.Proj_DeleteProjekt,
                                Data = outlookItem,
                                Id = outlookItem.Id
                            };
                            cmis.Add(cmi);
                        }

                        // SharePoint entries appear only when TableTxt.IsSharePoint() holds.
                        // Within that, creating the SharePoint project is always offered, while
                        // opening the project page also needs _openSharepointProj.
                        if (TableTxt.IsSharePoint())
                        {
                            if (_openSharepointProj)
                            {
                                ContextMenuItem cmi = new ContextMenuItem
                                {
                                    Text = "Projektseite öffnen",
                                    IconPath = "/MELVELIX;component/images/sharepoint.png",
                                    Action = Constants.ContextMenuActions.Proj_OpenSharepointProjekt,
                                    Data = outlookItem,
                                    Id = outlookItem.Id
                                };
                                cmis.Add(cmi);
                            }
                            {
                                ContextMenuItem cmi = new ContextMenuItem
                                {
                                    Text = "Projekt im Sharepoint anlegen",
                                    IconPath = "/MELVELIX;component/images/sharepoint.png",
                                    Action = Constants.ContextMenuActions.Proj_NeuesSharepointProjekt,
                                    Data = outlookItem,
                                    Id = outlookItem.Id
                                };
                                cmis.Add(cmi);
                            }
                        }

                        {
                            // Adding an appointment is always offered. The cmi variable is then
                            // reused for the listing entry, which is appended only when
                            // VProj.hastermin equals 1; a null VProj makes that comparison false,
                            // so the entry is left out.
                            ContextMenuItem cmi = new ContextMenuItem
                            {
                                Text = "Neuer Termin",
                                IconPath = "/MELVELIX;component/images/calendarPlus.ico",
                                Action = Constants.ContextMenuActions.Proj_AddTermin,
                                Data = outlookItem
                            };
                            cmis.Add(cmi);

                            cmi = new ContextMenuItem
                            {
                                Text = "Termine anzeigen",
                                IconPath = "/MELVELIX;component/images/calendar.ico",
                                Action = Constants.ContextMenuActions.Proj_Termin,
                                Data = outlookItem
                            };
                            if (outlookItem.VProj?.hastermin == 1) 
                                cmis.Add(cmi);

                            // Loads the sub-projects into outlookItem.MenuItems before the
                            // disposition check reads them. The collective-invoice conditions
                            // above ran before this load, so they saw MenuItems as it was when the
                            // menu was requested.
                            LoadTeilprojekte(outlookItem);
                            // Disposition is offered when at least one sub-project has TableTxt's
                            // active order status id and the profile has no entry giving
                            // Admin_Disposition the right none. Example: two sub-projects, one of
                            // them active, and no such none entry: the entry appears. Adding that
                            // none entry removes it.
                            if (outlookItem.MenuItems.Where(m => m.VProj.txt_teilprojstatus_id
                                                                   == TableTxt.GetAuftragStatusAktivId()).Count() > 0
                                && Utils.ProfileList
                                    .Where(o => o.profileaction_itemname == Constants.OutlookBarActions.Admin_Disposition.ToString() &&
                                                o.profiledetail_right == Constants.ProfileRight.none.ToString()).FirstOrDefault() == null)
                            {
                                cmi = new ContextMenuItem
                                {
                                    Text = "Disposition öffnen",
                                    IconPath = "/MELVELIX;component/images/chart_gantt.ico",
                                    Action = Constants.ContextMenuActions.Proj_Disposition,
                                    Data = outlookItem
                                };
                                cmis.Add(cmi);
                            }
                        }

                        // Counts favoriten rows for the current Utils.UserId and this ProjId. Zero
                        // offers adding and any other count offers removal, so exactly one of the
                        // two entries is present for a project node.
                        if (DBService.BDE.favoriten
                               .Where(f => f.user_id == Utils.UserId && f.proj_id == outlookItem.ProjId).Count() == 0)
                        {
                            ContextMenuItem cmi = new ContextMenuItem
                            {
                                Text = "zu Favoriten hinzufügen",
                                IconPath = "/MELVELIX;component/images/favorit.ico",
                                Action = Constants.ContextMenuActions.Proj_AddFavorit,
                                Data = outlookItem
                            };
                            cmis.Add(cmi);
                        }
                        else 
                        {
                            ContextMenuItem cmi = new ContextMenuItem
                            {
                                Text = "von Favoriten entfernen",
                                IconPath = "/MELVELIX;component/images/remove_favorit.ico",
                                Action = Constants.ContextMenuActions.Proj_RemoveFavorit,
                                Data = outlookItem
                            };
                            cmis.Add(cmi);
                        }

                        break;

                    // An offer node toggles its template flag according to Marked and may always
                    // be renamed. The conversion entries below need an active offer with a VProj
                    // whose projstrukt_idfrom is null. A set projstrukt_idfrom selects the single
                    // move-back entry further down instead.
                    case Constants.OutlookBarActions.Proj_Offerte:
                        {
                            // Exactly one of the two template entries is shown. The order branch
                            // below uses the same two actions.
                            if (outlookItem.Marked)
                            {
                                var cmi = new ContextMenuItem
                                {
                                    Text = "Vorlagenmarkierung entfernen",
                                    IconPath = "/MELVELIX;component/images/document_delete.png",
                                    Action = Constants.ContextMenuActions.Proj_OfferteMarkierungLöschen,
                                    Data = outlookItem
                                };
                                cmis.Add(cmi);
                            }
                            else
                            {
                                var cmi = new ContextMenuItem
                                {
                                    Text = "Als Vorlage markieren",
                                    IconPath = "/MELVELIX;component/images/document_add.png",
                                    Action = Constants.ContextMenuActions.Proj_OfferteMarkieren,
                                    Data = outlookItem
                                };
                                cmis.Add(cmi);
                            }

                            {
                                ContextMenuItem cmi = new ContextMenuItem
                                {
                                    Text = "Umbenennen",
                                    IconPath = "/MELVELIX;component/images/umbenennen.png",
                                    Action = Constants.ContextMenuActions.Proj_NameÄndern,
                                    Data = outlookItem
                                };
                                cmis.Add(cmi);
                            }

                            // The same three-part condition guards each of the next four blocks,
                            // so they appear or vanish together: ProjektStatusSys must be "aktiv",
                            // VProj must exist and projstrukt_idfrom must be null. Example: an
                            // active offer whose projstrukt_idfrom is set gets none of them.
                            if (outlookItem.ProjektStatusSys == "aktiv"
                                && outlookItem.VProj != null && outlookItem.VProj.projstrukt_idfrom == null)
                            {
                                var cmi = new ContextMenuItem
                                {
                                    Text = "Auf Absage setzen",
                                    IconPath = "/MELVELIX;component/images/document_error.ico",
                                    Action = Constants.ContextMenuActions.Proj_OfferteLoose,
                                    Data = outlookItem
                                };
                                cmis.Add(cmi);
                            }

                            if (outlookItem.ProjektStatusSys == "aktiv"
                                && outlookItem.VProj != null && outlookItem.VProj.projstrukt_idfrom == null)
                            {
                                var cmi = new ContextMenuItem
                                {
                                    Text = "Auf Auftrag setzen",
                                    IconPath = "/MELVELIX;component/images/document_ok.ico",
                                    Action = Constants.ContextMenuActions.Proj_OfferteMoveToAuftrag,
                                    Data = outlookItem
                                };
                                cmis.Add(cmi);
                            }

                            if (outlookItem.ProjektStatusSys == "aktiv"
                                && outlookItem.VProj != null && outlookItem.VProj.projstrukt_idfrom == null)
                            {
                                var cmi = new ContextMenuItem
                                {
                                    Text = "In Auftrag integrieren",
                                    IconPath = "/MELVELIX;component/images/document_into.ico",
                                    Action = Constants.ContextMenuActions.Proj_InsertOfferteIntoAuftrag,
                                    Data = outlookItem
                                };
                                cmis.Add(cmi);

                                // The submenu lists the active order siblings under the same
                                // parent. Each entry carries the target order's Id while Data
                                // stays the clicked offer. Parent is read without a null check, so
                                // an offer node is expected to sit under one. With no active
                                // sibling orders, the parent entry still appears with an empty
                                // submenu.
                                foreach (var auftrag in outlookItem.Parent.MenuItems
                                                                   .Where(o => o.Action == Constants.OutlookBarActions.Proj_Auftrag &&
                                                                               o.ProjektStatusSys == "aktiv"))
                                {
                                    var cmi2 = new ContextMenuItem
                                    {
                                        Text = auftrag.Name,
                                        Action = Constants.ContextMenuActions.Proj_InsertOfferteIntoAuftrag,
                                        Id = auftrag.Id,
                                        Data = outlookItem
                                    };
                                    cmi.SubItems.Add(cmi2);
                                }
                            }

                            // This one submenu offers two kinds of target: active sibling orders
                            // (Proj_AddOfferteToAuftrag) and active sibling offers
                            // (Proj_AddOfferteToOfferte). They are told apart by Action and by
                            // icon.
                            if (outlookItem.ProjektStatusSys == "aktiv"
                                && outlookItem.VProj != null && outlookItem.VProj.projstrukt_idfrom == null)
                            {
                                ContextMenuItem cmi = new ContextMenuItem
                                {
                                    Text = "Als Nachtrag anfügen",
                                    IconPath = "/MELVELIX;component/images/document_add.png",
                                    Action = Constants.ContextMenuActions.Proj_AddOfferteToAuftrag,
                                    Data = outlookItem
                                };
                                cmis.Add(cmi);

                                foreach (var auftrag in outlookItem.Parent.MenuItems
                                                                   .Where(o => o.Action == Constants.OutlookBarActions.Proj_Auftrag &&
                                                                               o.ProjektStatusSys == "aktiv"))
                                {
                                    var cmi2 = new ContextMenuItem
                                    {
                                        Text = auftrag.Name,
                                        Action = Constants.ContextMenuActions.Proj_AddOfferteToAuftrag,
                                        Id = auftrag.Id,
                                        Data = outlookItem,
                                        IconPath = "../images/worker.png"
                                    };
                                    // A target whose Id equals the clicked node's Id is not added.
                                    if (auftrag.Id != outlookItem.Id)
                                        cmi.SubItems.Add(cmi2);
                                }

                                foreach (var nachtrag in outlookItem.Parent.MenuItems
                                                                   .Where(o => o.Action == Constants.OutlookBarActions.Proj_Offerte &&
                                                                               o.ProjektStatusSys == "aktiv"))
                                {
                                    var cmi3 = new ContextMenuItem
                                    {
                                        Text = nachtrag.Name,
                                        Action = Constants.ContextMenuActions.Proj_AddOfferteToOfferte,
                                        Id = nachtrag.Id,
                                        Data = outlookItem,
                                        IconPath = "../images/document_edit.png"
                                    };
                                    // This exclusion matters here because the clicked offer passes
                                    // the sibling filter itself, being an active Proj_Offerte
                                    // under the same parent.
                                    if (nachtrag.Id != outlookItem.Id)
                                        cmi.SubItems.Add(cmi3);
                                }
                            }
                        }

                        // This is the counterpart to the guarded blocks above: an active offer
                        // whose projstrukt_idfrom is set gets an entry to move it back among the
                        // offers.
                        if (outlookItem.ProjektStatusSys == "aktiv"
                            && outlookItem.VProj != null && outlookItem.VProj.projstrukt_idfrom != null)
                        {
                            ContextMenuItem cmi = new ContextMenuItem
                            {
                                Text = "Nachtrag zu den Offerten verschieben",
                                IconPath = "/MELVELIX;component/images/document_back.png",
                                Action = Constants.ContextMenuActions.Proj_MoveNachtragBack,
                                Data = outlookItem
                            };
                            cmis.Add(cmi);
                        }

                        {
                            // The label appends projstrukt_verrechnungsjahr. With a null VProj or
                            // a null year, the concatenation adds nothing and only the prefix text
                            // remains.
                            var cmi = new ContextMenuItem
                            {
                                Text = "Verrechnungsjahr ändern: " +  outlookItem.VProj?.projstrukt_verrechnungsjahr,
                                IconPath = "/MELVELIX;component/images/refresh.png",
                                Action = Constants.ContextMenuActions.Proj_ChangeVerrechnungsjahr,
                                Data = outlookItem
                            };
                            cmis.Add(cmi);
                        }

                        {
                            // Copy, schedule and delete are offered for every offer, regardless of
                            // status or projstrukt_idfrom.
                            ContextMenuItem cmi = new ContextMenuItem
                            {
                                Text = "Kopieren",
                                IconPath = "/MELVELIX;component/images/copy.ico",
                                Action = Constants.ContextMenuActions.Proj_OfferteKopieren,
                                Data = outlookItem
                            };
                            cmis.Add(cmi);
                        }

                        {
                            ContextMenuItem cmi = new ContextMenuItem
                            {
                                Text = "Terminplan",
                                IconPath = "/MELVELIX;component/images/chart_gantt.ico",
                                Action = Constants.ContextMenuActions.Proj_Terminplan,
                                Data = outlookItem
                            };
                            cmis.Add(cmi);
                        }


                        {
                            ContextMenuItem cmi = new ContextMenuItem
                            {
                                Text = "Löschen",
                                IconPath = "/MELVELIX;component/images/delete.ico",
                                Action = Constants.ContextMenuActions.Proj_OfferteLöschen,
                                Data = outlookItem
                            };
                            cmis.Add(cmi);
                        }

                        // Exactly one time-recording entry is shown. Only an explicit true in
                        // projstrukt_keineStundenerfassung offers re-enabling; false, null or a
                        // null VProj all offer blocking.
                        if (outlookItem.VProj?.projstrukt_keineStundenerfassung == true)
                            cmis.Add(new ContextMenuItem
                            {
                                Text = "Stundenerfassung zulassen",
                                IconPath = "/MELVELIX;component/images/check.png",
                                Action = Constants.ContextMenuActions.Proj_stundenerfassungActivate,
                                Data = outlookItem
                            });
                        else
                            cmis.Add(new ContextMenuItem
                            {
                                Text = "Stundenerfassung nicht zulassen",
                                IconPath = "/MELVELIX;component/images/lock.png",
                                Action = Constants.ContextMenuActions.Proj_stundenerfassungDelete,
                                Data = outlookItem
                            });
                        break;

                    // An order node reads VProj.projstrukt_idfrom and projstrukt_verrechnungsjahr
                    // without null checks, so it is expected to carry a VProj. Unlike an offer,
                    // its rename entry can be disabled, and extra entries come from
                    // InsertAuftragStatusMenus.
                    case Constants.OutlookBarActions.Proj_Auftrag:
                        {
                            if (outlookItem.Marked)
                            {
                                var cmi = new ContextMenuItem
                                {
                                    Text = "Vorlagenmarkierung entfernen",
                                    IconPath = "/MELVELIX;component/images/document_delete.png",
                                    Action = Constants.ContextMenuActions.Proj_OfferteMarkierungLöschen,
                                    Data = outlookItem
                                };
                                cmis.Add(cmi);
                            }
                            else
                            {
                                var cmi = new ContextMenuItem
                                {
                                    Text = "Als Vorlage markieren",
                                    IconPath = "/MELVELIX;component/images/document_add.png",
                                    Action = Constants.ContextMenuActions.Proj_OfferteMarkieren,
                                    Data = outlookItem
                                };
                                cmis.Add(cmi);
                            }

                            // Moving an order under another order needs HasOnlyOfferte to accept
                            // its children and projstrukt_idfrom to be null. The targets are the
                            // other active orders under the same parent, excluding the clicked one
                            // by Id.
                            if (HasOnlyOfferte(outlookItem.MenuItems) && outlookItem.VProj.projstrukt_idfrom == null)
                            {
                                var cmi = new ContextMenuItem
                                {
                                    Text = "Als Nachtrag verschieben nach",
                                    IconPath = "/MELVELIX;component/images/document_add.png",
                                    Action = Constants.ContextMenuActions.Proj_MoveAuftragToNachtrag,
                                    Data = outlookItem
                                };
                                cmis.Add(cmi);

                                foreach (var auftrag in outlookItem.Parent.MenuItems
                                                                   .Where(o => o.Action == Constants.OutlookBarActions.Proj_Auftrag
                                                                               && o.ProjektStatusSys == "aktiv" && o.Id != outlookItem.Id))
                                {
                                    ContextMenuItem contextMenuItem = new ContextMenuItem
                                    {
                                        Text = auftrag.Name,
                                        Action = Constants.ContextMenuActions.Proj_MoveAuftragToNachtrag,
                                        Id = auftrag.Id,
                                        Data = outlookItem
                                    };
                                    cmi.SubItems.Add(contextMenuItem);
                                }
                            }

                            // An active order with projstrukt_idfrom set may move back; an active
                            // one without it may create an addendum instead. The two conditions
                            // exclude each other, so at most one of these entries appears, and
                            // neither appears for an inactive order.
                            if (outlookItem.VProj.projstrukt_idfrom != null && outlookItem.ProjektStatusSys == "aktiv")
                            {
                                var cmi = new ContextMenuItem
                                {
                                    Text = "Nachtrag zu den Aufträgen verschieben",
                                    IconPath = "/MELVELIX;component/images/document_back.png",
                                    Action = Constants.ContextMenuActions.Proj_MoveNachtragBack,
                                    Data = outlookItem
                                };
                                cmis.Add(cmi);
                            }

                            if (outlookItem.VProj.projstrukt_idfrom == null && outlookItem.ProjektStatusSys == "aktiv")
                            {
                                var cmi = new ContextMenuItem
                                {
                                    Text = "Nachtrag erzeugen",
                                    IconPath = "/MELVELIX;component/images/document_add.png",
                                    Action = Constants.ContextMenuActions.Proj_Nachtrag,
                                    Data = outlookItem
                                };
                                cmis.Add(cmi);
                            }

                            // Renaming stays in the list but is disabled when ProjektStatusSys is
                            // "pay" or "close"; any other status, including null, enables it.
                            // Example: "close" gives isBezMode = false and a disabled entry.
                            bool isBezMode = (outlookItem.ProjektStatusSys == "pay" || outlookItem.ProjektStatusSys == "close" ? false : true);
                            {
                                var cmi = new ContextMenuItem
                                {
                                    Text = "Umbenennen",
                                    IconPath = "/MELVELIX;component/images/umbenennen.png",
                                    Action = Constants.ContextMenuActions.Proj_NameÄndern,
                                    Data = outlookItem,
                                    IsEnabled = isBezMode
                                };
                                cmis.Add(cmi);
                            }

                            {
                                var cmi = new ContextMenuItem
                                {
                                    Text = "Verrechnungsjahr ändern: " + outlookItem.VProj.projstrukt_verrechnungsjahr,
                                    IconPath = "/MELVELIX;component/images/refresh.png",
                                    Action = Constants.ContextMenuActions.Proj_ChangeVerrechnungsjahr,
                                    Data = outlookItem
                                };
                                cmis.Add(cmi);
                            }

                            {
                                ContextMenuItem cmi = new ContextMenuItem
                                {
                                    Text = "Kopieren (ohne Anhänge u. Offerten)",
                                    IconPath = "/MELVELIX;component/images/copy.ico",
                                    Action = Constants.ContextMenuActions.Proj_AuftragKopieren,
                                    Data = outlookItem
                                };
                                cmis.Add(cmi);
                            }

                            {
                                ContextMenuItem cmi = new ContextMenuItem
                                {
                                    Text = "Terminplan",
                                    IconPath = "/MELVELIX;component/images/chart_gantt.ico",
                                    Action = Constants.ContextMenuActions.Proj_Terminplan,
                                    Data = outlookItem
                                };
                                cmis.Add(cmi);
                            }

                            // Whatever InsertAuftragStatusMenus appends lands at this point,
                            // between Terminplan and Löschen, so its position follows from this
                            // call order.
                            InsertAuftragStatusMenus(cmis, outlookItem);

                            {
                                ContextMenuItem cmi = new ContextMenuItem
                                {
                                    Text = "Löschen",
                                    IconPath = "/MELVELIX;component/images/delete.ico",
                                    Action = Constants.ContextMenuActions.Proj_AuftragLöschen,
                                    Data = outlookItem
                                };
                                cmis.Add(cmi);
                            }

                            // Invoice splitting and the Gutschrift entry exist only when
                            // TableTxt.Prirero is set. cmi is reused for the second entry after
                            // the first has been added.
                            if (TableTxt.Prirero)
                            {
                                ContextMenuItem cmi = new ContextMenuItem
                                {
                                    Text = "Rechnung splitten",
                                    IconPath = "/MELVELIX;component/images/arrow_split.ico",
                                    Action = Constants.ContextMenuActions.Proj_RechnungSplitten,
                                    Data = outlookItem
                                };
                                cmis.Add(cmi);

                                cmi = new ContextMenuItem
                                {
                                    Text = "Gutschrift und neue Rechnung erzeugen",
                                    IconPath = "/MELVELIX;component/images/currency_greendollar.ico",
                                    Action = Constants.ContextMenuActions.Proj_GutschriftErzeugen,
                                    Data = outlookItem
                                };
                                cmis.Add(cmi);
                            }

                            // This is the same single toggle as for offers: only an explicit true
                            // flag offers re-enabling.
                            if (outlookItem.VProj?.projstrukt_keineStundenerfassung == true)
                                cmis.Add(new ContextMenuItem
                                {
                                    Text = "Stundenerfassung zulassen",
                                    IconPath = "/MELVELIX;component/images/check.png",
                                    Action = Constants.ContextMenuActions.Proj_stundenerfassungActivate,
                                    Data = outlookItem
                                });
                            else
                                cmis.Add(new ContextMenuItem
                                {
                                    Text = "Stundenerfassung nicht zulassen",
                                    IconPath = "/MELVELIX;component/images/lock.png",
                                    Action = Constants.ContextMenuActions.Proj_stundenerfassungDelete,
                                    Data = outlookItem
                                });
                        }

                        break;

                    // Both address trees share one menu. A node with a null Id gets null back,
                    // which also drops the InsertFilterMenus entries. Nodes whose Parent has a
                    // null Id get only the new-category entry; deeper nodes also get rename,
                    // delete and content definition. Parent is read without a null check.
                    case Constants.OutlookBarActions.Adr_Adressen:
                    case Constants.OutlookBarActions.Adr_Adressen_Personal:
                        {
                            if (outlookItem.Id == null)
                                return null;

                            ContextMenuItem cmi = new ContextMenuItem
                            {
                                Text = "Neue Kategorie",
                                IconPath = "/MELVELIX;component/images/folder_add.png",
                                Action = Constants.ContextMenuActions.Adr_NeueEinteilung,
                                Data = outlookItem
                            };
                            cmis.Add(cmi);

                            if (outlookItem.Parent.Id != null)
                            {
                                cmi = new ContextMenuItem
                                {
                                    Text = "Kategorienamen ändern",
                                    IconPath = "/MELVELIX;component/images/umbenennen.png",
                                    Action = Constants.ContextMenuActions.Adr_EinteilungChangeName,
                                    Data = outlookItem
                                };
                                cmis.Add(cmi);

                                cmi = new ContextMenuItem
                                {
                                    Text = "Kategorie löschen",
                                    IconPath = "/MELVELIX;component/images/folder_delete.png",
                                    Action = Constants.ContextMenuActions.Adr_EinteilungLöschen,
                                    Data = outlookItem
                                };
                                cmis.Add(cmi);


                                // This container entry has no Action; the selectable choices lie
                                // in its nested SubItems, three levels deep: objektart, then
                                // Offerte or Auftrag, then status.
                                cmi = new ContextMenuItem
                                {
                                    Text = "Inhalt definieren",
                                    IconPath = "/MELVELIX;component/images/import.ico",
                                };
                                cmis.Add(cmi);

                                // Auswahl Objektart
                                foreach (var objektArt in TableTxt.GetArtAuswahl("objektart"))
                                {
                                    // One entry is made per objektart from TableTxt.GetArtAuswahl,
                                    // and its Offerte and Auftrag children carry the objektart id
                                    // in Id. The status lists are fetched again for every
                                    // objektart. Example: 3 objektart values, 4 offer statuses and
                                    // 5 order statuses give 3 + 6 + 12 + 15 = 36 nested entries.
                                    var cmi2 = new ContextMenuItem
                                    {
                                        Text = objektArt.txt_name,
                                        Action = Constants.ContextMenuActions.Adr_InhaltOjektart,
                                        Id = objektArt.txt_id,
                                        Data = outlookItem
                                    };
                                    cmi.SubItems.Add(cmi2);

                                    var cmi3 = new ContextMenuItem
                                    {
                                        Text = "Offerte",
                                        Action = Constants.ContextMenuActions.Adr_InhaltOfferte,
                                        Id = objektArt.txt_id,
                                        Data = outlookItem,
                                        IconPath = "/MELVELIX;component/images/document_edit.png"
                                    };
                                    cmi2.SubItems.Add(cmi3);

                                    // Auswahl Status für Offerten
                                    foreach (var status in TableTxt.GetArtAuswahl("offertstatus"))
                                    {
                                        // Status entries carry the status txt_id in Id and the
                                        // enclosing objektart txt_id in Sort, so a click delivers
                                        // both. Offer and order status entries share the
                                        // Adr_InhaltStatus action.
                                        var cmi4 = new ContextMenuItem
                                        {
                                            Text = status.txt_name,
                                            Action = Constants.ContextMenuActions.Adr_InhaltStatus,
                                            Id = status.txt_id,
                                            Data = outlookItem,
                                            Sort = objektArt.txt_id
                                        };
                                        cmi3.SubItems.Add(cmi4);
                                    }

                                    var cmi5 = new ContextMenuItem
                                    {
                                        Text = "Auftrag",
                                        Action = Constants.ContextMenuActions.Adr_InhaltAuftrag,
                                        Id = objektArt.txt_id,
                                        Data = outlookItem,
                                        IconPath = "/MELVELIX;component/images/worker.png"
                                    };
                                    cmi2.SubItems.Add(cmi5);

                                    // Auswahl Status für Aufträge
                                    foreach (var status in TableTxt.GetArtAuswahl("auftragstatus"))
                                    {
                                        // Order statuses are built the same way as offer statuses,
                                        // with Sort again holding the objektart id.
                                        var cmi6 = new ContextMenuItem
                                        {
                                            Text = status.txt_name,
                                            Action = Constants.ContextMenuActions.Adr_InhaltStatus,
                                            Id = status.txt_id,
                                            Data = outlookItem,
                                            Sort = objektArt.txt_id
                                        };
                                        cmi5.SubItems.Add(cmi6);
                                    }
                                }

                                // Refresh is offered only when the node's Data is a kat with a
                                // non-empty kat_inhalt. Any other Data type gives a null kat and
                                // no entry.
                                kat kat = outlookItem.Data as kat;
                                if (!string.IsNullOrEmpty(kat?.kat_inhalt))
                                {
                                    cmi = new ContextMenuItem
                                    {
                                        Text = "Inhalt aktualisieren",
                                        IconPath = "/MELVELIX;component/images/refresh.ico",
                                        Action = Constants.ContextMenuActions.Adr_Aktualisieren,
                                        Data = outlookItem
                                    };
                                    cmis.Add(cmi);
                                }
                            }
                        }
                        break;

                    // Nodes whose Data is not a buchhaltung get no entries. Rename and delete are
                    // always shown, but they are disabled while BuchhaltungContext reports that
                    // buchhaltung_id as open.
                    case Constants.OutlookBarActions.BuchhaltungMainOutlookItem:
                        {
                            buchhaltung bu = outlookItem.Data as buchhaltung;
                            if (bu != null)
                            {
                                var cmi = new ContextMenuItem
                                {
                                    Text = "Umbenennen",
                                    IconPath = "/MELVELIX;component/images/umbenennen.png",
                                    Action = Constants.ContextMenuActions.Buch_NameÄndern,
                                    Data = outlookItem,
                                    IsEnabled = !BuchhaltungContext.IsBuchhaltungOpen(bu.buchhaltung_id)
                                };
                                cmis.Add(cmi);

                                cmi = new ContextMenuItem
                                {
                                    Text = "Löschen",
                                    IconPath = "/MELVELIX;component/images/delete.ico",
                                    Action = Constants.ContextMenuActions.Buch_Delete,
                                    Data = outlookItem,
                                    IsEnabled = !BuchhaltungContext.IsBuchhaltungOpen(bu.buchhaltung_id)
                                };
                                cmis.Add(cmi);
                            }
                        }
                        break;

                    case Constants.OutlookBarActions.Recycling_Abfallarten:
                        {
                            // A node with Id -1 offers a new category; any other node offers
                            // deletion instead.
                            if (outlookItem.Id == -1)
                            {
                                ContextMenuItem cmi = new ContextMenuItem
                                {
                                    Text = "Neue Kategorie",
                                    IconPath = "/MELVELIX;component/images/add.ico",
                                    Action = Constants.ContextMenuActions.Rec_NeueEinteilung,
                                    Data = outlookItem
                                };
                                cmis.Add(cmi);
                            }
                            else
                            {
                                // The lifted negation yields null when Data is not an Artikel, and
                                // null == true is false, so deletion is enabled only for an
                                // Artikel whose Childs is empty. Example: an Artikel with two
                                // children gives Any() = true and !true = false, so the entry is
                                // disabled.
                                ContextMenuItem cmi = new ContextMenuItem
                                {
                                    Text = "Kategorie löschen",
                                    IconPath = "/MELVELIX;component/images/delete.ico",
                                    Action = Constants.ContextMenuActions.Rec_EinteilungLöschen,
                                    Data = outlookItem,
                                    IsEnabled = !(outlookItem.Data as Artikel)?.Childs.Any() == true
                                };
                                cmis.Add(cmi);
                            }
                        }
                        break;
                }

            }
            // This runs after the outlookItem check and outside it, so Anlass entries can be added
            // for any node, including a null one. They are appended after whatever the switch
            // produced.
            if (IsAnlassRibbonVisible)
            {
                // As above, write is true when the entry is missing, so entries follow only when a
                // write entry for AnlassMainOutlookItem exists. No user-level right is checked
                // here.
                var write = Utils.ProfileList.Where(o =>
                   o.profileaction_itemname == Constants.OutlookBarActions.AnlassMainOutlookItem.ToString() &&
                   o.profiledetail_right == Constants.ProfileRight.write.ToString()).FirstOrDefault() == null;
                if (!write)
                {
                    ContextMenuItem cmi = new ContextMenuItem
                    {
                        Text = "Neuer Anlass",
                        IconPath = "/MELVELIX;component/images/add.ico",
                        Action = Constants.ContextMenuActions.Anlass_New,
                    };
                    cmis.Add(cmi);

                    cmi = new ContextMenuItem
                    {
                        Text = "Alle Anlässe anzeigen",
                        IconPath = "/MELVELIX;component/images/refresh.ico",
                        Action = Constants.ContextMenuActions.Anlass_ShowAll,
                    };
                    // Show-all is offered only while _showAlleAnlässe is false; the entry object
                    // is built either way.
                    if (_showAlleAnlässe == false)
                        cmis.Add(cmi);

                    // Edit, export and delete need the clicked node itself to be an Anlass node.
                    // The null-conditional keeps a null outlookItem out without an exception.
                    if (outlookItem?.Action == Constants.OutlookBarActions.AnlassMainOutlookItem)
                    {
                        cmi = new ContextMenuItem
                        {
                            Text = "Anlass ändern",
                            IconPath = "/MELVELIX;component/images/floppy_disk_blue.ico",
                            Action = Constants.ContextMenuActions.Anlass_Edit,
                            Data = outlookItem
                        };
                        cmis.Add(cmi);

                        cmi = new ContextMenuItem
                        {
                            Text = "Anlass exportieren",
                            IconPath = "/MELVELIX;component/images/excel.ico",
                            Action = Constants.ContextMenuActions.Anlass_ExportToExcel,
                            Data = outlookItem
                        };
                        cmis.Add(cmi);

                        cmi = new ContextMenuItem
                        {
                            Text = "Anlass löschen",
                            IconPath = "/MELVELIX;component/images/delete.ico",
                            Action = Constants.ContextMenuActions.Anlass_Delete,
                            Data = outlookItem
                        };
                        cmis.Add(cmi);
                    }
                }
            }

            // Reaching this point means no early exit fired, and the list may be empty.
            return cmis;
        }
        #endregion
    }
}
