/*
 * Prints the report held by Print.RepViewer, then marks the printed documents through
 * Print.UpdateStati. When TableTxt.Prirero is set, printing goes through a printer dialog and a
 * Telerik ReportProcessor; otherwise the viewer prints the report itself. For invoice and Akonto
 * document types it then also creates a QR bill or an Einzahlungsschein, chosen by
 * TableTxt.QrCode. Visibility is read on load from the shared Print.IsAllVisible flag.
 */
#pragma warning disable 1591

namespace MELVELIX.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Forms;
    using Utilities;

    /// <summary>
    /// Interaction logic for PrintAllButton.xaml
    /// </summary>
    public partial class PrintAllButton : System.Windows.Controls.UserControl
    {
        public PrintAllButton()
        {
            this.InitializeComponent();
            Button.ToolTip = Service.TableTxt.QrCode ? "Report mit QR-Rechnung drucken" : "Report mit Einzahlungsschein drucken";
        }
        private void PrintEz(object sender, RoutedEventArgs e)
        {
            BusyIndicator.SetBusy();

            // With Prirero the user picks the printer, preset to two copies; cancelling returns
            // before statuses are updated or a slip is created.
            if (Service.TableTxt.Prirero)
            {
                var printDialog = new System.Windows.Forms.PrintDialog { PrinterSettings = { Copies = 2 } };

                if (printDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;
                // StandardPrintController prints without the progress dialog that Windows Forms
                // printing shows by default.
                var pc = new System.Drawing.Printing.StandardPrintController();
                var rp = new Telerik.Reporting.Processing.ReportProcessor();
                rp.PrintController = pc;
                rp.PrintReport(Print.RepViewer.ReportSource, printDialog.PrinterSettings);
            }
            else
            {
                Print.RepViewer.PrintReport();
            }

            Print.UpdateStati();

            // The null-conditional keeps a missing Dok from throwing when its type is compared.
            if (Print.Dok?.txt_doktype_id == Service.TableTxt.GetRechnungDokId() ||
                Print.Dok?.txt_doktype_id == Service.TableTxt.GetAkontoDokId())
            {
                if (Service.TableTxt.QrCode)
                    Print.QRCodeErzeugen(true);
                else
                    Print.EinzahlungsscheinErzeugen(true, false);
            }
        }

        private void RadButton_Loaded(object sender, RoutedEventArgs e)
        {
            this.Visibility = Print.IsAllVisible ? Visibility.Visible : Visibility.Collapsed;
            // The flag is reset right after it is read, so it covers only this load; a later load
            // stays collapsed unless the flag is set again.
            Print.IsAllVisible = false;
        }
    }
}
