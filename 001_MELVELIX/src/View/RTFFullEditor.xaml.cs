namespace MELVELIX.View;

using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Telerik.Windows.Documents.FormatProviders.Html;
using Telerik.Windows.Documents.FormatProviders.Rtf;
using Telerik.Windows.Documents.Proofing;
using Utilities;
using ViewModel;

/// <summary>
/// Interaktionslogik für RTFFullEditor.xaml
/// </summary>
public partial class RTFFullEditor {
    public RTFFullEditor() {
        InitializeComponent();
        Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;
        // Without a dictionary, spell checking is switched off instead of running with no words.
        RadDictionary? dict = Utils.GetDic();
        if (dict != null) {
            // The dictionary is registered only for Swiss German.
            var dictDe = new CultureInfo("de-CH");
            RTFBox.SpellChecker.AddDictionary(dict, dictDe);
        } else {
            RTFBox.IsSpellCheckingEnabled = false;
        }
        // The header and footer of a document (DokHolder) are RTF; an article description (from
        // OffertePage, ArtikelWindow or ArtikelPage) and a template's texts are HTML.
        DataContextChanged += (s, e) => {
            var text = new Binding("RTFEditText") { Mode = BindingMode.TwoWay };
            if (e.NewValue is DokHolder) {
                RtfProvider.SetBinding(RtfDataProvider.RtfProperty, text);
            } else {
                HtmlProvider.SetBinding(HtmlDataProvider.HtmlProperty, text);
            }
        };
    }

    private void Window_Closing(object sender, CancelEventArgs e) {
    }
}
