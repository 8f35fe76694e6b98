/*
 * Defines a Telerik report with one group and a separate static list of daily target-versus-actual
 * hour rows. The group header holds a subreport that renders an OfferteReport. Header and footer
 * pictures are bound to image fields of the report's ObjectDataSource rows. When the subreport
 * needs data, its inner report is given a dataset from a static utility. The list is refilled from
 * a Telerik data item collection through Load, which replaces the shared Items on each call.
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
    public class RegieReport : Telerik.Reporting.Report
    {
        private Telerik.Reporting.DetailSection detail;
        private Telerik.Reporting.PictureBox imageheader;
        private Telerik.Reporting.ReportFooterSection reportFooterSection1;
        private Telerik.Reporting.PageFooterSection pageFooterSection1;
        private Telerik.Reporting.PictureBox pictureBox2;
        private ObjectDataSource RegieDataSource;
        private SubReport subReport1;
        private OfferteReport offerteReport1;
        private Telerik.Reporting.PictureBox pictureBox1;
        private GroupHeaderSection groupHeaderSection;
        private GroupFooterSection groupFooterSection;
        private ReportHeaderSection reportHeaderSection1;

        public RegieReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The sender is the processing-time subreport, so the source is set on its InnerReport,
        /// not on the offerteReport1 definition. Whatever the static ProjektArtikelReportDs holds
        /// at render time is used.
        /// </summary>
        private void subReport1_NeedDataSource(object sender, EventArgs e)
        {
            Telerik.Reporting.Processing.SubReport subReport = (Telerik.Reporting.Processing.SubReport)sender;
            subReport.InnerReport.DataSource = Utilities.Utils.OfferteReportSource.ProjektArtikelReportDs;
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for telerik Reporting designer support
        /// - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Telerik.Reporting.InstanceReportSource instanceReportSource1 = new Telerik.Reporting.InstanceReportSource();
            Telerik.Reporting.Group group1 = new Telerik.Reporting.Group();
            Telerik.Reporting.Drawing.StyleRule styleRule1 = new Telerik.Reporting.Drawing.StyleRule();
            offerteReport1 = new OfferteReport();
            groupFooterSection = new Telerik.Reporting.GroupFooterSection();
            groupHeaderSection = new Telerik.Reporting.GroupHeaderSection();
            subReport1 = new Telerik.Reporting.SubReport();
            pictureBox1 = new Telerik.Reporting.PictureBox();
            imageheader = new Telerik.Reporting.PictureBox();
            detail = new Telerik.Reporting.DetailSection();
            reportFooterSection1 = new Telerik.Reporting.ReportFooterSection();
            pageFooterSection1 = new Telerik.Reporting.PageFooterSection();
            pictureBox2 = new Telerik.Reporting.PictureBox();
            RegieDataSource = new Telerik.Reporting.ObjectDataSource();
            reportHeaderSection1 = new Telerik.Reporting.ReportHeaderSection();
            ((System.ComponentModel.ISupportInitialize)(offerteReport1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // offerteReport1
            // 
            offerteReport1.Name = "OfferteReport";
            // 
            // groupFooterSection
            // 
            groupFooterSection.Height = Telerik.Reporting.Drawing.Unit.Cm(0.13229165971279144);
            groupFooterSection.KeepTogether = false;
            groupFooterSection.Name = "groupFooterSection";
            groupFooterSection.Style.Visible = false;
            // 
            // groupHeaderSection
            // 
            groupHeaderSection.Height = Telerik.Reporting.Drawing.Unit.Cm(0.6573732495307922);
            groupHeaderSection.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            subReport1});
            groupHeaderSection.KeepTogether = false;
            groupHeaderSection.Name = "groupHeaderSection";
            // 
            // subReport1
            // 
            subReport1.Bindings.AddRange(new Telerik.Reporting.Binding[] {
            new Telerik.Reporting.Binding("Style.Font.Name", "=Fields.FontName")});
            subReport1.KeepTogether = false;
            subReport1.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0.0002000443055294454D));
            subReport1.Name = "subReport1";
            instanceReportSource1.ReportDocument = offerteReport1;
            subReport1.ReportSource = instanceReportSource1;
            subReport1.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(18.49605941772461D), Telerik.Reporting.Drawing.Unit.Cm(0.6571731567382812D));
            subReport1.NeedDataSource += new System.EventHandler(subReport1_NeedDataSource);
            // 
            // pictureBox1
            // 
            pictureBox1.Bindings.AddRange(new Telerik.Reporting.Binding[] {
            new Telerik.Reporting.Binding("Value", "=Fields.FooterHTMLImage"),
            new Telerik.Reporting.Binding("Height", "=Fields.FooterHTMLImageHeight"),
            new Telerik.Reporting.Binding("Width", "=Fields.FooterHTMLImageWidth")});
            pictureBox1.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(9.971936378860846E-05D));
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Point(524.40380859375D), Telerik.Reporting.Drawing.Unit.Cm(0.51919144392013550D));
            pictureBox1.Sizing = Telerik.Reporting.Drawing.ImageSizeMode.Stretch;
            pictureBox1.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            // 
            // imageheader
            // 
            imageheader.Bindings.AddRange(new Telerik.Reporting.Binding[] {
            new Telerik.Reporting.Binding("Value", "=Fields.HeaderHTMLImage"),
            new Telerik.Reporting.Binding("Height", "=Fields.HeaderHTMLImageHeight"),
            new Telerik.Reporting.Binding("Width", "=Fields.HeaderHTMLImageWidth")});
            imageheader.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.003941942937672138D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            imageheader.Name = "imageheader";
            imageheader.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Point(524.2977294921875D), Telerik.Reporting.Drawing.Unit.Point(22D));
            imageheader.Sizing = Telerik.Reporting.Drawing.ImageSizeMode.Stretch;
            imageheader.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            // 
            // detail
            // 
            detail.Height = Telerik.Reporting.Drawing.Unit.Cm(0.13229165971279144D);
            detail.KeepTogether = false;
            detail.Name = "detail";
            detail.Style.Visible = true;
            // 
            // reportFooterSection1
            // 
            reportFooterSection1.Height = Telerik.Reporting.Drawing.Unit.Cm(0.5533933043479919D);
            reportFooterSection1.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            pictureBox1});
            reportFooterSection1.KeepTogether = false;
            reportFooterSection1.Name = "reportFooterSection1";
            reportFooterSection1.PageBreak = Telerik.Reporting.PageBreak.None;
            reportFooterSection1.Style.Visible = true;
            // 
            // pageFooterSection1
            // 
            pageFooterSection1.Height = Telerik.Reporting.Drawing.Unit.Cm(0.7701001167297363D);
            pageFooterSection1.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            pictureBox2});
            pageFooterSection1.Name = "pageFooterSection1";
            // 
            // pictureBox2
            // 
            pictureBox2.Bindings.AddRange(new Telerik.Reporting.Binding[] {
            new Telerik.Reporting.Binding("Value", "=Fields.FooterImage"),
            new Telerik.Reporting.Binding("Visible", "=PageNumber =1")});
            pictureBox2.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D));
            pictureBox2.Name = "pictureBox2";
            pictureBox2.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(18.5D), Telerik.Reporting.Drawing.Unit.Cm(0.7699999809265137D));
            pictureBox2.Sizing = Telerik.Reporting.Drawing.ImageSizeMode.ScaleProportional;
            pictureBox2.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            // 
            // RegieDataSource
            // 
            RegieDataSource.DataMember = "RegieReportDs";
            RegieDataSource.DataSource = "MELVELIX.Reporting.RegieDataSource, MELVELIX, Version=2.1.0.45, Culture=neutral, PublicKeyToken=null";
            RegieDataSource.Name = "RegieDataSource";
            // 
            // reportHeaderSection1
            // 
            reportHeaderSection1.Height = Telerik.Reporting.Drawing.Unit.Cm(0.7761110663414001D);
            reportHeaderSection1.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            imageheader});
            reportHeaderSection1.Name = "reportHeaderSection1";
            reportHeaderSection1.PageBreak = Telerik.Reporting.PageBreak.None;
            // 
            // RegieReport
            // 
            DataSource = RegieDataSource;
            group1.GroupFooter = groupFooterSection;
            group1.GroupHeader = groupHeaderSection;
            group1.Name = "group4";
            Groups.AddRange(new Telerik.Reporting.Group[] {
            group1});
            Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            groupHeaderSection,
            groupFooterSection,
            detail,
            reportFooterSection1,
            pageFooterSection1,
            reportHeaderSection1});
            Name = "RegieReport";
            PageSettings.Margins = new Telerik.Reporting.Drawing.MarginsU(Telerik.Reporting.Drawing.Unit.Mm(16D), Telerik.Reporting.Drawing.Unit.Mm(9D), Telerik.Reporting.Drawing.Unit.Mm(10D), Telerik.Reporting.Drawing.Unit.Mm(9D));
            PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            Style.BackgroundColor = System.Drawing.Color.White;
            styleRule1.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.TextItemBase)),
            new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.HtmlTextBox))});
            styleRule1.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(2D);
            styleRule1.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Point(2D);
            StyleSheet.AddRange(new Telerik.Reporting.Drawing.StyleRule[] {
            styleRule1});
            Width = Telerik.Reporting.Drawing.Unit.Cm(18.49605941772461D);
            ((System.ComponentModel.ISupportInitialize)(offerteReport1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
        #endregion
    }

    public class SollstundenDataItem
    {
        public DateTime Date { get; set; }
        /// <summary>
        /// Text properties are computed on each read from Date, using the current culture for day
        /// and month names. DateStr is day.month.four-digit year.
        /// </summary>
        public string DateStr { get { return string.Format("{0:dd.MM.yyyy}", Date); } }
        public string Day { get { return string.Format("{0:ddd}", Date); } }
        public string Month { get { return string.Format("{0:MMM yyyy}", Date); } }
        public int Year { get { return Date.Year; } }
        public double SollStd { get; set; }
        public double IstStd { get; set; }
        public string Bemerkung { get; set; }
    }
    public static class SollstundenDataSource
    {
        public static List<SollstundenDataItem> Items { get; set; }
        static SollstundenDataSource()
        {
            Items = new List<SollstundenDataItem>();
        }
        public static void Load(Telerik.Windows.Data.DataItemCollection items)
        {
            // Clearing first means a repeated Load replaces the shared list instead of appending
            // to it.
            Items.Clear();
            foreach (var item in items)
            {
                var stdpHolder = item as MELVELIX.ViewModel.StdptHolder;
                // Items that are not StdptHolder or have no Datum are skipped. A missing SollStd
                // or CalcStd becomes 0.
                if (stdpHolder != null && stdpHolder.Datum.HasValue) Items.Add(new SollstundenDataItem() { Date = stdpHolder.Datum.Value, SollStd = stdpHolder.SollStd.GetValueOrDefault(), IstStd = stdpHolder.CalcStd.GetValueOrDefault(), Bemerkung = stdpHolder.Bem });
            }
        }
    }
}
