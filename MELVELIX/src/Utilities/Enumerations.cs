/*
 * Three plain enums numbered from 0 in declaration order, so each first member is that enum's
 * default.
 */
namespace MELVELIX.Utilities
{
    public enum GroupingMode
    {
       perProject,
       perWorkType
    }
    public enum ExportFormat
    {
        Excel,
        Word,
        Pdf,
        Csv
    }
    public enum PlanningRowType
    {
        TitelRow,
        StundenRow,
        GebuchtRow,
        AnwesendRow,
        VerfuegbarRow
    }
}
