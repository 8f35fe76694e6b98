/*
 * Builds the one data row of a Regie report from static settings and saves the matching document
 * record. Callers set Dokvorlage, ProjId and ProjstruktId before calling LoadReport. LoadReport
 * clears the cached footer image and runs LoadItems. LoadItems looks up an existing dok for the
 * project structure and document type, fills the header and footer text from address and project
 * data, and renders both to PNG files through a PrintWindow. It then adds a RegieItem with those
 * paths and scaled heights to RegieReportDs and inserts or updates the dok under
 * TableLock.dok_lock.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using MELVELIX.View;
using MELVELIX.ViewModel;

namespace MELVELIX.Reporting
{
    public static class RegieDataSource
    {
        public static List<RegieItem> RegieReportDs
        {
            get;
            set;
        }

        public static int? DokId
        {
            get;
            set;
        }

        /// <summary>
        /// Set by LoadItems to the dok found for ProjstruktId and the template's document type, or
        /// to a newly created one; only code in this assembly can assign it.
        /// </summary>
        public static dok Dok
        {
            get;
            internal set;
        }

        public static dokvorlage Dokvorlage
        {
            get;
            set;
        }

        public static int ProjId
        {
            get;
            set;
        }

        public static string TemplateName
        {
            get;
            set;
        }

        public static int DokvorlageId
        {
            get;
            set;
        }

        public static int ProjstruktId
        {
            get;
            set;
        }

        public static List<projstrukt> Nachtrag
        {
            get;
            set;
        }

        private static Image _footerImage;
        /// <summary>
        /// The list is created once here and only cleared afterwards, so anything bound to
        /// RegieReportDs keeps the same instance across loads.
        /// </summary>
        static RegieDataSource()
        {
            RegieReportDs = new List<RegieItem>();

        }
        public static void LoadReport()
        {
            // Clearing the cache makes FooterImage reload from the current Dokvorlage; otherwise
            // an image from an earlier template would be reused.
            _footerImage = null;
            LoadItems();
        }

        public static Image FooterImage
        {
            get
            {
                // The image loads lazily and only once: it needs a template with a non-empty
                // footer image and no cached value, otherwise the cached value (null after
                // LoadReport) is returned.
                if (Dokvorlage != null && !string.IsNullOrEmpty(Dokvorlage.dokvorlage_footerImage) && _footerImage == null)
                {
                    _footerImage = Utils.GetImage(Dokvorlage.dokvorlage_footerImage);
                }
                return _footerImage;
            }
        }

        private static void LoadItems()
        {
            string txtDokType;
            bool LoadAdresse = false;
            // The list is emptied before the template check, so if there is no template or the
            // user declines the question, the report gets no rows.
            RegieReportDs.Clear();

            string font;
            string headerText;
            string headerzeile;
            string footerText;
            string footerzeile;

            if (Dokvorlage != null)
            {
                // The document type's text is later passed to InitDok as the base for dok_name.
                txtDokType=TableTxt.GetTxt(Dokvorlage.txt_doktype_id).txt_name;

                font = TableTxt.GetTxt(Dokvorlage.txt_font_id).txt_name;

                lock (TableLock.dok_lock)
                {
                    // Only the first match is used, so with several docs for the same structure
                    // and type, only that one is reused and updated.
                    Dok = DBService.BDE.dok.Where(o => o.projstrukt_id == ProjstruktId && o.txt_doktype_id == Dokvorlage.txt_doktype_id).FirstOrDefault();
                }

                string header;
                string footer;

                if (Dok != null && Dokvorlage.dokvorlage_id != Dok.dokvorlage_id)
                {
                    // Declining returns without rendering or saving, but Dok stays set to the
                    // record just found; accepting makes the header and footer come from the
                    // template again.
                    if (!BDEMessage.ShowQuestion("Das Dokument-Template hat gewechselt, sollen die Angaben überschrieben werden?")) return;
                    LoadAdresse = true;
                }

                // A new document or a changed template starts from the template's header and
                // footer; otherwise the lines stored on the existing dok are reused.
                if (Dok == null || LoadAdresse)
                {
                    header = Dokvorlage.dokvorlage_header;
                    footer = Dokvorlage.dokvorlage_footer;
                }
                else
                {
                    header = Dok.dok_headerzeile;
                    footer = Dok.dok_footerzeile;
                }

                string kunde1Anrede;
                string kunde1Vorname;
                string kunde1Nachname;
                string kunde1Strasse;
                string kunde1Hausnummer;
                string kunde2Anrede;
                string kunde2Vorname;
                string kunde2Nachname;
                string versandStrasse;
                string versandHausnummer;
                string invoiceAnrede;
                string invoiceVorname;
                string invoiceNachname;
                string invoiceStrasse;
                string invoiceHausnummer;
                string bauleitungAnrede;
                string bauleitungVorname;
                string bauleitungNachname;
                string bauleitungStrasse;
                string bauleitungHausnummer;

                string proj_name = string.Empty;
                string projstrukt_name = string.Empty;
                string spl = string.Empty;
                string sua = string.Empty;
                string sel = string.Empty;
                string ort;
                string country;

                // ort and country are overwritten by each of the four calls, so only the values
                // from the last call (bauleitung) reach ReplaceReportAdr.
                Utils.GetAdresse(ProjId, Constants.AdressType.kunde, out kunde1Anrede, out kunde1Vorname, out kunde1Nachname, out kunde1Strasse, out kunde1Hausnummer, out ort, out country);
                Utils.GetAdresse(ProjId, Constants.AdressType.versand, out kunde2Anrede, out kunde2Vorname, out kunde2Nachname, out versandStrasse, out versandHausnummer, out ort, out country);
                Utils.GetAdresse(ProjId, Constants.AdressType.rechnung, out invoiceAnrede, out invoiceVorname, out invoiceNachname, out invoiceStrasse, out invoiceHausnummer, out ort, out country);
                Utils.GetAdresse(ProjId, Constants.AdressType.bauleitung, out bauleitungAnrede, out bauleitungVorname, out bauleitungNachname, out bauleitungStrasse, out bauleitungHausnummer, out ort, out country);

                // Without a v_projektName row, the project name, structure name, leader, phone and
                // email stay empty strings.
                v_projektName s = DBService.BDE.v_projektName.Where(o => o.projstrukt_id == ProjstruktId).FirstOrDefault();
                if (s != null)
                {
                    proj_name = Utils.GetTextWithSpace(s.proj_nr) + s.proj_name;
                    projstrukt_name = s.projstrukt_name;
                    spl = s.projektleiter;
                    sua = s.adr_telefonI;
                    sel = s.adr_emailG;
                }

                // The returned text is what gets rendered, while the out value headerzeile is what
                // InitDok stores on the dok.
                headerText = Utils.ReplaceReportAdr(header, kunde1Anrede, kunde1Vorname, kunde1Nachname, kunde1Strasse,
               kunde1Hausnummer, kunde2Anrede, kunde2Vorname, kunde2Nachname, versandStrasse, versandHausnummer,
               invoiceAnrede, invoiceVorname, invoiceNachname, invoiceStrasse, invoiceHausnummer, bauleitungAnrede,
               bauleitungVorname, bauleitungNachname, bauleitungStrasse, bauleitungHausnummer,
               proj_name, projstrukt_name, ProjstruktId, spl, sua, sel, ort, country, DateTime.Today, out headerzeile);

                footerText = Utils.ReplaceReportAdr(footer, kunde1Anrede, kunde1Vorname, kunde1Nachname, kunde1Strasse,
               kunde1Hausnummer, kunde2Anrede, kunde2Vorname, kunde2Nachname, versandStrasse, versandHausnummer,
               invoiceAnrede, invoiceVorname, invoiceNachname, invoiceStrasse, invoiceHausnummer, bauleitungAnrede,
               bauleitungVorname, bauleitungNachname, bauleitungStrasse, bauleitungHausnummer,
               proj_name, projstrukt_name, ProjstruktId, spl, sua, sel, ort, country, DateTime.Today, out footerzeile);
            }
            else
            {
                BDEMessage.ShowInfo("Bitte zuerst die Dokumentenvorlage für den Regiereport einrichten.");
                return;
            }

            // One window renders both images: it is created with the header text and the values
            // 100.00 and 730.00, then SetText switches it to the footer text with 40.00 and 730.00
            // before the second capture.
            PrintWindow w = new PrintWindow(headerText, 100.00, 730.00);

            // The file name contains ProjstruktId, so each project structure has its own files in
            // the temp path and a later load for the same id overwrites them.
            string headerFileName = Utils.GetTmpPath()+ "Header" + ProjstruktId + ".png";
            w.Show();
            double headerWidth;
            double headerHeight;
            w.CreateImage(headerFileName, out headerWidth, out headerHeight);

            w.SetText(footerText, 40.00, 730.00);


            string footerFileName = Utils.GetTmpPath() + "Footer" + ProjstruktId + ".png";
            w.Show();
            double footerWidth;
            double footerHeight;
            w.CreateImage(footerFileName, out footerWidth, out footerHeight);

            // The height is scaled so the image keeps its aspect ratio at a width of 524pt; for
            // example, width 730 and height 100 give 100 / (730 / 524) ≈ 71.78pt. InvariantCulture
            // keeps a dot as the decimal separator whatever the UI culture is.
            string hHeight = ((headerHeight / (headerWidth / (double)524)).ToString(System.Globalization.CultureInfo.InvariantCulture) + "pt");
            string fHeight = ((footerHeight / (footerWidth / (double)524)).ToString(System.Globalization.CultureInfo.InvariantCulture) + "pt");


            // Reading FooterImage here triggers the lazy load, so the row carries the current
            // template's image.
            RegieReportDs.Add(new RegieItem()
            {
                FontName = font,
                HeaderHTMLImage = headerFileName,
                HeaderHTMLImageHeight = hHeight,
                HeaderHTMLImageWidth = "524pt",
                FooterHTMLImage = footerFileName,
                FooterHTMLImageHeight = fHeight,
                FooterHTMLImageWidth = "524pt",
                FooterImage = FooterImage
            });

            // The window is closed only after both captures and the row are done, since both
            // images come from this one instance.
            w.Close();

            // A new dok gets the project, the structure, today's date and the active status. Only
            // on this path is ChangeProjektDokument raised, after the save.
            if (Dok == null)
            {
                Dok = new dok()
                {
                    proj_id = ProjId,
                    projstrukt_id = ProjstruktId,
                    dok_erstelldatum = DateTime.Today,
                    txt_status_id = TableTxt.GetDokStatusAktivId()
                };

                InitDok(headerzeile, footerzeile, txtDokType);

                lock (TableLock.dok_lock)
                {
                    DBService.BDE.AddTodok(Dok);
                    DBService.BDE.SaveChanges();
                }
                UpdateEvents.ChangeProjektDokument(Dok, Dok.dok_id);
            }
            else
            {
                InitDok(headerzeile, footerzeile, txtDokType);

                lock (TableLock.dok_lock)
                {
                    DBService.BDE.UpdateObject(Dok);
                    DBService.BDE.SaveChanges();
                }
            }
        }

        /// <summary>
        /// This requires that Dok and Dokvorlage are both set. Copying the template id and document
        /// type lets the next load find this record with the query above and compare its template
        /// id.
        /// </summary>
        private static void InitDok(string headerzeile, string footerzeile, string dokName)
        {
            Dok.dokvorlage_id = Dokvorlage.dokvorlage_id;
            Dok.txt_doktype_id = Dokvorlage.txt_doktype_id;
            Dok.dok_headerzeile = headerzeile;
            Dok.dok_footerzeile = footerzeile;
            Dok.dok_name = Utils.GetDokName(dokName);
        }

    }

    /// <summary>
    /// A single report row: the header and footer are PNG file paths with width and height given as
    /// strings in points, plus the footer image and the font name.
    /// </summary>
    public class RegieItem
    {
        public string HeaderHTMLImage
        {
            get;
            set;
        }
        public string HeaderHTMLImageHeight
        {
            get;
            set;
        }

        public string HeaderHTMLImageWidth
        {
            get;
            set;
        }

        public string FooterHTMLImage
        {
            get;
            set;
        }
        public string FooterHTMLImageHeight
        {
            get;
            set;
        }

        public string FooterHTMLImageWidth
        {
            get;
            set;
        }

        public Image FooterImage
        {
            get;
            set;
        }

        public string FontName
        {
            get;
            set;
        }
    }

}
