using System.Collections.ObjectModel;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// One row of the disposition grid: a project title, a work type of a project or one of the
    /// total rows. Tage holds one cell per shown day, in date order.
    /// </summary>
    public class PlanningRow
    {
        public PlanningRow(ObservableCollection<PlanningRow> table, int? projId, int? windowProjId, PlanningRowType rowType)
        {
            Table = table;
            ProjId = projId;
            WindowProjId = windowProjId;
            RowType = rowType;
            Tage = new ObservableCollectionExt<PlanningCell>();
        }

        public ObservableCollection<PlanningRow> Table { get; }
        public int? ProjId { get; }

        /// <summary>
        /// Project of the open disposition window, null for the overview.
        /// </summary>
        public int? WindowProjId { get; }
        public PlanningRowType RowType { get; }

        /// <summary>
        /// The work type's text id (txt_arbeitsart_id) under which the days are planned.
        /// </summary>
        public int ArbeitsartId { get; set; }

        public PlanningCell Projekt { get; set; }
        public PlanningCell Arbeitsart { get; set; }
        public PlanningCell Sollstunden { get; set; }
        public PlanningCell Iststunden { get; set; }
        public PlanningCell GeplanteStunden { get; set; }
        public PlanningCell VerfuegbareStunden { get; set; }
        public ObservableCollectionExt<PlanningCell> Tage { get; }
    }
}
