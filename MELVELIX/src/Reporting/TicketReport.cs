/*
 * Lays out a landscape A4 ticket list over the DataItems of TicketDataSource. The page header
 * holds a logo, a title and the column captions, and each ticket gets one detail row ending in a
 * thin rule. From Projekt onward, each column takes its width or left edge from fields of the
 * data, on the caption and the detail box alike.
 */
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace MELVELIX.Reporting
{
    /// <summary>
    /// Tickets of a project or of the ticket overview. The project and customer columns are
    /// narrowed to nothing for a single project by the widths and positions each row carries.
    /// </summary>
    public class TicketReport : Telerik.Reporting.Report
    {
        public TicketReport()
        {
            InitializeComponent();
        }

        #region Component Designer generated code
        /// <summary>
        /// Each caption box and its detail box share one x and one width, for example Projekt at
        /// 6.7 cm and 3.6 cm wide, so moving a column means changing both boxes and both bindings.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.pictureBox1 = new PictureBox { Name = "pictureBox1", Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(27.2D), Unit.Cm(1.5D)), Sizing = ImageSizeMode.ScaleProportional };
            this.pictureBox1.Bindings.AddRange(new[] { new Binding("Value", "=Fields.Image") });
            this.Title = new TextBox { Name = "Title", Location = new PointU(Unit.Cm(0D), Unit.Cm(1.6D)), Size = new SizeU(Unit.Cm(27.2D), Unit.Cm(0.7D)), Value = "= Fields.Title", Style = { Font = { Bold = true, Size = Unit.Point(14D) } } };
            this.hNr = new TextBox { Name = "hNr", Location = new PointU(Unit.Cm(0D), Unit.Cm(2.4D)), Size = new SizeU(Unit.Cm(1.2D), Unit.Cm(0.9D)), Value = "Nr.", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) } } };
            this.hErZu = new TextBox { Name = "hErZu", Location = new PointU(Unit.Cm(1.2D), Unit.Cm(2.4D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.9D)), Value = "Ersteller / Zuständig", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) } } };
            this.hKategorie = new TextBox { Name = "hKategorie", Location = new PointU(Unit.Cm(3.7D), Unit.Cm(2.4D)), Size = new SizeU(Unit.Cm(3D), Unit.Cm(0.9D)), Value = "Kategorie", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) } } };
            this.hProjekt = new TextBox { Name = "hProjekt", Location = new PointU(Unit.Cm(6.7D), Unit.Cm(2.4D)), Size = new SizeU(Unit.Cm(3.6D), Unit.Cm(0.9D)), Value = "Projekt", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) } } };
            this.hProjekt.Bindings.AddRange(new[] { new Binding("Width", "=Fields.ProjektWidth") });
            this.hKunde = new TextBox { Name = "hKunde", Location = new PointU(Unit.Cm(10.3D), Unit.Cm(2.4D)), Size = new SizeU(Unit.Cm(4.5D), Unit.Cm(0.9D)), Value = "Kunde", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) } } };
            this.hKunde.Bindings.AddRange(new[] { new Binding("Width", "=Fields.KundeWidth") });
            this.hKontakt = new TextBox { Name = "hKontakt", Location = new PointU(Unit.Cm(14.8D), Unit.Cm(2.4D)), Size = new SizeU(Unit.Cm(2.2D), Unit.Cm(0.9D)), Value = "Kontakt", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) } } };
            this.hKontakt.Bindings.AddRange(new[] { new Binding("Left", "=Fields.KontaktPos") });
            this.hBetreff = new TextBox { Name = "hBetreff", Location = new PointU(Unit.Cm(17D), Unit.Cm(2.4D)), Size = new SizeU(Unit.Cm(6.3D), Unit.Cm(0.9D)), Value = "Betreff", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) } } };
            this.hBetreff.Bindings.AddRange(new[] { new Binding("Left", "=Fields.BetreffPos"), new Binding("Width", "=Fields.BetreffWidth") });
            this.hStPrEr = new TextBox { Name = "hStPrEr", Location = new PointU(Unit.Cm(23.3D), Unit.Cm(2.4D)), Size = new SizeU(Unit.Cm(2.4D), Unit.Cm(0.9D)), Value = "Status / Prio / Erledigt", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) } } };
            this.hStPrEr.Bindings.AddRange(new[] { new Binding("Left", "=Fields.StPrErPos") });
            this.hFaAb = new TextBox { Name = "hFaAb", Location = new PointU(Unit.Cm(25.7D), Unit.Cm(2.4D)), Size = new SizeU(Unit.Cm(1.5D), Unit.Cm(0.9D)), Value = "Fällig / Abschluss", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) } } };
            this.hFaAb.Bindings.AddRange(new[] { new Binding("Left", "=Fields.FaAbPos") });
            this.Nr = new TextBox { Name = "Nr", Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.2D), Unit.Cm(1.3D)), Value = "= Fields.Nr", CanGrow = true, Style = { Font = { Size = Unit.Point(8D) } } };
            this.ErZu = new TextBox { Name = "ErZu", Location = new PointU(Unit.Cm(1.2D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(1.3D)), Value = "= Fields.ErZu", CanGrow = true, Style = { Font = { Size = Unit.Point(8D) } } };
            this.Kategorie = new TextBox { Name = "Kategorie", Location = new PointU(Unit.Cm(3.7D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(3D), Unit.Cm(1.3D)), Value = "= Fields.Kategorie", CanGrow = true, Style = { Font = { Size = Unit.Point(8D) } } };
            this.Projekt = new TextBox { Name = "Projekt", Location = new PointU(Unit.Cm(6.7D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(3.6D), Unit.Cm(1.3D)), Value = "= Fields.Projekt", CanGrow = true, Style = { Font = { Size = Unit.Point(8D) } } };
            this.Projekt.Bindings.AddRange(new[] { new Binding("Width", "=Fields.ProjektWidth") });
            this.Kunde = new TextBox { Name = "Kunde", Location = new PointU(Unit.Cm(10.3D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(4.5D), Unit.Cm(1.3D)), Value = "= Fields.Kunde", CanGrow = true, Style = { Font = { Size = Unit.Point(8D) } } };
            this.Kunde.Bindings.AddRange(new[] { new Binding("Width", "=Fields.KundeWidth") });
            this.Kontakt = new TextBox { Name = "Kontakt", Location = new PointU(Unit.Cm(14.8D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(2.2D), Unit.Cm(1.3D)), Value = "= Fields.Kontakt", CanGrow = true, Style = { Font = { Size = Unit.Point(8D) } } };
            this.Kontakt.Bindings.AddRange(new[] { new Binding("Left", "=Fields.KontaktPos") });
            this.Betreff = new TextBox { Name = "Betreff", Location = new PointU(Unit.Cm(17D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(6.3D), Unit.Cm(1.3D)), Value = "= Fields.Betreff", CanGrow = true, Style = { Font = { Size = Unit.Point(8D) } } };
            this.Betreff.Bindings.AddRange(new[] { new Binding("Left", "=Fields.BetreffPos"), new Binding("Width", "=Fields.BetreffWidth") });
            this.StPrEr = new TextBox { Name = "StPrEr", Location = new PointU(Unit.Cm(23.3D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(2.4D), Unit.Cm(1.3D)), Value = "= Fields.StPrEr", CanGrow = true, Style = { Font = { Size = Unit.Point(8D) } } };
            this.StPrEr.Bindings.AddRange(new[] { new Binding("Left", "=Fields.StPrErPos") });
            this.FaAb = new TextBox { Name = "FaAb", Location = new PointU(Unit.Cm(25.7D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.5D), Unit.Cm(1.3D)), Value = "= Fields.FaAb", CanGrow = true, Style = { Font = { Size = Unit.Point(8D) } } };
            this.FaAb.Bindings.AddRange(new[] { new Binding("Left", "=Fields.FaAbPos") });
            this.shape1 = new Shape { Name = "shape1", Location = new PointU(Unit.Cm(0D), Unit.Cm(1.3D)), Size = new SizeU(Unit.Cm(27.2D), Unit.Cm(0.13D)), ShapeType = new Telerik.Reporting.Drawing.Shapes.LineShape(Telerik.Reporting.Drawing.Shapes.LineDirection.EW), Style = { LineWidth = Unit.Point(0.5D) } };
            this.pageHeaderSection1 = new PageHeaderSection { Name = "pageHeaderSection1", Height = Unit.Cm(3.4D), Items = { this.pictureBox1, this.Title, this.hNr, this.hErZu, this.hKategorie, this.hProjekt, this.hKunde, this.hKontakt, this.hBetreff, this.hStPrEr, this.hFaAb } };
            this.detail = new DetailSection { Name = "detail", Height = Unit.Cm(1.4D), Items = { this.Nr, this.ErZu, this.Kategorie, this.Projekt, this.Kunde, this.Kontakt, this.Betreff, this.StPrEr, this.FaAb, this.shape1 } };
            this.DataSource = new ObjectDataSource { Name = "TicketDS", DataSource = typeof(TicketDataSource), DataMember = "DataItems" };
            this.Items.AddRange(new ReportItemBase[] { this.pageHeaderSection1, this.detail });
            this.Name = "TicketReport";
            this.PageSettings.Margins = new MarginsU(Unit.Mm(16D), Unit.Mm(9D), Unit.Mm(10D), Unit.Mm(9D));
            this.PageSettings.Landscape = true;
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.Width = Unit.Cm(27.2D);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion

        private PageHeaderSection pageHeaderSection1;
        private PictureBox pictureBox1;
        private TextBox Title;
        private TextBox hNr;
        private TextBox hErZu;
        private TextBox hKategorie;
        private TextBox hProjekt;
        private TextBox hKunde;
        private TextBox hKontakt;
        private TextBox hBetreff;
        private TextBox hStPrEr;
        private TextBox hFaAb;
        private DetailSection detail;
        private TextBox Nr;
        private TextBox ErZu;
        private TextBox Kategorie;
        private TextBox Projekt;
        private TextBox Kunde;
        private TextBox Kontakt;
        private TextBox Betreff;
        private TextBox StPrEr;
        private TextBox FaAb;
        private Shape shape1;
    }
}
