/*
 * Defines a Telerik report entirely in code. A page header holds a bound logo, a bound title and
 * grey column captions. A detail band prints one row per element of the Items member of
 * OfferteBestelllisteDataSource.
 */
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace MELVELIX.Reporting
{
    /// <summary>
    /// Order list of the materials of an offer or order (all articles, those with article number,
    /// or the external material), with the summed quantity and the supplier.
    /// </summary>
    public class OfferteBestelllisteReport : Telerik.Reporting.Report
    {
        public OfferteBestelllisteReport()
        {
            InitializeComponent();
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.pictureBox1 = new PictureBox { Name = "pictureBox1", Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(1.5D)), Sizing = ImageSizeMode.ScaleProportional };
            this.pictureBox1.Bindings.AddRange(new[] { new Binding("Value", "=Fields.Image") });
            this.Titel = new TextBox { Name = "Titel", Location = new PointU(Unit.Cm(0D), Unit.Cm(1.6D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(0.7D)), Value = "= Fields.Titel", Style = { Font = { Bold = true, Size = Unit.Point(14D) } } };
            this.hArtikelNr = new TextBox { Name = "hArtikelNr", Location = new PointU(Unit.Cm(0D), Unit.Cm(2.45D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "Art.-Nr.", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true } } };
            this.hArtikel = new TextBox { Name = "hArtikel", Location = new PointU(Unit.Cm(2.5D), Unit.Cm(2.45D)), Size = new SizeU(Unit.Cm(7.5D), Unit.Cm(0.5D)), Value = "Artikel", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true } } };
            this.hMenge = new TextBox { Name = "hMenge", Location = new PointU(Unit.Cm(10D), Unit.Cm(2.45D)), Size = new SizeU(Unit.Cm(2D), Unit.Cm(0.5D)), Value = "Menge", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true }, TextAlign = HorizontalAlign.Right } };
            this.hEinheit = new TextBox { Name = "hEinheit", Location = new PointU(Unit.Cm(12D), Unit.Cm(2.45D)), Size = new SizeU(Unit.Cm(1.5D), Unit.Cm(0.5D)), Value = "Einheit", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true } } };
            this.hLieferant = new TextBox { Name = "hLieferant", Location = new PointU(Unit.Cm(13.5D), Unit.Cm(2.45D)), Size = new SizeU(Unit.Cm(5D), Unit.Cm(0.5D)), Value = "Lieferant", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true } } };
            this.ArtikelNr = new TextBox { Name = "ArtikelNr", Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "= Fields.ArtikelNr", CanGrow = true };
            this.Artikel = new TextBox { Name = "Artikel", Location = new PointU(Unit.Cm(2.5D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(7.5D), Unit.Cm(0.5D)), Value = "= Fields.Artikel", CanGrow = true };
            this.Menge = new TextBox { Name = "Menge", Location = new PointU(Unit.Cm(10D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(2D), Unit.Cm(0.5D)), Value = "= Fields.Menge", Format = "{0:N2}", CanGrow = true, Style = { TextAlign = HorizontalAlign.Right } };
            this.Einheit = new TextBox { Name = "Einheit", Location = new PointU(Unit.Cm(12D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.5D), Unit.Cm(0.5D)), Value = "= Fields.Einheit", CanGrow = true };
            this.Lieferant = new TextBox { Name = "Lieferant", Location = new PointU(Unit.Cm(13.5D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(5D), Unit.Cm(0.5D)), Value = "= Fields.Lieferant", CanGrow = true };
            this.pageHeaderSection1 = new PageHeaderSection { Name = "pageHeaderSection1", Height = Unit.Cm(3D), Items = { this.pictureBox1, this.Titel, this.hArtikelNr, this.hArtikel, this.hMenge, this.hEinheit, this.hLieferant } };
            this.detail = new DetailSection { Name = "detail", Height = Unit.Cm(0.5D), Items = { this.ArtikelNr, this.Artikel, this.Menge, this.Einheit, this.Lieferant } };
            this.DataSource = new ObjectDataSource { Name = "BestelllisteDS", DataSource = typeof(OfferteBestelllisteDataSource), DataMember = "Items" };
            this.Items.AddRange(new ReportItemBase[] { this.pageHeaderSection1, this.detail });
            this.Name = "OfferteBestelllisteReport";
            this.PageSettings.Margins = new MarginsU(Unit.Mm(16D), Unit.Mm(9D), Unit.Mm(10D), Unit.Mm(9D));
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.Width = Unit.Cm(18.5D);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion

        private PageHeaderSection pageHeaderSection1;
        private PictureBox pictureBox1;
        private TextBox Titel;
        private TextBox hArtikelNr;
        private TextBox hArtikel;
        private TextBox hMenge;
        private TextBox hEinheit;
        private TextBox hLieferant;
        private DetailSection detail;
        private TextBox ArtikelNr;
        private TextBox Artikel;
        /// <summary>
        /// The quantity arrives already summed in each row; this box only formats it with N2, so 3
        /// prints as 3.00.
        /// </summary>
        private TextBox Menge;
        private TextBox Einheit;
        private TextBox Lieferant;
    }
}
