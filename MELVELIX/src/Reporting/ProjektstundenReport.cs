namespace MELVELIX.Reporting
{
    /// <summary>
    /// Summary description for ProjektstundenReport.
    /// </summary>
    public partial class ProjektstundenReport : Telerik.Reporting.Report
    {
        /// <summary>
        /// InitializeComponent wires the ObjectDataSource to ProjektstundenDataSource.Projekte, so
        /// that list must be filled first.
        /// </summary>
        public ProjektstundenReport()
        {
            //
            // Required for telerik Reporting designer support
            //
            this.InitializeComponent();
        }
    }
}
