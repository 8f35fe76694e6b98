/*
 * Lays out one detail row of four kanban cards, fed by the Items member of KanbanDataSource. Each
 * data row carries the fields of all four cards, told apart by the suffix 1 to 4, so the source
 * must put its articles four to a row.
 */
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace MELVELIX.Reporting
{
    /// <summary>
    /// Kanban cards of the stock articles of an order, four cards to a row, each with picture,
    /// name, number, supplier, order quantity, minimum stock and prices.
    /// </summary>
    public class KanbanReport : Telerik.Reporting.Report
    {
        public KanbanReport()
        {
            InitializeComponent();
        }

        #region Component Designer generated code
        /// <summary>
        /// Columns start at 0, 4.625, 9.25 and 13.875 cm. Each card is 4.5 cm wide with 0.125 cm
        /// gaps, so the fourth ends at 18.375 cm, inside the 18.5 cm report width. Cards 2 to 4
        /// bind Visible to VisibleN, but card 1 has no such binding and always shows.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.Bild1 = new PictureBox { Name = "Bild1", Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(4.5D), Unit.Cm(2.5D)), Sizing = ImageSizeMode.ScaleProportional };
            this.Bild1.Bindings.AddRange(new[] { new Binding("Value", "=Fields.Image1") });
            this.Titel1 = new TextBox { Name = "Titel1", Location = new PointU(Unit.Cm(0D), Unit.Cm(2.6D)), Size = new SizeU(Unit.Cm(4.5D), Unit.Cm(0.5D)), Value = "= Fields.Titel1", CanGrow = true, Style = { Font = { Bold = true } } };
            this.Artikelnummer1 = new TextBox { Name = "Artikelnummer1", Location = new PointU(Unit.Cm(0D), Unit.Cm(3.1D)), Size = new SizeU(Unit.Cm(4.5D), Unit.Cm(0.45D)), Value = "= 'Nr.: ' + Fields.Artikelnummer1", Style = { Font = { Size = Unit.Point(8D) } } };
            this.Lieferant1 = new TextBox { Name = "Lieferant1", Location = new PointU(Unit.Cm(0D), Unit.Cm(3.55D)), Size = new SizeU(Unit.Cm(4.5D), Unit.Cm(0.45D)), Value = "= 'Lieferant: ' + Fields.Lieferant1", Style = { Font = { Size = Unit.Point(8D) } } };
            this.Bestellmenge1 = new TextBox { Name = "Bestellmenge1", Location = new PointU(Unit.Cm(0D), Unit.Cm(4D)), Size = new SizeU(Unit.Cm(4.5D), Unit.Cm(0.45D)), Value = "= 'Bestellmenge: ' + Fields.Bestellmenge1", Style = { Font = { Size = Unit.Point(8D) } } };
            this.Mindestbestand1 = new TextBox { Name = "Mindestbestand1", Location = new PointU(Unit.Cm(0D), Unit.Cm(4.45D)), Size = new SizeU(Unit.Cm(4.5D), Unit.Cm(0.45D)), Value = "= 'Mindestbestand: ' + Fields.Mindestbestand1", Style = { Font = { Size = Unit.Point(8D) } } };
            this.Einkaufspreis1 = new TextBox { Name = "Einkaufspreis1", Location = new PointU(Unit.Cm(0D), Unit.Cm(4.9D)), Size = new SizeU(Unit.Cm(4.5D), Unit.Cm(0.45D)), Value = "= 'EKP: ' + Fields.Einkaufspreis1", Style = { Font = { Size = Unit.Point(8D) } } };
            this.Verkaufspreis1 = new TextBox { Name = "Verkaufspreis1", Location = new PointU(Unit.Cm(0D), Unit.Cm(5.35D)), Size = new SizeU(Unit.Cm(4.5D), Unit.Cm(0.45D)), Value = "= 'VKP: ' + Fields.Verkaufspreis1", Style = { Font = { Size = Unit.Point(8D) } } };
            this.Bild2 = new PictureBox { Name = "Bild2", Location = new PointU(Unit.Cm(4.625D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(4.5D), Unit.Cm(2.5D)), Sizing = ImageSizeMode.ScaleProportional };
            this.Bild2.Bindings.AddRange(new[] { new Binding("Value", "=Fields.Image2"), new Binding("Visible", "=Fields.Visible2") });
            this.Titel2 = new TextBox { Name = "Titel2", Location = new PointU(Unit.Cm(4.625D), Unit.Cm(2.6D)), Size = new SizeU(Unit.Cm(4.5D), Unit.Cm(0.5D)), Value = "= Fields.Titel2", CanGrow = true, Style = { Font = { Bold = true } } };
            this.Titel2.Bindings.AddRange(new[] { new Binding("Visible", "=Fields.Visible2") });
            this.Artikelnummer2 = new TextBox { Name = "Artikelnummer2", Location = new PointU(Unit.Cm(4.625D), Unit.Cm(3.1D)), Size = new SizeU(Unit.Cm(4.5D), Unit.Cm(0.45D)), Value = "= 'Nr.: ' + Fields.Artikelnummer2", Style = { Font = { Size = Unit.Point(8D) } } };
            this.Artikelnummer2.Bindings.AddRange(new[] { new Binding("Visible", "=Fields.Visible2") });
            this.Lieferant2 = new TextBox { Name = "Lieferant2", Location = new PointU(Unit.Cm(4.625D), Unit.Cm(3.55D)), Size = new SizeU(Unit.Cm(4.5D), Unit.Cm(0.45D)), Value = "= 'Lieferant: ' + Fields.Lieferant2", Style = { Font = { Size = Unit.Point(8D) } } };
            this.Lieferant2.Bindings.AddRange(new[] { new Binding("Visible", "=Fields.Visible2") });
            this.Bestellmenge2 = new TextBox { Name = "Bestellmenge2", Location = new PointU(Unit.Cm(4.625D), Unit.Cm(4D)), Size = new SizeU(Unit.Cm(4.5D), Unit.Cm(0.45D)), Value = "= 'Bestellmenge: ' + Fields.Bestellmenge2", Style = { Font = { Size = Unit.Point(8D) } } };
            this.Bestellmenge2.Bindings.AddRange(new[] { new Binding("Visible", "=Fields.Visible2") });
            this.Mindestbestand2 = new TextBox { Name = "Mindestbestand2", Location = new PointU(Unit.Cm(4.625D), Unit.Cm(4.45D)), Size = new SizeU(Unit.Cm(4.5D), Unit.Cm(0.45D)), Value = "= 'Mindestbestand: ' + Fields.Mindestbestand2", Style = { Font = { Size = Unit.Point(8D) } } };
            this.Mindestbestand2.Bindings.AddRange(new[] { new Binding("Visible", "=Fields.Visible2") });
            this.Einkaufspreis2 = new TextBox { Name = "Einkaufspreis2", Location = new PointU(Unit.Cm(4.625D), Unit.Cm(4.9D)), Size = new SizeU(Unit.Cm(4.5D), Unit.Cm(0.45D)), Value = "= 'EKP: ' + Fields.Einkaufspreis2", Style = { Font = { Size = Unit.Point(8D) } } };
            this.Einkaufspreis2.Bindings.AddRange(new[] { new Binding("Visible", "=Fields.Visible2") });
            this.Verkaufspreis2 = new TextBox { Name = "Verkaufspreis2", Location = new PointU(Unit.Cm(4.625D), Unit.Cm(5.35D)), Size = new SizeU(Unit.Cm(4.5D), Unit.Cm(0.45D)), Value = "= 'VKP: ' + Fields.Verkaufspreis2", Style = { Font = { Size = Unit.Point(8D) } } };
            this.Verkaufspreis2.Bindings.AddRange(new[] { new Binding("Visible", "=Fields.Visible2") });
            this.Bild3 = new PictureBox { Name = "Bild3", Location = new PointU(Unit.Cm(9.25D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(4.5D), Unit.Cm(2.5D)), Sizing = ImageSizeMode.ScaleProportional };
            this.Bild3.Bindings.AddRange(new[] { new Binding("Value", "=Fields.Image3"), new Binding("Visible", "=Fields.Visible3") });
            this.Titel3 = new TextBox { Name = "Titel3", Location = new PointU(Unit.Cm(9.25D), Unit.Cm(2.6D)), Size = new SizeU(Unit.Cm(4.5D), Unit.Cm(0.5D)), Value = "= Fields.Titel3", CanGrow = true, Style = { Font = { Bold = true } } };
            this.Titel3.Bindings.AddRange(new[] { new Binding("Visible", "=Fields.Visible3") });
            this.Artikelnummer3 = new TextBox { Name = "Artikelnummer3", Location = new PointU(Unit.Cm(9.25D), Unit.Cm(3.1D)), Size = new SizeU(Unit.Cm(4.5D), Unit.Cm(0.45D)), Value = "= 'Nr.: ' + Fields.Artikelnummer3", Style = { Font = { Size = Unit.Point(8D) } } };
            this.Artikelnummer3.Bindings.AddRange(new[] { new Binding("Visible", "=Fields.Visible3") });
            this.Lieferant3 = new TextBox { Name = "Lieferant3", Location = new PointU(Unit.Cm(9.25D), Unit.Cm(3.55D)), Size = new SizeU(Unit.Cm(4.5D), Unit.Cm(0.45D)), Value = "= 'Lieferant: ' + Fields.Lieferant3", Style = { Font = { Size = Unit.Point(8D) } } };
            this.Lieferant3.Bindings.AddRange(new[] { new Binding("Visible", "=Fields.Visible3") });
            this.Bestellmenge3 = new TextBox { Name = "Bestellmenge3", Location = new PointU(Unit.Cm(9.25D), Unit.Cm(4D)), Size = new SizeU(Unit.Cm(4.5D), Unit.Cm(0.45D)), Value = "= 'Bestellmenge: ' + Fields.Bestellmenge3", Style = { Font = { Size = Unit.Point(8D) } } };
            this.Bestellmenge3.Bindings.AddRange(new[] { new Binding("Visible", "=Fields.Visible3") });
            this.Mindestbestand3 = new TextBox { Name = "Mindestbestand3", Location = new PointU(Unit.Cm(9.25D), Unit.Cm(4.45D)), Size = new SizeU(Unit.Cm(4.5D), Unit.Cm(0.45D)), Value = "= 'Mindestbestand: ' + Fields.Mindestbestand3", Style = { Font = { Size = Unit.Point(8D) } } };
            this.Mindestbestand3.Bindings.AddRange(new[] { new Binding("Visible", "=Fields.Visible3") });
            this.Einkaufspreis3 = new TextBox { Name = "Einkaufspreis3", Location = new PointU(Unit.Cm(9.25D), Unit.Cm(4.9D)), Size = new SizeU(Unit.Cm(4.5D), Unit.Cm(0.45D)), Value = "= 'EKP: ' + Fields.Einkaufspreis3", Style = { Font = { Size = Unit.Point(8D) } } };
            this.Einkaufspreis3.Bindings.AddRange(new[] { new Binding("Visible", "=Fields.Visible3") });
            this.Verkaufspreis3 = new TextBox { Name = "Verkaufspreis3", Location = new PointU(Unit.Cm(9.25D), Unit.Cm(5.35D)), Size = new SizeU(Unit.Cm(4.5D), Unit.Cm(0.45D)), Value = "= 'VKP: ' + Fields.Verkaufspreis3", Style = { Font = { Size = Unit.Point(8D) } } };
            this.Verkaufspreis3.Bindings.AddRange(new[] { new Binding("Visible", "=Fields.Visible3") });
            this.Bild4 = new PictureBox { Name = "Bild4", Location = new PointU(Unit.Cm(13.875D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(4.5D), Unit.Cm(2.5D)), Sizing = ImageSizeMode.ScaleProportional };
            this.Bild4.Bindings.AddRange(new[] { new Binding("Value", "=Fields.Image4"), new Binding("Visible", "=Fields.Visible4") });
            this.Titel4 = new TextBox { Name = "Titel4", Location = new PointU(Unit.Cm(13.875D), Unit.Cm(2.6D)), Size = new SizeU(Unit.Cm(4.5D), Unit.Cm(0.5D)), Value = "= Fields.Titel4", CanGrow = true, Style = { Font = { Bold = true } } };
            this.Titel4.Bindings.AddRange(new[] { new Binding("Visible", "=Fields.Visible4") });
            this.Artikelnummer4 = new TextBox { Name = "Artikelnummer4", Location = new PointU(Unit.Cm(13.875D), Unit.Cm(3.1D)), Size = new SizeU(Unit.Cm(4.5D), Unit.Cm(0.45D)), Value = "= 'Nr.: ' + Fields.Artikelnummer4", Style = { Font = { Size = Unit.Point(8D) } } };
            this.Artikelnummer4.Bindings.AddRange(new[] { new Binding("Visible", "=Fields.Visible4") });
            this.Lieferant4 = new TextBox { Name = "Lieferant4", Location = new PointU(Unit.Cm(13.875D), Unit.Cm(3.55D)), Size = new SizeU(Unit.Cm(4.5D), Unit.Cm(0.45D)), Value = "= 'Lieferant: ' + Fields.Lieferant4", Style = { Font = { Size = Unit.Point(8D) } } };
            this.Lieferant4.Bindings.AddRange(new[] { new Binding("Visible", "=Fields.Visible4") });
            this.Bestellmenge4 = new TextBox { Name = "Bestellmenge4", Location = new PointU(Unit.Cm(13.875D), Unit.Cm(4D)), Size = new SizeU(Unit.Cm(4.5D), Unit.Cm(0.45D)), Value = "= 'Bestellmenge: ' + Fields.Bestellmenge4", Style = { Font = { Size = Unit.Point(8D) } } };
            this.Bestellmenge4.Bindings.AddRange(new[] { new Binding("Visible", "=Fields.Visible4") });
            this.Mindestbestand4 = new TextBox { Name = "Mindestbestand4", Location = new PointU(Unit.Cm(13.875D), Unit.Cm(4.45D)), Size = new SizeU(Unit.Cm(4.5D), Unit.Cm(0.45D)), Value = "= 'Mindestbestand: ' + Fields.Mindestbestand4", Style = { Font = { Size = Unit.Point(8D) } } };
            this.Mindestbestand4.Bindings.AddRange(new[] { new Binding("Visible", "=Fields.Visible4") });
            this.Einkaufspreis4 = new TextBox { Name = "Einkaufspreis4", Location = new PointU(Unit.Cm(13.875D), Unit.Cm(4.9D)), Size = new SizeU(Unit.Cm(4.5D), Unit.Cm(0.45D)), Value = "= 'EKP: ' + Fields.Einkaufspreis4", Style = { Font = { Size = Unit.Point(8D) } } };
            this.Einkaufspreis4.Bindings.AddRange(new[] { new Binding("Visible", "=Fields.Visible4") });
            this.Verkaufspreis4 = new TextBox { Name = "Verkaufspreis4", Location = new PointU(Unit.Cm(13.875D), Unit.Cm(5.35D)), Size = new SizeU(Unit.Cm(4.5D), Unit.Cm(0.45D)), Value = "= 'VKP: ' + Fields.Verkaufspreis4", Style = { Font = { Size = Unit.Point(8D) } } };
            this.Verkaufspreis4.Bindings.AddRange(new[] { new Binding("Visible", "=Fields.Visible4") });
            this.detail = new DetailSection { Name = "detail", Height = Unit.Cm(6D), Items = { this.Bild1, this.Titel1, this.Artikelnummer1, this.Lieferant1, this.Bestellmenge1, this.Mindestbestand1, this.Einkaufspreis1, this.Verkaufspreis1, this.Bild2, this.Titel2, this.Artikelnummer2, this.Lieferant2, this.Bestellmenge2, this.Mindestbestand2, this.Einkaufspreis2, this.Verkaufspreis2, this.Bild3, this.Titel3, this.Artikelnummer3, this.Lieferant3, this.Bestellmenge3, this.Mindestbestand3, this.Einkaufspreis3, this.Verkaufspreis3, this.Bild4, this.Titel4, this.Artikelnummer4, this.Lieferant4, this.Bestellmenge4, this.Mindestbestand4, this.Einkaufspreis4, this.Verkaufspreis4 } };
            this.DataSource = new ObjectDataSource { Name = "KanbanDS", DataSource = typeof(KanbanDataSource), DataMember = "Items" };
            this.Items.AddRange(new ReportItemBase[] { this.detail });
            this.Name = "KanbanReport";
            this.PageSettings.Margins = new MarginsU(Unit.Mm(16D), Unit.Mm(9D), Unit.Mm(10D), Unit.Mm(9D));
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.Width = Unit.Cm(18.5D);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion

        private DetailSection detail;
        private PictureBox Bild1;
        private TextBox Titel1;
        private TextBox Artikelnummer1;
        private TextBox Lieferant1;
        private TextBox Bestellmenge1;
        private TextBox Mindestbestand1;
        private TextBox Einkaufspreis1;
        private TextBox Verkaufspreis1;
        private PictureBox Bild2;
        private TextBox Titel2;
        private TextBox Artikelnummer2;
        private TextBox Lieferant2;
        private TextBox Bestellmenge2;
        private TextBox Mindestbestand2;
        private TextBox Einkaufspreis2;
        private TextBox Verkaufspreis2;
        private PictureBox Bild3;
        private TextBox Titel3;
        private TextBox Artikelnummer3;
        private TextBox Lieferant3;
        private TextBox Bestellmenge3;
        private TextBox Mindestbestand3;
        private TextBox Einkaufspreis3;
        private TextBox Verkaufspreis3;
        private PictureBox Bild4;
        private TextBox Titel4;
        private TextBox Artikelnummer4;
        private TextBox Lieferant4;
        private TextBox Bestellmenge4;
        private TextBox Mindestbestand4;
        private TextBox Einkaufspreis4;
        private TextBox Verkaufspreis4;
    }
}
