/*
 * Handles the project side of the main window and the article tree: project favorites, appointment
 * lists, new projects and subprojects, template flags, and switching the project data tabs so that
 * only the visible tab's ribbon commands are enabled. LoadArtikelTree builds the tree from
 * TableArt.AllArtikel, letting BuildRecyclingItem pick a node class per type id, registering each
 * node in the TableArt dictionaries and then linking references through SetReferenceFromList.
 * Searches walk that shared tree recursively, first collapsing it and then expanding the ancestors
 * of matches, with a flag that picks IsLagerExpanded or IsExpanded. Database changes go through
 * DBService.BDE and are saved at once, and the outlook bar collections are updated by hand so the
 * UI matches without a reload.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.View;
using GalaSoft.MvvmLight.Messaging;

// ReSharper disable StringLiteralTypo

namespace MELVELIX.ViewModel
{
    public partial class MainWindowViewModel : BaseViewModel
    {
        /// <summary>
        /// Lists every appointment of the project in date order in one info message, one line each
        /// with date, user name and remark. The user name comes from the cached TableUser.Users
        /// list and is left empty when no user there matches user_id.
        /// </summary>
        private void ShowTermine(int projektId, string projName)
        {
            var msg = "Termine:\n";
            // Only this project's appointments are loaded, oldest first, and the list is read once
            // before the message text is built.
            var termine = DBService.BDE.termin.Where(o => o.proj_id == projektId).OrderBy(o => o.termin_date).ToList();

            foreach (var item in termine)
            {
                var user = TableUser.Users.Where(o => o.UserId == item.user_id).FirstOrDefault();
                msg += $"{item.termin_date:dd:MM:yyyy HH:mm} {user?.UserName} {item.termin_bem}\n";
            }

            BDEMessage.ShowInfo(msg, 5, projName);
        }

        /// <summary>
        /// Adds the favorite only when the current user has no row for this project yet, so
        /// repeated calls never create a second row; unlike RemoveFavorit it leaves the favorites
        /// outlook list as it is.
        /// </summary>
        private void AddFavorit(int projektId)
        {
            var check = DBService.BDE.favoriten.Count(f => f.user_id == Utils.UserId && f.proj_id == projektId);
            if (check == 0)
            {
                var fav = new favoriten
                {
                    user_id = Utils.UserId,
                    proj_id = projektId,
                };
                DBService.BDE.AddTofavoriten(fav);
                DBService.BDE.SaveChanges();
            }
        }

        private void RemoveFavorit(int projektId)
        {
            // Single requires exactly one matching favorite row for this user and project.
            var fav = DBService.BDE.favoriten.Where(f => f.user_id == Utils.UserId && f.proj_id == projektId).Single();
            if (fav != null)
            {
                DBService.BDE.DeleteObject(fav);
                DBService.BDE.SaveChanges();
            }

            // The favorites list in the outlook bar is rebuilt after the delete so the removed
            // project disappears from it.
            GenerateFavoritenProjektItems();
        }

        /// <summary>
        /// The view model is created once and kept across openings, while the window is rebuilt
        /// each time: an open window is closed first, and the new window's Grid is handed to the
        /// view model before the window is shown.
        /// </summary>
        private void OpenTermineExecute()
        {
            if (_terminübersichtViewModel == null)
                _terminübersichtViewModel = new TerminübersichtViewModel {MainModel = this};
            _terminübersichtWindow?.Close();
            _terminübersichtWindow = new TerminübersichtWindow {DataContext = _terminübersichtViewModel};
            _terminübersichtViewModel.Grid = _terminübersichtWindow.Grid;

            _terminübersichtWindow.Show();
        }

        /// <summary>
        /// OpenTreeExecute and CloseTree both go through RecyclingContext.OpenTree; true opens the
        /// tree, false closes it.
        /// </summary>
        private void OpenTreeExecute()
        {
            RecyclingContext.OpenTree(true);
        }

        private void CloseTree()
        {
            RecyclingContext.OpenTree(false);
        }

        /// <summary>
        /// The two search commands differ only in the flag passed on: true works on
        /// IsLagerExpanded, false on IsExpanded, so each view of the shared tree keeps its own
        /// expansion state.
        /// </summary>
        private void FindLagerArtikelExecute()
        {
            var artikel = "";
            if (BDEMessage.ShowInput("Artikelsuche", "Bitte geben Sie den Namen des Artikels ein:", "Suchen", "Abbrechen", ref artikel))
            {
                // Collapsing the whole tree first leaves only the paths to this search's matches
                // expanded.
                CloseArtikelRek(TableArt.ArtikelTreeList, true);
                FindArtikelRek(TableArt.ArtikelTreeList, artikel, true);
            }
        }

        private void FindArtikelExecute()
        {
            var artikel = "";
            if (BDEMessage.ShowInput("Artikelsuche", "Bitte geben Sie den Namen des Artikels ein:", "Suchen", "Abbrechen", ref artikel))
            {
                CloseArtikelRek(TableArt.ArtikelTreeList, false);
                FindArtikelRek(TableArt.ArtikelTreeList, artikel, false);
            }
        }

        /// <summary>
        /// Marks every node in the subtree with the found or not-found brush. The match is a
        /// case-insensitive substring test done by lowercasing both strings and searching
        /// ordinally; for example 'Kupfer' finds 'Altkupfer'. An empty search text matches every
        /// node that has a name, and nodes with an empty or null name are always marked not found.
        /// </summary>
        private void FindArtikelRek(ObservableCollection<Artikel> items, string artikel, bool lager)
        {
            foreach (var ark in items)
            {
                if (!string.IsNullOrEmpty(ark.ArtName) && ark.ArtName.ToLower().IndexOf(artikel.ToLower(), StringComparison.Ordinal) != -1)
                {
                    ark.Background = _foundBrush;
                    // Walks the Parent chain up to the root so every ancestor of a match is
                    // expanded and the match becomes visible; ancestors are never collapsed here,
                    // which is why CloseArtikelRek runs first.
                    for (var p = ark.Parent; p != null; p = p.Parent)
                    {
                        if (lager)
                            p.IsLagerExpanded = true;
                        else
                            p.IsExpanded = true;
                    }
                }
                else
                {
                    ark.Background = _notFoundBrush;
                }

                // Children are searched whether or not the parent matched, so matches deep under a
                // non-matching node are still found.
                FindArtikelRek(ark.Childs, artikel, lager);
            }
        }

        /// <summary>
        /// Collapses every node in the subtree, choosing the expansion property by the same flag as
        /// FindArtikelRek.
        /// </summary>
        private void CloseArtikelRek(ObservableCollection<Artikel> items, bool lager)
        {
            foreach (var ark in items)
            {
                if (lager)
                    ark.IsLagerExpanded = false;
                else
                    ark.IsExpanded = false;
                CloseArtikelRek(ark.Childs, lager);
            }
        }

        /// <summary>
        /// Switches the project data area to the selected tab: every tab context has its ribbon
        /// commands disabled, then only the selected one is enabled, refreshed for ActualProjektId
        /// and set as the view of the current page in _pageList. Returns that view, or null when no
        /// tab is selected or when an exception was caught and shown.
        /// </summary>
        private BaseViewModel ReloadProjektTab()
        {
            try
            {
                BusyIndicator.SetBusy();

                // Disabling all contexts up front keeps the ribbon from showing commands of a tab
                // that is no longer visible; a new tab needs both a line here and a branch below.
                ProjektDatenContext.DisableRibbonCommands();
                DokumentContext.DisableRibbonCommands();
                TicketContext.DisableRibbonCommands();
                KreditorenContext.DisableRibbonCommands();
                LagermaterialContext.DisableRibbonCommands();
                StundenfreigabeContext.DisableRibbonCommands();
                MobilienContext.DisableRibbonCommands();
                CockpitContext.DisableRibbonCommands();
                AbzugContext.DisableRibbonCommands();
                EmailContext.DisableRibbonCommands();
                BilderContext.DisableRibbonCommands();

                // Weil MainOutlook null ist beim WellcomePage
                if (_selectedProjektDatenTab == null)
                    return null;

                // Tabs are matched by comparing the tab's Name with the name of the
                // Constants.ProjektTabs member, so the tab names must equal those member names
                // exactly.
                if (_selectedProjektDatenTab.Name == Constants.ProjektTabs.projektdatenTab.ToString())
                {
                    ProjektDatenContext.EnableRibbonCommands();
                    ProjektDatenContext.UpdateTab(ActualProjektId);
                    _pageList[_selectedOutlookItemIndex].View = ProjektDatenContext;
                }
                else if (_selectedProjektDatenTab.Name == Constants.ProjektTabs.dokumenteTab.ToString())
                {
                    DokumentContext.EnableRibbonCommands();
                    DokumentContext.UpdateTab(ActualProjektId);
                    _pageList[_selectedOutlookItemIndex].View = DokumentContext;
                }
                else if (_selectedProjektDatenTab.Name == Constants.ProjektTabs.kreditorenTab.ToString())
                {
                    KreditorenContext.EnableRibbonCommands();
                    KreditorenContext.UpdateTab(ActualProjektId);
                    _pageList[_selectedOutlookItemIndex].View = KreditorenContext;
                }
                else if (_selectedProjektDatenTab.Name == Constants.ProjektTabs.stundenTab.ToString())
                {
                    StundenfreigabeContext.EnableRibbonCommands();
                    StundenfreigabeContext.UpdateTab(ActualProjektId);
                    _pageList[_selectedOutlookItemIndex].View = StundenfreigabeContext;
                }
                else if (_selectedProjektDatenTab.Name == Constants.ProjektTabs.lagerTab.ToString())
                {
                    LagermaterialContext.EnableRibbonCommands();
                    LagermaterialContext.UpdateTab(ActualProjektId);
                    _pageList[_selectedOutlookItemIndex].View = LagermaterialContext;
                }
                else if (_selectedProjektDatenTab.Name == Constants.ProjektTabs.cockpitTab.ToString())
                {
                    CockpitContext.EnableRibbonCommands();
                    CockpitContext.UpdateTab(ActualProjektId);
                    _pageList[_selectedOutlookItemIndex].View = CockpitContext;
                }
                else if (_selectedProjektDatenTab.Name == Constants.ProjektTabs.ticketTab.ToString())
                {
                    TicketContext.EnableRibbonCommands();
                    TicketContext.UpdateTab(ActualProjektId);
                    _pageList[_selectedOutlookItemIndex].View = TicketContext;
                }
                else if (_selectedProjektDatenTab.Name == Constants.ProjektTabs.mobilienTab.ToString())
                {
                    MobilienContext.EnableRibbonCommands();
                    MobilienContext.UpdateTab(ActualProjektId);
                    _pageList[_selectedOutlookItemIndex].View = MobilienContext;
                }
                else if (_selectedProjektDatenTab.Name == Constants.ProjektTabs.abzugTab.ToString())
                {
                    AbzugContext.EnableRibbonCommands();
                    AbzugContext.UpdateTab(ActualProjektId);
                    _pageList[_selectedOutlookItemIndex].View = AbzugContext;
                }
                else if (_selectedProjektDatenTab.Name == Constants.ProjektTabs.emailTab.ToString())
                {
                    EmailContext.EnableRibbonCommands();
                    EmailContext.UpdateTab(ActualProjektId);
                    _pageList[_selectedOutlookItemIndex].View = EmailContext;
                }
                else if (_selectedProjektDatenTab.Name == Constants.ProjektTabs.bilderTab.ToString())
                {
                    BilderContext.EnableRibbonCommands();
                    BilderContext.UpdateTab(ActualProjektId);
                    _pageList[_selectedOutlookItemIndex].View = BilderContext;
                }
                else
                {
                    // For an unknown tab name all ribbon commands stay disabled and the page's
                    // current view is returned unchanged.
                    BDEMessage.ShowError("Unbekannter Tabulator im Projektdatenfenster");
                }

                return _pageList[_selectedOutlookItemIndex].View;
            }
            catch (Exception e)
            {
                BDEMessage.ShowError("Error ReloadProjektTab()", e);
            }

            return null;
        }

        /// <summary>
        /// Creates a project through TableProj.NewProjekt, switches the outlook bar to the projects
        /// section when a handler is attached to SelectOutlookItem, and inserts an entry for the
        /// new project. With open set the entry is selected and its page opened; the new proj_id is
        /// returned either way.
        /// </summary>
        private int NewProjekt(int adrId = 0, int? subEinteilungId = null, bool open = true, string projName = null, int? zahlungsfrist = null)
        {
            if (SelectOutlookItem != null)
                SelectOutlookItem(Constants.OutlookBarMainItems.Projekte);
            var newProjekt = TableProj.NewProjekt(adrId, subEinteilungId, projName, zahlungsfrist);
            
            var barItem = InsertNewProjektAoutlookItem(newProjekt);
            
            if (open)
            {
                SelectedProjektOutlookItem = barItem;
                OpenNewPage(barItem, false);
            }

            // SharePoint Site anlegen
            if (TableTxt.IsSharePoint())
                Sharepoint.CreateProjektSiteAsync(newProjekt.proj_id, newProjekt.proj_nr);
            
            return newProjekt.proj_id;
        }

        /// <summary>
        /// Joins the non-empty parts in the order number, project name, customer name with ' / '.
        /// For example ('P12', 'Kunde', 'Dach') gives 'P12 / Dach / Kunde', and ('P12', '', 'Dach')
        /// gives 'P12 / Dach'. With at most one part filled the last branch concatenates all three,
        /// so only that part remains, or an empty string when none is filled.
        /// </summary>
        private string GetProjektName(string projNr, string kName, string projName)
        {
            if (!string.IsNullOrEmpty(projNr) && !string.IsNullOrEmpty(kName) && !string.IsNullOrEmpty(projName))
                return projNr + " / " + projName + " / " + kName;
            else if (!string.IsNullOrEmpty(projNr) && !string.IsNullOrEmpty(projName))
                return projNr + " / " + projName;
            else if (!string.IsNullOrEmpty(projNr) && !string.IsNullOrEmpty(kName))
                return projNr + " / " + kName;
            else if (!string.IsNullOrEmpty(kName) && !string.IsNullOrEmpty(projName))
                return projName + " / " + kName;
            else
                return projNr + projName + kName;
        }

        /// <summary>
        /// Keeps the project list under the time-entry project-view outlook entry in step with a
        /// project change: with insert set it renames an entry with the same Id or inserts a new
        /// one, otherwise it removes the entry whose ProjId matches. Nothing happens when the
        /// time-entry items or that category are missing.
        /// </summary>
        private void UpdateProjektauswahlStundenerfassung(proj p, bool insert)
        {
            if (StundenerfassungOutlookItems != null)
            {
                var projKategorie = StundenerfassungOutlookItems.Where(o => o.Action == Constants.OutlookBarActions.LstErf_Projektsicht).FirstOrDefault();
                if (projKategorie == null)
                {
                    return;
                }

                if (insert == true)
                {
                    var existing = projKategorie.MenuItems.Where(o => o.Id == p.proj_id).FirstOrDefault();
                    if (existing != null)
                    {
                        // An existing entry is only renamed and keeps its position.
                        existing.Name = p.proj_nr + ", " + p.proj_name;
                    }
                    else
                    {
                        var i = 0;
                        // Finds the first entry whose name sorts below the new project number in
                        // the current culture and inserts there; with no such entry i ends at
                        // Count and the item is appended. For example with entries 'P30, …' and
                        // 'P10, …', project 'P20' stops at index 1 and goes between them.
                        for (i = 0; i < projKategorie.MenuItems.Count; i++)
                        {
                            // Alphabetische Sortierung (absteigend)
                            if (string.Compare(p.proj_nr, projKategorie.MenuItems[i].Name, StringComparison.CurrentCulture) > 0)
                            {
                                break;
                            }
                        }

                        // The entry's Data is a v_stundenerfProj built from the project's id,
                        // number and name, and its Name uses the same 'number, name' form as the
                        // rename above.
                        var newProj = new v_stundenerfProj
                        {
                            proj_id = p.proj_id,
                            proj_name = p.proj_name,
                            proj_nr = p.proj_nr
                        };
                        var erfProj = new OutlookBarItem
                        {
                            Action = Constants.OutlookBarActions.LstErf_Projektsicht_Projekt,
                            Data = newProj,
                            Id = newProj.proj_id,
                            Name = newProj.proj_nr + ", " + newProj.proj_name,
                            Parent = projKategorie
                        };
                        projKategorie.MenuItems.Insert(i, erfProj);
                    }
                }
                else
                {
                    var removeIt = projKategorie.MenuItems.Where(o => o.ProjId == p.proj_id).FirstOrDefault();
                    if (removeIt != null)
                        projKategorie.MenuItems.Remove(removeIt);
                }
            }
        }

        /// <summary>
        /// Handler for the SortArtikel event of plain article nodes, wired in LoadArtikelTree; it
        /// forwards to ArtikelContext and does nothing while that is null.
        /// </summary>
        private void HauptkategorieSort(Artikel art)
        {
            if (ArtikelContext != null)
            {
                ArtikelContext.HauptkategorieSort(art);
            }
        }

        /// <summary>
        /// Returns the recycling node class for a row's txt_art_id, or null when the id is none of
        /// the recycling ids, in which case LoadArtikelTree builds a plain Artikel. Every node
        /// starts collapsed and is hidden when art_aktiv is false.
        /// </summary>
        private Artikel BuildRecyclingItem(Artikel parent, art art)
        {
            Preis preis;
            Artikel item;
            // The price is looked up in TableArt.Preise first. A buyer-article component takes the
            // price of the article it points to through art_idfrom; a customer-article component
            // takes the price of that article's art_id_abnehmer when set, else again art_idfrom's;
            // every other row uses its own art_id. A null art_idfrom becomes key 0, and on a
            // missing key preis keeps its default.
            if (art.txt_art_id == TableTxt.RecAbnehmerArtikelItemKomponenteId)
            {
                TableArt.Preise.TryGetValue(art.art_idfrom.GetValueOrDefault(), out preis);
            }
            else if (art.txt_art_id == TableTxt.RecKundeArtikelKomponenteId)
            {
                var refArt = TableArt.AllArtikel.Where(o => o.art_id == art.art_idfrom).FirstOrDefault();
                if (refArt?.art_id_abnehmer != null)
                    TableArt.Preise.TryGetValue(refArt.art_id_abnehmer.Value, out preis);
                else
                    TableArt.Preise.TryGetValue(art.art_idfrom.GetValueOrDefault(), out preis);
            }
            else
            {
                TableArt.Preise.TryGetValue(art.art_id, out preis);
            }

            item = null;
            // Each type id selects one node class; the first matching branch wins, and each branch
            // sets the same Art, Parent, expansion and visibility values.
            if (art.txt_art_id == TableTxt.RecAbnehmerItemId)
            {
                item = new RecAbnehmer
                {
                    Art = art,
                    Parent = parent,
                    IsExpanded = false,
                    ItemVisibility = art.art_aktiv ? Visibility.Visible : Visibility.Collapsed,
                    Preis = preis
                };
            }
            else if (art.txt_art_id == TableTxt.RecKundeItemId)
            {
                item = new RecKunde(RecyclingContext)
                {
                    Art = art,
                    Parent = parent,
                    IsExpanded = false,
                    ItemVisibility = art.art_aktiv ? Visibility.Visible : Visibility.Collapsed,
                    Preis = preis
                };
            }
            else if (art.txt_art_id == TableTxt.RecRohmaterialItemId)
            {
                item = new RecRohmaterial(RecyclingContext)
                {
                    Art = art,
                    Parent = parent,
                    IsExpanded = false,
                    ItemVisibility = art.art_aktiv ? Visibility.Visible : Visibility.Collapsed,
                    Preis = preis
                };
            }
            else if (art.txt_art_id == TableTxt.RecGebindeItemId)
            {
                item = new RecGebinde
                {
                    Art = art,
                    Parent = parent,
                    IsExpanded = false,
                    ItemVisibility = art.art_aktiv ? Visibility.Visible : Visibility.Collapsed,
                    Preis = preis
                };
            }
            else if (art.txt_art_id == TableTxt.RecBereitstellungItemId)
            {
                item = new RecBereitstellung
                {
                    Art = art,
                    Parent = parent,
                    IsExpanded = false,
                    ItemVisibility = art.art_aktiv ? Visibility.Visible : Visibility.Collapsed,
                    Preis = preis
                };
            }
            else if (art.txt_art_id == TableTxt.RecAbnehmerArtikelId || art.txt_art_id == TableTxt.RecRohmaterialKategorieId
                     || art.txt_art_id == TableTxt.RecAbnehmerId || art.txt_art_id == TableTxt.RecKundeId || art.txt_art_id == TableTxt.RecArtikelId
                     || art.txt_art_id == TableTxt.RecGebindeId || art.txt_art_id == TableTxt.RecBereitstellungId || art.txt_art_id == TableTxt.RecRohmaterialId)
            {
                // One directory type serves the six recycling roots, buyer-article folders and
                // raw-material categories; the type id is passed in so the item can tell them apart.
                item = new RecVerzeichnis(art.txt_art_id.GetValueOrDefault(), RecyclingContext)
                {
                    Art = art,
                    Parent = parent,
                    IsExpanded = false,
                    ItemVisibility = art.art_aktiv ? Visibility.Visible : Visibility.Collapsed,
                    Preis = preis
                };
            }
            else if (art.txt_art_id == TableTxt.RecAbnehmerArtikelItemId)
            {
                item = new RecAbnehmerArtikelItem(RecyclingContext)
                {
                    Art = art,
                    Parent = parent,
                    IsExpanded = false,
                    ItemVisibility = art.art_aktiv ? Visibility.Visible : Visibility.Collapsed,
                    Preis = preis
                };
            }
            else if (art.txt_art_id == TableTxt.RecAbnehmerArtikelItemKomponenteId)
            {
                item = new RecAbnehmerArtikelItemKomponente
                {
                    Art = art,
                    Parent = parent,
                    IsExpanded = false,
                    ItemVisibility = art.art_aktiv ? Visibility.Visible : Visibility.Collapsed,
                    Preis = preis
                };
            }
            else if (art.txt_art_id == TableTxt.RecAbnehmerRohpreisId)
            {
                item = new RecAbnehmerRohpreis(RecyclingContext)
                {
                    Art = art,
                    Parent = parent,
                    IsExpanded = false,
                    ItemVisibility = art.art_aktiv ? Visibility.Visible : Visibility.Collapsed,
                    Preis = preis
                };
            }
            else if (art.txt_art_id == TableTxt.RecAbnehmerTransportId)
            {
                item = new RecAbnehmerTransport(RecyclingContext)
                {
                    Art = art,
                    Parent = parent,
                    IsExpanded = false,
                    ItemVisibility = art.art_aktiv ? Visibility.Visible : Visibility.Collapsed,
                    Preis = preis
                };
            }
            else if (art.txt_art_id == TableTxt.RecArtikelKategorieId)
            {
                // Article category lists and article items get no Preis, although a price was
                // looked up above.
                item = new RecArtikelList
                {
                    Art = art,
                    Parent = parent,
                    IsExpanded = false,
                    ItemVisibility = art.art_aktiv ? Visibility.Visible : Visibility.Collapsed
                };
            }
            else if (art.txt_art_id == TableTxt.RecArtikelItemId)
            {
                item = new RecArtikel(RecyclingContext)
                {
                    Art = art,
                    Parent = parent,
                    IsExpanded = false,
                    ItemVisibility = art.art_aktiv ? Visibility.Visible : Visibility.Collapsed
                };
            }
            else if (art.txt_art_id == TableTxt.RecKundeArtikelId)
            {
                item = new RecKundeArtikel(RecyclingContext)
                {
                    Art = art,
                    Parent = parent,
                    IsExpanded = false,
                    ItemVisibility = art.art_aktiv ? Visibility.Visible : Visibility.Collapsed,
                    Preis = preis
                };
            }
            else if (art.txt_art_id == TableTxt.RecKundeArtikelKomponenteId)
            {
                item = new RecKundeArtikelKomponente
                {
                    Art = art,
                    Parent = parent,
                    IsExpanded = false,
                    ItemVisibility = art.art_aktiv ? Visibility.Visible : Visibility.Collapsed,
                    Preis = preis
                };
            }
            else if (art.txt_art_id == TableTxt.RecAbnehmerRohpreisItemId)
            {
                item = new RecAbnehmerRohpreisItem
                {
                    Art = art,
                    Parent = parent,
                    IsExpanded = false,
                    ItemVisibility = art.art_aktiv ? Visibility.Visible : Visibility.Collapsed,
                    Preis = preis
                };
            }
            else if (art.txt_art_id == TableTxt.RecAbnehmerTransportItemId)
            {
                item = new RecAbnehmerTransportItem
                {
                    Art = art,
                    Parent = parent,
                    IsExpanded = false,
                    ItemVisibility = art.art_aktiv ? Visibility.Visible : Visibility.Collapsed,
                    Preis = preis
                };
            }

            // Null here means the type id matched none of the branches above.
            return item;
        }

        /// <summary>
        /// Builds the article tree from TableArt.AllArtikel, each row under its art_idto parent
        /// in art_sort order: the recycling rows as BuildRecyclingItem builds them, every other
        /// row as a plain Artikel. Every node is registered in TableArt.ArtikelDictionary, each
        /// recycling article also in TableArt.PriceArtikelDictionary under its raw material, and
        /// then the references are linked. The top-level nodes go into the bound list on the UI
        /// thread, which then sets the outlook entries and fills the lists that read the tree.
        /// </summary>
        internal void LoadArtikelTree()
        {
            // Groups all rows by parent id once, so each level is read from the lookup instead of
            // scanning the whole list; rows with a null art_idto form the top level. A missing key
            // gives an empty sequence, which ends the recursion at leaves.
            var rows = TableArt.AllArtikel.ToLookup(o => o.art_idto);
            var roots = new List<Artikel>();
            // Rows are only reached from the top level down, so a row whose art_idto names no
            // loaded row, or that sits in a parent cycle, never becomes a node.
            void AddChilds(Artikel parent, ICollection<Artikel> list, int? parentId)
            {
                foreach (var row in rows[parentId].OrderBy(o => o.art_sort))
                {
                    var item = BuildRecyclingItem(parent, row);
                    if (item == null)
                    {
                        item = new Artikel { Art = row, Parent = parent };
                        item.SortArtikel += HauptkategorieSort;
                    }
                    list.Add(item);
                    // The indexer overwrites an existing entry for the same art_id instead of
                    // throwing.
                    TableArt.ArtikelDictionary[row.art_id] = item;
                    if (item is RecArtikel && row.art_id_rohmaterial.HasValue)
                        TableArt.PriceArtikelDictionary[row.art_id_rohmaterial.Value] = item;
                    AddChilds(item, item.Childs, row.art_id);
                }
            }
            AddChilds(null, roots, null);
            // References are linked only after the whole tree is in the dictionary, so a reference
            // to a node built later still resolves.
            SetReferenceFromList();
            // Only the filling of the bound list and what reads it runs on the UI thread;
            // LoadArtikelTree itself returns before this work runs.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                foreach (var root in roots) TableArt.ArtikelTreeList.Add(root);
                SetArtikelOutlookItems();
                // A provision or container page opened during the load shows its list now.
                _ = RecGebindeContext.Gebinde;
                _ = RecBereitstellungenContext.Bereitstellungen;
            }));
        }

        /// <summary>
        /// Once the tree is loaded: the Abfallarten entry gets the raw-material root as its data
        /// and one entry for each of its categories, and the recycling article root becomes the
        /// parent of new article categories.
        /// </summary>
        private void SetArtikelOutlookItems()
        {
            // _artikelOBI is set before the early return, so it is updated even when the
            // Abfallarten entry or the raw-material root is missing; it stays null when there is
            // no recycling article root.
            _artikelOBI = TableArt.ArtikelTreeList.Where(o => o.TxtArtId == TableTxt.RecArtikelId).FirstOrDefault();
            var ro = TableArt.ArtikelTreeList.Where(o => o.TxtArtId == TableTxt.RecRohmaterialId).FirstOrDefault();
            if (ro == null || _abfallartenOBI == null) return;
            _abfallartenOBI.Data = ro;
            // The entries are appended to whatever MenuItems already holds, one per raw-material
            // category in tree order.
            foreach (var art in ro.Childs)
            {
                _abfallartenOBI.MenuItems.Add(new OutlookBarItem
                {
                    Name = art.ArtName,
                    Id = art.Art.art_id,
                    Data = art,
                    Action = Constants.OutlookBarActions.Recycling_Abfallarten,
                    Parent = _abfallartenOBI
                });
            }
        }

        /// <summary>
        /// For every node with art_idfrom, adds the node to the Refs of the node it points to;
        /// targets not in the dictionary are skipped. ArtikelDictionary must be filled before this
        /// runs.
        /// </summary>
        private void SetReferenceFromList()
        {
            foreach (var ark in TableArt.ArtikelDictionary)
            {
                if (ark.Value.Art.art_idfrom.HasValue)
                {
                    Artikel to;
                    if (TableArt.ArtikelDictionary.TryGetValue(ark.Value.Art.art_idfrom.Value, out to))
                    {
                        to.Refs.Add(ark.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the template flag of one project structure row and saves, then copies the flag onto
        /// the cached panel bar projects with the same projstrukt_id so the list shows it without a
        /// reload. SaveChanges runs even when no row was found.
        /// </summary>
        private void VorlagenMarkierungUpdaten(int id, bool marked)
        {
            var projstrukt = DBService.BDE.projstrukt.Where(o => o.projstrukt_id == id).FirstOrDefault();
            if (projstrukt != null)
            {
                projstrukt.projstrukt_vorlage = marked;
                DBService.BDE.UpdateObject(projstrukt);
            }

            DBService.BDE.SaveChanges();
            foreach (var o in TableProj.AllePanelbarProjekte.Where(o => o.projstrukt_id == id))
                o.projstrukt_vorlage = marked;
        }

        /// <summary>
        /// Creates the subproject through NeueOfferte, refreshes the parent project, then expands
        /// the parent entry and selects and opens the new one.
        /// </summary>
        private void NeuesTeilprojekt(OutlookBarItem barItem, string newName, Constants.OutlookBarActions action, int statusId, int? idFrom = null)
        {
            var newItem = NeueOfferte(barItem, newName, action, statusId, idFrom);

            UpdateProjekt(barItem.ProjId, true, true);

            barItem.IsExpanded = true;
            SelectedProjektOutlookItem = newItem;
            OpenNewPage(newItem, false);
        }
        
        /// <summary>
        /// A user with at least one favorite sees only the favorite projects in the project
        /// section, otherwise all projects; the other sections are built afterwards in fixed order.
        /// </summary>
        private void GenerateOutlookItems()
        {
            if (DBService.BDE.favoriten.Count(f => f.user_id == Utils.UserId) > 0)
            {
                GenerateFavoritenProjektItems();
            }
            else
            {
                GenerateProjektItems();
            }

            GenerateSystemItems();
            GenerateBerechtigungItems();
            GenerateBuchhaltungItems();
            GenerateRecyclingItems();
        }

        /// <summary>
        /// Adds one entry per accounting row, sorted by name in memory after loading, and only when
        /// the BuchhaltungMainOutlookItem flag is set. Entries are added to the existing list
        /// without clearing it.
        /// </summary>
        private void GenerateBuchhaltungItems()
        {
            if (!BuchhaltungMainOutlookItem)
                return;

            foreach (var item in DBService.BDE.buchhaltung.ToList().OrderBy(o => o.buchhaltung_name))
            {
                BuchhaltungOutlookItems.Add(new OutlookBarItem
                {
                    Name = item.buchhaltung_name,
                    Id = item.buchhaltung_id,
                    Action = Constants.OutlookBarActions.BuchhaltungMainOutlookItem,
                    Data = item
                });
            }
        }
    }
}
