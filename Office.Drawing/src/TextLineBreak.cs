/*
 * Represents a line break run with optional character properties. It is serialized as a "br"
 * element whose "rPr" child holds those properties, and it is turned into a WPF LineBreak for
 * display.
 */
namespace Office.Drawing
{
    public class TextLineBreak : RunBase
    {
        private TextCharacterProperties rPr;

        public TextCharacterProperties CharacterProperties
        {
            get
            {
                return rPr;
            }
            set
            {
                this.rPr = value;
            }
        }

        /// <summary>
        /// A WPF line break, with the break's character properties when it has some.
        /// </summary>
        internal override System.Windows.Documents.Inline Inline
        {
            get
            {
                // A new LineBreak is built on every access, so each caller gets a separate WPF
                // element. Later changes to rPr affect only the breaks created after them.
                var lineBreak = new System.Windows.Documents.LineBreak();
                if (rPr != null)
                    rPr.ApplyTo(lineBreak);
                return lineBreak;
            }
        }

        internal override void ReadXmlCore(Office.Core.Serialization.ReadContext context)
        {
            using (var c = context.Read("br"))
            {
                CharacterProperties = c.ReadOptionalElementAs<TextCharacterProperties>("rPr");
            }
        }

        internal override void WriteXmlCore(Office.Core.Serialization.WriteContext context)
        {
            using (var c = context.Write("br"))
            {
                c.WriteOptionalElementAs(CharacterProperties, "rPr");
            }
        }
    }
}
