/*
 * Attached property that binds a RichTextBox's content to a string. When the bound value changes,
 * the stored HTML is converted to XAML, parsed as a Section and put in the box. When the user
 * edits, the document is saved as XAML, converted to HTML and written back through the binding.
 * Edits are pushed back on LostFocus or on TextChanged, chosen from the binding's
 * UpdateSourceTrigger. The static _isSaving flag keeps a user-driven write from reloading the
 * document it came from. Because the flag is static, it is shared by every box using this
 * property.
 */
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Markup;
using WPFComponents.RichTextEditor.HtmlToXamlConverter;

namespace WPFComponents.RichTextEditor.AttachedProperties
{
    public static class RichTextboxAssistant
    {
        public static readonly DependencyProperty BoundDocument =
            DependencyProperty.RegisterAttached("BoundDocument", typeof(string), typeof(RichTextboxAssistant),
                new FrameworkPropertyMetadata
                    (null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnBoundDocumentChanged));

        // Used to suppress reloading the document when SetBoundDocument changed the property (i.e. when the change is triggered by the user)
        private static bool _isSaving = false;

        private static void OnBoundDocumentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The change came from SetBoundDocument, so the box already shows this content and
            // reloading it is skipped.
            if (_isSaving)
            {
                _isSaving = false;
                return;
            }

            var box = d as RichTextBox;
            if (box == null) return;

            // Handlers are detached before Blocks.Clear and the load, because Clear raises
            // TextChanged. A TextChanged handler still attached there would write an empty
            // document back to the source.
            RemoveEventHandler(box);
            var richText = GetBoundDocument(d);
            box.Document.Blocks.Clear();
            if (!string.IsNullOrEmpty(richText))
            {
                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(richText)))
                {
                    var context = new ParserContext();

                    // These namespace mappings let XamlReader resolve the unprefixed and "x:"
                    // elements in the XAML produced from the converted HTML.
                    context.XmlnsDictionary.Add("", "http://schemas.microsoft.com/winfx/2006/xaml/presentation");
                    context.XmlnsDictionary.Add("x", "http://schemas.microsoft.com/winfx/2006/xaml");
                    var doc = new FlowDocument();
                    var section = XamlReader.Load(stream, context) as Section;
                    box.Document.Blocks.Add(section);
                    
                }
            }
            // Handlers are attached only when a binding exists. A box with a locally set value
            // never writes edits back.
            AttachEventHandler(box);
        }

        private static void RemoveEventHandler(RichTextBox box)
        {
            var binding = BindingOperations.GetBinding(box, BoundDocument);
            if (binding != null)
            {
                // Default and LostFocus both use the LostFocus handler. PropertyChanged and
                // Explicit use TextChanged, so edits are pushed on every keystroke.
                if (binding.UpdateSourceTrigger == UpdateSourceTrigger.Default ||
                    binding.UpdateSourceTrigger == UpdateSourceTrigger.LostFocus)
                    box.LostFocus -= HandleLostFocus;
                else
                    box.TextChanged -= HandleTextChanged;
            }
            
        }

        /// <summary>
        /// Must pick the handler the same way RemoveEventHandler does, so that the later removal
        /// detaches exactly this handler.
        /// </summary>
        private static void AttachEventHandler(RichTextBox box)
        {
            var binding = BindingOperations.GetBinding(box, BoundDocument);
            if (binding != null)
            {
                if (binding.UpdateSourceTrigger == UpdateSourceTrigger.Default ||
                    binding.UpdateSourceTrigger == UpdateSourceTrigger.LostFocus)
                    box.LostFocus += HandleLostFocus;
                else
                    box.TextChanged += HandleTextChanged;
            }
            
        }

        private static void HandleLostFocus(object sender, RoutedEventArgs e)
        {
            var richTextBox = sender as RichTextBox;
            var textRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
            // The saved content uses "\n" line endings.
            using (var stream = new MemoryStream())
            {
                textRange.Save(stream, DataFormats.Xaml);

                string rtf = Encoding.UTF8.GetString(stream.ToArray()).Replace("\r\n", "\n");
                SetBoundDocument(richTextBox, rtf);
            }
        }

        private static void HandleTextChanged(object sender, RoutedEventArgs e)
        {
            var richTextBox = sender as RichTextBox;
            var textRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
             using (var stream = new MemoryStream())
            {
                textRange.Save(stream, DataFormats.Xaml);

                // Unlike HandleLostFocus, this path keeps the "\r\n" line endings produced by the
                // save.
                string rtf = Encoding.UTF8.GetString(stream.ToArray());
                SetBoundDocument(richTextBox, rtf);
            }
        }

        /// <summary>
        /// Converts on every read, so it returns XAML while the property holds HTML. A null or
        /// empty stored value gives an empty string.
        /// </summary>
        public static string GetBoundDocument(DependencyObject dp)
        {
            
            var rtfContent = dp.GetValue(BoundDocument) as string;
            string xamlContent = string.Empty;
            if (!string.IsNullOrEmpty(rtfContent))
                xamlContent = HtmlToXamlConverter.HtmlToXamlConverter.ConvertHtmlToXaml(rtfContent,false);
            return xamlContent;
        }

        /// <summary>
        /// Takes XAML and stores HTML, the reverse of GetBoundDocument.
        /// </summary>
        public static void SetBoundDocument(DependencyObject dp, string value)
        {
            var xamlContent = value;
            var rftContent = HtmlFromXamlConverter.ConvertXamlToHtml(xamlContent, false);
            // The flag is set around SetValue so the change callback sees it and skips reloading.
            // If the value is unchanged, the callback does not run and the next line clears the
            // flag.
            _isSaving = true;
            dp.SetValue(BoundDocument, rftContent);
            _isSaving = false;
        }
    }
}
