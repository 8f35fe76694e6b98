/*
 * Date range dialog with von and bis pickers, optionally allowing an empty date. Save checks the
 * range and Cancel doesn't. Both only hide the window and record the outcome in _ok. The caller
 * then reads the dates and that outcome through GetValues.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using MELVELIX.Utilities;
using MELVELIX.ViewModel;

namespace MELVELIX.View
{
    public partial class DateInputWindow
    {
        /// <summary>
        /// Set only by a Save that passes the check; a Cancel resets it to false.
        /// </summary>
        private bool _ok;
        private readonly bool _emptyAllowed;

        /// <summary>
        /// v and b set the starting dates of the von and bis pickers; emptyAllowed lets Save accept
        /// a range where one or both dates are missing.
        /// </summary>
        public DateInputWindow(DateTime? v, DateTime? b, bool emptyAllowed=false)
            {
            InitializeComponent();
            Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;
            _ok = false;
            _emptyAllowed = emptyAllowed;
            von.SelectedDate = v;
            bis.SelectedDate = b;
            von.Focus();
        }


        public string LabelText
        {
            set { Label.Text = value; }
        }

        public DateTime? Von
        {
            set { von.SelectedDate = value; }
        }

        public DateTime? Bis
        {
            set { bis.SelectedDate = value; }
        }

        public bool GetValues(out DateTime? v, out DateTime? b)
        {
            // Any time of day is cut off, so a picked date always comes back at midnight; null
            // passes through unchanged.
            v = von.SelectedDate == null ? von.SelectedDate : von.SelectedDate.Value.Date;
            b = bis.SelectedDate == null ? bis.SelectedDate : bis.SelectedDate.Value.Date;
            return _ok;
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            _ok = false;
            // Hide keeps the window and its pickers alive, so GetValues can still read them after
            // the dialog ends.
            Hide();
        }

        private void SaveClick(object sender, RoutedEventArgs e)
        {
            // With emptyAllowed an empty date passes; otherwise both dates must be set. A set range
            // needs von not later than bis.
            if ((_emptyAllowed && (von.SelectedDate == null || bis.SelectedDate == null)) ||
                (von.SelectedDate != null && bis.SelectedDate != null && von.SelectedDate <= bis.SelectedDate))
            {
                _ok = true;
                Hide();
            }
            else
            {
                BDEMessage.ShowInfo("Bitte geben Sie einen gültigen Zeitbereich ein!");
            }
        }

    }
}
