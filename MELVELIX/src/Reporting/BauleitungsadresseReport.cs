/*
 * Lays out one detail row per entry in the AdressList member of BauleitungsadresseDataSource, with
 * a single picture box that takes its image, height and width from the fields of that row.
 */
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace MELVELIX.Reporting
{
    /// <summary>
    /// Site-management address page of a quote or order: one picture of the rendered address per
    /// row, sized from the row; shown as sub report of OfferteHeaderReport.
    /// </summary>
    public class BauleitungsadresseReport : Telerik.Reporting.Report
    {
        public BauleitungsadresseReport()
        {
            InitializeComponent();
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.pictureBox3 = new PictureBox { Name = "pictureBox3", Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(0.26D)), Sizing = ImageSizeMode.ScaleProportional };
            this.pictureBox3.Bindings.AddRange(new[] { new Binding("Value", "=Fields.VersandadresseHTMLImage"), new Binding("Height", "=Fields.VersandadresseHTMLImageHeight"), new Binding("Width", "=Fields.VersandadresseHTMLImageWidth") });
            this.detail = new DetailSection { Name = "detail", Height = Unit.Cm(26.93D), Items = { this.pictureBox3 } };
            this.DataSource = new ObjectDataSource { Name = "BauleitungDS", DataSource = typeof(BauleitungsadresseDataSource), DataMember = "AdressList" };
            this.Items.AddRange(new ReportItemBase[] { this.detail });
            this.Name = "BauleitungsadresseReport";
            this.PageSettings.Margins = new MarginsU(Unit.Mm(16D), Unit.Mm(9D), Unit.Mm(10D), Unit.Mm(9D));
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.Width = Unit.Cm(18.5D);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion

        private DetailSection detail;
        private PictureBox pictureBox3;
    }
}
