/*
 * Common reading and writing for Word-namespace border elements. The subclass supplies the element
 * Name, and this class handles the optional type, width and shadow attributes.
 */
using System;
using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml.Word {
	internal abstract class BorderBase : ShapeElement {
		internal abstract string Name { get; }

		#region Reading
		internal override void ReadXmlCore( ReadContext context ) {
			using ( ReadContext c = context.Read( VmlConstants.WordNamespace + Name ) ) {
				this._type = c.GetOptionalEnum<BorderType>( "type" );
				this._width = c.GetOptionalInteger( "width" );
				this._shadow = c.GetOptionalBoolean( "shadow" );
			}
		}
		#endregion

		#region Writing
		internal override void WriteXmlCore( WriteContext context ) {
			using ( WriteContext c = context.Write( VmlConstants.WordNamespace + Name ) ) {
				c.SetOptionalEnum( "type", _type );
				c.SetOptionalInteger( "width", _width );
				c.SetOptionalBoolean( "shadow", _shadow );
			}
		}
		#endregion

		#region Members

		/// <summary>
		/// Nullable, so an attribute absent on read stays null instead of taking a default value.
		/// </summary>
		Nullable<BorderType> _type;
		Nullable<int> _width;
		Nullable<bool> _shadow;

		#endregion
	}
}
