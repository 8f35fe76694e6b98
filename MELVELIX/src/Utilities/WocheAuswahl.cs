/*
 * Represents one selectable week by its start date and week number, with a display string and a
 * background brush for list items.
 */
using System;
using System.Windows.Media;

namespace MELVELIX.Utilities
{
    public class WocheAuswahl
    {
        private int _nr;
        private DateTime _von;
        private Brush _hintergrund;

        public WocheAuswahl(DateTime von)
        {
            // The week number uses the de-CH calendar, with weeks starting on Monday and week 1
            // being the first week with at least four days in the new year. A date early in
            // January can therefore get 52 or 53, counted from the previous year.
            System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("de-CH");
            System.Globalization.Calendar cal = ci.Calendar;
            _nr = cal.GetWeekOfYear(von, System.Globalization.CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
            _von = von;
        }

        public int Nr
        {
            get
            {
                return _nr;
            }
            // Setting Nr or Von does not update the other; only the constructor derives Nr from
            // the date.
            set
            {
                _nr = value;
            }
        }
        public DateTime Von
        {
            get
            {
                return _von;
            }
            set
            {
                _von = value;
            }
        }
        public String Anzeige
        {
            get
            {
                // Yields the number, " | ", then the date in the current thread culture's short
                // format, which is not necessarily de-CH.
                return _nr.ToString() + " | " + _von.ToShortDateString();
            }
        }

        public Brush Hintergrund
        {
            get
            {
                // A null background falls back to half-transparent white, so setting Hintergrund
                // to null restores the default.
                if (_hintergrund == null)
                    return BrushesExt.White05;
                else
                    return _hintergrund;
            }
            set
            {
                _hintergrund = value;
            }
        }
    }
}
