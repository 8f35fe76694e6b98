/*
 * Switches the main window's content area to the page for an outlook bar item. OpenNewPage first
 * saves the project offer context and every open project window, then disables the ribbon commands
 * of the page stored for the selected outlook slot. Next it picks a XAML page name into
 * ActualFrame and a view model into _currentContext, refreshing that view model for the item where
 * needed. Finally it enables the chosen context's ribbon commands and records frame and context in
 * _pageList for the slot. Project actions also track ActualProjektId, so that per-project rates
 * are recomputed only when the project actually changes.
 */
using System;
using System.Linq;
using MELVELIX.Service;
using MELVELIX.Utilities;
using GalaSoft.MvvmLight.Messaging;
using BDEModel;

namespace MELVELIX.ViewModel
{
    public partial class MainWindowViewModel : BaseViewModel
    {
        #region Properties

        #region PageViewModels


        #endregion

        #endregion
        /// <summary>
        /// Navigates to the page for item; for offer and order nodes only a double click does
        /// anything. Every step runs inside one try block, so a null item or any failing save,
        /// query or update is caught at the end and shown as an error rather than thrown to the
        /// caller.
        /// </summary>
        public void OpenNewPage(OutlookBarItem item, bool isDoubleClick = false)
        {
            try
            {
            // A single click on an offer or order node leaves here before the busy indicator, the
            // saves and any state change, so such a click does nothing at all.
            if ((item.Action == Constants.OutlookBarActions.Proj_Offerte ||
                 item.Action == Constants.OutlookBarActions.Proj_Auftrag) &&
                !isDoubleClick)
                return;
                // Everything from here on runs only for navigations that will actually switch the
                // page.
                BusyIndicator.SetBusy();
                // Pending edits are saved before any context is reloaded or replaced below, so the
                // switch does not lose them.
                ProjektOfferteContext.Save();

                // Each open project window is saved as well, because the project cases below
                // reload project data that these windows may have edited.
                foreach (var window in WindowManager.openProjWindows)
                {
                    window.projWindow.SaveProjekt();
                }

                // Stays true for non-project actions; only the project cases read it, to decide
                // whether updateStundensatz must run.
                var isProjektChanged = true;
                if (item.Action is Constants.OutlookBarActions.Proj_Projekt 
                    or Constants.OutlookBarActions.Proj_Offerte 
                    or Constants.OutlookBarActions.Proj_Auftrag)
                {
                    // Clicking another node of the project already shown, for example ProjId 42
                    // while ActualProjektId is 42, keeps the flag false and skips the rate update
                    // later.
                    if (ActualProjektId == item.ProjId)
                    {
                        isProjektChanged = false;
                    }
                    else
                    {
                        // Set before the switch, so the tab lock query in the project cases
                        // already filters on the new project.
                        ActualProjektId = item.ProjId;
                    }
                }

                // The page last shown in this outlook slot loses its ribbon commands before the
                // new context enables its own below.
                if (_pageList[_selectedOutlookItemIndex] != null && _pageList[_selectedOutlookItemIndex].View != null)
                    _pageList[_selectedOutlookItemIndex].View.DisableRibbonCommands();

                // Each case sets ActualFrame to a XAML page name and normally assigns
                // _currentContext; a case that assigns no context leaves the one from the previous
                // navigation in place, and that context is enabled and stored again at the end.
                switch (item.Action)
                {
                    #region Projekt

                    // The project start node shows the project overview after refreshing its view
                    // model.
                    case Constants.OutlookBarActions.Proj_StartKnoten:
                    {
                        ActualFrame = "ProjektViewPage.xaml";
                        ProjektViewContext.Update();
                        _currentContext = ProjektViewContext;
                        break;
                    }

                    // The plain project node points at no structure node, so ActualProjektStruktId
                    // is cleared.
                    case Constants.OutlookBarActions.Proj_Projekt:
                    {
                        ActualProjektStruktId = null;
                            // Finds an entry for this project and the logged-in person
                            // (Utils.PerId) dated on or before _tabSperrDate that has no
                            // std_freigabe set.
                            var tabSperre = DBService.BDE.v_stdTabSperre.Where(o => o.proj_id == ActualProjektId && o.per_id == Utils.PerId
                                        && o.std_datum <= _tabSperrDate && !o.std_freigabe)?.FirstOrDefault();
                            // Any such entry disables the project tab; only when none exists does
                            // it stay enabled.
                            IsProjektTabEnabled = tabSperre == null;
                            // With Utils.isKiKartei the KiTime variant of the project page is
                            // used, otherwise the standard one.
                            ActualFrame = Utils.isKiKartei ? "ProjektPageKiTime.xaml" : "ProjektPage.xaml";
                        // ReloadProjektTab both reloads the tab and returns the context that
                        // becomes current.
                        _currentContext = ReloadProjektTab();
                            // Stores this project as the last one opened.
                            saveLastOpenedProject(item.ProjId);
                            // The totals come from the item's VProj row; with no row the
                            // null-conditional reads leave all three properties null.
                            ProjektDatenContext.Zahlungsbetrag = item.VProj?.zahlungsbetrag;
                            ProjektDatenContext.KostenOhneStunden = item.VProj?.sum_kosten;
                            ProjektDatenContext.ProduktiveStunden = item.VProj?.sum_stunden;
                            // The project amount is the sum of offer and order amounts, for
                            // example 1000 + 2500 gives 3500.
                            ProjektDatenContext.Projektbetrag = ProjektDatenContext.Offertbetrag + ProjektDatenContext.Auftragsbetrag;
                            // Recomputes the rate only when a different project was chosen, as
                            // decided before the switch.
                            if (isProjektChanged) updateStundensatz();
                        break;
                    }

                    // Offer and order nodes share one path: they open a separate window for the
                    // node and then load the same project tab as the plain project node.
                    case Constants.OutlookBarActions.Proj_Offerte:
                    case Constants.OutlookBarActions.Proj_Auftrag:
                    {
                        // Waits on the project loading, called with true, before this node's
                        // windows and data are opened.
                        Utils.waitForProjekte(true);
                        saveLastOpenedProject(item.ProjId);
                        // Flags that an article window is needed for this project work.
                        Utils.isArtikelWindowNeeded = true;
                        // wurde ein artikelfenster geöffnet, dann merken und nicht wieder aufmachen
                        Utils.artikelWindowWasOpenInProj = true;
                        // Unlike the plain project node, the structure id is set to this node's
                        // id.
                        ActualProjektStruktId = item.Id;
                        // Without a node id no separate window is opened, but the project tab
                        // below still loads.
                        if (item.Id != null)
                        {
                                // Gets the offer or order view model for project and node and
                                // enables its ribbon commands before it is handed to the new
                                // window.
                                var projektOffer = Utils.GetProjektOfferteViewModel(item.ProjId, item.Id.Value);
                                projektOffer.EnableRibbonCommands();
                                // Title is built from project number, optional name and node name:
                                // proj_nr 1234 with an empty proj_name and node name Offerte gives
                                // "1234: Offerte"; with proj_name Halle it gives "1234 / Halle:
                                // Offerte".
                                var title = item.VProj.proj_nr;
                                if (!string.IsNullOrEmpty(item.VProj.proj_name)) title += " / " + item.VProj.proj_name;
                                title += ": " + item.Name;
                                // Registers the window with WindowManager under project id and
                                // node id, with the built title and the item's icon.
                                WindowManager.addWindow(item.ProjId, item.Id.Value, title, item.Icon, projektOffer);
                        }
                            // Same tab lock check as for the plain project node, now for the
                            // project set before the switch.
                            var tabSperre = DBService.BDE.v_stdTabSperre.Where(o => o.proj_id == ActualProjektId && o.per_id == Utils.PerId
                                        && o.std_datum <= _tabSperrDate && !o.std_freigabe)?.FirstOrDefault();
                            IsProjektTabEnabled = tabSperre == null;
                            ActualFrame = Utils.isKiKartei ? "ProjektPageKiTime.xaml" : "ProjektPage.xaml";
                        // From here on the steps match the plain project node, except that the
                        // last opened project was already saved above.
                        _currentContext = ReloadProjektTab();
                            ProjektDatenContext.Zahlungsbetrag = item.VProj?.zahlungsbetrag;
                            ProjektDatenContext.KostenOhneStunden = item.VProj?.sum_kosten;
                            ProjektDatenContext.ProduktiveStunden = item.VProj?.sum_stunden;
                            ProjektDatenContext.Projektbetrag = ProjektDatenContext.Offertbetrag + ProjektDatenContext.Auftragsbetrag;
                            // The rate update again depends on whether the project changed.
                            if (isProjektChanged) updateStundensatz();
                        break;
                    }

                    // The ticket overview is refreshed before it becomes current.
                    case Constants.OutlookBarActions.Proj_Ticketübersicht:
                    {
                        ActualFrame = "TicketübersichtPage.xaml";
                        TicketübersichtContext.Update();
                        _currentContext = TicketübersichtContext;
                        break;
                    }

                    // The general documents page is shown with no refresh call.
                    case Constants.OutlookBarActions.Proj_AllgemeineDokumente:
                    {
                        ActualFrame = "AllgemeineDokumentePage.xaml";
                        _currentContext = AllgemeineDokumenteContext;
                        break;
                    }

                    // The Controlling action opens the Zolldeklaration page after resetting
                    // ZolldeklarationContext, so the page starts from its reset state.
                    case Constants.OutlookBarActions.Proj_Controlling:
                        {
                            ZolldeklarationContext.Reset();
                            ActualFrame = "ZolldeklarationPage.xaml";
                            _currentContext = ZolldeklarationContext;
                            break;
                        }

                    #endregion

                    #region Artikel

                    // The article category node shows the article page starting from the article
                    // roots.
                    case Constants.OutlookBarActions.System_KategorieArtikel:
                    {
                        ActualFrame = "ArtikelPage.xaml";
                        _currentContext = ArtikelContext;
                        ArtikelContext.ShowArtikelRoots();
                        break;
                    }

                    #endregion

                    #region Adressen

                    // Both address actions, general and personal, share one page and view model
                    // and differ only by the item passed on.
                    case Constants.OutlookBarActions.Adr_Adressen:
                    case Constants.OutlookBarActions.Adr_Adressen_Personal:
                    {
                        ActualFrame = "AdressenPage.xaml";
                            // The clicked category is set first: Update decides from it whether
                            // the Nr column shows.
                            AdressenContext.SelectedEinteilung = item;
                            // An item without an id passes 0; item.Sys is handed on unchanged.
                            AdressenContext.Update(item.Id ?? 0, item.Sys);
                        _currentContext = AdressenContext;
                        break;
                    }

                        // Locations and vehicles each refresh their view model after it has been
                        // made current.
                        case Constants.OutlookBarActions.Admin_Standorte:
                        {
                            ActualFrame = "StandortPage.xaml";
                            _currentContext = StandortContext;
                            StandortContext.Update();
                            break;
                        }
                        case Constants.OutlookBarActions.Admin_Fahrzeuge:
                        {
                            ActualFrame = "FahrzeugPage.xaml";
                            _currentContext = FahrzeugContext;
                            FahrzeugContext.Update();
                            break;
                        }

                    #endregion

                    #region Personal

                    // Personnel data, target hours, wage groups, templates, discounts and shipping
                    // only switch frame and context, without a refresh call.
                    case Constants.OutlookBarActions.Admin_Personaldaten:
                    {
                            ActualFrame = "PersonenPage.xaml";
                        _currentContext = PersonalContext;
                        break;
                    }

                    #endregion

                    #region Sollstunden

                    case Constants.OutlookBarActions.Admin_Sollstunden:
                    {
                        ActualFrame = "SollstundenPage.xaml";
                        _currentContext = SollstundenContext;
                        break;
                    }

                    #endregion

                    #region KreditorCheck

                    // The creditor check page is refreshed before it becomes current.
                    case Constants.OutlookBarActions.Admin_KreditorCheck:
                    {
                        ActualFrame = "KreditorCheckPage.xaml";
                        KreditorCheckContext.Update();
                        _currentContext = KreditorCheckContext;
                        break;
                    }

                    #endregion

                    #region Ferienplanung

                    case Constants.OutlookBarActions.Admin_Ferienplanung:
                    {
                        ActualFrame = "FerienplanungPage.xaml";
                        // The holiday plan is loaded for the location in Utils.StandortId.
                        FerienplanungContext.Update(Utils.StandortId);
                        _currentContext = FerienplanungContext;
                        break;
                    }

                    #endregion

                    #region Lohngruppen

                    case Constants.OutlookBarActions.System_Lohngruppen:
                    {
                        ActualFrame = "LohngruppePage.xaml";
                        _currentContext = LohngruppeContext;
                        break;
                    }

                    #endregion

                    #region MWST

                    case Constants.OutlookBarActions.System_MWST:
                    {
                        ActualFrame = "MehrwertsteuerPage.xaml";
                        // The VAT page is refreshed before it becomes current.
                        MehrwertsteuerContext.Update();
                        _currentContext = MehrwertsteuerContext;
                        break;
                    }

                    #endregion

                    #region TextTabelle

                    case Constants.OutlookBarActions.System_TextTabelle:
                    {
                        ActualFrame = "TextPage.xaml";
                        _currentContext = TextContext;
                        // item.Data must be a string or null; any other type throws
                        // InvalidCastException, which the catch at the end reports.
                        TextContext.Update((string) item.Data);
                        break;
                    }

                    #endregion

                    #region Template

                    case Constants.OutlookBarActions.System_OfferteTemplate:
                    {
                        ActualFrame = "OfferteTemplate.xaml";
                        _currentContext = OfferteTemplateContext;
                        break;
                    }

                    #endregion

                    #region Stundenverwaltung

                    // All hour management nodes share StundenverwaltungContext; Utils.isKiKartei
                    // again chooses the KiTime page variants.
                    case Constants.OutlookBarActions.Admin_Stundenverwaltung:
                        {
                        ActualFrame = Utils.isKiKartei ? "StundenverwaltungPageKiTime.xaml" : "StundenverwaltungPage.xaml";
                        _currentContext = StundenverwaltungContext;
                        StundenverwaltungContext.Update();
                        break;
                    }

                    // The all-hours view and the year view use the display page instead of the
                    // management page and load through different update methods.
                    case Constants.OutlookBarActions.Admin_Stundenverwaltung_Alle:
                    {
                        ActualFrame = Utils.isKiKartei ? "StundenanzeigePageKiTime.xaml" : "StundenanzeigePage.xaml";
                        _currentContext = StundenverwaltungContext;
                        StundenverwaltungContext.UpdateAll();
                        break;
                    }

                    case Constants.OutlookBarActions.Admin_Stundenverwaltung_Jahr:
                    {
                        ActualFrame = Utils.isKiKartei ? "StundenanzeigePageKiTime.xaml" : "StundenanzeigePage.xaml";
                        _currentContext = StundenverwaltungContext;
                        // A boxed int in Data gives that year; null or any other type gives null,
                        // and UpdateYear then receives 0.
                        var actualyear = item.Data as int?;
                        StundenverwaltungContext.UpdateYear(actualyear ?? 0);
                        break;
                    }

                    case Constants.OutlookBarActions.Admin_Stundenverwaltung_Monat:
                    {
                        ActualFrame = Utils.isKiKartei ? "StundenverwaltungPageKiTime.xaml" : "StundenverwaltungPage.xaml";
                        _currentContext = StundenverwaltungContext;
                        // The month, day and person nodes expect a specific row type in Data; with
                        // a missing or different type the frame still switches but no update call
                        // runs.
                        var data = item.Data as v_stdpm;
                        if (data != null) StundenverwaltungContext.UpdateMonth(data);
                        break;
                    }

                    case Constants.OutlookBarActions.Admin_Stundenverwaltung_Day:
                    {
                        ActualFrame = Utils.isKiKartei ? "StundenverwaltungPageKiTime.xaml" : "StundenverwaltungPage.xaml";
                        _currentContext = StundenverwaltungContext;
                        var data = item.Data as v_date;
                        // Only the date of the v_date row is passed on.
                        if (data != null) StundenverwaltungContext.Update(data.date);
                        break;
                    }

                    case Constants.OutlookBarActions.Admin_Stundenverwaltung_Person:
                    {
                        ActualFrame = Utils.isKiKartei ? "StundenverwaltungPageKiTime.xaml" : "StundenverwaltungPage.xaml";
                        _currentContext = StundenverwaltungContext;
                        var data = item.Data as v_per;
                        if (data != null) StundenverwaltungContext.UpdatePer(data);
                        break;
                    }

                    #endregion

                    #region Berechtigungen

                    // The user page is shown without a refresh; the profile page is refreshed
                    // first.
                    case Constants.OutlookBarActions.Berechtigung_User:
                    {
                        ActualFrame = "UserPage.xaml";
                        _currentContext = UserContext;
                        break;
                    }

                    case Constants.OutlookBarActions.Berechtigung_Profile:
                    {
                        ActualFrame = "ProfilePage.xaml";
                        ProfileContext.Update();
                        _currentContext = ProfileContext;
                        break;
                    }

                    #endregion

                    #region Stundenerfassung

                    // The NotFree node refreshes the month view through the parameterless
                    // UpdateTab.
                    case Constants.OutlookBarActions.LstErf_NotFree:
                        {
                        ActualFrame = Utils.isKiKartei ? "StundenerfassungMonatPageKiTime.xaml" : "StundenerfassungMonatPage.xaml";
                            StundenerfassungMonatContext.UpdateTab();
                        _currentContext = StundenerfassungMonatContext;
                        break;
                    }

                    // The year node needs a v_stdpm row with a date; only then is the view loaded
                    // and made current.
                    case Constants.OutlookBarActions.LstErf_Monatssicht_Jahr:
                    {
                        ActualFrame = Utils.isKiKartei ? "StundenerfassungMonatPageKiTime.xaml" : "StundenerfassungMonatPage.xaml";
                        var data = item.Data as v_stdpm;
                        if (data != null && data.date != null)
                        {
                            // Only the year of the row's date is passed, so the view covers the
                            // whole year.
                            StundenerfassungMonatContext.UpdateTab(data.date.Value.Year);
                            _currentContext = StundenerfassungMonatContext;
                        }

                        break;
                    }

                    case Constants.OutlookBarActions.LstErf_Monatssicht_Monat:
                        {
                        ActualFrame = Utils.isKiKartei ? "StundenerfassungMonatPageKiTime.xaml" : "StundenerfassungMonatPage.xaml";
                            var data = item.Data as v_stdpm;
                        // The month node passes the full date, not just its year, so the view is
                        // loaded for that month.
                        if (data != null && data.date != null)
                        {
                            StundenerfassungMonatContext.UpdateTab(data.date.Value);
                            _currentContext = StundenerfassungMonatContext;
                        }

                        break;
                    }

                        // The project view of hour entry is loaded for the project id of the
                        // v_stundenerfProj row; with another Data type no context is assigned.
                        case Constants.OutlookBarActions.LstErf_Projektsicht_Projekt:
                        {
                            ActualFrame = "StundenerfassungProjektPage.xaml";
                            var data = item.Data as v_stundenerfProj;
                            if (data != null)
                            {
                                StundenerfassungProjektContext.UpdateTab(data.proj_id);
                                _currentContext = StundenerfassungProjektContext;
                            }

                            break;
                        }
                    #endregion

                    #region Rabatte

                    case Constants.OutlookBarActions.System_Rabatt:
                    {
                        ActualFrame = "RabattPage.xaml";
                        _currentContext = RabattContext;
                        break;
                    }

                    #endregion

                    #region Versand

                    case Constants.OutlookBarActions.System_Versand:
                    {
                        ActualFrame = "VersandPage.xaml";
                        _currentContext = VersandContext;
                        break;
                    }

                    #endregion

                    #region BuchhaltungMainPage

                    // The accounting page is loaded from the item's name and its id, with 0 when
                    // the item has no id.
                    case Constants.OutlookBarActions.BuchhaltungMainOutlookItem:
                    {
                        ActualFrame = "BuchhaltungPage.xaml";
                        _currentContext = BuchhaltungContext;
                        BuchhaltungContext.Update(item.Name, item.Id ?? 0);
                        break;
                    }

                    #endregion

                    #region Projektteam

                    // The project team page is shown without a refresh call.
                    case Constants.OutlookBarActions.Proj_Team:
                    {
                        ActualFrame = "ProjektMitarbeiterPage.xaml";
                        _currentContext = ProjektMitarbeiterContext;
                        break;
                    }

                    #endregion

                    #region Mandanten
                    case Constants.OutlookBarActions.System_Mandanten:
                    {
                        ActualFrame = "MandantPage.xaml";
                        _currentContext = MandantContext;
                        break;
                    }
                    #endregion

                    #region Recycling
                    // The three recycling tree actions share one page and view model; the action
                    // itself tells them apart.
                    case Constants.OutlookBarActions.Recycling_Artikel:
                    case Constants.OutlookBarActions.Recycling_Kunden:
                    case Constants.OutlookBarActions.Recycling_Abnehmer:
                        {
                            ActualFrame = "RecyclingPage.xaml";
                            _currentContext = RecyclingContext;
                            // The action is stored in Utils.RecyclingTreeMode before the calls
                            // below, so anything they read from there sees the current tree mode.
                            Utils.RecyclingTreeMode = item.Action;
                            // Restores the last current article, then the class's
                            // FilterArtikelTree filters the tree.
                            RecyclingContext.SetLastActualArtikel();
                            FilterArtikelTree();
                            break;
                        }
                    case Constants.OutlookBarActions.Recycling_Adressen:
                        {
                            // Recycling addresses reuse the general address page and view model;
                            // without an id the list holds all addresses.
                            ActualFrame = "AdressenPage.xaml";
                            // As for the general addresses, the category is assigned before Update
                            // runs.
                            AdressenContext.SelectedEinteilung = item;
                            AdressenContext.Update(item.Id ?? 0, item.Sys);
                            _currentContext = AdressenContext;
                            break;
                        }
                    case Constants.OutlookBarActions.Recycling_Abfallarten:
                        {
                            ActualFrame = "RecAbfallartenPage.xaml";
                            _currentContext = RecAbfallartenContext;
                            // The waste types page takes the item id as its selection, 0 when the
                            // item has none, and has no refresh call here.
                            RecAbfallartenContext.SelectedEinteilung = item.Id ?? 0;
                            break;
                        }
                    // Provisions, containers, rate list and margin pages only switch frame and
                    // context.
                    case Constants.OutlookBarActions.Recycling_Bereitstellungen:
                        {
                            ActualFrame = "RecBereitstellungenPage.xaml";
                            _currentContext = RecBereitstellungenContext;
                            break;
                        }
                    case Constants.OutlookBarActions.Recycling_Gebinde:
                        {
                            ActualFrame = "RecGebindePage.xaml";
                            _currentContext = RecGebindeContext;
                            break;
                        }
                    case Constants.OutlookBarActions.Recycling_Kursliste:
                        {
                            ActualFrame = "RecKursPage.xaml";
                            _currentContext = KursContext;
                            break;
                        }
                    case Constants.OutlookBarActions.Recycling_Marge:
                        {
                            ActualFrame = "RecMargePage.xaml";
                            _currentContext = RecMargeContext;
                            break;
                    }
               
                    #endregion

                    #region Anlässe
                // The events node shows the event page without a refresh call.
                case Constants.OutlookBarActions.AnlassMainOutlookItem:
                {
                    ActualFrame = "AnlassPage.xaml";
                    _currentContext = AnlassContext;
                    break;
                }

                #endregion

                // Any action without a case shows the empty page; _currentContext is not changed
                // here.
                default:
                    ActualFrame = "LeerPage.xaml";
                        break;    
            }

            // The chosen context enables its ribbon commands, matching the disabling of the
            // previous page's commands earlier.
            if (_currentContext != null)
                _currentContext.EnableRibbonCommands();
            // The slot is written only when the selected index lies within _pageList; otherwise
            // nothing is recorded for this navigation.
            if (_selectedOutlookItemIndex < _pageList.LongCount())
            {
                    if (_pageList[_selectedOutlookItemIndex] == null)
                {
                    // An empty slot gets a new FrameHolder with the current frame and context.
                    _pageList[_selectedOutlookItemIndex] = new FrameHolder() { FrameName = ActualFrame, View = _currentContext};
                }
                else
                {
                    // An existing holder is updated in place, so what else refers to it sees the
                    // new frame and context.
                    _pageList[_selectedOutlookItemIndex].View = _currentContext;
                    _pageList[_selectedOutlookItemIndex].FrameName = ActualFrame;
                }
            }
        }
            catch (Exception e)
        {
                // Any exception from the saves, queries or page setup ends up here, and the steps
                // after the point of failure are skipped.
                BDEMessage.ShowError("System Error, OpenNewPage()", e);
        }
    }
}
}
