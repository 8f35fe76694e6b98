/*
 * Handles the main window's menu actions for material and article categories, project structure
 * nodes, open bookings and reports. Category creation first inserts the record through
 * RecyclingContext and only then adds an OutlookBarItem, because the entry reads the name and
 * art_id that the insert sets on the model. DeleteTeilProjekt gathers the child rows of a
 * structure node, asks the v_checkdeleteprojstrukt view for dependencies and lists each dependency
 * once; when there are none, it deletes the children, any Verweis article pointing at the node,
 * and then the node itself. Booking events run on BackgroundWorker threads and pass brush changes
 * back to the UI thread through the Dispatcher. The export commands pass open-ended default values
 * to Office, Print and report helpers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

using BDEModel;
using MELVELIX.Service;
using MELVELIX.Reporting;
using MELVELIX.Utilities;
using MELVELIX.View;

namespace MELVELIX.ViewModel
{
    public partial class MainWindowViewModel : BaseViewModel
    {
        #region [ Methoden ]

        /// <summary>
        /// Erstellt eine neue Kategorie. Dieses Item wird als RecArtikelList gespeichert und erhält einen TreeviewItem als Parent
        /// </summary>
        /// <param name="name">Kategoriebezeichnung</param>
        /// <returns></returns>
        private RecVerzeichnis CreateNewMaterialKategorie(string name)
        {
            // Whatever is stored in the waste-types entry becomes the parent artikel; if its Data
            // is not an Artikel, null is passed on.
            var outlookbaritem = _abfallartenOBI.Data as Artikel;
            var model = new RecVerzeichnis(TableTxt.RecRohmaterialKategorieId, RecyclingContext);
            // InsertArtikel fills the model, so ArtName and Art.art_id are read only after this
            // call.
            RecyclingContext.InsertArtikel(name, model, outlookbaritem, TableTxt.RecRohmaterialKategorieId);
            // Index 0 puts the new category at the top of the waste-types list; the Parent link is
            // what lets DeletewMaterialKategorie remove the entry later through
            // item.Parent.MenuItems.
            _abfallartenOBI.MenuItems.Insert(0, new OutlookBarItem { Name = model.ArtName, Id = model.Art.art_id, Data = model, Action = Constants.OutlookBarActions.Recycling_Abfallarten, Parent = _abfallartenOBI });
            return model;
        }

        /// <summary>
        /// The caller's id goes to InsertArtikel as its last argument; the category starts
        /// collapsed and visible under _artikelOBI.
        /// </summary>
        private RecArtikelList CreateNewArtikelKategorie(string name, int id)
        {
            var art = _artikelOBI;

            var model = new RecArtikelList { Parent = art, IsExpanded= false, ItemVisibility = Visibility.Visible };
            RecyclingContext.InsertArtikel(name, model, art, TableTxt.RecArtikelKategorieId, false, null, null, id);
            // The outlook entry is created after InsertArtikel, because the name and art_id are
            // only set on the model by that call. It goes under the recycling Artikel entry, which
            // is missing without the right to it.
            var artikelOutlookItem = RecyclingOutlookItems.FirstOrDefault(o => o.Action == Constants.OutlookBarActions.Recycling_Artikel);
            // With no Recycling_Artikel entry, no menu item is added, but the inserted model is
            // still returned.
            artikelOutlookItem?.MenuItems.Insert(0, new OutlookBarItem { Name = model.ArtName, Id = model.Art.art_id, Data = model, Action = Constants.OutlookBarActions.Recycling_Artikel, Parent = artikelOutlookItem });
            return model;
        }

        /// <summary>
        /// Löscht die selektierte Kategorie sowie ggf alle Unterknoten
        /// </summary>
        /// <returns></returns>
        public void DeletewMaterialKategorie(OutlookBarItem item)
        {
            // Nothing is changed unless the user confirms.
            if (!BDEMessage.ShowQuestion($"Wollen Sie die Kategorie '{item.Name}' wirklich löschen?")) return;
            var art = item.Data as Artikel;
            // Only entries whose Data is an Artikel can be deleted; any other entry returns
            // silently after the question.
            if (art==null) return;
            try
            {
                BusyIndicator.SetBusy();
                //delete Artikel
                DBService.BDE.DeleteObject(art.Art);
                // The delete is saved before the caches, the tree and the menu are touched, so a
                // failing save leaves TableArt and the UI as they were.
                DBService.BDE.SaveChanges();
                TableArt.ArtikelDictionary.Remove(art.Art.art_id);
                TableArt.AllArtikel.Remove(art.Art);
                //Treeview
                art.Parent.Childs.Remove(art);
                item.Parent.MenuItems.Remove(item);
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Die Kategorie konnte nicht gelöscht werden");
                Utils.LogText("Der Kategorie konnte nicht gelöscht werden", ex);
                // Detaching and attaching the entity again to the "art" set drops the pending
                // delete, so the context keeps tracking the row as existing.
                DBService.BDE.Detach(art.Art);
                DBService.BDE.AttachTo("art", art.Art);
            }
        }

        /// <summary>
        /// Schliesst ein TerminplanWindow
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseTerminplanWindow(object sender, EventArgs e)
        {
            // Used as the Closed handler of terminplan windows, so each closed window leaves the
            // _terminplanWindows list.
            TerminplanWindow placeholderlWindow = sender as TerminplanWindow;
            _terminplanWindows.Remove(placeholderlWindow);
        }

        /// <summary>
        /// löscht die ausgewählte Projektstruktur
        /// </summary>
        /// <returns></returns>
        private bool DeleteTeilProjekt(int projId, int? proistruktId, Constants.ContextMenuActions action)
        {
            // Returns true only when the node was deleted; an unknown node, listed dependencies,
            // an open referenced subproject or an exception give false.
            BusyIndicator.SetBusy();
            // All structure rows of the project are loaded once; every later lookup of parents and
            // children runs in memory on this list.
            var listProjStrukt = DBService.BDE.projstrukt.Where(o => o.proj_id == projId).ToList();
            // A null or unknown proistruktId matches no row, so the method skips to the final
            // return false.
            var projStrukt = listProjStrukt.Where(o => o.projstrukt_id == proistruktId).FirstOrDefault();

            if (projStrukt != null)
            {
                try
                {
                    // Dependency rows are loaded for the whole project once and then filtered per
                    // node.
                    var listCheckDelete =
                        DBService.BDE.v_checkdeleteprojstrukt.Where(o => o.proj_id == projId).ToList();
                    var listCheckDeleteProjStrukt = listCheckDelete.Where(o => o.projstrukt_id == proistruktId).ToList();
                    // Starts with the direct children; grandchildren are appended inside the loop,
                    // but the outer loop walks a snapshot, so the search reaches two levels below
                    // the node.
                    var listProjStruktSub = listProjStrukt.Where(o => o.projstrukt_idfrom == proistruktId).ToList();
                    foreach (var item in listProjStruktSub.ToList())
                    {
                        listCheckDeleteProjStrukt.AddRange(listCheckDelete.Where(o => o.projstrukt_id == item.projstrukt_id).ToList());
                        foreach (var subItem in listProjStrukt.Where(o => o.projstrukt_idfrom == item.projstrukt_id))
                        {
                            listCheckDeleteProjStrukt.AddRange(listCheckDelete.Where(o => o.projstrukt_id == subItem.projstrukt_id)
                                .ToList());
                            listProjStruktSub.Add(subItem);
                        }
                    }
                    // Rows alone do not block the delete; only a non-null id in one of the six
                    // checked columns produces a message line.
                    if (listCheckDeleteProjStrukt.Any())
                    {
                        var nr = "";
                        // Each dictionary records the ids already reported for one kind of
                        // dependency, so a ticket or document appearing in several view rows is
                        // listed once.
                        Dictionary<int, int> dic1 = new Dictionary<int, int>();
                        Dictionary<int, int> dic2 = new Dictionary<int, int>();
                        Dictionary<int, int> dic3 = new Dictionary<int, int>();
                        Dictionary<int, int> dic4 = new Dictionary<int, int>();
                        Dictionary<int, int> dic5 = new Dictionary<int, int>();
                        Dictionary<int, int> dic6 = new Dictionary<int, int>();
                        foreach (var item in listCheckDeleteProjStrukt)
                        {
                            nr += GetCheckStr(item.stuecklistehead_id, dic1, $"- Stückliste '{item.stuecklistehead_name}'\n");
                            nr += GetCheckStr(item.ticket_id, dic2, $"- Ticket Nr. {item.ticket_id}\n");
                            nr += GetCheckStr(item.mobilie_id, dic3, $"- Mobilie '{item.art_name}'\n");
                            nr += GetCheckStr(item.std_id, dic4, $"- Stundenbuchung vom {item.std_datum:dd.MM.yyyy} '\n");
                            nr += GetCheckStr(item.dok_id, dic5, $"- Dokument '{item.dok_name}'\n");
                            nr += GetCheckStr(item.kreditorhead_id, dic6, $"- Kreditor Nr. {item.kreditorhead_nr}\n");
                        }
                        if (!string.IsNullOrEmpty(nr))
                        {
                            BDEMessage.ShowInfo(
                                $"Das Teilprojekt kann nicht gelöscht werden, da bereits folgende Abhängigkeiten existieren:\n{nr}");
                            return false;
                        }
                    }

                    // Children are deleted before the node, each saved on its own and announced
                    // through ChangeProjektStrukt; the list holds direct children first, then the
                    // grandchildren found for them.
                    foreach (var item in listProjStruktSub.ToList())
                    {
                        var prjstrkt = listProjStrukt.Where(o => o.projstrukt_id == item.projstrukt_id).FirstOrDefault();
                        if (prjstrkt != null)
                        {
                            DBService.BDE.DeleteObject(prjstrkt);
                            DBService.BDE.SaveChanges();
                            UpdateEvents.ChangeProjektStrukt(prjstrkt, false);
                        }
                    }

                    projartikel projartikel = null;
                    // Only a node with a parent can be the target of a Verweis article, found
                    // through projstrukt_id_nachtrag.
                    if (projStrukt.projstrukt_idfrom != null)
                    {
                        projartikel = DBService.BDE.projartikel.Where(p =>
                                p.projstrukt_id_nachtrag == projStrukt.projstrukt_id &&
                                p.projartikel_itemtype == (int)Constants.ProjektArtikelListItemType.Verweis)
                            .FirstOrDefault();

                        if ((projartikel != null) && (WindowManager.openProjWindows.Any(o => o.projStruktId == projStrukt.projstrukt_id)))
                        {
                            BDEMessage.ShowError("Das Teilprojekt dieses Verweises ist geöffnet. Bitte zuerst schliessen!");
                            return false;
                        }

                        if (projartikel != null)
                        {
                            // pos is the structure that holds the reference row; it is read before
                            // the delete and used to reload and recalculate that structure's
                            // offer.
                            var pos = projartikel.projstrukt_id;
                            DBService.BDE.DeleteObject(projartikel);
                            DBService.BDE.SaveChanges();

                            // A temporary offer view model reloads that tab, recalculates
                            // positions and costs from its first article and saves them; an empty
                            // article list makes First() throw, which the catch below reports.
                            var vm = new ProjektOfferteViewModel();

                            vm.UpdateTab(projId, pos);
                            vm.UpdateGridListPos(vm.ProjektArtikel.First());
                            vm.UpdateGridListKosten(vm.ProjektArtikel.First());
                            vm.Save();
                            vm = null;
                        }
                    }
                    DBService.BDE.DeleteObject(projStrukt);
                    DBService.BDE.SaveChanges();
                    // After the node is saved as deleted, the project is refreshed and listeners
                    // learn of the removed structure.
                    UpdateProjekt(projId, false, true);
                    UpdateEvents.ChangeProjektStrukt(projStrukt, false);
                    // If the deleted node is the one shown on the offer page, the frame switches
                    // to the empty page so no removed structure stays on screen.
                    if ((ActualFrame == "OffertePage.xaml") && (ActualProjektStruktId == proistruktId))
                    {
                        ActualProjektStruktId = null;
                        ActualFrame = "LeerPage.xaml";
                    }

                    // Only the order-delete action also raises the address change for the project.
                    if (action == Constants.ContextMenuActions.Proj_AuftragLöschen) UpdateEvents.ChangeProjektAdressen(projId);
                    return true;
                }
                catch (Exception ex)
                {
                    // The node is detached so the failed delete does not stay pending; children
                    // already saved as deleted remain deleted.
                    DBService.BDE.Detach(projStrukt);
                    BDEMessage.ShowError("Das Element konnte nicht gelöscht werden", ex);
                }
            }
            return false;
        }

        /// <summary>
        /// Returns msg the first time a non-null id is seen and remembers it in dic; the stored
        /// value 0 is never read. Two rows with ticket_id 5 give "- Ticket Nr. 5\n" and then "".
        /// </summary>
        private string GetCheckStr(int? id, Dictionary<int, int> dic, string msg)
        {
            if ((id != null) && (!dic.ContainsKey(id.Value)))
            {
                dic.Add(id.Value, 0);
                return msg;
            }
            return "";
        }

        /// <summary>
        /// schaltet die Vorlagendarstellung
        /// </summary>
        /// <param name="id"></param>
        /// <param name="b"></param>
        private void UpdateOutlookVorlagenFlag(int id, bool b)
        {
            // Only the second level of project entries is searched; the first entry with a
            // matching Id turns green and marked for true, black and unmarked for false, and the
            // search stops there. With no match nothing changes.
            foreach (var PBI in ProjektOutlookItems)
            {
                foreach (var SPBI in PBI.MenuItems)
                {
                    if (SPBI.Id == id)
                    {
                        SPBI.TextBrush = b ? Brushes.ForestGreen : Brushes.Black;
                        SPBI.Marked = b;
                        return;
                    }
                }
            }
        }

        #region BuchhaltungOutlookbar

        /// <summary>
        /// importiert die Buchhaltungsdateien aus einem Pfad
        /// </summary>
        private void ExecuteImportBook()
        {
            // Uses the WinForms folder dialog; cancelling either this dialog or the name prompt
            // imports nothing.
            var dialog = new System.Windows.Forms.FolderBrowserDialog
            {
                Description = "Bitte wählen Sie das Verzeichnis mit den Buchhaltungsdateien aus:",
                ShowNewFolderButton = false
            };
            var result = dialog.ShowDialog();

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                var sName = "";
                if (BDEMessage.ShowInput("BDE", "Bitte geben Sie den Namen für die neue Buchhaltung ein:", ref sName))
                {
                    BusyIndicator.SetBusy();
                    // The buchhaltung is saved first so its generated id is set for the menu entry
                    // and for every imported file.
                    var buchhaltung = new buchhaltung {buchhaltung_name = sName};
                    DBService.BDE.AddTobuchhaltung(buchhaltung);
                    DBService.BDE.SaveChanges();

                    var item = new OutlookBarItem
                    {
                        Name = buchhaltung.buchhaltung_name,
                        Id = buchhaltung.buchhaltung_id,
                        Action = Constants.OutlookBarActions.BuchhaltungMainOutlookItem,
                        Data = buchhaltung
                    };
                    BuchhaltungOutlookItems.Add(item);

                    var dir = new DirectoryInfo(dialog.SelectedPath);
                    foreach (var file in dir.GetFiles())
                    {
                        // The comparison is ordinal and case-sensitive, so only files ending
                        // exactly in ".ac2" are imported, and only from the top level of the
                        // folder.
                        if (Path.GetExtension(file.FullName) != ".ac2") continue;
                        var buchfile = new buchfile
                        {
                            buchhaltung_id = buchhaltung.buchhaltung_id,
                            buchfile_name = Path.GetFileNameWithoutExtension(file.Name)
                        };
                        DBService.BDE.AddTobuchfile(buchfile);
                        // Each file row is saved before its content so buchfile_id is known; the
                        // whole file is stored as bytes in a separate buchvalue row, and the
                        // AllFiles cache is updated only when it is already loaded.
                        DBService.BDE.SaveChanges();
                        if (BuchhaltungContext.AllFiles != null) BuchhaltungContext.AllFiles.Add(buchfile);

                        var value = new buchvalue
                        {
                            buchfile_id = buchfile.buchfile_id,
                            buchvalue_val = File.ReadAllBytes(file.FullName)
                        };
                        DBService.BDE.AddTobuchvalue(value);
                        DBService.BDE.SaveChanges();
                    }
                }
            }
        }

        private bool HasOnlyOfferte(IList<OutlookBarItem> items)
        {
            // True for an empty list or a single entry of type "offertstatus"; any two or more
            // entries give false.
            if (!items.Any() || (items.Count == 1 && items[0].VProj.teilprojekt_type == "offertstatus")) return true;
            return false;
        }

        #endregion

        private void CryptPasswordExecute()
        {
            // Opens the password window modally.
            var w = new CryptPasswordWindow();
            w.ShowDialog();
        }

        private void ChangeStdFreigabe(std item)
        {
            // UpdateProjektColor runs on a background worker with the booking as argument, so the
            // database query does not block the UI.
            var bw = new BackgroundWorker();
            bw.DoWork += UpdateProjektColor;
            bw.RunWorkerAsync(item);
        }

        private void InsertStd(std s)
        {
            // Marks every cached panelbar project of the booking's structure as having open
            // bookings; projId ends as the last matched proj_id, or stays 0 when none matches.
            var projId = 0;
            foreach (var item in TableProj.AllePanelbarProjekte.Where(o => o.projstrukt_id == s.projstrukt_id))
            {
                item.openStd = true;
                projId = item.proj_id;
            }

            var oItem = ProjektOutlookItems.Where(o => o.ProjId == projId).FirstOrDefault();
            // Blue marks a project with open bookings; UpdateProjektColor turns it back to black.
            if (oItem != null) oItem.TextBrush = Brushes.Blue;
        }

        private void UpdateProjektColor(object sender, DoWorkEventArgs e)
        {
            var item = e.Argument as std;
            if (item != null)
            {
                // This runs on the worker thread; the colour is reset only when the view reports
                // no open bookings for the structure.
                var vProj = DBService.BDE.v_projekteInPanelbar.Where(o => o.projstrukt_id == item.projstrukt_id)
                    .FirstOrDefault();
                if ((vProj != null) && (!vProj.openStd))
                {
                    var oItem = ProjektOutlookItems.Where(o => o.ProjId == vProj.proj_id).FirstOrDefault();
                    if (oItem != null)
                    {
                        oItem.VProj = vProj;
                        // The brush is set through the Dispatcher, because the entry is bound to
                        // the UI and this code runs on a worker thread.
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => oItem.TextBrush = Brushes.Black));
                    }
                    // Clears the cached open flag that InsertStd set, so the cache matches the
                    // view again.
                    foreach (var item2 in TableProj.AllePanelbarProjekte.Where(o => o.projstrukt_id == item.projstrukt_id))
                    {
                        item2.openStd = false;
                    }
                }
            }
        }

        private void UpdateEvents_ChangeStdEvent(std item)
        {
            // Without loaded project entries there is nothing to colour, so no worker is started.
            if (ProjektOutlookItems != null)
            {
                var bw = new BackgroundWorker();
                bw.DoWork += UpdateStdColor;
                bw.RunWorkerAsync(item);
            }
        }

        private void UpdateStdColor(object sender, DoWorkEventArgs e)
        {
            var item = e.Argument as std;
            if (item != null)
            {
                // Uses only the cached panelbar projects, not the database, to find the project of
                // the booking.
                var proj = TableProj.AllePanelbarProjekte.Where(o => o.projstrukt_id == item.projstrukt_id)
                    .FirstOrDefault();
                if (proj != null)
                {
                    var oItem = ProjektOutlookItems.Where(o => o.ProjId == proj.proj_id).FirstOrDefault();
                    if (oItem != null)
                    {
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => oItem.TextBrush = Brushes.Blue));
                    }
                }
            }
        }

        private int CreateTempTeilprojekt(Constants.OutlookBarActions action, string name, int statusId)
        {
            // The new offer goes under the parent of the selected entry; 0 is returned when
            // nothing is selected or the created entry has no Id.
            if (SelectedProjektOutlookItem != null)
            {
                var outlookBarItem = SelectedProjektOutlookItem.Parent;
                var obj = NeueOfferte(outlookBarItem, name, action, statusId);
                return obj.Id ?? 0;
            }

            return 0;
        }

        private void ChangeProjektStruktName(int projstruktId, string oldname, string newname, int projId)
        {
            // If the structure is the one loaded in the offer page, only its first article name is
            // changed in memory; otherwise a cached or newly loaded view model and the stored row
            // with item type 0 are updated.
            if (ProjektOfferteContext.ProjstruktId == projstruktId)
            {
                if (ProjektOfferteContext.ProjektArtikel.Any())
                    ProjektOfferteContext.ProjektArtikel[0].ProjartikelName = ProjektOfferteContext.ProjektArtikel[0].ProjartikelName.Replace(oldname, newname);
            }
            else
            {
                ProjektOfferteViewModel poVM = null;
                if (Utils.ProjektOfferteViewModelDic != null) Utils.ProjektOfferteViewModelDic.TryGetValue(projstruktId, out poVM);
                if (poVM == null) poVM = Utils.GetProjektOfferteViewModel(projId, projstruktId);
                if (poVM.ProjektArtikel.Any())
                    poVM.ProjektArtikel[0].ProjartikelName = poVM.ProjektArtikel[0].ProjartikelName.Replace(oldname, newname);

                projartikel itm;
                // The query runs under the shared projartikel lock.
                lock (TableLock.projartikel_lock)
                {
                    itm = DBService.BDE.projartikel.Where(o =>
                            (o.projstrukt_id == projstruktId) && (o.projartikel_itemtype == 0))
                        .FirstOrDefault();
                }
                if (itm != null)
                {
                    var name = itm.projartikel_name;
                    name = name.Replace(oldname, newname);
                    // Replace changes every occurrence, e.g. "Offerte Alt" with "Alt" to "Neu"
                    // gives "Offerte Neu"; the row is saved only when the text changed.
                    if (name != itm.projartikel_name)
                    {
                        itm.projartikel_name = name;
                        DBService.BDE.UpdateObject(itm);
                        DBService.BDE.SaveChanges();
                    }
                }
            }
        }

        private void ExportOffeneRechnungenExecute()
        {
            Office.ExportOffeneRechnungenToExcel();
        }

        private void ExportOffeneAufwaendeExecute()
        {
            Office.ExportOffeneAufwaendeToExcel();
        }

        private void EzPrinterKonfExecute()
        {
            // On OK the queue name, its print server name and the print ticket as XML are stored
            // for later printing.
            var d = new PrintDialog();
            if (d.ShowDialog() == true)
            {
                Utils.SetEzPrinter(d.PrintQueue.Name, d.PrintQueue.HostingPrintServer.Name);
                TableTxt.SetPrintTicket(d.PrintTicket.GetXmlStream());
            }
        }

        private void ExportZeitdifferenzenExecute()
        {
            // Report data is loaded before the window is built; the Utils.Send values are set
            // before ShowDialog so the window's send options use them, with no project and the
            // file name "KontrolleZeiteingaben".
            BusyIndicator.SetBusy();
            ZeitdifferenzenDataSource.LoadReport();
            var win = new ReportWindow();
            Print.RepViewer = win.RepViewer;
            var report = new ZeitdifferenzenReport();
            win.SetReportDocument(report);
            Utils.SendProjId = 0;
            Utils.SendEz = false;
            Utils.SendDateiName = "KontrolleZeiteingaben";
            Utils.ReportFileName = null;
            Utils.SendReport = report;
            win.ShowDialog();
        }

        private void ExportBetriebsdatenAuswertungExecute()
        {
            Office.ExportBetriebsdatenAuswertungToExcel();
        }

        private void ExportBereichstundenExecute()
        {
            // A missing area is passed as "%", and missing dates as 1900-01-01 and 2500-12-31, so
            // an empty filter covers every area and any date range.
            var s = Bereich ?? "%";
            var d1 = BereichstundenVon ?? new DateTime(1900, 1, 1);
            var d2 = BereichstundenBis ?? new DateTime(2500, 12, 31);
            Office.ExportBereichstundenToExcel(s, d1, d2);
        }

        private void MandantenauswertungExecute()
        {
            // Missing dates default to 1900-01-01 and 2500-12-31, so an empty bound leaves that
            // side of the range open.
            var d1 = MandantenauswertungVon ?? new DateTime(1900, 1, 1);
            var d2 = MandantenauswertungBis ?? new DateTime(2500, 12, 31);
            Office.MandantenauswertungExcel(d1, d2, MandantenauswertungMandant, MandantenauswertungStandort);
        }

        private void SharePointDbConverterExecute()
        {
            // Declining the first question converts nothing; at the second, yes converts normal
            // documents and no converts personnel documents.
            if (BDEMessage.ShowQuestion("Konvertierung starten?"))
            {
                if (BDEMessage.ShowQuestion("Ja => normale Dokumente konvertieren\r\nNein => Personaldokumente konvertieren"))
                {
                    SharePointDbConverter.convertDocuments();
                }
                else
                {
                    SharePointDbConverter.convertPersonalDocuments();
                }

            }
        }


        /// <summary>
        /// öffnet das 'Ferienplanung' window
        /// </summary>
        private void FerienplanungExecute()
        {
            // The frame is switched first, then the context is loaded for the current Standort and
            // made the current context.
            ActualFrame = "FerienplanungPage.xaml";
            FerienplanungContext.Update(Utils.StandortId);
            _currentContext = FerienplanungContext;
        }

        /// <summary>
        /// öffnet das 'Lehrlinge' window
        /// </summary>
        private void LehrlingeExecute()
        {
            // LehrlingeContext for every call a new instance, no more only once instance.
            LehrlingeContext = new LehrlingeViewModel();
            // A page already shown is not loaded again, so the new instance takes its grid here.
            LehrlingeContext.Grid = (MainFrame?.Content as LehrlingePage)?.Grid;
            ActualFrame = "LehrlingePage.xaml";
            LehrlingeContext.Update();
            _currentContext = LehrlingeContext;
        }

        /// <summary>
        /// öffnet die 'Personaldisposition'
        /// </summary>
        private void DispositionExecute()
        {
            // The window manager opens and tracks the disposition window; no owner is passed.
            var vm = new DispositionViewModel(null, 1);
            DispositionWindowManager.addWindow(null, vm);
        }

        /// <summary>
        /// öffnet die 'Wochenplanung'
        /// </summary>
        private void WochenplanungExecute()
        {
            // Location 1; the location menu beside the button picks another one.
            OpenWochenplanung(1);
        }

        private void ShowVersionsinfo()
        {
            // The version window is modal and owned by the main window, so it stays in front of
            // it.
            new VersionInfoWindow { Owner = Application.Current.MainWindow }.ShowDialog();
        }
        #endregion
    }
}
