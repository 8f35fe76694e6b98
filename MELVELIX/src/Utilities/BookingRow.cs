using System.Collections.ObjectModel;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// One row of the weekly plan for a site: the project cell, then an employee and a vehicle
    /// cell for each weekday from Monday to Friday. Empty cells stay null.
    /// </summary>
    public class BookingRow
    {
        public BookingRow(ObservableCollection<BookingRow> table, int projId)
        {
            Table = table;
            ProjId = projId;
        }

        public ObservableCollection<BookingRow> Table { get; }
        public int ProjId { get; }
        public ProjectCell Projekt { get; set; }

        public MaCell MaMo { get; set; }
        public MaCell MaDi { get; set; }
        public MaCell MaMi { get; set; }
        public MaCell MaDo { get; set; }
        public MaCell MaFr { get; set; }

        public FzCell FzMo { get; set; }
        public FzCell FzDi { get; set; }
        public FzCell FzMi { get; set; }
        public FzCell FzDo { get; set; }
        public FzCell FzFr { get; set; }
    }
}
