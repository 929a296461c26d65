using System;
using Office.Core.Serialization;
using Office.Vml.Drawing;

namespace Office.Vml.Serialization {
	/// <summary>
	/// Creates <see cref="IOfficeXmlSerializable"/> instances for the appropriate VML (Vector Markup Language) Schema Namespace.
	/// </summary>
	public class VmlInstanceProvider : IOfficeInstanceProvider {

		/// <summary>
		/// Creates a instance of the successor <see cref="IOfficeXmlSerializable"/> type and invokes its <see cref="IOfficeXmlSerializable.ReadXml"/> method.
		/// </summary>
		/// <param name="context">A context containing the state information in the serialization stream.</param>
		/// <returns>The newly created <see cref="IOfficeXmlSerializable"/> instance, <see langword="null"/> if successor type is undefined.</returns>
		/// <exception cref="NotImplementedException"><see cref="ReadContext.Reader"/> points at an element that wasn't expected.</exception>
		public IOfficeXmlSerializable ReadInstance( ReadContext context ) {
			// Dispatches on the namespace URI. VML and Office elements are created and read. Excel
			// and Word elements throw. Any other namespace returns null without reading anything.
			switch ( context.Reader.NamespaceURI ) {
			case "urn:schemas-microsoft-com:vml":
				return Read( createVmlInstance( context ), context );
			case "urn:schemas-microsoft-com:office:office":
				return Read( createOfficeInstance( context ), context );
			case "urn:schemas-microsoft-com:office:excel":
			case "urn:schemas-microsoft-com:office:word":
				throw new NotImplementedException( context.Reader.NamespaceURI );
			}
			return null;
		}

		/// <summary>
		/// Calls ReadXml only on a non-null instance and passes the result through unchanged.
		/// </summary>
		IOfficeXmlSerializable Read( IOfficeXmlSerializable s, ReadContext c ) {
			if ( s != null ) s.ReadXml( c );
			return s;
		}

		/// <summary>
		/// Only these three Office element names are known. Any other name throws instead of
		/// returning null.
		/// </summary>
		static IOfficeXmlSerializable createOfficeInstance( ReadContext context ) {
			switch ( context.ReaderLocalName ) {
			case "shapedefaults":
				return new ShapeDefaults();
			case "shapelayout":
				return new ShapeLayout();
			case "OLEObject":
				return new OleObject();
			}

			throw new NotImplementedException( context.ReaderLocalName );
		}


		/// <summary>
		/// Only these top-level VML elements are known. An unknown name throws
		/// NotImplementedException carrying the local name.
		/// </summary>
		static IOfficeXmlSerializable createVmlInstance( ReadContext context ) {
			switch ( context.ReaderLocalName ) {
			case "group":
				return new Group();
			case "shapetype":
				return new ShapeType();
			case "shape":
				return new Shape();
			case "rect":
				return new Rect();
			case "line":
				return new Line();
			case "roundrect":
				return new RoundRect();
			case "oval":
				return new Oval();
			}
			throw new NotImplementedException( context.ReaderLocalName );
		}
	}
}
