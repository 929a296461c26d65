/*
 * Holds one webPublishItem entry and reads and writes it as XML attributes. id, divId, sourceType
 * and destinationFile are required; sourceRef, sourceObject and title are optional strings, and
 * autoRepublish defaults to false. WriteXml emits the attributes in the order ReadXml reads them.
 */
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	internal class WebPublishItem : IOfficeXmlSerializable
	{
		private const string xmlName = "webPublishItem";

		private bool _autoRepublish;
		private string _destinationFile;
		private string _divId;
		private int _id;
		private string _sourceObject;
		private string _sourceRef;
		private WebSourceType _sourceType;
		private string _title;

		#region IOfficeXmlSerializable Members

		public void ReadXml( ReadContext context )
		{
			using( ReadContext reader = context.Read( xmlName ) )
			{
				// The id attribute is read as an unsigned value but kept in an int field, and is
				// written back through the matching SetUIntegerAsInteger.
				_id = reader.GetUIntegerAsInteger( "id" );
				_divId = reader.GetString( "divId" );
				_sourceType = reader.GetEnum<WebSourceType>( "sourceType" );
				_sourceRef = reader.GetOptionalString( "sourceRef" );
				_sourceObject = reader.GetOptionalString( "sourceObject" );
				_destinationFile = reader.GetString( "destinationFile" );
				_title = reader.GetOptionalString( "title" );
				// Every field is replaced on each read, so no state from an earlier read survives.
				_autoRepublish = reader.GetOptionalBoolean( "autoRepublish", false );
			}
		}

		public void WriteXml( WriteContext context )
		{
			using( WriteContext writer = context.Write( xmlName ) )
			{
				writer.SetUIntegerAsInteger( "id", _id );
				writer.SetString( "divId", _divId );
				writer.SetEnum<WebSourceType>( "sourceType", _sourceType );
				writer.SetOptionalString( "sourceRef", _sourceRef );
				writer.SetOptionalString( "sourceObject", _sourceObject );
				writer.SetString( "destinationFile", _destinationFile );
				writer.SetOptionalString( "title", _title );
				writer.SetOptionalBoolean( "autoRepublish", _autoRepublish, false );
			}
		}

		#endregion
	}
}
