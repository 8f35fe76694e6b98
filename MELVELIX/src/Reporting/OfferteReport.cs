/*
 * Defines a Telerik line item report in code where each row styles itself. Colour, bold, size,
 * background, padding, text width, image height and visibility are bound to fields of the row
 * instead of being fixed in the layout. The group header binds its PageBreak to the PageBreak
 * field, and each caption binds Visible to IsPriceHeaderVisible.
 */
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace MELVELIX.Reporting
{
    /// <summary>
    /// Line items of a quote, order or invoice, shown as sub report of OfferteHeaderReport and
    /// RegieReport; the rows (OffertArtikelItem) are handed over at render time. Each row brings
    /// its own font, colour and spacing, and a new Seitenumbruch value starts a new page with the
    /// price header.
    /// </summary>
    public class OfferteReport : Telerik.Reporting.Report
    {
        public OfferteReport()
        {
            InitializeComponent();
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.textBox1 = new TextBox { Name = "textBox1", Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.86D), Unit.Cm(0.5D)), Value = "Pos.", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true } } };
            this.textBox1.Bindings.AddRange(new[] { new Binding("Visible", "=Fields.IsPriceHeaderVisible") });
            this.textBox2 = new TextBox { Name = "textBox2", Location = new PointU(Unit.Cm(1.86D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(9.12D), Unit.Cm(0.5D)), Value = "Text", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true } } };
            this.textBox2.Bindings.AddRange(new[] { new Binding("Visible", "=Fields.IsPriceHeaderVisible") });
            this.textBox3 = new TextBox { Name = "textBox3", Location = new PointU(Unit.Cm(10.98D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.3D), Unit.Cm(0.5D)), Value = "Einheit", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true } } };
            this.textBox3.Bindings.AddRange(new[] { new Binding("Visible", "=Fields.IsPriceHeaderVisible") });
            this.textBox4 = new TextBox { Name = "textBox4", Location = new PointU(Unit.Cm(12.28D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.6D), Unit.Cm(0.5D)), Value = "Menge", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true }, TextAlign = HorizontalAlign.Right } };
            this.textBox4.Bindings.AddRange(new[] { new Binding("Visible", "=Fields.IsPriceHeaderVisible") });
            this.textBox5 = new TextBox { Name = "textBox5", Location = new PointU(Unit.Cm(13.88D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(2.1D), Unit.Cm(0.5D)), Value = "Preis", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true }, TextAlign = HorizontalAlign.Right } };
            this.textBox5.Bindings.AddRange(new[] { new Binding("Visible", "=Fields.IsPriceHeaderVisible") });
            this.textBox6 = new TextBox { Name = "textBox6", Location = new PointU(Unit.Cm(15.98D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "= Fields.BetragWährung", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true }, TextAlign = HorizontalAlign.Right } };
            this.textBox6.Bindings.AddRange(new[] { new Binding("Visible", "=Fields.IsPriceHeaderVisible") });
            this.Pos = new TextBox { Name = "Pos", Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.86D), Unit.Cm(0.5D)), Value = "= Fields.Pos", CanGrow = true };
            this.Pos.Bindings.AddRange(new[] { new Binding("Style.Color", "=Fields.FontColor"), new Binding("Style.Font.Bold", "=Fields.FontBold"), new Binding("Style.Font.Size", "=Fields.FontSize"), new Binding("Style.BackgroundColor", "=Fields.BackColor"), new Binding("Style.Padding.Top", "=Fields.Top"), new Binding("Style.Padding.Bottom", "=Fields.Bottom") });
            this.ArtikelName = new TextBox { Name = "ArtikelName", Location = new PointU(Unit.Cm(1.86D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(4.44D), Unit.Cm(0.5D)), Value = "= Fields.Name", CanGrow = true };
            this.ArtikelName.Bindings.AddRange(new[] { new Binding("Style.Color", "=Fields.FontColor"), new Binding("Style.Font.Bold", "=Fields.FontBold"), new Binding("Style.Font.Size", "=Fields.FontSize"), new Binding("Style.BackgroundColor", "=Fields.BackColor"), new Binding("Style.Padding.Top", "=Fields.Top"), new Binding("Style.Padding.Bottom", "=Fields.Bottom"), new Binding("Width", "=Fields.TextWidth") });
            this.AusmassFormel = new TextBox { Name = "AusmassFormel", Location = new PointU(Unit.Cm(6.3D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(4.68D), Unit.Cm(0.5D)), Value = "= Fields.AusmassFormel", CanGrow = true };
            this.AusmassFormel.Bindings.AddRange(new[] { new Binding("Style.Color", "=Fields.FontColor"), new Binding("Style.Font.Bold", "=Fields.FontBold"), new Binding("Style.Font.Size", "=Fields.FontSize"), new Binding("Style.BackgroundColor", "=Fields.BackColor"), new Binding("Style.Padding.Top", "=Fields.Top"), new Binding("Style.Padding.Bottom", "=Fields.Bottom"), new Binding("Visible", "=Fields.TextWidth = '4.4cm'") });
            this.Einheit = new TextBox { Name = "Einheit", Location = new PointU(Unit.Cm(10.98D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.3D), Unit.Cm(0.5D)), Value = "= Fields.Einheit", CanGrow = true };
            this.Einheit.Bindings.AddRange(new[] { new Binding("Style.Color", "=Fields.FontColor"), new Binding("Style.Font.Bold", "=Fields.FontBold"), new Binding("Style.Font.Size", "=Fields.FontSize"), new Binding("Style.BackgroundColor", "=Fields.BackColor"), new Binding("Style.Padding.Top", "=Fields.Top"), new Binding("Style.Padding.Bottom", "=Fields.Bottom") });
            this.Menge = new TextBox { Name = "Menge", Location = new PointU(Unit.Cm(12.28D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.6D), Unit.Cm(0.5D)), Value = "= Fields.Menge", CanGrow = true, Style = { TextAlign = HorizontalAlign.Right } };
            this.Menge.Bindings.AddRange(new[] { new Binding("Style.Color", "=Fields.FontColor"), new Binding("Style.Font.Bold", "=Fields.FontBold"), new Binding("Style.Font.Size", "=Fields.FontSize"), new Binding("Style.BackgroundColor", "=Fields.BackColor"), new Binding("Style.Padding.Top", "=Fields.Top"), new Binding("Style.Padding.Bottom", "=Fields.Bottom") });
            this.Preis = new TextBox { Name = "Preis", Location = new PointU(Unit.Cm(13.88D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(2.1D), Unit.Cm(0.5D)), Value = "= Fields.Preis", CanGrow = true, Style = { TextAlign = HorizontalAlign.Right } };
            this.Preis.Bindings.AddRange(new[] { new Binding("Style.Color", "=Fields.FontColor"), new Binding("Style.Font.Bold", "=Fields.FontBold"), new Binding("Style.Font.Size", "=Fields.FontSize"), new Binding("Style.BackgroundColor", "=Fields.BackColor"), new Binding("Style.Padding.Top", "=Fields.Top"), new Binding("Style.Padding.Bottom", "=Fields.Bottom") });
            this.Total = new TextBox { Name = "Total", Location = new PointU(Unit.Cm(15.98D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(2.5D), Unit.Cm(0.5D)), Value = "= Fields.Total", CanGrow = true, Style = { TextAlign = HorizontalAlign.Right } };
            this.Total.Bindings.AddRange(new[] { new Binding("Style.Color", "=Fields.FontColor"), new Binding("Style.Font.Bold", "=Fields.FontBold"), new Binding("Style.Font.Size", "=Fields.FontSize"), new Binding("Style.BackgroundColor", "=Fields.BackColor"), new Binding("Style.Padding.Top", "=Fields.Top"), new Binding("Style.Padding.Bottom", "=Fields.Bottom") });
            this.Beschreibung = new HtmlTextBox { Name = "Beschreibung", Location = new PointU(Unit.Cm(1.86D), Unit.Cm(0.5D)), Size = new SizeU(Unit.Cm(16.62D), Unit.Cm(0.5D)), Value = "= Fields.Beschreibung", CanGrow = true, CanShrink = true };
            this.Beschreibung.Bindings.AddRange(new[] { new Binding("Visible", "=Fields.BeschreibungIsVisible"), new Binding("Style.Padding.Bottom", "=Fields.BemBottom") });
            this.ArtikelBild = new PictureBox { Name = "ArtikelBild", Location = new PointU(Unit.Cm(1.86D), Unit.Cm(1D)), Size = new SizeU(Unit.Cm(8D), Unit.Cm(0.5D)), Sizing = ImageSizeMode.ScaleProportional };
            this.ArtikelBild.Bindings.AddRange(new[] { new Binding("Value", "=Fields.ImageName"), new Binding("Visible", "=Fields.ImageVisible"), new Binding("Height", "=Fields.ImageHeight") });
            this.groupHeaderSection = new GroupHeaderSection { Name = "groupHeaderSection", Height = Unit.Cm(0.6D), Items = { this.textBox1, this.textBox2, this.textBox3, this.textBox4, this.textBox5, this.textBox6 } };
            this.groupHeaderSection.Bindings.AddRange(new[] { new Binding("PageBreak", "=Fields.PageBreak") });
            this.detail = new DetailSection { Name = "detail", Height = Unit.Cm(1.5D), Items = { this.Pos, this.ArtikelName, this.AusmassFormel, this.Einheit, this.Menge, this.Preis, this.Total, this.Beschreibung, this.ArtikelBild } };
            this.groupFooterSection = new GroupFooterSection { Name = "groupFooterSection", Height = Unit.Cm(0D) };
            this.groupFooterSection.Bindings.AddRange(new[] { new Binding("Visible", "=False") });
            this.Groups.Add(new Group { Name = "groupSeitenumbruch", GroupHeader = this.groupHeaderSection, GroupFooter = this.groupFooterSection, Groupings = { new Grouping("=Fields.Seitenumbruch") } });
            this.Items.AddRange(new ReportItemBase[] { this.groupHeaderSection, this.detail, this.groupFooterSection });
            this.Name = "OfferteReport";
            this.PageSettings.Margins = new MarginsU(Unit.Mm(16D), Unit.Mm(9D), Unit.Mm(10D), Unit.Mm(9D));
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.Width = Unit.Cm(18.5D);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion

        private GroupHeaderSection groupHeaderSection;
        private TextBox textBox1;
        private TextBox textBox2;
        private TextBox textBox3;
        private TextBox textBox4;
        private TextBox textBox5;
        private TextBox textBox6;
        private DetailSection detail;
        private TextBox Pos;
        private TextBox ArtikelName;
        /// <summary>
        /// Shown only when the row's TextWidth equals the text '4.4cm', the value ArtikelName also
        /// takes as its width; any other width hides this box.
        /// </summary>
        private TextBox AusmassFormel;
        private TextBox Einheit;
        private TextBox Menge;
        private TextBox Preis;
        private TextBox Total;
        private HtmlTextBox Beschreibung;
        private PictureBox ArtikelBild;
        private GroupFooterSection groupFooterSection;
    }
}
