/*
 * Links customs declarations to article rows through the context menu, and builds, prints, saves
 * or mails Regie and Offerte reports. SetZollzuweisungsmenu picks a query by article category and
 * finds declarations whose amount equals the article total. A single match is assigned after the
 * user confirms; several matches become submenu items, and choosing one reaches SetZollzuweisung
 * with the declaration row in Data and the type code in Id. CreateRegieReport fills the data
 * sources, builds the report, sets margins and watermark, and records the temp PDF path on the
 * document row. It then saves or prints the report and stores the document. The public Send, Print
 * and Preview methods set the busy indicator and turn any exception into an error message.
 */
using BDEModel;
using MELVELIX.Reporting;
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.View;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Telerik.Reporting.Drawing;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using static MELVELIX.Service.DBService;
using Telerik.Reporting;

namespace MELVELIX.ViewModel
{
    public partial class ProjektOfferteViewModel : BaseViewModel
    {
        #region Context Menu Methods

        private void SetZollzuweisungsmenu(ContextMenuItem menu, ProjektArtikelListItem artikel)
        {
            BusyIndicator.SetBusy();

            List<BDEModel.v_zolldeklarationZuweisung> zlist = null;
            // The article total is the matching key: only declarations whose amount in the column
            // for the article's category equals it are offered.
            decimal? total = artikel.ProjartikelTotal.HasValue ? (decimal?)artikel.ProjartikelTotal : null;

            // The type code is stored on the item as PrireroType; it stays 0 and the list stays
            // null when the article fits none of the four categories.
            int type = 0;
            // Categories are tested in this order, so an article in several takes the first: VAT
            // gives type 1, customs duty 6, fees 3 and additional levies 2. The VAT and duty
            // queries need their own account flag; the fee and levy queries accept either flag.
            if (TableArt.IstMwstAbgabenArtikel(artikel.ArtIdfrom.GetValueOrDefault()))
            {
                zlist = DBService.BDE.v_zolldeklarationZuweisung.Where(o => o.mwst == total && o.zolldeklaration_kontomwstEin == true).ToList();
                type = 1;
            }
            else if (TableArt.IstZollabgabenArtikel(artikel.ArtIdfrom.GetValueOrDefault()))
            {
                zlist = DBService.BDE.v_zolldeklarationZuweisung.Where(o => o.zoll == total && o.zolldeklaration_kontozollEin == true).ToList();
                type = 6;
            }
            else if (TableArt.IstGebührenArtikel(artikel.ArtIdfrom.GetValueOrDefault()))
            {
                zlist = DBService.BDE.v_zolldeklarationZuweisung.Where(o => o.geb == total && (o.zolldeklaration_kontomwstEin == true || o.zolldeklaration_kontozollEin == true)).ToList();
                type = 3;
            }
            else if (TableArt.IstZusatzabgabenArtikel(artikel.ArtIdfrom.GetValueOrDefault()))
            {
                zlist = DBService.BDE.v_zolldeklarationZuweisung.Where(o => o.abg == total && (o.zolldeklaration_kontomwstEin == true || o.zolldeklaration_kontozollEin == true)).ToList();
                type = 2;
            }

            // The list is null when no category matched and empty when no declaration has the
            // amount; both cases only show the info message.
            if (zlist == null || !zlist.Any())
            {
                BDEMessage.ShowInfo("Es wurde keine Zolldeklaration mit dem entsprechend Betrag gefunden!");
            }
            else if (zlist.Count == 1)
            {
                // For a single match the user must confirm; answering no returns without changing
                // anything.
                if (!BDEMessage.ShowQuestion(string.Format("Soll die Zolldeklaration {0} des Projektes {1}, {2} dem neuen Artikel zugewiesen werden?", zlist.First().zolldeklaration_posName, zlist.First().proj_nr, zlist.First().projstrukt_name)))
                {
                    return;
                }
                // The view row carries only the id, so the declaration table row is loaded to
                // change its project-structure link.
                BDEModel.zolldeklaration zolldek = DBService.BDE.zolldeklaration.Where(o => o.zolldeklaration_id == zlist.First().zolldeklaration_id).FirstOrDefault();
                if (zolldek != null)
                {
                    // The declaration is saved first; only when it was found are the type code and
                    // position name written to the article and the view model saved.
                    zolldek.projstrukt_id = artikel.ProjStruktId;
                    DBService.BDE.UpdateObject(zolldek);
                    DBService.BDE.SaveChanges();

                    artikel.PrireroType = type;
                    artikel.PrireroPosName = zolldek.zolldeklaration_posName;
                    Save();
                }
            }
            else
            {
                // With several matches the submenu is cleared and rebuilt, so entries from an
                // earlier opening don't remain. Each item holds the view row in Data and the
                // category code in Id for SetZollzuweisung.
                menu.SubItems.Clear();
                foreach (var pos in zlist)
                {
                    menu.SubItems.Add(new ContextMenuItem { Text = string.Format("{0}, Projektes {1}, {2}", pos.zolldeklaration_posName, pos.proj_nr, pos.projstrukt_name), Action = Constants.ContextMenuActions.Off_AssignZolldeklarationAction, Id = type, Data = pos });
                }
            }
        }

        private void SetZollzuweisung(ContextMenuItem menu, ProjektArtikelListItem artikel)
        {
            // Expects a submenu item built by SetZollzuweisungsmenu, with the declaration view row
            // in Data.
            BDEModel.v_zolldeklarationZuweisung vzoll = menu.Data as BDEModel.v_zolldeklarationZuweisung;
            BDEModel.zolldeklaration zolldek = DBService.BDE.zolldeklaration.Where(o => o.zolldeklaration_id == vzoll.zolldeklaration_id).FirstOrDefault();
            if (zolldek != null)
            {
                zolldek.projstrukt_id = artikel.ProjStruktId;
                DBService.BDE.UpdateObject(zolldek);
                DBService.BDE.SaveChanges();

                // Id carries the type code chosen when the submenu was built; an unset Id gives 0.
                artikel.PrireroType = menu.Id.GetValueOrDefault();
                artikel.PrireroPosName = zolldek.zolldeklaration_posName;
                Save();
            }
        }

        #endregion Context Menu Methods

        #region Print

        private void CreateRegieReport(int dokvorlageId, int? dokId, out ReportWindow window, out string filename, bool save)
        {
            // A missing template leaves the default margins and skips the watermark.
            BDEModel.dokvorlage template = DBService.BDE.dokvorlage.Where(o => o.dokvorlage_id == dokvorlageId).FirstOrDefault();

            // The data sources are filled before the report object is created and placed in the
            // window.
            RegieDataSource.ProjId = _projekt_id;
            RegieDataSource.ProjstruktId = ProjstruktId;
            RegieDataSource.Dokvorlage = template;
            RegieDataSource.DokId = dokId;
            RegieDataSource.LoadReport();

            Utils.OfferteReportSource = new OfferteArtikelDataSource
            {
                ProjId = _projekt_id,
                ProjStruktId = ProjstruktId,
                Dokvorlage = template,
                ShowAusmass = ShowAusmass
            };
            Utils.OfferteReportSource.LoadReport(_währung, true);

            window = new ReportWindow();
            Print.RepViewer = window.RepViewer;
            Print.IsAllVisible = false;
            Print.IsEzVisible = false;

            RegieReport report = new RegieReport();

            // Left and right margins always add up to 25 mm. The default left of 16 gives a right
            // of 9, and a template left of 20 gives a right of 5.
            int left = 16;
            int right = 25 - left;
            if (RegieDataSource.Dokvorlage != null && RegieDataSource.Dokvorlage.dokvorlage_leftMargin.HasValue)
            {
                left = RegieDataSource.Dokvorlage.dokvorlage_leftMargin.Value;
                right = 25 - left;
            }

            report.PageSettings.Margins.Left = Unit.Mm(left);
            report.PageSettings.Margins.Right = Unit.Mm(right);

            window.SetReportDocument(report);

            if (template != null)
                SetWatermark(report, template.dokvorlage_watermarkPic, template.dokvorlage_watermarkOpacity ?? 0.5);

            // The PDF path is the temp directory plus dok_name and ".pdf". It is stored on the
            // document row as dok_sharepointVorlage while holding TableLock.dok_lock, which
            // serializes this with other code taking the same lock.
            filename = Path.GetTempPath();
            lock (TableLock.dok_lock)
            {
                filename = Path.Combine(filename, (RegieDataSource.Dok.dok_name + ".pdf"));
                RegieDataSource.Dok.dok_sharepointVorlage = filename;
                DBService.BDE.UpdateObject(RegieDataSource.Dok);
                DBService.BDE.SaveChanges();
            }

            // With save the PDF is written to the recorded path; otherwise the report goes to the
            // printer and no file is written here.
            if (save)
                Utils.SaveReport(report, filename);
            else
                Utils.PrintReport(report);

            // The document is then stored either in SharePoint or in the database, depending on
            // TableTxt.IsSharePoint.
            if (RegieDataSource.Dok != null)
            {
                if (TableTxt.IsSharePoint())
                    Sharepoint.InsertProjDoks(new List<dok>() { RegieDataSource.Dok }, false, false);
                else
                    DbDokument.InsertProjDokIntoDB(new List<dok>() { RegieDataSource.Dok }, false);
            }
        }

        /// <summary>
        /// Works only when a panelbar entry exists for projStruktId. The report is built with save
        /// set, so the PDF exists at filename before it is copied.
        /// </summary>
        public void SendRegieReport(int projId, int projStruktId, int templateId)
        {
            try
            {
                BusyIndicator.SetBusy();

                BDEModel.v_projekteInPanelbar panelbar = TableProj.AllePanelbarProjekte.Where(o => o.projstrukt_id == projStruktId).FirstOrDefault();
                if (panelbar != null)
                {
                    ReportWindow window;
                    string filename = "";
                    CreateRegieReport(templateId, null, out window, out filename, true);

                    // The attachment name comes from the structure name after
                    // RemoveIlegaleCharackter. An existing file is deleted first because File.Copy
                    // without overwrite throws when the target exists.
                    string pdfFilename = Path.Combine(Path.GetTempPath(), panelbar.projstrukt_name.RemoveIlegaleCharackter() + ".pdf");
                    if (File.Exists(pdfFilename))
                        File.Delete(pdfFilename);

                    File.Copy(filename, pdfFilename);

                    // The mail goes to the panelbar email address, with the structure name and
                    // OfferteHeaderDataSource.EmailText.
                    OutlookMail.SendEMail(panelbar.email, panelbar.projstrukt_name, OfferteHeaderDataSource.EmailText, pdfFilename, "", "", true);
                }
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Der Report konnte nicht erstellt werden", ex);
            }
        }

        /// <summary>
        /// Prints without saving; the window and file name returned by the build are not used
        /// further.
        /// </summary>
        public void PrintRegieReport(int templateId)
        {
            try
            {
                BusyIndicator.SetBusy();

                ReportWindow window;
                string filename = "";
                CreateRegieReport(templateId, null, out window, out filename, false);
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Der Report konnte nicht erstellt werden", ex);
            }
        }

        /// <summary>
        /// The report is built with saving on, and its path is kept in Utils.ReportFileName. The
        /// send settings are stored and the window shown only when a panelbar entry exists for the
        /// current ProjstruktId; otherwise nothing is displayed.
        /// </summary>
        public void PreviewOfferteReport(int dokvorlageId, bool mahnung, int? dokId, bool changeRechnungsDate)
        {
            try
            {
                BusyIndicator.SetBusy();

                ReportWindow window;
                string filename = "";
                CreateOfferteReport(dokvorlageId, mahnung, dokId, out window, out filename, true, changeRechnungsDate);

                Utils.ReportFileName = filename;

                BDEModel.v_projekteInPanelbar panelbar = TableProj.AllePanelbarProjekte.Where(o => o.projstrukt_id == ProjstruktId).FirstOrDefault();
                if (panelbar != null)
                {
                    Utils.SendProjId = panelbar.proj_id;
                    // SendEz is true only when teilprojekt_type equals "auftragstatus".
                    Utils.SendEz = panelbar.teilprojekt_type == "auftragstatus";
                    Utils.SendDateiName = panelbar.projstrukt_name;

                    if (window != null) window.Show();
                }
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Der Report konnte nicht erstellt werden", ex);
            }
        }

        /// <summary>
        /// Same flow as SendRegieReport, but for the Offerte report, built without reminder and
        /// document id and with saving on.
        /// </summary>
        public void SendOfferteReport(int projId, int projStruktId, int templateId)
        {
            try
            {
                BusyIndicator.SetBusy();

                BDEModel.v_projekteInPanelbar panelbar = TableProj.AllePanelbarProjekte.Where(o => o.projstrukt_id == projStruktId).FirstOrDefault();
                if (panelbar != null)
                {
                    ReportWindow window;
                    string filename = "";
                    CreateOfferteReport(templateId, false, null, out window, out filename, true, true);

                    string pdfFilename = Path.Combine(Path.GetTempPath(), panelbar.projstrukt_name.RemoveIlegaleCharackter() + ".pdf");
                    if (File.Exists(pdfFilename))
                        File.Delete(pdfFilename);

                    File.Copy(filename, pdfFilename);

                    OutlookMail.SendEMail(panelbar.email, panelbar.projstrukt_name, OfferteHeaderDataSource.EmailText, pdfFilename, "", "", true);
                }
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Der Report konnte nicht erstellt werden", ex);
            }
        }

        /// <summary>
        /// Prints the Offerte report without reminder or document id; nothing is saved to a file
        /// here.
        /// </summary>
        public void PrintOfferteReport(int templateId)
        {
            try
            {
                BusyIndicator.SetBusy();

                ReportWindow window;
                string filename = "";
                CreateOfferteReport(templateId, false, null, out window, out filename, false, true);
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Der Report konnte nicht erstellt werden", ex);
            }
        }
        #endregion Print
    }
}
