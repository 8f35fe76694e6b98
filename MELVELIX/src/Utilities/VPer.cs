using BDEModel;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// Wraps one staff row for the selection lists.
    /// </summary>
    public class VPer
    {
        public v_per DB { get; set; }
    }
}
