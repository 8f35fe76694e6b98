/*
 * Prints the stock billing list from the StuecklisteDs member of LagermaterialDataSource, grouped
 * by the Stueckliste field. A page header holds the order data, each list gets a heading with
 * column titles, then one line per article and a footer with the list total. Amounts show two
 * decimals.
 */
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace MELVELIX.Reporting
{
    /// <summary>
    /// Billing list of the stock material of an order (Abrechnung or Regie, with or without article
    /// numbers as LagermaterialDataSource is set): one block per parts list with quantities,
    /// returns, cost and totals.
    /// </summary>
    public class LagerAbrechnungReport : Telerik.Reporting.Report
    {
        public LagerAbrechnungReport()
        {
            InitializeComponent();
        }

        #region Component Designer generated code
        /// <summary>
        /// Each column title has the same left edge and width as its detail cell, ending with Total
        /// at 16.7 + 1.8 = 18.5 cm, the report width. Move both together, or the table misaligns.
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
            this.DatumLabel = new TextBox { Name = "DatumLabel", Location = new PointU(Unit.Cm(9.25D), Unit.Cm(2.9D)), Size = new SizeU(Unit.Cm(3.5D), Unit.Cm(0.5D)), Value = "Datum:" };
            this.Datum = new TextBox { Name = "Datum", Location = new PointU(Unit.Cm(12.75D), Unit.Cm(2.9D)), Size = new SizeU(Unit.Cm(5.75D), Unit.Cm(0.5D)), Value = "= Fields.Datum", Format = "{0:dd.MM.yyyy}" };
            this.TeilprojektLabel = new TextBox { Name = "TeilprojektLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(3.4D)), Size = new SizeU(Unit.Cm(3.5D), Unit.Cm(0.5D)), Value = "Teilprojekt:" };
            this.Teilprojekt = new TextBox { Name = "Teilprojekt", Location = new PointU(Unit.Cm(3.5D), Unit.Cm(3.4D)), Size = new SizeU(Unit.Cm(5.75D), Unit.Cm(0.5D)), Value = "= Fields.Teilprojekt" };
            this.ProjektabschnittLabel = new TextBox { Name = "ProjektabschnittLabel", Location = new PointU(Unit.Cm(9.25D), Unit.Cm(3.4D)), Size = new SizeU(Unit.Cm(3.5D), Unit.Cm(0.5D)), Value = "Abschnitt:" };
            this.Projektabschnitt = new TextBox { Name = "Projektabschnitt", Location = new PointU(Unit.Cm(12.75D), Unit.Cm(3.4D)), Size = new SizeU(Unit.Cm(5.75D), Unit.Cm(0.5D)), Value = "= Fields.Projektabschnitt" };
            this.Stueckliste = new TextBox { Name = "Stueckliste", Location = new PointU(Unit.Cm(0D), Unit.Cm(0.1D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(0.5D)), Value = "= Fields.Stueckliste", Style = { Font = { Bold = true } } };
            this.hArtikelNr = new TextBox { Name = "hArtikelNr", Location = new PointU(Unit.Cm(0D), Unit.Cm(0.7D)), Size = new SizeU(Unit.Cm(2.2D), Unit.Cm(0.5D)), Value = "Art.-Nr.", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true } } };
            this.hArtikel = new TextBox { Name = "hArtikel", Location = new PointU(Unit.Cm(2.2D), Unit.Cm(0.7D)), Size = new SizeU(Unit.Cm(6.3D), Unit.Cm(0.5D)), Value = "Artikel", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true } } };
            this.hVerpackungseinheit = new TextBox { Name = "hVerpackungseinheit", Location = new PointU(Unit.Cm(8.5D), Unit.Cm(0.7D)), Size = new SizeU(Unit.Cm(2D), Unit.Cm(0.5D)), Value = "VE", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true } } };
            this.hEinheitName = new TextBox { Name = "hEinheitName", Location = new PointU(Unit.Cm(10.5D), Unit.Cm(0.7D)), Size = new SizeU(Unit.Cm(1.5D), Unit.Cm(0.5D)), Value = "Einheit", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true } } };
            this.hAnzahl = new TextBox { Name = "hAnzahl", Location = new PointU(Unit.Cm(12D), Unit.Cm(0.7D)), Size = new SizeU(Unit.Cm(1.5D), Unit.Cm(0.5D)), Value = "Anzahl", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true }, TextAlign = HorizontalAlign.Right } };
            this.hRetouren = new TextBox { Name = "hRetouren", Location = new PointU(Unit.Cm(13.5D), Unit.Cm(0.7D)), Size = new SizeU(Unit.Cm(1.5D), Unit.Cm(0.5D)), Value = "Retouren", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true }, TextAlign = HorizontalAlign.Right } };
            this.hSelbstkosten = new TextBox { Name = "hSelbstkosten", Location = new PointU(Unit.Cm(15D), Unit.Cm(0.7D)), Size = new SizeU(Unit.Cm(1.7D), Unit.Cm(0.5D)), Value = "Preis", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true }, TextAlign = HorizontalAlign.Right } };
            this.hTotalArtikel = new TextBox { Name = "hTotalArtikel", Location = new PointU(Unit.Cm(16.7D), Unit.Cm(0.7D)), Size = new SizeU(Unit.Cm(1.8D), Unit.Cm(0.5D)), Value = "Total", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true }, TextAlign = HorizontalAlign.Right } };
            this.ArtikelNr = new TextBox { Name = "ArtikelNr", Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(2.2D), Unit.Cm(0.5D)), Value = "= Fields.ArtikelNr", CanGrow = true };
            // The article-number column shows only on the lists asked for with article numbers.
            this.hArtikelNr.Bindings.Add(new Binding("Visible", "=Fields.ArtikelNrVisible"));
            this.ArtikelNr.Bindings.Add(new Binding("Visible", "=Fields.ArtikelNrVisible"));
            this.Artikel = new TextBox { Name = "Artikel", Location = new PointU(Unit.Cm(2.2D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(6.3D), Unit.Cm(0.5D)), Value = "= Fields.Artikel", CanGrow = true };
            this.Verpackungseinheit = new TextBox { Name = "Verpackungseinheit", Location = new PointU(Unit.Cm(8.5D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(2D), Unit.Cm(0.5D)), Value = "= Fields.Verpackungseinheit", CanGrow = true };
            this.EinheitName = new TextBox { Name = "EinheitName", Location = new PointU(Unit.Cm(10.5D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.5D), Unit.Cm(0.5D)), Value = "= Fields.EinheitName", CanGrow = true };
            this.Anzahl = new TextBox { Name = "Anzahl", Location = new PointU(Unit.Cm(12D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.5D), Unit.Cm(0.5D)), Value = "= Fields.Anzahl", Format = "{0:N2}", CanGrow = true, Style = { TextAlign = HorizontalAlign.Right } };
            this.Retouren = new TextBox { Name = "Retouren", Location = new PointU(Unit.Cm(13.5D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.5D), Unit.Cm(0.5D)), Value = "= Fields.Retouren", Format = "{0:N2}", CanGrow = true, Style = { TextAlign = HorizontalAlign.Right } };
            this.Selbstkosten = new TextBox { Name = "Selbstkosten", Location = new PointU(Unit.Cm(15D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.7D), Unit.Cm(0.5D)), Value = "= Fields.Selbstkosten", Format = "{0:N2}", CanGrow = true, Style = { TextAlign = HorizontalAlign.Right } };
            this.TotalArtikel = new TextBox { Name = "TotalArtikel", Location = new PointU(Unit.Cm(16.7D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.8D), Unit.Cm(0.5D)), Value = "= Fields.TotalArtikel", Format = "{0:N2}", CanGrow = true, Style = { TextAlign = HorizontalAlign.Right } };
            this.TotalLabel = new TextBox { Name = "TotalLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(0.1D)), Size = new SizeU(Unit.Cm(16.7D), Unit.Cm(0.5D)), Value = "Total", Style = { Font = { Bold = true } } };
            this.TotalListe = new TextBox { Name = "TotalListe", Location = new PointU(Unit.Cm(16.7D), Unit.Cm(0.1D)), Size = new SizeU(Unit.Cm(1.8D), Unit.Cm(0.5D)), Value = "= Fields.TotalListe", Format = "{0:N2}", Style = { Font = { Bold = true }, TextAlign = HorizontalAlign.Right } };
            this.shape1 = new Shape { Name = "shape1", Location = new PointU(Unit.Cm(16.7D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.8D), Unit.Cm(0.13D)), ShapeType = new Telerik.Reporting.Drawing.Shapes.LineShape(Telerik.Reporting.Drawing.Shapes.LineDirection.EW), Style = { LineWidth = Unit.Point(0.5D) } };
            this.pageHeaderSection1 = new PageHeaderSection { Name = "pageHeaderSection1", Height = Unit.Cm(3.9D), Items = { this.pictureBox1, this.Titel, this.KundeLabel, this.Kunde, this.ProjektleiterLabel, this.Projektleiter, this.ProjektLabel, this.Projekt, this.DatumLabel, this.Datum, this.TeilprojektLabel, this.Teilprojekt, this.ProjektabschnittLabel, this.Projektabschnitt } };
            this.groupHeaderSection = new GroupHeaderSection { Name = "groupHeaderSection", Height = Unit.Cm(1.2D), Items = { this.Stueckliste, this.hArtikelNr, this.hArtikel, this.hVerpackungseinheit, this.hEinheitName, this.hAnzahl, this.hRetouren, this.hSelbstkosten, this.hTotalArtikel } };
            this.detail = new DetailSection { Name = "detail", Height = Unit.Cm(0.5D), Items = { this.ArtikelNr, this.Artikel, this.Verpackungseinheit, this.EinheitName, this.Anzahl, this.Retouren, this.Selbstkosten, this.TotalArtikel } };
            this.groupFooterSection = new GroupFooterSection { Name = "groupFooterSection", Height = Unit.Cm(0.7D), Items = { this.TotalLabel, this.TotalListe, this.shape1 } };
            this.DataSource = new ObjectDataSource { Name = "LagerDS", DataSource = typeof(LagermaterialDataSource), DataMember = "StuecklisteDs" };
            this.Groups.Add(new Group { Name = "groupStueckliste", GroupHeader = this.groupHeaderSection, GroupFooter = this.groupFooterSection, Groupings = { new Grouping("=Fields.Stueckliste") } });
            this.Items.AddRange(new ReportItemBase[] { this.pageHeaderSection1, this.groupHeaderSection, this.detail, this.groupFooterSection });
            this.Name = "LagerAbrechnungReport";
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
        private TextBox DatumLabel;
        private TextBox Datum;
        private TextBox TeilprojektLabel;
        private TextBox Teilprojekt;
        private TextBox ProjektabschnittLabel;
        private TextBox Projektabschnitt;
        private GroupHeaderSection groupHeaderSection;
        private TextBox Stueckliste;
        private TextBox hArtikelNr;
        private TextBox hArtikel;
        private TextBox hVerpackungseinheit;
        private TextBox hEinheitName;
        private TextBox hAnzahl;
        private TextBox hRetouren;
        private TextBox hSelbstkosten;
        private TextBox hTotalArtikel;
        private DetailSection detail;
        private TextBox ArtikelNr;
        private TextBox Artikel;
        private TextBox Verpackungseinheit;
        private TextBox EinheitName;
        private TextBox Anzahl;
        private TextBox Retouren;
        private TextBox Selbstkosten;
        private TextBox TotalArtikel;
        /// <summary>
        /// The footer total is read from the TotalListe field, not summed here, so the data source
        /// must supply it. The line above it spans the Total column.
        /// </summary>
        private GroupFooterSection groupFooterSection;
        private TextBox TotalLabel;
        private TextBox TotalListe;
        private Shape shape1;
    }
}
