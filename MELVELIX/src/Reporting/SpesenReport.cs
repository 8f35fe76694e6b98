/*
 * Lays out an A4 landscape expense sheet from the "SpesenDs" member of its object data source. The
 * page header shows a data-bound image, a data-bound title and the column headings. Each detail
 * row shows one person's amounts and a count for every note or coin value. A report footer prints
 * the totals once, after the last row.
 */
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace MELVELIX.Reporting
{
    /// <summary>
    /// Expenses of the month for each person (lunch, kilometres, expenses) and how many notes and
    /// coins of each value the cash payout needs, with the sums.
    /// </summary>
    public class SpesenReport : Telerik.Reporting.Report
    {
        public SpesenReport()
        {
            InitializeComponent();
        }

        #region Component Designer generated code
        /// <summary>
        /// Every detail cell binds its background colour to Fields.Background, so the data decides
        /// how a row is shaded. The 14 denomination columns, from 1000 down to 0.05, are each 1.15
        /// cm wide. They start at 12.2 cm and end at 26 + 1.15 = 27.15 cm, which is the report
        /// width. The margins of 16 mm and 9 mm leave 297 − 25 = 272 mm on a landscape A4 page, so
        /// the layout fits.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.pictureBox1 = new PictureBox { Name = "pictureBox1", Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(27.15D), Unit.Cm(1.5D)), Sizing = ImageSizeMode.ScaleProportional };
            this.pictureBox1.Bindings.AddRange(new[] { new Binding("Value", "=Fields.Image") });
            this.Titel = new TextBox { Name = "Titel", Location = new PointU(Unit.Cm(0D), Unit.Cm(1.6D)), Size = new SizeU(Unit.Cm(27.15D), Unit.Cm(0.7D)), Value = "= Fields.Titel", Style = { Font = { Bold = true, Size = Unit.Point(14D) } } };
            this.hNr = new TextBox { Name = "hNr", Location = new PointU(Unit.Cm(0D), Unit.Cm(2.45D)), Size = new SizeU(Unit.Cm(1.2D), Unit.Cm(0.5D)), Value = "Nr.", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) } } };
            this.hName = new TextBox { Name = "hName", Location = new PointU(Unit.Cm(1.2D), Unit.Cm(2.45D)), Size = new SizeU(Unit.Cm(4D), Unit.Cm(0.5D)), Value = "Name", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) } } };
            this.hMittag = new TextBox { Name = "hMittag", Location = new PointU(Unit.Cm(5.2D), Unit.Cm(2.45D)), Size = new SizeU(Unit.Cm(1.7D), Unit.Cm(0.5D)), Value = "Mittag", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hKm = new TextBox { Name = "hKm", Location = new PointU(Unit.Cm(6.9D), Unit.Cm(2.45D)), Size = new SizeU(Unit.Cm(1.7D), Unit.Cm(0.5D)), Value = "Km", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hSpesen = new TextBox { Name = "hSpesen", Location = new PointU(Unit.Cm(8.6D), Unit.Cm(2.45D)), Size = new SizeU(Unit.Cm(1.7D), Unit.Cm(0.5D)), Value = "Spesen", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hTotalSp = new TextBox { Name = "hTotalSp", Location = new PointU(Unit.Cm(10.3D), Unit.Cm(2.45D)), Size = new SizeU(Unit.Cm(1.9D), Unit.Cm(0.5D)), Value = "Total", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hN1000 = new TextBox { Name = "hN1000", Location = new PointU(Unit.Cm(12.2D), Unit.Cm(2.45D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.5D)), Value = "1000", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hN200 = new TextBox { Name = "hN200", Location = new PointU(Unit.Cm(13.35D), Unit.Cm(2.45D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.5D)), Value = "200", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hN100 = new TextBox { Name = "hN100", Location = new PointU(Unit.Cm(14.5D), Unit.Cm(2.45D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.5D)), Value = "100", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hN50 = new TextBox { Name = "hN50", Location = new PointU(Unit.Cm(15.65D), Unit.Cm(2.45D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.5D)), Value = "50", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hN20 = new TextBox { Name = "hN20", Location = new PointU(Unit.Cm(16.8D), Unit.Cm(2.45D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.5D)), Value = "20", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hN10 = new TextBox { Name = "hN10", Location = new PointU(Unit.Cm(17.95D), Unit.Cm(2.45D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.5D)), Value = "10", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hN5 = new TextBox { Name = "hN5", Location = new PointU(Unit.Cm(19.1D), Unit.Cm(2.45D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.5D)), Value = "5", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hN2 = new TextBox { Name = "hN2", Location = new PointU(Unit.Cm(20.25D), Unit.Cm(2.45D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.5D)), Value = "2", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hN1 = new TextBox { Name = "hN1", Location = new PointU(Unit.Cm(21.4D), Unit.Cm(2.45D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.5D)), Value = "1", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hN05 = new TextBox { Name = "hN05", Location = new PointU(Unit.Cm(22.55D), Unit.Cm(2.45D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.5D)), Value = "0.50", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hN02 = new TextBox { Name = "hN02", Location = new PointU(Unit.Cm(23.7D), Unit.Cm(2.45D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.5D)), Value = "0.20", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hN01 = new TextBox { Name = "hN01", Location = new PointU(Unit.Cm(24.85D), Unit.Cm(2.45D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.5D)), Value = "0.10", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.hN005 = new TextBox { Name = "hN005", Location = new PointU(Unit.Cm(26D), Unit.Cm(2.45D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.5D)), Value = "0.05", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.Nr = new TextBox { Name = "Nr", Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.2D), Unit.Cm(0.45D)), Value = "= Fields.Nr", Style = { Font = { Size = Unit.Point(8D) } } };
            this.Nr.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.Background") });
            this.NameBox = new TextBox { Name = "NameBox", Location = new PointU(Unit.Cm(1.2D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(4D), Unit.Cm(0.45D)), Value = "= Fields.Name", Style = { Font = { Size = Unit.Point(8D) } } };
            this.NameBox.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.Background") });
            this.Mittag = new TextBox { Name = "Mittag", Location = new PointU(Unit.Cm(5.2D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.7D), Unit.Cm(0.45D)), Value = "= Fields.Mittag", Format = "{0:N2}", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.Mittag.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.Background") });
            this.Km = new TextBox { Name = "Km", Location = new PointU(Unit.Cm(6.9D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.7D), Unit.Cm(0.45D)), Value = "= Fields.Km", Format = "{0:N2}", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.Km.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.Background") });
            this.Spesen = new TextBox { Name = "Spesen", Location = new PointU(Unit.Cm(8.6D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.7D), Unit.Cm(0.45D)), Value = "= Fields.Spesen", Format = "{0:N2}", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.Spesen.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.Background") });
            this.TotalSp = new TextBox { Name = "TotalSp", Location = new PointU(Unit.Cm(10.3D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.9D), Unit.Cm(0.45D)), Value = "= Fields.Total", Format = "{0:N2}", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.TotalSp.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.Background") });
            this.N1000 = new TextBox { Name = "N1000", Location = new PointU(Unit.Cm(12.2D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.45D)), Value = "= Fields.N1000", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.N1000.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.Background") });
            this.N200 = new TextBox { Name = "N200", Location = new PointU(Unit.Cm(13.35D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.45D)), Value = "= Fields.N200", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.N200.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.Background") });
            this.N100 = new TextBox { Name = "N100", Location = new PointU(Unit.Cm(14.5D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.45D)), Value = "= Fields.N100", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.N100.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.Background") });
            this.N50 = new TextBox { Name = "N50", Location = new PointU(Unit.Cm(15.65D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.45D)), Value = "= Fields.N50", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.N50.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.Background") });
            this.N20 = new TextBox { Name = "N20", Location = new PointU(Unit.Cm(16.8D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.45D)), Value = "= Fields.N20", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.N20.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.Background") });
            this.N10 = new TextBox { Name = "N10", Location = new PointU(Unit.Cm(17.95D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.45D)), Value = "= Fields.N10", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.N10.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.Background") });
            this.N5 = new TextBox { Name = "N5", Location = new PointU(Unit.Cm(19.1D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.45D)), Value = "= Fields.N5", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.N5.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.Background") });
            this.N2 = new TextBox { Name = "N2", Location = new PointU(Unit.Cm(20.25D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.45D)), Value = "= Fields.N2", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.N2.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.Background") });
            this.N1 = new TextBox { Name = "N1", Location = new PointU(Unit.Cm(21.4D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.45D)), Value = "= Fields.N1", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.N1.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.Background") });
            this.N05 = new TextBox { Name = "N05", Location = new PointU(Unit.Cm(22.55D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.45D)), Value = "= Fields.N05", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.N05.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.Background") });
            this.N02 = new TextBox { Name = "N02", Location = new PointU(Unit.Cm(23.7D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.45D)), Value = "= Fields.N02", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.N02.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.Background") });
            this.N01 = new TextBox { Name = "N01", Location = new PointU(Unit.Cm(24.85D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.45D)), Value = "= Fields.N01", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.N01.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.Background") });
            this.N005 = new TextBox { Name = "N005", Location = new PointU(Unit.Cm(26D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.45D)), Value = "= Fields.N005", Style = { Font = { Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.N005.Bindings.AddRange(new[] { new Binding("Style.BackgroundColor", "=Fields.Background") });
            this.shape1 = new Shape { Name = "shape1", Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(27.15D), Unit.Cm(0.13D)), ShapeType = new Telerik.Reporting.Drawing.Shapes.LineShape(Telerik.Reporting.Drawing.Shapes.LineDirection.EW), Style = { LineWidth = Unit.Point(0.5D) } };
            this.SumLabel = new TextBox { Name = "SumLabel", Location = new PointU(Unit.Cm(0D), Unit.Cm(0.1D)), Size = new SizeU(Unit.Cm(5.2D), Unit.Cm(0.45D)), Value = "Total", Style = { Font = { Bold = true, Size = Unit.Point(8D) } } };
            this.SumMittag = new TextBox { Name = "SumMittag", Location = new PointU(Unit.Cm(5.2D), Unit.Cm(0.1D)), Size = new SizeU(Unit.Cm(1.7D), Unit.Cm(0.45D)), Value = "= Fields.SumMittag", Format = "{0:N2}", Style = { Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.SumKm = new TextBox { Name = "SumKm", Location = new PointU(Unit.Cm(6.9D), Unit.Cm(0.1D)), Size = new SizeU(Unit.Cm(1.7D), Unit.Cm(0.45D)), Value = "= Fields.SumKm", Format = "{0:N2}", Style = { Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.SumSpesen = new TextBox { Name = "SumSpesen", Location = new PointU(Unit.Cm(8.6D), Unit.Cm(0.1D)), Size = new SizeU(Unit.Cm(1.7D), Unit.Cm(0.45D)), Value = "= Fields.SumSpesen", Format = "{0:N2}", Style = { Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.SumTotalSp = new TextBox { Name = "SumTotalSp", Location = new PointU(Unit.Cm(10.3D), Unit.Cm(0.1D)), Size = new SizeU(Unit.Cm(1.9D), Unit.Cm(0.45D)), Value = "= Fields.SumTotal", Format = "{0:N2}", Style = { Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.SumN1000 = new TextBox { Name = "SumN1000", Location = new PointU(Unit.Cm(12.2D), Unit.Cm(0.1D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.45D)), Value = "= Fields.SumN1000", Style = { Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.SumN200 = new TextBox { Name = "SumN200", Location = new PointU(Unit.Cm(13.35D), Unit.Cm(0.1D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.45D)), Value = "= Fields.SumN200", Style = { Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.SumN100 = new TextBox { Name = "SumN100", Location = new PointU(Unit.Cm(14.5D), Unit.Cm(0.1D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.45D)), Value = "= Fields.SumN100", Style = { Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.SumN50 = new TextBox { Name = "SumN50", Location = new PointU(Unit.Cm(15.65D), Unit.Cm(0.1D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.45D)), Value = "= Fields.SumN50", Style = { Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.SumN20 = new TextBox { Name = "SumN20", Location = new PointU(Unit.Cm(16.8D), Unit.Cm(0.1D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.45D)), Value = "= Fields.SumN20", Style = { Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.SumN10 = new TextBox { Name = "SumN10", Location = new PointU(Unit.Cm(17.95D), Unit.Cm(0.1D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.45D)), Value = "= Fields.SumN10", Style = { Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.SumN5 = new TextBox { Name = "SumN5", Location = new PointU(Unit.Cm(19.1D), Unit.Cm(0.1D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.45D)), Value = "= Fields.SumN5", Style = { Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.SumN2 = new TextBox { Name = "SumN2", Location = new PointU(Unit.Cm(20.25D), Unit.Cm(0.1D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.45D)), Value = "= Fields.SumN2", Style = { Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.SumN1 = new TextBox { Name = "SumN1", Location = new PointU(Unit.Cm(21.4D), Unit.Cm(0.1D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.45D)), Value = "= Fields.SumN1", Style = { Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.SumN05 = new TextBox { Name = "SumN05", Location = new PointU(Unit.Cm(22.55D), Unit.Cm(0.1D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.45D)), Value = "= Fields.SumN05", Style = { Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.SumN02 = new TextBox { Name = "SumN02", Location = new PointU(Unit.Cm(23.7D), Unit.Cm(0.1D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.45D)), Value = "= Fields.SumN02", Style = { Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.SumN01 = new TextBox { Name = "SumN01", Location = new PointU(Unit.Cm(24.85D), Unit.Cm(0.1D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.45D)), Value = "= Fields.SumN01", Style = { Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.SumN005 = new TextBox { Name = "SumN005", Location = new PointU(Unit.Cm(26D), Unit.Cm(0.1D)), Size = new SizeU(Unit.Cm(1.15D), Unit.Cm(0.45D)), Value = "= Fields.SumN005", Style = { Font = { Bold = true, Size = Unit.Point(8D) }, TextAlign = HorizontalAlign.Right } };
            this.pageHeaderSection1 = new PageHeaderSection { Name = "pageHeaderSection1", Height = Unit.Cm(3D), Items = { this.pictureBox1, this.Titel, this.hNr, this.hName, this.hMittag, this.hKm, this.hSpesen, this.hTotalSp, this.hN1000, this.hN200, this.hN100, this.hN50, this.hN20, this.hN10, this.hN5, this.hN2, this.hN1, this.hN05, this.hN02, this.hN01, this.hN005 } };
            this.detail = new DetailSection { Name = "detail", Height = Unit.Cm(0.45D), Items = { this.Nr, this.NameBox, this.Mittag, this.Km, this.Spesen, this.TotalSp, this.N1000, this.N200, this.N100, this.N50, this.N20, this.N10, this.N5, this.N2, this.N1, this.N05, this.N02, this.N01, this.N005 } };
            this.reportFooterSection1 = new ReportFooterSection { Name = "reportFooterSection1", Height = Unit.Cm(0.6D), Items = { this.shape1, this.SumLabel, this.SumMittag, this.SumKm, this.SumSpesen, this.SumTotalSp, this.SumN1000, this.SumN200, this.SumN100, this.SumN50, this.SumN20, this.SumN10, this.SumN5, this.SumN2, this.SumN1, this.SumN05, this.SumN02, this.SumN01, this.SumN005 } };
            this.DataSource = new ObjectDataSource { Name = "SpesenDS", DataSource = typeof(SpesenDataSource), DataMember = "SpesenDs" };
            this.Items.AddRange(new ReportItemBase[] { this.pageHeaderSection1, this.detail, this.reportFooterSection1 });
            this.Name = "SpesenReport";
            this.PageSettings.Margins = new MarginsU(Unit.Mm(16D), Unit.Mm(9D), Unit.Mm(10D), Unit.Mm(9D));
            this.PageSettings.Landscape = true;
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.Width = Unit.Cm(27.15D);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion

        private PageHeaderSection pageHeaderSection1;
        private PictureBox pictureBox1;
        private TextBox Titel;
        private TextBox hNr;
        private TextBox hName;
        private TextBox hMittag;
        private TextBox hKm;
        private TextBox hSpesen;
        private TextBox hTotalSp;
        private TextBox hN1000;
        private TextBox hN200;
        private TextBox hN100;
        private TextBox hN50;
        private TextBox hN20;
        private TextBox hN10;
        private TextBox hN5;
        private TextBox hN2;
        private TextBox hN1;
        private TextBox hN05;
        private TextBox hN02;
        private TextBox hN01;
        private TextBox hN005;
        private DetailSection detail;
        private TextBox Nr;
        private TextBox NameBox;
        private TextBox Mittag;
        private TextBox Km;
        private TextBox Spesen;
        private TextBox TotalSp;
        private TextBox N1000;
        private TextBox N200;
        private TextBox N100;
        private TextBox N50;
        private TextBox N20;
        private TextBox N10;
        private TextBox N5;
        private TextBox N2;
        private TextBox N1;
        private TextBox N05;
        private TextBox N02;
        private TextBox N01;
        private TextBox N005;
        /// <summary>
        /// The footer values come from the Sum fields of the data, not from aggregate expressions
        /// in the report. A 0.5 pt line spans the full width above them.
        /// </summary>
        private ReportFooterSection reportFooterSection1;
        private Shape shape1;
        private TextBox SumLabel;
        private TextBox SumMittag;
        private TextBox SumKm;
        private TextBox SumSpesen;
        private TextBox SumTotalSp;
        private TextBox SumN1000;
        private TextBox SumN200;
        private TextBox SumN100;
        private TextBox SumN50;
        private TextBox SumN20;
        private TextBox SumN10;
        private TextBox SumN5;
        private TextBox SumN2;
        private TextBox SumN1;
        private TextBox SumN05;
        private TextBox SumN02;
        private TextBox SumN01;
        private TextBox SumN005;
    }
}
