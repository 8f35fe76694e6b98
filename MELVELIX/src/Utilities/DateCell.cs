using System;
using System.Linq;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// The number of people planned for one work type on one day. An edit in the grid is saved
    /// as a plan entry at once and recolours that day's column; the cells computed from it (the
    /// row's planned and available hours, the day's totals) are told of the change.
    /// </summary>
    public class DateCell : PlanningCell
    {
        public DateCell(PlanningRow row, double anzahl, DateTime date) : base(row, null)
        {
            Anzahl = anzahl;
            Date = date;
        }

        public DateTime Date { get; }
        public double Anzahl { get; set; }

        public override string Content
        {
            get { return Anzahl.ToString(); }
            set
            {
                // Text that is not a number, or the same number, changes nothing.
                if (!double.TryParse(value, out double anzahl) || anzahl == Anzahl) return;
                Anzahl = anzahl;
                // Told before the colour is picked: reading the available total of the day
                // updates the cache that the colour comes from.
                OnPropertyChanged(() => Content);
                Row.GeplanteStunden.OnPropertyChanged(nameof(Content));
                Row.VerfuegbareStunden.OnPropertyChanged(nameof(Content));
                foreach (var total in Row.Table.SelectMany(r => r.Tage).OfType<TotalCell>().Where(t => t.Date == Date))
                    total.OnPropertyChanged(nameof(Content));
                var model = DispositionWindowManager.getCache(Row)?.Model;
                if (model == null) return;
                model.SaveDate(this);
                model.RefreshDateColumnStyle(Date);
            }
        }
    }
}
