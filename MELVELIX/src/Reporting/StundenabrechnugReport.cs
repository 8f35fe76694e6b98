/*
 * Holds two reports that work as a pair. StundenabrechnugReport is bound to the PerDS member of
 * StundenabrechnungDataSource and grouped by PerId. Each group has a header with personal data and
 * a detail with hours, flexitime carried over, and holiday balances. Its footer embeds
 * StundenabrechnungBuchungenReport, which has no data source of its own. The NeedDataSource
 * handler fills it from the static StundenDS list with the rows of the current person. The inner
 * report groups those rows by Woche, lists one line per booking, and prints totals in the report
 * footer.
 */
using System;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace MELVELIX.Reporting
{
    /// <summary>
    /// Monthly hours statement, one page per person: address, hours and holiday balance, then every
    /// booking of the month by week.
    /// </summary>
    public class StundenabrechnugReport : Telerik.Reporting.Report
    {
        public StundenabrechnugReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The sub report gets only the bookings of the person of the current group.
        /// </summary>
        private void subReport1_NeedDataSource(object sender, EventArgs e)
        {
            // sender is the processing-time sub report; DataObject exposes the current PerId
            // group.
            var subReport = (Telerik.Reporting.Processing.SubReport)sender;
            var perId = (int)subReport.DataObject["PerId"];
            // FindAll builds a new list of the matching rows in their stored order. With no match
            // the list is empty.
            subReport.InnerReport.DataSource = StundenabrechnungDataSource.StundenDS.FindAll(o => o.PerId == perId);
        }

        #region Component Designer generated code
        /// <summary>
        /// Compared with the spesen statement, the Gleitzeit Vormonat row pushes every later row
        /// down by 0.5 cm. The detail therefore ends at FerienKommentar, 5.4 + 0.5 = 5.9 cm.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.pictureBox1 = new PictureBox { Name = "pictureBox1", Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(1.5D)), Sizing = ImageSizeMode.ScaleProportional };
            this.pictureBox1.Bindings.AddRange(new[] { new Binding("Value", "=Fields.Image") });
            this.DatumOrt = new TextBox { Name = "DatumOrt", Location = new PointU(Unit.Cm(9.25D), Unit.Cm(1.6D)), Size = new SizeU(Unit.Cm(9.25D), Unit.Cm(0.5D)), Value = "= Fields.DatumOrt", Style = { TextAlign = HorizontalAlign.Right } };
            this.Adresse = new TextBox { Name = "Adresse", Location = new PointU(Unit.Cm(0D), Unit.Cm(1.6D)), Size = new SizeU(Unit.Cm(9D), Unit.Cm(1.5D)), Value = "= Fields.Adresse", CanGrow = true };
            this.Titel = new TextBox { Name = "Titel", Location = new PointU(Unit.Cm(0D), Unit.Cm(3.3D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(0.7D)), Value = "= Fields.Titel", Style = { Font = { Bold = true, Size = Unit.Point(14D) } } };
            this.PersonalnummerLabel = new TextBox { Name = "PersonalnummerLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(4.1D)), Size = new SizeU(Unit.Cm(3.5D), Unit.Cm(0.5D)), Value = "Personalnummer:" };
            this.Personalnummer = new TextBox { Name = "Personalnummer", Location = new PointU(Unit.Cm(3.5D), Unit.Cm(4.1D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "= Fields.Personalnummer" };
            this.AHVLabel = new TextBox { Name = "AHVLabel", Location = new PointU(Unit.Cm(6.2D), Unit.Cm(4.1D)), Size = new SizeU(Unit.Cm(2D), Unit.Cm(0.5D)), Value = "AHV-Nr.:" };
            this.AHV = new TextBox { Name = "AHV", Location = new PointU(Unit.Cm(8.2D), Unit.Cm(4.1D)), Size = new SizeU(Unit.Cm(3.3D), Unit.Cm(0.5D)), Value = "= Fields.AHV" };
            this.GeburiLabel = new TextBox { Name = "GeburiLabel", Location = new PointU(Unit.Cm(11.6D), Unit.Cm(4.1D)), Size = new SizeU(Unit.Cm(2.6D), Unit.Cm(0.5D)), Value = "Geburtsdatum:" };
            this.Geburi = new TextBox { Name = "Geburi", Location = new PointU(Unit.Cm(14.2D), Unit.Cm(4.1D)), Size = new SizeU(Unit.Cm(4.3D), Unit.Cm(0.5D)), Value = "= Fields.Geburi" };
            this.StdTitel = new TextBox { Name = "StdTitel", Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(0.5D)), Value = "Stunden", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true } } };
            this.StdSollStdLabel = new TextBox { Name = "StdSollStdLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(0.55D)), Size = new SizeU(Unit.Cm(6D), Unit.Cm(0.5D)), Value = "Sollstunden" };
            this.StdSollStd = new TextBox { Name = "StdSollStd", Location = new PointU(Unit.Cm(6D), Unit.Cm(0.55D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "= Fields.SollStd", Format = "{0:N2}", Style = { TextAlign = HorizontalAlign.Right } };
            this.StdIstStdLabel = new TextBox { Name = "StdIstStdLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(1.05D)), Size = new SizeU(Unit.Cm(6D), Unit.Cm(0.5D)), Value = "Iststunden" };
            this.StdIstStd = new TextBox { Name = "StdIstStd", Location = new PointU(Unit.Cm(6D), Unit.Cm(1.05D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "= Fields.IstStd", Format = "{0:N2}", Style = { TextAlign = HorizontalAlign.Right } };
            this.StdGlazVormonatLabel = new TextBox { Name = "StdGlazVormonatLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(1.55D)), Size = new SizeU(Unit.Cm(6D), Unit.Cm(0.5D)), Value = "Gleitzeit Vormonat" };
            this.StdGlazVormonat = new TextBox { Name = "StdGlazVormonat", Location = new PointU(Unit.Cm(6D), Unit.Cm(1.55D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "= Fields.GlazVormonat", Format = "{0:N2}", Style = { TextAlign = HorizontalAlign.Right } };
            this.StdUeberstundenSaldoLabel = new TextBox { Name = "StdUeberstundenSaldoLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(2.05D)), Size = new SizeU(Unit.Cm(6D), Unit.Cm(0.5D)), Value = "Saldo Überstunden" };
            this.StdUeberstundenSaldo = new TextBox { Name = "StdUeberstundenSaldo", Location = new PointU(Unit.Cm(6D), Unit.Cm(2.05D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "= Fields.UeberstundenSaldo", Format = "{0:N2}", Style = { Font = { Bold = true }, TextAlign = HorizontalAlign.Right } };
            this.FerTitel = new TextBox { Name = "FerTitel", Location = new PointU(Unit.Cm(0D), Unit.Cm(2.85D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(0.5D)), Value = "= Fields.FerienLabel", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true } } };
            this.FerFerienLabel = new TextBox { Name = "FerFerienLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(3.4D)), Size = new SizeU(Unit.Cm(6D), Unit.Cm(0.5D)), Value = "Ferien" };
            this.FerFerien = new TextBox { Name = "FerFerien", Location = new PointU(Unit.Cm(6D), Unit.Cm(3.4D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "= Fields.Ferien", Format = "{0:N2}", Style = { TextAlign = HorizontalAlign.Right } };
            this.FerFerienVorjahrLabel = new TextBox { Name = "FerFerienVorjahrLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(3.9D)), Size = new SizeU(Unit.Cm(6D), Unit.Cm(0.5D)), Value = "Ferien Vorjahr" };
            this.FerFerienVorjahr = new TextBox { Name = "FerFerienVorjahr", Location = new PointU(Unit.Cm(6D), Unit.Cm(3.9D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "= Fields.FerienVorjahr", Format = "{0:N2}", Style = { TextAlign = HorizontalAlign.Right } };
            this.FerFerienbezugLabel = new TextBox { Name = "FerFerienbezugLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(4.4D)), Size = new SizeU(Unit.Cm(6D), Unit.Cm(0.5D)), Value = "Ferienbezug" };
            this.FerFerienbezug = new TextBox { Name = "FerFerienbezug", Location = new PointU(Unit.Cm(6D), Unit.Cm(4.4D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "= Fields.Ferienbezug", Format = "{0:N2}", Style = { TextAlign = HorizontalAlign.Right } };
            this.FerFerienSaldoLabel = new TextBox { Name = "FerFerienSaldoLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(4.9D)), Size = new SizeU(Unit.Cm(6D), Unit.Cm(0.5D)), Value = "Saldo Ferien" };
            this.FerFerienSaldo = new TextBox { Name = "FerFerienSaldo", Location = new PointU(Unit.Cm(6D), Unit.Cm(4.9D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "= Fields.FerienSaldo", Format = "{0:N2}", Style = { Font = { Bold = true }, TextAlign = HorizontalAlign.Right } };
            this.FerienKommentar = new TextBox { Name = "FerienKommentar", Location = new PointU(Unit.Cm(0D), Unit.Cm(5.4D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(0.5D)), Value = "= Fields.FerienKommentar", CanGrow = true, CanShrink = true };
            this.subReport1 = new SubReport { Name = "subReport1", Location = new PointU(Unit.Cm(0D), Unit.Cm(0.2D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(0.5D)), ReportSource = new InstanceReportSource { ReportDocument = new StundenabrechnungBuchungenReport() } };
            this.subReport1.NeedDataSource += new System.EventHandler(this.subReport1_NeedDataSource);
            this.groupHeaderSection = new GroupHeaderSection { Name = "groupHeaderSection", Height = Unit.Cm(4.7D), Items = { this.pictureBox1, this.DatumOrt, this.Adresse, this.Titel, this.PersonalnummerLabel, this.Personalnummer, this.AHVLabel, this.AHV, this.GeburiLabel, this.Geburi } };
            this.detail = new DetailSection { Name = "detail", Height = Unit.Cm(5.9D), Items = { this.StdTitel, this.StdSollStdLabel, this.StdSollStd, this.StdIstStdLabel, this.StdIstStd, this.StdGlazVormonatLabel, this.StdGlazVormonat, this.StdUeberstundenSaldoLabel, this.StdUeberstundenSaldo, this.FerTitel, this.FerFerienLabel, this.FerFerien, this.FerFerienVorjahrLabel, this.FerFerienVorjahr, this.FerFerienbezugLabel, this.FerFerienbezug, this.FerFerienSaldoLabel, this.FerFerienSaldo, this.FerienKommentar } };
            this.groupFooterSection = new GroupFooterSection { Name = "groupFooterSection", Height = Unit.Cm(0.8D), PageBreak = PageBreak.After, Items = { this.subReport1 } };
            this.DataSource = new ObjectDataSource { Name = "StundenabrechnungDS", DataSource = typeof(StundenabrechnungDataSource), DataMember = "PerDS" };
            this.Groups.Add(new Group { Name = "groupPerson", GroupHeader = this.groupHeaderSection, GroupFooter = this.groupFooterSection, Groupings = { new Grouping("=Fields.PerId") } });
            this.Items.AddRange(new ReportItemBase[] { this.groupHeaderSection, this.detail, this.groupFooterSection });
            this.Name = "StundenabrechnugReport";
            this.PageSettings.Margins = new MarginsU(Unit.Mm(16D), Unit.Mm(9D), Unit.Mm(10D), Unit.Mm(9D));
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.Width = Unit.Cm(18.5D);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion

        private GroupHeaderSection groupHeaderSection;
        private PictureBox pictureBox1;
        private TextBox DatumOrt;
        private TextBox Adresse;
        private TextBox Titel;
        private TextBox PersonalnummerLabel;
        private TextBox Personalnummer;
        private TextBox AHVLabel;
        private TextBox AHV;
        private TextBox GeburiLabel;
        private TextBox Geburi;
        private DetailSection detail;
        private TextBox StdTitel;
        private TextBox StdSollStdLabel;
        private TextBox StdSollStd;
        private TextBox StdIstStdLabel;
        private TextBox StdIstStd;
        private TextBox StdGlazVormonatLabel;
        private TextBox StdGlazVormonat;
        private TextBox StdUeberstundenSaldoLabel;
        private TextBox StdUeberstundenSaldo;
        private TextBox FerTitel;
        private TextBox FerFerienLabel;
        private TextBox FerFerien;
        private TextBox FerFerienVorjahrLabel;
        private TextBox FerFerienVorjahr;
        private TextBox FerFerienbezugLabel;
        private TextBox FerFerienbezug;
        private TextBox FerFerienSaldoLabel;
        private TextBox FerFerienSaldo;
        private TextBox FerienKommentar;
        private GroupFooterSection groupFooterSection;
        private SubReport subReport1;
    }

    /// <summary>
    /// The bookings of one person in a month, grouped by week, with the sums of hours, flexitime,
    /// expenses and kilometres; the rows are handed over by StundenabrechnugReport.
    /// </summary>
    public class StundenabrechnungBuchungenReport : Telerik.Reporting.Report
    {
        public StundenabrechnungBuchungenReport()
        {
            InitializeComponent();
        }

        #region Component Designer generated code
        /// <summary>
        /// Column widths add up to the 18.5 cm report width: 2.5 + 6.9 + 3.5 + 1.5 + 1.4 + 1.3 +
        /// 1.4. The header and detail boxes share these left edges so they line up.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.hBuchungsdatum = new TextBox { Name = "hBuchungsdatum", Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "Datum", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) } } };
            this.hAuftrag = new TextBox { Name = "hAuftrag", Location = new PointU(Unit.Cm(2.5D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(6.9D), Unit.Cm(0.5D)), Value = "Auftrag", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) } } };
            this.hArbeitsart = new TextBox { Name = "hArbeitsart", Location = new PointU(Unit.Cm(9.4D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(3.5D), Unit.Cm(0.5D)), Value = "Arbeitsart", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) } } };
            this.hStunden = new TextBox { Name = "hStunden", Location = new PointU(Unit.Cm(12.9D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.5D), Unit.Cm(0.5D)), Value = "Stunden", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hGLAZ = new TextBox { Name = "hGLAZ", Location = new PointU(Unit.Cm(14.4D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.4D), Unit.Cm(0.5D)), Value = "GLAZ", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hSpesen = new TextBox { Name = "hSpesen", Location = new PointU(Unit.Cm(15.8D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.3D), Unit.Cm(0.5D)), Value = "Spesen", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hKm = new TextBox { Name = "hKm", Location = new PointU(Unit.Cm(17.1D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.4D), Unit.Cm(0.5D)), Value = "Km", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.Wochendatum = new TextBox { Name = "Wochendatum", Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(0.5D)), Value = "= Fields.Wochendatum", Style = { Font = { Bold = true, Size = Unit.Point(8D) } } };
            this.Buchungsdatum = new TextBox { Name = "Buchungsdatum", Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.45D)), Value = "= Fields.Buchungsdatum", CanGrow = true, Style = { Font = { Size = Unit.Point(8D) } } };
            this.Auftrag = new TextBox { Name = "Auftrag", Location = new PointU(Unit.Cm(2.5D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(6.9D), Unit.Cm(0.45D)), Value = "= Fields.Auftrag", CanGrow = true, Style = { Font = { Size = Unit.Point(8D) } } };
            this.Arbeitsart = new TextBox { Name = "Arbeitsart", Location = new PointU(Unit.Cm(9.4D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(3.5D), Unit.Cm(0.45D)), Value = "= Fields.Arbeitsart", CanGrow = true, Style = { Font = { Size = Unit.Point(8D) } } };
            this.Stunden = new TextBox { Name = "Stunden", Location = new PointU(Unit.Cm(12.9D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.5D), Unit.Cm(0.45D)), Value = "= Fields.Stunden", Format = "{0:N2}", CanGrow = true, Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.GLAZ = new TextBox { Name = "GLAZ", Location = new PointU(Unit.Cm(14.4D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.4D), Unit.Cm(0.45D)), Value = "= Fields.GLAZ", Format = "{0:N2}", CanGrow = true, Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.Spesen = new TextBox { Name = "Spesen", Location = new PointU(Unit.Cm(15.8D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.3D), Unit.Cm(0.45D)), Value = "= Fields.Spesen", Format = "{0:N2}", CanGrow = true, Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.Km = new TextBox { Name = "Km", Location = new PointU(Unit.Cm(17.1D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.4D), Unit.Cm(0.45D)), Value = "= Fields.Km", Format = "{0:N2}", CanGrow = true, Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.shape1 = new Shape { Name = "shape1", Location = new PointU(Unit.Cm(12.9D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(5.6D), Unit.Cm(0.13D)), ShapeType = new Telerik.Reporting.Drawing.Shapes.LineShape(Telerik.Reporting.Drawing.Shapes.LineDirection.EW), Style = { LineWidth = Unit.Point(0.5D) } };
            this.SumLabel = new TextBox { Name = "SumLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(0.1D)), Size = new SizeU(Unit.Cm(12.9D), Unit.Cm(0.45D)), Value = "Total", Style = { Font = { Bold = true, Size = Unit.Point(8D) } } };
            this.SumStunden = new TextBox { Name = "SumStunden", Location = new PointU(Unit.Cm(12.9D), Unit.Cm(0.1D)), Size = new SizeU(Unit.Cm(1.5D), Unit.Cm(0.45D)), Value = "= Fields.SumStunden", Format = "{0:N2}", Style = { Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.SumGLAZ = new TextBox { Name = "SumGLAZ", Location = new PointU(Unit.Cm(14.4D), Unit.Cm(0.1D)), Size = new SizeU(Unit.Cm(1.4D), Unit.Cm(0.45D)), Value = "= Fields.SumGLAZ", Format = "{0:N2}", Style = { Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.SumSpesen = new TextBox { Name = "SumSpesen", Location = new PointU(Unit.Cm(15.8D), Unit.Cm(0.1D)), Size = new SizeU(Unit.Cm(1.3D), Unit.Cm(0.45D)), Value = "= Fields.SumSpesen", Format = "{0:N2}", Style = { Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.SumKm = new TextBox { Name = "SumKm", Location = new PointU(Unit.Cm(17.1D), Unit.Cm(0.1D)), Size = new SizeU(Unit.Cm(1.4D), Unit.Cm(0.45D)), Value = "= Fields.SumKm", Format = "{0:N2}", Style = { Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.reportHeaderSection1 = new ReportHeaderSection { Name = "reportHeaderSection1", Height = Unit.Cm(0.5D), Items = { this.hBuchungsdatum, this.hAuftrag, this.hArbeitsart, this.hStunden, this.hGLAZ, this.hSpesen, this.hKm } };
            this.groupHeaderSection = new GroupHeaderSection { Name = "groupHeaderSection", Height = Unit.Cm(0.5D), Items = { this.Wochendatum } };
            this.detail = new DetailSection { Name = "detail", Height = Unit.Cm(0.45D), Items = { this.Buchungsdatum, this.Auftrag, this.Arbeitsart, this.Stunden, this.GLAZ, this.Spesen, this.Km } };
            this.groupFooterSection = new GroupFooterSection { Name = "groupFooterSection", Height = Unit.Cm(0.1D) };
            this.reportFooterSection1 = new ReportFooterSection { Name = "reportFooterSection1", Height = Unit.Cm(0.6D), Items = { this.shape1, this.SumLabel, this.SumStunden, this.SumGLAZ, this.SumSpesen, this.SumKm } };
            this.Groups.Add(new Group { Name = "groupWoche", GroupHeader = this.groupHeaderSection, GroupFooter = this.groupFooterSection, Groupings = { new Grouping("=Fields.Woche") } });
            this.Items.AddRange(new ReportItemBase[] { this.reportHeaderSection1, this.groupHeaderSection, this.detail, this.groupFooterSection, this.reportFooterSection1 });
            this.Name = "StundenabrechnungBuchungenReport";
            this.PageSettings.Margins = new MarginsU(Unit.Mm(16D), Unit.Mm(9D), Unit.Mm(10D), Unit.Mm(9D));
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.Width = Unit.Cm(18.5D);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion

        private ReportHeaderSection reportHeaderSection1;
        private TextBox hBuchungsdatum;
        private TextBox hAuftrag;
        private TextBox hArbeitsart;
        private TextBox hStunden;
        private TextBox hGLAZ;
        private TextBox hSpesen;
        private TextBox hKm;
        private GroupHeaderSection groupHeaderSection;
        private TextBox Wochendatum;
        private DetailSection detail;
        private TextBox Buchungsdatum;
        private TextBox Auftrag;
        private TextBox Arbeitsart;
        private TextBox Stunden;
        private TextBox GLAZ;
        private TextBox Spesen;
        private TextBox Km;
        /// <summary>
        /// Has no items and is 0.1 cm high, so it only adds a gap after each week.
        /// </summary>
        private GroupFooterSection groupFooterSection;
        private ReportFooterSection reportFooterSection1;
        /// <summary>
        /// Starts at 12.9 cm and is 5.6 cm wide, so it ends at 18.5 cm. It rules off just the four
        /// number columns above the totals.
        /// </summary>
        private Shape shape1;
        private TextBox SumLabel;
        /// <summary>
        /// The totals come from the SumStunden, SumGLAZ, SumSpesen and SumKm fields of the rows
        /// rather than from aggregates built here. The handed-over rows must carry these values.
        /// </summary>
        private TextBox SumStunden;
        private TextBox SumGLAZ;
        private TextBox SumSpesen;
        private TextBox SumKm;
    }
}
