using System;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// The number of people planned for one work type on one day. An edit in the grid is saved
    /// as a plan entry at once and recolours that day's column.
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
                var model = DispositionWindowManager.getCache(Row.WindowProjId)?.Model;
                if (model == null) return;
                model.SaveDate(this);
                model.RefreshDateColumnStyle(Date);
            }
        }
    }
}
