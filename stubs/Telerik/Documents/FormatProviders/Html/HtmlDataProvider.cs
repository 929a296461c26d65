// Stand-in for Telerik's HtmlDataProvider, written for this project from the calls its parts make.
using System.Windows;
using Telerik.Windows.Controls;

namespace Telerik.Windows.Documents.FormatProviders.Html
{
    /// <summary>
    /// Binds HTML text to a <see cref="RadRichTextBox"/>: whenever the box or the HTML changes, the
    /// HTML is read with <see cref="FormatProvider"/> (a plain <see cref="HtmlFormatProvider"/>
    /// while none is set) and shown in the box.
    /// </summary>
    public class HtmlDataProvider : FrameworkElement
    {
        public static readonly DependencyProperty RichTextBoxProperty = DependencyProperty.Register(
            "RichTextBox", typeof(RadRichTextBox), typeof(HtmlDataProvider), new PropertyMetadata(null, OnSourceChanged));

        public static readonly DependencyProperty HtmlProperty = DependencyProperty.Register(
            "Html", typeof(string), typeof(HtmlDataProvider), new PropertyMetadata(null, OnSourceChanged));

        public RadRichTextBox RichTextBox
        {
            get { return (RadRichTextBox)GetValue(RichTextBoxProperty); }
            set { SetValue(RichTextBoxProperty, value); }
        }

        public string Html
        {
            get { return (string)GetValue(HtmlProperty); }
            set { SetValue(HtmlProperty, value); }
        }

        public ITextBasedDocumentFormatProvider FormatProvider { get; set; }

        private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var provider = (HtmlDataProvider)d;
            var box = provider.RichTextBox;
            if (box == null)
                return;

            var formatProvider = provider.FormatProvider ?? new HtmlFormatProvider();
            box.Document = formatProvider.Import(provider.Html ?? string.Empty);
        }
    }
}
