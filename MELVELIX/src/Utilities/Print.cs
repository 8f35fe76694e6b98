/*
 * Keeps the state of the report that is open for printing in static properties, which callers set
 * before calling the slip methods, and builds the Swiss payment slip of its invoice. Erzeugen
 * computes the reference with its check digit, the amount split into francs and rappen and, for
 * the orange slip, the coding line. It stores these nine fields joined by '|' in dok_ez and saves
 * the document. CreateSlip lays the fields out on a 210 × 105 mm canvas, as text for the orange
 * slip or with a generated QR code, and PrintSlip or SlipToPdf output it. PrintRechnung rebuilds a
 * slip from the stored fields and saves nothing.
 */
using BDEModel;
using MELVELIX.Service;
using QRCoder;
using System;
using System.IO;
using System.Linq;
using System.Printing;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Telerik.ReportViewer.Wpf;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// State of the report window that is open for printing, and the payment slip of its
    /// invoice: the orange slip (ESR) or, with the config "qrCode", the QR bill.
    /// </summary>
    public static class Print
    {
        // Device-independent pixels per millimetre.
        private const double Mm = 96 / 25.4;

        public static ReportViewer RepViewer { get; set; }
        public static bool IsAllVisible { get; set; }
        public static bool IsEzVisible { get; set; }
        public static string Titel { get; set; }
        public static dok Dok { get; set; }
        public static int? AdrId { get; set; }
        public static int MandantId { get; set; }
        public static string KundenName { get; set; }
        public static string Auftrag { get; set; }
        public static string QrName { get; set; }
        public static string QrStrasse { get; set; }
        public static string QrPlz { get; set; }
        public static string QrOrt { get; set; }
        public static DateTime? QrZahlbarBis { get; set; }

        /// <summary>
        /// A printed document counts as sent: its status becomes Versand with today's status date.
        /// </summary>
        public static void UpdateStati()
        {
            var versandId = TableTxt.GetDokStatusVersandId();
            // Returns early for no document, an unsaved one (id 0) or one already marked as sent,
            // so printing again doesn't move the status date.
            if (Dok == null || Dok.dok_id == 0 || Dok.txt_status_id == versandId) return;
            Dok.txt_status_id = versandId;
            Dok.dok_statusDatum = DateTime.Now;
            lock (TableLock.dok_lock)
            {
                DBService.BDE.UpdateObject(Dok);
                DBService.BDE.SaveChanges();
            }
            // Announces the changed document only after it has been saved.
            UpdateEvents.ChangeProjektDokument(Dok, Dok.dok_id);
        }

        /// <summary>
        /// Computes the slip of the current invoice and keeps its fields in dok_ez, so it can be
        /// printed again later. Prints it on the payment slip printer when print is set; with pdf
        /// it returns the path of a PDF of the slip, otherwise "".
        /// </summary>
        public static string EinzahlungsscheinErzeugen(bool print, bool pdf) => Erzeugen(TableTxt.QrCode, print, pdf);

        /// <summary>
        /// Always builds a QR bill, whatever the qrCode config says, and never a PDF.
        /// </summary>
        public static void QRCodeErzeugen(bool print) => Erzeugen(true, print, false);

        /// <summary>
        /// The returned path, always "" here because pdf is false, is dropped.
        /// </summary>
        public static void CreateRechnung(bool print) => EinzahlungsscheinErzeugen(print, false);

        /// <summary>
        /// Prints a slip again from the fields stored in dok_ez. An account that starts with
        /// letters is an IBAN, so the slip is a QR bill.
        /// </summary>
        public static void PrintRechnung(string konto, string franken, string rappen, string name, string strasse, string ort, string referenz, string kodierzeile, string mitteilung)
        {
            // Uses the order in which Erzeugen stores dok_ez: account, francs, rappen, name,
            // street, place, reference, coding line, message.
            var daten = new[] { konto, franken, rappen, name, strasse, ort, referenz, kodierzeile, mitteilung };
            // konto.Any() keeps an empty account from being indexed; such an account gives an
            // orange slip.
            PrintSlip(CreateSlip(daten, konto.Any() && char.IsLetter(konto[0])), name);
        }

        public static void ShowInstalledFonts()
        {
            // One message with the names of all installed font families, sorted.
            BDEMessage.ShowInfo(string.Join(Environment.NewLine, Fonts.SystemFontFamilies.Select(o => o.Source).OrderBy(o => o)));
        }

        private static string Erzeugen(bool qr, bool print, bool pdf)
        {
            var mandant = DBService.BDE.mandant.Where(o => o.mandant_id == MandantId).FirstOrDefault();
            // Without a document, its client or an invoice amount nothing is stored or printed,
            // and the result is "".
            if (Dok == null || mandant == null || Dok.dok_rechnungsBetrag == null) return "";
            // Rounded to rappen, so the francs and rappen split below sees at most two decimals.
            var betrag = Math.Round((decimal)Dok.dok_rechnungsBetrag.Value, 2);
            // Reference: ESR id, document id with leading zeros to 26 digits, check digit.
            var esrId = mandant.mandant_esrid ?? "";
            // With esrId "12" and dok_id 1234 the id is padded to 24 digits, giving 26 digits; the
            // check digit makes 27.
            var referenz = esrId + Dok.dok_id.ToString().PadLeft(26 - esrId.Length, '0');
            referenz += Pruefziffer(referenz);
            // The QR bill uses the QR-IBAN from the config, the orange slip the client's own
            // account.
            var konto = qr ? TableTxt.GetTxt("config", "qrIban").txt_name : mandant.mandant_konto;
            // An amount of 1234.50 gives "1234" and "50". '|' is replaced by a space in every
            // field, so the joined dok_ez splits back into exactly nine fields.
            var daten = new[]
            {
                konto, Math.Floor(betrag).ToString("0"), ((int)(betrag * 100 % 100)).ToString("00"), QrName ?? KundenName, QrStrasse,
                ((QrPlz ?? "") + " " + (QrOrt ?? "")).Trim(), FormatReferenz(referenz), qr ? "" : Kodierzeile(betrag, referenz, konto), Auftrag
            }.Select(o => (o ?? "").Replace('|', ' ')).ToArray();
            Dok.dok_ez = string.Join("|", daten);
            // The fields are set even when nothing is printed; an unsaved document (id 0) keeps
            // them only in memory.
            if (Dok.dok_id != 0)
            {
                lock (TableLock.dok_lock)
                {
                    DBService.BDE.UpdateObject(Dok);
                    DBService.BDE.SaveChanges();
                }
            }
            if (!print && !pdf) return "";
            var slip = CreateSlip(daten, qr);
            // With both flags the same canvas is printed first and then rendered to PDF.
            if (print) PrintSlip(slip, Titel);
            return pdf ? SlipToPdf(slip) : "";
        }

        /// <summary>
        /// Check digit of the Swiss payment slip (modulo 10, recursive).
        /// </summary>
        private static int Pruefziffer(string zahl)
        {
            int[] tabelle = { 0, 9, 4, 6, 8, 2, 7, 1, 3, 5 };
            var uebertrag = 0;
            // The carry runs through the table digit by digit; spaces and other non-digits are
            // skipped.
            foreach (var c in zahl.Where(char.IsDigit))
                uebertrag = tabelle[(uebertrag + c - '0') % 10];
            // (10 - carry) % 10 turns a final carry of 0 into check digit 0 rather than 10.
            return (10 - uebertrag) % 10;
        }

        /// <summary>
        /// Groups of five digits from the right, e.g. "12 00000 00000 00000 00000 01234".
        /// </summary>
        private static string FormatReferenz(string referenz)
        {
            var sb = new StringBuilder();
            for (var i = 0; i < referenz.Length; i++)
            {
                // A space goes before each position whose remaining length is a multiple of five,
                // so a 27-digit reference begins with a group of two.
                if (i > 0 && (referenz.Length - i) % 5 == 0) sb.Append(' ');
                sb.Append(referenz[i]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Coding line of the orange slip: type 01, amount in Rappen (10 digits) with check digit,
        /// reference, and the account "01-12345-6" as 010123456.
        /// </summary>
        private static string Kodierzeile(decimal betrag, string referenz, string konto)
        {
            // 1234.50 gives "010000123450": type "01" and 123450 rappen padded to 10 digits.
            var belegart = "01" + ((long)(betrag * 100)).ToString().PadLeft(10, '0');
            var teile = (konto ?? "").Split('-');
            // An account that doesn't split into three dash-separated parts is used as it stands.
            var teilnehmer = teile.Length == 3 ? teile[0].PadLeft(2, '0') + teile[1].PadLeft(6, '0') + teile[2] : konto;
            // The reference comes in unformatted, with the check digit Erzeugen already added.
            return belegart + Pruefziffer(belegart) + ">" + referenz + "+ " + teilnehmer + ">";
        }

        /// <summary>
        /// The slip, 210 × 105 mm: receipt on the left, payment part on the right.
        /// </summary>
        private static FrameworkElement CreateSlip(string[] d, bool qr)
        {
            // All positions below are millimetres from the slip's top left; Place and Text convert
            // them.
            var canvas = new Canvas { Width = 210 * Mm, Height = 105 * Mm, Background = Brushes.White };
            var betrag = d[1] + "." + d[2];
            var zahlbarDurch = d[3] + "\n" + d[4] + "\n" + d[5];
            if (qr)
            {
                // The creditor data is read here, so a slip reprinted from dok_ez shows the
                // current client name and config address.
                var mandant = DBService.BDE.mandant.Where(o => o.mandant_id == MandantId).FirstOrDefault();
                var zahlbarAn = d[0] + "\n" + mandant?.mandant_name + "\n" + TableTxt.GetTxt("config", "qrStrasse").txt_name + "\n" + TableTxt.GetTxt("config", "qrPlzOrt").txt_name;
                Text(canvas, "Empfangsschein", 5, 5, 11, true);
                Text(canvas, "Konto / Zahlbar an\n" + zahlbarAn + "\n\nReferenz\n" + d[6] + "\n\nZahlbar durch\n" + zahlbarDurch, 5, 12, 8);
                Text(canvas, "Währung   Betrag\nCHF          " + betrag, 5, 78, 8);
                Text(canvas, "Zahlteil", 67, 5, 11, true);
                var image = QrImage(d, mandant?.mandant_name);
                if (image != null) Place(canvas, new Image { Source = image, Width = 46 * Mm, Height = 46 * Mm }, 67, 17);
                // The black square with a white cross made of two bars is centred at 90 × 40 mm,
                // the middle of the 46 mm code placed at 67 × 17.
                Place(canvas, new Rectangle { Width = 7 * Mm, Height = 7 * Mm, Fill = Brushes.Black }, 86.5, 36.5);
                Place(canvas, new Rectangle { Width = 1.2 * Mm, Height = 4 * Mm, Fill = Brushes.White }, 89.4, 38);
                Place(canvas, new Rectangle { Width = 4 * Mm, Height = 1.2 * Mm, Fill = Brushes.White }, 88, 39.4);
                Text(canvas, "Währung   Betrag\nCHF          " + betrag, 67, 68, 10);
                Text(canvas, "Konto / Zahlbar an\n" + zahlbarAn + "\n\nReferenz\n" + d[6] + "\n\nZusätzliche Informationen\n" + d[8] + "\n\nZahlbar durch\n" + zahlbarDurch, 118, 5, 10);
            }
            else
            {
                // The orange slip prints account and amount twice, on the receipt at x = 5 and on
                // the payment part at x = 66.
                foreach (var x in new[] { 5.0, 66.0 })
                {
                    Text(canvas, d[0], x + 7, 42, 11);
                    Text(canvas, d[1].PadLeft(8) + "   " + d[2], x, 50, 12);
                }
                Text(canvas, d[6], 5, 58, 8);
                Text(canvas, zahlbarDurch, 5, 64, 9);
                Text(canvas, d[6], 125, 34, 11);
                Text(canvas, zahlbarDurch, 125, 48, 10);
                Text(canvas, d[8], 125, 20, 9);
                // The coding line is set in its own font, not Arial.
                Text(canvas, d[7], 70, 88, 12, false, "OCR-B 10 BT");
            }
            return canvas;
        }

        private static BitmapImage QrImage(string[] d, string kreditor)
        {
            try
            {
                var plzOrt = TableTxt.GetTxt("config", "qrPlzOrt").txt_name ?? "";
                var trenner = plzOrt.IndexOf(' ');
                // A config place such as "3000 Bern" splits at the first space into postcode and
                // town; without a space all of it becomes the postcode.
                var creditor = new PayloadGenerator.SwissQrCode.Contact(kreditor, trenner > 0 ? plzOrt.Substring(0, trenner) : plzOrt, trenner > 0 ? plzOrt.Substring(trenner + 1) : "", "CH", TableTxt.GetTxt("config", "qrStrasse").txt_name, null);
                var debitor = new PayloadGenerator.SwissQrCode.Contact(d[3], QrPlz ?? "", QrOrt ?? "", "CH", d[4], null);
                // Spaces are removed from IBAN and reference because FormatReferenz grouped them,
                // and the amount is parsed with the invariant culture so '.' reads as the decimal
                // point.
                var payload = new PayloadGenerator.SwissQrCode(
                    new PayloadGenerator.SwissQrCode.Iban(d[0].Replace(" ", ""), PayloadGenerator.SwissQrCode.Iban.IbanType.QrIban),
                    PayloadGenerator.SwissQrCode.Currency.CHF, creditor,
                    new PayloadGenerator.SwissQrCode.Reference(PayloadGenerator.SwissQrCode.Reference.ReferenceType.QRR, d[6].Replace(" ", ""), PayloadGenerator.SwissQrCode.Reference.ReferenceTextType.QrReference),
                    new PayloadGenerator.SwissQrCode.AdditionalInformation(d[8], null), debitor, decimal.Parse(d[1] + "." + d[2], System.Globalization.CultureInfo.InvariantCulture));
                // Error correction level M, 20 pixels per module.
                var png = new PngByteQRCode(new QRCodeGenerator().CreateQrCode(payload.ToString(), QRCodeGenerator.ECCLevel.M)).GetGraphic(20);
                var image = new BitmapImage();
                image.BeginInit();
                // OnLoad reads the whole PNG at EndInit, so the image no longer needs the stream.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = new MemoryStream(png);
                image.EndInit();
                return image;
            }
            catch (Exception ex)
            {
                // Any failure in building the payload or picture is shown, and the slip is then
                // drawn without a QR code.
                BDEMessage.ShowError("Der QR-Code konnte nicht erstellt werden", ex);
                return null;
            }
        }

        private static void Text(Canvas canvas, string text, double x, double y, double size, bool bold = false, string font = "Arial")
        {
            // Sizes are given in points and converted to device-independent pixels, 96 per inch
            // against 72 points per inch.
            Place(canvas, new TextBlock { Text = text, FontSize = size * 96 / 72, FontFamily = new FontFamily(font), FontWeight = bold ? FontWeights.Bold : FontWeights.Normal }, x, y);
        }

        private static void Place(Canvas canvas, UIElement element, double x, double y)
        {
            Canvas.SetLeft(element, x * Mm);
            Canvas.SetTop(element, y * Mm);
            canvas.Children.Add(element);
        }

        private static void Layout(FrameworkElement slip)
        {
            // Measures and arranges with the top margin added to the height, so a slip moved down
            // keeps its full height.
            slip.Measure(new Size(slip.Width, slip.Height + slip.Margin.Top));
            slip.Arrange(new Rect(0, 0, slip.Width, slip.Height + slip.Margin.Top));
            slip.UpdateLayout();
        }

        /// <summary>
        /// Prints on the user's payment slip printer with the stored print ticket, moved down by
        /// the user's top position in mm; without such a printer the print dialog asks.
        /// </summary>
        private static void PrintSlip(FrameworkElement slip, string titel)
        {
            var user = TableUser.Users.FirstOrDefault(o => o.UserId == Utils.UserId)?.User;
            var dlg = new PrintDialog();
            if (!string.IsNullOrEmpty(user?.user_ezPrinterName))
            {
                // With a configured printer no dialog appears; an empty server name means the
                // local print server.
                var server = string.IsNullOrEmpty(user.user_ezServerName) ? new LocalPrintServer() : new PrintServer(user.user_ezServerName);
                dlg.PrintQueue = server.GetPrintQueue(user.user_ezPrinterName);
                // The stored ticket is XML text, read back through a stream.
                if (!string.IsNullOrEmpty(TableTxt.EzPrinterTicket))
                    dlg.PrintTicket = new PrintTicket(new MemoryStream(Encoding.UTF8.GetBytes(TableTxt.EzPrinterTicket)));
            }
            else if (dlg.ShowDialog() != true) return;
            // The top position is in mm; 3 moves the slip down about 11.3 pixels.
            slip.Margin = new Thickness(0, (user?.user_ezPrinterTopPos ?? 0) * Mm, 0, 0);
            Layout(slip);
            dlg.PrintVisual(slip, titel ?? "Einzahlungsschein");
        }

        /// <summary>
        /// Renders the slip at 300 dpi and converts the picture to a PDF in the temp folder.
        /// </summary>
        private static string SlipToPdf(FrameworkElement slip)
        {
            Layout(slip);
            // 210 mm is about 793.7 pixels at 96 dpi; times 300/96 that gives a bitmap 2480 pixels
            // wide.
            var bitmap = new RenderTargetBitmap((int)(slip.Width * 300 / 96), (int)(slip.Height * 300 / 96), 300, 300, PixelFormats.Pbgra32);
            bitmap.Render(slip);
            // Each call writes to the same temp file, overwriting the one before.
            var png = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Einzahlungsschein.png");
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (var fs = File.Create(png)) encoder.Save(fs);
            // An empty string tells the caller the conversion failed.
            return Office.ImageToPDF(png, out string pdf) ? pdf : "";
        }
    }
}
