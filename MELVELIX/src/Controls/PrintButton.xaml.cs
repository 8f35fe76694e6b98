/*
 * Prints the report held by Utilities.Print.RepViewer and then calls Utilities.Print.UpdateStati,
 * without creating any payment slip afterwards.
 */
#pragma warning disable 1591

namespace MELVELIX.Controls
{
    using System.Drawing.Printing;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Forms;
    using Service;
    using Telerik.Reporting.Processing;
    using Utilities;
    using PrintDialog = System.Windows.Forms.PrintDialog;

    /// <summary>
    /// Interaction logic for PrintButton.xaml
    /// </summary>
    public partial class PrintButton : System.Windows.Controls.UserControl
    {
        public PrintButton()
        {
            InitializeComponent();
        }
        private void Print(object sender, RoutedEventArgs e)
        {
            BusyIndicator.SetBusy();

            // With Prirero the user picks the printer, preset to two copies, and a cancel returns
            // before UpdateStati runs.
            if (TableTxt.Prirero)
            {
                var printDialog = new PrintDialog { PrinterSettings = { Copies = 2 } };

                if (printDialog.ShowDialog() != DialogResult.OK) return;
                var pc = new StandardPrintController();
                var rp = new ReportProcessor {PrintController = pc};
                // The dialog's PrinterSettings are passed on, so the chosen printer and copy count
                // apply.
                rp.PrintReport(Utilities.Print.RepViewer.ReportSource, printDialog.PrinterSettings);
            }
            else
            {
                // Without Prirero the viewer's own print is used.
                Utilities.Print.RepViewer.PrintReport();
            }
            Utilities.Print.UpdateStati();
        }
    }
}
