/*
 * Base for VML shapes that carry core and shape attribute groups followed by a list of child shape
 * elements. A subclass opens its own element, handles its own attributes, then calls
 * ReadXmlContent or WriteXmlContent. Arc is such a subclass and adds optional start and end
 * angles.
 */
using System;
using System.Collections.Generic;
using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml {
	internal abstract class ShapeBase : IOfficeXmlSerializable {
		#region Reading
		public abstract void ReadXml( ReadContext context );

		internal void ReadXmlContent( ReadContext context ) {
			ReadShapeAttributes( context );
			// Clearing first means reading into an existing instance replaces its earlier children
			// rather than appending to them.
			elements.Clear();
			elements.AddRange( ReadHelper.ReadMany( () => ShapeElement.ReadShapeElement( context ) ) );
		}
		internal void ReadShapeAttributes( ReadContext context ) {
			this.AllCoreAttributes.ReadXml( context );
			this.AllShapeAttributes.ReadXml( context );
		}
		#endregion

		#region Writing
		public abstract void WriteXml( WriteContext context );

		internal void WriteXmlContent( WriteContext c ) {
			WriteShapeAttributes( c );
			c.WriteElements( elements );
		}
		internal void WriteShapeAttributes( WriteContext c ) {
			this.AllCoreAttributes.WriteXml( c );
			this.AllShapeAttributes.WriteXml( c );
		}
		#endregion

		#region Members

		readonly AllCoreAttributes AllCoreAttributes = new AllCoreAttributes();
		readonly AllShapeAttributes AllShapeAttributes = new AllShapeAttributes();
		readonly List<ShapeElement> elements = new List<ShapeElement>();
		#endregion
	}

	internal class Arc : ShapeBase {
		internal const string xmlName = "arc";

		public override void ReadXml( ReadContext context ) {
			using ( ReadContext c = context.Read( VmlConstants.VmlNamespace + "arc" ) ) {
				// Absent angles remain null rather than defaulting to zero.
				this._startAngle = c.GetOptionalDouble( "startAngle" );
				this._endAngle = c.GetOptionalDouble( "endAngle" );
				ReadXmlContent( c );
			}
		}

		public override void WriteXml( WriteContext context ) {
			using ( WriteContext c = context.Write( VmlConstants.VmlNamespace + "arc" ) ) {
				c.SetOptionalDouble( "startAngle", _startAngle );
				c.SetOptionalDouble( "endAngle", _endAngle );
				WriteXmlContent( c );
			}
		}

		Nullable<double> _startAngle;
		Nullable<double> _endAngle;
	}
}
