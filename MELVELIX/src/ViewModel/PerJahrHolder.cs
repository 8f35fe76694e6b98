/*
 * Wraps a perjahr record for data binding, with Person as the parent. Each property reads and
 * writes the matching field of the wrapped PerJahr object directly. A setter raises
 * OnPropertyChanged only when the new value differs from the stored one. PerJahr must be assigned
 * before any wrapper property is touched, or access will throw.
 */
using BDEModel;
using System;

namespace MELVELIX.ViewModel
{
    public class PerJahrHolder : BaseViewModel
    {
        /// <summary>
        /// Shared backing record: every setter below writes into this object, so other holders of
        /// the same instance see the changes.
        /// </summary>
        public perjahr PerJahr { get; set; }
        public Person Parent { get; set; }

        public int PerJahrId
        {
            get { return PerJahr.perjahr_id; }
            set
            {
                if (PerJahr.perjahr_id != value)
                {
                    PerJahr.perjahr_id = value;
                    OnPropertyChanged(() => PerJahrId);
                }
            }
        }

        public int? PerId
        {
            get { return PerJahr.per_id; }
            set
            {
                // Lifted comparison on int?: assigning null when the field is already null counts
                // as equal, so no notification is raised.
                if (PerJahr.per_id != value)
                {
                    PerJahr.per_id = value;
                    OnPropertyChanged(() => PerId);
                }
            }
        }

        public double? AusbezUeber
        {
            get { return PerJahr.perjahr_ausbezueber; }
            set
            {
                if (PerJahr.perjahr_ausbezueber != value)
                {
                    PerJahr.perjahr_ausbezueber = value;
                    OnPropertyChanged(() => AusbezUeber);
                }
            }
        }

        public double? SaldoFerienStd
        {
            get { return PerJahr.perjahr_saldoferienstd; }
            set
            {
                if (PerJahr.perjahr_saldoferienstd != value)
                {
                    PerJahr.perjahr_saldoferienstd = value;
                    OnPropertyChanged(() => SaldoFerienStd);
                }
            }
        }

        public double? SaldoUeberStd
        {
            get { return PerJahr.perjahr_saldoueberstd; }
            set
            {
                if (PerJahr.perjahr_saldoueberstd != value)
                {
                    PerJahr.perjahr_saldoueberstd = value;
                    OnPropertyChanged(() => SaldoUeberStd);
                }
            }
        }

        public double? SollFerienStd
        {
            get { return PerJahr.perjahr_sollferienstd; }
            set
            {
                if (PerJahr.perjahr_sollferienstd != value)
                {
                    PerJahr.perjahr_sollferienstd = value;
                    OnPropertyChanged(() => SollFerienStd);
                }
            }
        }

        public DateTime Datum
        {
            get
            {
                // Reading has a side effect: a missing date is stored as 1 January of the current
                // year without raising a notification, so later reads return that same stored
                // value.
                if (PerJahr.perjahr_datum == null)
                    PerJahr.perjahr_datum = new DateTime(DateTime.Today.Year, 1, 1);

                return (DateTime)PerJahr.perjahr_datum;
            }
            set
            {
                // The incoming value is never null, so after any change the record always holds a
                // date.
                if (PerJahr.perjahr_datum != value)
                {
                    PerJahr.perjahr_datum = value;
                    OnPropertyChanged(() => Datum);
                }
            }
        }
    }
}
