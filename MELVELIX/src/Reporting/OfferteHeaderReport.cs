/*
 * Renders a Telerik quote report whose detail rows, fonts, images and page-number correction come
 * from the HeaderReportDs member of OfferteHeaderDataSource. InitializeComponent builds the
 * sections and wires the handlers. At render time the two NeedDataSource handlers give item data
 * from Utilities.Utils to the shared offerteReport1. The ItemDataBound handlers then hide
 * subreports whose processed content has too few detail sections. The outer group footer breaks
 * the page after itself, so the report footer's five stacked subreports start on a fresh page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace MELVELIX.Reporting
{
    /// <summary>
    /// Quote layout with one row per line item. The page header is skipped on page 1, and the
    /// footer image shows only on page 1.
    /// </summary>
    public class OfferteHeaderReport : Telerik.Reporting.Report
    {
        private Telerik.Reporting.DetailSection detail;
        /// <summary>
        /// Every Fields expression outside the subreports reads rows from the HeaderReportDs member
        /// of this source.
        /// </summary>
        private Telerik.Reporting.ObjectDataSource OfferteHeaderDataSource;
        private Telerik.Reporting.TextBox ArtikelName;
        private Telerik.Reporting.TextBox Pos;
        /// <summary>
        /// Formats Fields.Betrag with {0:N2}, so 1234.5 prints as 1,234.50 under an en-US culture.
        /// </summary>
        private Telerik.Reporting.TextBox Total;
        private Telerik.Reporting.TextBox Menge;
        /// <summary>
        /// The {0:N1} format only changes numeric values; a text unit such as "m" prints unchanged.
        /// </summary>
        private Telerik.Reporting.TextBox Einheit;
        private Telerik.Reporting.ReportHeaderSection reportHeaderSection1;
        private Telerik.Reporting.GroupHeaderSection groupHeaderSection;
        private Telerik.Reporting.GroupFooterSection groupFooterSection;
        /// <summary>
        /// Caption cells of the column header row, placed over the matching detail columns;
        /// textBox15 takes its caption from Fields.BetragWährung.
        /// </summary>
        private Telerik.Reporting.TextBox textBox18;
        private Telerik.Reporting.TextBox textBox19;
        private Telerik.Reporting.TextBox textBox17;
        private Telerik.Reporting.TextBox textBox16;
        private Telerik.Reporting.TextBox textBox15;
        /// <summary>
        /// Draws a per-row underline under the unit to amount columns, shown when
        /// Fields.Unterstrich1 is true.
        /// </summary>
        private Telerik.Reporting.Shape shape1;
        private Telerik.Reporting.ReportFooterSection reportFooterSection1;
        private Telerik.Reporting.SubReport subReport1;
        /// <summary>
        /// The same instance is the inner report of both subReport1 and subReport3; each gets its
        /// own data in NeedDataSource.
        /// </summary>
        private OfferteReport offerteReport1;
        private Telerik.Reporting.PageFooterSection pageFooterSection1;
        private Telerik.Reporting.GroupHeaderSection groupHeaderSection1;
        private Telerik.Reporting.GroupFooterSection groupFooterSection1;
        /// <summary>
        /// Closing rule under the unit to amount columns, printed once per inner group footer.
        /// </summary>
        private Telerik.Reporting.Shape shape2;
        private Telerik.Reporting.TextBox textBox8;
        private Telerik.Reporting.PictureBox pictureBox2;
        private Telerik.Reporting.PictureBox imageheader;
        private Telerik.Reporting.SubReport subReport2;
        private NachtragReport nachtragReport1;
        private Telerik.Reporting.SubReport subReport3;
        private Telerik.Reporting.PictureBox pictureBox1;
        private Telerik.Reporting.SubReport subReport4;
        private VersandadresseReport versandadresseReport1;
        private Telerik.Reporting.SubReport subReport5;
        private BauleitungsadresseReport bauleitungsadresseReport1;
        private Telerik.Reporting.TextBox textBox1;
        private Telerik.Reporting.PageHeaderSection pageHeaderSection1;
        private Telerik.Reporting.PictureBox pictureBox3;
        
        public OfferteHeaderReport()
        {
            //
            // Required for telerik Reporting designer support
            //
            InitializeComponent();

        }

        /// <summary>
        /// Supplies the item data at render time rather than through a designer binding.
        /// </summary>
        private void subReport1_NeedDataSource(object sender, EventArgs e)
        {
            // The sender is the processing instance, not the subReport1 definition field, so the
            // data must be set on it.
            Telerik.Reporting.Processing.SubReport subReport = (Telerik.Reporting.Processing.SubReport)sender;
            // Reads the static source when the report is processed, not when it is constructed, so
            // its contents at that time decide the rows.
            subReport.InnerReport.DataSource = Utilities.Utils.OfferteReportSource.ProjektArtikelReportDs;
        }

        /// <summary>
        /// Hides the supplement section unless the recursive search finds more than two "detail"
        /// elements.
        /// </summary>
        private void subReport2_ItemDataBound(object sender, EventArgs e)
        {
            Telerik.Reporting.Processing.SubReport subReport = (Telerik.Reporting.Processing.SubReport)sender;
            Telerik.Reporting.Processing.ProcessingElement[] result;

            result = Telerik.Reporting.Processing.ElementTreeHelper.FindChildByName(subReport,"detail",true);
            // For example, one match hides the section and three show it.
            subReport.Visible=result.Length>2;           
        }

        /// <summary>
        /// Follows the same pattern as subReport1_NeedDataSource, but reads from
        /// OfferteSubreportSource.
        /// </summary>
        private void subReport3_NeedDataSource(object sender, EventArgs e)
        {
            Telerik.Reporting.Processing.SubReport subReport = (Telerik.Reporting.Processing.SubReport)sender;
            subReport.InnerReport.DataSource = Utilities.Utils.OfferteSubreportSource.ProjektArtikelReportDs;
        }

        /// <summary>
        /// Shared by subReport3, subReport4 and subReport5, so a change here also affects both
        /// address sections.
        /// </summary>
        private void subReport3_ItemDataBound(object sender, EventArgs e)
        {
            Telerik.Reporting.Processing.SubReport subReport = (Telerik.Reporting.Processing.SubReport)sender;
            Telerik.Reporting.Processing.ProcessingElement[] result;
            // The true argument also searches nested elements, so detail sections of deeper
            // subreports count too.
            result = Telerik.Reporting.Processing.ElementTreeHelper.FindChildByName(subReport, "detail", true);
            // Hides the section when its data produced no detail rows.
            subReport.Visible = result.Length != 0;
        }

        /// <summary>
        /// The page number and project number show only from page 2 up to PageCount +
        /// SeitenzahlKorrektur. With 5 pages and a correction of -1, pages 2 to 4 show "Seite n/4"
        /// and page 5 shows neither.
        /// </summary>
        private void InitializeComponent()
        {
            Telerik.Reporting.InstanceReportSource instanceReportSource1 = new Telerik.Reporting.InstanceReportSource();
            Telerik.Reporting.InstanceReportSource instanceReportSource2 = new Telerik.Reporting.InstanceReportSource();
            Telerik.Reporting.InstanceReportSource instanceReportSource3 = new Telerik.Reporting.InstanceReportSource();
            Telerik.Reporting.InstanceReportSource instanceReportSource4 = new Telerik.Reporting.InstanceReportSource();
            Telerik.Reporting.InstanceReportSource instanceReportSource5 = new Telerik.Reporting.InstanceReportSource();
            Telerik.Reporting.Group group1 = new Telerik.Reporting.Group();
            Telerik.Reporting.Group group2 = new Telerik.Reporting.Group();
            Telerik.Reporting.Drawing.StyleRule styleRule1 = new Telerik.Reporting.Drawing.StyleRule();
            this.offerteReport1 = new OfferteReport();
            this.nachtragReport1 = new NachtragReport();
            this.versandadresseReport1 = new VersandadresseReport();
            this.bauleitungsadresseReport1 = new BauleitungsadresseReport();
            this.groupFooterSection = new Telerik.Reporting.GroupFooterSection();
            this.pictureBox1 = new Telerik.Reporting.PictureBox();
            this.groupHeaderSection = new Telerik.Reporting.GroupHeaderSection();
            this.textBox18 = new Telerik.Reporting.TextBox();
            this.textBox19 = new Telerik.Reporting.TextBox();
            this.textBox17 = new Telerik.Reporting.TextBox();
            this.textBox16 = new Telerik.Reporting.TextBox();
            this.textBox15 = new Telerik.Reporting.TextBox();
            this.groupFooterSection1 = new Telerik.Reporting.GroupFooterSection();
            this.shape2 = new Telerik.Reporting.Shape();
            this.groupHeaderSection1 = new Telerik.Reporting.GroupHeaderSection();
            this.detail = new Telerik.Reporting.DetailSection();
            this.Total = new Telerik.Reporting.TextBox();
            this.Menge = new Telerik.Reporting.TextBox();
            this.Einheit = new Telerik.Reporting.TextBox();
            this.ArtikelName = new Telerik.Reporting.TextBox();
            this.Pos = new Telerik.Reporting.TextBox();
            this.shape1 = new Telerik.Reporting.Shape();
            this.OfferteHeaderDataSource = new Telerik.Reporting.ObjectDataSource();
            this.reportHeaderSection1 = new Telerik.Reporting.ReportHeaderSection();
            this.imageheader = new Telerik.Reporting.PictureBox();
            this.reportFooterSection1 = new Telerik.Reporting.ReportFooterSection();
            this.subReport1 = new Telerik.Reporting.SubReport();
            this.subReport2 = new Telerik.Reporting.SubReport();
            this.subReport3 = new Telerik.Reporting.SubReport();
            this.subReport4 = new Telerik.Reporting.SubReport();
            this.subReport5 = new Telerik.Reporting.SubReport();
            this.pageFooterSection1 = new Telerik.Reporting.PageFooterSection();
            this.textBox8 = new Telerik.Reporting.TextBox();
            this.pictureBox2 = new Telerik.Reporting.PictureBox();
            this.textBox1 = new Telerik.Reporting.TextBox();
            this.pageHeaderSection1 = new Telerik.Reporting.PageHeaderSection();
            this.pictureBox3 = new Telerik.Reporting.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.offerteReport1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nachtragReport1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.versandadresseReport1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bauleitungsadresseReport1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // offerteReport1
            // 
            this.offerteReport1.Name = "OfferteReport";
            // 
            // nachtragReport1
            // 
            this.nachtragReport1.Name = "Report1";
            // 
            // versandadresseReport1
            // 
            this.versandadresseReport1.Name = "VersandadresseReport";
            // 
            // bauleitungsadresseReport1
            // 
            this.bauleitungsadresseReport1.Name = "BauleitungsadresseReport";
            // 
            // groupFooterSection
            // 
            this.groupFooterSection.Height = Telerik.Reporting.Drawing.Unit.Cm(0.5194916725158691D);
            this.groupFooterSection.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.pictureBox1});
            this.groupFooterSection.KeepTogether = true;
            this.groupFooterSection.Name = "groupFooterSection";
            this.groupFooterSection.PageBreak = Telerik.Reporting.PageBreak.After;
            this.groupFooterSection.Style.Visible = true;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Bindings.Add(new Telerik.Reporting.Binding("Value", "=Fields.FooterHTMLImage"));
            this.pictureBox1.Bindings.Add(new Telerik.Reporting.Binding("Height", "=Fields.FooterHTMLImageHeight"));
            this.pictureBox1.Bindings.Add(new Telerik.Reporting.Binding("Width", "=Fields.FooterHTMLImageWidth"));
            this.pictureBox1.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0.00030016739037819207D));
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Point(524.40380859375D), Telerik.Reporting.Drawing.Unit.Cm(0.5191914439201355D));
            this.pictureBox1.Sizing = Telerik.Reporting.Drawing.ImageSizeMode.Stretch;
            this.pictureBox1.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
            // 
            // groupHeaderSection
            // 
            this.groupHeaderSection.Height = Telerik.Reporting.Drawing.Unit.Cm(0.6003004908561707D);
            this.groupHeaderSection.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBox18,
            this.textBox19,
            this.textBox17,
            this.textBox16,
            this.textBox15});
            this.groupHeaderSection.Name = "groupHeaderSection";
            this.groupHeaderSection.Style.Visible = true;
            // 
            // textBox18
            // 
            this.textBox18.Bindings.Add(new Telerik.Reporting.Binding("Style.Font.Name", "=Fields.FontName"));
            this.textBox18.Bindings.Add(new Telerik.Reporting.Binding("Style.Font.Bold", "=Fields.PositionTitelBold"));
            this.textBox18.Bindings.Add(new Telerik.Reporting.Binding("Style.Font.Size", "=Fields.PositionTitelSize"));
            this.textBox18.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(1.8628185987472534D), Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D));
            this.textBox18.Name = "textBox18";
            this.textBox18.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(9.117673873901367D), Telerik.Reporting.Drawing.Unit.Cm(0.600200355052948D));
            this.textBox18.Style.BackgroundColor = System.Drawing.Color.Gainsboro;
            this.textBox18.Style.Font.Bold = true;
            this.textBox18.Value = "Text";
            // 
            // textBox19
            // 
            this.textBox19.Bindings.Add(new Telerik.Reporting.Binding("Style.Font.Name", "=Fields.FontName"));
            this.textBox19.Bindings.Add(new Telerik.Reporting.Binding("Style.Font.Size", "=Fields.PositionTitelSize"));
            this.textBox19.Bindings.Add(new Telerik.Reporting.Binding("Style.Font.Bold", "=Fields.PositionTitelBold"));
            this.textBox19.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.015527051873505116D), Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D));
            this.textBox19.Name = "textBox19";
            this.textBox19.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.8470916748046875D), Telerik.Reporting.Drawing.Unit.Cm(0.600200355052948D));
            this.textBox19.Style.BackgroundColor = System.Drawing.Color.Gainsboro;
            this.textBox19.Style.BorderColor.Default = System.Drawing.Color.Black;
            this.textBox19.Style.Font.Bold = true;
            this.textBox19.Value = "Pos.";
            // 
            // textBox17
            // 
            this.textBox17.Bindings.Add(new Telerik.Reporting.Binding("Style.Font.Name", "=Fields.FontName"));
            this.textBox17.Bindings.Add(new Telerik.Reporting.Binding("Style.Font.Bold", "=Fields.PositionTitelBold"));
            this.textBox17.Bindings.Add(new Telerik.Reporting.Binding("Style.Font.Size", "=Fields.PositionTitelSize"));
            this.textBox17.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(10.980692863464355D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.textBox17.Name = "textBox17";
            this.textBox17.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.036881923675537D), Telerik.Reporting.Drawing.Unit.Cm(0.600200355052948D));
            this.textBox17.Style.BackgroundColor = System.Drawing.Color.Gainsboro;
            this.textBox17.Style.Font.Bold = true;
            this.textBox17.Value = "Einheit";
            // 
            // textBox16
            // 
            this.textBox16.Bindings.Add(new Telerik.Reporting.Binding("Style.Font.Name", "=Fields.FontName"));
            this.textBox16.Bindings.Add(new Telerik.Reporting.Binding("Style.Font.Bold", "=Fields.PositionTitelBold"));
            this.textBox16.Bindings.Add(new Telerik.Reporting.Binding("Style.Font.Size", "=Fields.PositionTitelSize"));
            this.textBox16.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(13.017775535583496D), Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D));
            this.textBox16.Name = "textBox16";
            this.textBox16.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.7908422946929932D), Telerik.Reporting.Drawing.Unit.Cm(0.600200355052948D));
            this.textBox16.Style.BackgroundColor = System.Drawing.Color.Gainsboro;
            this.textBox16.Style.Font.Bold = true;
            this.textBox16.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
            this.textBox16.Value = "Menge";
            // 
            // textBox15
            // 
            this.textBox15.Bindings.Add(new Telerik.Reporting.Binding("Style.Font.Name", "=Fields.FontName"));
            this.textBox15.Bindings.Add(new Telerik.Reporting.Binding("Style.Font.Bold", "=Fields.PositionTitelBold"));
            this.textBox15.Bindings.Add(new Telerik.Reporting.Binding("Style.Font.Size", "=Fields.PositionTitelSize"));
            this.textBox15.Format = "";
            this.textBox15.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(14.808817863464355D), Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D));
            this.textBox15.Name = "textBox15";
            this.textBox15.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(3.6909830570220947D), Telerik.Reporting.Drawing.Unit.Cm(0.600200355052948D));
            this.textBox15.Style.BackgroundColor = System.Drawing.Color.Gainsboro;
            this.textBox15.Style.Font.Bold = true;
            this.textBox15.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
            this.textBox15.Value = "= Fields.BetragWährung";
            // 
            // groupFooterSection1
            // 
            this.groupFooterSection1.Height = Telerik.Reporting.Drawing.Unit.Cm(0.13229165971279144D);
            this.groupFooterSection1.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.shape2});
            this.groupFooterSection1.Name = "groupFooterSection1";
            this.groupFooterSection1.Style.Visible = true;
            // 
            // shape2
            // 
            this.shape2.Anchoring = Telerik.Reporting.AnchoringStyles.Bottom;
            this.shape2.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(10.979999542236328D), Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D));
            this.shape2.Name = "shape2";
            this.shape2.ShapeType = new Telerik.Reporting.Drawing.Shapes.LineShape(Telerik.Reporting.Drawing.Shapes.LineDirection.EW);
            this.shape2.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(7.519801616668701D), Telerik.Reporting.Drawing.Unit.Cm(0.13229165971279144D));
            this.shape2.Style.LineWidth = Telerik.Reporting.Drawing.Unit.Point(0.20000000298023224D);
            // 
            // groupHeaderSection1
            // 
            this.groupHeaderSection1.Height = Telerik.Reporting.Drawing.Unit.Cm(0D);
            this.groupHeaderSection1.Name = "groupHeaderSection1";
            this.groupHeaderSection1.Style.Visible = false;
            // 
            // detail
            // 
            this.detail.Height = Telerik.Reporting.Drawing.Unit.Cm(0.5543539524078369D);
            this.detail.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.Total,
            this.Menge,
            this.Einheit,
            this.ArtikelName,
            this.Pos,
            this.shape1});
            this.detail.Name = "detail";
            // 
            // Total
            // 
            this.Total.Anchoring = Telerik.Reporting.AnchoringStyles.Bottom;
            this.Total.Bindings.Add(new Telerik.Reporting.Binding("Style.Font.Name", "=Fields.FontName"));
            this.Total.Bindings.Add(new Telerik.Reporting.Binding("Style.Font.Bold", "=Fields.PositionBold"));
            this.Total.Bindings.Add(new Telerik.Reporting.Binding("Style.Font.Size", "=Fields.PositionSize"));
            this.Total.CanShrink = true;
            this.Total.Format = "{0:N2}";
            this.Total.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(14.8100004196167D), Telerik.Reporting.Drawing.Unit.Cm(0.03219094127416611D));
            this.Total.Name = "Total";
            this.Total.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(3.689800977706909D), Telerik.Reporting.Drawing.Unit.Cm(0.4479091167449951D));
            this.Total.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
            this.Total.Value = "= Fields.Betrag";
            // 
            // Menge
            // 
            this.Menge.Anchoring = Telerik.Reporting.AnchoringStyles.Bottom;
            this.Menge.Bindings.Add(new Telerik.Reporting.Binding("Style.Font.Name", "=Fields.FontName"));
            this.Menge.Bindings.Add(new Telerik.Reporting.Binding("Style.Font.Bold", "=Fields.PositionBold"));
            this.Menge.Bindings.Add(new Telerik.Reporting.Binding("Style.Font.Size", "=Fields.PositionSize"));
            this.Menge.CanShrink = true;
            this.Menge.Format = "{0:N2}";
            this.Menge.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(13.017776489257812D), Telerik.Reporting.Drawing.Unit.Cm(0.03219094127416611D));
            this.Menge.Name = "Menge";
            this.Menge.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.7922236919403076D), Telerik.Reporting.Drawing.Unit.Cm(0.47999998927116394D));
            this.Menge.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
            this.Menge.Value = "= Fields.Menge";
            // 
            // Einheit
            // 
            this.Einheit.Anchoring = Telerik.Reporting.AnchoringStyles.Bottom;
            this.Einheit.Bindings.Add(new Telerik.Reporting.Binding("Style.Font.Name", "=Fields.FontName"));
            this.Einheit.Bindings.Add(new Telerik.Reporting.Binding("Style.Font.Bold", "=Fields.PositionBold"));
            this.Einheit.Bindings.Add(new Telerik.Reporting.Binding("Style.Font.Size", "=Fields.PositionSize"));
            this.Einheit.CanShrink = true;
            this.Einheit.Format = "{0:N1}";
            this.Einheit.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(10.979999542236328D), Telerik.Reporting.Drawing.Unit.Cm(0.0323907844722271D));
            this.Einheit.Name = "Einheit";
            this.Einheit.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.0375735759735107D), Telerik.Reporting.Drawing.Unit.Cm(0.47980013489723206D));
            this.Einheit.Value = "= Fields.Masseinheit";
            // 
            // ArtikelName
            // 
            this.ArtikelName.Bindings.Add(new Telerik.Reporting.Binding("Style.Font.Name", "=Fields.FontName"));
            this.ArtikelName.Bindings.Add(new Telerik.Reporting.Binding("Style.Font.Bold", "=Fields.PositionBold"));
            this.ArtikelName.Bindings.Add(new Telerik.Reporting.Binding("Style.Font.Size", "=Fields.PositionSize"));
            this.ArtikelName.CanShrink = true;
            this.ArtikelName.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(1.8628185987472534D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.ArtikelName.Name = "ArtikelName";
            this.ArtikelName.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(8.535592079162598D), Telerik.Reporting.Drawing.Unit.Cm(0.47999998927116394D));
            this.ArtikelName.Value = "= Fields.Text";
            // 
            // Pos
            // 
            this.Pos.Bindings.Add(new Telerik.Reporting.Binding("Style.Font.Name", "=Fields.FontName"));
            this.Pos.Bindings.Add(new Telerik.Reporting.Binding("Style.Font.Bold", "=Fields.PositionBold"));
            this.Pos.Bindings.Add(new Telerik.Reporting.Binding("Style.Font.Size", "=Fields.PositionSize"));
            this.Pos.CanShrink = true;
            this.Pos.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.015527051873505116D), Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D));
            this.Pos.Name = "Pos";
            this.Pos.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.8470916748046875D), Telerik.Reporting.Drawing.Unit.Cm(0.47999998927116394D));
            this.Pos.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10D);
            this.Pos.Value = "= Fields.Pos";
            // 
            // shape1
            // 
            this.shape1.Anchoring = Telerik.Reporting.AnchoringStyles.Bottom;
            this.shape1.Angle = 357D;
            this.shape1.Bindings.Add(new Telerik.Reporting.Binding("Visible", "=Fields.Unterstrich1"));
            this.shape1.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(10.980692863464355D), Telerik.Reporting.Drawing.Unit.Cm(0.42206230759620667D));
            this.shape1.Name = "shape1";
            this.shape1.ShapeType = new Telerik.Reporting.Drawing.Shapes.LineShape(Telerik.Reporting.Drawing.Shapes.LineDirection.EW);
            this.shape1.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(7.519106864929199D), Telerik.Reporting.Drawing.Unit.Cm(0.13229165971279144D));
            this.shape1.Style.LineWidth = Telerik.Reporting.Drawing.Unit.Point(0.20000000298023224D);
            // 
            // OfferteHeaderDataSource
            // 
            this.OfferteHeaderDataSource.DataMember = "HeaderReportDs";
            this.OfferteHeaderDataSource.DataSource = typeof(OfferteHeaderDataSource);
            this.OfferteHeaderDataSource.Name = "OfferteHeaderDataSource";
            // 
            // reportHeaderSection1
            // 
            this.reportHeaderSection1.Height = Telerik.Reporting.Drawing.Unit.Cm(0.7648834586143494D);
            this.reportHeaderSection1.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.imageheader});
            this.reportHeaderSection1.Name = "reportHeaderSection1";
            // 
            // imageheader
            // 
            this.imageheader.Anchoring = Telerik.Reporting.AnchoringStyles.Top;
            this.imageheader.Bindings.Add(new Telerik.Reporting.Binding("Value", "=Fields.HeaderHTMLImage"));
            this.imageheader.Bindings.Add(new Telerik.Reporting.Binding("Height", "=Fields.HeaderHTMLImageHeight"));
            this.imageheader.Bindings.Add(new Telerik.Reporting.Binding("Width", "=Fields.HeaderHTMLImageWidth"));
            this.imageheader.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.0037416964769363403D), Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D));
            this.imageheader.Name = "imageheader";
            this.imageheader.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Point(524.2977294921875D), Telerik.Reporting.Drawing.Unit.Point(22D));
            this.imageheader.Sizing = Telerik.Reporting.Drawing.ImageSizeMode.Stretch;
            this.imageheader.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
            // 
            // reportFooterSection1
            // 
            this.reportFooterSection1.Height = Telerik.Reporting.Drawing.Unit.Cm(1.3732366561889648D);
            this.reportFooterSection1.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.subReport1,
            this.subReport2,
            this.subReport3,
            this.subReport4,
            this.subReport5});
            this.reportFooterSection1.Name = "reportFooterSection1";
            // 
            // subReport1
            // 
            this.subReport1.Bindings.Add(new Telerik.Reporting.Binding("Style.Font.Name", "=Fields.FontName"));
            this.subReport1.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.0037416964769363403D), Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D));
            this.subReport1.Name = "subReport1";
            instanceReportSource1.ReportDocument = this.offerteReport1;
            this.subReport1.ReportSource = instanceReportSource1;
            this.subReport1.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(18.49605941772461D), Telerik.Reporting.Drawing.Unit.Cm(0.41904816031455994D));
            this.subReport1.NeedDataSource += new System.EventHandler(this.subReport1_NeedDataSource);
            // 
            // subReport2
            // 
            this.subReport2.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0.41934776306152344D));
            this.subReport2.Name = "subReport2";
            instanceReportSource2.ReportDocument = this.nachtragReport1;
            this.subReport2.ReportSource = instanceReportSource2;
            this.subReport2.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(18.499799728393555D), Telerik.Reporting.Drawing.Unit.Cm(0.3452962636947632D));
            this.subReport2.ItemDataBound += new System.EventHandler(this.subReport2_ItemDataBound);
            // 
            // subReport3
            // 
            this.subReport3.Bindings.Add(new Telerik.Reporting.Binding("Style.Font.Name", "= Fields.FontName"));
            this.subReport3.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.0037416964769363403D), Telerik.Reporting.Drawing.Unit.Cm(0.764845073223114D));
            this.subReport3.Name = "subReport3";
            instanceReportSource3.ReportDocument = this.offerteReport1;
            this.subReport3.ReportSource = instanceReportSource3;
            this.subReport3.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(18.496057510375977D), Telerik.Reporting.Drawing.Unit.Cm(0.40799108147621155D));
            this.subReport3.NeedDataSource += new System.EventHandler(this.subReport3_NeedDataSource);
            this.subReport3.ItemDataBound += new System.EventHandler(this.subReport3_ItemDataBound);
            // 
            // subReport4
            // 
            this.subReport4.Bindings.Add(new Telerik.Reporting.Binding("Visible", "=Fields.Versandadresse"));
            this.subReport4.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.015527152456343174D), Telerik.Reporting.Drawing.Unit.Cm(1.1730364561080933D));
            this.subReport4.Name = "subReport4";
            instanceReportSource4.ReportDocument = this.versandadresseReport1;
            this.subReport4.ReportSource = instanceReportSource4;
            this.subReport4.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(18.484272003173828D), Telerik.Reporting.Drawing.Unit.Cm(0.10000000149011612D));
            this.subReport4.ItemDataBound += new System.EventHandler(this.subReport3_ItemDataBound);
            // 
            // subReport5
            // 
            this.subReport5.Bindings.Add(new Telerik.Reporting.Binding("Visible", "=Fields.Bauleitungsadresse"));
            this.subReport5.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(1.273236632347107D));
            this.subReport5.Name = "subReport5";
            instanceReportSource5.ReportDocument = this.bauleitungsadresseReport1;
            this.subReport5.ReportSource = instanceReportSource5;
            this.subReport5.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(18.484272003173828D), Telerik.Reporting.Drawing.Unit.Cm(0.10000000149011612D));
            this.subReport5.ItemDataBound += new System.EventHandler(this.subReport3_ItemDataBound);
            // 
            // pageFooterSection1
            // 
            this.pageFooterSection1.Height = Telerik.Reporting.Drawing.Unit.Cm(0.767792284488678D);
            this.pageFooterSection1.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBox8,
            this.pictureBox2,
            this.textBox1});
            this.pageFooterSection1.Name = "pageFooterSection1";
            // 
            // textBox8
            // 
            this.textBox8.Bindings.Add(new Telerik.Reporting.Binding("Value", "=\"Seite \" + PageNumber + \"/\" + (PageCount+Fields.SeitenzahlKorrektur)"));
            this.textBox8.Bindings.Add(new Telerik.Reporting.Binding("Visible", "=PageNumber >1 AND (PageNumber<=(PageCount +Fields.SeitenzahlKorrektur) )"));
            this.textBox8.CanShrink = true;
            this.textBox8.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(5D), Telerik.Reporting.Drawing.Unit.Cm(0.00020024616969749331D));
            this.textBox8.Name = "textBox8";
            this.textBox8.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(8.5D), Telerik.Reporting.Drawing.Unit.Cm(0.13229165971279144D));
            this.textBox8.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.textBox8.Value = "seite";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Bindings.Add(new Telerik.Reporting.Binding("Value", "=Fields.FooterImage"));
            this.pictureBox2.Bindings.Add(new Telerik.Reporting.Binding("Visible", "=PageNumber =1"));
            this.pictureBox2.Bindings.Add(new Telerik.Reporting.Binding("Height", "=Fields.ReportFooterImageHeight"));
            this.pictureBox2.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.0037416964769363403D), Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D));
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(18.496257781982422D), Telerik.Reporting.Drawing.Unit.Cm(0.7676921486854553D));
            this.pictureBox2.Sizing = Telerik.Reporting.Drawing.ImageSizeMode.Normal;
            this.pictureBox2.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
            // 
            // textBox1
            // 
            this.textBox1.Bindings.Add(new Telerik.Reporting.Binding("Value", "= Fields.ProjNr"));
            this.textBox1.Bindings.Add(new Telerik.Reporting.Binding("Visible", "=PageNumber >1 AND (PageNumber<=(PageCount +Fields.SeitenzahlKorrektur) )"));
            this.textBox1.CanShrink = true;
            this.textBox1.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D));
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4.9997992515563965D), Telerik.Reporting.Drawing.Unit.Cm(0.13229165971279144D));
            this.textBox1.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            this.textBox1.Value = "seite";
            // 
            // pageHeaderSection1
            // 
            this.pageHeaderSection1.Bindings.Add(new Telerik.Reporting.Binding("Visible", "=Fields.ReportHeaderImageVisible"));
            this.pageHeaderSection1.Bindings.Add(new Telerik.Reporting.Binding("Height", "=Fields.ReportHeaderHeight"));
            this.pageHeaderSection1.Height = Telerik.Reporting.Drawing.Unit.Point(3.7500009536743164D);
            this.pageHeaderSection1.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.pictureBox3});
            this.pageHeaderSection1.Name = "pageHeaderSection1";
            this.pageHeaderSection1.PrintOnFirstPage = false;
            // 
            // pictureBox3
            // 
            this.pictureBox3.Bindings.Add(new Telerik.Reporting.Binding("Value", "=Fields.ReportHeaderImage"));
            this.pictureBox3.Bindings.Add(new Telerik.Reporting.Binding("Height", "=Fields.ReportHeaderImageHeight"));
            this.pictureBox3.Bindings.Add(new Telerik.Reporting.Binding("Width", "=Fields.ReportHeaderImageWidth"));
            this.pictureBox3.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Point(141.72659301757812D), Telerik.Reporting.Drawing.Unit.Point(3.750000238418579D));
            this.pictureBox3.Sizing = Telerik.Reporting.Drawing.ImageSizeMode.Normal;
            this.pictureBox3.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
            // 
            // OfferteHeaderReport
            // 
            this.DataSource = this.OfferteHeaderDataSource;
            group1.GroupFooter = this.groupFooterSection;
            group1.GroupHeader = this.groupHeaderSection;
            group1.Name = "group";
            group2.GroupFooter = this.groupFooterSection1;
            group2.GroupHeader = this.groupHeaderSection1;
            group2.Name = "group1";
            this.Groups.AddRange(new Telerik.Reporting.Group[] {
            group1,
            group2});
            this.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.groupHeaderSection,
            this.groupFooterSection,
            this.groupHeaderSection1,
            this.groupFooterSection1,
            this.detail,
            this.reportHeaderSection1,
            this.reportFooterSection1,
            this.pageFooterSection1,
            this.pageHeaderSection1});
            this.Name = "OfferteHeaderReport";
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
            this.Width = Telerik.Reporting.Drawing.Unit.Cm(18.499900817871094D);
            ((System.ComponentModel.ISupportInitialize)(this.offerteReport1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nachtragReport1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.versandadresseReport1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bauleitungsadresseReport1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
    }
}
