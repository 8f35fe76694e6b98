/*
 * Builds a one-page-per-person statement bound to the StundenSpesenDS member of
 * StundenSpesenAbrechnungDataSource and grouped by PerId. Each group shows personal data in its
 * header and the hours, holiday and expense figures in the detail. Its footer holds a sub report
 * and then breaks the page. When the sub report runs, the handler loads that person's bookings
 * into the static data source and hands them to the inner PersonaldatenBuchungenReport.
 */
using System;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace MELVELIX.Reporting
{
    /// <summary>
    /// Monthly statement of hours, holidays and expenses, one page per person, with the bookings of
    /// the year by month; also saved as PDF and mailed to the person.
    /// </summary>
    public class StundenSpesenAbrechnungReport : Telerik.Reporting.Report
    {
        public StundenSpesenAbrechnungReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The bookings are loaded for the person of the current group, so each sheet shows its own.
        /// </summary>
        private void subReport1_NeedDataSource(object sender, EventArgs e)
        {
            // sender is the runtime sub report, not the subReport1 definition; its DataObject
            // holds the fields of the current PerId group.
            var subReport = (Telerik.Reporting.Processing.SubReport)sender;
            // The unboxing cast needs PerId to be a boxed int; a long or string fails here.
            StundenSpesenAbrechnungDataSource.LoadBuchungen((int)subReport.DataObject["PerId"]);
            // Buchungen is read only after LoadBuchungen, so swapping these two lines would pass
            // whatever the static property held before this call.
            subReport.InnerReport.DataSource = StundenSpesenAbrechnungDataSource.Buchungen;
        }

        #region Component Designer generated code
        /// <summary>
        /// Section heights follow their lowest item: the detail ends with SaldoSpesen at 7.75 + 0.5
        /// = 8.25 cm, and the footer's sub report at 0.2 + 0.5 = 0.7 cm fits in 0.8.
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
            this.StdUeberstundenSaldoLabel = new TextBox { Name = "StdUeberstundenSaldoLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(1.55D)), Size = new SizeU(Unit.Cm(6D), Unit.Cm(0.5D)), Value = "Saldo Überstunden" };
            this.StdUeberstundenSaldo = new TextBox { Name = "StdUeberstundenSaldo", Location = new PointU(Unit.Cm(6D), Unit.Cm(1.55D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "= Fields.UeberstundenSaldo", Format = "{0:N2}", Style = { Font = { Bold = true }, TextAlign = HorizontalAlign.Right } };
            this.FerTitel = new TextBox { Name = "FerTitel", Location = new PointU(Unit.Cm(0D), Unit.Cm(2.35D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(0.5D)), Value = "= Fields.FerienLabel", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true } } };
            this.FerFerienLabel = new TextBox { Name = "FerFerienLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(2.9D)), Size = new SizeU(Unit.Cm(6D), Unit.Cm(0.5D)), Value = "Ferien" };
            this.FerFerien = new TextBox { Name = "FerFerien", Location = new PointU(Unit.Cm(6D), Unit.Cm(2.9D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "= Fields.Ferien", Format = "{0:N2}", Style = { TextAlign = HorizontalAlign.Right } };
            this.FerFerienVorjahrLabel = new TextBox { Name = "FerFerienVorjahrLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(3.4D)), Size = new SizeU(Unit.Cm(6D), Unit.Cm(0.5D)), Value = "Ferien Vorjahr" };
            this.FerFerienVorjahr = new TextBox { Name = "FerFerienVorjahr", Location = new PointU(Unit.Cm(6D), Unit.Cm(3.4D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "= Fields.FerienVorjahr", Format = "{0:N2}", Style = { TextAlign = HorizontalAlign.Right } };
            this.FerFerienbezugLabel = new TextBox { Name = "FerFerienbezugLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(3.9D)), Size = new SizeU(Unit.Cm(6D), Unit.Cm(0.5D)), Value = "Ferienbezug" };
            this.FerFerienbezug = new TextBox { Name = "FerFerienbezug", Location = new PointU(Unit.Cm(6D), Unit.Cm(3.9D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "= Fields.Ferienbezug", Format = "{0:N2}", Style = { TextAlign = HorizontalAlign.Right } };
            this.FerFerienSaldoLabel = new TextBox { Name = "FerFerienSaldoLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(4.4D)), Size = new SizeU(Unit.Cm(6D), Unit.Cm(0.5D)), Value = "Saldo Ferien" };
            this.FerFerienSaldo = new TextBox { Name = "FerFerienSaldo", Location = new PointU(Unit.Cm(6D), Unit.Cm(4.4D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "= Fields.FerienSaldo", Format = "{0:N2}", Style = { Font = { Bold = true }, TextAlign = HorizontalAlign.Right } };
            this.FerienKommentar = new TextBox { Name = "FerienKommentar", Location = new PointU(Unit.Cm(0D), Unit.Cm(4.9D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(0.5D)), Value = "= Fields.FerienKommentar", CanGrow = true, CanShrink = true };
            this.SpesenTitel = new TextBox { Name = "SpesenTitel", Location = new PointU(Unit.Cm(0D), Unit.Cm(5.7D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(0.5D)), Value = "= Fields.SpesenFuer", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true } } };
            this.MittagLabel = new TextBox { Name = "MittagLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(6.25D)), Size = new SizeU(Unit.Cm(6D), Unit.Cm(0.5D)), Value = "= Fields.MittagMalKosten" };
            this.Mittag = new TextBox { Name = "Mittag", Location = new PointU(Unit.Cm(6D), Unit.Cm(6.25D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "= Fields.Mittag", Format = "{0:N2}", Style = { TextAlign = HorizontalAlign.Right } };
            this.KilometerLabel = new TextBox { Name = "KilometerLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(6.75D)), Size = new SizeU(Unit.Cm(6D), Unit.Cm(0.5D)), Value = "= Fields.KilometerMalKosten" };
            this.Kilometer = new TextBox { Name = "Kilometer", Location = new PointU(Unit.Cm(6D), Unit.Cm(6.75D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "= Fields.Kilometer", Format = "{0:N2}", Style = { TextAlign = HorizontalAlign.Right } };
            this.SpesenLabel = new TextBox { Name = "SpesenLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(7.25D)), Size = new SizeU(Unit.Cm(6D), Unit.Cm(0.5D)), Value = "Spesen" };
            this.Spesen = new TextBox { Name = "Spesen", Location = new PointU(Unit.Cm(6D), Unit.Cm(7.25D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "= Fields.Spesen", Format = "{0:N2}", Style = { TextAlign = HorizontalAlign.Right } };
            this.SaldoSpesenLabel = new TextBox { Name = "SaldoSpesenLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(7.75D)), Size = new SizeU(Unit.Cm(6D), Unit.Cm(0.5D)), Value = "Saldo Spesen", Style = { Font = { Bold = true } } };
            this.SaldoSpesen = new TextBox { Name = "SaldoSpesen", Location = new PointU(Unit.Cm(6D), Unit.Cm(7.75D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "= Fields.SaldoSpesen", Format = "{0:N2}", Style = { Font = { Bold = true }, TextAlign = HorizontalAlign.Right } };
            this.subReport1 = new SubReport { Name = "subReport1", Location = new PointU(Unit.Cm(0D), Unit.Cm(0.2D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(0.5D)), ReportSource = new InstanceReportSource { ReportDocument = new PersonaldatenBuchungenReport() } };
            this.subReport1.NeedDataSource += new System.EventHandler(this.subReport1_NeedDataSource);
            this.groupHeaderSection = new GroupHeaderSection { Name = "groupHeaderSection", Height = Unit.Cm(4.7D), Items = { this.pictureBox1, this.DatumOrt, this.Adresse, this.Titel, this.PersonalnummerLabel, this.Personalnummer, this.AHVLabel, this.AHV, this.GeburiLabel, this.Geburi } };
            this.detail = new DetailSection { Name = "detail", Height = Unit.Cm(8.25D), Items = { this.StdTitel, this.StdSollStdLabel, this.StdSollStd, this.StdIstStdLabel, this.StdIstStd, this.StdUeberstundenSaldoLabel, this.StdUeberstundenSaldo, this.FerTitel, this.FerFerienLabel, this.FerFerien, this.FerFerienVorjahrLabel, this.FerFerienVorjahr, this.FerFerienbezugLabel, this.FerFerienbezug, this.FerFerienSaldoLabel, this.FerFerienSaldo, this.FerienKommentar, this.SpesenTitel, this.MittagLabel, this.Mittag, this.KilometerLabel, this.Kilometer, this.SpesenLabel, this.Spesen, this.SaldoSpesenLabel, this.SaldoSpesen } };
            this.groupFooterSection = new GroupFooterSection { Name = "groupFooterSection", Height = Unit.Cm(0.8D), PageBreak = PageBreak.After, Items = { this.subReport1 } };
            this.DataSource = new ObjectDataSource { Name = "StundenSpesenDS", DataSource = typeof(StundenSpesenAbrechnungDataSource), DataMember = "StundenSpesenDS" };
            this.Groups.Add(new Group { Name = "groupPerson", GroupHeader = this.groupHeaderSection, GroupFooter = this.groupFooterSection, Groupings = { new Grouping("=Fields.PerId") } });
            this.Items.AddRange(new ReportItemBase[] { this.groupHeaderSection, this.detail, this.groupFooterSection });
            this.Name = "StundenSpesenAbrechnungReport";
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
        private TextBox SpesenTitel;
        private TextBox MittagLabel;
        private TextBox Mittag;
        private TextBox KilometerLabel;
        private TextBox Kilometer;
        private TextBox SpesenLabel;
        private TextBox Spesen;
        private TextBox SaldoSpesenLabel;
        private TextBox SaldoSpesen;
        private GroupFooterSection groupFooterSection;
        /// <summary>
        /// The sub report sits in the group footer, so it renders once per person after the detail,
        /// before the page break.
        /// </summary>
        private SubReport subReport1;
    }
}
