/*
 * Lays out an A4 list of target hours per day from the "Items" member of its object data source.
 * The report groups the rows by the Month field: each group opens with a bold month line and
 * closes with an empty 0.2 cm footer that spaces the groups apart.
 */
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace MELVELIX.Reporting
{
    /// <summary>
    /// Target hours of a site by day, grouped by month, with the calculated hours and the remark of
    /// each day.
    /// </summary>
    public class SollstundenReport : Telerik.Reporting.Report
    {
        public SollstundenReport()
        {
            InitializeComponent();
        }

        #region Component Designer generated code
        /// <summary>
        /// The Soll and Berechnet values use "{0:N2}", so 7.5 is shown as 7.50. They are
        /// right-aligned under their right-aligned headings.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.Titel = new TextBox { Name = "Titel", Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(0.7D)), Value = "Sollstunden", Style = { Font = { Bold = true, Size = Unit.Point(14D) } } };
            this.hDateStr = new TextBox { Name = "hDateStr", Location = new PointU(Unit.Cm(0D), Unit.Cm(0.8D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "Datum", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true } } };
            this.hDay = new TextBox { Name = "hDay", Location = new PointU(Unit.Cm(2.5D), Unit.Cm(0.8D)), Size = new SizeU(Unit.Cm(1.5D), Unit.Cm(0.5D)), Value = "Tag", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true } } };
            this.hSollStd = new TextBox { Name = "hSollStd", Location = new PointU(Unit.Cm(4D), Unit.Cm(0.8D)), Size = new SizeU(Unit.Cm(2D), Unit.Cm(0.5D)), Value = "Soll", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true }, TextAlign = HorizontalAlign.Right } };
            this.hIstStd = new TextBox { Name = "hIstStd", Location = new PointU(Unit.Cm(6D), Unit.Cm(0.8D)), Size = new SizeU(Unit.Cm(2D), Unit.Cm(0.5D)), Value = "Berechnet", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true }, TextAlign = HorizontalAlign.Right } };
            this.hBemerkung = new TextBox { Name = "hBemerkung", Location = new PointU(Unit.Cm(8D), Unit.Cm(0.8D)), Size = new SizeU(Unit.Cm(10.5D), Unit.Cm(0.5D)), Value = "Bemerkung", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true } } };
            this.Month = new TextBox { Name = "Month", Location = new PointU(Unit.Cm(0D), Unit.Cm(0.05D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(0.5D)), Value = "= Fields.Month", Style = { Font = { Bold = true } } };
            this.DateStr = new TextBox { Name = "DateStr", Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.45D)), Value = "= Fields.DateStr" };
            this.Day = new TextBox { Name = "Day", Location = new PointU(Unit.Cm(2.5D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.5D), Unit.Cm(0.45D)), Value = "= Fields.Day" };
            this.SollStd = new TextBox { Name = "SollStd", Location = new PointU(Unit.Cm(4D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(2D), Unit.Cm(0.45D)), Value = "= Fields.SollStd", Format = "{0:N2}", Style = { TextAlign = HorizontalAlign.Right } };
            this.IstStd = new TextBox { Name = "IstStd", Location = new PointU(Unit.Cm(6D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(2D), Unit.Cm(0.45D)), Value = "= Fields.IstStd", Format = "{0:N2}", Style = { TextAlign = HorizontalAlign.Right } };
            this.Bemerkung = new TextBox { Name = "Bemerkung", Location = new PointU(Unit.Cm(8D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(10.5D), Unit.Cm(0.45D)), Value = "= Fields.Bemerkung" };
            this.pageHeaderSection1 = new PageHeaderSection { Name = "pageHeaderSection1", Height = Unit.Cm(1.3D), Items = { this.Titel, this.hDateStr, this.hDay, this.hSollStd, this.hIstStd, this.hBemerkung } };
            this.groupHeaderSection = new GroupHeaderSection { Name = "groupHeaderSection", Height = Unit.Cm(0.6D), Items = { this.Month } };
            this.detail = new DetailSection { Name = "detail", Height = Unit.Cm(0.45D), Items = { this.DateStr, this.Day, this.SollStd, this.IstStd, this.Bemerkung } };
            this.groupFooterSection = new GroupFooterSection { Name = "groupFooterSection", Height = Unit.Cm(0.2D) };
            this.DataSource = new ObjectDataSource { Name = "SollstundenDS", DataSource = typeof(SollstundenDataSource), DataMember = "Items" };
            this.Groups.Add(new Group { Name = "groupMonat", GroupHeader = this.groupHeaderSection, GroupFooter = this.groupFooterSection, Groupings = { new Grouping("=Fields.Month") } });
            this.Items.AddRange(new ReportItemBase[] { this.pageHeaderSection1, this.groupHeaderSection, this.detail, this.groupFooterSection });
            this.Name = "SollstundenReport";
            this.PageSettings.Margins = new MarginsU(Unit.Mm(16D), Unit.Mm(9D), Unit.Mm(10D), Unit.Mm(9D));
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.Width = Unit.Cm(18.5D);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion

        private PageHeaderSection pageHeaderSection1;
        private TextBox Titel;
        private TextBox hDateStr;
        private TextBox hDay;
        private TextBox hSollStd;
        private TextBox hIstStd;
        private TextBox hBemerkung;
        private GroupHeaderSection groupHeaderSection;
        private TextBox Month;
        private DetailSection detail;
        private TextBox DateStr;
        private TextBox Day;
        private TextBox SollStd;
        private TextBox IstStd;
        private TextBox Bemerkung;
        private GroupFooterSection groupFooterSection;
    }
}
