namespace MELVELIX.Reporting
{
    /// <summary>
    /// Summary description for ProjektstundenReport.
    /// </summary>
    partial class ProjektstundenReport
    {
        #region Component Designer generated code
        /// <summary>
        /// Required method for telerik Reporting designer support
        /// </summary>
        private void InitializeComponent()
        {
            Telerik.Reporting.Group group1 = new Telerik.Reporting.Group();
            Telerik.Reporting.Drawing.StyleRule styleRule1 = new Telerik.Reporting.Drawing.StyleRule();
            this.detail = new Telerik.Reporting.DetailSection();
            this.reportHeaderSection1 = new Telerik.Reporting.ReportHeaderSection();
            this.groupHeaderSection = new Telerik.Reporting.GroupHeaderSection();
            this.groupFooterSection = new Telerik.Reporting.GroupFooterSection();
            this.textBox3 = new Telerik.Reporting.TextBox();
            this.textBox2 = new Telerik.Reporting.TextBox();
            this.textBox1 = new Telerik.Reporting.TextBox();
            this.textBox4 = new Telerik.Reporting.TextBox();
            this.textBox6 = new Telerik.Reporting.TextBox();
            this.artikelNummerDataTextBox = new Telerik.Reporting.TextBox();
            this.artikelNummerDataTextBox1 = new Telerik.Reporting.TextBox();
            this.pageFooterSection1 = new Telerik.Reporting.PageFooterSection();
            this.textBox28 = new Telerik.Reporting.TextBox();
            this.textBox29 = new Telerik.Reporting.TextBox();
            this.ProjektstundenDS = new Telerik.Reporting.ObjectDataSource();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // detail
            // 
            this.detail.Height = Telerik.Reporting.Drawing.Unit.Cm(0.49999964237213135D);
            this.detail.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBox6,
            this.artikelNummerDataTextBox,
            this.artikelNummerDataTextBox1});
            this.detail.Name = "detail";
            // 
            // reportHeaderSection1
            // 
            this.reportHeaderSection1.Height = Telerik.Reporting.Drawing.Unit.Cm(0.7999998927116394D);
            this.reportHeaderSection1.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBox3});
            this.reportHeaderSection1.Name = "reportHeaderSection1";
            // 
            // groupHeaderSection
            // 
            this.groupHeaderSection.Height = Telerik.Reporting.Drawing.Unit.Cm(0.5000002384185791D);
            this.groupHeaderSection.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBox2,
            this.textBox1,
            this.textBox4});
            this.groupHeaderSection.Name = "groupHeaderSection";
            this.groupHeaderSection.PrintOnEveryPage = true;
            // 
            // groupFooterSection
            // 
            this.groupFooterSection.Height = Telerik.Reporting.Drawing.Unit.Cm(0D);
            this.groupFooterSection.Name = "groupFooterSection";
            this.groupFooterSection.Style.Visible = false;
            // 
            // textBox3
            // 
            this.textBox3.CanShrink = false;
            this.textBox3.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(9.992122068069875E-05D));
            this.textBox3.Name = "textBox3";
            this.textBox3.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(18.99979591369629D), Telerik.Reporting.Drawing.Unit.Cm(0.7998998165130615D));
            this.textBox3.Style.Font.Bold = true;
            this.textBox3.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(14D);
            this.textBox3.Value = "Projektstunden";
            // 
            // textBox2
            // 
            this.textBox2.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(2.8000001907348633D), Telerik.Reporting.Drawing.Unit.Cm(0.00019964059174526483D));
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(9.389472961425781D), Telerik.Reporting.Drawing.Unit.Cm(0.49980029463768005D));
            this.textBox2.Style.BackgroundColor = System.Drawing.Color.Gainsboro;
            this.textBox2.Style.Font.Bold = true;
            this.textBox2.Value = "Projekt";
            // 
            // textBox1
            // 
            this.textBox1.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(12.18967342376709D), Telerik.Reporting.Drawing.Unit.Cm(0.00019964059174526483D));
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.7964861392974854D), Telerik.Reporting.Drawing.Unit.Cm(0.49980029463768005D));
            this.textBox1.Style.BackgroundColor = System.Drawing.Color.Gainsboro;
            this.textBox1.Style.Font.Bold = true;
            this.textBox1.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Point(6D);
            this.textBox1.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
            this.textBox1.Value = "Std";
            // 
            // textBox4
            // 
            this.textBox4.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(9.992122068069875E-05D), Telerik.Reporting.Drawing.Unit.Cm(0.00019964059174526483D));
            this.textBox4.Name = "textBox4";
            this.textBox4.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.7997002601623535D), Telerik.Reporting.Drawing.Unit.Cm(0.4998007118701935D));
            this.textBox4.Style.BackgroundColor = System.Drawing.Color.Gainsboro;
            this.textBox4.Style.Font.Bold = true;
            this.textBox4.Value = "Nr.";
            // 
            // textBox6
            // 
            this.textBox6.CanGrow = true;
            this.textBox6.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(2.8000001907348633D), Telerik.Reporting.Drawing.Unit.Cm(0.00020024616969749331D));
            this.textBox6.Name = "textBox6";
            this.textBox6.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(9.389472961425781D), Telerik.Reporting.Drawing.Unit.Cm(0.48853081464767456D));
            this.textBox6.Style.Font.Name = "Arial";
            this.textBox6.StyleName = "Data";
            this.textBox6.Value = "=Fields.ProjektName";
            // 
            // artikelNummerDataTextBox
            // 
            this.artikelNummerDataTextBox.CanGrow = true;
            this.artikelNummerDataTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(9.931564272847027E-05D), Telerik.Reporting.Drawing.Unit.Cm(0.00020024616969749331D));
            this.artikelNummerDataTextBox.Name = "artikelNummerDataTextBox";
            this.artikelNummerDataTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.7997007369995117D), Telerik.Reporting.Drawing.Unit.Cm(0.48853161931037903D));
            this.artikelNummerDataTextBox.Style.Font.Name = "Arial";
            this.artikelNummerDataTextBox.StyleName = "Data";
            this.artikelNummerDataTextBox.Value = "=Fields.ProjektNr";
            // 
            // artikelNummerDataTextBox1
            // 
            this.artikelNummerDataTextBox1.CanGrow = true;
            this.artikelNummerDataTextBox1.Format = "{0:N3}";
            this.artikelNummerDataTextBox1.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(12.19739055633545D), Telerik.Reporting.Drawing.Unit.Cm(0.00020024616969749331D));
            this.artikelNummerDataTextBox1.Name = "artikelNummerDataTextBox1";
            this.artikelNummerDataTextBox1.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.788767099380493D), Telerik.Reporting.Drawing.Unit.Cm(0.48853081464767456D));
            this.artikelNummerDataTextBox1.Style.Font.Name = "Arial";
            this.artikelNummerDataTextBox1.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Point(6D);
            this.artikelNummerDataTextBox1.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
            this.artikelNummerDataTextBox1.StyleName = "Data";
            this.artikelNummerDataTextBox1.Value = "=Fields.Ist";
            // 
            // pageFooterSection1
            // 
            this.pageFooterSection1.Height = Telerik.Reporting.Drawing.Unit.Cm(0.7999998927116394D);
            this.pageFooterSection1.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBox28,
            this.textBox29});
            this.pageFooterSection1.Name = "pageFooterSection1";
            // 
            // textBox28
            // 
            this.textBox28.Anchoring = Telerik.Reporting.AnchoringStyles.Top;
            this.textBox28.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(3.8365583419799805D), Telerik.Reporting.Drawing.Unit.Cm(0.19999989867210388D));
            this.textBox28.Name = "textBox28";
            this.textBox28.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(10.504691123962402D), Telerik.Reporting.Drawing.Unit.Cm(0.5999001860618591D));
            this.textBox28.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.textBox28.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.textBox28.Value = "=\"Seite \" + PageNumber + \"/\" + PageCount";
            // 
            // textBox29
            // 
            this.textBox29.Anchoring = Telerik.Reporting.AnchoringStyles.Top;
            this.textBox29.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D), Telerik.Reporting.Drawing.Unit.Cm(0.19999989867210388D));
            this.textBox29.Name = "textBox29";
            this.textBox29.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(3.8362579345703125D), Telerik.Reporting.Drawing.Unit.Cm(0.5999001860618591D));
            this.textBox29.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.textBox29.Value = "= Format(\"{0:dd.MM.yyyy}\",Today())";
            // 
            // ProjektstundenDS
            // 
            this.ProjektstundenDS.DataMember = "Projekte";
            this.ProjektstundenDS.DataSource = "MELVELIX.Reporting.ProjektstundenDataSource, MELVELIX, Version=2.1.0.21, Culture=neutral, PublicKeyToken=null";
            this.ProjektstundenDS.Name = "ProjektstundenDS";
            // 
            // ProjektstundenReport
            // 
            this.DataSource = this.ProjektstundenDS;
            group1.GroupFooter = this.groupFooterSection;
            group1.GroupHeader = this.groupHeaderSection;
            group1.Name = "group";
            this.Groups.AddRange(new Telerik.Reporting.Group[] {
            group1});
            this.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.detail,
            this.reportHeaderSection1,
            this.groupHeaderSection,
            this.groupFooterSection,
            this.pageFooterSection1});
            this.Name = "ProjektstundenReport";
            this.PageSettings.Margins = new Telerik.Reporting.Drawing.MarginsU(Telerik.Reporting.Drawing.Unit.Mm(10D), Telerik.Reporting.Drawing.Unit.Mm(10D), Telerik.Reporting.Drawing.Unit.Mm(10D), Telerik.Reporting.Drawing.Unit.Mm(10D));
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.Style.BackgroundColor = System.Drawing.Color.White;
            styleRule1.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.TextItemBase)),
            new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.HtmlTextBox))});
            styleRule1.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(2D);
            styleRule1.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Point(2D);
            this.StyleSheet.AddRange(new Telerik.Reporting.Drawing.StyleRule[] {
            styleRule1});
            this.Width = Telerik.Reporting.Drawing.Unit.Cm(18.99979591369629D);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
        #endregion

        private Telerik.Reporting.DetailSection detail;
        private Telerik.Reporting.ReportHeaderSection reportHeaderSection1;
        private Telerik.Reporting.GroupHeaderSection groupHeaderSection;
        private Telerik.Reporting.GroupFooterSection groupFooterSection;
        private Telerik.Reporting.TextBox textBox3;
        private Telerik.Reporting.TextBox textBox2;
        private Telerik.Reporting.TextBox textBox1;
        private Telerik.Reporting.TextBox textBox4;
        private Telerik.Reporting.TextBox textBox6;
        private Telerik.Reporting.TextBox artikelNummerDataTextBox;
        private Telerik.Reporting.TextBox artikelNummerDataTextBox1;
        private Telerik.Reporting.PageFooterSection pageFooterSection1;
        private Telerik.Reporting.TextBox textBox28;
        private Telerik.Reporting.TextBox textBox29;
        private Telerik.Reporting.ObjectDataSource ProjektstundenDS;
    }
}
