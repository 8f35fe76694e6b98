/*
 * Lays out an A4 portrait list over the Zeitdifferenzen member of ZeitdifferenzenDataSource,
 * grouped by PerId. Each group opens with PerNr and Name, then shows one row per entry with date,
 * booked hours and working time, all three drawn in that row's FontColor.
 */
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace MELVELIX.Reporting
{
    /// <summary>
    /// Check of the time entries: for each person the days whose booked hours differ from the
    /// working time, differences shown in colour.
    /// </summary>
    public class ZeitdifferenzenReport : Telerik.Reporting.Report
    {
        public ZeitdifferenzenReport()
        {
            InitializeComponent();
        }

        #region Component Designer generated code
        /// <summary>
        /// The group footer holds no items; its 0.3 cm height only leaves a gap between one person
        /// and the next.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.pictureBox1 = new PictureBox { Name = "pictureBox1", Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(1.5D)), Sizing = ImageSizeMode.ScaleProportional };
            this.pictureBox1.Bindings.AddRange(new[] { new Binding("Value", "=Fields.Image") });
            this.Titel = new TextBox { Name = "Titel", Location = new PointU(Unit.Cm(0D), Unit.Cm(1.6D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(0.7D)), Value = "Kontrolle Zeiteingaben", Style = { Font = { Bold = true, Size = Unit.Point(14D) } } };
            this.hDatum = new TextBox { Name = "hDatum", Location = new PointU(Unit.Cm(1.5D), Unit.Cm(2.45D)), Size = new SizeU(Unit.Cm(3D), Unit.Cm(0.5D)), Value = "Datum", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true } } };
            this.hStunden = new TextBox { Name = "hStunden", Location = new PointU(Unit.Cm(4.5D), Unit.Cm(2.45D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "Gebucht", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true }, TextAlign = HorizontalAlign.Right } };
            this.hArbeitszeit = new TextBox { Name = "hArbeitszeit", Location = new PointU(Unit.Cm(7D), Unit.Cm(2.45D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "Arbeitszeit", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true }, TextAlign = HorizontalAlign.Right } };
            this.PerNr = new TextBox { Name = "PerNr", Location = new PointU(Unit.Cm(0D), Unit.Cm(0.05D)), Size = new SizeU(Unit.Cm(1.5D), Unit.Cm(0.5D)), Value = "= Fields.PerNr", Style = { Font = { Bold = true } } };
            this.NameBox = new TextBox { Name = "NameBox", Location = new PointU(Unit.Cm(1.5D), Unit.Cm(0.05D)), Size = new SizeU(Unit.Cm(17D), Unit.Cm(0.5D)), Value = "= Fields.Name", Style = { Font = { Bold = true } } };
            this.Datum = new TextBox { Name = "Datum", Location = new PointU(Unit.Cm(1.5D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(3D), Unit.Cm(0.45D)), Value = "= Fields.Datum", Format = "{0:dd.MM.yyyy ddd}" };
            this.Datum.Bindings.AddRange(new[] { new Binding("Style.Color", "=Fields.FontColor") });
            this.Stunden = new TextBox { Name = "Stunden", Location = new PointU(Unit.Cm(4.5D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.45D)), Value = "= Fields.Stunden", Format = "{0:N2}", Style = { TextAlign = HorizontalAlign.Right } };
            this.Stunden.Bindings.AddRange(new[] { new Binding("Style.Color", "=Fields.FontColor") });
            this.Arbeitszeit = new TextBox { Name = "Arbeitszeit", Location = new PointU(Unit.Cm(7D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.45D)), Value = "= Fields.Arbeitszeit", Format = "{0:N2}", Style = { TextAlign = HorizontalAlign.Right } };
            this.Arbeitszeit.Bindings.AddRange(new[] { new Binding("Style.Color", "=Fields.FontColor") });
            this.pageHeaderSection1 = new PageHeaderSection { Name = "pageHeaderSection1", Height = Unit.Cm(3D), Items = { this.pictureBox1, this.Titel, this.hDatum, this.hStunden, this.hArbeitszeit } };
            this.groupHeaderSection = new GroupHeaderSection { Name = "groupHeaderSection", Height = Unit.Cm(0.6D), Items = { this.PerNr, this.NameBox } };
            this.detail = new DetailSection { Name = "detail", Height = Unit.Cm(0.45D), Items = { this.Datum, this.Stunden, this.Arbeitszeit } };
            this.groupFooterSection = new GroupFooterSection { Name = "groupFooterSection", Height = Unit.Cm(0.3D) };
            this.DataSource = new ObjectDataSource { Name = "ZeitdifferenzenDS", DataSource = typeof(ZeitdifferenzenDataSource), DataMember = "Zeitdifferenzen" };
            this.Groups.Add(new Group { Name = "groupPerson", GroupHeader = this.groupHeaderSection, GroupFooter = this.groupFooterSection, Groupings = { new Grouping("=Fields.PerId") } });
            this.Items.AddRange(new ReportItemBase[] { this.pageHeaderSection1, this.groupHeaderSection, this.detail, this.groupFooterSection });
            this.Name = "ZeitdifferenzenReport";
            this.PageSettings.Margins = new MarginsU(Unit.Mm(16D), Unit.Mm(9D), Unit.Mm(10D), Unit.Mm(9D));
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.Width = Unit.Cm(18.5D);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion

        private PageHeaderSection pageHeaderSection1;
        private PictureBox pictureBox1;
        private TextBox Titel;
        private TextBox hDatum;
        private TextBox hStunden;
        private TextBox hArbeitszeit;
        private GroupHeaderSection groupHeaderSection;
        private TextBox PerNr;
        private TextBox NameBox;
        private DetailSection detail;
        private TextBox Datum;
        private TextBox Stunden;
        private TextBox Arbeitszeit;
        private GroupFooterSection groupFooterSection;
    }
}
