/*
 * Lays out in code a Telerik report of supplier invoices from the LieferantenrechnungDs member of
 * LieferantenrechnungDataSource: logo, project details and column headings in the page header, one
 * detail row per invoice, and a report footer with the total. Each detail box binds its background
 * to the record's Background field, so a whole row takes one colour.
 */
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace MELVELIX.Reporting
{
    /// <summary>
    /// Supplier invoices (creditors) of a project with amount, discount and gross, each row in the
    /// colour of its status, and the total.
    /// </summary>
    public class LieferantenrechnungReport : Telerik.Reporting.Report
    {
        public LieferantenrechnungReport()
        {
            InitializeComponent();
        }

        #region Component Designer generated code
        /// <summary>
        /// The Total box shows the Total data field, not a sum computed by the report; the short
        /// line above it sits under the Brutto column at 16.2 cm.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.pictureBox1 = new PictureBox { Name = "pictureBox1", Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(1.5D)), Sizing = ImageSizeMode.ScaleProportional };
            this.pictureBox1.Bindings.AddRange(new[] { new Binding("Value", "=Fields.Image") });
            this.Titel = new TextBox { Name = "Titel", Location = new PointU(Unit.Cm(0D), Unit.Cm(1.6D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(0.7D)), Value = "= Fields.Titel", Style = { Font = { Bold = true, Size = Unit.Point(14D) } } };
            this.KundeLabel = new TextBox { Name = "KundeLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(2.4D)), Size = new SizeU(Unit.Cm(3.5D), Unit.Cm(0.5D)), Value = "Kunde:" };
            this.Kunde = new TextBox { Name = "Kunde", Location = new PointU(Unit.Cm(3.5D), Unit.Cm(2.4D)), Size = new SizeU(Unit.Cm(5.75D), Unit.Cm(0.5D)), Value = "= Fields.Kunde" };
            this.ProjektleiterLabel = new TextBox { Name = "ProjektleiterLabel", Location = new PointU(Unit.Cm(9.25D), Unit.Cm(2.4D)), Size = new SizeU(Unit.Cm(3.5D), Unit.Cm(0.5D)), Value = "Projektleiter:" };
            this.Projektleiter = new TextBox { Name = "Projektleiter", Location = new PointU(Unit.Cm(12.75D), Unit.Cm(2.4D)), Size = new SizeU(Unit.Cm(5.75D), Unit.Cm(0.5D)), Value = "= Fields.Projektleiter" };
            this.ProjektLabel = new TextBox { Name = "ProjektLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(2.9D)), Size = new SizeU(Unit.Cm(3.5D), Unit.Cm(0.5D)), Value = "Projekt:" };
            this.Projekt = new TextBox { Name = "Projekt", Location = new PointU(Unit.Cm(3.5D), Unit.Cm(2.9D)), Size = new SizeU(Unit.Cm(5.75D), Unit.Cm(0.5D)), Value = "= Fields.Projekt" };
            this.TeilprojektLabel = new TextBox { Name = "TeilprojektLabel", Location = new PointU(Unit.Cm(9.25D), Unit.Cm(2.9D)), Size = new SizeU(Unit.Cm(3.5D), Unit.Cm(0.5D)), Value = "Teilprojekt:" };
            this.Teilprojekt = new TextBox { Name = "Teilprojekt", Location = new PointU(Unit.Cm(12.75D), Unit.Cm(2.9D)), Size = new SizeU(Unit.Cm(5.75D), Unit.Cm(0.5D)), Value = "= Fields.Teilprojekt" };
            this.hDatum = new TextBox { Name = "hDatum", Location = new PointU(Unit.Cm(0D), Unit.Cm(3.5D)), Size = new SizeU(Unit.Cm(2D), Unit.Cm(0.5D)), Value = "Datum", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true } } };
            this.hNr = new TextBox { Name = "hNr", Location = new PointU(Unit.Cm(2D), Unit.Cm(3.5D)), Size = new SizeU(Unit.Cm(2D), Unit.Cm(0.5D)), Value = "Nr.", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true } } };
            this.hLieferant = new TextBox { Name = "hLieferant", Location = new PointU(Unit.Cm(4D), Unit.Cm(3.5D)), Size = new SizeU(Unit.Cm(4.3D), Unit.Cm(0.5D)), Value = "Lieferant", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true } } };
            this.hAbschnitt = new TextBox { Name = "hAbschnitt", Location = new PointU(Unit.Cm(8.3D), Unit.Cm(3.5D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "Abschnitt", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true } } };
            this.hStatus = new TextBox { Name = "hStatus", Location = new PointU(Unit.Cm(10.8D), Unit.Cm(3.5D)), Size = new SizeU(Unit.Cm(1.6D), Unit.Cm(0.5D)), Value = "Status", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true } } };
            this.hRechnungsbetrag = new TextBox { Name = "hRechnungsbetrag", Location = new PointU(Unit.Cm(12.4D), Unit.Cm(3.5D)), Size = new SizeU(Unit.Cm(2.2D), Unit.Cm(0.5D)), Value = "Betrag", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true }, TextAlign = HorizontalAlign.Right } };
            this.hSkonto = new TextBox { Name = "hSkonto", Location = new PointU(Unit.Cm(14.6D), Unit.Cm(3.5D)), Size = new SizeU(Unit.Cm(1.6D), Unit.Cm(0.5D)), Value = "Skonto", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true }, TextAlign = HorizontalAlign.Right } };
            this.hBrutto = new TextBox { Name = "hBrutto", Location = new PointU(Unit.Cm(16.2D), Unit.Cm(3.5D)), Size = new SizeU(Unit.Cm(2.3D), Unit.Cm(0.5D)), Value = "Brutto", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true }, TextAlign = HorizontalAlign.Right } };
            this.Datum = new TextBox { Name = "Datum", Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(2D), Unit.Cm(0.5D)), Value = "= Fields.Datum", Format = "{0:dd.MM.yyyy}", CanGrow = true };
            this.Datum.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.Background") });
            this.Nr = new TextBox { Name = "Nr", Location = new PointU(Unit.Cm(2D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(2D), Unit.Cm(0.5D)), Value = "= Fields.Nr", CanGrow = true };
            this.Nr.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.Background") });
            this.Lieferant = new TextBox { Name = "Lieferant", Location = new PointU(Unit.Cm(4D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(4.3D), Unit.Cm(0.5D)), Value = "= Fields.Lieferant", CanGrow = true };
            this.Lieferant.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.Background") });
            this.Abschnitt = new TextBox { Name = "Abschnitt", Location = new PointU(Unit.Cm(8.3D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "= Fields.Abschnitt", CanGrow = true };
            this.Abschnitt.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.Background") });
            this.Status = new TextBox { Name = "Status", Location = new PointU(Unit.Cm(10.8D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.6D), Unit.Cm(0.5D)), Value = "= Fields.Status", CanGrow = true };
            this.Status.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.Background") });
            this.Rechnungsbetrag = new TextBox { Name = "Rechnungsbetrag", Location = new PointU(Unit.Cm(12.4D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(2.2D), Unit.Cm(0.5D)), Value = "= Fields.Rechnungsbetrag", Format = "{0:N2}", CanGrow = true, Style = { TextAlign = HorizontalAlign.Right } };
            this.Rechnungsbetrag.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.Background") });
            this.Skonto = new TextBox { Name = "Skonto", Location = new PointU(Unit.Cm(14.6D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.6D), Unit.Cm(0.5D)), Value = "= Fields.Skonto", Format = "{0:N2}", CanGrow = true, Style = { TextAlign = HorizontalAlign.Right } };
            this.Skonto.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.Background") });
            this.Brutto = new TextBox { Name = "Brutto", Location = new PointU(Unit.Cm(16.2D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(2.3D), Unit.Cm(0.5D)), Value = "= Fields.Brutto", Format = "{0:N2}", CanGrow = true, Style = { TextAlign = HorizontalAlign.Right } };
            this.Brutto.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.Background") });
            this.shape1 = new Shape { Name = "shape1", Location = new PointU(Unit.Cm(16.2D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(2.3D), Unit.Cm(0.13D)), ShapeType = new Telerik.Reporting.Drawing.Shapes.LineShape(Telerik.Reporting.Drawing.Shapes.LineDirection.EW), Style = { LineWidth = Unit.Point(0.5D) } };
            this.TotalLabel = new TextBox { Name = "TotalLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(0.1D)), Size = new SizeU(Unit.Cm(16.2D), Unit.Cm(0.5D)), Value = "Total", Style = { Font = { Bold = true } } };
            this.Total = new TextBox { Name = "Total", Location = new PointU(Unit.Cm(16.2D), Unit.Cm(0.1D)), Size = new SizeU(Unit.Cm(2.3D), Unit.Cm(0.5D)), Value = "= Fields.Total", Format = "{0:N2}", Style = { Font = { Bold = true }, TextAlign = HorizontalAlign.Right } };
            this.pageHeaderSection1 = new PageHeaderSection { Name = "pageHeaderSection1", Height = Unit.Cm(4D), Items = { this.pictureBox1, this.Titel, this.KundeLabel, this.Kunde, this.ProjektleiterLabel, this.Projektleiter, this.ProjektLabel, this.Projekt, this.TeilprojektLabel, this.Teilprojekt, this.hDatum, this.hNr, this.hLieferant, this.hAbschnitt, this.hStatus, this.hRechnungsbetrag, this.hSkonto, this.hBrutto } };
            this.detail = new DetailSection { Name = "detail", Height = Unit.Cm(0.5D), Items = { this.Datum, this.Nr, this.Lieferant, this.Abschnitt, this.Status, this.Rechnungsbetrag, this.Skonto, this.Brutto } };
            this.reportFooterSection1 = new ReportFooterSection { Name = "reportFooterSection1", Height = Unit.Cm(0.7D), Items = { this.shape1, this.TotalLabel, this.Total } };
            this.DataSource = new ObjectDataSource { Name = "LieferantenrechnungDS", DataSource = typeof(LieferantenrechnungDataSource), DataMember = "LieferantenrechnungDs" };
            this.Items.AddRange(new ReportItemBase[] { this.pageHeaderSection1, this.detail, this.reportFooterSection1 });
            this.Name = "LieferantenrechnungReport";
            this.PageSettings.Margins = new MarginsU(Unit.Mm(16D), Unit.Mm(9D), Unit.Mm(10D), Unit.Mm(9D));
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.Width = Unit.Cm(18.5D);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion

        private PageHeaderSection pageHeaderSection1;
        private PictureBox pictureBox1;
        private TextBox Titel;
        private TextBox KundeLabel;
        private TextBox Kunde;
        private TextBox ProjektleiterLabel;
        private TextBox Projektleiter;
        private TextBox ProjektLabel;
        private TextBox Projekt;
        private TextBox TeilprojektLabel;
        private TextBox Teilprojekt;
        private TextBox hDatum;
        private TextBox hNr;
        private TextBox hLieferant;
        private TextBox hAbschnitt;
        private TextBox hStatus;
        private TextBox hRechnungsbetrag;
        private TextBox hSkonto;
        private TextBox hBrutto;
        private DetailSection detail;
        private TextBox Datum;
        private TextBox Nr;
        private TextBox Lieferant;
        private TextBox Abschnitt;
        private TextBox Status;
        private TextBox Rechnungsbetrag;
        private TextBox Skonto;
        private TextBox Brutto;
        private ReportFooterSection reportFooterSection1;
        private Shape shape1;
        private TextBox TotalLabel;
        private TextBox Total;
    }
}
