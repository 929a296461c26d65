// Stand-in for Telerik's RadRichTextBox, written for this project from the calls its parts make.
using System.Windows.Controls;
using System.Windows.Documents;
using Telerik.Windows.Documents.Model;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// A RichTextBox that shows a <see cref="RadDocument"/>.
    /// </summary>
    public class RadRichTextBox : RichTextBox
    {
        private RadDocument _document;

        /// <summary>
        /// Whether the document takes its font settings from the box's default style.
        /// </summary>
        public bool DocumentInheritsDefaultStyleSettings { get; set; }

        public new RadDocument Document
        {
            get { return _document; }
            set
            {
                _document = value;
                base.Document = value != null ? value.FlowDocument : new FlowDocument();
            }
        }
    }
}
