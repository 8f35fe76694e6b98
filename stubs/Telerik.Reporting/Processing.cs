// Stand-in for Telerik Reporting: the processing side; the report engine is not part of this build, so nothing is rendered or printed.
using System;
using System.Collections;
using System.Drawing.Printing;

namespace Telerik.Reporting.Processing
{
    public class ProcessingElement { }

    public class Report : ProcessingElement
    {
        public object DataSource { get; set; }
    }

    public interface IDataObject
    {
        object this[string name] { get; }
    }

    public class SubReport : ProcessingElement
    {
        /// <summary>The data row of the section that holds the sub report.</summary>
        public IDataObject DataObject { get; set; }
        public Report InnerReport { get; } = new Report();
        public bool Visible { get; set; } = true;
    }

    public static class ElementTreeHelper
    {
        /// <summary>No element tree is built without the engine, so nothing is found.</summary>
        public static ProcessingElement[] FindChildByName(ProcessingElement parent, string name, bool recursive) => new ProcessingElement[0];
    }

    public class ReportProcessor
    {
        public PrintController PrintController { get; set; }
        public void PrintReport(ReportSource reportSource, PrinterSettings printerSettings) => throw new NotSupportedException("Die Berichts-Engine ist nicht vorhanden.");
        public RenderingResult RenderReport(string format, ReportSource reportSource, Hashtable deviceInfo) => throw new NotSupportedException("Die Berichts-Engine ist nicht vorhanden.");
    }

    public class RenderingResult
    {
        public byte[] DocumentBytes { get; set; }
    }
}
