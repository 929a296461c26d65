/*
 * Represents one dash-and-gap pair as a ds element with two integer attributes, both read with the
 * non-optional getters. Length is stored under d and SpaceLength under sp, and reading and writing
 * use the same two attribute names.
 */
using Office.Core.Serialization;

namespace Office.Drawing
{
	public class DashStop: IOfficeXmlSerializable
	{
		#region Public Properties

		int d;
		int sp;

		public int Length
		{
			get { return d; }
			set { d = value; }
		}

		public int SpaceLength
		{
			get { return sp; }
			set { sp = value; }
		}

		#endregion

		#region IOfficeXmlSerializable Members

		void IOfficeXmlSerializable.ReadXml( Core.Serialization.ReadContext context )
		{
			using( ReadContext reader = context.Read("ds"))
			{
				Length = reader.GetInteger("d");
				SpaceLength = reader.GetInteger("sp");
			}
		}

		void IOfficeXmlSerializable.WriteXml( Core.Serialization.WriteContext context )
		{
			using( WriteContext writer = context.Write("ds"))
			{
				writer.SetInteger("d", Length);
				writer.SetInteger("sp", SpaceLength);
			}
		}

		#endregion
	}
}
