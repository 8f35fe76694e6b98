/*
 * Opens the planning pages and windows for a site, fills a project's Outlook bar item with its
 * sub-projects, and runs two order workflows: splitting an invoice into a new project built from a
 * currency template, and issuing a credit note plus a replacement order for a billed sub-project.
 * Both workflows create sub-projects through NeueOfferte, fill them through CopyTeilprojekt, edit
 * them through a ProjektOfferteViewModel and write status changes straight to DBService.BDE before
 * reflecting them in the GUI. GoToProject switches the Outlook bar to projects and opens the page
 * of one project.
 */
using BDEModel;
using MELVELIX.Reporting;
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.View;
using GalaSoft.MvvmLight.CommandWpf;
using GemBox.Spreadsheet;
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using Telerik.Windows.Controls;
using static System.Windows.Visibility;
using static MELVELIX.Utilities.Constants;
using static MELVELIX.Utilities.Constants.DokRechnungsart;
using static MELVELIX.Utilities.Constants.OutlookBarMainItems;
using static MELVELIX.Utilities.Constants.ProjektArtikelListItemType;
using static MELVELIX.Utilities.Constants.Rollen;
using static MELVELIX.Utilities.DispositionWindowManager;
using static MELVELIX.Utilities.UpdateEvents;

namespace MELVELIX.ViewModel
{
    public partial class MainWindowViewModel : BaseViewModel
    {
        #region Open New Pages
        /// <summary>
        /// Switches the main frame to the vacation planning page, reloads that shared context for
        /// the given site and makes it the current context.
        /// </summary>
        public void OpenFerienplanung(int standortId)
        {
            ActualFrame = "FerienplanungPage.xaml";
            FerienplanungContext.Update(standortId);
            _currentContext = FerienplanungContext;
         }
        public void OpenDisposition(int standortId)
        {
            // Each site gets its own dispatch window; choosing a site again brings its window back.
            var model = new DispositionViewModel(null, standortId);
            DispositionWindowManager.addWindow(null, model);
        }
        /// <summary>
        /// Keeps a single weekly planning window in Utils.wochenplanungWindow. Only the first call
        /// builds a view model for the site, and the window binds to this main view model, not to
        /// WochenplanungContext directly. Later calls just bring the existing window back, and the
        /// standortId passed to them is not used.
        /// </summary>
        public void OpenWochenplanung(int standortId)
        {
            if (Utils.wochenplanungWindow == null)
            {
                WochenplanungContext = new WochenplanungViewModel(standortId);

                var wpvw = new wochenplanungWindow() { DataContext = this};
                // The view model receives the window's grid before Update is called on it.
                WochenplanungContext.gridBaustellen = wpvw.gridBaustellen;
                WochenplanungContext.Update();

                wpvw.Show();
                // The window is stored only after it has been shown, so the null check above sends
                // every later call to the else branch.
                Utils.wochenplanungWindow = wpvw;
            }
            else
            {
                // A minimized window is restored first; Show and Activate alone would leave it
                // minimized.
                if(Utils.wochenplanungWindow.WindowState == WindowState.Minimized) Utils.wochenplanungWindow.WindowState = WindowState.Normal;
                Utils.wochenplanungWindow.Show();
                Utils.wochenplanungWindow.Activate();
            }
        }
        #endregion
        #region Helper Function
        /// <summary>
        /// Adds every sub-project row of the item's project, sorted by name. Rows whose
        /// projstrukt_id is already in MenuItems are skipped, so calling this again adds only rows
        /// that are new since the last call.
        /// </summary>
        public void LoadAlleTeilprojekte(OutlookBarItem item)
        {
            foreach (var row in TableProj.AllePanelbarProjekte.Where(o => item.ProjId == o.proj_id).OrderBy(o => o.projstrukt_name))
                if (item.MenuItems.Where(o => o.Id == row.projstrukt_id).FirstOrDefault() ==
                    null)
                {
                    // Copied to a local because a property cannot be passed by ref.
                    var projId = item.ProjId;
                    GenerateProjektItemsHelp(row, ref item, ref projId, false, false);
                }

        }
        /// <summary>
        /// Adds the project's sub-projects in groups, each sorted by name, handled in this order:
        /// internal category, non-internal collective orders, then non-collective rows with status
        /// Abgeschlossen or Storniert, Aktiv, ErfassungAbgeschlossen, gedruckt, and last
        /// Abgerechnet, Zahlungseingang or Geschlossen. Rows with any other status are not added.
        /// The MenuItems id check skips rows that are already loaded.
        /// </summary>
        public void LoadTeilprojekte(OutlookBarItem item)
        {
            foreach (var row in TableProj.AllePanelbarProjekte.Where(o =>
                item.ProjId == o.proj_id && o.projstrukt_katintern == true)
                         .OrderBy(o => o.projstrukt_name))
                if (item.MenuItems.Where(o => o.Id == row.projstrukt_id).FirstOrDefault() ==
                    null)
                {
                    var projId = item.ProjId;
                    GenerateProjektItemsHelp(row, ref item, ref projId, false, false);
                }

            foreach (var row in TableProj.AllePanelbarProjekte
                         .Where(o => item.ProjId == o.proj_id && o.projstrukt_typ == SammelauftragId && o.projstrukt_katintern == false)
                         .OrderBy(o => o.projstrukt_name))
                if (item.MenuItems.Where(o => o.Id == row.projstrukt_id).FirstOrDefault() ==
                    null)
                {
                    var projId = item.ProjId;
                    GenerateProjektItemsHelp(row, ref item, ref projId, false, false);
                }

            foreach (var row in TableProj.AllePanelbarProjekte
                         .Where(o => item.ProjId == o.proj_id && o.projstrukt_typ != SammelauftragId && o.projstrukt_katintern == false && (o.txt_projstatus_id == AuftragStatusAbgeschlossenId || o.txt_projstatus_id == AuftragStatusStorniertId))
                         .OrderBy(o => o.projstrukt_name))
                if (item.MenuItems.Where(o => o.Id == row.projstrukt_id).FirstOrDefault() ==
                    null)
                {
                    var projId = item.ProjId;
                    GenerateProjektItemsHelp(row, ref item, ref projId, false, false);
                }

            foreach (var row in TableProj.AllePanelbarProjekte
                         .Where(o => item.ProjId == o.proj_id && o.projstrukt_typ != SammelauftragId && o.projstrukt_katintern == false && o.txt_projstatus_id == AuftragStatusAktivId)
                         .OrderBy(o => o.projstrukt_name))
                if (item.MenuItems.Where(o => o.Id == row.projstrukt_id).FirstOrDefault() ==
                    null)
                {
                    var projId = item.ProjId;
                    GenerateProjektItemsHelp(row, ref item, ref projId, false, false);
                }

            foreach (var row in TableProj.AllePanelbarProjekte
                         .Where(o => item.ProjId == o.proj_id && o.projstrukt_typ != SammelauftragId && o.projstrukt_katintern == false && o.txt_projstatus_id == AuftragStatusErfassungAbgeschlossenId)
                         .OrderBy(o => o.projstrukt_name))
                if (item.MenuItems.Where(o => o.Id == row.projstrukt_id).FirstOrDefault() ==
                    null)
                {
                    var projId = item.ProjId;
                    GenerateProjektItemsHelp(row, ref item, ref projId, false, false);
                }

            foreach (var row in TableProj.AllePanelbarProjekte
                         .Where(o => item.ProjId == o.proj_id && o.projstrukt_typ != SammelauftragId && o.projstrukt_katintern == false && o.txt_projstatus_id == AuftragStatusgedrucktId)
                         .OrderBy(o => o.projstrukt_name))
                if (item.MenuItems.Where(o => o.Id == row.projstrukt_id).FirstOrDefault() ==
                    null)
                {
                    var projId = item.ProjId;
                    GenerateProjektItemsHelp(row, ref item, ref projId, false, false);
                }

            // The last group also leaves out rows whose type is ErstellungFormularId.
            foreach (var row in TableProj.AllePanelbarProjekte
                         .Where(o => item.ProjId == o.proj_id && o.projstrukt_typ != ErstellungFormularId && o.projstrukt_typ != SammelauftragId && o.projstrukt_katintern == false && (o.txt_projstatus_id == AuftragStatusAbgerechnetId || o.txt_projstatus_id == AuftragStatusZahlungseingangId || o.txt_projstatus_id == AuftragStatusGeschlossenId))
                         .OrderBy(o => o.projstrukt_name))
                if (item.MenuItems.Where(o => o.Id == row.projstrukt_id).FirstOrDefault() ==
                    null)
                {
                    var projId = item.ProjId;
                    GenerateProjektItemsHelp(row, ref item, ref projId, false, false);
                }
        }
        /// <summary>
        /// Shows the collective-order selection as a modal dialog. The view model is given this
        /// main view model, the item and the split flag, and it holds a reference to its window
        /// before ShowDialog blocks.
        /// </summary>
        private void OpenSammelprojektWindow(OutlookBarItem obi,
            bool gesplittet)
        {

            var model = new AuswahlSammelauftragViewModel
            {
                Main = this,
                Projekt = obi,
                Gesplittet = gesplittet
            };
            var aew = new AuswahlSammelauftragWindow { DataContext = model };
            model.Window = aew;
            aew.ShowDialog();
        }

        /// <summary>
        /// Splits an invoice into a new project. The dialog is prefilled from the parent project;
        /// if the user does not save, nothing else runs. Otherwise it picks a template by currency,
        /// creates the project with its addresses, creates an active order sub-project, copies the
        /// template into it, and adds the original sub-project's remark to the copied section.
        /// </summary>
        private void SplitRechnung(OutlookBarItem tpObi)
        {
            var model = new SplitRechnungViewModel
            {
                ProjId = tpObi.ProjId,
                PNr = tpObi.Parent.VProj.proj_nr,
                PName = tpObi.Parent.VProj.proj_name,
                TpName = tpObi.Parent.VProj.projstrukt_name,
            };

            var srw = new SplitRechnungWindow { DataContext = model };
            srw.ShowDialog();
            if (!srw.Saved) return;
            BusyIndicator.SetBusy();

            proj templateProj;
            v_projekteInPanelbar templateRow;
            // Franc currency uses template project "000000" with sub-project "Auftragsvorlage
            // CHF". Every other currency uses "000001" with "Auftragsvorlage EURO".
            if (model.TxtId == TableTxt.GetWährungFranken())
            {
                templateProj = DBService.BDE.proj.Where(o => o.proj_nr == "000000").FirstOrDefault();
                templateRow = TableProj.AllePanelbarProjekte.Where(o =>
                    o.projstrukt_name == "Auftragsvorlage CHF" && o.proj_id == templateProj?.proj_id)
                    .FirstOrDefault();
            }
            else
            {
                templateProj = DBService.BDE.proj.Where(o => o.proj_nr == "000001").FirstOrDefault();
                templateRow = TableProj.AllePanelbarProjekte.Where(o =>
                    o.projstrukt_name == "Auftragsvorlage EURO" && o.proj_id == templateProj?.proj_id)
                    .FirstOrDefault();
            }

            // If the template project is missing, templateProj?.proj_id is null and matches no
            // row. That case and a missing template sub-project both end here with a message,
            // before anything is created.
            if (templateRow == null)
            {
                BDEMessage.ShowInfo("Die Auftragsvorlage wurde nicht gefunden, bitte richten Sie diese zuerst ein.");
                return;
            }

            var templateProjektOffertevm = Utils.GetProjektOfferteViewModel(templateRow.proj_id,
                templateRow.projstrukt_id);

            // The first section item of the template is used later to find the same section in the
            // copy.
            var abschnitt = templateProjektOffertevm.ProjektArtikel.Where(o => o.ItemType == Abschnitt)
                .FirstOrDefault();
            if (abschnitt == null)
            {
                BDEMessage.ShowInfo("Die Auftragsvorlage enthält keinen Projektabschnitt.");
            }
            else
            {
                adr adr = null;
                // The address is used only for its default payment term. With no selection, or an
                // id missing from the dictionary, adr stays null and a null term is passed on.
                if (model.SelectedItem != null) TableAdr.AlleAdressenDic.TryGetValue(model.SelectedItem.Id, out adr);
                var proj = TableProj.NewProjekt(model.PNr, model.PName, null, templateProj, adr?.adr_DefaultZahlungsfrist);

                var newTPROBI = InsertNewProjektAoutlookItem(proj);
                // The dialog only reports Saved with a billing address chosen, so SelectedItem is
                // set here.
                TableProj.CreateProjAdr(proj.proj_id, model.SelectedItem.Id, model.SelectedItem.KatId,
                    model.SelectedItem.KatIdIntern ?? 0, TableAdr.RechnungTypId);
                // Every other project address is linked too. Any other address that also has the
                // billing type is linked with a null type, so only the selected address keeps the
                // billing type.
                foreach (var selItem in model.ProjAdressen.Where(o => o.adr_id != model.SelectedItem.Id))
                    TableProj.CreateProjAdr(proj.proj_id, selItem.adr_id ?? 0, selItem.kat_id, selItem.kat_id_intern ?? 0,
                        selItem.adrtyp_id == TableAdr.RechnungTypId ? null : selItem.adrtyp_id);

                // The billing year comes from the template and falls back to the current year when
                // the template has none.
                var jahr = templateRow.projstrukt_verrechnungsjahr ?? DateTime.Today.Year;
                var newTPRO = NeueOfferte(newTPROBI,
                    model.TpName,
                    OutlookBarActions.Proj_Auftrag,
                    TableTxt.GetAuftragStatusAktivId(), null, jahr);
                

                // Copies the template's content into the new sub-project under the dialog's name,
                // overwriting the title.
                CopyTeilprojekt(templateRow.projstrukt_id, newTPRO.Id ?? 0, templateRow.projstrukt_name,
                    model.TpName, ovewriteTitle: true);

                var row = newTPRO.VProj;
                var projektOffertevm = Utils.GetProjektOfferteViewModel(row.proj_id, row.projstrukt_id);
                // The copied section is found by the template section's ProjAbId. If it is absent,
                // the method stops after the project and sub-project have already been created.
                var neuerAbschnitt = projektOffertevm.ProjektArtikel.Where(o =>
                    o.ProjAbId == abschnitt.ProjAbId && o.ItemType == Abschnitt).FirstOrDefault();
                if (neuerAbschnitt == null)
                {
                    BDEMessage.ShowInfo("Der Abschnitt der Vorlage wurde nicht gefunden!");
                    return;
                }

                var altProjektOffertevm =
                    Utils.GetProjektOfferteViewModel(tpObi.ProjId, tpObi.VProj.projstrukt_id);
                // Takes the remark item of the original sub-project, if it has one, and inserts
                // its text under the new section before saving.
                var bemerkung = altProjektOffertevm.ProjektArtikel.FirstOrDefault(o =>
                    o.ProjStruktId == tpObi.VProj.projstrukt_id && o.ItemType == Bemerkung);
                projektOffertevm.InsertPrireroBemerkung(row, neuerAbschnitt, null, bemerkung?.ArtBeschreibung);
                projektOffertevm.Save();
            }
        }

        /// <summary>
        /// Credits an invoiced order. It needs a sent invoice document for the sub-project;
        /// otherwise it only tells the user to delete the order. It then creates a credit-note
        /// sub-project, creates a replacement sub-project, closes each of them in the database and
        /// GUI when the Topal.UpdateDebitor call for it returns true, and moves the customs
        /// declarations to the replacement.
        /// </summary>
        private void CreateGutschrift(OutlookBarItem tpObi)
        {
            var rechung = DBService.BDE.dok.FirstOrDefault(o =>
                    o.projstrukt_id == tpObi.Id && o.txt_doktype_id == TableTxt.GetRechnungDokId()
                                                && o.txt_status_id == TableTxt.GetDokStatusVersandId());
            if (rechung == null)
            {
                BDEMessage.ShowInfo(
                    "Eine Gutschrift ist nicht nötig, da der Auftrag noch nicht abgerechnet ist. Bitte den Auftrag einfach löschen.");
                return;
            }
            var bezeichnung = "Gutschrift " + tpObi.VProj.projstrukt_name;
            // The credit note starts with status Zahlungseingang and takes the original's billing
            // year, or 0 when it has none.
            var newTp = NeueOfferte(tpObi.Parent, bezeichnung, OutlookBarActions.Proj_Auftrag,
                TableTxt.GetAuftragStatusZahlungseingangId(), null, tpObi.VProj.projstrukt_verrechnungsjahr ?? 0);
            CopyTeilprojekt(tpObi.Id??0, newTp.VProj.projstrukt_id, tpObi.VProj.projstrukt_name, newName: bezeichnung, ovewriteTitle: true, gutschrift: true);

            var projektOfferteVM = Utils.GetProjektOfferteViewModel(newTp.ProjId, newTp.VProj.projstrukt_id);
            // The credit report uses the same document template as the sent invoice.
            projektOfferteVM.CreateOfferteReport(rechung.dokvorlage_id??0, false, null, out _, out _, true, true);

            // OfferteHeaderDataSource.Dok is read after CreateOfferteReport has run; the document
            // read here is then marked as sent.
            var doc = OfferteHeaderDataSource.Dok;
            doc.txt_status_id = TableTxt.GetDokStatusVersandId();
            DBService.BDE.UpdateObject(doc);
            DBService.BDE.SaveChanges();
            // The credit note is closed only if Topal.UpdateDebitor returns true; otherwise it
            // keeps its Zahlungseingang status.
            if (Topal.UpdateDebitor(newTp.VProj.projstrukt_id))
            {
                var zatyp = DBService.BDE.projstrukt.FirstOrDefault(o => o.projstrukt_id == newTp.VProj.projstrukt_id);
                if (zatyp != null)
                {
                    zatyp.txt_projstatus_id = TableTxt.GetAuftragStatusGeschlossenId();
                    DBService.BDE.UpdateObject(zatyp);
                    DBService.BDE.SaveChanges();
                    UpdateEvents.ChangeProjektStrukt(zatyp, true);
                    UpdateGuiTeilprojektStatus(zatyp.projstrukt_id, TableTxt.GetAuftragStatusGeschlossenId(), "close");
                }
            }
            // The replacement order starts out active. Unlike the credit note, the source order is
            // copied without ovewriteTitle and without gutschrift.
            bezeichnung = "Neu " + tpObi.VProj.projstrukt_name;
            newTp = NeueOfferte(tpObi.Parent, bezeichnung, OutlookBarActions.Proj_Auftrag,
                TableTxt.GetAuftragStatusAktivId(), null, tpObi.VProj.projstrukt_verrechnungsjahr ?? 0);
            CopyTeilprojekt(tpObi.Id??0, newTp.VProj.projstrukt_id, tpObi.VProj.projstrukt_name, newName: bezeichnung, ovewriteTitle: false, gutschrift: false);
            // The original sub-project is closed under the same condition as the credit note
            // above, but with UpdateDebitor called for the original's id.
            if (Topal.UpdateDebitor(tpObi.VProj.projstrukt_id))
            {
                var zatyp = DBService.BDE.projstrukt.FirstOrDefault(o => o.projstrukt_id == tpObi.VProj.projstrukt_id);
                if (zatyp != null)
                {
                    zatyp.txt_projstatus_id = TableTxt.GetAuftragStatusGeschlossenId();
                    DBService.BDE.UpdateObject(zatyp);
                    DBService.BDE.SaveChanges();
                    UpdateEvents.ChangeProjektStrukt(zatyp, true);
                    UpdateGuiTeilprojektStatus(zatyp.projstrukt_id, TableTxt.GetAuftragStatusGeschlossenId(), "close");
                }
            }

            // newTp now refers to the replacement order, so the original's customs declarations
            // are reassigned to it, each saved on its own.
            var zollAnmList = DBService.BDE.zolldeklaration.Where(o=>o.projstrukt_id == tpObi.VProj.projstrukt_id);
            foreach (var zad in zollAnmList)
            {
                zad.projstrukt_id = newTp.VProj.projstrukt_id;
                DBService.BDE.UpdateObject(zad);
                DBService.BDE.SaveChanges();
            }
        }
        #endregion
        #region Outlook Bar
        /// <summary>
        /// Raises PropertyChanged only when a different item is assigned.
        /// </summary>
        public OutlookBarItem SelectedBuchhaltungItem
        {
            get => _selectedBuchhaltungItem;
            set
            {
                if (_selectedBuchhaltungItem == value) return;
                _selectedBuchhaltungItem = value;
                OnPropertyChanged(() => SelectedBuchhaltungItem);
            }
        }
        #endregion
        #region GoToProject
        /// <summary>
        /// Opens a project by id from anywhere in the window. If the project has no Outlook bar
        /// item yet, GenerateNewProjektItem builds one; when that also yields null, the Outlook bar
        /// has already switched but nothing is selected or opened.
        /// </summary>
        public void GoToProject(int projId)
        {
            //Switch to projects OB
            SelectOutlookItem?.Invoke(OutlookBarMainItems.Projekte);

            //Get Project
            var obi = ProjektOutlookItems.Where(o => o.ProjId == projId).FirstOrDefault() ??
                      GenerateNewProjektItem(projId);
            // Select Project
            if (obi == null) return;
            SelectedProjektOutlookItem = obi;
            ProjektOutlookTree?.Focus();

            // The page is opened for the same item that was just selected and focused.
            OpenNewPage(obi, false);
        }
        #endregion
    }
}
