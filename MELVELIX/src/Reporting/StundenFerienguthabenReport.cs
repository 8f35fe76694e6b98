/*
 * Builds a Telerik report in code: a page header with image, title, date and place and grouped
 * column headings, and a detail row for each record of the Stunden member of
 * StundenFerienguthabenDataSource.
 */
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace MELVELIX.Reporting
{
    /// <summary>
    /// Hours and holiday balance of all persons on one list, each row in the colour of the person's
    /// site, with the holiday remark below.
    /// </summary>
    public class StundenFerienguthabenReport : Telerik.Reporting.Report
    {
        public StundenFerienguthabenReport()
        {
            InitializeComponent();
        }

        #region Component Designer generated code
        /// <summary>
        /// Each heading keeps the x position and width of the detail cell under it: hGruppeStunden
        /// spans 7 to 11.95 cm over three 1.65 cm hour columns, and hGruppeFerien ends at 11.95 +
        /// 6.55 = 18.5 cm, the report width.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.pictureBox1 = new PictureBox { Name = "pictureBox1", Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(1.5D)), Sizing = ImageSizeMode.ScaleProportional };
            this.pictureBox1.Bindings.AddRange(new[] { new Binding("Value", "=Fields.Image") });
            this.Titel = new TextBox { Name = "Titel", Location = new PointU(Unit.Cm(0D), Unit.Cm(1.6D)), Size = new SizeU(Unit.Cm(12D), Unit.Cm(0.7D)), Value = "= Fields.Titel", Style = { Font = { Bold = true, Size = Unit.Point(14D) } } };
            this.DatumOrt = new TextBox { Name = "DatumOrt", Location = new PointU(Unit.Cm(12D), Unit.Cm(1.6D)), Size = new SizeU(Unit.Cm(6.5D), Unit.Cm(0.7D)), Value = "= Fields.DatumOrt", Style = { TextAlign = HorizontalAlign.Right } };
            this.hGruppeStunden = new TextBox { Name = "hGruppeStunden", Location = new PointU(Unit.Cm(7D), Unit.Cm(2.4D)), Size = new SizeU(Unit.Cm(4.95D), Unit.Cm(0.5D)), Value = "Stunden", Style = { Font = { Bold = true }, TextAlign = HorizontalAlign.Center } };
            this.hGruppeFerien = new TextBox { Name = "hGruppeFerien", Location = new PointU(Unit.Cm(11.95D), Unit.Cm(2.4D)), Size = new SizeU(Unit.Cm(6.55D), Unit.Cm(0.5D)), Value = "Ferien", Style = { Font = { Bold = true }, TextAlign = HorizontalAlign.Center } };
            this.hNr = new TextBox { Name = "hNr", Location = new PointU(Unit.Cm(0D), Unit.Cm(2.95D)), Size = new SizeU(Unit.Cm(1.2D), Unit.Cm(0.5D)), Value = "Nr.", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) } } };
            this.hName = new TextBox { Name = "hName", Location = new PointU(Unit.Cm(1.2D), Unit.Cm(2.95D)), Size = new SizeU(Unit.Cm(4.3D), Unit.Cm(0.5D)), Value = "Name", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) } } };
            this.hPensum = new TextBox { Name = "hPensum", Location = new PointU(Unit.Cm(5.5D), Unit.Cm(2.95D)), Size = new SizeU(Unit.Cm(1.5D), Unit.Cm(0.5D)), Value = "Pensum", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) } } };
            this.hSollStd = new TextBox { Name = "hSollStd", Location = new PointU(Unit.Cm(7D), Unit.Cm(2.95D)), Size = new SizeU(Unit.Cm(1.65D), Unit.Cm(0.5D)), Value = "Soll", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hIstStd = new TextBox { Name = "hIstStd", Location = new PointU(Unit.Cm(8.65D), Unit.Cm(2.95D)), Size = new SizeU(Unit.Cm(1.65D), Unit.Cm(0.5D)), Value = "Ist", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hStdSaldo = new TextBox { Name = "hStdSaldo", Location = new PointU(Unit.Cm(10.3D), Unit.Cm(2.95D)), Size = new SizeU(Unit.Cm(1.65D), Unit.Cm(0.5D)), Value = "Saldo", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hFerien = new TextBox { Name = "hFerien", Location = new PointU(Unit.Cm(11.95D), Unit.Cm(2.95D)), Size = new SizeU(Unit.Cm(1.65D), Unit.Cm(0.5D)), Value = "Ferien", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hFerienVorjahr = new TextBox { Name = "hFerienVorjahr", Location = new PointU(Unit.Cm(13.6D), Unit.Cm(2.95D)), Size = new SizeU(Unit.Cm(1.65D), Unit.Cm(0.5D)), Value = "Vorjahr", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hFerienbezug = new TextBox { Name = "hFerienbezug", Location = new PointU(Unit.Cm(15.25D), Unit.Cm(2.95D)), Size = new SizeU(Unit.Cm(1.6D), Unit.Cm(0.5D)), Value = "Bezug", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hFerienSaldo = new TextBox { Name = "hFerienSaldo", Location = new PointU(Unit.Cm(16.85D), Unit.Cm(2.95D)), Size = new SizeU(Unit.Cm(1.65D), Unit.Cm(0.5D)), Value = "Saldo", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.Nr = new TextBox { Name = "Nr", Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.2D), Unit.Cm(0.45D)), Value = "= Fields.Nr", Style = { Font = { Size = Unit.Point(8D) } } };
            this.Nr.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.StandortColor") });
            this.NameBox = new TextBox { Name = "NameBox", Location = new PointU(Unit.Cm(1.2D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(4.3D), Unit.Cm(0.45D)), Value = "= Fields.Name", Style = { Font = { Size = Unit.Point(8D) } } };
            this.NameBox.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.StandortColor") });
            this.Pensum = new TextBox { Name = "Pensum", Location = new PointU(Unit.Cm(5.5D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.5D), Unit.Cm(0.45D)), Value = "= Fields.Pensum", Style = { Font = { Size = Unit.Point(8D) } } };
            this.Pensum.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.StandortColor") });
            this.SollStd = new TextBox { Name = "SollStd", Location = new PointU(Unit.Cm(7D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.65D), Unit.Cm(0.45D)), Value = "= Fields.SollStd", Format = "{0:N2}", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.SollStd.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.StandortColor") });
            this.IstStd = new TextBox { Name = "IstStd", Location = new PointU(Unit.Cm(8.65D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.65D), Unit.Cm(0.45D)), Value = "= Fields.IstStd", Format = "{0:N2}", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.IstStd.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.StandortColor") });
            this.StdSaldo = new TextBox { Name = "StdSaldo", Location = new PointU(Unit.Cm(10.3D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.65D), Unit.Cm(0.45D)), Value = "= Fields.StdSaldo", Format = "{0:N2}", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.StdSaldo.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.StandortColor") });
            this.Ferien = new TextBox { Name = "Ferien", Location = new PointU(Unit.Cm(11.95D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.65D), Unit.Cm(0.45D)), Value = "= Fields.Ferien", Format = "{0:N2}", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.Ferien.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.StandortColor") });
            this.FerienVorjahr = new TextBox { Name = "FerienVorjahr", Location = new PointU(Unit.Cm(13.6D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.65D), Unit.Cm(0.45D)), Value = "= Fields.FerienVorjahr", Format = "{0:N2}", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.FerienVorjahr.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.StandortColor") });
            this.Ferienbezug = new TextBox { Name = "Ferienbezug", Location = new PointU(Unit.Cm(15.25D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.6D), Unit.Cm(0.45D)), Value = "= Fields.Ferienbezug", Format = "{0:N2}", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.Ferienbezug.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.StandortColor") });
            this.FerienSaldo = new TextBox { Name = "FerienSaldo", Location = new PointU(Unit.Cm(16.85D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.65D), Unit.Cm(0.45D)), Value = "= Fields.FerienSaldo", Format = "{0:N2}", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.FerienSaldo.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.StandortColor") });
            this.FerienKommentar = new TextBox { Name = "FerienKommentar", Location = new PointU(Unit.Cm(5.5D), Unit.Cm(0.45D)), Size = new SizeU(Unit.Cm(13D), Unit.Cm(0.45D)), Value = "= Fields.FerienKommentar", CanGrow = true, CanShrink = true, Style = { Font = { Size = Unit.Point(8D) } } };
            this.pageHeaderSection1 = new PageHeaderSection { Name = "pageHeaderSection1", Height = Unit.Cm(3.5D), Items = { this.pictureBox1, this.Titel, this.DatumOrt, this.hGruppeStunden, this.hGruppeFerien, this.hNr, this.hName, this.hPensum, this.hSollStd, this.hIstStd, this.hStdSaldo, this.hFerien, this.hFerienVorjahr, this.hFerienbezug, this.hFerienSaldo } };
            this.detail = new DetailSection { Name = "detail", Height = Unit.Cm(0.9D), Items = { this.Nr, this.NameBox, this.Pensum, this.SollStd, this.IstStd, this.StdSaldo, this.Ferien, this.FerienVorjahr, this.Ferienbezug, this.FerienSaldo, this.FerienKommentar } };
            this.DataSource = new ObjectDataSource { Name = "StundenFerienguthabenDS", DataSource = typeof(StundenFerienguthabenDataSource), DataMember = "Stunden" };
            this.Items.AddRange(new ReportItemBase[] { this.pageHeaderSection1, this.detail });
            this.Name = "StundenFerienguthabenReport";
            this.PageSettings.Margins = new MarginsU(Unit.Mm(16D), Unit.Mm(9D), Unit.Mm(10D), Unit.Mm(9D));
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.Width = Unit.Cm(18.5D);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion

        private PageHeaderSection pageHeaderSection1;
        private PictureBox pictureBox1;
        private TextBox Titel;
        private TextBox DatumOrt;
        private TextBox hGruppeStunden;
        private TextBox hGruppeFerien;
        private TextBox hNr;
        private TextBox hName;
        private TextBox hPensum;
        private TextBox hSollStd;
        private TextBox hIstStd;
        private TextBox hStdSaldo;
        private TextBox hFerien;
        private TextBox hFerienVorjahr;
        private TextBox hFerienbezug;
        private TextBox hFerienSaldo;
        private DetailSection detail;
        private TextBox Nr;
        private TextBox NameBox;
        private TextBox Pensum;
        private TextBox SollStd;
        private TextBox IstStd;
        private TextBox StdSaldo;
        private TextBox Ferien;
        private TextBox FerienVorjahr;
        private TextBox Ferienbezug;
        private TextBox FerienSaldo;
        /// <summary>
        /// CanGrow and CanShrink let a long or empty remark change the height of the 0.9 cm row.
        /// </summary>
        private TextBox FerienKommentar;
    }
}
