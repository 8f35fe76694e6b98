/*
 * Prepares the rich-text editor window, records whether it runs in the designer, and gives its
 * text box a Swiss German spell-check dictionary if one can be loaded, switching spell checking
 * off otherwise.
 */
namespace MELVELIX.View;

using System.ComponentModel;
using System.Globalization;
using System.Windows;
using Telerik.Windows.Documents.Proofing;
using Utilities;

/// <summary>
/// Interaktionslogik für RTFFullEditor.xaml
/// </summary>
public partial class RTFFullEditor {
    public RTFFullEditor() {
        InitializeComponent();
        // The OR keeps the flag set once any view has seen design mode, so a later view never sets
        // it back to false.
        Utils.DesignMode = DesignerProperties.GetIsInDesignMode(this) || Utils.DesignMode;
        RadDictionary? dict = Utils.GetDic();
        if (dict != null) {
            var dictDe = new CultureInfo("de-CH");
            RTFBox.SpellChecker.AddDictionary(dict, dictDe);
        } else {
            RTFBox.IsSpellCheckingEnabled = false;
        }
    }

    private void Window_Closing(object sender, CancelEventArgs e) {
    }
}
