using System;
using System.Collections.Generic;
using System.Linq;
using BDEModel;

namespace MELVELIX.ViewModel
{
    /// <summary>
    /// Holds a price list and picks the current and next price from it, recomputed once per day.
    /// </summary>
    public class Preis
    {
        private preis _actualPreis;
        private preis _futurePreis;
        private DateTime _initDate { get; set; }

        public List<preis> PreisList { get; set; }

        public preis ActualPreis
        {
            get
            {
                // Recomputed at most once a day; list changes on the same day are not picked up.
                if(_initDate != DateTime.Today) UpdatePreise();
                return _actualPreis;
            }
            set
            {
                _actualPreis = value;
                // Setting either price stamps today's date, which also keeps UpdatePreise from
                // recursing into the getters.
                _initDate = DateTime.Today;
            }
        }

        public preis FuturePreis
        {
            get
            {
                if(_initDate != DateTime.Today) UpdatePreise();
                return _futurePreis;
            }
            set
            {
                _futurePreis = value;
                _initDate = DateTime.Today;
            }
        }

        public Preis()
        {
            PreisList = new List<preis>();
        }

        private void UpdatePreise()
        {
            ActualPreis = null;
            FuturePreis = null;
            // Ordered by start date, then change date. The last entry starting today or earlier
            // becomes current, and the earliest later start date becomes future. Example: with starts on
            // day 1, day 20 and day 30 and today being day 10, current is day 1 and future is day
            // 20. For equal start dates, the newest change wins.
            foreach (var preis in PreisList.OrderBy(o => o.preis_datumVon).ThenBy(o => o.preis_changeDate))
            {
                if (preis.preis_datumVon <= DateTime.Today) ActualPreis = preis;
                else if (_futurePreis == null || _futurePreis.preis_datumVon == preis.preis_datumVon) FuturePreis = preis;
            }
        }
    }
}
