/*
 * Holds a Telerik calendar and a list of deployment dates. Update marks the given dates as
 * selected on Kalender, which must be assigned before it is called.
 */
using System;
using System.Collections.Generic;
using Telerik.Windows.Controls;

namespace MELVELIX.ViewModel
{
    public class DatumsAuswahlViewModel : BaseViewModel
    {
        public RadCalendar Kalender;

        private List<DateTime> _einsatzTage;

        public DatumsAuswahlViewModel()
        {
            _einsatzTage = new List<DateTime>();
        }

        /// <summary>
        /// Adds to the calendar's current selection without clearing it and leaves EinsatzTage
        /// unchanged.
        /// </summary>
        public void Update(List<DateTime> vorgabeTage)
        {
            foreach (var item in vorgabeTage)
            {
                Kalender.SelectedDates.Add(item);
            }
        }

        public List<DateTime> EinsatzTage
        {
            get { return _einsatzTage; }
            set { _einsatzTage = value; }
        }
    }
}
