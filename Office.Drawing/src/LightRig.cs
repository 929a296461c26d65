/*
 * Models a lightRig element: a rig type and a direction held as attributes, plus an optional rot
 * child holding sphere coordinates. Reading and writing visit these three values in the same
 * order.
 */
using System;
using Office.Core.Serialization;
using Office.Drawing.Serialization;

namespace Office.Drawing
{
	public class LightRig : IOfficeXmlSerializable
	{
		#region Fields
		SphereCoordinates coordinates;
		LightRightDirection direction;
		LightRigType type;
		#endregion

		#region Properties
		public SphereCoordinates Coordinates
		{
			get { return this.coordinates; }
			set { this.coordinates = value; }
		}

		public LightRigType Type
		{
			get { return this.type; }
			set { this.type = value; }
		}

		public LightRightDirection Direction
		{
			get { return this.direction; }
			set { this.direction = value; }
		}
		#endregion

		#region operators
		#endregion

		#region Public methods
		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext r = context.Read("lightRig"))
			{
				// GetEnum takes no default, unlike the optional readers, so rig and dir are read
				// as required attributes.
				Type = r.GetEnum<LightRigType>("rig");
				Direction = r.GetEnum<LightRightDirection>("dir");
				Coordinates = r.ReadOptionalElement<SphereCoordinates>("rot");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext w = context.Write("lightRig"))
			{
				w.SetEnum<LightRigType>("rig", Type);
				w.SetEnum<LightRightDirection>("dir", Direction);
				// Coordinates may be null here, matching its optional read above.
				w.WriteOptionalElement(Coordinates);
			}
		}
		#endregion
		#region Protected methods
		#endregion
	}
}
