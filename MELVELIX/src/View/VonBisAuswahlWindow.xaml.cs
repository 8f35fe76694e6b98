/*
 * Dialog that collects a Von–Bis date range in a VonBisAuswahlViewModel. OK closes only for a
 * valid range. Cancel resets both dates to DateTime(1, 1, 1), and Window_Closing does the same for
 * any close that neither button started, using _isNotCloseButtonClicked to tell them apart.
 */
using System;
using System.ComponentModel;
using System.Windows;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;

namespace MELVELIX.View {
    /// <summary>
    /// VonBisAuswahlWindow
    /// </summary>
    public partial class VonBisAuswahlWindow : Window {

        /// <summary>
        /// Set true just before a button calls Close, so Window_Closing can tell button closes from
        /// the title bar or other closes.
        /// </summary>
        private bool _isNotCloseButtonClicked = false;

        public VonBisAuswahlWindow() {
            InitializeComponent();
            Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;
        }

        private void OkClick(object sender, RoutedEventArgs e) {
            VonBisAuswahlViewModel viewModel = this.DataContext as VonBisAuswahlViewModel;
            if (viewModel != null) {
                // A reversed range shows an error and keeps the window open; equal dates pass.
                if (viewModel.Von > viewModel.Bis) {
                    BDEMessage.ShowError("Der Endtermin liegt vor dem Starttermin!");
                } else {
                    // TimeSpan.Days counts whole days: a span of 31 days closes directly, 32 days
                    // needs confirmation, and 31 days plus 23 hours still counts as 31. Declining
                    // keeps the window open.
                    if ((viewModel.Bis - viewModel.Von).Days > 31) {
                        bool confirmed = BDEMessage.ShowQuestion("Sollen wirklich Stunden für mehr als 31 Tage eingetragen werden?");
                        if (!confirmed) return;
                    }
                    _isNotCloseButtonClicked = true;
                    Close();
                }
            }
        }

        private void CancelClick(object sender, RoutedEventArgs e) {
            VonBisAuswahlViewModel viewModel = this.DataContext as VonBisAuswahlViewModel;
            viewModel.Von = new DateTime(1, 1, 1);
            viewModel.Bis = new DateTime(1, 1, 1);
            _isNotCloseButtonClicked = true;
            Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e) {
            // A close not started by OK or Cancel, such as the title bar button, resets both dates
            // the same way Cancel does.
            if (!_isNotCloseButtonClicked) {
                VonBisAuswahlViewModel viewModel = this.DataContext as VonBisAuswahlViewModel;
                viewModel.Von = new DateTime(1, 1, 1);
                viewModel.Bis = new DateTime(1, 1, 1);
            }
        }
    }
}
