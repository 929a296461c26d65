/*
 * Holds three optional default shape definitions, for shapes, lines and text, and round-trips them
 * inside an objectDefaults element. All three share the DefaultShapeDefinition type, so each goes
 * through the As variants that take an element name. The order is spDef, lnDef, txDef, followed by
 * a WarnIf for ext.
 */
using Office.Core.Serialization;
using Office.Drawing.Serialization;

namespace Office.Drawing
{
	public class ObjectStyleDefaults: IOfficeXmlSerializable
	{
		#region Public Properties

		DefaultShapeDefinition lnDef;
		DefaultShapeDefinition spDef;
		DefaultShapeDefinition txDef;

		public DefaultShapeDefinition SpDep
		{
			get { return spDef; }
			set { spDef = value; }
		}

		public DefaultShapeDefinition LnDef
		{
			get { return lnDef; }
			set { lnDef = value; }
		}

		public DefaultShapeDefinition TxDef
		{
			get { return txDef; }
			set { txDef = value; }
		}
		#endregion

		
		#region IOfficeXmlSerializable Members

		void IOfficeXmlSerializable.ReadXml( Core.Serialization.ReadContext context )
		{
			using( ReadContext reader = context.Read("objectDefaults"))
			{
				spDef = reader.ReadOptionalElementAs<DefaultShapeDefinition>( "spDef" );
				lnDef = reader.ReadOptionalElementAs<DefaultShapeDefinition>( "lnDef" );
				txDef = reader.ReadOptionalElementAs<DefaultShapeDefinition>( "txDef" );
				reader.WarnIf( new string[] { "ext" } );
			}
		}

		void IOfficeXmlSerializable.WriteXml( Core.Serialization.WriteContext context )
		{
			using( WriteContext writer = context.Write("objectDefaults"))
			{
				// The name argument is needed because one type is written under three different
				// element names.
				writer.WriteOptionalElementAs( spDef, "spDef" );
				writer.WriteOptionalElementAs( lnDef, "lnDef" );
				writer.WriteOptionalElementAs( txDef, "txDef" );
				writer.WarnIf( new string[] { "ext" } );
			}
		}

		#endregion
	}


}
