/*
 * Prints one A4 detail section for each entry in VersandadresseDataSource.AdressList, which it
 * finds through an ObjectDataSource by type name and member name. Each row's picture box takes its
 * image, height and width from the item's fields and scales the image proportionally. A text box
 * holding a single space takes up the right side of the section.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;


namespace MELVELIX.Reporting
{
    public class VersandadresseReport : Telerik.Reporting.Report
    {
        public VersandadresseReport()
        {
            //
            // Required for telerik Reporting designer support
            //
            InitializeComponent();
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for telerik Reporting designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Telerik.Reporting.Drawing.StyleRule styleRule1 = new Telerik.Reporting.Drawing.StyleRule();
            this.detail = new Telerik.Reporting.DetailSection();
            this.pictureBox3 = new Telerik.Reporting.PictureBox();
            this.ArtikelName = new Telerik.Reporting.TextBox();
            this.VersandDS = new Telerik.Reporting.ObjectDataSource();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.Height = Telerik.Reporting.Drawing.Unit.Cm(26.93364906311035D);
            this.detail.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.pictureBox3,
            this.ArtikelName});
            this.detail.Name = "detail";
            // 
            // pictureBox3
            // 
            this.pictureBox3.Bindings.AddRange(new Telerik.Reporting.Binding[] {
            new Telerik.Reporting.Binding("Height", "=Fields.VersandadresseHTMLImageHeight"),
            new Telerik.Reporting.Binding("Width", "=Fields.VersandadresseHTMLImageWidth"),
            new Telerik.Reporting.Binding("Value", "=Fields.VersandadresseHTMLImage")});
            this.pictureBox3.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D));
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Point(524D), Telerik.Reporting.Drawing.Unit.Cm(0.2645833194255829D));
            this.pictureBox3.Sizing = Telerik.Reporting.Drawing.ImageSizeMode.ScaleProportional;
            this.pictureBox3.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;

            this.ArtikelName.CanShrink = false;
            this.ArtikelName.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(9.9007568359375D), Telerik.Reporting.Drawing.Unit.Cm(0.26488369703292847D));
            this.ArtikelName.Name = "ArtikelName";
            this.ArtikelName.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(8.5992431640625D), Telerik.Reporting.Drawing.Unit.Cm(26.668766021728516D));
            this.ArtikelName.Value = " ";
            // 
            // VersandDS
            // 
            this.VersandDS.DataMember = "AdressList";
            this.VersandDS.DataSource = "MELVELIX.Reporting.VersandadresseDataSource, MELVELIX, Version=2.1.0.19, Culture=neutr" +
    "al, PublicKeyToken=null";
            this.VersandDS.Name = "VersandDS";
            // 
            // VersandadresseReport
            // 
            this.DataSource = this.VersandDS;
            this.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.detail});
            this.Name = "VersandadresseReport";
            this.PageSettings.Margins = new Telerik.Reporting.Drawing.MarginsU(Telerik.Reporting.Drawing.Unit.Mm(16D), Telerik.Reporting.Drawing.Unit.Mm(9D), Telerik.Reporting.Drawing.Unit.Mm(10D), Telerik.Reporting.Drawing.Unit.Mm(9D));
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.Style.BackgroundColor = System.Drawing.Color.White;
            styleRule1.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.TextItemBase)),
            new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.HtmlTextBox))});
            styleRule1.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(2D);
            styleRule1.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Point(2D);
            this.StyleSheet.AddRange(new Telerik.Reporting.Drawing.StyleRule[] {
            styleRule1});
            this.Width = Telerik.Reporting.Drawing.Unit.Cm(18.5D);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
        #endregion


        private DetailSection detail;
        private PictureBox pictureBox3;
        private TextBox ArtikelName;
        private ObjectDataSource VersandDS;
    }
}
