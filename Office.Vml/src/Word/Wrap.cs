using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml.Word
{
	/// <summary>
	/// How document text wraps around a shape (w10:wrap): the wrapping type, the side, and what
	/// the anchor is measured from. The values are kept as written.
	/// </summary>
	internal class Wrap : ShapeElement
	{
		internal override void ReadXmlCore( ReadContext context ) {
			using ( ReadContext c = context.Read( VmlConstants.WordNamespace + "wrap" ) ) {
				this._type = c.GetOptionalString( "type" );
				this._side = c.GetOptionalString( "side" );
				this._anchorx = c.GetOptionalString( "anchorx" );
				this._anchory = c.GetOptionalString( "anchory" );
			}
		}

		internal override void WriteXmlCore( WriteContext context ) {
			using ( WriteContext c = context.Write( VmlConstants.WordNamespace + "wrap" ) ) {
				c.SetOptionalString( "type", _type );
				c.SetOptionalString( "side", _side );
				c.SetOptionalString( "anchorx", _anchorx );
				c.SetOptionalString( "anchory", _anchory );
			}
		}

		string _type;
		string _side;
		string _anchorx;
		string _anchory;
	}
}
