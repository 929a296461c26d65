/*
 * Holds one "lvl" level as an ordered list of string points. They are read from consecutive "pt"
 * elements and written back in the same order.
 */
using System.Collections.Generic;
using Office.Core.Serialization;

namespace Office.Chart
{
	class Level : IOfficeXmlSerializable
	{
		internal const string xmlName = "lvl";

		public void ReadXml( ReadContext context )
		{
			using( var xmlContext = context.Read( xmlName ) )
			{
				// Clearing first makes a second read replace the points instead of appending to
				// them.
				_values.Clear();
				_values.AddRange( xmlContext.ReadOptionalWhile<StringValue>( "pt" ) );
			}
		}

		public void WriteXml( WriteContext context )
		{
			using( var xmlContext = context.Write( xmlName ) )
			{
				xmlContext.WriteElements<StringValue>( _values );
			}
		}

		List<StringValue> _values = new List<StringValue>();
	}
}
