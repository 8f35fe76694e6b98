/*
 * Window that shows a Telerik report. The opener passes a report document and optionally a view
 * model, and when the window loads, the document is wrapped in an instance report source and given
 * to the viewer.
 */
namespace MELVELIX.View;

using System.ComponentModel;
using System.Windows;
using Telerik.Reporting;
using Telerik.ReportViewer.Wpf;
using Utilities;
using ViewModel;

public partial class ReportWindow {
    private IReportDocument? _reportDoc;

    public ReportWindow() {
        InitializeComponent();
        Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;
        // The invoice and print buttons of an earlier report are not kept; the opener sets its own after this.
        Print.Dok = null;
        Print.IsAllVisible = false;
        Print.IsEzVisible = false;
        Loaded += ReportWindowLoaded;
    }

    /// <summary>
    /// Must be called before the window loads; ReportWindowLoaded reads the field only once.
    /// </summary>
    public void SetReportDocument(IReportDocument doc) {
        _reportDoc = doc;
    }

    public void SetDataContext(BaseViewModel? model) {
        DataContext = model;
    }

    /// <summary>
    /// Gives callers direct access to the viewer control, for example to act on it after the report
    /// is set.
    /// </summary>
    public ReportViewer GetRepViewer() => RepViewer;

    private void ReportWindowLoaded(object sender, RoutedEventArgs e) {
        var source = new InstanceReportSource {
            ReportDocument = _reportDoc,
        };

        RepViewer.ReportSource = source;
    }
}
