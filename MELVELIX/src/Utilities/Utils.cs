using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using BDEModel;
using MELVELIX.Properties;
using MELVELIX.Reporting;
using MELVELIX.Service;
using MELVELIX.View;
using MELVELIX.ViewModel;
using Telerik.Reporting;
using ReportProcessor = Telerik.Reporting.Processing.ReportProcessor;
using Telerik.Windows.Documents.Proofing;
using DragEventArgs = Telerik.Windows.DragDrop.DragEventArgs;
using Image = System.Drawing.Image;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// Shared state of the running program (the logged-in user and his rights, the open windows,
    /// the loading flags) and the helpers used all over the program.
    /// </summary>
    public static class Utils
    {
        public enum DragDropSourceWindow { ArtikelWindow, ProjektWindow }

        #region Logged-in user (filled by the login)

        public static string UserName { get; set; }
        public static string UserPwd { get; set; }
        public static int UserId { get; set; }
        public static int PerId { get; set; }
        public static int? AdrId { get; set; }
        public static int? KundeId { get; set; }
        public static int StandortId { get; set; }
        public static bool isGlobalAdmin { get; set; }
        public static List<v_profileaction> ProfileList { get; set; } = new List<v_profileaction>();
        public static List<int> KundeStandorte { get; set; } = new List<int>();
        public static List<int> KundeMitarbeiter { get; set; } = new List<int>();
        public static List<int> KundeProjekte { get; set; } = new List<int>();
        public static List<v_mobilienberechtigung> UserMobilien { get; set; } = new List<v_mobilienberechtigung>();
        public static double? PerMaxAnzahlStd { get; set; }
        public static double? PerMaxAnzahlWeekStd { get; set; }
        public static bool MittagessenCheck { get; set; } = true;
        public static int AnzSperrtage { get; set; }
        public static bool ChangeArtikelAllowed { get; set; }

        /// <summary>
        /// Project statuses the user may book hours on: txt_id to txt_sys, see InitBuchungsStati.
        /// </summary>
        public static Dictionary<int, string> BuchungStatusDic { get; private set; } = new Dictionary<int, string>();

        #endregion

        #region Program state

        public static bool DesignMode { get; set; }
        public static bool isBDE { get; set; } = true;
        public static bool isKiKartei { get; set; }
        public static bool isClosing { get; set; }
        public static bool attachProjectWindow { get; set; }
        public static bool ProjektdatenLoaded { get; set; }
        public static bool artikelLoaded { get; set; }
        public static bool artikelLoading { get; set; }
        public static bool projekteLoading { get; set; }
        public static bool projekteComplete { get; set; }
        public static bool AbnehmerArtikel { get; set; }
        public static bool artikelWindowWasOpenInProj { get; set; }
        public static MainWindowViewModel mainWindowViewModel { get; set; }
        public static MainWindowViewModel GotoAdressModel { get; set; }
        public static View.wochenplanungWindow wochenplanungWindow { get; set; }
        public static ArtikelWindow artikelWindow { get; set; }
        public static Constants.OutlookBarActions RecyclingTreeMode { get; set; }
        public static Dictionary<int, v_stundencheckAlle> StundenCheckDic { get; set; }
        public static Dictionary<int, ProjektOfferteViewModel> ProjektOfferteViewModelDic { get; } = new Dictionary<int, ProjektOfferteViewModel>();

        /// <summary>
        /// Drag and drop between the article window and the project windows.
        /// </summary>
        public static DragDropSourceWindow DragDropSource { get; set; }
        public static Artikel SelectedArtikel { get; set; }
        public static ProjektArtikelListItem SelectedProjektArtikel { get; set; }

        /// <summary>
        /// What the send button of a report preview mails: the report (or the file already
        /// written), its file name, project, address for the recipients and whether a payment
        /// slip goes with it.
        /// </summary>
        public static IReportDocument SendReport { get; set; }
        public static string ReportFileName { get; set; }
        public static string SendDateiName { get; set; }
        public static int SendProjId { get; set; }
        public static int SendAdrId { get; set; }
        public static bool SendEz { get; set; }
        public static OfferteArtikelDataSource OfferteReportSource { get; set; }
        public static OfferteArtikelDataSource OfferteSubreportSource { get; set; }

        /// <summary>
        /// Shown instead of an amount when the template hides the prices.
        /// </summary>
        public const string PriceHolder = "";

        private static bool? _isCyrania;
        public static bool isCYRANIA => (_isCyrania ?? (_isCyrania = TableTxt.GetTxt("config", "kundenname").txt_name?.ToLower() == "cyrania")).Value;

        #endregion

        #region Article window

        private static bool _isArtikelWindowNeeded;
        private static bool _isArtikelWindowHidden;

        /// <summary>
        /// Set while a project window wants the article window; the window is opened once and then
        /// only shown or hidden.
        /// </summary>
        public static bool isArtikelWindowNeeded
        {
            get => _isArtikelWindowNeeded;
            set { _isArtikelWindowNeeded = value; UpdateArtikelWindow(); }
        }

        /// <summary>
        /// Switched by the user in the project window.
        /// </summary>
        public static bool isArtikelWindowHidden
        {
            get => _isArtikelWindowHidden;
            set { _isArtikelWindowHidden = value; UpdateArtikelWindow(); }
        }

        public static string ShowArtikelWindowLabel => isArtikelWindowHidden ? "Artikelfenster einblenden" : "Artikelfenster ausblenden";

        private static void UpdateArtikelWindow()
        {
            if (isClosing) return;
            if (isArtikelWindowNeeded && !isArtikelWindowHidden)
            {
                if (artikelWindow == null) artikelWindow = new ArtikelWindow { DataContext = mainWindowViewModel?.ArtikelContext };
                mainWindowViewModel?.ArtikelContext.ShowArtikelRoots();
                artikelWindow.Show();
            }
            else artikelWindow?.Hide();
        }

        #endregion

        #region Background loading

        /// <summary>
        /// Thread start of the background load: reads the articles and their prices into the
        /// caches of TableArt, builds the article tree, then marks the articles as loaded.
        /// </summary>
        public static void loadArtikelBackground()
        {
            try
            {
                artikelLoading = true;
                _ = TableArt.AllArtikel;
                _ = TableArt.Preise;
                mainWindowViewModel?.LoadArtikelTree();
            }
            catch (Exception ex)
            {
                LogText("loadArtikelBackground()", ex);
            }
            finally
            {
                artikelLoading = false;
                artikelLoaded = true;
            }
        }

        /// <summary>
        /// Waits until the background load of the articles is done.
        /// </summary>
        public static void waitForArtikel()
        {
            while (!artikelLoaded) Thread.Sleep(100);
        }

        /// <summary>
        /// Waits until the projects of the panel bar are loaded; with busy the wait cursor shows.
        /// </summary>
        public static void waitForProjekte(bool busy)
        {
            if (busy) BusyIndicator.SetBusy();
            while (projekteLoading) Thread.Sleep(100);
        }

        #endregion

        #region Rights, statuses and lock dates

        /// <summary>
        /// Hours may be booked on active offers and on orders up to the order status set for the
        /// user (aktiv, calc, bill, pay, close in this order). The offer status comes first, so
        /// position 1 repeats the system name "aktiv" of the order.
        /// </summary>
        public static void InitBuchungsStati(int auftragstatusId)
        {
            var dic = new Dictionary<int, string> { [TableTxt.GetOfferteStatusAktivId()] = TableTxt.OfferteStatusAktiv };
            var stati = new[]
            {
                (TableTxt.GetAuftragStatusAktivId(), TableTxt.AuftragStatusAktiv),
                (TableTxt.GetAuftragStatusKalkulationId(), TableTxt.AuftragStatusKalkulation),
                (TableTxt.GetAuftragStatusAbrechnungId(), TableTxt.AuftragStatusAbrechnung),
                (TableTxt.GetAuftragStatusZahlungseingangId(), TableTxt.AuftragStatusZahlungseingang),
                (TableTxt.GetAuftragStatusGeschlossenId(), TableTxt.AuftragStatusGeschlossen)
            };
            foreach (var (id, sys) in stati)
            {
                dic[id] = sys;
                if (id == auftragstatusId) break;
            }
            BuchungStatusDic = dic;
        }

        /// <summary>
        /// Unreleased hours up to this date lock the project tab: today less the configured days
        /// (config "SperrtageStundenprüfungProjekt").
        /// </summary>
        public static DateTime GetSperrDate()
        {
            return DateTime.Today.AddDays(-TableTxt.GetConfigSperrtageProjekt());
        }

        /// <summary>
        /// First date on which the user may still book: today less his lock days. Without lock
        /// days every date is open.
        /// </summary>
        public static DateTime GetBuchungDate()
        {
            return AnzSperrtage > 0 ? DateTime.Today.AddDays(-AnzSperrtage) : DateTime.MinValue;
        }

        /// <summary>
        /// A month may be booked while its last day is not before the booking date.
        /// </summary>
        public static bool IsBuchungErlaubt(DateTime month)
        {
            return new DateTime(month.Year, month.Month, 1).AddMonths(1) > GetBuchungDate();
        }

        public static bool IsProjektleiter(int projId)
        {
            return DBService.BDE.v_projektleiterHelp.Where(o => o.proj_id == projId && o.per_id == PerId).FirstOrDefault() != null;
        }

        public static bool IsOfferte(int? statusId)
        {
            return statusId == TableTxt.GetOfferteStatusAktivId() || statusId == TableTxt.GetOfferteStatusAbsageId() || statusId == TableTxt.GetOfferteStatusAuftragId();
        }

        /// <summary>
        /// Hours of another person need that person's password. No check for one's own hours.
        /// </summary>
        public static bool CheckUserPassword(int? perId, string name)
        {
            if (perId == PerId) return true;
            var user = DBService.BDE.user.Where(u => u.per_id == perId).FirstOrDefault();
            if (user == null)
            {
                BDEMessage.ShowError("Dieser Mitarbeiter hat kein Benutzerkonto zugeordnet!");
                return false;
            }
            var window = new ChangeWindow { Title = "Passworteingabe", Label = $"Bitte geben Sie das Passwort von '{name}' ein:", PasswordMode = true, SaveButttonLabel = "OK", AcceptReturn = true };
            window.ShowDialog();
            var saved = window.Saved;
            var ok = saved && window.Input == user.user_passwort;
            window.Close();
            if (saved && !ok) BDEMessage.ShowError("Das Passwort ist falsch!");
            return ok;
        }

        /// <summary>
        /// Stores the chosen payment slip printer on the logged-in user.
        /// </summary>
        public static void SetEzPrinter(string printerName, string serverName)
        {
            var user = DBService.BDE.user.Where(o => o.user_id == UserId).FirstOrDefault();
            if (user == null) return;
            user.user_ezPrinterName = printerName;
            user.user_ezServerName = serverName;
            DBService.BDE.UpdateObject(user);
            DBService.BDE.SaveChanges();
        }

        #endregion

        #region Hours and dates

        /// <summary>
        /// Target and calculated hours of a day at the user's site: the day's entry of the site
        /// calendar, else the site's weekday values.
        /// </summary>
        public static void GetSollArbeitsstunden(DateTime date, out double soll, out double calc)
        {
            var tag = date.Date;
            var pt = DBService.BDE.stdpt.Where(o => o.standort_id == StandortId && o.stdpt_datum == tag).FirstOrDefault();
            if (pt != null)
            {
                soll = pt.stdpt_sollstd ?? 0;
                calc = pt.stdpt_calcstd ?? 0;
                return;
            }
            soll = calc = 0;
            var s = DBService.BDE.sollstunden.Where(o => o.standort_id == StandortId).FirstOrDefault();
            if (s == null) return;
            switch (date.DayOfWeek)
            {
                case DayOfWeek.Monday: soll = s.sollstunden_moSoll; calc = s.sollstunden_moCalc; break;
                case DayOfWeek.Tuesday: soll = s.sollstunden_diSoll; calc = s.sollstunden_diCalc; break;
                case DayOfWeek.Wednesday: soll = s.sollstunden_miSoll; calc = s.sollstunden_miCalc; break;
                case DayOfWeek.Thursday: soll = s.sollstunden_doSoll; calc = s.sollstunden_doCalc; break;
                case DayOfWeek.Friday: soll = s.sollstunden_frSoll; calc = s.sollstunden_frCalc; break;
                case DayOfWeek.Saturday: soll = s.sollstunden_saSoll; calc = s.sollstunden_saCalc; break;
                default: soll = s.sollstunden_soSoll; calc = s.sollstunden_soCalc; break;
            }
        }

        /// <summary>
        /// Monday to Sunday of the week of date.
        /// </summary>
        public static void GetWeekRange(DateTime date, out DateTime von, out DateTime bis)
        {
            von = date.Date.AddDays(-(((int)date.DayOfWeek + 6) % 7));
            bis = von.AddDays(6);
        }

        public static int getWochenNr(this DateTime date)
        {
            return CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(date, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
        }

        public static DateTime getStartOfDay(this DateTime date) => date.Date;

        public static DateTime getEndOfDay(this DateTime date) => date.Date.AddDays(1).AddSeconds(-1);

        /// <summary>
        /// Holiday hours as days (config "StdFerientag" hours a day). The KiKartei keeps hours.
        /// </summary>
        public static double? GetFerienDay(double? stunden)
        {
            var stdProTag = TableTxt.GetStdProFerientag();
            return isKiKartei || stunden == null || stdProTag == 0 ? stunden : stunden / stdProTag;
        }

        /// <summary>
        /// VAT rate in percent of the project's VAT table valid on date (today without a date).
        /// </summary>
        public static double GetMWST(int projId, DateTime? date)
        {
            var tag = (date ?? DateTime.Today).Date;
            var headId = DBService.BDE.proj.Where(o => o.proj_id == projId).FirstOrDefault()?.mwsthead_id;
            if (headId == null) return 0;
            return DBService.BDE.mwst.Where(o => o.mwsthead_id == headId && o.mwst_von <= tag && o.mwst_bis >= tag).FirstOrDefault()?.mwst_satz ?? 0;
        }

        #endregion

        #region Rounding

        /// <summary>
        /// Rounds to 5 Rappen, e.g. 10.77 gives 10.75; no value counts as 0.
        /// </summary>
        public static double Round05(double? value) => Math.Round((value ?? 0) * 20, MidpointRounding.AwayFromZero) / 20;

        /// <summary>
        /// Rounds to 10 Rappen, e.g. 10.76 gives 10.80; no value counts as 0.
        /// </summary>
        public static double Round10(double? value) => Math.Round((value ?? 0) * 10, MidpointRounding.AwayFromZero) / 10;

        /// <summary>
        /// Rounds to the given decimals, e.g. cents for euro amounts; no value counts as 0.
        /// </summary>
        public static double RoundNull(double? value, int digits) => Math.Round(value ?? 0, digits, MidpointRounding.AwayFromZero);

        #endregion

        #region Texts

        /// <summary>
        /// The text with a space after it; empty text gives "".
        /// </summary>
        public static string GetTextWithSpace(this string text) => string.IsNullOrEmpty(text) ? "" : text + " ";

        public static string GetTextWithNewLine(this string text) => string.IsNullOrEmpty(text) ? "" : text + Environment.NewLine;

        public static string GetText(string text) => text ?? "";

        /// <summary>
        /// The non-empty parts joined with a space, e.g. "8000" and "Zürich" give "8000 Zürich", or
        /// just "Zürich" without a postal code.
        /// </summary>
        public static string GetTextWithSpace(string text1, string text2) => Join(" ", text1, text2);

        public static string GetLabelTextWithSpace(string label, string text) => Join(" ", label, text);

        public static string GetTextWithSlash(string text1, string text2) => Join(" / ", text1, text2);

        public static string GetTextWithComma(string text1, string text2) => Join(", ", text1, text2);

        private static string Join(string separator, string text1, string text2)
        {
            return string.Join(separator, new[] { text1, text2 }.Where(o => !string.IsNullOrWhiteSpace(o)).Select(o => o.Trim()));
        }

        public static string GetPerGuiName(int? perNr, string name) => GetLabelTextWithSpace(perNr?.ToString(), name);

        /// <summary>
        /// The name is written surname first, as adr_name is.
        /// </summary>
        public static string GetPerGuiName(int? perNr, string vorname, string nachname) => GetPerGuiName(perNr, GetLabelTextWithSpace(nachname, vorname));

        public static string GetProjektGuiName(proj item) => GetLabelTextWithSpace(item.proj_nr, item.proj_name);

        /// <summary>
        /// Company, else surname and first name, then the place, e.g. "Meier AG, Zürich".
        /// </summary>
        public static string GetKundenName(string firma, string vorname, string nachname, string wohnort)
        {
            return GetTextWithComma(string.IsNullOrWhiteSpace(firma) ? GetLabelTextWithSpace(nachname, vorname) : firma, wohnort);
        }

        /// <summary>
        /// Name of a recycling partner: company or person, then postal code and place.
        /// </summary>
        public static string GetRecName(adr adr)
        {
            var name = string.IsNullOrWhiteSpace(adr.adr_firma) ? GetLabelTextWithSpace(adr.adr_nachname, adr.adr_vorname) : adr.adr_firma;
            return GetTextWithComma(name, GetLabelTextWithSpace(adr.adr_plz, adr.adr_wohnort));
        }

        /// <summary>
        /// Customer master data of the ticket's project: the customer's address, phone and e-mail.
        /// </summary>
        public static string GetKundenInfo(v_ticket ticket)
        {
            var a = GetAdr(FindProjAdr(ticket.proj_id, Constants.AdressType.kunde)?.adr_id);
            if (a == null) return ticket.kundeName;
            var zeilen = AdressZeilen(a, null);
            if (!string.IsNullOrWhiteSpace(a.adr_telefonG)) zeilen.Add("Tel: " + a.adr_telefonG);
            if (!string.IsNullOrWhiteSpace(a.adr_mobil)) zeilen.Add("Mobile: " + a.adr_mobil);
            if (!string.IsNullOrWhiteSpace(a.adr_emailG)) zeilen.Add(a.adr_emailG);
            return string.Join(Environment.NewLine, zeilen);
        }

        /// <summary>
        /// Breaks the text at spaces into lines of at most width characters; a longer word stays
        /// whole on its own line.
        /// </summary>
        public static string WordWrap(string text, int width, string newLine)
        {
            var lines = new List<string>();
            var line = "";
            foreach (var word in text.Split(' '))
            {
                if (line.Length > 0 && line.Length + 1 + word.Length > width)
                {
                    lines.Add(line);
                    line = word;
                }
                else line = line.Length == 0 ? word : line + " " + word;
            }
            lines.Add(line);
            return string.Join(newLine, lines);
        }

        /// <summary>
        /// Plain text of an HTML description: line and paragraph ends become line breaks, tags go,
        /// entities are decoded.
        /// </summary>
        public static string HtmlToText(string html)
        {
            if (string.IsNullOrEmpty(html)) return "";
            var text = Regex.Replace(html, @"<\s*(br|/p|/div|/li)\s*/?\s*>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<[^>]*>", "");
            return WebUtility.HtmlDecode(text).Trim();
        }

        /// <summary>
        /// Removes the characters a file or folder name may not hold.
        /// </summary>
        public static string RemoveIlegaleCharackter(this string name)
        {
            return new string((name ?? "").Where(c => !Path.GetInvalidFileNameChars().Contains(c)).ToArray());
        }

        /// <summary>
        /// Name of a stored document: characters a file name or SharePoint forbids become "_".
        /// </summary>
        public static string GetDokName(string name)
        {
            var forbidden = Path.GetInvalidFileNameChars().Concat("~#%&*{}:<>?/\\|\"").ToArray();
            return new string((name ?? "").Select(c => forbidden.Contains(c) ? '_' : c).ToArray()).Trim().Trim('.');
        }

        /// <summary>
        /// True while no address of the internet category uses this e-mail yet.
        /// </summary>
        public static bool CheckInternetAdress(this string email)
        {
            if (string.IsNullOrWhiteSpace(email)) return true;
            var internet = TableAdr.AlleAdrKat.Where(o => o.kat_id == TableKat.InternetId).Select(o => o.adr_id).ToList();
            return !TableAdr.AlleAdressen.Any(a => internet.Contains(a.adr_id) && string.Equals(a.adr_emailG, email.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Value of a measurement formula with + - * / and brackets, e.g. "2*(3+4.5)" gives 15;
        /// an empty or broken formula gives null.
        /// </summary>
        public static double? ParseExpression(string expression)
        {
            if (string.IsNullOrWhiteSpace(expression)) return null;
            var pos = 0;
            try
            {
                var value = ParseSum(expression, ref pos);
                return pos == expression.Length && !double.IsInfinity(value) && !double.IsNaN(value) ? value : (double?)null;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        private static double ParseSum(string s, ref int pos)
        {
            var value = ParseProduct(s, ref pos);
            while (pos < s.Length && (s[pos] == '+' || s[pos] == '-'))
                value = s[pos++] == '+' ? value + ParseProduct(s, ref pos) : value - ParseProduct(s, ref pos);
            return value;
        }

        private static double ParseProduct(string s, ref int pos)
        {
            var value = ParseFactor(s, ref pos);
            while (pos < s.Length && (s[pos] == '*' || s[pos] == '/'))
                value = s[pos++] == '*' ? value * ParseFactor(s, ref pos) : value / ParseFactor(s, ref pos);
            return value;
        }

        private static double ParseFactor(string s, ref int pos)
        {
            if (pos < s.Length && (s[pos] == '-' || s[pos] == '+')) return s[pos++] == '-' ? -ParseFactor(s, ref pos) : ParseFactor(s, ref pos);
            if (pos < s.Length && s[pos] == '(')
            {
                pos++;
                var value = ParseSum(s, ref pos);
                if (pos >= s.Length || s[pos++] != ')') throw new FormatException();
                return value;
            }
            var start = pos;
            while (pos < s.Length && (char.IsDigit(s[pos]) || s[pos] == '.')) pos++;
            return double.Parse(s.Substring(start, pos - start), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
        }

        #endregion

        #region Addresses and report templates

        private static adr GetAdr(int? adrId) => adrId.HasValue && TableAdr.AlleAdressenDic.TryGetValue(adrId.Value, out var a) ? a : null;

        /// <summary>
        /// The project address of a kind: the customer (one without address type first), or the
        /// address of type shipping, invoice or site management; the invoice address belongs to
        /// the customer category.
        /// </summary>
        private static projadr FindProjAdr(int projId, Constants.AdressType typ)
        {
            var kundeId = TableKat.KundeId;
            if (typ == Constants.AdressType.kunde)
            {
                var list = DBService.BDE.projadr.Where(o => o.proj_id == projId && o.kat_id == kundeId).ToList();
                return list.FirstOrDefault(o => o.adrtyp_id == null) ?? list.FirstOrDefault();
            }
            var typId = typ == Constants.AdressType.versand ? TableAdr.VersandTypId : typ == Constants.AdressType.rechnung ? TableAdr.RechnungTypId : TableAdr.BauleitungTypId;
            if (typId == null) return null;
            var adressen = DBService.BDE.projadr.Where(o => o.proj_id == projId && o.adrtyp_id == typId).ToList();
            return typ == Constants.AdressType.rechnung ? adressen.FirstOrDefault(o => o.kat_id == kundeId) : adressen.FirstOrDefault();
        }

        /// <summary>
        /// Address lines without gaps: company, salutation and name (of the contact person if
        /// there is one), street, post box, postal code and place.
        /// </summary>
        private static List<string> AdressZeilen(adr a, adr kontakt)
        {
            var person = kontakt ?? a;
            return new[]
                {
                    a.adr_firma,
                    GetLabelTextWithSpace(person.adr_anrede, GetLabelTextWithSpace(person.adr_vorname, person.adr_nachname)),
                    a.adr_strasse,
                    a.adr_postfach,
                    GetLabelTextWithSpace(a.adr_plz, a.adr_wohnort)
                }
                .Where(o => !string.IsNullOrWhiteSpace(o)).ToList();
        }

        /// <summary>
        /// The five address lines of a project address, the salutation of the letter ("Sehr
        /// geehrter Herr Muster") and the contact person; all empty without such an address.
        /// </summary>
        public static void GetAdresse(int projId, Constants.AdressType typ, out string adr1, out string adr2, out string adr3, out string adr4, out string adr5, out string geehrt, out string ansprechperson)
        {
            var pa = FindProjAdr(projId, typ);
            GetAdresse(GetAdr(pa?.adr_id), GetAdr(pa?.adr_id_ansprech), out adr1, out adr2, out adr3, out adr4, out adr5, out geehrt, out ansprechperson);
        }

        private static void GetAdresse(adr a, adr kontakt, out string adr1, out string adr2, out string adr3, out string adr4, out string adr5, out string geehrt, out string ansprechperson)
        {
            var zeilen = a == null ? new List<string>() : AdressZeilen(a, kontakt);
            string Zeile(int i) => i < zeilen.Count ? zeilen[i] : "";
            adr1 = Zeile(0);
            adr2 = Zeile(1);
            adr3 = Zeile(2);
            adr4 = Zeile(3);
            adr5 = Zeile(4);
            var person = kontakt ?? a;
            var anrede = person?.adr_anrede?.Trim() ?? "";
            if (anrede.StartsWith("Herr") && !string.IsNullOrWhiteSpace(person.adr_nachname)) geehrt = $"Sehr geehrter {anrede} {person.adr_nachname}";
            else if (anrede.StartsWith("Frau") && !string.IsNullOrWhiteSpace(person.adr_nachname)) geehrt = $"Sehr geehrte {anrede} {person.adr_nachname}";
            else geehrt = a == null ? "" : "Sehr geehrte Damen und Herren";
            ansprechperson = person == null ? "" : GetLabelTextWithSpace(person.adr_vorname, person.adr_nachname);
        }

        /// <summary>
        /// The invoice address of the project as for GetAdresse, plus the debtor of the QR bill
        /// (name, street, postal code, place). Returns the address id, null without an invoice
        /// address.
        /// </summary>
        public static int? GetRechnungsadresse(int projId, out string adr1, out string adr2, out string adr3, out string adr4, out string adr5, out string geehrt, out string ansprechperson, out string qrName, out string qrStrasse, out string qrPlz, out string qrOrt)
        {
            var pa = FindProjAdr(projId, Constants.AdressType.rechnung);
            var a = GetAdr(pa?.adr_id);
            GetAdresse(a, GetAdr(pa?.adr_id_ansprech), out adr1, out adr2, out adr3, out adr4, out adr5, out geehrt, out ansprechperson);
            qrName = a == null ? "" : string.IsNullOrWhiteSpace(a.adr_firma) ? GetLabelTextWithSpace(a.adr_vorname, a.adr_nachname) : a.adr_firma;
            qrStrasse = a?.adr_strasse ?? "";
            qrPlz = a?.adr_plz ?? "";
            qrOrt = a?.adr_wohnort ?? "";
            return a?.adr_id;
        }

        /// <summary>
        /// The address as one line, e.g. for a selection list.
        /// </summary>
        public static string GetAdresse(int adrId)
        {
            var a = GetAdr(adrId);
            return a == null ? "" : string.Join(", ", AdressZeilen(a, null));
        }

        /// <summary>
        /// The address as a block of lines, e.g. for the accounting.
        /// </summary>
        public static string GetAdresseFormatiert(int adrId)
        {
            var a = GetAdr(adrId);
            return a == null ? "" : string.Join(Environment.NewLine, AdressZeilen(a, null));
        }

        /// <summary>
        /// Fills the placeholders of a document template (see Constants and the template
        /// tooltip). The result is the finished text; textDok is the text to store on the
        /// document: its dates are fixed, the address and project placeholders stay and are filled
        /// again the next time.
        /// </summary>
        public static string ReplaceReportAdr(string text,
            string adr1, string adr2, string adr3, string adr4, string adr5,
            string versand1, string versand2, string versand3, string versand4, string versand5,
            string rechnung1, string rechnung2, string rechnung3, string rechnung4, string rechnung5,
            string bauleitung1, string bauleitung2, string bauleitung3, string bauleitung4, string bauleitung5,
            string projekt, string teilprojekt, int teilprojektId, string pl, string plTelefon, string plEmail,
            string geehrt, string ansprechperson, DateTime datum, out string textDok)
        {
            if (string.IsNullOrEmpty(text))
            {
                textDok = text;
                return text;
            }
            var datumText = Regex.Replace(text, @"\{\+(\d+)\}", m => datum.AddDays(int.Parse(m.Groups[1].Value)).ToString("dd.MM.yyyy"));
            foreach (var token in new[] { Constants.DDDD, Constants.DDD, Constants.DD, Constants.MMMM, Constants.MMM, Constants.MM, Constants.YYYY, Constants.YY })
                datumText = datumText.Replace(token, datum.ToString(token.Trim('{', '}')));
            textDok = datumText;
            var werte = new Dictionary<string, string>
            {
                [Constants.Adr1] = adr1, [Constants.Adr2] = adr2, [Constants.Adr3] = adr3, [Constants.Adr4] = adr4, [Constants.Adr5] = adr5,
                [Constants.AdrVersand1] = versand1, [Constants.AdrVersand2] = versand2, [Constants.AdrVersand3] = versand3, [Constants.AdrVersand4] = versand4, [Constants.AdrVersand5] = versand5,
                [Constants.AdrRechnung1] = rechnung1, [Constants.AdrRechnung2] = rechnung2, [Constants.AdrRechnung3] = rechnung3, [Constants.AdrRechnung4] = rechnung4, [Constants.AdrRechnung5] = rechnung5,
                [Constants.AdrBauleitung1] = bauleitung1, [Constants.AdrBauleitung2] = bauleitung2, [Constants.AdrBauleitung3] = bauleitung3, [Constants.AdrBauleitung4] = bauleitung4, [Constants.AdrBauleitung5] = bauleitung5,
                [Constants.Proj] = projekt, [Constants.TProj] = teilprojekt, [Constants.TProjId] = teilprojektId.ToString(),
                [Constants.PL] = pl, [Constants.PLTel] = plTelefon, [Constants.PLEmail] = plEmail,
                [Constants.Gee] = geehrt, [Constants.AnsprechPer] = ansprechperson
            };
            return werte.Aggregate(datumText, (s, w) => s.Replace(w.Key, w.Value ?? ""));
        }

        /// <summary>
        /// Fills the payment placeholders of the footer: payment period and date, discount period,
        /// date, percent, amount, total after discount and net amount.
        /// </summary>
        public static string ReplaceReportBez(string text, string frist, string zDatum, string sFrist, string zsDatum, string sProzent, string total, string sBetrag, string sTotal, string sNettoBetrag)
        {
            if (string.IsNullOrEmpty(text)) return text;
            return text.Replace(Constants.Frist, frist).Replace(Constants.ZDatum, zDatum).Replace(Constants.SFrist, sFrist).Replace(Constants.ZsDatum, zsDatum)
                .Replace(Constants.SProz, sProzent).Replace(Constants.Total, total).Replace(Constants.SBetrag, sBetrag).Replace(Constants.STotal, sTotal)
                .Replace(Constants.SNettoBetrag, sNettoBetrag);
        }

        #endregion

        #region Project helpers

        /// <summary>
        /// The offer view model of a sub-project; one instance for each sub-project is kept until
        /// the cache is cleared.
        /// </summary>
        public static ProjektOfferteViewModel GetProjektOfferteViewModel(int projId, int projstruktId)
        {
            if (ProjektOfferteViewModelDic.TryGetValue(projstruktId, out var vm)) return vm;
            vm = new ProjektOfferteViewModel();
            vm.UpdateTab(projId, projstruktId);
            ProjektOfferteViewModelDic[projstruktId] = vm;
            return vm;
        }

        /// <summary>
        /// Payment period of a new project: the one given, else the one of the template project,
        /// else the configured default (config "zahlungsfrist").
        /// </summary>
        public static int? GetZahlungsfrist(proj templateProj, int? zahlungsfrist)
        {
            return zahlungsfrist ?? templateProj?.proj_fristrg ?? TableTxt.GetZahlungsfrist();
        }

        /// <summary>
        /// Icon of a sub-project in the navigation: without time entry a stopped clock, a
        /// supplement (idFrom set) the supplement icon, else the icon of its offer or order status.
        /// </summary>
        public static string GetProjektIcon(int? statusId, int? idFrom, bool keineStundenerfassung)
        {
            string icon;
            if (keineStundenerfassung) icon = "stopclock.ico";
            else if (idFrom != null) icon = "document_add.png";
            else if (statusId == TableTxt.GetAuftragStatusAktivId()) icon = "worker.ico";
            else if (statusId == TableTxt.GetAuftragStatusKalkulationId()) icon = "worker_calc.ico";
            else if (statusId == TableTxt.GetAuftragStatusAbrechnungId()) icon = "worker_abrechnen.ico";
            else if (statusId == TableTxt.GetAuftragStatusZahlungseingangId()) icon = "worker_zahlung.ico";
            else if (statusId == TableTxt.GetAuftragStatusGeschlossenId()) icon = "worker_disabled.ico";
            else if (statusId == TableTxt.GetOfferteStatusAbsageId()) icon = "document_error.ico";
            else if (statusId == TableTxt.GetOfferteStatusAuftragId()) icon = "document_ok.ico";
            else icon = "document.ico";
            return "/MELVELIX;component/images/" + icon;
        }

        /// <summary>
        /// A project article may be dropped into the article master only as an article, and only
        /// onto a node that is no article, area, movable or work type.
        /// </summary>
        public static bool IsDropArtikelAllowed(Artikel artikel, ProjektArtikelListItem projektArtikel)
        {
            return artikel != null && artikel.Art.txt_art_id != TableTxt.GetArtId() && artikel.Art.txt_art_id != TableTxt.GetBereichId()
                   && artikel.Art.txt_art_id != TableTxt.GetMobilieId() && artikel.Art.txt_art_id != TableTxt.GetArbeitsartId()
                   && projektArtikel != null && projektArtikel.ItemType == Constants.ProjektArtikelListItemType.Artikel;
        }

        /// <summary>
        /// Takes a project article into the article master below the given node and saves it.
        /// </summary>
        public static void ArtikelIntoStamm(Artikel ziel, ProjektArtikelListItem projektArtikel)
        {
            var neu = new Artikel
            {
                Art = new art
                {
                    art_name = projektArtikel.ProjartikelName,
                    art_nr = projektArtikel.ProjartikelNummer,
                    art_beschreibung = projektArtikel.ArtBeschreibung,
                    art_ekp = projektArtikel.ProjartikelEkp,
                    art_gkz = projektArtikel.ProjartikelGkz,
                    art_selbstkosten = projektArtikel.Selbstkosten,
                    txt_einheit_id = projektArtikel.EinheitId,
                    txt_art_id = TableTxt.GetArtId(),
                    art_idto = ziel.Art.art_id,
                    art_aktiv = true
                },
                Parent = ziel
            };
            neu.SaveArtikel();
            SortedNameInsert(ziel.Childs, neu);
            ziel.IsExpanded = true;
        }

        #endregion

        #region Recycling prices

        /// <summary>
        /// Offers of the buyers per raw material: raw material id, buyer article id, container id
        /// (0 without) to the price of the offer.
        /// </summary>
        public static Dictionary<int, Dictionary<int, Dictionary<int, PreisHelper>>> AbnehmerArtikelPreise { get; } = new Dictionary<int, Dictionary<int, Dictionary<int, PreisHelper>>>();

        private static ObservableCollection<recmarge> _regMargen;

        /// <summary>
        /// The quantity margins, shared by all views, read once.
        /// </summary>
        public static ObservableCollection<recmarge> RegMargen => _regMargen ?? (_regMargen = new ObservableCollection<recmarge>(DBService.BDE.recmarge.OrderBy(o => o.recmarge_von).ToList()));

        /// <summary>
        /// Rebuilds the offers of all buyer articles for the given valuation date.
        /// </summary>
        public static void UpdateAllAbnehmerArtikelPreise(DateTime datum)
        {
            AbnehmerArtikelPreise.Clear();
            foreach (var item in TableArt.ArtikelDictionary.Values.OfType<RecAbnehmerArtikelItem>().ToList())
                UpdateAbnehmerArtikelPreise(item, datum);
        }

        public static void UpdateAbnehmerArtikelPreise(RecAbnehmerArtikelItem item)
        {
            if (item != null) UpdateAbnehmerArtikelPreise(item, DateTime.Today);
        }

        /// <summary>
        /// The offer of a buyer article is the sum of its components; each container component
        /// makes an offer of its own with its price on top, as RecPreisSumme shows. The raw
        /// material is the one of the component that carries it. Inactive articles offer nothing.
        /// </summary>
        private static void UpdateAbnehmerArtikelPreise(RecAbnehmerArtikelItem item, DateTime datum)
        {
            foreach (var roh in AbnehmerArtikelPreise.Values) roh.Remove(item.Art.art_id);
            if (!item.Art.art_aktiv) return;
            var rohId = item.Childs.FirstOrDefault(o => o.Art.art_id_rohmaterial.HasValue)?.Art.art_id_rohmaterial ?? 0;
            var summe = item.Childs.Where(o => !(o.Art.art_gebinde ?? false)).Select(o => PreisAm(o, datum)).Where(o => o != null).ToList();
            var angebote = new Dictionary<int, PreisHelper>();
            var gebindeListe = item.Childs.Where(o => o.Art.art_gebinde ?? false).ToList();
            if (!gebindeListe.Any()) angebote[0] = NewPreisHelper(item, null, summe, datum);
            foreach (var gebinde in gebindeListe)
                angebote[gebinde.Art.art_idfrom ?? 0] = NewPreisHelper(item, gebinde, summe.Concat(new[] { PreisAm(gebinde, datum) }.Where(o => o != null)).ToList(), datum);
            if (!AbnehmerArtikelPreise.TryGetValue(rohId, out var abnehmer)) AbnehmerArtikelPreise[rohId] = abnehmer = new Dictionary<int, Dictionary<int, PreisHelper>>();
            abnehmer[item.Art.art_id] = angebote;
        }

        private static PreisHelper NewPreisHelper(RecAbnehmerArtikelItem item, Artikel gebinde, List<preis> preise, DateTime datum)
        {
            return new PreisHelper
            {
                ArtikelId = item.Art.art_id,
                GebindeId = gebinde?.Art.art_idfrom ?? 0,
                Abnehmer = item.Abnehmer,
                Gebinde = gebinde?.RecName ?? "",
                ActPreis = preise.Sum(o => o.preis_bereinigt ?? o.preis_value ?? 0),
                Bewertungsdatum = datum,
                GültigAb = preise.Any() ? preise.Max(o => o.preis_datumVon) : datum,
                ChangeDate = preise.Any() ? preise.Max(o => o.preis_changeDate) : (DateTime?)null
            };
        }

        /// <summary>
        /// The price of an article valid on the date: the last one started by then.
        /// </summary>
        private static preis PreisAm(Artikel artikel, DateTime datum)
        {
            return artikel.Preis?.PreisList.Where(o => o.preis_datumVon.Date <= datum).OrderBy(o => o.preis_datumVon).ThenBy(o => o.preis_changeDate).LastOrDefault()
                   ?? artikel.Preis?.ActualPreis;
        }

        public static void DeleteAbnehmerArtikelPreise(int rohmaterialId, int artId)
        {
            if (AbnehmerArtikelPreise.TryGetValue(rohmaterialId, out var abnehmer)) abnehmer.Remove(artId);
        }

        /// <summary>
        /// Price of a raw material article: the offer of its chosen buyer and container, else the
        /// cheapest offer; null without offers.
        /// </summary>
        public static PreisHelper GetArtikelPrice(Artikel artikel)
        {
            if (artikel?.Art == null || !AbnehmerArtikelPreise.TryGetValue(artikel.Art.art_id_rohmaterial ?? artikel.Art.art_id, out var abnehmer)) return null;
            if (abnehmer.TryGetValue(artikel.Art.art_id_abnehmer ?? 0, out var gebinde) && gebinde.TryGetValue(artikel.Art.art_id_gebinde ?? 0, out var gewählt)) return gewählt;
            return abnehmer.Values.SelectMany(o => o.Values).Where(o => o.ActPreis != null).OrderBy(o => o.ActPreis).FirstOrDefault();
        }

        /// <summary>
        /// Margin for a price from the quantity margins: the one with the highest "von" not above
        /// the amount of the price; the margin amount is that percentage of it.
        /// </summary>
        public static void GetMarge(double preis, out double? margeProzent, out double? margeBetrag)
        {
            var betrag = Math.Abs(preis);
            margeProzent = RegMargen.Where(o => (o.recmarge_von ?? 0) <= betrag).OrderBy(o => o.recmarge_von ?? 0).LastOrDefault()?.recmarge_marge;
            margeBetrag = betrag * margeProzent / 100.0;
        }

        /// <summary>
        /// Line of the price history: date, price, exchange rate and user.
        /// </summary>
        public static string GetPreisLog(double? preis, double? kurs)
        {
            return $"D={DateTime.Now:yyyy.MM.dd HH:mm},P={preis},K={kurs},U={UserId}";
        }

        public static void ShowPreisliste(Artikel artikel)
        {
            if (artikel?.Preis == null) return;
            new PreislisteWindow { DataContext = new PreislisteViewModel(artikel), Owner = System.Windows.Application.Current?.MainWindow }.ShowDialog();
        }

        /// <summary>
        /// Inserts the article before the first sibling whose shown name sorts after it: RecName
        /// for a recycling node, the article name for a plain one.
        /// </summary>
        public static void SortedNameInsert(ObservableCollection<Artikel> list, Artikel artikel)
        {
            var index = list.TakeWhile(o => string.Compare(o.RecName ?? o.ArtGuiName, artikel.RecName ?? artikel.ArtGuiName, StringComparison.CurrentCultureIgnoreCase) <= 0).Count();
            list.Insert(index, artikel);
        }

        /// <summary>
        /// Inserts the article after the siblings of the same or a lower sort number.
        /// </summary>
        public static void SortedPosInsert(ObservableCollection<Artikel> list, Artikel artikel)
        {
            var index = list.TakeWhile(o => (o.Art.art_sort ?? int.MaxValue) <= (artikel.Art.art_sort ?? int.MaxValue)).Count();
            list.Insert(index, artikel);
        }

        #endregion

        #region Files, images and paths

        /// <summary>
        /// Address of the SharePoint site of the documents (setting SharepointURL), ending in "/".
        /// </summary>
        public static string GetSharepointURL()
        {
            var url = Settings.Default.SharepointURL ?? "";
            return url.EndsWith("/") ? url : url + "/";
        }

        /// <summary>
        /// The SharePoint site as a network path (WebDAV), to which the stored document paths are
        /// appended, e.g. https://host/sites/bde/ gives \\host@SSL\DavWWWRoot\sites\bde.
        /// </summary>
        public static string GetDokBasisPath()
        {
            var uri = new Uri(GetSharepointURL());
            var host = uri.Host + (uri.Scheme == Uri.UriSchemeHttps ? "@SSL" : "") + (uri.IsDefaultPort ? "" : "@" + uri.Port);
            return @"\\" + host + @"\DavWWWRoot" + Uri.UnescapeDataString(uri.AbsolutePath).TrimEnd('/').Replace('/', '\\');
        }

        /// <summary>
        /// Own folder in the user's temp folder for report images and rescue files, ending in a
        /// separator.
        /// </summary>
        public static string GetTmpPath()
        {
            var path = Path.Combine(Path.GetTempPath(), "MELVELIX");
            Directory.CreateDirectory(path);
            return path + Path.DirectorySeparatorChar;
        }

        private static string ImagePath(string name) => Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? "", "images", name);

        /// <summary>
        /// A picture of the images folder beside the program, e.g. a report header; null if it is
        /// missing.
        /// </summary>
        public static Image GetImage(string name)
        {
            var path = ImagePath(name ?? "");
            if (!File.Exists(path)) return null;
            using (var stream = new MemoryStream(File.ReadAllBytes(path))) return new Bitmap(stream);
        }

        public static Uri GetImageSrc(string name) => new Uri("pack://application:,,,/MELVELIX;component/images/" + name);

        public static bool IsImage(string file)
        {
            var ext = (Path.GetExtension(file) ?? "").ToLower();
            return new[] { ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".tif", ".tiff" }.Contains(ext);
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindExecutable(string file, string directory, StringBuilder result);

        /// <summary>
        /// Program registered for the file, "" if none.
        /// </summary>
        public static string FindExe(string file)
        {
            var result = new StringBuilder(1024);
            return (long)FindExecutable(file, null, result) > 32 ? result.ToString() : "";
        }

        /// <summary>
        /// A picture larger than the upload size is made smaller (PNG stays PNG, else JPEG); any
        /// other file comes back unchanged.
        /// </summary>
        public static Stream ResizeImage(Stream stream, bool isPng)
        {
            var buffer = new MemoryStream();
            stream.CopyTo(buffer);
            return new MemoryStream(ResizeImage(buffer.ToArray(), 1920, 1920, isPng));
        }

        /// <summary>
        /// Scales a picture down into maxWidth x maxHeight, keeping its proportions.
        /// </summary>
        public static byte[] ResizeImage(byte[] data, int maxWidth, int maxHeight, bool isPng)
        {
            try
            {
                using (var source = Image.FromStream(new MemoryStream(data)))
                {
                    var factor = Math.Min((double)maxWidth / source.Width, (double)maxHeight / source.Height);
                    if (factor >= 1) return data;
                    using (var bitmap = new Bitmap((int)(source.Width * factor), (int)(source.Height * factor)))
                    {
                        using (var g = Graphics.FromImage(bitmap))
                        {
                            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                            g.DrawImage(source, 0, 0, bitmap.Width, bitmap.Height);
                        }
                        var result = new MemoryStream();
                        bitmap.Save(result, isPng ? ImageFormat.Png : ImageFormat.Jpeg);
                        return result.ToArray();
                    }
                }
            }
            catch (ArgumentException)
            {
                return data;
            }
        }

        /// <summary>
        /// Mails or attachments dragged from Outlook, written to the temp folder.
        /// </summary>
        public static StringCollection GetOutlookDoks(DragEventArgs e)
        {
            var files = new StringCollection();
            var dataObject = new OutlookDataObject((System.Windows.IDataObject)e.Data);
            var names = (string[])dataObject.GetData("FileGroupDescriptorW");
            var contents = (MemoryStream[])dataObject.GetData("FileContents");
            if (names == null || contents == null) return files;
            for (var i = 0; i < names.Length && i < contents.Length; i++)
            {
                var file = Path.Combine(Path.GetTempPath(), GetDokName(names[i]));
                File.WriteAllBytes(file, contents[i].ToArray());
                files.Add(file);
            }
            return files;
        }

        private static RadDictionary _dictionary;

        /// <summary>
        /// Swiss German spelling dictionary (de-CH.tdf beside the program); null without it.
        /// </summary>
        public static RadDictionary GetDic()
        {
            if (_dictionary != null) return _dictionary;
            var path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? "", "de-CH.tdf");
            if (!File.Exists(path)) return null;
            var dictionary = new RadDictionary();
            using (var stream = File.OpenRead(path)) dictionary.Load(stream);
            return _dictionary = dictionary;
        }

        #endregion

        #region Reports

        /// <summary>
        /// Writes the report as PDF.
        /// </summary>
        public static void SaveReport(IReportDocument report, string filename)
        {
            var result = new ReportProcessor().RenderReport("PDF", new InstanceReportSource { ReportDocument = report }, null);
            File.WriteAllBytes(filename, result.DocumentBytes);
        }

        /// <summary>
        /// Prints the report on the printer chosen in the print dialog.
        /// </summary>
        public static void PrintReport(IReportDocument report)
        {
            var dialog = new System.Windows.Forms.PrintDialog();
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;
            new ReportProcessor { PrintController = new System.Drawing.Printing.StandardPrintController() }
                .PrintReport(new InstanceReportSource { ReportDocument = report }, dialog.PrinterSettings);
        }

        #endregion

        #region Program information and log

        public static string GetVersion() => Assembly.GetExecutingAssembly().GetName().Version.ToString();

        public static void ShowInfo()
        {
            BDEMessage.ShowInfo($"MELVELIX Version {GetVersion()}{Environment.NewLine}Server: {Settings.Default.WebserviceURI}"
                                + (string.IsNullOrEmpty(UserName) ? "" : $"{Environment.NewLine}Benutzer: {UserName}"));
        }

        private static readonly object LogLock = new object();

        private static string LogFile => GetTmpPath() + "MELVELIX.log";

        /// <summary>
        /// Writes a line with time and user to the log file in the temp folder.
        /// </summary>
        public static void LogText(string text)
        {
            WriteLog($"{DateTime.Now:dd.MM.yyyy HH:mm:ss} {UserName}: {text}");
        }

        public static void LogText(string text, Exception ex)
        {
            LogText(ex == null ? text : text + Environment.NewLine + ex);
        }

        /// <summary>
        /// A line of a tree dump, without time.
        /// </summary>
        public static void LogTree(string text)
        {
            WriteLog(text);
        }

        /// <summary>
        /// Empties the log file.
        /// </summary>
        public static void LogReset()
        {
            lock (LogLock)
            {
                try { File.WriteAllText(LogFile, ""); }
                catch (IOException) { }
            }
        }

        private static void WriteLog(string line)
        {
            System.Diagnostics.Debug.WriteLine(line);
            lock (LogLock)
            {
                try { File.AppendAllText(LogFile, line + Environment.NewLine); }
                catch (IOException) { }
            }
        }

        #endregion
    }
}
