/*
 * Creates only the invoice slip through Print.CreateRechnung(true), with a tooltip chosen by
 * TableTxt.QrCode. Visibility comes from the shared Print.IsEzVisible flag when the control loads.
 */
#pragma warning disable 1591

namespace MELVELIX.Controls
{
    using System.Windows;
    using Utilities;

    /// <summary>
    /// Interaction logic for PrintEzButton.xaml
    /// </summary>
    public partial class PrintEzButton : System.Windows.Controls.UserControl
    {
        public PrintEzButton()
        {
            this.InitializeComponent();
            Button.ToolTip = Service.TableTxt.QrCode ? "Nur QR-Rechnung drucken" : "Nur Einzahlungsschein drucken";
        }
        private void PrintEz(object sender, RoutedEventArgs e) 
        {
            BusyIndicator.SetBusy();
            Print.CreateRechnung(true);
        }

        private void RadButton_Loaded(object sender, RoutedEventArgs e)
        {
            Visibility = Print.IsEzVisible ? Visibility.Visible : Visibility.Collapsed;
            // Reset after reading, so the flag covers only this load.
            Print.IsEzVisible = false;
        }
    }
}
