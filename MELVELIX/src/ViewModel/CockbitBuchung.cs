/*
 * Groups hour bookings (v_std rows) for one section and work type, alongside the planned figures
 * that are set from outside. The actual hours and the actual cost are derived from the Buchung
 * list each time they are read.
 */
using BDEModel;
using System;
using System.Collections.Generic;

namespace MELVELIX.ViewModel
{
    internal class CockbitBuchung
    {
        public CockbitBuchung()
        {
            // Starting with an empty list lets IstH and IstF return 0 for a new instance instead
            // of failing on a null list.
            Buchung = new List<v_std>();
        }

        public List<v_std> Buchung
        {
            get; set;
        }

        public int AbschnittId
        {
            get; set;
        }

        public int? ArbeitsArtId
        {
            get; set;
        }

        public string ArbeitsArtName
        {
            get; set;
        }

        public double SollH
        {
            get; set;
        }

        public double SollF
        {
            get; set;
        }

        public double CalcF
        {
            get; set;
        }

        public double SollFoMarge
        {
            get; set;
        }

        public double SollEkpMat
        {
            get; set;
        }

        public double SollEkpStd
        {
            get; set;
        }

        public double SollSelbstkMat
        {
            get; set;
        }

        public double SollSelbstkStd
        {
            get; set;
        }

        public double IstH
        {
            get
            {
                // Sums std_anz over every booking; with no bookings the result is 0.
                double h = 0;
                foreach (v_std item in Buchung)
                {
                    h += item.std_anz;
                }
                return h;
            }
        }

        public double IstF
        {
            get
            {
                // Each booking adds std_anz times its Stundenlohn converted to double. For
                // example, 2 h at 80 plus 1.5 h at 100 gives 310, with IstH at 3.5.
                double stundenPreis = 0;
                foreach (v_std item in Buchung)
                {
                    stundenPreis += (item.std_anz * Convert.ToDouble(item.Stundenlohn));
                }
                return stundenPreis;
            }
        }
    }
}
