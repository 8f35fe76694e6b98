/*
 * Builds the data for a down-payment invoice report from static inputs that the caller sets first:
 * ProjId, ProjstruktId, Dokvorlage, DokId, AkontoBetrag and TeilprojektName. LoadReport then reads
 * project, address and discount data and fills the placeholders in the header and footer texts. It
 * either creates a new dok record or updates the existing one. It renders the texts to PNG files
 * and fills AkontoReportDs, AkontoSubReportDs and the shipping and site-management address lists.
 * Results stay in static members until the next LoadReport, so later readers such as the QR
 * fields, Dok and KundenAdresse see the most recent run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using BDEModel;
using MELVELIX.Service;
using MELVELIX.Utilities;
using static MELVELIX.Utilities.Constants;
using MELVELIX.View;

namespace MELVELIX.Reporting
{
    public static class AkontoDataSource
    {
        /// <summary>
        /// The two report lists are created once here and only cleared in LoadItems, so any binding
        /// that holds these instances sees each new run.
        /// </summary>
        static AkontoDataSource()
        {
            AkontoReportDs = new List<OfferteHeaderItem>();
            AkontoSubReportDs = new List<OfferteHeaderItem>();
        }
        /// <summary>
        /// Holds the document loaded for DokId, or the one newly created by LoadItems. It is the
        /// record the report and the sub-report history are built around.
        /// </summary>
        public static dok Dok { get; internal set; }
        public static dokvorlage Dokvorlage { get; set; }
        public static int ProjId { get; set; }
        public static string TemplateName { get; set; }
        public static int DokvorlageId { get; set; }
        public static int ProjstruktId { get; set; }
        public static string TeilprojektName { get; set; }
        public static int? DokId { get; set; }
        /// <summary>
        /// Amount of the down payment. It becomes the invoice amount of a newly created dok and the
        /// basis of the payment-term and discount strings in the footer.
        /// </summary>
        public static double AkontoBetrag { get; set; }
        public static int? AdrId { get; set; }
        public static int MandantId { get; set; }
        public static string KundenAdresse { get; set; }
        public static string QrName { get; set; }
        public static string QrStrasse { get; set; }
        public static string QrPlz { get; set; }
        public static string QrOrt { get; set; }
        public static DateTime? QrZahlbarBis { get; set; }

        /// <summary>
        /// Drops both cached images so the next read of HeaderImage or FooterImage loads them again
        /// from the current Dokvorlage. Returns false when LoadItems stops early for a missing
        /// template or billing address.
        /// </summary>
        public static bool LoadReport()
        {
            _image = null;
            _footerImage = null;
            return LoadItems();
        }

        /// <summary>
        /// Loads the header image lazily, once per LoadReport. It stays null when there is no
        /// template or the template has no image string.
        /// </summary>
        public static System.Drawing.Image HeaderImage
        {
            get
            {
                if (Dokvorlage != null && !string.IsNullOrEmpty(Dokvorlage.dokvorlage_image) && _image == null)
                {
                    _image = Utils.GetImage(Dokvorlage.dokvorlage_image);
                }
                return _image;
            }
        }

        public static System.Drawing.Image FooterImage
        {
            get
            {
                if (Dokvorlage != null && !string.IsNullOrEmpty(Dokvorlage.dokvorlage_footerImage) && _footerImage == null)
                {
                    _footerImage = Utils.GetImage(Dokvorlage.dokvorlage_footerImage);
                }
                return _footerImage;
            }
        }
        private static System.Drawing.Image _image;
        private static System.Drawing.Image _footerImage;
        /// <summary>
        /// Main report rows. LoadItems fills it with exactly two rows: the net subtotal and the VAT
        /// line.
        /// </summary>
        public static List<OfferteHeaderItem> AkontoReportDs { get; set; }
        /// <summary>
        /// History rows for earlier down-payment documents of the same project structure, one row
        /// per document.
        /// </summary>
        public static List<OfferteHeaderItem> AkontoSubReportDs { get; set; }

        private static bool LoadItems()
        {
            string doktype;
            // Defaults used when no project discount row exists: 8 % VAT, no payment term and no
            // cash discount. A discount row with a null VAT rate keeps the 8.0.
            double? mwstSatz = 8.0;
            int? tageZahlung = null;
            double? skonto = 0.00;
            int? skontotage = null;
            bool settext = false;
            string mwstCode = null;
            string fontName;
            string header, footer, headerzeile, headerDok, footerDok;
            string headerVersand = "", footerbBL = "";
            bool positionTitelBold, positionBold;
            double positionTitelSize, positionSize;
            string versandadr1, versandadr2, versandadr3, versandadr4, versandadr5;
            string rechnungsAdr1, rechnungsAdr2, rechnungsAdr3, rechnungsAdr4, rechnungsAdr5, rechnungsAdr6, rechnungsAdr7, rechnungsAdr8, rechnungsAdr9, rechnungsAdr10, rechnungsAdr11;
            string rechnungadr1, rechnungadr2, rechnungadr3, rechnungadr4, rechnungadr5;
            string bauleitungAdr1, bauleitungAdr2, bauleitungAdr3, bauleitungAdr4, bauleitungAdr5;
            Dok = null;
            // The shipping and site-management sections are shown only if the project has an
            // address of that type. Each also needs a matching template further down.
            bool showVersand = DBService.BDE.v_projadr.Where(o => o.proj_id == ProjId && o.adrtyp_sys == "versand").FirstOrDefault() != null;
            bool showBauleitung = DBService.BDE.v_projadr.Where(o => o.proj_id == ProjId && o.adrtyp_sys == "bauleitung").FirstOrDefault() != null;
            // Payment terms and VAT come from the first discount row of the project structure. Its
            // payment days, discount and discount days overwrite the defaults even when they are
            // null.
            v_projrabatt projrabatt = DBService.BDE.v_projrabatt.Where(o => o.projstrukt_id == ProjstruktId).FirstOrDefault();
            if (projrabatt != null)
            {
                if (projrabatt.mwst_satz != null)
                    mwstSatz = projrabatt.mwst_satz;
                tageZahlung = projrabatt.proj_fristrg;
                skonto = projrabatt.proj_skonto;
                skontotage = projrabatt.proj_fristskonto;
                mwstCode = projrabatt.mwst_code;
            }

            // Everything below relies on a template. Without one, the user is told to set it up
            // and no dok is read or written.
            if (Dokvorlage != null)
            {
                doktype = TableTxt.GetTxt(Dokvorlage.txt_doktype_id).txt_name;
                fontName = TableTxt.GetTxt(Dokvorlage.txt_font_id).txt_name;
                positionTitelBold = Dokvorlage.dokvorlage_positiontitel_bold ?? false;
                positionBold = Dokvorlage.dokvorlage_position_bold ?? false;
                // Position font sizes default to 10 when the template leaves them unset. They are
                // later formatted as strings with a "pt" suffix.
                positionTitelSize = Dokvorlage.dokvorlage_positiontitel_size ?? 10;
                positionSize = Dokvorlage.dokvorlage_position_size ?? 10;

                if (DokId != null)
                {
                    // Reads and writes of dok in this class all happen under TableLock.dok_lock.
                    lock (TableLock.dok_lock)
                    {
                        Dok = DBService.BDE.dok.Where(o => o.dok_id == DokId).FirstOrDefault();
                    }
                }
                // Date passed to the placeholder replacement: the stored invoice date of the
                // existing document, otherwise today.
                DateTime date = Dok?.dok_rechnungsDatum ?? DateTime.Today;
                // The user is asked only when an existing document was made with a different
                // template. Saying yes makes the template's header and footer replace the texts
                // stored on the document.
                if (Dok != null && Dokvorlage.dokvorlage_id != Dok.dokvorlage_id && BDEMessage.ShowQuestion("Das Dokument-Template hat gewechselt, sollen die Angaben überschrieben werden?"))
                    settext = true;
                if (Dok == null || settext)
                {
                    header = Dokvorlage.dokvorlage_header;
                    footer = Dokvorlage.dokvorlage_footer;
                }
                else
                {
                    header = Dok.dok_headerzeile;
                    footer = Dok.dok_footerzeile;
                }

                AdrId = Utils.GetRechnungsadresse(ProjId, out rechnungsAdr1, out rechnungsAdr2, out rechnungsAdr3, out rechnungsAdr4, out rechnungsAdr5, out rechnungsAdr6, out rechnungsAdr7, out rechnungsAdr8, out rechnungsAdr9, out rechnungsAdr10, out rechnungsAdr11);
                Utils.GetAdresse(ProjId, AdressType.versand, out versandadr1, out versandadr2, out versandadr3, out versandadr4, out versandadr5, out string _, out string _);
                Utils.GetAdresse(ProjId, AdressType.rechnung, out rechnungadr1, out rechnungadr2, out rechnungadr3, out rechnungadr4, out rechnungadr5, out string _, out string _);
                Utils.GetAdresse(ProjId, AdressType.bauleitung, out bauleitungAdr1, out bauleitungAdr2, out bauleitungAdr3, out bauleitungAdr4, out bauleitungAdr5, out string _, out string _);
                QrName = rechnungsAdr8;
                QrStrasse = rechnungsAdr9;
                QrPlz = rechnungsAdr10;
                QrOrt = rechnungsAdr11;
                // TeilprojektName is still the caller's value here, because it is reset to empty
                // only further down. The error message therefore shows the caller's subproject
                // name.
                if (AdrId == null)
                {
                    var projNr = TableProj.AllePanelbarProjekte.Where(o => o.proj_id == ProjId).FirstOrDefault()?.proj_nr;
                    BDEMessage.ShowError($"Für das Projekt {projNr} {TeilprojektName} ist keine Rechnungsadresse definiert!");
                    return false;
                }

                // The customer address is joined from the first four billing lines. Empty lines
                // are skipped without leaving blank lines.
                KundenAdresse = GetAdresse(rechnungsAdr1, rechnungsAdr2, rechnungsAdr3, rechnungsAdr4);
                v_projektName projname = DBService.BDE.v_projektName.Where(o => o.projstrukt_id == ProjstruktId).FirstOrDefault();
                string projektnummer = "";
                TeilprojektName = "";
                string bauleiter = "";
                string bauleiterPhone = "";
                string bauleitermail = "";
                // Without a project name row, the project number, subproject, manager and contact
                // fields stay empty and MandantId keeps its previous value.
                if (projname != null)
                {
                    projektnummer = Utils.GetTextWithSpace(projname.proj_nr) + projname.proj_name;
                    TeilprojektName = projname.projstrukt_name;
                    MandantId = projname.mandant_id ?? 0;
                    bauleiter = projname.projektleiter;
                    bauleiterPhone = projname.adr_telefonI;
                    bauleitermail = projname.adr_emailG;
                }
                // The returned text is rendered as the header image. The out value headerDok is
                // what InitDok stores on the document, and footerDok is used the same way.
                headerzeile = Utils.ReplaceReportAdr(header, rechnungsAdr1, rechnungsAdr2, rechnungsAdr3, rechnungsAdr4, rechnungsAdr5, versandadr1, versandadr2, versandadr3, versandadr4, versandadr5, rechnungadr1, rechnungadr2, rechnungadr3, rechnungadr4, rechnungadr5, bauleitungAdr1, bauleitungAdr2, bauleitungAdr3, bauleitungAdr4, bauleitungAdr5, projektnummer, TeilprojektName, ProjstruktId, bauleiter, bauleiterPhone, bauleitermail, rechnungsAdr6, rechnungsAdr7, date, out headerDok);
                footer = Utils.ReplaceReportAdr(footer, rechnungsAdr1, rechnungsAdr2, rechnungsAdr3, rechnungsAdr4, rechnungsAdr5, versandadr1, versandadr2, versandadr3, versandadr4, versandadr5, rechnungadr1, rechnungadr2, rechnungadr3, rechnungadr4, rechnungadr5, bauleitungAdr1, bauleitungAdr2, bauleitungAdr3, bauleitungAdr4, bauleitungAdr5, projektnummer, TeilprojektName, ProjstruktId, bauleiter, bauleiterPhone, bauleitermail, rechnungsAdr6, rechnungsAdr7, date, out footerDok);
                // A shipping section needs a template whose document type is the versand template
                // text. Without one, the section is switched off, even though the address exists.
                if (showVersand)
                {
                    var doktypeVersand = DBService.BDE.dokvorlage.Where(o => o.txt_doktype_id == TableTxt.GetTxt("doktypeProj", "versand", "template").txt_id).FirstOrDefault();
                    if (doktypeVersand != null)
                    {
                        headerVersand = Utils.ReplaceReportAdr(doktypeVersand.dokvorlage_header, rechnungsAdr1, rechnungsAdr2, rechnungsAdr3, rechnungsAdr4, rechnungsAdr5, versandadr1, versandadr2, versandadr3, versandadr4, versandadr5, rechnungadr1, rechnungadr2, rechnungadr3, rechnungadr4, rechnungadr5, bauleitungAdr1, bauleitungAdr2, bauleitungAdr3, bauleitungAdr4, bauleitungAdr5, projektnummer, TeilprojektName, ProjstruktId, bauleiter, bauleiterPhone, bauleitermail, rechnungsAdr6, rechnungsAdr7, date, out _);
                    }
                    else
                    {
                        showVersand = false;
                    }
                }
                // Same rule for the site-management section. Its text comes from that template's
                // header field.
                if (showBauleitung)
                {
                    var doktypeBauleitung = DBService.BDE.dokvorlage.Where(o => o.txt_doktype_id == TableTxt.GetTxt("doktypeProj", "bauleitung", "template").txt_id).FirstOrDefault();
                    if (doktypeBauleitung != null)
                    {
                        footerbBL = Utils.ReplaceReportAdr(doktypeBauleitung.dokvorlage_header, rechnungsAdr1, rechnungsAdr2, rechnungsAdr3, rechnungsAdr4, rechnungsAdr5, versandadr1, versandadr2, versandadr3, versandadr4, versandadr5, rechnungadr1, rechnungadr2, rechnungadr3, rechnungadr4, rechnungadr5, bauleitungAdr1, bauleitungAdr2, bauleitungAdr3, bauleitungAdr4, bauleitungAdr5, projektnummer, TeilprojektName, ProjstruktId, bauleiter, bauleiterPhone, bauleitermail, rechnungsAdr6, rechnungsAdr7, date, out _);
                    }
                    else
                    {
                        showBauleitung = false;
                    }
                }
            }
            else
            {
                BDEMessage.ShowInfo("Bitte zuerst die Dokumentenvorlage für Offerten und Aufträge einrichten.");
                return false;
            }
            // Dokvorlage is known to be non-null here, because the branch without it has already
            // returned false.
            string reportHeaderImageUrl = Dokvorlage.dokvorlage_reportheaderimage;
            string ab = "";
            string ah = "";
            string @as = "";
            string bf = "";
            string by = "";
            string cb = "";
            string ch = "";
            string ci = "";
            // The QR due date is reset on every run and set again only when a payment term exists.
            DateTime? bvz = null;
            QrZahlbarBis = bvz;

            // With a payment term of, for example, 30 days, ab becomes "30" and ah and
            // QrZahlbarBis become today plus 30 days. With a null or zero term, all payment fields
            // stay empty.
            if (tageZahlung != null && tageZahlung != 0)
            {
                ab = $"{tageZahlung}";
                ah = $"{DateTime.Today.AddDays((double)tageZahlung):dd.MM.yyyy}";
                @as = $"{AkontoBetrag:N2}";
                QrZahlbarBis = DateTime.Today.AddDays((double)tageZahlung);
                // The discount lines are filled only when both the rate and its days are nonzero.
                // The rate is used as a fraction: with 0.02 and AkontoBetrag 1000, cb is "2", ch
                // is Round05(-20) and ci is 1000 plus that value.
                if (skonto != null && skonto != 0 && skontotage != null && skontotage != 0)
                {
                    bf = $"{skontotage}";
                    by = $"{DateTime.Today.AddDays((double)skontotage):dd.MM.yyyy}";
                    cb = $"{skonto * 100}";
                    ch = $"{Utils.Round05(AkontoBetrag * -skonto):N2}";
                    ci = $"{AkontoBetrag + Utils.Round05(AkontoBetrag * -skonto):N2}";
                }
            }
            // Fills the payment-term placeholders of the already address-filled footer. The
            // formatted amount @as is passed in two positions.
            footer = Utils.ReplaceReportBez(footer, ab, ah, bf, by, cb, @as, ch, ci, @as);
            int dokId = 0;
            if (Dok == null)
            {
                // A new document gets today as both creation and invoice date, and AkontoBetrag as
                // both invoice amount and down payment. The VAT rate falls back to 8.0.
                Dok = new dok()
                {
                    proj_id = ProjId,
                    projstrukt_id = ProjstruktId,
                    dok_erstelldatum = DateTime.Today,
                    dok_rechnungsDatum = DateTime.Today,
                    dok_rechnungsBetrag = AkontoBetrag,
                    txt_status_id = TableTxt.GetDokStatusAktivId(),
                    dok_rechnung = new DebitorHolder { Rechnungsbetrag = AkontoBetrag, Akonto = AkontoBetrag, Rechnungsdatum = DateTime.Today, MWSTName = mwstCode, MWSTProzent = mwstSatz ?? 8.0 }.Save(),
                    mandant_id = MandantId,
                    adr_id_kunde = AdrId
                };
                // InitDok has to run before the insert so that the template, type, header, footer
                // and name are saved with the new record.
                InitDok(headerDok, footerDok, doktype);
                lock (TableLock.dok_lock)
                {
                    DBService.BDE.AddTodok(Dok);
                    DBService.BDE.SaveChanges();
                }
                // dokId is read after SaveChanges and stays 0 when an existing document is
                // updated.
                dokId = Dok.dok_id;
                UpdateEvents.ChangeProjektDokument(Dok, Dok.dok_id);
            }
            else
            {
                // An existing document keeps its stored invoice amount; AkontoBetrag is not
                // written back. Only a missing invoice date is filled with today.
                InitDok(headerDok, footerDok, doktype);
                lock (TableLock.dok_lock)
                {
                    if (Dok.dok_rechnungsDatum == null)
                        Dok.dok_rechnungsDatum = DateTime.Today;
                    Dok.dok_rechnung = new DebitorHolder { Rechnungsbetrag = Dok.dok_rechnungsBetrag ?? 0, Akonto = Dok.dok_rechnungsBetrag ?? 0, Rechnungsdatum = Dok.dok_rechnungsDatum.Value, MWSTName = mwstCode, MWSTProzent = mwstSatz ?? 8.0 }.Save();
                    Dok.mandant_id = MandantId;
                    Dok.adr_id_kunde = AdrId;
                    Dok.dok_inserted = null;
                    DBService.BDE.UpdateObject(Dok);
                    DBService.BDE.SaveChanges();
                }
            }

            AkontoReportDs.Clear();
            AkontoSubReportDs.Clear();
            // The id of the down-payment document type. It is 0 when that text entry is missing,
            // which then matches only documents whose type id is 0.
            var txtId = TableTxt.GetIdFromTxt("doktypeProj", "akontotemplate") ?? 0;
            // Only documents with a smaller id than the current one count as earlier down
            // payments. They are ordered by invoice date, then payment date.
            var allDok = DBService.BDE.dok.Where(o => o.projstrukt_id == ProjstruktId && o.txt_doktype_id == txtId && o.dok_id < Dok.dok_id).OrderBy(o => o.dok_rechnungsDatum).ThenBy(o => o.dok_zahlungsDatum).ToList();
            var showSubreport = allDok.Any();
            // The label says "Neue Akontorechnung" when there is history and plain
            // "Akontorechnung" otherwise. The same flag turns the sub-report on.
            var totalpreis = showSubreport ? "Neue Akontorechnung" : "Akontorechnung";
            // The net amount is taken back out of the gross invoice amount. For 1080 at 8 %: 1080
            // / 1.08 = 1000 net, and the VAT is 1080 - 1000 = 80.
            var mwst = Dok.dok_rechnungsBetrag.GetValueOrDefault() / (1 + (mwstSatz ?? 0.0) / 100.0);
            var betrag = (decimal)(mwst);
            var mwstwert = (decimal)Dok.dok_rechnungsBetrag.GetValueOrDefault() - betrag;
            // First row: the net subtotal. Both rows carry the same gross total in Preis, so the
            // total line shows the same figure on each.
            var position = new OfferteHeaderItem
            {
                FontName = fontName,
                SubreportVisible = showSubreport,
                AkontoLabel = totalpreis,
                PositionTitelBold = positionTitelBold,
                PositionTitelSize = positionTitelSize.ToString() + "pt",
                PositionBold = positionBold,
                PositionSize = positionSize.ToString() + "pt",
                FooterImage = FooterImage,
                Versandadresse = showVersand,
                Bauleitungsadresse = showBauleitung,
                ReportHeaderImageUrl = reportHeaderImageUrl,
                Text = "Zwischenbetrag",
                Total = $"Total inkl. {mwstSatz} % MWST",
                Betrag = $"{betrag:N2}",
                Preis = $"{betrag + mwstwert:N2}"
            };
            AkontoReportDs.Add(position);
            // Second row: the VAT amount, labelled with the rate.
            position = new OfferteHeaderItem
            {
                FontName = fontName,
                SubreportVisible = showSubreport,
                AkontoLabel = totalpreis,
                PositionTitelBold = positionTitelBold,
                PositionTitelSize = positionTitelSize.ToString() + "pt",
                PositionBold = positionBold,
                PositionSize = positionSize.ToString() + "pt",
                FooterImage = FooterImage,
                Versandadresse = showVersand,
                Bauleitungsadresse = showBauleitung,
                ReportHeaderImageUrl = reportHeaderImageUrl,
                Text = $"{mwstSatz} % MWST",
                Total = $"Total inkl. {mwstSatz} % MWST",
                Betrag = $"{mwstwert:N2}",
                Preis = $"{betrag + mwstwert:N2}"
            };
            AkontoReportDs.Add(position);

            // Renders the header text to a PNG named by ProjstruktId, so repeated runs for the
            // same structure overwrite the same file. The window is shown again before each
            // capture.
            PrintWindow printWindow = new PrintWindow(headerzeile, 100, 730);
            var path = Utils.GetTmpPath() + "Header" + ProjstruktId + ".png";
            printWindow.Show();
            printWindow.CreateImage(path, out double actualWidth128, out double actualHeight128);
            // The same window is reused for the footer by swapping its text before the next
            // capture.
            printWindow.SetText(footer, 40, 730);
            var path1 = Utils.GetTmpPath() + "Footer" + ProjstruktId + ".png";
            printWindow.Show();
            printWindow.CreateImage(path1, out double actualWidth129, out double actualHeight129);
            // Scales each image to a fixed width of 524pt and keeps its aspect ratio. For example,
            // a 1048 x 200 capture gives 200 / (1048 / 524) = 100pt. The invariant culture keeps
            // "." as the decimal separator.
            string htmlImageHeightHeader = (actualHeight128 / (actualWidth128 / 524.0)).ToString(System.Globalization.CultureInfo.InvariantCulture) + "pt";
            string htmlImageHeightFooter = (actualHeight129 / (actualWidth129 / 524.0)).ToString(System.Globalization.CultureInfo.InvariantCulture) + "pt";
            // Both main report rows get the same header and footer images and sizes.
            foreach (var item in AkontoReportDs)
            {
                item.HeaderHTMLImage = path;
                item.HeaderHTMLImageWidth = "524pt";
                item.HeaderHTMLImageHeight = htmlImageHeightHeader;
                item.FooterHTMLImage = path1;
                item.FooterHTMLImageWidth = "524pt";
                item.FooterHTMLImageHeight = htmlImageHeightFooter;
                item.FooterImage = FooterImage;
            }
            // The list is cleared even when the section is hidden, so no image from an earlier run
            // is left behind.
            VersandadresseDataSource.AdressList.Clear();
            if (showVersand)
            {
                printWindow.SetText(headerVersand, 40, 730);
                var path2 = Utils.GetTmpPath() + "Versandadresse" + ProjstruktId + ".png";
                printWindow.Show();
                printWindow.CreateImage(path2, out double actualWidth, out double actualHeight);
                VersandadresseDataSource.AdressList.Add(new VersandadresseItem
                {
                    VersandadresseHTMLImage = path2,
                    VersandadresseHTMLImageWidth = "524pt",
                    VersandadresseHTMLImageHeight = (actualHeight / (actualWidth / 524.0)).ToString(System.Globalization.CultureInfo.InvariantCulture) + "pt"
                });
            }
            BauleitungsadresseDataSource.AdressList.Clear();
            if (showBauleitung)
            {
                // The site-management text is rendered with the same 40 / 730 settings used for
                // the footer and the shipping address.
                printWindow.SetText(footerbBL, 40, 730);
                var path2 = Utils.GetTmpPath() + "Bauleitungsadresse" + ProjstruktId + ".png";
                printWindow.Show();
                printWindow.CreateImage(path2, out double actualWidth, out double actualHeight);
                BauleitungsadresseDataSource.AdressList.Add(new VersandadresseItem
                {
                    VersandadresseHTMLImage = path2,
                    VersandadresseHTMLImageWidth = "524pt",
                    VersandadresseHTMLImageHeight = (actualHeight / (actualWidth / 524.0)).ToString(System.Globalization.CultureInfo.InvariantCulture) + "pt"
                });
            }
            // All captures, including the optional address images, must happen before the window
            // is closed here.
            printWindow.Close();

            // Builds one history row per earlier document. A document with a nonzero payment
            // amount is listed as a received payment with that amount. Any other document is
            // listed as an open invoice with its invoice amount.
            foreach (var item in allDok)
            {
                string text;
                double preis;
                if (dokId == item.dok_id)
                {
                    text = $"Neue Akontorechnung {item.dok_rechnungsDatum:dd.MM.yyyy}";
                    preis = item.dok_rechnungsBetrag ?? 0;
                }
                else
                {
                    if (item.dok_zahlungsBetrag != null && item.dok_zahlungsBetrag != 0)
                    {
                        text = $"Akontozahlung am {item.dok_zahlungsDatum:dd.MM.yyyy} erhalten";
                        preis = item.dok_zahlungsBetrag ?? 0;
                    }
                    else
                    {
                        text = $"Offene Akontorechnung vom {item.dok_rechnungsDatum:dd.MM.yyyy}";
                        preis = item.dok_rechnungsBetrag ?? 0;
                    }
                }

                position = new OfferteHeaderItem
                {
                    FontName = fontName,
                    PositionTitelBold = positionTitelBold,
                    PositionTitelSize = positionTitelSize.ToString() + "pt",
                    PositionBold = positionBold,
                    PositionSize = positionSize.ToString() + "pt",
                    FooterImage = FooterImage,
                    Versandadresse = showVersand,
                    Bauleitungsadresse = showBauleitung,
                    ReportHeaderImageUrl = reportHeaderImageUrl,
                    Text = text,
                    Betrag = $"{preis:N2}"
                };
                AkontoSubReportDs.Add(position);
            }
            return true;
        }

        /// <summary>
        /// Joins up to four lines with line breaks, adding a break only between two non-empty
        /// parts. For example, ("A", "", "C", null) gives "A" + NewLine + "C", and ("", "B", null,
        /// null) gives "B".
        /// </summary>
        private static string GetAdresse(string adrz1, string adrz2, string adrz3, string adrz4)
        {
            string result = adrz1;
            if (!string.IsNullOrEmpty(result) && !string.IsNullOrEmpty(adrz2))
                result += Environment.NewLine;
            result += adrz2;
            if (!string.IsNullOrEmpty(result) && !string.IsNullOrEmpty(adrz3))
                result += Environment.NewLine;
            result += adrz3;
            if (!string.IsNullOrEmpty(result) && !string.IsNullOrEmpty(adrz4))
                result += Environment.NewLine;
            result += adrz4;
            return result;
        }
        /// <summary>
        /// Copies the template id, the document type, the filled header and footer texts and a name
        /// derived from the type text onto Dok. It needs both Dok and Dokvorlage to be set.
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
}
