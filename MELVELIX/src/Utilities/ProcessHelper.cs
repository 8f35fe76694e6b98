/*
 * A process object that also carries a file name, a BuchhaltungId and a buchvalue.
 */
using System.Diagnostics;

namespace MELVELIX.Utilities
{
    using BDEModel;

    public class ProcessHelper : Process
    {
        public string Filename { get; set; }
        public int BuchhaltungId { get; set; }
        public buchvalue Buchvalue { get; set; }
    }
}
