// Stand-in for the Telerik Reporting WPF viewer: a plain control that keeps its report source; nothing is rendered.
using System;
using System.Windows.Controls;
using Telerik.Reporting;

namespace Telerik.ReportViewer.Wpf
{
    public class ReportViewer : Control
    {
        public ReportSource ReportSource { get; set; }
        public void PrintReport() => throw new NotSupportedException("Die Berichts-Engine ist nicht vorhanden.");
    }
}
