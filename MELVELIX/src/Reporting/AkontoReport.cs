/*
 * Two Telerik report definitions that build their layout in code. AkontoReport groups its rows
 * under a header and a total line, and embeds a new AkontoListeReport instance in its report
 * footer. Both bind to AkontoDataSource, the main report through AkontoReportDs and the list
 * through AkontoSubReportDs. Almost every text box takes its font name, bold flag and size from
 * fields of the bound rows.
 */
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace MELVELIX.Reporting
{
    /// <summary>
    /// Down-payment invoice (Akontorechnung): letterhead, the amount without and with VAT, the
    /// earlier down-payment invoices of the order and the footer. The caller sizes
    /// pageHeaderSection1, pageFooterSection1 and detail by name.
    /// </summary>
    public class AkontoReport : Telerik.Reporting.Report
    {
        public AkontoReport()
        {
            InitializeComponent();
        }

        #region Component Designer generated code
        /// <summary>
        /// The page header image is suppressed on page 1 (PrintOnFirstPage=false), while
        /// pictureBox2 in the page footer shows only on page 1. The first page and later pages
        /// therefore carry different images.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.pictureBox3 = new PictureBox { Name = "pictureBox3", Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(2D)), Sizing = ImageSizeMode.ScaleProportional };
            this.pictureBox3.Bindings.AddRange(new[] { new Binding("Value", "=Fields.ReportHeaderImage"), new Binding("Visible", "=Fields.ReportHeaderImageVisible") });
            this.imageheader = new PictureBox { Name = "imageheader", Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(0.78D)), Sizing = ImageSizeMode.Stretch };
            this.imageheader.Bindings.AddRange(new[] { new Binding("Value", "=Fields.HeaderHTMLImage"), new Binding("Height", "=Fields.HeaderHTMLImageHeight"), new Binding("Width", "=Fields.HeaderHTMLImageWidth") });
            this.AkontoLabel = new TextBox { Name = "AkontoLabel", Location = new PointU(Unit.Cm(1.86D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(12.95D), Unit.Cm(0.6D)), Value = "= Fields.AkontoLabel", Style = { BackgroundColor = System.Drawing.Color.Gainsboro } };
            this.AkontoLabel.Bindings.AddRange(new[] { new Binding("Style.Font.Name", "=Fields.FontName"), new Binding("Style.Font.Bold", "=Fields.PositionTitelBold"), new Binding("Style.Font.Size", "=Fields.PositionTitelSize") });
            this.BetragLabel = new TextBox { Name = "BetragLabel", Location = new PointU(Unit.Cm(14.81D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(3.69D), Unit.Cm(0.6D)), Value = "Betrag", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, TextAlign = HorizontalAlign.Right } };
            this.BetragLabel.Bindings.AddRange(new[] { new Binding("Style.Font.Name", "=Fields.FontName"), new Binding("Style.Font.Bold", "=Fields.PositionTitelBold"), new Binding("Style.Font.Size", "=Fields.PositionTitelSize") });
            this.Text = new TextBox { Name = "Text", Location = new PointU(Unit.Cm(1.86D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(12.95D), Unit.Cm(0.5D)), Value = "= Fields.Text" };
            this.Text.Bindings.AddRange(new[] { new Binding("Style.Font.Name", "=Fields.FontName"), new Binding("Style.Font.Bold", "=Fields.PositionBold"), new Binding("Style.Font.Size", "=Fields.PositionSize") });
            this.Betrag = new TextBox { Name = "Betrag", Location = new PointU(Unit.Cm(14.81D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(3.69D), Unit.Cm(0.5D)), Value = "= Fields.Betrag", Style = { TextAlign = HorizontalAlign.Right } };
            this.Betrag.Bindings.AddRange(new[] { new Binding("Style.Font.Name", "=Fields.FontName"), new Binding("Style.Font.Bold", "=Fields.PositionBold"), new Binding("Style.Font.Size", "=Fields.PositionSize") });
            this.shape1 = new Shape { Name = "shape1", Location = new PointU(Unit.Cm(14.81D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(3.69D), Unit.Cm(0.13D)), ShapeType = new Telerik.Reporting.Drawing.Shapes.LineShape(Telerik.Reporting.Drawing.Shapes.LineDirection.EW), Style = { LineWidth = Unit.Point(0.5D) } };
            this.Total = new TextBox { Name = "Total", Location = new PointU(Unit.Cm(1.86D), Unit.Cm(0.15D)), Size = new SizeU(Unit.Cm(12.95D), Unit.Cm(0.5D)), Value = "= Fields.Total", Style = { Font = { Bold = true } } };
            this.Total.Bindings.AddRange(new[] { new Binding("Style.Font.Name", "=Fields.FontName"), new Binding("Style.Font.Bold", "=Fields.PositionTitelBold"), new Binding("Style.Font.Size", "=Fields.PositionTitelSize") });
            this.Preis = new TextBox { Name = "Preis", Location = new PointU(Unit.Cm(14.81D), Unit.Cm(0.15D)), Size = new SizeU(Unit.Cm(3.69D), Unit.Cm(0.5D)), Value = "= Fields.Preis", Style = { Font = { Bold = true }, TextAlign = HorizontalAlign.Right } };
            this.Preis.Bindings.AddRange(new[] { new Binding("Style.Font.Name", "=Fields.FontName"), new Binding("Style.Font.Bold", "=Fields.PositionTitelBold"), new Binding("Style.Font.Size", "=Fields.PositionTitelSize") });
            this.subReport1 = new SubReport { Name = "subReport1", Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(0.5D)), ReportSource = new InstanceReportSource { ReportDocument = new AkontoListeReport() } };
            this.subReport1.Bindings.AddRange(new[] { new Binding("Visible", "=Fields.SubreportVisible") });
            this.pictureBox1 = new PictureBox { Name = "pictureBox1", Location = new PointU(Unit.Cm(0D), Unit.Cm(0.55D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(0.52D)), Sizing = ImageSizeMode.Stretch };
            this.pictureBox1.Bindings.AddRange(new[] { new Binding("Value", "=Fields.FooterHTMLImage"), new Binding("Height", "=Fields.FooterHTMLImageHeight"), new Binding("Width", "=Fields.FooterHTMLImageWidth") });
            this.pictureBox2 = new PictureBox { Name = "pictureBox2", Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(0.77D)), Sizing = ImageSizeMode.Normal };
            this.pictureBox2.Bindings.AddRange(new[] { new Binding("Value", "=Fields.FooterImage"), new Binding("Visible", "=PageNumber = 1"), new Binding("Height", "=Fields.ReportFooterImageHeight") });
            this.pageHeaderSection1 = new PageHeaderSection { Name = "pageHeaderSection1", Height = Unit.Cm(2D), PrintOnFirstPage = false, Items = { this.pictureBox3 } };
            this.reportHeaderSection1 = new ReportHeaderSection { Name = "reportHeaderSection1", Height = Unit.Cm(0.78D), Items = { this.imageheader } };
            this.groupHeaderSection = new GroupHeaderSection { Name = "groupHeaderSection", Height = Unit.Cm(0.6D), Items = { this.AkontoLabel, this.BetragLabel } };
            this.detail = new DetailSection { Name = "detail", Height = Unit.Cm(0.5D), Items = { this.Text, this.Betrag } };
            this.groupFooterSection = new GroupFooterSection { Name = "groupFooterSection", Height = Unit.Cm(0.7D), Items = { this.shape1, this.Total, this.Preis } };
            this.reportFooterSection1 = new ReportFooterSection { Name = "reportFooterSection1", Height = Unit.Cm(1.1D), Items = { this.subReport1, this.pictureBox1 } };
            this.pageFooterSection1 = new PageFooterSection { Name = "pageFooterSection1", Height = Unit.Cm(0.77D), Items = { this.pictureBox2 } };
            this.DataSource = new ObjectDataSource { Name = "AkontoDS", DataSource = typeof(AkontoDataSource), DataMember = "AkontoReportDs" };
            this.Groups.Add(new Group { Name = "groupAkonto", GroupHeader = this.groupHeaderSection, GroupFooter = this.groupFooterSection });
            this.Items.AddRange(new ReportItemBase[] { this.pageHeaderSection1, this.reportHeaderSection1, this.groupHeaderSection, this.detail, this.groupFooterSection, this.reportFooterSection1, this.pageFooterSection1 });
            this.Name = "AkontoReport";
            this.PageSettings.Margins = new MarginsU(Unit.Mm(16D), Unit.Mm(9D), Unit.Mm(10D), Unit.Mm(9D));
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.Width = Unit.Cm(18.5D);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion

        private PageHeaderSection pageHeaderSection1;
        private PictureBox pictureBox3;
        private ReportHeaderSection reportHeaderSection1;
        private PictureBox imageheader;
        private GroupHeaderSection groupHeaderSection;
        private TextBox AkontoLabel;
        private TextBox BetragLabel;
        private DetailSection detail;
        private TextBox Text;
        private TextBox Betrag;
        private GroupFooterSection groupFooterSection;
        private Shape shape1;
        private TextBox Total;
        private TextBox Preis;
        private ReportFooterSection reportFooterSection1;
        private SubReport subReport1;
        private PictureBox pictureBox1;
        private PageFooterSection pageFooterSection1;
        private PictureBox pictureBox2;
    }

    /// <summary>
    /// The earlier down-payment invoices of the order, listed under a new one.
    /// </summary>
    public class AkontoListeReport : Telerik.Reporting.Report
    {
        public AkontoListeReport()
        {
            InitializeComponent();
        }

        #region Component Designer generated code
        /// <summary>
        /// Has no group and no page sections, only a fixed title row and one detail row per item.
        /// The parent shows or hides the whole list through SubreportVisible.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.Titel = new TextBox { Name = "Titel", Location = new PointU(Unit.Cm(1.86D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(16.64D), Unit.Cm(0.6D)), Value = "Bisherige Akontorechnungen", Style = { BackgroundColor = System.Drawing.Color.Gainsboro } };
            this.Titel.Bindings.AddRange(new[] { new Binding("Style.Font.Name", "=Fields.FontName"), new Binding("Style.Font.Bold", "=Fields.PositionTitelBold"), new Binding("Style.Font.Size", "=Fields.PositionTitelSize") });
            this.Text = new TextBox { Name = "Text", Location = new PointU(Unit.Cm(1.86D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(12.95D), Unit.Cm(0.5D)), Value = "= Fields.Text" };
            this.Text.Bindings.AddRange(new[] { new Binding("Style.Font.Name", "=Fields.FontName"), new Binding("Style.Font.Bold", "=Fields.PositionBold"), new Binding("Style.Font.Size", "=Fields.PositionSize") });
            this.Betrag = new TextBox { Name = "Betrag", Location = new PointU(Unit.Cm(14.81D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(3.69D), Unit.Cm(0.5D)), Value = "= Fields.Betrag", Style = { TextAlign = HorizontalAlign.Right } };
            this.Betrag.Bindings.AddRange(new[] { new Binding("Style.Font.Name", "=Fields.FontName"), new Binding("Style.Font.Bold", "=Fields.PositionBold"), new Binding("Style.Font.Size", "=Fields.PositionSize") });
            this.reportHeaderSection1 = new ReportHeaderSection { Name = "reportHeaderSection1", Height = Unit.Cm(0.6D), Items = { this.Titel } };
            this.detail = new DetailSection { Name = "detail", Height = Unit.Cm(0.5D), Items = { this.Text, this.Betrag } };
            this.DataSource = new ObjectDataSource { Name = "AkontoListeDS", DataSource = typeof(AkontoDataSource), DataMember = "AkontoSubReportDs" };
            this.Items.AddRange(new ReportItemBase[] { this.reportHeaderSection1, this.detail });
            this.Name = "AkontoListeReport";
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
    }
}
