using System.Collections.Generic;
using MELVELIX.ViewModel;

namespace MELVELIX.Reporting
{
    /// <summary>
    /// The persons of the working-time part of the staff data sheet, as loaded for the report.
    /// </summary>
    public static class ArbeitszeitDataSet
    {
        public static List<Person> Per { get; set; }
    }
}
