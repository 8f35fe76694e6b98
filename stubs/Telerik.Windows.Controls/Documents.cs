// Stand-in for Telerik UI for WPF: RadRichTextBox, its ribbon and the Telerik.Windows.Documents types.
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents.Proofing;

namespace Telerik.Windows.Controls
{
    public class RadRichTextBox : Control
    {
        public bool IsSpellCheckingEnabled { get; set; } = true;
        public DocumentSpellChecker SpellChecker { get; } = new DocumentSpellChecker();
        public ScrollBarVisibility HorizontalScrollBarVisibility { get; set; }
        public event EventHandler DocumentContentChanged;
    }

    public class RadRibbonView : ItemsControl { }

    public class RadRichTextBoxRibbonUI : RadRibbonView
    {
        public Collection<RadRibbonContextualGroup> ContextualGroups { get; } = new Collection<RadRibbonContextualGroup>();
    }

    public class RadRibbonContextualGroup : ContentControl { }
}

namespace Telerik.Windows.Documents.Model
{
    public enum PageOrientation { Portrait, Landscape }
}

namespace Telerik.Windows.Documents.Proofing
{
    public class RadDictionary
    {
        public void Load(Stream stream) { }
    }

    public class DocumentSpellChecker
    {
        public void AddDictionary(RadDictionary dictionary, CultureInfo culture) { }
    }
}

namespace Telerik.Windows.Documents.FormatProviders.Html
{
    /// <summary>Puts HTML into the bound rich text box; the HTML import is not rebuilt.</summary>
    public class HtmlDataProvider : FrameworkElement
    {
        public static readonly DependencyProperty RichTextBoxProperty = DependencyProperty.Register(nameof(RichTextBox), typeof(RadRichTextBox), typeof(HtmlDataProvider));
        public static readonly DependencyProperty HtmlProperty = DependencyProperty.Register(nameof(Html), typeof(string), typeof(HtmlDataProvider), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public RadRichTextBox RichTextBox { get => (RadRichTextBox)GetValue(RichTextBoxProperty); set => SetValue(RichTextBoxProperty, value); }
        public string Html { get => (string)GetValue(HtmlProperty); set => SetValue(HtmlProperty, value); }
    }
}

namespace Telerik.Windows.Documents.FormatProviders.Rtf
{
    /// <summary>Puts RTF into the bound rich text box; the RTF import is not rebuilt.</summary>
    public class RtfDataProvider : FrameworkElement
    {
        public static readonly DependencyProperty RichTextBoxProperty = DependencyProperty.Register(nameof(RichTextBox), typeof(RadRichTextBox), typeof(RtfDataProvider));
        public static readonly DependencyProperty RtfProperty = DependencyProperty.Register(nameof(Rtf), typeof(string), typeof(RtfDataProvider), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public RadRichTextBox RichTextBox { get => (RadRichTextBox)GetValue(RichTextBoxProperty); set => SetValue(RichTextBoxProperty, value); }
        public string Rtf { get => (string)GetValue(RtfProperty); set => SetValue(RtfProperty, value); }
    }
}
