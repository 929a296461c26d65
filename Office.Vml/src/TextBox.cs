using System.Collections.Generic;
using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml
{
    /// <summary>
    /// The text of a shape (v:textbox). Its content belongs to the host document, HTML in a
    /// spreadsheet comment or WordprocessingML in a document, so it is kept as read and written
    /// back unchanged.
    /// </summary>
    public class TextBox : ShapeElement
    {
        internal const string xmlName = "textbox";

        readonly List<ExtensionNode> _content = new List<ExtensionNode>();

        public string Id { get; set; }
        public string Style { get; set; }
        public string Inset { get; set; }
        public string SingleClick { get; set; }
        public string InsetMode { get; set; }

        public List<ExtensionNode> Content
        {
            get { return _content; }
        }

        internal override void ReadXmlCore(ReadContext context)
        {
            using (ReadContext c = context.Read(VmlConstants.VmlNamespace + xmlName))
            {
                Id = c.GetOptionalString("id");
                Style = c.GetOptionalString("style");
                Inset = c.GetOptionalString("inset");
                SingleClick = c.GetOptionalString(VmlConstants.OfficeNamespace + "singleclick");
                InsetMode = c.GetOptionalString(VmlConstants.OfficeNamespace + "insetmode");
                _content.Clear();
                while (c.ReaderLocalName != null)
                {
                    // Text between the elements is kept too; the reader is moved past it here.
                    if (c.ReaderLocalName.Length == 0)
                    {
                        _content.Add(new ExtensionText(c.Reader.Value));
                        c.Reader.Read();
                    }
                    else
                    {
                        _content.Add(c.ReadElement<ExtensionElement>());
                    }
                }
            }
        }

        internal override void WriteXmlCore(WriteContext context)
        {
            using (WriteContext c = context.Write(VmlConstants.VmlNamespace + xmlName))
            {
                c.SetOptionalString("id", Id);
                c.SetOptionalString("style", Style);
                c.SetOptionalString("inset", Inset);
                c.SetOptionalString(VmlConstants.OfficeNamespace + "singleclick", SingleClick);
                c.SetOptionalString(VmlConstants.OfficeNamespace + "insetmode", InsetMode);
                c.WriteElements(_content);
            }
        }
    }
}
