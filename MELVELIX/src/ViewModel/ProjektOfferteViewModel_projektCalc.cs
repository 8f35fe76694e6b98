/*
 * Carries out the commands chosen from the context menu and the print menu of the offer grid.
 * ProjektArtikelMenuAction switches on the menu item's Action to add sections, positions,
 * articles, components, remarks, page breaks and measurements, or to delete them after a
 * confirmation. New rows go both into the flat ProjektArtikel list and into their parent's child
 * collection, and the affected grid is then renumbered or rebound. Some actions are refused while
 * hours are already booked in the database. PrintMenuAction saves the offer before it opens a
 * report preview, and PreviewRegieReport fills the shared Utils send fields before it shows the
 * report window.
 */
using System;
using System.Linq;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using System.Data;
using System.Collections.Generic;
using Telerik.Windows.Controls;
using System.Windows;
using Telerik.Windows.Documents.Model;
using System.Windows.Forms;
using Telerik.Reporting;
using Telerik.Windows.Data;
using Timer = System.Timers.Timer;
using System.Windows.Controls;
using System.Diagnostics.Eventing.Reader;

namespace MELVELIX.ViewModel
{
    public partial class ProjektOfferteViewModel : BaseViewModel
    {
        #region ContextMenu
        /// <summary>
        /// Runs one context-menu command on the clicked row (gridRow) and passes it the menu item's
        /// Id, Text, Sort, Pos or Data where that command needs them. parentView is the grid that
        /// holds the row, and childView is an optional nested grid. Refusals show a message and
        /// return early, and any exception from any case is reported as an error instead of
        /// propagating.
        /// </summary>
        public void ProjektArtikelMenuAction(ContextMenuItem artikelMenu, 
                                             ProjektArtikelListItem gridRow,
                                             RadGridView parentView, 
                                             RadGridView childView
                                           )
        {
            BusyIndicator.SetBusy();
            // Several cases share these locals, and each case assigns every one it uses before
            // reading it.
            int index;
            string posNr;
            ProjektArtikelListItem artikel;
            ProjektArtikelListItem parent;
            string neuerArtikelBez;
            int parentIndex;

            try
            {
                switch (artikelMenu.Action)
                {

                    // The menu Id is the section article to add, and Data is passed on as a
                    // nullable double together with Text, Sort and Pos.
                    case Constants.ContextMenuActions.Off_NeuerAbschnitt:

                        int? posidto = artikelMenu.Id;

                        if (posidto.HasValue)
                        {
                            // Looks for a Verweis article in another project that links to this
                            // project structure through projstrukt_id_nachtrag. If one exists,
                            // this project is the target of a reference.
                            var verweisArtikel = DBService.BDE.projartikel.Where(p => p.projstrukt_id_nachtrag == ProjstruktId && 
                                                             p.projartikel_itemtype == (int)Constants.ProjektArtikelListItemType.Verweis)
                                                         .FirstOrDefault();
                            if (verweisArtikel != null)
                            {
                                posidto = artikelMenu.Id;
                                // Inside a referenced project only the section the Verweis is
                                // linked to can be added. For example, a Verweis linked to section
                                // 7 and a menu Id of 9 show the error, and nothing is inserted.
                                if (posidto != verweisArtikel.art_id_projabschnitt)
                                {
                                    BDEMessage.ShowError("Ein Verweis kann nur den Abschnitt enthalten, in welchem er im Hauptprojekt verknüpft ist!");
                                    return;
                                }
                            }

                            // Id has already been checked for a value, so reading Value cannot
                            // fail here.
                            int _posidto = artikelMenu.Id.Value;
                            InsertProjektAbschnitt(_posidto, artikelMenu.Text, artikelMenu.Sort, artikelMenu.Pos, (double?)artikelMenu.Data);
                        }
                        break;

                    case Constants.ContextMenuActions.Off_AbschnittLöschen:

                        // Any hours row in v_std with this section's article id and project
                        // structure counts as a booking, and that blocks the delete.
                        var st = DBService.BDE.v_std.Where(o => o.art_id_projabschnitt == gridRow.ArtIdfrom).Where(o => o.projstrukt_id == gridRow.ProjStruktId).FirstOrDefault();
                        if (st != null)
                        {
                            BDEMessage.ShowInfo("Der Projektabschnitt kann nicht gelöscht werden, da bereits darauf gebucht wurde!");
                            return;
                        }

                        if (BDEMessage.ShowQuestion($"Wollen Sie wirklich den ganzen Abschnitt '{gridRow.ProjartikelName}' löschen?"))
                            DeleteArtikel(gridRow);
                        break;

                    case Constants.ContextMenuActions.Off_NeuePosition:

                        // The new position is built from the clicked row and then handed to
                        // UpdateGridListPos, the same as in the other cases that create numbered
                        // rows.
                        artikel = CreateNewPosition(gridRow, "Neue Position", false);
                        UpdateGridListPos(artikel);
                        break;

                    case Constants.ContextMenuActions.Off_PositionLöschen:

                        if (BDEMessage.ShowQuestion($"Wollen Sie wirklich die Position '{gridRow.ProjartikelName}' löschen?"))
                            DeleteArtikel(gridRow);
                        break;

                    case Constants.ContextMenuActions.Off_AbschnittAusblenden:

                        // The section row keeps its own flag, and SetRowVisible applies the
                        // visibility to the rows grouped under the same ProjartikelMainPos.
                        gridRow.AbschnittIsVisible = false;
                        SetRowVisible(gridRow.ProjartikelMainPos, false);
                        break;

                    case Constants.ContextMenuActions.Off_AbschnittEinblenden:

                        gridRow.AbschnittIsVisible = true;
                        SetRowVisible(gridRow.ProjartikelMainPos, true);
                        break;


                    case Constants.ContextMenuActions.Off_NeueUnterPosition:

                        // The sub-position goes directly after the clicked row in the flat list
                        // and becomes its first child (parentIndex 0). Its number extends the
                        // parent's number, so position "3" gets "3.1".
                        index = ProjektArtikel.IndexOf(gridRow) + 1;
                        posNr = gridRow.ProjartikelPos + ".1";
                        artikel = InsertFreeArtikel(index, 0, posNr, "Neue Unterposition", Constants.ProjektArtikelListItemType.Position, gridRow, false, true);
                        UpdateGridListPos(artikel);
                        break;

                    // The new article's place depends on the clicked row. Under a section it
                    // becomes the first child with number "1". Under a position it becomes the
                    // first child with the position's number plus ".1", for example "2" becomes
                    // "2.1". Next to any other row it becomes a sibling inserted right after that
                    // row in the parent's Childs.
                    case Constants.ContextMenuActions.Off_NeuerArtikel:
                        if (gridRow.ItemType == Constants.ProjektArtikelListItemType.Abschnitt)
                        {
                            posNr = "1";
                            index = ProjektArtikel.IndexOf(gridRow) + 1;
                            parentIndex = 0;
                            parent = gridRow;
                        }
                        else if (gridRow.ItemType == Constants.ProjektArtikelListItemType.Position)
                        {
                            posNr = gridRow.ProjartikelPos + ".1";
                            index = ProjektArtikel.IndexOf(gridRow) + 1;
                            parentIndex = 0;
                            parent = gridRow;
                        }
                        else
                        {
                            posNr = getSameLevelPos(gridRow.ProjartikelPos);
                            // For a sibling, the flat index comes from GetLastGridIndex and the
                            // number from getSameLevelPos, not simply from the row's index plus
                            // one.
                            index = GetLastGridIndex(gridRow);
                            parent = gridRow.Parent;
                            parentIndex = parent.Childs.IndexOf(gridRow) + 1;
                        }

                        // In Regie mode the default name is prefixed with today's date in
                        // dd.MM.yyyy form.
                        neuerArtikelBez = _regie ? $"{DateTime.Today:dd.MM.yyyy}: Neuer Artikel" : "Neuer Artikel";

                        // The new article takes its margin from the clicked row through GetMarge.
                        artikel = InsertFreeArtikel(index, parentIndex, posNr, neuerArtikelBez, Constants.ProjektArtikelListItemType.Artikel, parent, false, true, GetMarge(gridRow));
                        UpdateGridListPos(artikel);
                        break;

                    case Constants.ContextMenuActions.Off_ArtikelLöschen:

                        if (BDEMessage.ShowQuestion($"Wollen Sie wirklich den Artikel '{gridRow.ProjartikelName}' löschen?"))
                            DeleteArtikel(gridRow);
                        break;

                    case Constants.ContextMenuActions.Off_NeueKomponente:
                        RadGridView grid;
                        // Clicking an article makes the component its first component and
                        // refreshes the nested grid when there is one. Clicking a component
                        // inserts the new one right after it among the parent's Komponenten.
                        if (gridRow.ItemType == Constants.ProjektArtikelListItemType.Artikel)
                        {
                            parent = gridRow;
                            parentIndex = 0;
                            grid = childView ?? parentView;
                        }
                        else
                        {
                            parent = gridRow.Parent;
                            parentIndex = parent.Komponenten.IndexOf(gridRow) + 1;
                            grid = parentView;
                        }

                        // The flat index counts within the holder's AlleKomponenten, not within
                        // ProjektArtikel, and it is 0 when there is no holder. If gridRow is not
                        // in that list, IndexOf returns -1, so the index also becomes 0.
                        var komponentenHolder = GetKomponentenHolder(parent);
                        index = komponentenHolder == null ? 0 : komponentenHolder.AlleKomponenten.IndexOf(gridRow) + 1;
                        neuerArtikelBez = _regie ? $"{DateTime.Today:dd.MM.yyyy}: Neue Komponente" : "Neue Komponente";

                        // Components carry no position number, so an empty string is passed.
                        InsertFreeArtikel(index, parentIndex, "", neuerArtikelBez, Constants.ProjektArtikelListItemType.Komponente, parent, false);
                        RebindGrid(grid);
                        break;

                    case Constants.ContextMenuActions.Off_KomponenteLöschen:

                        if (BDEMessage.ShowQuestion($"Wollen Sie wirklich die Komponente '{gridRow.ProjartikelName}' löschen?"))
                            DeleteArtikel(gridRow, parentView);
                        break;

                    case Constants.ContextMenuActions.Off_NeueUnterKomponente:
                        // The sub-component goes right after the clicked row in the flat list and
                        // becomes the clicked row's first child.
                        index = ProjektArtikel.IndexOf(gridRow) + 1;
                        neuerArtikelBez = _regie ? $"{DateTime.Today:dd.MM.yyyy}: Neue Komponente" : "Neue Komponente";
                        InsertFreeArtikel(index, 0, "", neuerArtikelBez, Constants.ProjektArtikelListItemType.Komponente, gridRow, false, true);
                        RebindGrid(parentView);
                        break;

                   
                    case Constants.ContextMenuActions.Off_NeuerVerweis:
                        var verweisName = "neuer Verweis ...";
                        // Asks for the reference name, and cancelling the dialog leaves without
                        // any change.
                        if (BDEMessage.ShowInput("neuer Verweis", "Bitte Name des Verweises eingeben:", ref verweisName))
                        {
                            // The new sub-project is found again by its name, among the projects
                            // that did not exist before it was created.
                            var vorhandeneProjstruktIds = TableProj.AllePanelbarProjekte.Select(p => p.projstrukt_id).ToList();
                            // The main window view model creates the new sub-project under this
                            // project structure.
                            Utils.mainWindowViewModel.NeuesTeilprojektFromProjstruktId(ProjstruktId, verweisName);
                            int? projstruktIdNeu = TableProj.AllePanelbarProjekte
                                        .Where(p => p.projstrukt_name == verweisName && !vorhandeneProjstruktIds.Contains(p.projstrukt_id)).FirstOrDefault()?.projstrukt_id;
                            // A normal position is created first and then turned into a Verweis
                            // linked to the new sub-project's id.
                            ProjektArtikelListItem verweis = CreateNewPosition(gridRow, verweisName, false);
                            verweis.ItemType = Constants.ProjektArtikelListItemType.Verweis;
                            verweis.ProjstruktIdNachtrag = projstruktIdNeu.Value;
                            // The whole list is passed through UpdateGridListPos, starting from
                            // its first row.
                            UpdateGridListPos(ProjektArtikel.First());
                        }
                        else
                            return;
                        break;
                    #region Bemerkung
                    case Constants.ContextMenuActions.Off_NeueBemerkung:

                        index = ProjektArtikel.IndexOf(gridRow) + 1;
                        // Clicking the end placeholder adds an EndBemerkung at the placeholder's
                        // own flat index, which puts it in front of the placeholder. The remark is
                        // appended as the last child of the first row, and the method returns
                        // without the steps below.
                        if (gridRow.ItemType == Constants.ProjektArtikelListItemType.EndPlatzhalter)
                        {
                            index--;
                            InsertFreeArtikel(index, ProjektArtikel[0].Childs.Count, "", "Neue Bemerkung", Constants.ProjektArtikelListItemType.EndBemerkung, ProjektArtikel[0], false, true);
                            return;
                        }

                        // A remark added from a remark or an article attaches to that row's parent
                        // as the first child, but in the flat list it still comes directly after
                        // the clicked row.
                        if (gridRow.ItemType == Constants.ProjektArtikelListItemType.Bemerkung || gridRow.ItemType == Constants.ProjektArtikelListItemType.Artikel)
                            gridRow = gridRow.Parent;

                        InsertFreeArtikel(index, 0, "", "Neue Bemerkung", Constants.ProjektArtikelListItemType.Bemerkung, gridRow, false, true);
                        break;

                    case Constants.ContextMenuActions.Off_BemerkungLöschen:

                        if (BDEMessage.ShowQuestion($"Wollen Sie wirklich die Bemerkung löschen?"))
                            DeleteArtikel(gridRow);
                        break;

                    case Constants.ContextMenuActions.Off_ArtikelbemerkungEinblenden:

                        // Only the flag on the clicked row changes, and no rows are inserted or
                        // removed.
                        gridRow.ArtikelBeschreibungIsVisible = true;
                        break;

                    case Constants.ContextMenuActions.Off_ArtikelBemerkungAusblenden:

                        gridRow.ArtikelBeschreibungIsVisible = false;
                        HasChanges = true;
                        break;
                    #endregion

                    #region Seitenumbruch
                    case Constants.ContextMenuActions.Off_NeueSeite:

                        index = ProjektArtikel.IndexOf(gridRow) + 1;
                        // The page break comes right after the clicked row, both in the flat list
                        // and in its parent's Childs, and it is created with the clicked row's
                        // parent as its parent.
                        parentIndex = gridRow.Parent.Childs.IndexOf(gridRow) + 1;
                        // The page break is a row of type NeueSeite with a fixed marker text as
                        // its name.
                        InsertFreeArtikel(index, parentIndex, "", "<<<SEITENUMBRUCH>>>", Constants.ProjektArtikelListItemType.NeueSeite, gridRow.Parent, false, true);
                        RebindGrid(parentView);
                        break;

                    case Constants.ContextMenuActions.Off_SeiteLöschen:

                        // Page breaks are deleted together with a grid view, the same as
                        // components and measurements.
                        if (BDEMessage.ShowQuestion($"Wollen Sie wirklich den Seitenumbruch löschen?"))
                            DeleteArtikel(gridRow, parentView);
                        break;
                    #endregion

                    #region Ausmass
                    case Constants.ContextMenuActions.Off_AusmassEinfügen:

                        // Follows the same pattern as components. On an article, the measurement
                        // becomes its first entry in Ausmasse. On a measurement, the new one goes
                        // right after it. In the flat list it always follows the clicked row.
                        if (gridRow.ItemType == Constants.ProjektArtikelListItemType.Artikel)
                        {
                            parent = gridRow;
                            parentIndex = 0;
                        }
                        else
                        {
                            parent = gridRow.Parent;
                            parentIndex = parent.Ausmasse.IndexOf(gridRow) + 1;
                        }

                        index = ProjektArtikel.IndexOf(gridRow) + 1;
                        // Unlike most inserts, this call does not pass the two trailing boolean
                        // arguments.
                        InsertFreeArtikel(index, parentIndex, "", "", Constants.ProjektArtikelListItemType.Ausmass, parent);

                        RebindGrid(childView ?? parentView);
                        break;

                    case Constants.ContextMenuActions.Off_AusmassLöschen:

                        if (BDEMessage.ShowQuestion($"Wollen Sie wirklich das Ausmass löschen?"))
                        {
                            DeleteArtikel(gridRow, parentView);
                            // The deleted row's Parent is still read after the deletion, so that
                            // UpdateIstMenge runs on the article that owned the measurement.
                            UpdateIstMenge(gridRow.Parent);
                        }

                        break;
                    #endregion

                    #region Debug
                    case Constants.ContextMenuActions.Debug_LogOfferte:
                        
                        // Clears the log, then logs the tree recursively from the first row
                        // without a ProjIdto, starting with an empty prefix.
                        Utils.LogReset();
                        ProjektArtikelListItem offerte = ProjektArtikel.Where(o => !o.ProjIdto.HasValue).FirstOrDefault();
                        LogOffertBaumRec(offerte, "");
                        break;
                    #endregion

                    case Constants.ContextMenuActions.Off_CopyStunden:

                        // Once the row has been copied to hours, the hours-approval tab is
                        // reloaded, but only when the main window, its approval context and that
                        // context's ribbon are all present and visible.
                        CopyToStd(gridRow);
                        if (Utils.mainWindowViewModel != null && 
                            Utils.mainWindowViewModel.StundenfreigabeContext != null && 
                            Utils.mainWindowViewModel.StundenfreigabeContext.IsRibbonVisible)
                        {
                            Utils.mainWindowViewModel.StundenfreigabeContext.ReloadTab();
                        }
                        
                        break;

                    case Constants.ContextMenuActions.Off_ArtikelCalcAdd:
                        // Marks the article for Regie billing and flags unsaved changes.
                        gridRow.Regie = true;
                        HasChanges = true;
                        break;
                    
                    case Constants.ContextMenuActions.Off_ArtikelCalcDel:

                        // A row without a ProjArtikel has no database article, so nothing can be
                        // booked on it and the check is skipped. Otherwise any std row that points
                        // to the article through projartikel_id_regie blocks removing the mark.
                        var s = gridRow.ProjArtikel != null ? DBService.BDE.std.Where(o => o.projartikel_id_regie == gridRow.ProjArtikel.id).FirstOrDefault() : null;
                        if (s != null)
                        {
                            BDEMessage.ShowInfo("Die Markierung kann nicht entfernt werden, da bereits auf diesen Artikel gebucht wurde!");
                            return;
                        }
                        gridRow.Regie = false;
                        HasChanges = true;
                        break;

                    case Constants.ContextMenuActions.Off_ReplaceAllEKP:

                        // These three cases replace purchase prices across the whole offer, within
                        // the clicked section, or for the list of rows carried in the menu item's
                        // Data.
                        ReplaceAllEkp();
                        break;

                    case Constants.ContextMenuActions.Off_ReplaceAbschnittEKP:

                        ReplaceAbschnittEkp(gridRow);
                        break;

                    case Constants.ContextMenuActions.Off_ReplaceEKP:
                        ReplaceEkp(artikelMenu.Data as List<ProjektArtikelListItem>);
                        break;

                    case Constants.ContextMenuActions.Off_AssignZolldeklarationMenu:

                        // One customs case builds the assignment submenu for the row, and the
                        // other applies the entry chosen from it.
                        SetZollzuweisungsmenu(artikelMenu, gridRow);
                        break;

                    case Constants.ContextMenuActions.Off_AssignZolldeklarationAction:

                        SetZollzuweisung(artikelMenu, gridRow);
                        break;

                    default:
                        break;

                }
            }
            catch (Exception e)
            {
                BDEMessage.ShowError("Die Aktion konnte nicht durchgeführt werden", e);
            }
        }

        /// <summary>
        /// Raises SaveOfferteEvent and then calls Save before it switches, so every preview is
        /// built after the offer has been saved.
        /// </summary>
        public void PrintMenuAction(ContextMenuItem artikelMenu)
        {
            BusyIndicator.SetBusy();

            SaveOfferteEvent(null, EventArgs.Empty);
            Save();

            switch (artikelMenu.Action)
            {
                case Constants.ContextMenuActions.PrintOfferte_Offerte:
                    // A menu item without an Id passes 0 as the document template id.
                    PreviewOfferteReport(artikelMenu.Id ?? default(int), false, null, true);
                    break;
                case Constants.ContextMenuActions.PrintOfferte_Ausmass:
                    PreviewOfferteReport(artikelMenu.Id ?? default(int), false, null, true);
                    break;
                case Constants.ContextMenuActions.PrintRegie_Template:
                    PreviewRegieReport(artikelMenu.Id ?? default(int), false, null);
                    break;
                case Constants.ContextMenuActions.PrintOfferte_BestelllisteNummer:
                    PreviewBestelllisteNummer();
                    break;
                case Constants.ContextMenuActions.PrintOfferte_BestelllisteId:
                    PreviewBestelllisteId(); 
                    break;
                case Constants.ContextMenuActions.PrintOfferte_Fremdmaterial:
                    PreviewFremdmaterial(); 
                    break;
                case Constants.ContextMenuActions.PrintOfferte_Kanban:
                    PreviewKanban(); 
                    break;
                case Constants.ContextMenuActions.PrintAkonto_NewAkonto:
                    // A new Akonto passes null as the document id. Showing an existing one takes
                    // the document id from the parent menu item.
                    PreviewAkontoReport(artikelMenu.Id ?? default(int), null, true);
                    break;
                case Constants.ContextMenuActions.PrintAkonto_ShowAkonto:
                    PreviewAkontoReport(artikelMenu.Id ?? default(int), artikelMenu.Parent.Id, true);
                    break;
                case Constants.ContextMenuActions.PrintMahnung_NewMahnung:
                    // Reminders use the offer report with the mahnung flag set. A new reminder
                    // passes null as the document id, and an existing one passes the parent menu
                    // item's Id.
                    PreviewOfferteReport(artikelMenu.Id ?? default(int), true, null, true);
                    break;
                case Constants.ContextMenuActions.PrintMahnung_ShowMahnung:
                    PreviewOfferteReport(artikelMenu.Id ?? default(int), true, artikelMenu.Parent.Id, true);
                    break;
                    // *** Vorlagen ***
                    case Constants.ContextMenuActions.PrintAkonto_NewHeader:
                    break;


                    case Constants.ContextMenuActions.PrintAkonto_Template:
                    break;

                    case Constants.ContextMenuActions.PrintOfferte_Template:
                    break;

                    case Constants.ContextMenuActions.PrintMahnung_Template:
                    break;

                    case Constants.ContextMenuActions.PrintMahnung_Date:
                    break;

                    case Constants.ContextMenuActions.PrintMahnung_NewHeader:
                    break;
            }
        }

        /// <summary>
        /// Builds the Regie report from the template and optional document id, which gives back the
        /// preview window and the new file name. The file name is stored in Utils.ReportFileName.
        /// The window is shown as a modal dialog only when the current project structure is found
        /// among the panel bar projects, and errors are reported instead of thrown.
        /// </summary>
        public void PreviewRegieReport(int dokvorlageId, bool mahnung, int? dokId)
        {
            try
            {
                BusyIndicator.SetBusy();

                CreateRegieReport(dokvorlageId, dokId, out var reportWindow, out var newFileName, true);
                Utils.ReportFileName = newFileName;

                var projektInfos = TableProj.AllePanelbarProjekte.Where(o => o.projstrukt_id == ProjstruktId).FirstOrDefault();
                if (projektInfos != null)
                {
                    // The send fields are set before ShowDialog, so they are already filled while
                    // the modal window is open: the project id, the EZ flag, and the project
                    // structure name as the file name.
                    Utils.SendProjId = projektInfos.proj_id;
                    Utils.SendEz = true;
                    Utils.SendDateiName = projektInfos.projstrukt_name;
                    reportWindow.ShowDialog();
                }
            }
            catch (Exception e)
            {
                BDEMessage.ShowError("Fehler bei der Reporterstellung", e);
            }

        }
        #endregion
    }
}
