/*
 * Dialog for choosing an invoice address when splitting an invoice; Saved tells the opener whether
 * the choice was confirmed.
 */
namespace MELVELIX.View;

using System.Windows;
using Utilities;
using ViewModel;

public partial class SplitRechnungWindow {
    public bool Saved { get; set; }

    public SplitRechnungWindow() {
        InitializeComponent();
    }

    private void SaveClick(object sender, RoutedEventArgs e) {
        // Without a selected address the dialog stays open and Saved stays false, as it also does
        // on cancel.
        if (DataContext is not SplitRechnungViewModel vm || vm.SelectedItem == null) {
            BDEMessage.ShowInfo("Bitte wählen Sie eine Rechnungsadresse aus!");
        } else {
            Saved = true;
            Close();
        }
    }

    private void CancelClick(object sender, RoutedEventArgs e) {
        Close();
    }
}
