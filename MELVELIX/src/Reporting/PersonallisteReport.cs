/*
 * Lays out an A4 portrait staff list: a page header with a data-bound image, a fixed title and
 * grey column headings, then one detail row per record from the "Personal" member of the object
 * data source.
 */
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace MELVELIX.Reporting
{
    /// <summary>
    /// List of the active staff with number, name, address, phone numbers and e-mail addresses.
    /// </summary>
    public class PersonallisteReport : Telerik.Reporting.Report
    {
        public PersonallisteReport()
        {
            InitializeComponent();
        }

        #region Component Designer generated code
        /// <summary>
        /// Each header cell has the same x position and width as the detail cell below it, so
        /// moving a column means moving both. CanGrow lets long values wrap and make the row
        /// taller.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.pictureBox1 = new PictureBox { Name = "pictureBox1", Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(1.5D)), Sizing = ImageSizeMode.ScaleProportional };
            this.pictureBox1.Bindings.AddRange(new[] { new Binding("Value", "=Fields.Image") });
            this.Titel = new TextBox { Name = "Titel", Location = new PointU(Unit.Cm(0D), Unit.Cm(1.6D)), Size = new SizeU(Unit.Cm(18.5D), Unit.Cm(0.7D)), Value = "Personalliste", Style = { Font = { Bold = true, Size = Unit.Point(14D) } } };
            this.hPerNr = new TextBox { Name = "hPerNr", Location = new PointU(Unit.Cm(0D), Unit.Cm(2.45D)), Size = new SizeU(Unit.Cm(1.3D), Unit.Cm(0.5D)), Value = "Nr.", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true } } };
            this.hName = new TextBox { Name = "hName", Location = new PointU(Unit.Cm(1.3D), Unit.Cm(2.45D)), Size = new SizeU(Unit.Cm(4D), Unit.Cm(0.5D)), Value = "Name", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true } } };
            this.hStrasse = new TextBox { Name = "hStrasse", Location = new PointU(Unit.Cm(5.3D), Unit.Cm(2.45D)), Size = new SizeU(Unit.Cm(3.5D), Unit.Cm(0.5D)), Value = "Strasse", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true } } };
            this.hPlzOrt = new TextBox { Name = "hPlzOrt", Location = new PointU(Unit.Cm(8.8D), Unit.Cm(2.45D)), Size = new SizeU(Unit.Cm(3.5D), Unit.Cm(0.5D)), Value = "PLZ/Ort", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true } } };
            this.hTelGI = new TextBox { Name = "hTelGI", Location = new PointU(Unit.Cm(12.3D), Unit.Cm(2.45D)), Size = new SizeU(Unit.Cm(3D), Unit.Cm(0.5D)), Value = "Telefon", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true } } };
            this.hMailPG = new TextBox { Name = "hMailPG", Location = new PointU(Unit.Cm(15.3D), Unit.Cm(2.45D)), Size = new SizeU(Unit.Cm(3.2D), Unit.Cm(0.5D)), Value = "E-Mail", Style = { BackgroundColor = System.Drawing.Color.Gainsboro, Font = { Bold = true } } };
            this.PerNr = new TextBox { Name = "PerNr", Location = new PointU(Unit.Cm(0D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(1.3D), Unit.Cm(0.5D)), Value = "= Fields.PerNr", CanGrow = true, Style = { Font = { Size = Unit.Point(9D) } } };
            this.NameBox = new TextBox { Name = "NameBox", Location = new PointU(Unit.Cm(1.3D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(4D), Unit.Cm(0.5D)), Value = "= Fields.Name", CanGrow = true, Style = { Font = { Size = Unit.Point(9D) } } };
            this.Strasse = new TextBox { Name = "Strasse", Location = new PointU(Unit.Cm(5.3D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(3.5D), Unit.Cm(0.5D)), Value = "= Fields.Strasse", CanGrow = true, Style = { Font = { Size = Unit.Point(9D) } } };
            this.PlzOrt = new TextBox { Name = "PlzOrt", Location = new PointU(Unit.Cm(8.8D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(3.5D), Unit.Cm(0.5D)), Value = "= Fields.PlzOrt", CanGrow = true, Style = { Font = { Size = Unit.Point(9D) } } };
            this.TelGI = new TextBox { Name = "TelGI", Location = new PointU(Unit.Cm(12.3D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(3D), Unit.Cm(0.5D)), Value = "= Fields.TelGI", CanGrow = true, Style = { Font = { Size = Unit.Point(9D) } } };
            this.MailPG = new TextBox { Name = "MailPG", Location = new PointU(Unit.Cm(15.3D), Unit.Cm(0D)), Size = new SizeU(Unit.Cm(3.2D), Unit.Cm(0.5D)), Value = "= Fields.MailPG", CanGrow = true, Style = { Font = { Size = Unit.Point(9D) } } };
            this.pageHeaderSection1 = new PageHeaderSection { Name = "pageHeaderSection1", Height = Unit.Cm(3D), Items = { this.pictureBox1, this.Titel, this.hPerNr, this.hName, this.hStrasse, this.hPlzOrt, this.hTelGI, this.hMailPG } };
            this.detail = new DetailSection { Name = "detail", Height = Unit.Cm(0.5D), Items = { this.PerNr, this.NameBox, this.Strasse, this.PlzOrt, this.TelGI, this.MailPG } };
            this.DataSource = new ObjectDataSource { Name = "PersonallisteDS", DataSource = typeof(PersonallisteDataSource), DataMember = "Personal" };
            this.Items.AddRange(new ReportItemBase[] { this.pageHeaderSection1, this.detail });
            this.Name = "PersonallisteReport";
            this.PageSettings.Margins = new MarginsU(Unit.Mm(16D), Unit.Mm(9D), Unit.Mm(10D), Unit.Mm(9D));
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.Width = Unit.Cm(18.5D);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion

        private PageHeaderSection pageHeaderSection1;
        private PictureBox pictureBox1;
        private TextBox Titel;
        private TextBox hPerNr;
        private TextBox hName;
        private TextBox hStrasse;
        private TextBox hPlzOrt;
        private TextBox hTelGI;
        private TextBox hMailPG;
        private DetailSection detail;
        private TextBox PerNr;
        private TextBox NameBox;
        private TextBox Strasse;
        private TextBox PlzOrt;
        private TextBox TelGI;
        private TextBox MailPG;
    }
}
