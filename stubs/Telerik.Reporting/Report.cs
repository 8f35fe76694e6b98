// Stand-in for Telerik Reporting: the report definition objects keep what the designer code sets; no report is processed.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Linq;
using Telerik.Reporting.Drawing;

namespace Telerik.Reporting
{
    public interface IReportDocument { }

    public class ReportItemBase
    {
        public string Name { get; set; }
        public Style Style { get; } = new Style();
        public ReportItemCollection Items { get; } = new ReportItemCollection();
        public BindingCollection Bindings { get; } = new BindingCollection();
    }

    public class ReportItemCollection : List<ReportItemBase>
    {
        public ReportItemBase this[string name] => this.FirstOrDefault(i => i.Name == name);
    }

    public class ReportItem : ReportItemBase
    {
        public PointU Location { get; set; }
        public SizeU Size { get; set; }
        public AnchoringStyles Anchoring { get; set; }
    }

    public class Report : ReportItemBase, IReportDocument, ISupportInitialize
    {
        public object DataSource { get; set; }
        public Unit Width { get; set; }
        public PageSettings PageSettings { get; } = new PageSettings();
        public List<Group> Groups { get; } = new List<Group>();
        public List<StyleRule> StyleSheet { get; } = new List<StyleRule>();
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class PageSettings
    {
        public MarginsU Margins { get; set; }
        public PaperKind PaperKind { get; set; }
        public bool Landscape { get; set; }
        public List<Watermark> Watermarks { get; } = new List<Watermark>();
    }

    public class Group
    {
        public string Name { get; set; }
        public GroupHeaderSection GroupHeader { get; set; }
        public GroupFooterSection GroupFooter { get; set; }
        public List<Grouping> Groupings { get; } = new List<Grouping>();
    }

    public class Grouping
    {
        public Grouping(string expression) { Expression = expression; }
        public string Expression { get; }
    }

    public class ReportSectionBase : ReportItemBase
    {
        public Unit Height { get; set; }
        public bool KeepTogether { get; set; }
        public PageBreak PageBreak { get; set; }
    }

    public class DetailSection : ReportSectionBase { }
    public class ReportHeaderSection : ReportSectionBase { }
    public class ReportFooterSection : ReportSectionBase { }
    public class PageHeaderSection : ReportSectionBase { public bool PrintOnFirstPage { get; set; } }
    public class PageFooterSection : ReportSectionBase { }
    public class GroupHeaderSection : ReportSectionBase { public bool PrintOnEveryPage { get; set; } }
    public class GroupFooterSection : ReportSectionBase { }

    public enum PageBreak { None, Before, After, BeforeAndAfter }

    [Flags]
    public enum AnchoringStyles { None = 0, Top = 1, Bottom = 2, Left = 4, Right = 8 }

    public class TextItemBase : ReportItem
    {
        public string Value { get; set; }
        public string Format { get; set; }
        public bool CanGrow { get; set; }
        public bool CanShrink { get; set; }
        public string StyleName { get; set; }
    }

    public class TextBox : TextItemBase { }
    public class HtmlTextBox : TextItemBase { }

    public class PictureBox : ReportItem
    {
        public object Value { get; set; }
        public ImageSizeMode Sizing { get; set; }
    }

    public class Shape : ReportItem
    {
        public double Angle { get; set; }
        public Drawing.Shapes.ShapeBase ShapeType { get; set; }
    }

    public class SubReport : ReportItem
    {
        public bool KeepTogether { get; set; }
        public ReportSource ReportSource { get; set; }
        /// <summary>
        /// Neither event is raised in this stub, as nothing processes the report; the library
        /// raises ItemDataBound after it binds the item's data.
        /// </summary>
        public event EventHandler NeedDataSource;
        public event EventHandler ItemDataBound;
    }

    public class ObjectDataSource
    {
        public string Name { get; set; }
        public object DataSource { get; set; }
        public string DataMember { get; set; }
    }

    public class Binding
    {
        public Binding(string propertyPath, string expression) { PropertyPath = propertyPath; Expression = expression; }
        public string PropertyPath { get; }
        public string Expression { get; }
    }

    public class BindingCollection : List<Binding> { }

    public class ReportSource { }

    public class InstanceReportSource : ReportSource
    {
        public IReportDocument ReportDocument { get; set; }
    }
}
