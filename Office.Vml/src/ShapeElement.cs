/*
 * Base for child elements inside a VML shape. Each subclass implements ReadXmlCore and
 * WriteXmlCore, and the explicit IOfficeXmlSerializable methods forward to them. ReadShapeElement
 * maps the reader's current local name to a subclass and reads it through the context. Callers
 * call it repeatedly until it returns null.
 */
using System;
using Office.Core.Serialization;
using Office.Vml.Drawing;
using Office.Vml.Presentation;
using Office.Vml.Serialization;
using Office.Vml.Spreadsheet;
using Office.Vml.Word;

namespace Office.Vml {
	public abstract class ShapeElement : IOfficeXmlSerializable {
		#region Reading

		internal abstract void ReadXmlCore( ReadContext context );

		#endregion

		#region Writing

		internal abstract void WriteXmlCore( WriteContext context );

		#endregion

		/// <summary>
		/// The explicit interface implementation keeps ReadXml and WriteXml off the public surface,
		/// while the context can still drive them.
		/// </summary>
		void IOfficeXmlSerializable.ReadXml( ReadContext context ) {
			ReadXmlCore( context );
		}

		void IOfficeXmlSerializable.WriteXml( WriteContext context ) {
			WriteXmlCore( context );
		}

		internal static ShapeElement ReadShapeElement( ReadContext context )
		{
			// Matching uses the local name only, and the namespace is not checked here.
			switch ( context.ReaderLocalName ) {
			// A null name means there is nothing more to read, and this ends the callers' loops.
			case null:
				return null;
			case Path.xmlName:
				return context.ReadElement<Path>();
			case "formulas":
				return context.ReadElement<Formulas>();
			case "handles":
				return context.ReadElement<Handles>();
			case "fill":
				return context.ReadElement<Fill>();
			case "stroke":
				return context.ReadElement<Stroke>();
			case "shadow":
				return context.ReadElement<Shadow>();
			case "textbox":
				return context.ReadElement<TextBox>();
			case "textpath":
				return context.ReadElement<TextPath>();
			case "imagedata":
				return context.ReadElement<ImageData>();
			case "skew":
				return context.ReadElement<Skew>();
			case "extrusion":
				return context.ReadElement<Extrusion>();
			case "callout":
				return context.ReadElement<Callout>();
			case "lock":
				return context.ReadElement<Lock>();
			case "clippath":
				return context.ReadElement<ClipPath>();
			case "signatureline":
				return context.ReadElement<SignatureLine>();
			case "wrap":
				return context.ReadElement<Wrap>();
			case "anchorlock":
				return context.ReadElement<AnchorLock>();
			case "complex":
				return context.ReadElement<Complex>();

			case "bordertop":
				return context.ReadElement<BorderTop>();
			case "borderbottom":
				return context.ReadElement<BorderBottom>();
			case "borderleft":
				return context.ReadElement<BorderLeft>();
			case "borderright":
				return context.ReadElement<BorderRight>();

			case "ClientData":
				return context.ReadElement<ClientData>();
			case "textdata":
				return context.ReadElement<TextData>();

			// This name throws NotImplementedException, unlike the NotSupportedException thrown
			// for names with no case.
			case "shapelayout":
				throw new NotImplementedException();

			case "ink":
				return context.ReadElement<Ink>();
			case "iscomment":
				return context.ReadElement<IsComment>();
			case "recolorinfo":
				return context.ReadElement<ReColorInfo>();
			case "tag":
				return context.ReadElement<PowerpointTag>();
			}
			// Any other name throws, so an unrecognised child aborts reading of the whole shape
			// instead of being skipped.
			throw new NotSupportedException(context.ReaderLocalName);
		}
	}
}
