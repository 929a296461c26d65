/*
 * Links a chart to external data. The element stores only a relationship id, while the target URI
 * and relationship type live in the part's relationships. An optional autoUpdate flag is also
 * stored.
 */
using Office.Chart;
using Office.Core.Serialization;

namespace Office.Chart
{
	public class ExternalData : IOfficeXmlSerializable
	{
		private const string xmlName = "externalData";

		#region Fields (3)

		/// <summary>
		/// A null value means the autoUpdate element was absent; the same value is passed back when
		/// writing.
		/// </summary>
		private bool? autoUpdate;
		private string externalTarget;
		string RelationshipType;

		#endregion Fields

		#region IOfficeXmlSerializable Members

		void IOfficeXmlSerializable.ReadXml( ReadContext context )
		{
			using( var xmlContext = context.Read( xmlName ) )
			{
				// The id is resolved through the part's relationships. The target and type are
				// kept so that writing can recreate the link.
				var relationshipId = xmlContext.GetString( OfficeConstants.RelationshipNamespace + "id" );
				var relationship = xmlContext.Part.GetRelationship( relationshipId );
				externalTarget = relationship.TargetUri.ToString();
				RelationshipType = relationship.RelationshipType;

				autoUpdate = xmlContext.ReadOptionalElementBooleanAttribute( "autoUpdate" );
			}
		}

		void IOfficeXmlSerializable.WriteXml( WriteContext context )
		{
			using( var xmlContext = context.Write( xmlName ) )
			{
				// A new external relationship is created on each write, so the id written can
				// differ from the id read.
				var relationship = xmlContext.CreateExternalRelationship( externalTarget, RelationshipType );
				xmlContext.SetString( OfficeConstants.RelationshipNamespace + "id", relationship.Id );

				xmlContext.WriteOptionalElementBooleanAttribute( "autoUpdate", autoUpdate );
			}
		}

		#endregion
	}
}
