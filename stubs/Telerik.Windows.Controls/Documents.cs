// Stand-in for Telerik UI for WPF: RadRichTextBox, its ribbon and the Telerik.Windows.Documents types.
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents.Proofing;

namespace Telerik.Windows.Controls
{
    /// <summary>A WPF RichTextBox; each change of its text raises DocumentContentChanged, except the load of a new text by a data provider.</summary>
    public class RadRichTextBox : RichTextBox
    {
        private bool loading;

        public bool IsSpellCheckingEnabled { get; set; } = true;
        public DocumentSpellChecker SpellChecker { get; } = new DocumentSpellChecker();
        public event EventHandler DocumentContentChanged;

        internal TextRange Content => new TextRange(Document.ContentStart, Document.ContentEnd);

        internal void Load(Action<TextRange> load)
        {
            loading = true;
            try { load(Content); }
            finally { loading = false; }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (!loading) DocumentContentChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>Puts a provider's text into its rich text box and writes the box's text back after each change.</summary>
    internal class BoxTextLink
    {
        private readonly Func<string> read;
        private readonly Action<string> write;
        private readonly Action<TextRange, string> load;
        private readonly Func<TextRange, string> save;
        private RadRichTextBox box;
        private bool busy;

        public BoxTextLink(Func<string> read, Action<string> write, Action<TextRange, string> load, Func<TextRange, string> save) { this.read = read; this.write = write; this.load = load; this.save = save; }

        public void Show(RadRichTextBox richTextBox)
        {
            if (busy) return;
            if (box != null) box.DocumentContentChanged -= Save;
            var sameBox = box == richTextBox;
            box = richTextBox;
            if (box == null) return;
            box.DocumentContentChanged += Save;
            // A provider without text leaves a box it is newly given as it is: another provider may fill the same box.
            if (sameBox || read() != null) box.Load(range => load(range, read() ?? ""));
        }

        private void Save(object sender, EventArgs e)
        {
            busy = true;
            write(save(box.Content));
            busy = false;
        }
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
    /// <summary>Shows the text of the bound HTML in the box and writes the box's text back as HTML paragraphs; no HTML engine.</summary>
    public class HtmlDataProvider : FrameworkElement
    {
        public static readonly DependencyProperty RichTextBoxProperty = DependencyProperty.Register(nameof(RichTextBox), typeof(RadRichTextBox), typeof(HtmlDataProvider), new PropertyMetadata(null, Changed));
        public static readonly DependencyProperty HtmlProperty = DependencyProperty.Register(nameof(Html), typeof(string), typeof(HtmlDataProvider), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, Changed));
        private readonly BoxTextLink link;

        public HtmlDataProvider() => link = new BoxTextLink(() => Html, html => Html = html,
            (range, html) => range.Text = Text(html),
            range => string.Concat(range.Text.TrimEnd('\r', '\n').Split(new[] { "\r\n" }, StringSplitOptions.None).Select(line => "<p>" + WebUtility.HtmlEncode(line) + "</p>")));

        public RadRichTextBox RichTextBox { get => (RadRichTextBox)GetValue(RichTextBoxProperty); set => SetValue(RichTextBoxProperty, value); }
        public string Html { get => (string)GetValue(HtmlProperty); set => SetValue(HtmlProperty, value); }

        private static void Changed(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((HtmlDataProvider)d).link.Show(((HtmlDataProvider)d).RichTextBox);

        /// <summary>The text of the HTML: style and script dropped, a paragraph or line break ends a line, the other tags dropped.</summary>
        private static string Text(string html)
        {
            html = Regex.Replace(html, @"<(style|head|script)[^>]*>.*?</\1>|\s+", " ", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            html = Regex.Replace(html, @"\s*(</p>|<br\s*/?>)\s*", "\r\n", RegexOptions.IgnoreCase);
            return WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", "")).Trim();
        }
    }
}

namespace Telerik.Windows.Documents.FormatProviders.Rtf
{
    /// <summary>Loads the bound RTF into the box and writes the box's RTF back after each change, through WPF's TextRange.</summary>
    public class RtfDataProvider : FrameworkElement
    {
        public static readonly DependencyProperty RichTextBoxProperty = DependencyProperty.Register(nameof(RichTextBox), typeof(RadRichTextBox), typeof(RtfDataProvider), new PropertyMetadata(null, Changed));
        public static readonly DependencyProperty RtfProperty = DependencyProperty.Register(nameof(Rtf), typeof(string), typeof(RtfDataProvider), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, Changed));
        private readonly BoxTextLink link;

        public RtfDataProvider() => link = new BoxTextLink(() => Rtf, rtf => Rtf = rtf, Load, Save);

        public RadRichTextBox RichTextBox { get => (RadRichTextBox)GetValue(RichTextBoxProperty); set => SetValue(RichTextBoxProperty, value); }
        public string Rtf { get => (string)GetValue(RtfProperty); set => SetValue(RtfProperty, value); }

        private static void Changed(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((RtfDataProvider)d).link.Show(((RtfDataProvider)d).RichTextBox);

        private static void Load(TextRange range, string rtf)
        {
            if (rtf.Length == 0) { range.Text = ""; return; }
            using (var stream = new MemoryStream(Encoding.Default.GetBytes(rtf))) range.Load(stream, DataFormats.Rtf);
        }

        private static string Save(TextRange range)
        {
            using (var stream = new MemoryStream())
            {
                range.Save(stream, DataFormats.Rtf);
                return Encoding.Default.GetString(stream.ToArray());
            }
        }
    }
}
