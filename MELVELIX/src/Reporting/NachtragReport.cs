/*
 * Lays out the supplements sub report: a fixed heading, then one text and amount row per
 * NachtragDS record, with font name, weight and size bound to data fields.
 */
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace MELVELIX.Reporting
{
    /// <summary>
    /// Summary of the supplements (Nachträge) of an order with their totals and the grand total,
    /// shown as sub report of OfferteHeaderReport.
    /// </summary>
    public class NachtragReport : Telerik.Reporting.Report
    {
        public NachtragReport()
        {
            InitializeComponent();
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.Titel = new TextBox { Name = "Titel", Location = new PointU(Unit.Cm(0D), Unit.Cm(0.1D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(0.6D)), Value = "Nachträge" };
            this.Titel.Bindings.AddRange(new[] { new Binding("Style.Font.Name", "=Fields.FontName"), new Binding("Style.Font.Bold", "=Fields.TitelzeileBold"), new Binding("Style.Font.Size", "=Fields.TitelzeileSize") });
            this.Text = new TextBox { Name = "Text", Location = new PointU(Unit.Cm(1.86D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(12.95D), Unit.Cm(0.5D)), Value = "= Fields.Text", CanGrow = true };
            this.Text.Bindings.AddRange(new[] { new Binding("Style.Font.Name", "=Fields.FontName"), new Binding("Style.Font.Bold", "=Fields.PositionBold"), new Binding("Style.Font.Size", "=Fields.PositionSize") });
            this.Betrag = new TextBox { Name = "Betrag", Location = new PointU(Unit.Cm(14.81D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(3.69D), Unit.Cm(0.5D)), Value = "= Fields.Betrag", Format = "{0:N2}", Style = { TextAlign = HorizontalAlign.Right } };
            this.Betrag.Bindings.AddRange(new[] { new Binding("Style.Font.Name", "=Fields.FontName"), new Binding("Style.Font.Bold", "=Fields.PositionBold"), new Binding("Style.Font.Size", "=Fields.PositionSize") });
            this.Unterstrich = new Shape { Name = "Unterstrich", Location = new PointU(Unit.Cm(14.81D), Unit.Cm(0.45D)), Size = new SizeU(Unit.Cm(3.69D), Unit.Cm(0.13D)), ShapeType = new Telerik.Reporting.Drawing.Shapes.LineShape(Telerik.Reporting.Drawing.Shapes.LineDirection.EW), Style = { LineWidth = Unit.Point(0.5D) } };
            this.Unterstrich.Bindings.AddRange(new[] { new Binding("Visible", "=Fields.Unterstrich1") });
            this.reportHeaderSection1 = new ReportHeaderSection { Name = "reportHeaderSection1", Height = Unit.Cm(0.7D), Items = { this.Titel } };
            this.detail = new DetailSection { Name = "detail", Height = Unit.Cm(0.55D), Items = { this.Text, this.Betrag, this.Unterstrich } };
            this.DataSource = new ObjectDataSource { Name = "NachtragDS", DataSource = typeof(NachtragDataSource), DataMember = "ReportDs" };
            this.Items.AddRange(new ReportItemBase[] { this.reportHeaderSection1, this.detail });
            this.Name = "NachtragReport";
            this.PageSettings.Margins = new MarginsU(Unit.Mm(16D), Unit.Mm(9D), Unit.Mm(10D), Unit.Mm(9D));
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.Width = Unit.Cm(18.5D);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion

        private ReportHeaderSection reportHeaderSection1;
        private TextBox Titel;
        private DetailSection detail;
        private TextBox Text;
        private TextBox Betrag;
        /// <summary>
        /// Shown only where the row's Unterstrich1 field is true.
        /// </summary>
        private Shape Unterstrich;
    }
}
