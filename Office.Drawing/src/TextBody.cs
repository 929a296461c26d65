/*
 * Holds the text of a shape: body properties, a list style and an ordered list of paragraphs. Body
 * properties and list style are created on first access, so their getters never return null.
 * Document turns the paragraphs and body settings into a new WPF FlowDocument on every read, and
 * its internal setter converts a FlowDocument back into paragraphs. The XML element takes its name
 * from the caller and holds body properties, lstStyle and then zero or more "p" paragraphs in the
 * DrawingML namespace.
 */
using System;
using System.Collections.Generic;
using Office.Core.Serialization;
using System.Windows.Documents;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using Office.Drawing;
using Office.Drawing.Serialization;

namespace Office.Drawing
{
    public class TextBody : IOfficeXmlSerializableAs
    {
        public TextBody()
        { }

        public TextBody(string text)
        {
            this.Paragraphs.Add( new TextParagraph(text));
        }
        /// <summary>
        /// Preferences for the length of the content and inset distances for the text in a body of a shape.
        /// </summary>
        private TextBodyProperties bodyPr;
        private TextListStyle lstStyle;
        private List<TextParagraph> paragraphs = new List<TextParagraph>();

        public TextListStyle ListStyle
        {
            get 
            {
                if (lstStyle == null)
                    lstStyle = new TextListStyle();
                return lstStyle; 
            }
            set { lstStyle = value; }
        }

        public TextBodyProperties BodyProperties
        {
            get
            {
                if (bodyPr == null)
                    bodyPr = new TextBodyProperties();
                return bodyPr;
            }
            set { bodyPr = value; }
        }

        public List<TextParagraph> Paragraphs
        {
            get { return paragraphs; }
        }

        /// <summary>
        /// Translates the ST_TextAnchoringType to a VerticalAlignment for presentation
        /// </summary>
        public VerticalAlignment VerticalAlignment
        {

            get
            {
                if (BodyProperties == null)
                    return VerticalAlignment.Center;
                // Justified and Distributed both map to Stretch, and any other anchor value throws
                // NotSupportedException.
                switch (BodyProperties.Anchor)
                {
                    case TextAnchoringType.Top: return VerticalAlignment.Top;
                    case TextAnchoringType.Center: return VerticalAlignment.Center;
                    case TextAnchoringType.Bottom: return VerticalAlignment.Bottom;
                    case TextAnchoringType.Justified:
                    case TextAnchoringType.Distributed: return VerticalAlignment.Stretch;
                    default: throw new NotSupportedException();
                }
            }
        }
        public FlowDocument Document
        {
            get
            {
                // Each read builds a fresh document, so edits made to it are not seen by this
                // TextBody. Centered alignment is set first so that a body property setter for the
                // same property overrides it. Background is cleared last so that no setter can
                // leave one in place.
                FlowDocument doc = new FlowDocument();
                doc.TextAlignment = TextAlignment.Center;
                foreach (var par in this.Paragraphs)
                {
                    doc.Blocks.Add(par.Paragraph as Block);
                }
                if (this.BodyProperties != null)
                {
                    foreach (var v in BodyProperties.GetAllSetters())
                    {
                        doc.SetValue(v.Property, v.Value);
                    }
                }
                doc.Background = null;
                return doc;
            }
            internal set
            {
                this.Paragraphs.Clear();
                // Every block must be a Paragraph; a block of any other type makes this cast throw
                // InvalidCastException.
                foreach( System.Windows.Documents.Paragraph par in value.Blocks)
                {
                    this.Paragraphs.Add( TextParagraph.FromParagraph(par));    
                }
            }
        }

        void IOfficeXmlSerializableAs.ReadXmlAs(string name, Core.Serialization.ReadContext context)
        {
            using (ReadContext cc = context.ReadAndSwitch(name, "http://schemas.openxmlformats.org/drawingml/2006/main", false))
            {
                this.BodyProperties = cc.ReadElement<TextBodyProperties>();
                ReadContext ccc = cc.SwitchNamespace("http://schemas.openxmlformats.org/drawingml/2006/main", false);
                this.ListStyle = ccc.ReadElementAs<TextListStyle>("lstStyle");
                // Replaces the list reference held here, so a list obtained earlier from
                // Paragraphs is no longer the one this body uses.
                this.paragraphs = cc.ReadOptionalWhile<TextParagraph>("p");
            }
        }

        void IOfficeXmlSerializableAs.WriteXmlAs(string name, Core.Serialization.WriteContext context)
        {
            using (WriteContext cc = context.WriteAndSwitch(name, DrawingConstants.DrawingNamespace))
            {
                // Writes through the getters, so empty body properties and list style are emitted
                // even if never set. The list style goes through a separate WriteContext over the
                // same writer and part, while paragraphs use cc.
                cc.WriteElement(this.BodyProperties);
                WriteContext c = new WriteContext(DrawingConstants.DrawingNamespace, cc.Writer, cc.Part);
                c.WriteElementAs(this.ListStyle, "lstStyle");
                if (this.paragraphs != null)
                {
                    foreach (IOfficeXmlSerializable para in paragraphs)
                    {
                        para.WriteXml(cc);
                    }
                }
            }
        }
    }
}
