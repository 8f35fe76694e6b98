/*
 * A read-only summary cell in the planning table whose text is recalculated on every read, based
 * on the type of row it sits in. Attendance rows show the stored head count. Booked and available
 * rows first add up the Anzahl of the DateCell for this date in every StundenRow of the same
 * table. The available figure also reads the attendance row's TotalCell for the same date and a
 * per-day value from the PlanningCache, and it writes its result back into that cache.
 */
using System;
using System.Linq;

namespace MELVELIX.Utilities
{
    public class TotalCell : PlanningCell
    {
        /// <summary>
        /// The base cell gets empty content and readOnly true; the displayed text comes only from
        /// the Content override.
        /// </summary>
        public TotalCell(PlanningRow row, double anzahlMitarbeiter, DateTime datum) : base(row, "", true)
        {
            this.AnzahlMitarbeiter = anzahlMitarbeiter;
            this.Date = datum;
        }

        public DateTime Date { get; set; }
        public double AnzahlMitarbeiter { get; set; }

        public override string Content
        {
            get
            {
                string retstr = "";

                // Die erste Zeile Summe Stunden zeigt immer die Anzahl der anwesenden Mitarbeiter
                if (this.Row.RowType == PlanningRowType.AnwesendRow)
                {
                    retstr = this.AnzahlMitarbeiter.ToString();
                }
                else
                {

                    // Sums the bookings of all Stunden rows for this day. First throws when a
                    // Stunden row has no DateCell with this date, so every such row must carry one
                    // cell per displayed day. The cell's Date is compared as stored, while
                    // this.Date is cut to its date part.
                    double anzahlMitarbeiterBuchungen = 0;
                    foreach (var row in this.Row.Table.Where(r => r.RowType == PlanningRowType.StundenRow))
                    {
                        anzahlMitarbeiterBuchungen = anzahlMitarbeiterBuchungen + (row.Tage.Where(d => (d as DateCell).Date == this.Date.Date).First() as DateCell).Anzahl;
                    }

                    // Any other row type leaves retstr empty, so the cell shows nothing.
                    switch (Row.RowType)
                    {
                        case PlanningRowType.GebuchtRow:
                            // Example: with AnzahlMitarbeiter 4 and bookings summing to 3, the
                            // cell shows 7.
                            double AnzahlMitarbeiterGebucht = this.AnzahlMitarbeiter + anzahlMitarbeiterBuchungen;
                            retstr = AnzahlMitarbeiterGebucht.ToString();
                            break;
                        case PlanningRowType.VerfuegbarRow:
                            double AnzahlMitarbeiterAnwesend = 0;
                            // If the table has no attendance row, or that row has no cell for this
                            // date, the attendance count stays 0 and the result can go negative.
                            PlanningRow anwesendRow = this.Row.Table.Where(r => r.RowType == PlanningRowType.AnwesendRow).FirstOrDefault();
                            if(anwesendRow != null)
                            {
                                PlanningCell anwesendCell =  anwesendRow.Tage.Where(d => (d as TotalCell).Date == this.Date.Date).FirstOrDefault();
                                if( anwesendCell != null)
                                {
                                    AnzahlMitarbeiterAnwesend = (anwesendCell as TotalCell).AnzahlMitarbeiter;
                                }
                            }

                            PlanningCache cache = DispositionWindowManager.getCache(Row);
                            // Example: 10 present, 3 booked and 2 already distributed for the day
                            // gives 10 - 3 - 2 = 5. The value is stored in VerfuegbareMaproTag on
                            // every read, so code reading that cache sees the figure from the most
                            // recent read of this cell.
                            double AnzahlMitarbeiterVerfuegbar = AnzahlMitarbeiterAnwesend - anzahlMitarbeiterBuchungen - cache.VerteilteMaproTag[this.Date.Date];
                            cache.VerfuegbareMaproTag[this.Date.Date] = AnzahlMitarbeiterVerfuegbar;
                            retstr = AnzahlMitarbeiterVerfuegbar.ToString();
                            
                            break;
                    }
                    
                }
                return retstr;
                
            }
        }

        /// <summary>
        /// Always read-only, whatever readOnly value the base holds.
        /// </summary>
        public override bool ReadOnly
        {
            get { return true; }
        }
    }
}
