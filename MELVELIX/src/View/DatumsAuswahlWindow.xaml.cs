using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;

namespace MELVELIX.View
{
    /// <summary>
    /// Calendar for picking the working days of a temporary worker. OK hands the marked days to
    /// the view model; a cancel leaves one day of year 1 there, which the caller reads as no
    /// change.
    /// </summary>
    public partial class DatumsAuswahlWindow : Window
    {
        private readonly DatumsAuswahlViewModel _model;
        private bool _ok;

        public DatumsAuswahlWindow(DatumsAuswahlViewModel model)
        {
            InitializeComponent();
            Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;
            _model = model;
            _model.Kalender = Kalender;
            DataContext = model;
        }

        private void OkClick(object sender, RoutedEventArgs e)
        {
            _ok = true;
            _model.EinsatzTage = Kalender.SelectedDates.Select(o => o.Date).ToList();
            Close();
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void WindowClosing(object sender, CancelEventArgs e)
        {
            if (!_ok) _model.EinsatzTage = new List<DateTime> { new DateTime(1, 1, 1) };
        }
    }
}
