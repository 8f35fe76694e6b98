using System;
using System.Collections.Generic;
using MELVELIX.ViewModel;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// Per-window figures of a disposition window, keyed by day: target hours of the site, people
    /// already distributed and people still available.
    /// </summary>
    public class PlanningCache
    {
        public DispositionViewModel Model { get; set; }
        public Dictionary<DateTime, double> Sollzeiten { get; } = new Dictionary<DateTime, double>();
        public Dictionary<DateTime, double> VerteilteMaproTag { get; } = new Dictionary<DateTime, double>();
        public Dictionary<DateTime, double> VerfuegbareMaproTag { get; } = new Dictionary<DateTime, double>();
    }
}
