/*
 * Holds a shape style's line, fill, effect and font references, and reads or writes them as a
 * style element whose four children come in that fixed order.
 */
using Office.Core.Serialization;
using Office.Drawing.Serialization;

namespace Office.Drawing
{
	public class ShapeStyle : IOfficeXmlSerializable
	{
		StyleMatrixReference lnRef;
		public StyleMatrixReference LineReference { get { return lnRef; } set { lnRef = value; } }

		StyleMatrixReference fillRef;
		public StyleMatrixReference FillReference { get { return fillRef; } set { fillRef = value; } }

		StyleMatrixReference effectRef;
		public StyleMatrixReference EffectReference { get { return effectRef; } set { effectRef = value; } }

		FontReference fontRef;
		public FontReference FontReference { get { return fontRef; } set { fontRef = value; } }

		void IOfficeXmlSerializable.ReadXml (ReadContext context)
		{
			// Reading switches to a namespace given as a literal, while writing uses
			// DrawingConstants.DrawingNamespace. Both must name the same namespace for a written
			// style to read back.
			using (var r = context.ReadAndSwitch ("style", "http://schemas.openxmlformats.org/drawingml/2006/main", false)) {
				r.PassAttributes ();
				// Three differently named elements share StyleMatrixReference, so each element
				// name is passed explicitly.
				LineReference = r.ReadElementAs<StyleMatrixReference> ("lnRef");
				FillReference = r.ReadElementAs<StyleMatrixReference> ("fillRef");
				EffectReference = r.ReadElementAs<StyleMatrixReference> ("effectRef");
				FontReference = r.ReadElement<FontReference> ();
			}
		}
	
		void IOfficeXmlSerializable.WriteXml (WriteContext context)
		{
			using (var w = context.WriteAndSwitch ("style", DrawingConstants.DrawingNamespace)) {
				w.WriteElementAs (LineReference, "lnRef");
				w.WriteElementAs (FillReference, "fillRef");
				w.WriteElementAs (EffectReference, "effectRef");
				w.WriteElement (FontReference);
			}
		}
	}
}
