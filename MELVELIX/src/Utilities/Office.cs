/*
 * Drives Excel, Word and PowerPoint over COM to write lists and protocols, fill templates, read
 * imported sheets and convert files to PDF. Each export method gathers its rows from the database
 * context, cached tables or grid items and turns them into lists of cell values in header order.
 * It then hands them to Export, which starts Excel, writes the title and calls WriteTable for the
 * table. The readers go through ReadRows and Text, which turn the first sheet's used range into
 * trimmed strings by column index. Methods that work unseen quit the program in a finally block;
 * those that show the result to the user leave it running.
 */
using BDEModel;
using MELVELIX.Service;
using MELVELIX.ViewModel;
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Telerik.Windows.Controls;
using Word = Microsoft.Office.Interop.Word;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// Office automation: Excel lists and protocols, filling Word and Excel templates, reading
    /// Excel imports and converting documents to PDF. Excel and Word are started through their
    /// interop interfaces, PowerPoint by late binding.
    /// </summary>
    public static class Office
    {
        #region Excel lists

        /// <summary>
        /// A new workbook with the title in A1 and the table from row 3: bold grey header, thin
        /// borders, fitted columns. The order of each row's values follows the header.
        /// </summary>
        public static void ExportPersonendatenToExcel(string sheetName, string title, List<string> header, List<List<object>> rows)
        {
            // Only forwards to Export; no file name is passed, so the workbook is shown unsaved.
            Export(sheetName, title, header, rows);
        }

        public static void ExportZollGrid(RadGridView grid, ObservableCollection<object> items)
        {
            // Only visible bound columns are taken, in the grid's column order; header text and
            // cell values for each column come from PrintExtensions.
            var columns = grid.Columns.OfType<GridViewBoundColumnBase>().Where(c => c.IsVisible).ToList();
            // Each item becomes one row with one value per chosen column, so the row width always
            // matches the header.
            Export("Zolldeklarationen", $"Zolldeklarationen {DateTime.Today:dd.MM.yyyy}", columns.Select(PrintExtensions.HeaderText).ToList(),
                items.Select(i => (IList<object>)columns.Select(c => PrintExtensions.CellValue(i, c)).ToList()));
        }

        /// <summary>
        /// Column order of the address export; ImportRecAdresses reads the same positions by index
        /// (0 for Nr up to 15 for Homepage), so both must change together.
        /// </summary>
        private static readonly List<string> AdressenKopf = new List<string> { "Nr", "Typ", "Firma", "Anrede", "Nachname", "Vorname", "Strasse", "Postfach", "PLZ", "Ort", "Telefon G", "Telefon I", "Fax", "Mobile", "E-Mail", "Homepage" };

        /// <summary>
        /// One row per address in the layout ImportRecAdresses reads back; Typ is 1 for a
        /// customer, 2 for a supplier and empty otherwise.
        /// </summary>
        public static void ExportAdressenToExcel(List<object> items)
        {
            // Items that are not Adressen are dropped by OfType; each remaining one contributes
            // its underlying adr record.
            var rows = items.OfType<Adressen>().Select(i => i.Adr).Select(a => (IList<object>)new List<object>
            {
                // Typ comes from the cached category links of this address. The customer category
                // is checked first, so an address linked to both customer and supplier gets 1. The
                // int? cast lets the nested conditional yield null when neither link exists.
                a.adr_nr, TableAdr.AlleAdrKat.Any(k => k.adr_id == a.adr_id && k.kat_id == TableAdr.KundenId) ? 1 : TableAdr.AlleAdrKat.Any(k => k.adr_id == a.adr_id && k.kat_id == TableAdr.LieferantId) ? (int?)2 : null,
                a.adr_firma, a.adr_anrede, a.adr_nachname, a.adr_vorname, a.adr_strasse, a.adr_postfach, a.adr_plz, a.adr_wohnort, a.adr_telefonG, a.adr_telefonI, a.adr_fax, a.adr_mobil, a.adr_emailG, a.adr_homepage
            });
            Export("Adressen", $"Adressen {DateTime.Today:dd.MM.yyyy}", AdressenKopf, rows);
        }

        public static void ExportProjektAdressen(string projName, int projId)
        {
            var rows = new List<IList<object>>();
            // The links are loaded first; a link without an address id, or whose address is
            // missing from the cached dictionary, produces no row.
            foreach (var pa in DBService.BDE.v_projadr.Where(o => o.proj_id == projId).ToList())
                if (pa.adr_id.HasValue && TableAdr.AlleAdressenDic.TryGetValue(pa.adr_id.Value, out adr a))
                    rows.Add(new List<object> { pa.adrtyp_sys, a.adr_firma, a.adr_nachname, a.adr_vorname, a.adr_strasse, a.adr_plz, a.adr_wohnort, a.adr_telefonG, a.adr_mobil, a.adr_emailG });
            Export("Projektadressen", "Projektadressen " + projName, new List<string> { "Typ", "Firma", "Nachname", "Vorname", "Strasse", "PLZ", "Ort", "Telefon", "Mobile", "E-Mail" }, rows);
        }

        public static void ExportProjekteToExcel(ObservableCollection<OutlookBarItem> items)
        {
            // Goes through Teilprojekte, so a project with sub-projects is listed once per
            // sub-project and not as itself.
            var rows = Teilprojekte(items).Select(p => (IList<object>)new List<object>
            {
                // The project leader is first and last name joined by a space. Trim removes the
                // stray space when one part is empty: a null first name with "Muster" gives "
                // Muster" and then "Muster".
                p.proj_nr, p.proj_name, p.projstrukt_name, p.kundenName, (p.plVorname + " " + p.plNachname).Trim(), p.teilprojekt_type, p.teilprojekt_status, p.proj_erstelldatum, p.sum_stunden, p.sum_kosten, p.zahlungsbetrag
            });
            Export("Projekte", $"Projekte {DateTime.Today:dd.MM.yyyy}", new List<string> { "Nr", "Projekt", "Teilprojekt", "Kunde", "Projektleiter", "Typ", "Status", "Erstellt", "Stunden", "Kosten", "Zahlungen" }, rows);
        }

        /// <summary>
        /// Every sub-project of the given projects; a project without sub-projects stands for
        /// itself.
        /// </summary>
        private static IEnumerable<v_projekteInPanelbar> Teilprojekte(IEnumerable<OutlookBarItem> items)
        {
            // Top-level items with menu items are replaced by those items. Items without a VProj
            // are dropped only after this flattening, so a sub-project entry counts even when its
            // parent has no VProj.
            return items.SelectMany(i => i.MenuItems.Count > 0 ? i.MenuItems : new List<OutlookBarItem> { i }).Where(i => i.VProj != null).Select(i => i.VProj);
        }

        /// <summary>
        /// Productive share of the booked hours per shown project; an open start means from
        /// 1900, an open end up to today.
        /// </summary>
        public static void ExportProjektProduktivitätToExcel(ObservableCollection<OutlookBarItem> items, DateTime? start, DateTime? end)
        {
            // All productivity rows for the whole range are fetched once and then filtered per
            // project in memory below.
            var res = DBService.GetProduktivitaet(start ?? new DateTime(1900, 1, 1), end ?? DateTime.Today);
            var rows = new List<IList<object>>();
            // Several shown items may carry the same project id; grouping keeps the first of each,
            // so every project gives exactly one row.
            foreach (var p in items.Where(i => i.VProj != null).Select(i => i.VProj).GroupBy(p => p.proj_id).Select(g => g.First()))
            {
                // Rows with a null hour count add 0.
                var total = res.Where(r => r.proj_id == p.proj_id).Sum(r => r.anz ?? 0);
                var produktiv = res.Where(r => r.proj_id == p.proj_id).Sum(r => r.anz_produktiv ?? 0);
                // A project without booked hours gets 0 instead of a division by zero; otherwise
                // the productive share is turned into a percentage rounded to one decimal.
                rows.Add(new List<object> { p.proj_nr, p.proj_name, total, produktiv, total == 0 ? 0 : Math.Round(produktiv / total * 100, 1) });
            }
            // The end in the title falls back to today, the same default used for the query.
            Export("Produktivität", $"Produktivität {start:dd.MM.yyyy} - {end ?? DateTime.Today:dd.MM.yyyy}", new List<string> { "Nr", "Projekt", "Stunden", "produktive Stunden", "Produktivität %" }, rows);
        }

        /// <summary>
        /// The calculation rows of each shown sub-project: quantity, purchase price, overhead,
        /// margin, price, total and cost.
        /// </summary>
        public static void ExportArtikelCalcToExcel(ObservableCollection<OutlookBarItem> items)
        {
            var rows = new List<IList<object>>();
            // Each sub-project's articles are loaded separately in their stored order, so the rows
            // of one sub-project stay together and in sequence.
            foreach (var p in Teilprojekte(items))
                foreach (var a in DBService.BDE.projartikel.Where(o => o.projstrukt_id == p.projstrukt_id).OrderBy(o => o.projartikel_order).ToList())
                    rows.Add(new List<object> { p.proj_nr, p.proj_name, p.projstrukt_name, a.projartikel_pos, a.projartikel_name, a.projartikel_menge, a.projartikel_ekp, a.projartikel_gkz, a.projartikel_marge, a.projartikel_preis, a.projartikel_total, a.proartikel_selbstkosten });
            Export("Kalkulation", $"Kalkulation {DateTime.Today:dd.MM.yyyy}", new List<string> { "Nr", "Projekt", "Teilprojekt", "Pos", "Artikel", "Menge", "EKP", "GKZ", "Marge", "Preis", "Total", "Selbstkosten" }, rows);
        }

        /// <summary>
        /// Invoiced turnover per customer and year.
        /// </summary>
        public static void ExportUmsatzlisteToExcel()
        {
            // The view is materialized first, so the grouping and the address lookups run in
            // memory. Rows are grouped by address and the year of the invoice date; invoices
            // without a date form their own group with a null year.
            var rows = DBService.BDE.v_kundenUmsatz.ToList()
                .GroupBy(o => new { o.adr_id, Jahr = o.rechnungsDatum?.Year })
                .Select(g => new { Kunde = TableAdr.AlleAdressenDic.TryGetValue(g.Key.adr_id, out adr a) ? Utils.GetTextWithSpace(a.adr_firma, a.adr_nachname) : "", g.Key.Jahr, Umsatz = g.Sum(o => o.umsatz ?? 0) })
                .OrderBy(o => o.Kunde).ThenBy(o => o.Jahr)
                .Select(o => (IList<object>)new List<object> { o.Kunde, o.Jahr, o.Umsatz });
            Export("Umsatzliste", $"Umsatzliste {DateTime.Today:dd.MM.yyyy}", new List<string> { "Kunde", "Jahr", "Umsatz" }, rows);
        }

        /// <summary>
        /// Invoices not yet paid, with the due date from the project's payment term.
        /// </summary>
        public static void ExportOffeneRechnungenToExcel()
        {
            // Sorting by the nullable invoice date puts invoices without a date first. The due
            // date is the invoice date plus the project's payment term in days, and a missing term
            // counts as 0 days. For example, a term of 30 moves the date 30 days on, while an
            // undated invoice also gets no due date.
            var rows = DBService.BDE.v_offeneRechnungen.ToList().OrderBy(o => o.dok_rechnungsDatum).Select(o => (IList<object>)new List<object>
            {
                o.proj_nr, o.proj_name, o.projstrukt_name, o.dok_name, o.dok_rechnungsDatum, o.dok_rechnungsDatum?.AddDays(o.proj_fristrg ?? 0), o.dok_rechnungsBetrag, o.projektleiter, o.k_firma, o.k_name, o.k_telefonG, o.k_emailG
            });
            Export("Offene Rechnungen", $"Offene Rechnungen {DateTime.Today:dd.MM.yyyy}", new List<string> { "Nr", "Projekt", "Teilprojekt", "Rechnung", "Datum", "Fällig", "Betrag", "Projektleiter", "Firma", "Kunde", "Telefon", "E-Mail" }, rows);
        }

        /// <summary>
        /// Costs booked on offers and orders per project.
        /// </summary>
        public static void ExportOffeneAufwaendeToExcel()
        {
            // Several panel entries can share a project id; the dictionary keeps the first per id,
            // which supplies number, name and customer.
            var projekte = TableProj.AllePanelbarProjekte.GroupBy(o => o.proj_id).ToDictionary(g => g.Key, g => g.First());
            // Cost rows of projects absent from the panel list are dropped first, because the
            // dictionary indexer that follows would otherwise throw.
            var rows = DBService.BDE.v_kostenAufuOff.ToList().Where(o => projekte.ContainsKey(o.proj_id)).Select(o => new { P = projekte[o.proj_id], o.offertkosten, o.auftragskosten })
                .OrderBy(o => o.P.proj_nr).Select(o => (IList<object>)new List<object> { o.P.proj_nr, o.P.proj_name, o.P.kundenName, o.offertkosten, o.auftragskosten });
            Export("Offene Aufwände", $"Offene Aufwände {DateTime.Today:dd.MM.yyyy}", new List<string> { "Nr", "Projekt", "Kunde", "Offerten", "Aufträge" }, rows);
        }

        /// <summary>
        /// Hours per employee, year, month and kind of work (productive or not).
        /// </summary>
        public static void ExportBetriebsdatenAuswertungToExcel()
        {
            // Names by employee id, with the first entry per id winning.
            var namen = TablePer.PersonalAuswahl.GroupBy(o => o.per_id).ToDictionary(g => g.Key, g => g.First().per_name);
            // An employee id without a name sorts under an empty string and is shown by its number
            // instead of a name.
            var rows = DBService.BDE.v_produktivMit.ToList().OrderBy(o => namen.TryGetValue(o.per_id, out string n) ? n : "").ThenBy(o => o.jahr).ThenBy(o => o.monat)
                .Select(o => (IList<object>)new List<object> { namen.TryGetValue(o.per_id, out string n) ? n : o.per_id.ToString(), o.jahr, o.monat, o.typ, o.anzahl });
            Export("Betriebsdaten", $"Betriebsdatenauswertung {DateTime.Today:dd.MM.yyyy}", new List<string> { "Personal", "Jahr", "Monat", "Typ", "Stunden" }, rows);
        }

        /// <summary>
        /// Hours per project and area; "%" as area gives all areas.
        /// </summary>
        public static void ExportBereichstundenToExcel(string bereich, DateTime von, DateTime bis)
        {
            // Rows are written in the order GetBereichStunden returns them.
            var rows = DBService.GetBereichStunden(bereich, von, bis).Select(o => (IList<object>)new List<object> { o.proj_nr, o.proj_name, o.bereich, o.anz });
            Export("Bereichstunden", $"Bereichstunden {von:dd.MM.yyyy} - {bis:dd.MM.yyyy}", new List<string> { "Nr", "Projekt", "Bereich", "Stunden" }, rows);
        }

        public static void ExportStundenToExcel(DateTime von, DateTime bis)
        {
            var rows = DBService.GetMitarbeiterStunden(von, bis).Select(o => (IList<object>)new List<object> { o.per_nr, o.per_name, o.anz });
            Export("Stunden", $"Stunden {von:dd.MM.yyyy} - {bis:dd.MM.yyyy}", new List<string> { "Personalnummer", "Personal", "Stunden" }, rows);
        }

        /// <summary>
        /// Invoices and deposits dated in the range, for one client company or site or for all,
        /// with the total at the end.
        /// </summary>
        public static void MandantenauswertungExcel(DateTime von, DateTime bis, int? mandantId, int? standortId)
        {
            // A null filter means no restriction. With both null every client company is kept;
            // with only standortId set, all companies of that site are kept.
            var mandanten = DBService.BDE.mandant.ToList().Where(m => (mandantId == null || m.mandant_id == mandantId) && (standortId == null || m.standort_id == standortId)).ToDictionary(m => m.mandant_id);
            // The date range is filtered in the query with both ends inclusive. The client filter
            // runs in memory against the dictionary, so invoices without a client id are left out.
            var rechnungen = DBService.BDE.v_rechnung.Where(o => o.dok_rechnungsDatum >= von && o.dok_rechnungsDatum <= bis).ToList()
                .Where(o => o.mandant_id.HasValue && mandanten.ContainsKey(o.mandant_id.Value)).OrderBy(o => o.mandant_id).ThenBy(o => o.dok_rechnungsDatum).ToList();
            // The dictionary lookup cannot fail, because only invoices whose client id is in the
            // dictionary remain.
            var rows = rechnungen.Select(o => (IList<object>)new List<object> { mandanten[o.mandant_id.Value].mandant_name, o.proj_nr, o.proj_name, o.projstrukt_name, o.doktype, o.dok_rechnungsDatum, o.dok_rechnungsBetrag }).ToList();
            // The total row fills only the first and last columns, and null amounts count as 0. It
            // is added even when no invoice matched, which gives a single total of 0.
            rows.Add(new List<object> { "Total", null, null, null, null, null, rechnungen.Sum(o => o.dok_rechnungsBetrag ?? 0) });
            Export("Mandantenauswertung", $"Mandantenauswertung {von:dd.MM.yyyy} - {bis:dd.MM.yyyy}", new List<string> { "Mandant", "Nr", "Projekt", "Teilprojekt", "Dokument", "Datum", "Betrag" }, rows);
        }

        #endregion

        #region Protokolle

        public static void CreateKreditorenCloseProtokoll(List<UpdateKreditorHolder> kreditoren)
        {
            // The status text is looked up in the text table by the holder's status id.
            var rows = kreditoren.Select(k => (IList<object>)new List<object> { k.Projekt, k.Teilprojekt, k.KreditorHead.kreditorhead_nr, k.KreditorHead.kreditorhead_datum, k.KreditorHead.kreditorhead_rechnungsbetrag, TableTxt.GetTxt(k.StatusId).txt_name, k.Skonto });
            // Unlike the lists, a protocol is also saved to a time-stamped file in the protocol
            // folder before it is shown.
            Export("Kreditoren", $"Kreditoren abgeschlossen {DateTime.Now:dd.MM.yyyy HH:mm}", new List<string> { "Projekt", "Teilprojekt", "Rechnung", "Datum", "Betrag", "Status", "Skonto %" }, rows, ProtokollFile("Kreditoren"));
        }

        public static void CreateKreditorenZuweisungsProtokoll(List<ZuweisungHolder> zuweisungen)
        {
            var rows = zuweisungen.Select(z => (IList<object>)new List<object> { z.Datum, z.LieferantName, z.RechnungNr, z.Betrag, z.Mandant, z.ProjName, z.ProjstruktName, z.AbschnittName, z.Status });
            Export("Zuweisungen", $"Kreditorrechnungen zugewiesen {DateTime.Now:dd.MM.yyyy HH:mm}", new List<string> { "Datum", "Lieferant", "Rechnung", "Betrag", "Mandant", "Projekt", "Teilprojekt", "Abschnitt", "Status" }, rows, ProtokollFile("Zuweisungen"));
        }

        /// <summary>
        /// The entries are '|'-separated as Topal writes them: new invoices in one protocol,
        /// received payments in another.
        /// </summary>
        public static void CreateDebitorenRechnungsProtokoll(List<string> projList, List<string> akontoList)
        {
            // Each protocol is created only when it has entries, so an empty list starts no Excel
            // and writes no file. Each entry is split at '|' and its parts fill the columns in
            // order. Missing parts leave cells empty, and surplus parts are cut off by WriteTable.
            if (projList.Any())
                Export("Rechnungen", $"Debitorrechnungen {DateTime.Now:dd.MM.yyyy HH:mm}", new List<string> { "Nr", "Projekt", "Teilprojekt", "Kunde", "Art", "Betrag", "Referenz" },
                    projList.Select(o => (IList<object>)o.Split('|').Cast<object>().ToList()), ProtokollFile("Debitorrechnungen"));
            // Payment entries start with amount and date, a column order different from the
            // invoice entries.
            if (akontoList.Any())
                Export("Zahlungen", $"Zahlungseingänge {DateTime.Now:dd.MM.yyyy HH:mm}", new List<string> { "Betrag", "Datum", "Nr", "Projekt", "Teilprojekt", "Kunde", "Art", "Referenz" },
                    akontoList.Select(o => (IList<object>)o.Split('|').Cast<object>().ToList()), ProtokollFile("Zahlungseingaenge"));
        }

        /// <summary>
        /// The name carries date and time down to the second, so protocols of one kind made in
        /// different seconds get separate files.
        /// </summary>
        private static string ProtokollFile(string name) => Path.Combine(TableTxt.GetProtokollPath(), $"{name} {DateTime.Now:yyyyMMdd HHmmss}.xlsx");

        #endregion

        #region Excel-Dateien

        /// <summary>
        /// Opens the file in a new Excel instance and shows it. When a closer is given, it is told
        /// as soon as the user closes exactly this workbook.
        /// </summary>
        public static void OpenExcel(string file, ExcelCloser closer = null)
        {
            var app = StartExcel();
            var wb = app.Workbooks.Open(file);
            // Excel has no event after a workbook is closed; the closer waits a moment before it
            // reads the file back.
            if (closer != null)
                app.WorkbookBeforeClose += (Workbook closing, ref bool cancel) =>
                {
                    // Excel raises the event for every workbook closing in this instance. The full
                    // paths are compared without case, so only the opened file reaches the closer.
                    if (string.Equals(closing.FullName, wb.FullName, StringComparison.OrdinalIgnoreCase))
                        closer.WorkbookClosed(app, new WorkbookClosedEventArgs(file));
                };
            // The instance is made visible only after the handler is attached, so the workbook
            // cannot be closed before it is watched.
            app.Visible = true;
        }

        /// <summary>
        /// Reads the numeric cell named valueName and the date cell named dateName; a missing or
        /// unreadable cell gives null.
        /// </summary>
        public static void GetExcelValue(string file, string valueName, string dateName, out double? value, out DateTime? datum)
        {
            // Both outputs start as null, so a value that is missing, unreadable or not reached
            // because of an error stays null.
            value = null;
            datum = null;
            Application app = null;
            try
            {
                app = StartExcel();
                // Opened read-only and closed without saving, so the file is not changed.
                var wb = app.Workbooks.Open(file, ReadOnly: true);
                var v = NamedValue(wb, valueName);
                // A numeric cell comes back as a double. Text is parsed with the current culture,
                // and a null or non-numeric text leaves the value null.
                if (v is double d) value = d;
                else if (double.TryParse(v as string, out double p)) value = p;
                var dv = NamedValue(wb, dateName);
                // Excel returns a date cell as an OLE automation number, which FromOADate
                // converts. A text cell is handed to FindDate instead.
                if (dv is double od) datum = DateTime.FromOADate(od);
                else if (dv is string s) datum = FindDate(s);
                wb.Close(false);
            }
            catch (Exception ex)
            {
                // The error is shown, and any output read before the failure keeps its value.
                BDEMessage.ShowError("Die Excel-Datei konnte nicht gelesen werden", ex);
            }
            finally
            {
                Quit(app);
            }
        }

        /// <summary>
        /// Writes each template value into the cell whose name is the property name, e.g. the
        /// cell named "proj_nr". Returns false when the file could not be filled.
        /// </summary>
        public static bool InsertDataIntoExcelFile(string file, ProjektTemplateValues values)
        {
            Application app = null;
            try
            {
                app = StartExcel();
                var wb = app.Workbooks.Open(file);
                // Every template value except ProjId goes into the cell with the same name, if the
                // workbook has one.
                FillNames(wb, values);
                // The filled workbook is saved over the file that was passed in.
                wb.Save();
                wb.Close(false);
                return true;
            }
            catch (Exception ex)
            {
                // Errors are only logged; the caller learns of a failure only through the false
                // result.
                Utils.LogText("Office.InsertDataIntoExcelFile()", ex);
                return false;
            }
            finally
            {
                Quit(app);
            }
        }

        /// <summary>
        /// Fills the template fields and adds a sheet "Projektreport" with the calculation rows of
        /// the sub-project.
        /// </summary>
        public static void ProjektExcelReport(string file, MainWindowViewModel model, int projId, int projstruktId)
        {
            Application app = null;
            try
            {
                app = StartExcel();
                var wb = app.Workbooks.Open(file);
                FillNames(wb, new ProjektTemplateValues { ProjId = projId });
                // If the workbook already has a sheet named Projektreport, the rename throws and
                // the catch reports the failure.
                var ws = (Worksheet)wb.Worksheets.Add();
                ws.Name = "Projektreport";
                // When the sub-project is not in the panel list, nulls are passed for number and
                // name.
                var teilprojekt = TableProj.AllePanelbarProjekte.FirstOrDefault(o => o.projstrukt_id == projstruktId);
                ws.Cells[1, 1] = Utils.GetTextWithSpace(teilprojekt?.proj_nr, teilprojekt?.projstrukt_name);
                // The table starts at row 3, which leaves row 2 empty under the title in A1.
                WriteTable(ws, 3, new List<string> { "Pos", "Artikel", "Menge", "Preis", "Total", "Selbstkosten", "Ist-Menge" },
                    DBService.BDE.projartikel.Where(o => o.projstrukt_id == projstruktId).OrderBy(o => o.projartikel_order).ToList()
                        .Select(a => (IList<object>)new List<object> { a.projartikel_pos, a.projartikel_name, a.projartikel_menge, a.projartikel_preis, a.projartikel_total, a.proartikel_selbstkosten, a.projartikel_istmenge }).ToList());
                wb.Save();
                wb.Close(false);
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Der Projektreport konnte nicht erstellt werden", ex);
            }
            finally
            {
                Quit(app);
            }
        }

        /// <summary>
        /// Fills the price list template: the cell named "Kunde" gets the customer, the first
        /// sheet below its used area one row per article of the customer. Excel then shows it.
        /// </summary>
        public static void WriteKundenPreisliste(string file, RecKunde kunde)
        {
            // Without a customer, Excel is not started at all.
            if (kunde == null) return;
            Application app = null;
            try
            {
                app = StartExcel();
                var wb = app.Workbooks.Open(file);
                // SetName ignores the call if the template has no cell named Kunde.
                SetName(wb, "Kunde", kunde.GetAdrName());
                var ws = (Worksheet)wb.Worksheets[1];
                // Value2 of the used range is a 2-D array, or null on an empty sheet. The table
                // starts one empty row below the used rows. For example, 5 used rows put the
                // header in row 7, and an empty sheet puts it in row 2.
                var start = ((object[,])ws.UsedRange.Value2 ?? new object[0, 0]).GetLength(0) + 2;
                WriteTable(ws, start, new List<string> { "Artikel-Nr", "Artikel", "Gebinde", "Preis" },
                    kunde.Childs.OfType<RecKundeArtikel>().OrderBy(o => o.RecName).Select(a => (IList<object>)new List<object> { a.RecNr, a.RecName, a.Gebinde, a.EingabePreis }).ToList());
                // Unlike the other template methods, the workbook stays open and Excel is shown to
                // the user.
                wb.Save();
                app.Visible = true;
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Die Preisliste konnte nicht erstellt werden", ex);
                // Excel is quit only on failure; after success it keeps running for the user.
                Quit(app);
            }
            finally
            {
                // Only the reference is freed here; a visible Excel keeps running.
                ReleaseObject(app);
            }
        }

        /// <summary>
        /// Reads an address list in the layout of ExportAdressenToExcel (the rows below the header
        /// "Nr"), keyed by address number.
        /// </summary>
        public static Dictionary<int, adr> ImportRecAdresses(string file)
        {
            var result = new Dictionary<int, adr>();
            foreach (var r in ReadRows(file, "Nr"))
            {
                // Rows whose first cell is not a whole number are skipped. A number that appears
                // twice keeps the first row with it.
                if (!int.TryParse(Text(r, 0), out int nr) || result.ContainsKey(nr)) continue;
                // The column indexes match AdressenKopf. The Typ column is stored in adr_idto as
                // read, and every imported address is marked active.
                result.Add(nr, new adr
                {
                    adr_nr = nr, adr_idto = int.TryParse(Text(r, 1), out int typ) ? typ : (int?)null, adr_firma = Text(r, 2), adr_anrede = Text(r, 3), adr_nachname = Text(r, 4), adr_vorname = Text(r, 5),
                    adr_strasse = Text(r, 6), adr_postfach = Text(r, 7), adr_plz = Text(r, 8), adr_wohnort = Text(r, 9), adr_telefonG = Text(r, 10), adr_telefonI = Text(r, 11), adr_fax = Text(r, 12),
                    adr_mobil = Text(r, 13), adr_emailG = Text(r, 14), adr_homepage = Text(r, 15), adr_activ = true
                });
            }
            return result;
        }

        /// <summary>
        /// Reads raw materials from the first sheet: Kategorie, Nr, Name, Schüttgewicht, one per
        /// row below the header row; rows without a number are skipped.
        /// </summary>
        public static List<RecArtikelImport> ReadRecyclingArtikel(string file)
        {
            // ReadRows gets null as header, so only the first row is skipped as header. Text
            // trims, so a number cell holding only spaces counts as empty. A weight that does not
            // parse in the current culture becomes 0.
            return ReadRows(file, null).Where(r => !string.IsNullOrEmpty(Text(r, 1))).Select(r => new RecArtikelImport
            {
                Kategorie = Text(r, 0), Nr = Text(r, 1), Name = Text(r, 2), SchüttGewicht = double.TryParse(Text(r, 3), out double s) ? s : 0
            }).ToList();
        }

        #endregion

        #region Word und PDF

        /// <summary>
        /// The closer receives the running Word and the document and is told when the user closes
        /// this document.
        /// </summary>
        public static void OpenWord(string file, WordCloser closer)
        {
            var app = StartWord();
            var doc = app.Documents.Open(file);
            closer.WordApp = app;
            closer.WordDoc = doc;
            app.DocumentBeforeClose += (Word.Document closing, ref bool cancel) =>
            {
                // Word raises the event for every document in this instance; only the opened one
                // is passed on, compared by full path without case.
                if (string.Equals(closing.FullName, doc.FullName, StringComparison.OrdinalIgnoreCase)) closer.Close();
            };
            app.Visible = true;
        }

        /// <summary>
        /// Puts each template value into the bookmark named like the property.
        /// </summary>
        public static bool InsertDataIntoWordFile(string file, ProjektTemplateValues values)
        {
            Word.Application app = null;
            try
            {
                app = StartWord();
                var doc = app.Documents.Open(file);
                // Only property names that exist as bookmarks in the document are written. Values
                // are turned into text with the current culture, and a null value becomes an empty
                // string.
                foreach (var name in values.PropertyNames().Where(doc.Bookmarks.Exists))
                    doc.Bookmarks[name].Range.Text = Convert.ToString(values.PropertyValue(name), CultureInfo.CurrentCulture);
                // The filled document is saved over the file that was passed in.
                doc.Save();
                doc.Close(false);
                return true;
            }
            catch (Exception ex)
            {
                Utils.LogText("Office.InsertDataIntoWordFile()", ex);
                return false;
            }
            finally
            {
                // Quit(false) ends Word without asking to save. The document was already saved and
                // closed before this point.
                if (app != null) app.Quit(false);
                ReleaseObject(app);
            }
        }

        /// <summary>
        /// The PDF is written beside the file with the extension .pdf; result is its path.
        /// </summary>
        public static bool WordToPdf(string file, out string result) => WordExport(file, out result, app => app.Documents.Open(file, ReadOnly: true));

        /// <summary>
        /// Word opens plain text, so the conversion is the same.
        /// </summary>
        public static bool TextToPDF(string file, out string result) => WordToPdf(file, out result);

        /// <summary>
        /// The picture is placed in a new Word document, which is then exported.
        /// </summary>
        public static bool ImageToPDF(string file, out string result) => WordExport(file, out result, app =>
        {
            // A new empty document receives the picture inline at its start, so the exported PDF
            // holds just the picture. WordExport then closes the document without saving.
            var doc = app.Documents.Add();
            doc.InlineShapes.AddPicture(file);
            return doc;
        });

        public static bool ExcelToPdf(string file, out string result)
        {
            // The result path is set before any work, so the caller has it even when the
            // conversion fails.
            result = Path.ChangeExtension(file, ".pdf");
            Application app = null;
            try
            {
                app = StartExcel();
                var wb = app.Workbooks.Open(file, ReadOnly: true);
                wb.ExportAsFixedFormat(XlFixedFormatType.xlTypePDF, result);
                wb.Close(false);
                // Success is judged by the PDF existing afterwards, not by the export call itself.
                return File.Exists(result);
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Die Datei konnte nicht in PDF umgewandelt werden", ex);
                return false;
            }
            finally
            {
                Quit(app);
            }
        }

        /// <summary>
        /// PowerPoint is reached by late binding; 32 is its PDF format.
        /// </summary>
        public static bool PowerPointToPDF(string file, out string result)
        {
            // The PDF path is set before any work, so the out value is assigned on every path.
            result = Path.ChangeExtension(file, ".pdf");
            object app = null;
            try
            {
                // The instance is created from the ProgID, so no PowerPoint interop reference is
                // needed.
                app = Activator.CreateInstance(Type.GetTypeFromProgID("PowerPoint.Application"));
                var presentations = Call(app, "Presentations", BindingFlags.GetProperty);
                // The Open arguments are ReadOnly true, Untitled false and WithWindow false, so
                // the presentation opens without a window.
                var presentation = Call(presentations, "Open", BindingFlags.InvokeMethod, file, true, false, false);
                Call(presentation, "SaveAs", BindingFlags.InvokeMethod, result, 32);
                Call(presentation, "Close", BindingFlags.InvokeMethod);
                return File.Exists(result);
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Die Datei konnte nicht in PDF umgewandelt werden", ex);
                return false;
            }
            finally
            {
                // Quit goes through late binding as well. When creating PowerPoint failed, app is
                // null and the call is skipped.
                if (app != null) Call(app, "Quit", BindingFlags.InvokeMethod);
                ReleaseObject(app);
            }
        }

        #endregion

        /// <summary>
        /// Frees a COM object so the Office program can end; null and non-COM objects are
        /// ignored.
        /// </summary>
        public static void ReleaseObject(object obj)
        {
            try
            {
                // A null value or a non-COM object is skipped. Errors while releasing are logged
                // instead of being thrown.
                if (obj != null && Marshal.IsComObject(obj)) Marshal.ReleaseComObject(obj);
            }
            catch (Exception ex)
            {
                Utils.LogText("Office.ReleaseObject()", ex);
            }
            finally
            {
                // A collection runs even when nothing was released, so unreferenced wrappers of
                // intermediate objects such as workbooks and ranges can be finalized too.
                GC.Collect();
            }
        }

        #region Hilfsmethoden

        /// <summary>
        /// Excel is started through its ProgID and the result is cast to the interop interface.
        /// </summary>
        private static Application StartExcel() => (Application)Activator.CreateInstance(Type.GetTypeFromProgID("Excel.Application"));

        private static Word.Application StartWord() => (Word.Application)Activator.CreateInstance(Type.GetTypeFromProgID("Word.Application"));

        /// <summary>
        /// A null app comes from a failed start and needs no cleanup.
        /// </summary>
        private static void Quit(Application app)
        {
            if (app == null) return;
            // Turning alerts off stops Excel from asking to save a workbook still open, for
            // example one left open after an error, so Quit ends without a prompt.
            app.DisplayAlerts = false;
            app.Quit();
            ReleaseObject(app);
        }

        /// <summary>
        /// Arguments are passed by position, so their order must match the COM member's parameters.
        /// </summary>
        private static object Call(object target, string name, BindingFlags flags, params object[] args) => target.GetType().InvokeMember(name, flags, null, target, args);

        private static void Export(string sheetName, string title, IList<string> header, IEnumerable<IList<object>> rows, string saveAs = null)
        {
            Application app = null;
            try
            {
                // Rows are materialized before Excel starts, so a failing query is reported as an
                // export error without opening Excel.
                var data = rows.ToList();
                app = StartExcel();
                var wb = app.Workbooks.Add();
                var ws = (Worksheet)wb.Worksheets[1];
                // Excel allows at most 31 characters in a sheet name.
                ws.Name = sheetName.Length > 31 ? sheetName.Substring(0, 31) : sheetName;
                // The title goes in A1 and is set bold, and the table starts at row 3.
                ws.Cells[1, 1] = title;
                ((Font)ws.get_Range(ws.Cells[1, 1]).Font).Bold = true;
                WriteTable(ws, 3, header, data);
                // With saveAs, the workbook is saved before it is shown. Without it, the workbook
                // stays a new unsaved one.
                if (saveAs != null) wb.SaveAs(saveAs);
                // Excel is left running for the user; finally frees only the reference.
                app.Visible = true;
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Der Export nach Excel ist fehlgeschlagen", ex);
                Quit(app);
                // Quit has already released the reference, so app is cleared to keep finally from
                // releasing it a second time.
                app = null;
            }
            finally
            {
                ReleaseObject(app);
            }
        }

        /// <summary>
        /// Header and rows from row startRow in one block; dates are written as dd.MM.yyyy, yes
        /// and no as Ja and Nein.
        /// </summary>
        private static void WriteTable(Worksheet ws, int startRow, IList<string> header, IList<IList<object>> rows)
        {
            // One array of rows + 1 by columns holds the header and the data, so the whole table
            // reaches Excel in a single Value2 assignment instead of one call per cell.
            var values = new object[rows.Count + 1, header.Count];
            for (var c = 0; c < header.Count; c++) values[0, c] = header[c];
            // Rows shorter than the header leave trailing cells empty, and longer rows are cut at
            // the header's width.
            for (var r = 0; r < rows.Count; r++)
                for (var c = 0; c < header.Count && c < rows[r].Count; c++)
                    values[r + 1, c] = rows[r][c] is DateTime d ? d.ToString("dd.MM.yyyy") : rows[r][c] is bool b ? (b ? "Ja" : "Nein") : rows[r][c];
            // The range covers the header plus every row. For example, startRow 3 with 2 rows and
            // 4 columns gives A3:D5.
            var table = ws.get_Range(ws.Cells[startRow, 1], ws.Cells[startRow + rows.Count, header.Count]);
            table.Value2 = values;
            ((Borders)table.Borders).Weight = XlBorderWeight.xlThin;
            // Only the header row is styled bold and grey.
            var head = ws.get_Range(ws.Cells[startRow, 1], ws.Cells[startRow, header.Count]);
            ((Font)head.Font).Bold = true;
            // Gainsboro; Excel takes the colour as 0xBBGGRR.
            ((Interior)head.Interior).Color = 0xDCDCDC;
            // Columns are fitted after the values and fonts are set, so the width of the bold
            // header is taken into account.
            table.EntireColumn.AutoFit();
        }

        private static void FillNames(Workbook wb, ProjektTemplateValues values)
        {
            // ProjId is left out; every other property goes to the cell with the same name through
            // SetName.
            foreach (var name in values.PropertyNames().Where(n => n != nameof(ProjektTemplateValues.ProjId)))
                SetName(wb, name, values.PropertyValue(name));
        }

        /// <summary>
        /// A workbook without that name is left as it is.
        /// </summary>
        private static void SetName(Workbook wb, string name, object value)
        {
            // Names.Item throws a COMException for an unknown name, and that is ignored. Other
            // exceptions still propagate to the caller.
            try { wb.Names.Item(name).RefersToRange.Value2 = value; }
            catch (COMException) { }
        }

        private static object NamedValue(Workbook wb, string name)
        {
            // An unknown name gives null, which the caller treats as a missing value.
            try { return wb.Names.Item(name).RefersToRange.Value2; }
            catch (COMException) { return null; }
        }

        /// <summary>
        /// The date in a text such as "Zürich, 3. März 2020" or "Bern, 03.03.2020".
        /// </summary>
        private static DateTime? FindDate(string text)
        {
            // Only the text after the last comma is parsed, with Swiss German rules. "Bern,
            // 03.03.2020" becomes "03.03.2020" after trimming, and a text without a comma is
            // parsed whole.
            var parts = text.Split(',');
            return DateTime.TryParse(parts[parts.Length - 1].Trim(), CultureInfo.GetCultureInfo("de-CH"), DateTimeStyles.None, out DateTime d) ? d : (DateTime?)null;
        }

        /// <summary>
        /// The used rows of the first sheet below the header: below the row whose first cell is
        /// headerText, or below the first row when headerText is null.
        /// </summary>
        private static List<object[]> ReadRows(string file, string headerText)
        {
            // After a read error the error is shown, and the rows collected so far, possibly none,
            // are returned.
            var rows = new List<object[]>();
            Application app = null;
            try
            {
                app = StartExcel();
                var wb = app.Workbooks.Open(file, ReadOnly: true);
                // A used range of a single cell gives a scalar rather than an array, so such a
                // sheet is read as empty, just like a sheet with no values.
                if (((Worksheet)wb.Worksheets[1]).UsedRange.Value2 is object[,] values)
                {
                    // Excel arrays are 1-based, so the bounds are read from the array rather than
                    // assumed.
                    var first = values.GetLowerBound(0);
                    // When no row has the header text in its first cell, first runs past the last
                    // row and no rows are returned.
                    if (headerText != null)
                        while (first <= values.GetUpperBound(0) && Convert.ToString(values[first, values.GetLowerBound(1)]) != headerText) first++;
                    // Each row is copied into a 0-based array, so index 0 in Text is the first
                    // used column.
                    for (var r = first + 1; r <= values.GetUpperBound(0); r++)
                        rows.Add(Enumerable.Range(values.GetLowerBound(1), values.GetLength(1)).Select(c => values[r, c]).ToArray());
                }
                wb.Close(false);
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Die Excel-Datei konnte nicht gelesen werden", ex);
            }
            finally
            {
                Quit(app);
            }
            return rows;
        }

        /// <summary>
        /// An index beyond the row or an empty cell gives null. Other values are formatted with the
        /// current culture and trimmed; for example, a number cell 4711 gives "4711".
        /// </summary>
        private static string Text(object[] row, int index) => index < row.Length && row[index] != null ? Convert.ToString(row[index], CultureInfo.CurrentCulture).Trim() : null;


        /// <summary>
        /// Shared by the Word-based conversions. open supplies the document, either opened from the
        /// file or newly built, and the PDF path is fixed before it runs.
        /// </summary>
        private static bool WordExport(string file, out string result, Func<Word.Application, Word.Document> open)
        {
            result = Path.ChangeExtension(file, ".pdf");
            Word.Application app = null;
            try
            {
                app = StartWord();
                var doc = open(app);
                // The PDF is written to the path derived from the source file, not from the
                // document, so a newly built document exports beside the picture.
                doc.ExportAsFixedFormat(result, Word.WdExportFormat.wdExportFormatPDF);
                doc.Close(false);
                return File.Exists(result);
            }
            catch (Exception ex)
            {
                BDEMessage.ShowError("Die Datei konnte nicht in PDF umgewandelt werden", ex);
                return false;
            }
            finally
            {
                if (app != null) app.Quit(false);
                ReleaseObject(app);
            }
        }

        #endregion
    }
}
